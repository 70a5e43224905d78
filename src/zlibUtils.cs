/*
 * Turns zlib-compressed byte arrays back into their original bytes, either into a growing
 * in-memory array or streamed straight to a file. SaveFile in RMSGlobal uses both paths.
 */
using UnityEngine;
using ComponentAce.Compression.Libs.zlib;
using System.IO;

/// <summary>
/// zlib 不同平台解压问题
/// Android zlib
/// iphone ios.zip
/// </summary>
public static class zlibUtils
{
    private const int Z_NO_FLUSH = 0;
    private const int Z_STREAM_END = 1;

    public static byte[] DeCompress(byte[] b1, int off, int len)
    {
        // A length of 0 or less returns null rather than an empty array.
        if (len <= 0) return null;
        // Rounds len up to a multiple of 256, so 1000 gives 1024 and 256 stays 256; this value is
        // both the first array size and the growth step.
        int bufferLength = (int)((len + 255) & 0xffffff00);
        int capacity = bufferLength;
        byte[] b = new byte[capacity];
        ZStream p1 = new ZStream();
        p1.inflateInit();
        try
        {
            p1.next_in = b1;
            p1.next_in_index = off;
            p1.avail_in = len;
            while (true)
            {
                // Each pass points the output at the current array, starting where the previous
                // pass stopped, with room for one more step.
                p1.next_out = b;
                p1.next_out_index = (int)p1.total_out;
                p1.avail_out = bufferLength;
                int err = p1.inflate(Z_NO_FLUSH);
                switch (err)
                {
                    case zlibConst.Z_OK:
                    case Z_STREAM_END:
                        if (err == Z_STREAM_END)
                        {
                            // Trims the array to the bytes actually produced. For example, 1000
                            // input bytes that inflate to 3000 grow the array to 1024, 2048 and
                            // 3072, then trim it to 3000.
                            System.Array.Resize<byte>(ref b, (int)p1.total_out);
                            return b;
                        }
                        else
                        {
                            capacity += bufferLength;
                            System.Array.Resize<byte>(ref b, capacity);
                        }
                        break;
                    default:
                        // Any other return code, such as for corrupt or truncated input, throws,
                        // and finally still releases the inflate state.
                        throw new ZStreamException("inflating: " + p1.msg);
                }
            }
        }
        finally
        {
            p1.inflateEnd();
            p1.free();
        }
    }

    /// <summary>
    /// Any exception becomes false, which SaveFile passes on as its own result.
    /// </summary>
    public static bool DecompressThenSave(string path, byte[] b1, int off, int len)
    {
        try
        {
            ZSectionDecomp z = new ZSectionDecomp(4096, FileHelper.Create(path));
            z.Write(b1, off, len);
            z.Finish();
            z.Close();
            return true;
        }
        catch
        {
            return false;
        }
    }
}
