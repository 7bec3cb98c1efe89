namespace GlobalDefines
{
	/// <summary>
	/// Byte data type; only COUNTER, value 2, is defined.
	/// </summary>
	public enum eCDataType : byte
	{
		COUNTER = 2,
	}
}
