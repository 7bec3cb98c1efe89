using UnityEngine;

public class FSMState<T> : MonoBehaviour, EventSystem.Listener
{
	public FSMSystem<T> Fsm { get; set; }

	public virtual void Enter(object param1, object param2, object param3)
	{
	}

	public virtual void Exit()
	{
		EventSystem.Handler.RemoveListner(this);
	}

	public virtual void OnEvent(EventSystem.Msg.Base msg)
	{
	}
}
