// Replaces NGUI's AnimationOrTween enums (NGUI is not here): the play direction and trigger of UIPlayTween.
namespace AnimationOrTween
{
	public enum Trigger { OnEnable, OnDisable }

	public enum Direction { Reverse = -1, Forward = 1 }
}
