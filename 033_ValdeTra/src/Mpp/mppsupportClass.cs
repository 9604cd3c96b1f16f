/*
 * Holds static helpers for stream and array handling. ReadInput fills part of a caller's buffer
 * from a stream, the array methods make new arrays from byte arrays, and the Identity overloads
 * return their argument unchanged.
 */
using System;
using System.IO;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// data or things that before were supplied by the JVM.
    /// </summary>
    internal class MPPSupportClass
    {
        /// <summary>
        /// Reads into a scratch buffer the size of target, then copies only the bytes actually read
        /// into the same positions of target. The count returned may be below count, or 0 at end of
        /// stream.
        /// </summary>
        internal static int ReadInput(Stream sourceStream, ref byte[] target, int start, int count)
        {
            byte[] receiver = new byte[target.Length];
            int bytesRead = sourceStream.Read(receiver, start, count);

            for (int i = start; i < start + bytesRead; i++)
                target[i] = receiver[i];

            return bytesRead;
        }

        internal static char[] ToCharArray(byte[] byteArray)
        {
            char[] charArray = new char[byteArray.Length];
            byteArray.CopyTo(charArray, 0);
            return charArray;
        }

        /// <summary>
        /// Copies a byte array.
        /// </summary>
        /// <param name="sbyteArray">The sbyte array to convert</param>
        /// <returns>A byte array</returns>
        internal static byte[] ToByteArray(byte[] sbyteArray)
        {
            // Builds a new array element by element, so later changes to the result leave the
            // input untouched.
            byte[] byteArray = new byte[sbyteArray.Length];
            for (int index = 0; index < sbyteArray.Length; index++)
                byteArray[index] = sbyteArray[index];

            return byteArray;
        }


        #region "Identities"

        internal static long Identity(long literal)
        {
            return literal;
        }

        internal static ulong Identity(ulong literal)
        {
            return literal;
        }

        internal static float Identity(float literal)
        {
            return literal;
        }

        internal static double Identity(double literal)
        {
            return literal;
        }

        #endregion

        public MPPSupportClass()
        {
        }
    }
}
