// Replaces NGUI's NGUIText (NGUI is not here): text alignment and the space test.
public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public static bool IsSpace(int ch) => ch == ' ' || ch == 0x200a || ch == 0x200b || ch == '\u2009';
}
