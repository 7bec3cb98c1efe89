namespace NodeEditorFramework
{
    /// <summary>
    /// 말하는 캐릭터 강조 (SCG 활성화)
    /// </summary>
    public class ActivationActorNode : Node
    {
        public string actor;
        public SCG_ACTIVATION activation;
        public Actor_Positions actor_pos;

        public override void Run_Node()
        {
            ActorManager actorManager = ActorManager.GetInstance();
            // Without an ActorManager nothing changes, but the node still finishes so the
            // conversation goes on.
            if (actorManager != null)
                actorManager.SetActivation(actor_pos, activation);
            Finish_Node();
        }
    }
}
