namespace NodeEditorFramework
{
    /// <summary>
    /// 동작을 실행하고 다음 진행(Button_Pressed)을 기다립니다.
    /// </summary>
    public class PerformActionsNode : Node
    {
        public System.Action Actions;

        public override void Run_Node()
        {
            if (Actions != null)
                Actions();
        }

        public override void Button_Pressed()
        {
            Finish_Node();
        }
    }
}
