/*
 * Mail row in a reusable scroll view. UpdateData copies an ItemCellMail's mail into the row, shows
 * its title and remaining time, and restores selection. The select button passes the row itself to
 * the callback.
 */
using UnityEngine;

public class UIMailList : UIReuseScrollViewCell {
    [SerializeField]
    private UILabel _lblTitle;
    [SerializeField]
    private UILabel _lblContents;
    [SerializeField]
    private UIToggle _toggle;
    private System.Action<UIMailList> callbackfunc;

    public LO_ClientNetwork.MailInfo MailInfo { get; set; }


    public void OnBtnMailSelect()
    {
        if (callbackfunc != null)
        {
            callbackfunc(this);
        }
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellMail data = CellData as ItemCellMail;
        if (data != null)
        {
            MailInfo = data.MailInfo;
            _lblTitle.text = data.MailInfo.Title;
            // Stays 0 for expired mail so the unsigned subtraction cannot wrap. For example,
            // expiry 5000 and now 3200 give 1800 seconds.
            ulong lefttime = 0;
            if (data.MailInfo.ExpireDate > DataManager.Instance.GetDBTimestamp())
            {
                lefttime = data.MailInfo.ExpireDate - DataManager.Instance.GetDBTimestamp();
            }
            _lblContents.text = Localization.Get("553") + Common.ConvertSecToTimeStringLast2((long)lefttime);

            callbackfunc = data.callbackfunc;
            // Cells are reused for different mails, so the toggle is set in both cases instead of
            // keeping the previous row's state.
            if(data.IsSelect)
            {
                _toggle.Set(true, true);
            }
            else
            {
                _toggle.Set(false, true);
            }
        }
    }
}
