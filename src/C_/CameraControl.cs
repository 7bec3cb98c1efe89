/*
 * Rotates this object toward a target built from pitch and yaw offsets kept in Gap, driven by one
 * tracked touch or a right mouse drag, and eases back to the rest rotation _initQ when neither is
 * active. Rotation only starts after Init, which records the main camera's rotation as that rest
 * pose.
 */
using UnityEngine;

public class CameraControl : MonoSingleton<CameraControl> {

	public Quaternion TargetRotation;

	public Transform CameraVector;

	// 회전 할때
	[HideInInspector]
	public float mobileRotationDelay = .5f;
	private float _touchTimer;
	public float RotationSpeed = 3.3000002f;
	private Vector2 _angle = new Vector2();

	// 줌
	public float ZoomSpeed;
	public float Distance;

	private Vector3 AxisVec;
	private Vector2 Gap;



	[HideInInspector]
	public Vector2 rotationSensitivity = new Vector2(5, 5);
	[HideInInspector]
	public float touchSensitivity = .05f;

	private Transform MainCamera;
	public Quaternion _initQ;

	// Use this for initialization
	void Start()
	{

		MainCamera = Camera.main.transform;
		_initQ = MainCamera.rotation;
		
	}

	bool isCameraControl = false;

	private Vector3 mouseOrigin;

	public static void Init()
	{
		// Start must have run first, because CameraInit reads MainCamera.
		Instance.CameraInit();
	}

	void CameraInit()
	{
		_initQ = MainCamera.rotation;
		// Euler angles come back in 0..360, so ClampAngle maps them to -180..180 for the later
		// clamps; a pitch of 350 becomes -10.
		Gap = _initQ.eulerAngles;
		isCameraControl = true;
		ClampAngle(ref Gap);
	}
	
	// Update is called once per frame
	void Update()
	{

		if (isCameraControl)
		{
			CameraRotation();
		}


	}

	void Zoom()
	{
		Distance += Input.GetAxis("Mouse ScrollWheel") * ZoomSpeed * -1.0f;
		// Scrolling forward lowers Distance, which stays between 5 and 20 units behind the pivot.
		Distance = Mathf.Clamp(Distance, 5.0f, 20.0f);

		AxisVec = transform.forward * -1;
		AxisVec *= Distance;
		MainCamera.position = transform.position + AxisVec;
	}


	void CameraRotation()
	{
		bool isPress = Input.GetMouseButtonDown(0);

		if (isPress)
		{
			mouseOrigin = Input.mousePosition;
		}

		float h = 0;
		float v = 0;
		// One tracked touch takes precedence over the right mouse button.
		if (MonoSingleton<CustomInputController>.Instance.m_listTouch.Count == 1)
		{
			CustomInputController.CustomeTouch tch = MonoSingleton<CustomInputController>.Instance.m_listTouch[0];
			Touch t = tch.touch;
			if (t.phase == TouchPhase.Began)
			{
				_touchTimer = 0;
			}
			else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
			{
				if (tch.drag)
				{
					// A drag rotates only after it has lasted mobileRotationDelay seconds, summed
					// frame by frame.
					if (_touchTimer >= mobileRotationDelay)
					{
						h = t.deltaPosition.x * touchSensitivity;
						v = t.deltaPosition.y * touchSensitivity;
					}
					else
						_touchTimer += Time.deltaTime;
				}
			}
		}
		else if(Input.GetMouseButton(1))
		{

			 h = Input.GetAxis("Mouse X");
			 v = Input.GetAxis("Mouse Y");
		}
		else
		{
			// With no input, ease back toward the rest rotation and reset Gap so the next drag
			// starts from it.
			if (transform.rotation != TargetRotation)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, _initQ, RotationSpeed * Time.deltaTime);
			}

			if (TargetRotation != _initQ)
			{
				TargetRotation = _initQ;
				Gap = TargetRotation.eulerAngles;
				ClampAngle(ref Gap);
			}
			return;
		}
		// Each frame moves Gap by at most RotationSpeed degrees, 3.3 by default.
		h = Mathf.Clamp(h, -1.0f, 1.0f);
		v = Mathf.Clamp(v, -1.0f, 1.0f);

		// Vertical input is inverted, so dragging up lowers Gap.x.
		Gap.x += v * RotationSpeed * -1;
		Gap.y += h * RotationSpeed;



		Gap.x = Mathf.Clamp(Gap.x,-45,5);
		Gap.y = Mathf.Clamp(Gap.y,-45,45);

		TargetRotation = Quaternion.Euler(Gap);


		if (transform.rotation != TargetRotation)
		{
			// At 60 fps the factor is 3.3/60, closing about 5.5% of the remaining angle per frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation, RotationSpeed * Time.deltaTime);
		}
		


	}

	void ClampAngle(ref Vector2 angle)
	{
		// Only one wrap per axis, so values within -540..540 end in range.
		if (angle.x < -180f)
			angle.x += 360f;
		else if (angle.x > 180f)
			angle.x -= 360f;

		if (angle.y < -180f)
			angle.y += 360f;
		else if (angle.y > 180f)
			angle.y -= 360f;
	}
}
