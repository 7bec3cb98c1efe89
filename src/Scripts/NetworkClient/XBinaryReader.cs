using System.IO;
using System.Text;
using LitJson;

namespace LO_ClientNetwork
{
	public class XBinaryReader : BinaryReader
	{
		public XBinaryReader(Stream input) : base(input, Encoding.UTF8)
		{
		}

		// Lists and nested data come as JSON text, in the same shape as the web server's replies.
		public T ReadObject<T>()
		{
			return JsonMapper.ToObject<T>(ReadString());
		}
	}
}
