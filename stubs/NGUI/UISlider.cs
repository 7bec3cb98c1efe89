// Replaces NGUI's UISlider (NGUI is not here): a progress bar the player drags.
public class UISlider : UIProgressBar
{
	// The value applies at once, before the slider has started too.
	public void SetIgnoreStarted(float value, bool notify) => Set(value, notify);
}
