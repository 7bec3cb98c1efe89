namespace NodeEditorFramework
{
    /// <summary>
    /// 대사 한 줄: 대화창에 보내고 터치를 기다립니다.
    /// </summary>
    public class DialogueNode : Node
    {
        public string text;
        public string speaker_title;
        public string actor;
        public Actor_Positions position;
        public System.Action callBack;

        public override void Run_Node()
        {
            // Does not finish here; only Button_Pressed moves the conversation on. callBack goes
            // to the receiver with the line.
            EventSystem.Handler.Broadcast(new EventSystem.Msg.NovelTalk(text, speaker_title, position, callBack));
        }

        public override void Button_Pressed()
        {
            Finish_Node();
        }
    }
}
