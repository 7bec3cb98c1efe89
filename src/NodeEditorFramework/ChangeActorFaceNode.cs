namespace NodeEditorFramework
{
    public class ChangeActorFaceNode : Node
    {
        public Actor_Positions destPosition;
        public string new_faceimage;

        public override void Run_Node()
        {
            // Finishes right away, whether or not an ActorManager exists.
            ActorManager actorManager = ActorManager.GetInstance();
            if (actorManager != null)
                actorManager.ChangeFace(destPosition, new_faceimage);
            Finish_Node();
        }
    }
}
