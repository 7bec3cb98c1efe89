/// <summary>
/// Add-friend row whose request button reports code 2 through the base callback.
/// </summary>
public class UIFriendListAdd : UIFriendListBase
{
    public void OnBtnAddRequest()
    {
        if (callbackfunc != null)
        {
            callbackfunc(2);
        }
    }
}
