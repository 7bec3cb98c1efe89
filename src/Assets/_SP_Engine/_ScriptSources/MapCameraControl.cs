/*
 * Drives the battle camera rig. While a battle is started and any creature or projectile is
 * targeted, it eases the rig's x/y toward the centre of a box enclosing the targets and fits each
 * child camera's field of view to that box. With no targets, it eases the field of view back to
 * recorded defaults and the rig back to its default position while keeping z. Targets and control
 * arrive through events: AddCreature appends, Init clears and sets the damp time, Start toggles
 * isBattleStart, and DeleteCreature sets a flag. LateUpdate does nothing until OnStartInit has
 * run.
 */
using EventSystem;
using System.Collections.Generic;
using UnityEngine;

public class MapCameraControl : MonoSingleton<MapCameraControl>, EventSystem.Listener
{
	public float m_DampTime = 0.5f;

	public float m_ScreenEdgeBuffer = 4f;

	public float m_OneTargetScreenEdgeBuffer = 6f;

	public List<Creature> m_Targets = new List<Creature>();

	public List<ProjectileBase> m_TargetsProjectile = new List<ProjectileBase>();

	/// <summary>
	/// Child cameras; index 0 is the main camera, whose local position becomes the default.
	/// </summary>
	private Camera[] m_Camera;

	private Transform m_Trans;

	private Vector3 m_DefaultPos;

	/// <summary>
	/// SmoothDamp velocities kept between frames; m_ZoomSpeed is shared by every camera in the
	/// loops.
	/// </summary>
	private Vector3 m_MoveVelocity;

	private float m_ZoomSpeed;

	public float cameraDistance = 1f;

	/// <summary>
	/// Default field of view per camera, in the same order as m_Camera.
	/// </summary>
	private List<float> _listDefalutView = new List<float>();

	public List<MapCameraControlSub> _listCameraSub = new List<MapCameraControlSub>();

	public bool _isBattleStart;

	/// <summary>
	/// Last computed target box, reused as the seed after a creature dies.
	/// </summary>
	private Bounds bounds;

	/// <summary>
	/// Reset to m_DampTime on every frame with targets and counted down to 0 without them;
	/// IsMapCameraEnd reads it.
	/// </summary>
	private float time;

	/// <summary>
	/// Only InitMapCamera clears it; until then GetMaxBound seeds from the previous box, so the box
	/// can only grow.
	/// </summary>
	private bool _creatureDie;

	private bool _bStartInit;

	public Vector3 Offset
	{
		get;
		set;
	}

	public bool Start
	{
		get;
		set;
	}

	public bool isBattleStart
	{
		get
		{
			return _isBattleStart;
		}
		set
		{
			_isBattleStart = value;
		}
	}

	public Camera GetMainCamera()
	{
		return m_Camera[0];
	}

	private void Awake()
	{
		// Test battles initialise themselves and start tracking at once.
		if (MonoSingleton<BattleManager>.GetInstance() != null && MonoSingleton<BattleManager>.Instance.TestBattle)
		{
			OnStartInit();
			isBattleStart = true;
		}
	}

