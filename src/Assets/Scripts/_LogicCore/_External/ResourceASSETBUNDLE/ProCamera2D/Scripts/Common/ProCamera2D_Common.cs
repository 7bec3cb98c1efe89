using UnityEngine;
using System;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	/// <summary>
	/// Camera collision state.
	/// </summary>
	public struct CameraCollisionState
	{
		/// <summary>
		/// Eight independent flags, two per corner. Being a struct, every assignment copies it, and
		/// default has all flags false.
		/// </summary>
		public bool VTopLeft;
		public bool HTopLeft;
		public bool VTopRight;
		public bool HTopRight;
		public bool VBottomLeft;
		public bool HBottomLeft;
		public bool VBottomRight;
		public bool HBottomRight;
	}

	/// <summary>
	/// Defines how the ease should be applied.
	/// </summary>
	public enum EaseType
	{
		/// <summary>
		/// EaseInOut is 0, so it is the default value.
		/// </summary>
		EaseInOut,
		EaseOut,
		EaseIn,
		Linear
	}

	/// <summary>
	/// Determines how the camera follows the target on each axis.
	/// </summary>
	public enum FollowMode
	{
		/// <summary>
		/// Follow the target horizontally and vertically.
		/// </summary>
		BothAxis,

		/// <summary>
		/// Follow the target horizontally.
		/// </summary>
		HorizontalAxis,

		/// <summary>
		/// Follow the target vertically.
		/// </summary>
		VerticalAxis
	}

	public interface IPreMover
	{
		/// <summary>
		/// Each interface names its order property differently, so one class can implement several
		/// of these with a separate order for each.
		/// </summary>
		void PreMove( float deltaTime );

		int PrMOrder { get; set; }
	}

	public interface IPositionDeltaChanger
	{
		/// <summary>
		/// Returning originalDelta unchanged leaves the movement for this step as it was.
		/// </summary>
		Vector3 AdjustDelta( float deltaTime, Vector3 originalDelta );

		int PDCOrder { get; set; }
	}

	public interface IPositionOverrider
	{
		/// <summary>
		/// Returning originalPosition unchanged leaves the position as it was.
		/// </summary>
		Vector3 OverridePosition( float deltaTime, Vector3 originalPosition );

		int POOrder { get; set; }
	}

	public interface ISizeDeltaChanger
	{
		float AdjustSize( float deltaTime, float originalDelta );

		int SDCOrder { get; set; }
	}

	public interface ISizeOverrider
	{
		/// <summary>
		/// Returning originalSize unchanged leaves the size as it was.
		/// </summary>
		float OverrideSize( float deltaTime, float originalSize );

		int SOOrder { get; set; }
	}

	public interface IPostMover
	{
		void PostMove( float deltaTime );

		int PMOrder { get; set; }
	}

	/// <summary>
	/// The axis which the camera is pointing to (Useful as reference to other classes).
	/// </summary>
	public enum MovementAxis
	{
		XY,
		XZ,
		YZ
	}

	/// <summary>
	/// Numeric boundaries settings.
	/// </summary>
	public struct NumericBoundariesSettings
	{
		/// <summary>
		/// default(NumericBoundariesSettings) has every Use flag false and every boundary at 0.
		/// </summary>
		public bool UseNumericBoundaries;
		public bool UseTopBoundary;
		public float TopBoundary;
		public bool UseBottomBoundary;
		public float BottomBoundary;
		public bool UseLeftBoundary;
		public float LeftBoundary;
		public bool UseRightBoundary;
		public float RightBoundary;
	}

	/// <summary>
	/// Raycast origins.
	/// </summary>
	public struct RaycastOrigins
	{
		public Vector3 TopRight;
		public Vector3 TopLeft;
		public Vector3 BottomRight;
		public Vector3 BottomLeft;
	}

	/// <summary>
	/// Shake Preset.
	/// </summary>
	[System.Serializable]
	public struct ShakePreset
	{
		/// <summary>
		/// Serializable, so Unity can store it in serialized fields; a default instance has a null
		/// Name and zero Duration.
		/// </summary>
		public string Name;
		public Vector3 Strength;
		public float Duration;
		public int Vibrato;
		public float Randomness;
		public float Smoothness;
		public float InitialAngle;
		public Vector3 Rotation;
		public bool IgnoreTimeScale;
	}

	public enum TransitionFXDirection {
		Horizontal,
		Vertical
	}

	public enum TransitionFXSide {
		Left,
		Right,
		Up,
		Down
	}

	public enum TransitionsFXShaders
	{
		Fade,
		Circle,
		Shutters,
		Wipe,
		Blinds,
		Texture
	}

	public enum TriggerRailsMode
	{
		Disable,
		Enable
	}

	public enum TriggerShape
	{
		CIRCLE,
		RECTANGLE
	}

	/// <summary>
	/// Updates types.
	/// </summary>
	public enum UpdateType
	{
		/// <summary>
		/// LateUpdate is 0 and the default.
		/// </summary>
		LateUpdate,
		FixedUpdate,
		ManualUpdate
	}

}
