/*
 * Packs a string as Base64 text: its UTF-8 bytes are gzip-compressed and prefixed with a 4-byte
 * count of the uncompressed bytes, and DecompressString undoes those steps in reverse order. The
 * prefix uses BitConverter's machine byte order, so both ends need the same byte order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CollaborationService.Shared.Utils
{
    public static class StringCompressor
    {
        public static string CompressString(string text)
        {
            byte[] stringBytes = Encoding.UTF8.GetBytes(text);
            MemoryStream compressedStream = new MemoryStream();
            byte[] compressedBytes;

            // leaveOpen is true so compressedStream can still be read after the gzip stream is
            // disposed; disposal writes the final gzip block, so reading before the block ends
            // would return a truncated stream.
            using (GZipStream compressionStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
            {
                compressionStream.Write(stringBytes, 0, stringBytes.Length);
            }
            compressedStream.Position = 0;
            compressedBytes = new byte[compressedStream.Length];
            compressedStream.Read(compressedBytes, 0, compressedBytes.Length);

            // Layout: bytes 0 to 3 hold the UTF-8 byte count, and the gzip data follows; for "abc"
            // the prefix is 3.
            byte[] zippedData = new byte[compressedBytes.Length + 4];
            Buffer.BlockCopy(compressedBytes, 0, zippedData, 4, compressedBytes.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(stringBytes.Length), 0, zippedData, 0, 4);
            return Convert.ToBase64String(zippedData);
        }

        public static string DecompressString(string compressedText)
        {
            byte[] zippedData = Convert.FromBase64String(compressedText);
            if (zippedData.Length < 4)
            {
                throw new InvalidDataException("Compressed data is too short.");
            }
            // The prefix caps how many bytes are read back. If it is larger than the data, the
            // loop stops early at the end of the gzip stream; any decompressed bytes beyond it are
            // never read.
            int originalLength = BitConverter.ToInt32(zippedData, 0);
            if (originalLength < 0)
            {
                throw new InvalidDataException("Compressed data has an invalid length prefix.");
            }
            using (MemoryStream decompressedStream = new MemoryStream(zippedData, 4, zippedData.Length - 4))
            using (MemoryStream outputStream = new MemoryStream())
            {
                using (GZipStream decompressionStream = new GZipStream(decompressedStream, CompressionMode.Decompress))
                {
                    byte[] buffer = new byte[81920];
                    int remaining = originalLength;
                    while (remaining > 0)
                    {
                        int read = decompressionStream.Read(buffer, 0, Math.Min(buffer.Length, remaining));
                        if (read == 0)
                        {
                            break;
                        }
                        outputStream.Write(buffer, 0, read);
                        remaining -= read;
                    }
                }
                // GetBuffer avoids a copy, but its array can be longer than the data written, so
                // Length bounds the decode.
                return Encoding.UTF8.GetString(outputStream.GetBuffer(), 0, (int)outputStream.Length);
            }
        }

    }
}
