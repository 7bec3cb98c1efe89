namespace NodeEditorFramework
{
    /// <summary>
    /// 캐릭터 등장: nowFinish 이면 바로 다음 노드로, 아니면 등장이 끝난 뒤
    /// </summary>
    public class EnterActorNode : Node
    {
        public string actor_name;
        public string actor_prefab_name;
        public string new_faceimage;
        public Actor_Positions destination;
        public APPEAR_EFFECT startPosition;
        public bool nowFinish = true;

        public override void Run_Node()
        {
            ActorManager actorManager = ActorManager.GetInstance();
            if (actorManager == null)
            {
                Finish_Node();
                return;
            }

            // An empty new_faceimage falls back to actor_prefab_name.
            string prefabName = string.IsNullOrEmpty(new_faceimage) ? actor_prefab_name : new_faceimage;
            // The callback is passed only when nowFinish is false, so exactly one path calls
            // Finish_Node.
            actorManager.EnterActor(destination, actor_name, prefabName, nowFinish ? null : (System.Action)Finish_Node);
            if (nowFinish)
                Finish_Node();
        }
    }
}
