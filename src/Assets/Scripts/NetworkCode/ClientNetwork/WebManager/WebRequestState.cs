/*
 * Holds one request's HTTP objects, its post data and a growable response buffer, of which Text
 * decodes the first _length bytes as UTF-8.
 */
using System;
using System.Net;
using System.Text;

namespace LO_ClientNetwork
{
    public class WebRequestState
    {
        public HttpWebRequest webRequest;
        public HttpWebResponse webResponse;
        public byte[] postData;

        private byte[] _bytes = new byte[0];
        private int _length;

        public void AllocateBytes(long length)
        {
            _bytes = new byte[length];
        }

        public void AppendBytes(byte[] buffer, int count, ref int bytesProcessed)
        {
            // Grows only to the exact size needed: with 0 bytes allocated, appending 512 at offset
            // 0 resizes the buffer to 512, and bytesProcessed and _length both become 512.
            if (bytesProcessed + count > _bytes.Length)
            {
                Array.Resize(ref _bytes, bytesProcessed + count);
            }
            Buffer.BlockCopy(buffer, 0, _bytes, bytesProcessed, count);
            bytesProcessed += count;
            _length = bytesProcessed;
        }

        public string Text
        {
            get { return Encoding.UTF8.GetString(_bytes, 0, _length); }
        }
    }

}
