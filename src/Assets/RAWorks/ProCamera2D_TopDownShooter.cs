/*
 * Lists the four directions a door can face in the top-down shooter.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D.TopDownShooter
{
	public enum DoorDirection {
		Left,
		Right,
		Up,
		Down
	}
}
