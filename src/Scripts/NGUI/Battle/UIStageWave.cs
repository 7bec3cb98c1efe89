/*
 * Draws one stage node on the wave progress map, with its texture, its connecting line and markers
 * for start, enemy, player and finish. The caller picks the node's role through MyPoint,
 * StartPoint or SetOffLine. The tweens on the player marker are cached by MyPoint, stopped by
 * PlayerMove and restarted when the battle event system reports that the game is ready or a round
 * has started.
 */
using UnityEngine;
using System;

public class UIStageWave : MonoBehaviour, EventSystem.Listener
{
	#region private params
	[SerializeField]
	private GameObject _goLine;
	[SerializeField]
	private UITexture _texIcon;
	[SerializeField]
	private GameObject _goStartPoint;
	[SerializeField]
	private GameObject _goEnemy;
	[SerializeField]
	private GameObject _goPlayerPoint;
	/// <summary>
	/// MyPoint replaces this with the TweenPosition components found under the player marker.
	/// </summary>
	[SerializeField]
	private TweenPosition[] _tweenPlayer;
	[SerializeField]
	private GameObject _goFinish;
	#endregion

	/// <summary>
	/// Registers for both events, which OnEvent handles.
	/// </summary>
	void Start()
	{
		EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted);		//전투가 시작됨
		EventSystem.Handler.RegListner(this, EventSystem.eType.ReadyToGame);		//웨이브 이동 화면 종료. 게임 시작 준비
	}
	
	/// <summary>
	/// Unregisters so the event system stops calling a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		EventSystem.Handler.RemoveListner(this);
	}

	public void SetStageWaveTexture(string texName )
	{
		_texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(texName);
		_goStartPoint.SetActive(false);
		_goPlayerPoint.SetActive(false);
	}

	public void SetOffLine()
	{
		_goLine.SetActive(false);
	}

	public void MyPoint()
	{
		_goLine.SetActive(false);
		_goEnemy.SetActive(false);
		_goStartPoint.SetActive(false);

		// Must run before PlayerMove or OnEvent for those calls to drive the player marker's own
		// tweens.
		_tweenPlayer = _goPlayerPoint.GetComponentsInChildren<TweenPosition>();
	}

	public void PlayerMove()
	{
		// Snaps the marker to y = 0 and stops its tweens, so it rests at the node until an event
		// restarts them.
		Vector3 pos = _goPlayerPoint.transform.localPosition;
		pos.y = 0f;
		_goPlayerPoint.transform.localPosition = pos;
		Array.ForEach(_tweenPlayer, t => t.enabled = false);
	}
	public void Arrival()
	{
	}

	public void StartPoint()
	{
		_goEnemy.SetActive(false);
		_goPlayerPoint.SetActive(false);
	}

	public void DepthUP()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		// Raises every child widget by 2; repeated calls add up.
		Array.ForEach(widgets, w => w.depth += 2 );
	}

	public void OnFinish()
	{
		_goFinish.SetActive(true);
	}

	public void OnEvent(EventSystem.Msg.Base msg)
	{
		switch(msg.Type)
		{
		case EventSystem.eType.ReadyToGame :				//웨이브 이동 화면 종료. 게임 시작 준비
		case EventSystem.eType.RoundStarted:				//전투가 시작됨
			
			// Only a node whose enemy marker is hidden, as MyPoint leaves it, restarts the player
			// tweens.
			if( _goEnemy.activeSelf == false)
				Array.ForEach(_tweenPlayer, t => t.enabled = true);
			break;
		}
	}
}
