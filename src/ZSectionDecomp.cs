/*
 * Inflates a zlib stream that arrives in pieces of any size and writes the output to another
 * stream, which this class owns. Write feeds input in chunks of at most bufsize and keeps any
 * bytes inflate could not consume in inBuf, to be placed before the next chunk. Finish drains the
 * rest with Z_FINISH, and Close releases the inflater and closes the output stream. Buffers and
 * inflateInit are set up on the first non-empty Write.
 */
using System;
using System.IO;
using ComponentAce.Compression.Libs.zlib;

public class ZSectionDecomp
{
    int bufsize, insize;
    System.IO.Stream outputStream = null;
    bool dofirst = false;
    byte[] outBuf;
    byte[] inBuf;
    ZStream z = new ZStream();

    public ZSectionDecomp(int bufsz, System.IO.Stream outstm)
    {
        bufsize = bufsz;
        outputStream = outstm;
        dofirst = false;
    }

    void DoFirst()
    {
        z.inflateInit();
        outBuf = new byte[bufsize];
        inBuf = new byte[bufsize];
        insize = 0;
    }

    void InternalWrite(byte[] src, int off, int len)
    {
        z.next_in = src;
        z.next_in_index = off;
        z.avail_in = len;
        // Loops while input remains or the output buffer came back full, since a full buffer can
        // mean more output is waiting.
        do
        {
            z.next_out = outBuf;
            z.next_out_index = 0;
            z.avail_out = bufsize;
            int err = z.inflate(zlibConst.Z_NO_FLUSH);
            if (err == zlibConst.Z_OK || err == zlibConst.Z_STREAM_END)
            {
                outputStream.Write(outBuf, 0, bufsize - z.avail_out);
            }
            else if (err == zlibConst.Z_BUF_ERROR)
            {
                if (bufsize > z.avail_out)
				{
                    outputStream.Write(outBuf, 0, bufsize - z.avail_out);
				}
				break;
            }
			else
			{
				throw new ZStreamException("inflating: " + z.msg + "  err: " + err);
			}
        } while (z.avail_in > 0 || z.avail_out == 0);

        if (z.avail_in > 0)
        {
            // The unconsumed bytes are the last avail_in bytes of the given range, copied to the
            // start of inBuf.
            Array.Copy(src, (off + len) - z.avail_in, inBuf, 0, z.avail_in);
            insize = z.avail_in;
        }
    }

    public void Write(byte[] src, int off, int len)
    {
        if (len <= 0)
            return;
        if (!dofirst)
        {
            dofirst = true;
			DoFirst();
        }
		int srcsz = len;
		while (srcsz > 0)
		{
			int sz;
            if (insize > 0)
            {
                // Caps the piece so leftover plus new bytes fit in inBuf, e.g. bufsize 4096 and
                // insize 100 take 3996 new bytes.
                sz = (srcsz < bufsize - insize) ? srcsz : (bufsize - insize);
                Array.Copy(src, off, inBuf, insize, sz);
                InternalWrite(inBuf, 0, insize + sz);
            }
            else
            {
                sz = (srcsz < bufsize) ? srcsz : bufsize;
                InternalWrite(src, off, sz);
            }
			off += sz;
			srcsz -= sz;
		} 
    }

    public void Finish()
    {
        z.next_in = inBuf;
        z.next_in_index = 0;
        z.avail_in = insize;

        // do while
        do
        {
            z.next_out = outBuf;
            z.next_out_index = 0;
            z.avail_out = bufsize;
            int err = z.inflate(zlibConst.Z_FINISH);
            if (err != zlibConst.Z_STREAM_END && err != zlibConst.Z_OK)
            {
                throw new ZStreamException("inflating: " + z.msg + "  err: " + err);
            }
            if (bufsize - z.avail_out > 0)
            {
                outputStream.Write(outBuf, 0, bufsize - z.avail_out);
            }
        } while (z.avail_in > 0 || z.avail_out == 0);
        try
        {
            outputStream.Flush();
        }
        catch
        {
        }
    }

    public void Close()
    {
        try
        {
            if (z != null)
            {
                z.deflateEnd();
                z.free();
                z = null;
            }
        }
        catch
        {
        }
        if (outputStream != null)
        {
            outputStream.Flush();
            outputStream.Close();
            outputStream = null;
        }
    }

    /// <summary>
    /// Reads the output stream's position, which equals the bytes inflated only when that stream
    /// started at 0. After Close it returns -1, so read it between Finish and Close.
    /// </summary>
    public int DecompSize
    {
        get
        {
            if (outputStream != null)
            {
                return (int)outputStream.Position;
            }
            return -1;
        }
    }
}
