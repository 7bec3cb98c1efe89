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

	// 진행 중인 상태가 오브젝트와 함께 사라지면(씬 전환) 끝냅니다: Enter 에서 등록한 패킷 리스너가 남지 않습니다.
	protected void OnDestroy()
	{
		if (Fsm != null && Fsm.GetCurrentState() == this)
			Exit();
	}

	public virtual void OnEvent(EventSystem.Msg.Base msg)
	{
	}
}
