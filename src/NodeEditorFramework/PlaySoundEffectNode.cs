namespace NodeEditorFramework
{
    /// <summary>
    /// 추가 이펙트 프리팹에 붙는 노드 (Add_Effect)
    /// </summary>
    public class PlaySoundEffectNode : Node
    {
    }
}