	/// <summary>
	/// The only place _bStartInit is set. It resets isBattleStart, so BattleStart must come after
	/// this call. The main camera sorts transparent objects along a custom axis that is mostly y.
	/// </summary>
	public void OnStartInit()
	{
		_bStartInit = true;
		m_OneTargetScreenEdgeBuffer = GlobalDefines.Const.MapCameraControlOneTargetScreenEdgeBuffer;
		m_Camera = GetComponentsInChildren<Camera>();
		m_Trans = base.transform;
		m_DefaultPos = m_Camera[0].transform.localPosition;
		Start = false;
		isBattleStart = false;
		time = 0f;
		EventSystem.Handler.RegListner(this, EventSystem.eType.DeleteCreature);
		EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraAddCreature);
		EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraInit);
		EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraStart);
		m_Camera[0].transparencySortMode = TransparencySortMode.CustomAxis;
		m_Camera[0].transparencySortAxis = new Vector3(0.01f, 5f, 0f);
		Offset = Vector3.zero;
		_listDefalutView.Clear();
		for (int i = 0; i < m_Camera.Length; i++)
		{
			_listDefalutView.Add(m_Camera[i].fieldOfView);
		}
	}

	/// <summary>
	/// Repeats the OnStartInit setup except _bStartInit and stops early if the first camera is
	/// null.
	/// </summary>
	private void OnEnable()
	{
		m_OneTargetScreenEdgeBuffer = GlobalDefines.Const.MapCameraControlOneTargetScreenEdgeBuffer;
		m_Camera = GetComponentsInChildren<Camera>();
		m_Trans = base.transform;
		if (m_Camera[0] == null)
		{
			return;
		}
		m_DefaultPos = m_Camera[0].transform.localPosition;
		Start = false;
		isBattleStart = false;
		time = 0f;
		EventSystem.Handler.RegListner(this, EventSystem.eType.DeleteCreature);
		EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraAddCreature);
		EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraInit);
		EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraStart);
		m_Camera[0].transparencySortMode = TransparencySortMode.CustomAxis;
		m_Camera[0].transparencySortAxis = new Vector3(0.01f, 5f, 0f);
		Offset = Vector3.zero;
		_listDefalutView.Clear();
		for (int i = 0; i < m_Camera.Length; i++)
		{
			_listDefalutView.Add(m_Camera[i].fieldOfView);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventSystem.Handler.RemoveListner(this);
	}

	public void OnEvent(EventSystem.Msg.Base msg)
	{
		switch (msg.Type)
		{
		case EventSystem.eType.DeleteCreature:
			_creatureDie = true;
			break;
		case EventSystem.eType.BattleMapCameraStart:
		{
			EventSystem.Msg.BattleMapCameraStart battleMapCameraStart = msg as EventSystem.Msg.BattleMapCameraStart;
			BattleStart(battleMapCameraStart.battleMapCamStart);
			break;
		}
		case EventSystem.eType.BattleMapCameraInit:
		{
			EventSystem.Msg.BattleMapCameraInit battleMapCameraInit = msg as EventSystem.Msg.BattleMapCameraInit;
			m_DampTime = battleMapCameraInit.DampTime;
			InitMapCamera();
			break;
		}
		case EventSystem.eType.BattleMapCameraAddCreature:
		{
			EventSystem.Msg.BattleMapCameraAddCreature battleMapCameraAddCreature = msg as EventSystem.Msg.BattleMapCameraAddCreature;
			m_Targets.Add(battleMapCameraAddCreature.CamcontrolCreature);
			break;
		}
		}
	}

	public void BattleStart(bool b)
	{
		isBattleStart = b;
	}

	private void LateUpdate()
	{
		if (!_bStartInit || !isBattleStart)
		{
			return;
		}
		if (m_Targets.Count == 0 && m_TargetsProjectile.Count == 0)
		{
			int num = 0;
			Camera[] camera = m_Camera;
			foreach (Camera obj in camera)
			{
				obj.fieldOfView = Mathf.SmoothDamp(obj.fieldOfView, _listDefalutView[num], ref m_ZoomSpeed, m_DampTime);
				num++;
			}
			// Only x and y ease back; z is restored after the SmoothDamp.
			float z = m_Trans.localPosition.z;
			m_Trans.localPosition = Vector3.SmoothDamp(m_Trans.localPosition, m_DefaultPos, ref m_MoveVelocity, m_DampTime);
			m_Trans.localPosition = new Vector3(m_Trans.localPosition.x, m_Trans.localPosition.y, z);
			time -= Time.deltaTime;
			if (time <= 0f)
			{
				time = 0f;
			}
		}
		else
		{
			time = m_DampTime;
			SetCal();
			Zoom();
		}
	}

	public void SetCal()
	{
		bounds = GetMaxBound();
		Start = true;
	}

	public bool IsMapCameraEnd()
	{
		return time <= 0f;
	}

	/// <summary>
	/// Clears creature targets only; m_TargetsProjectile is left as it is.
	/// </summary>
	public void InitMapCamera()
	{
		m_Targets.Clear();
		Start = false;
		_creatureDie = false;
		m_OneTargetScreenEdgeBuffer = GlobalDefines.Const.MapCameraControlOneTargetScreenEdgeBuffer;
		Offset = Vector3.zero;
	}

	private void Zoom()
	{
		float num = 0f;
		Vector3 center = bounds.center;
		center += Offset;
		Vector3 position = m_Trans.position;
		// Moves the rig in world space toward the box centre plus Offset, on x and y only.
		position.x = Mathf.SmoothDamp(position.x, center.x, ref m_MoveVelocity.x, m_DampTime);
		position.y = Mathf.SmoothDamp(position.y, center.y, ref m_MoveVelocity.y, m_DampTime);
		m_Trans.position = position;
		float magnitude = (bounds.max - bounds.min).magnitude;
		float magnitude2 = (m_Trans.position - center).magnitude;
		Camera[] camera = m_Camera;
		foreach (Camera camera2 in camera)
		{
			// 114.59156 is 2·180/π, so this is twice the half-angle in degrees. Example: a box
			// diagonal of 10, a distance of 10 and an aspect of 2 give atan(0.25)≈0.245 rad, about
			// 28.1°. Adding 4 gives 32.1°, or 6 gives 34.1° with one target.
			num = 114.59156f * Mathf.Atan(0.5f * magnitude / (magnitude2 * camera2.aspect));
			// A single creature uses the one-target buffer; zero or several use
			// m_ScreenEdgeBuffer.
			num += (m_Targets.Count != 1) ? m_ScreenEdgeBuffer : m_OneTargetScreenEdgeBuffer;
			camera2.fieldOfView = Mathf.SmoothDamp(camera2.fieldOfView, num, ref m_ZoomSpeed, m_DampTime);
		}
	}

	public Vector3 GetPosition()
	{
		return m_Trans.position;
	}

	/// <summary>
	/// Only the first projectile counts, and only if it has a BoxCollider. Without creatures the
	/// result is that projectile's box, or with neither, a zero box at the origin. Otherwise the
	/// seed is the first creature's box (or the old box after a death), grown by each non-null
	/// creature.
	/// </summary>
	private Bounds GetMaxBound()
	{
		if (m_TargetsProjectile.Count > 0 && m_TargetsProjectile[0].BoxCollider != null)
		{
			if (m_Targets.Count == 0)
			{
				return m_TargetsProjectile[0].BoxCollider.bounds;
			}
			Bounds result = m_Targets[0].GetColliderBound();
			if (_creatureDie)
			{
				result = bounds;
			}
			if (m_Targets.Count == 1)
			{
				result.Encapsulate(m_TargetsProjectile[0].BoxCollider.bounds);
				return result;
			}
			foreach (Creature target in m_Targets)
			{
				if (target != null)
				{
					result.Encapsulate(target.GetColliderBound());
				}
			}
			result.Encapsulate(m_TargetsProjectile[0].BoxCollider.bounds);
			return result;
		}
		if (m_Targets.Count == 0)
		{
			return default(Bounds);
		}
		Bounds result2 = m_Targets[0].GetColliderBound();
		if (_creatureDie)
		{
			result2 = bounds;
		}
		if (m_Targets.Count == 1)
		{
			return result2;
		}
		foreach (Creature target2 in m_Targets)
		{
			if (target2 != null)
			{
				result2.Encapsulate(target2.GetColliderBound());
			}
		}
		return result2;
	}

	/// <summary>
	/// Draws the computed box in the editor for tuning.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (m_Targets.Count > 0)
		{
			Bounds maxBound = GetMaxBound();
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(maxBound.center, 0.1f);
			Gizmos.DrawWireCube(maxBound.center, maxBound.size);
		}
	}
}
