// Replaces NGUI's UIDrawCall (NGUI is not here): only its clipping kinds, as panels name them.
public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}
