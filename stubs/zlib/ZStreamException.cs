// Stands in for ComponentAce zlib (ComponentAce.Compression.Libs.zlib): the error that the
// streaming calls throw.
using System.IO;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZStreamException : IOException
    {
        public ZStreamException()
        {
        }

        public ZStreamException(string message) : base(message)
        {
        }
    }
}
