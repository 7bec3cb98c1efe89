/*
 * Friend row that adds chat and delete buttons, which report codes 2 and 3 through the base
 * callback.
 */
using UnityEngine;

public class UIFriendList : UIFriendListBase
{
    public void OnBtnChat()
    {
        if (callbackfunc != null)
        {
            callbackfunc(2);
        }
    }

    public void OnBtnDelete()
    {
        if (callbackfunc != null)
        {
            callbackfunc(3);
        }
    }
}
