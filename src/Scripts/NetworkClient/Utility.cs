/*
 * Declares a byte buffer holder and the binary read and write contracts.
 */
namespace LO_ClientNetwork
{
	public struct AssembledBuffer
	{
		public byte[] stream;
		public int size;
	}

	public interface IXBinaryReadable
	{
		void Read(XBinaryReader br);
	}

	public interface IXBinaryWritable
	{
		void Write(XBinaryWriter bw);
	}
}
