namespace NodeEditorFramework
{
    /// <summary>
    /// 배경 바꾸기: 대화 씬의 배경 텍스쳐를 바꾸고 바로 끝납니다.
    /// </summary>
    public class SetBackground : Node
    {
        public string BackGroundName { get; private set; }

        /// <summary>
        /// Must be called before Run_Node, or the scene receives a null name.
        /// </summary>
        public void SetBGName(string bgName)
        {
            BackGroundName = bgName;
        }

        public override void Run_Node()
        {
            Scene_DialogNovel scene = Scene_DialogNovel.GetClass();
            if (scene != null)
                scene.SetBG(BackGroundName);
            Finish_Node();
        }
    }
}
