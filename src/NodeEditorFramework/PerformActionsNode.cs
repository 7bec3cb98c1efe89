namespace NodeEditorFramework
{
    /// <summary>
    /// 동작을 실행하고 그 동작의 끝(대화창이 부르는 ConversationManager.Button_Pressed)을 기다립니다. 터치로는 넘어가지 않습니다.
    /// </summary>
    public class PerformActionsNode : Node
    {
        public System.Action Actions;

        public override void Run_Node()
        {
            // Null Actions is allowed; the node still waits for Button_Pressed.
            if (Actions != null)
                Actions();
        }

        public override void Button_Pressed()
        {
            Finish_Node();
        }
    }
}
