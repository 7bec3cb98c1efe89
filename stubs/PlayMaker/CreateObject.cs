// Stand-in for PlayMaker's CreateObject action: the prefab it instantiates (read by the game to preload effects).
namespace HutongGames.PlayMaker.Actions
{
    public class CreateObject : FsmStateAction
    {
        public FsmGameObject gameObject;
    }
}
