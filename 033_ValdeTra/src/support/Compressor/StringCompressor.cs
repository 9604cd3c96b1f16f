/*
 * Turns a string into UTF-8 bytes, gzip-compresses them and puts a 4-byte length of the
 * uncompressed data in front, using BitConverter and so the machine's byte order. DecompressString
 * reads that prefix to size its buffer, so it only accepts arrays laid out this way.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ValdeTra.support.Compressor
{
    public static class StringCompressor
    {
        public static byte[] CompressString(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var memoryStream = new MemoryStream();
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gZipStream.Write(buffer, 0, buffer.Length);
            }

            // Passing leaveOpen as true keeps memoryStream usable after the gzip stream is
            // disposed. Disposing writes the final gzip block, so reading back must happen after
            // the using block.
            memoryStream.Position = 0;

            var compressedData = new byte[memoryStream.Length];
            memoryStream.Read(compressedData, 0, compressedData.Length);

            var gZipBuffer = new byte[compressedData.Length + 4];
            Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            // The prefix is the UTF-8 byte count, not the character count: for "héllo" it is 6.
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
            return gZipBuffer;
        }

        public static string DecompressString(byte[] gZipBuffer)
        {
            using (var memoryStream = new MemoryStream())
            {
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];
                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    int totalRead = 0;
                    // Read can return fewer bytes than requested, so the loop runs until the
                    // buffer is full. If the stream ends early, the unfilled tail stays as zero
                    // bytes and decodes as NUL characters.
                    while (totalRead < buffer.Length)
                    {
                        int read = gZipStream.Read(buffer, totalRead, buffer.Length - totalRead);
                        if (read == 0)
                        {
                            break;
                        }
                        totalRead += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            }
        }
    }
}
