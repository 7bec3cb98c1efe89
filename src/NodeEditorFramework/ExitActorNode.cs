namespace NodeEditorFramework
{
    /// <summary>
    /// 캐릭터 퇴장: nowFinish 이면 바로 다음 노드로, 아니면 퇴장이 끝난 뒤
    /// </summary>
    public class ExitActorNode : Node
    {
        public string actor_name;
        public OFF_EFFECT exitEffect;
        public Actor_Positions exitPosition;
        public bool nowFinish = true;

        public override void Run_Node()
        {
            ActorManager actorManager = ActorManager.GetInstance();
            if (actorManager == null)
            {
                Finish_Node();
                return;
            }

            // Finish_Node either goes to ExitActor as the callback or runs right after, never
            // both.
            actorManager.ExitActor(exitPosition, true, nowFinish ? null : (System.Action)Finish_Node);
            if (nowFinish)
                Finish_Node();
        }
    }
}
