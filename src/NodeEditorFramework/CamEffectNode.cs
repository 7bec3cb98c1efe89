namespace NodeEditorFramework
{
    /// <summary>
    /// 화면 효과 (그래픽 장치가 없으므로 효과 종류만 지니고 바로 끝납니다)
    /// </summary>
    public class CamEffectNode : Node
    {
        /// <summary>
        /// No Run_Node override, so the base Node finishes at once.
        /// </summary>
        public SCREEN_EFFECT ScreenEffect;
    }
}
