/*
 * Computes the Adler-32 checksum of a byte range, continuing from an earlier checksum so data can
 * be fed in pieces.
 */
namespace ComponentAce.Compression.Libs.zlib
{
    internal sealed class Adler32
    {
        /// <summary>
        /// Modulus for both running sums, as Adler-32 defines it.
        /// </summary>
        private const int BASE = 0xfff1;
        /// <summary>
        /// Most bytes summed between reductions; each chunk of at most this many bytes is reduced
        /// once, at its end.
        /// </summary>
        private const int NMAX = 0x15b0;

        /// <summary>
        /// The low 16 bits of adler hold s1 (1 plus every byte) and the high 16 bits hold s2 (the
        /// sum of every s1). Example: adler 1 and the single byte 97 give s1 98, s2 98, result
        /// 0x00620062. A len of 0 returns adler rebuilt from its low 32 bits.
        /// </summary>
        internal long adler32(long adler, byte[] buf, int index, int len)
        {
            if (buf == null)
            {
                // A null buffer yields 1, the starting value for a new checksum.
                return 1L;
            }
            long s1 = adler & 0xffffL;
            long s2 = (adler >> 0x10) & 0xffffL;
            while (len > 0)
            {
                int k = (len < NMAX) ? len : NMAX;
                len -= k;
                // Handles sixteen bytes per pass; the do-while below takes the remaining bytes,
                // fewer than sixteen.
                while (k >= 0x10)
                {
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    s1 += buf[index++] & 0xff;
                    s2 += s1;
                    k -= 0x10;
                }
                if (k != 0)
                {
                    do
                    {
                        s1 += buf[index++] & 0xff;
                        s2 += s1;
                    }
                    while (--k != 0);
                }
                s1 %= BASE;
                s2 %= BASE;
            }
            return ((s2 << 0x10) | s1);
        }
    }
}
