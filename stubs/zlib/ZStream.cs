// Stands in for ComponentAce zlib (ComponentAce.Compression.Libs.zlib): ZStream, the streaming
// zlib interface (next_in/avail_in in, next_out/avail_out out, inflate/deflate with flush codes).
// The compression itself is handed on to .NET's System.IO.Compression.ZLibStream, so the data is
// in the zlib format (RFC 1950: a 2-byte header, deflate data, an Adler-32 trailer) and reads and
// writes the same as real zlib.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    public sealed class ZStream
    {
        public byte[] next_in;
        public int next_in_index;
        public int avail_in;
        public long total_in;

        public byte[] next_out;
        public int next_out_index;
        public int avail_out;
        public long total_out;

        public string msg;

        // Inflating: the input handed in so far waits in feed until the decompressor pulls it.
        private InputFeed feed;
        private ZLibStream inflater;

        // Deflating: the compressor writes into sink; what it wrote waits there (from sinkPos on)
        // until next_out has room for it.
        private MemoryStream sink;
        private ZLibStream deflater;
        private int sinkPos;
        private int level;
        private bool deflateFinished;

        public int inflateInit()
        {
            feed = new InputFeed();
            inflater = new ZLibStream(feed, CompressionMode.Decompress);
            msg = null;
            total_in = total_out = 0;
            return zlibConst.Z_OK;
        }

        /// <summary>
        /// Takes all of next_in and writes as much as is ready into next_out. Answers Z_STREAM_END
        /// once the end of the compressed data (its trailer) has been read and all of its output
        /// given, Z_OK after progress, Z_BUF_ERROR when no progress was possible (no input, or no
        /// room), Z_DATA_ERROR on bad data.
        /// </summary>
        public int inflate(int flush)
        {
            if (inflater == null || next_out == null)
            {
                return zlibConst.Z_STREAM_ERROR;
            }

            int consumed = TakeInput();
            if (consumed > 0)
            {
                feed.Append(next_in, next_in_index - consumed, consumed);
            }

            int produced = 0;
            bool ended = false;
            while (avail_out > 0)
            {
                feed.starved = false;
                int n;
                try
                {
                    n = inflater.Read(next_out, next_out_index, avail_out);
                }
                catch (InvalidDataException e)
                {
                    msg = e.Message;
                    return zlibConst.Z_DATA_ERROR;
                }
                if (n == 0)
                {
                    // The decompressor stops asking for input once it has read the trailer: no
                    // output and no request for input means the compressed data has ended.
                    ended = !feed.starved;
                    break;
                }
                next_out_index += n;
                avail_out -= n;
                total_out += n;
                produced += n;
            }

            if (ended)
            {
                return zlibConst.Z_STREAM_END;
            }
            if (consumed == 0 && produced == 0)
            {
                return zlibConst.Z_BUF_ERROR;
            }
            return zlibConst.Z_OK;
        }

        public int inflateEnd()
        {
            if (inflater != null)
            {
                inflater.Dispose();
                inflater = null;
                feed = null;
            }
            return zlibConst.Z_OK;
        }

        public int deflateInit(int level)
        {
            if (level < zlibConst.Z_DEFAULT_COMPRESSION || level > zlibConst.Z_BEST_COMPRESSION)
            {
                return zlibConst.Z_STREAM_ERROR;
            }
            sink = new MemoryStream();
            // zlib's default level is 6.
            ZLibCompressionOptions options = new ZLibCompressionOptions();
            this.level = (level == zlibConst.Z_DEFAULT_COMPRESSION) ? 6 : level;
            options.CompressionLevel = this.level;
            deflater = new ZLibStream(sink, options, true);
            sinkPos = 0;
            deflateFinished = false;
            msg = null;
            total_in = total_out = 0;
            return zlibConst.Z_OK;
        }

        /// <summary>
        /// Takes all of next_in and writes what the compressor has ready into next_out. A sync or
        /// full flush makes the compressor give out all it holds; Z_FINISH ends the data (with its
        /// trailer) and answers Z_STREAM_END once all of it has been given out, Z_OK while some
        /// waits for room.
        /// </summary>
        public int deflate(int flush)
        {
            if (sink == null || next_out == null)
            {
                return zlibConst.Z_STREAM_ERROR;
            }

            if (avail_in > 0 && deflateFinished)
            {
                msg = "stream already finished";
                return zlibConst.Z_STREAM_ERROR;
            }
            int consumed = TakeInput();
            if (consumed > 0)
            {
                deflater.Write(next_in, next_in_index - consumed, consumed);
            }

            if (!deflateFinished)
            {
                if (flush == zlibConst.Z_FINISH)
                {
                    deflater.Dispose();
                    deflater = null;
                    deflateFinished = true;
                    if (total_in == 0)
                    {
                        // ZLibStream writes nothing at all for no input, where zlib writes an
                        // empty stream: the header, an empty final block, the Adler-32 of nothing.
                        int cmf = 0x78;
                        int flevel = (level < 2) ? 0 : (level < 6) ? 1 : (level == 6) ? 2 : 3;
                        int flg = flevel << 6;
                        flg += 31 - ((cmf * 256 + flg) % 31);
                        sink.Write(new byte[] { (byte)cmf, (byte)flg, 0x03, 0x00, 0, 0, 0, 1 }, 0, 8);
                    }
                }
                else if (flush != zlibConst.Z_NO_FLUSH)
                {
                    deflater.Flush();
                }
            }

            int pending = (int)sink.Length - sinkPos;
            int n = Math.Min(pending, avail_out);
            if (n > 0)
            {
                Array.Copy(sink.GetBuffer(), sinkPos, next_out, next_out_index, n);
                sinkPos += n;
                next_out_index += n;
                avail_out -= n;
                total_out += n;
                pending -= n;
            }
            if (pending == 0 && sinkPos > 0)
            {
                sink.SetLength(0);
                sinkPos = 0;
            }

            if (deflateFinished && pending == 0)
            {
                return zlibConst.Z_STREAM_END;
            }
            if (consumed == 0 && n == 0 && flush == zlibConst.Z_NO_FLUSH)
            {
                return zlibConst.Z_BUF_ERROR;
            }
            return zlibConst.Z_OK;
        }

        public int deflateEnd()
        {
            if (deflater != null)
            {
                deflater.Dispose();
                deflater = null;
            }
            sink = null;
            return zlibConst.Z_OK;
        }

        public void free()
        {
            next_in = null;
            next_out = null;
            msg = null;
        }

        private int TakeInput()
        {
            int n = avail_in;
            if (n > 0)
            {
                next_in_index += n;
                avail_in = 0;
                total_in += n;
            }
            return n;
        }

        /// <summary>
        /// The input side of the decompressor: hands out the bytes appended so far, and notes when
        /// it was asked for more than it had (starved).
        /// </summary>
        private sealed class InputFeed : Stream
        {
            private byte[] buffer = new byte[0];
            private int start;
            private int end;
            internal bool starved;

            internal void Append(byte[] src, int offset, int count)
            {
                if (end + count > buffer.Length)
                {
                    int live = end - start;
                    byte[] grown = (live + count > buffer.Length) ? new byte[Math.Max(live + count, buffer.Length * 2)] : buffer;
                    Array.Copy(buffer, start, grown, 0, live);
                    buffer = grown;
                    start = 0;
                    end = live;
                }
                Array.Copy(src, offset, buffer, end, count);
                end += count;
            }

            public override int Read(byte[] dest, int offset, int count)
            {
                int n = Math.Min(count, end - start);
                if (n == 0)
                {
                    starved = true;
                    return 0;
                }
                Array.Copy(buffer, start, dest, offset, n);
                start += n;
                return n;
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] src, int offset, int count) { throw new NotSupportedException(); }
        }
    }
}
