/*
 * Friend-request row with deny and accept buttons, which report codes 2 and 3 through the base
 * callback.
 */
using UnityEngine;

public class UIFriendListReq : UIFriendListBase
{
    public void OnBtnDeny()
    {
        if (callbackfunc !=null)
        {
            callbackfunc(2);
        }
    }

    public void OnBtnAccept()
    {
        if (callbackfunc != null)
        {
            callbackfunc(3);
        }
    }
}
