/*
 * Writes binary fields as UTF-8 and sends whole objects as LitJson text inside one length-prefixed
 * string.
 */
using System.IO;
using System.Text;
using LitJson;

namespace LO_ClientNetwork
{
	public class XBinaryWriter : BinaryWriter
	{
		public XBinaryWriter(Stream output) : base(output, Encoding.UTF8)
		{
		}

		public void WriteObject(object value)
		{
			Write(JsonMapper.ToJson(value));
		}
	}
}
