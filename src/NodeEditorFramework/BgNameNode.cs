namespace NodeEditorFramework
{
    /// <summary>
    /// 장소 이름/설명 표시, 대화창이 보여준 뒤 끝납니다.
    /// </summary>
    public class BgNameNode : Node
    {
        public string bgName;
        public string bgDesc;

        public override void Run_Node()
        {
            // Finish_Node is handed over as the callback; if no receiver calls it, the
            // conversation stays on this node.
            EventSystem.Handler.Broadcast(new EventSystem.Msg.NovelBgName(bgName, bgDesc, Finish_Node));
        }
    }
}
