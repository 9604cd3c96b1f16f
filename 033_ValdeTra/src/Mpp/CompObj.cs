/*
 * Skips 28 bytes, then reads three length-prefixed strings from the stream: the application name,
 * the file format and the application ID, in that order. The properties expose them read-only.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public sealed class CompObj : MPPComponent
    {
        private string m_applicationName;
        private string m_applicationID;
        private string m_fileFormat;
        public string ApplicationName {
            get {
                return m_applicationName;
            }
        }
        internal string ApplicationID {
            get {
                return m_applicationID;
            }
        }
        public string FileFormat {
            get {
                return m_fileFormat;
            }
        }

        public CompObj(Stream mInputStream)
        {
            Stream stream = mInputStream;
            long position = stream.Position;
            // The stream must support seeking; the 28 skipped bytes come before the first length
            // field.
            position = stream.Seek(28L, SeekOrigin.Current) - position;
            int length = readInt(mInputStream);
            CheckLength(mInputStream, length);
            // The length counts a trailing terminator that length - 1 drops. A length of 1 gives
            // an empty string, and 0 or less leaves the field null.
            if (length > 0)
            {
                char[] nameChars = new char[length];
                readByteArray(mInputStream, length).CopyTo(nameChars, 0);
                m_applicationName = new string(nameChars, 0, length - 1);
            }
            length = readInt(mInputStream);
            CheckLength(mInputStream, length);
            if (length > 0)
            {
                char[] formatChars = new char[length];
                readByteArray(mInputStream, length).CopyTo(formatChars, 0);
                m_fileFormat = new string(formatChars, 0, length - 1);
            }
            length = readInt(mInputStream);
            CheckLength(mInputStream, length);
            if (length > 0)
            {
                char[] idChars = new char[length];
                readByteArray(mInputStream, length).CopyTo(idChars, 0);
                m_applicationID = new string(idChars, 0, length - 1);
            }
        }

        /// <summary>
        /// Rejects a length larger than the bytes left before any buffer is allocated. Negative
        /// lengths pass this check and are then skipped by the length &gt; 0 test.
        /// </summary>
        private static void CheckLength(Stream stream, int length)
        {
            if (length > stream.Length - stream.Position)
                throw new InvalidDataException("CompObj string length exceeds the remaining stream size.");
        }
    }
}
