/// <summary>
/// 聊天信息
/// </summary>
public class ChatMsg
{
    // 玩家id
    private int uid;
    public string CountryUnicode { get; set; }
    // 聊天内容
    public string Content { get; set; }
    // 玩家名
    public string UseName { get; set; }

    /// <summary>
    /// ChatMsgPanel compares Uid with ChatRoomUI.Instance.MyData.uid to decide whether the line is
    /// shown as the local player's own.
    /// </summary>
    public int Uid
    {
        get
        {
            return uid;
        }
        set
        {
            uid = value;
        }
    }
}
