// Stands in for ComponentAce zlib (ComponentAce.Compression.Libs.zlib): ZOutputStream, a stream
// that compresses (made with a level) or decompresses (made without one) what is written to it and
// writes the result on to another stream. It runs on ZStream.
using System;
using System.IO;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZOutputStream : Stream
    {
        private const int BufferSize = 4096;

        private Stream output;
        private ZStream z = new ZStream();
        private byte[] buffer = new byte[BufferSize];
        private bool compress;
        private bool finished;
        private bool closed;

        /// <summary>Decompresses what is written.</summary>
        public ZOutputStream(Stream output)
        {
            this.output = output;
            z.inflateInit();
            compress = false;
        }

        /// <summary>Compresses what is written, at level (0 to 9, or Z_DEFAULT_COMPRESSION).</summary>
        public ZOutputStream(Stream output, int level)
        {
            this.output = output;
            int err = z.deflateInit(level);
            if (err != zlibConst.Z_OK)
            {
                throw new ZStreamException("deflateInit: " + err);
            }
            compress = true;
        }

        public override void Write(byte[] src, int offset, int count)
        {
            if (count <= 0)
            {
                return;
            }
            z.next_in = src;
            z.next_in_index = offset;
            z.avail_in = count;
            Run(zlibConst.Z_NO_FLUSH);
        }

        /// <summary>Ends the data: writes out all that is left (and, compressing, the trailer).</summary>
        public virtual void finish()
        {
            if (finished)
            {
                return;
            }
            z.next_in = null;
            z.next_in_index = 0;
            z.avail_in = 0;
            Run(zlibConst.Z_FINISH);
            finished = true;
        }

        public virtual void end()
        {
            if (compress)
            {
                z.deflateEnd();
            }
            else
            {
                z.inflateEnd();
            }
            z.free();
        }

        private void Run(int flush)
        {
            int err;
            do
            {
                z.next_out = buffer;
                z.next_out_index = 0;
                z.avail_out = BufferSize;
                err = compress ? z.deflate(flush) : z.inflate(flush);
                if (err != zlibConst.Z_OK && err != zlibConst.Z_STREAM_END && !(err == zlibConst.Z_BUF_ERROR && flush == zlibConst.Z_NO_FLUSH))
                {
                    throw new ZStreamException((compress ? "de" : "in") + "flating: " + z.msg);
                }
                int n = BufferSize - z.avail_out;
                if (n > 0)
                {
                    output.Write(buffer, 0, n);
                }
                if (err == zlibConst.Z_STREAM_END || err == zlibConst.Z_BUF_ERROR)
                {
                    break;
                }
            }
            while (z.avail_in > 0 || z.avail_out == 0 || flush == zlibConst.Z_FINISH);
        }

        public override void Flush()
        {
            output.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !closed)
            {
                closed = true;
                try
                {
                    // An error from finish leaves Dispose here, after the finally block has ended
                    // the stream and closed the output; the library's close catches and drops any
                    // error from finish instead.
                    finish();
                }
                finally
                {
                    end();
                    output.Close();
                    output = null;
                }
            }
            base.Dispose(disposing);
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] dest, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
