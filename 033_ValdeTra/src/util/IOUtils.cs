/*
 * Reads from a stream into a byte range until the range is full or Read reports no more data.
 */
using System.IO;

namespace ValdeTra.util
{
    internal class IOUtils
    {
        private IOUtils()
        {
        }
        internal static int readFully(Stream mInputStream, byte[] b)
        {
            return readFully(mInputStream, b, 0, b.Length);
        }
        internal static int readFully(Stream mInputStream, byte[] b, int off, int len)
        {
            int total = 0;
            int result;
            for (; ; )
            {
                int count = mInputStream.Read(b, off + total, len - total);
                if (count <= 0)
                {
                    // Returns -1 only when nothing was read, so len 0 gives -1, while a short read
                    // such as 3 of 8 bytes returns 3.
                    result = total == 0 ? -1 : total;
                    break;
                }
                total += count;
                if (total == len)
                {
                    result = total;
                    break;
                }
            }
            return result;
        }
    }
}
