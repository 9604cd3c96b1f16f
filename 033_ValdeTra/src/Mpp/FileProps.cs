using System;
using System.IO;
using ValdeTra.poifs.filesystem;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The general properties at the root of a project file ("Props14", "Props12", "Props9" or,
    /// for Project 98, "Props"): where the file was saved, the build that wrote it, and the
    /// password and write-reservation data.
    /// </summary>
    internal sealed class FileProps
    {
        internal string Path { get; private set; }

        internal string BuildCreated { get; private set; }

        internal string BuildModified { get; private set; }

        internal int PasswordFlag { get; private set; }

        internal byte[] PassProtectedData { get; private set; }

        internal byte[] WriteReservationData { get; private set; }

        /// <exception cref="IOException">the format string names no known version</exception>
        internal FileProps(DirectoryEntry root, string fileFormat)
        {
            Props props;
            switch (GetVersion(fileFormat))
            {
                case 14:
                    props = new Props14(new DocumentInputStream((DocumentEntry)root.getEntry("Props14")));
                    break;
                case 12:
                    props = new Props12(new DocumentInputStream((DocumentEntry)root.getEntry("Props12")));
                    break;
                case 9:
                    props = new Props9(new DocumentInputStream((DocumentEntry)root.getEntry("Props9")));
                    break;
                case 8:
                    props = new Props8(new DocumentInputStream((DocumentEntry)root.getEntry("Props")));
                    break;
                default:
                    throw new IOException("Unknown file format: " + fileFormat);
            }

            Path = props.getUnicodeString(Props.GENERAL_PATH);
            BuildCreated = props.getUnicodeString(Props.BUILD_CREATED);
            BuildModified = props.getUnicodeString(Props.BUILD_MODIFIED);
            // Microsoft Project stores the flag as a single byte.
            PasswordFlag = props.m_map[Props.GENERAL_PASSWORD_FLAG] is byte[] flag ? MPPUtility.getByte(flag) : 0;
            PassProtectedData = (byte[])props.m_map[Props.GENERAL_PASS_PROTECTED_DATA];
            WriteReservationData = (byte[])props.m_map[Props.GENERAL_WRITE_RESERVATION_DATA];
        }

        /// <summary>
        /// The version number that ends a format string such as "MSProject.MPP14",
        /// "MSProject.MPT12" or "MSProject.GLOBAL9"; 0 when there is none.
        /// </summary>
        internal static int GetVersion(string fileFormat)
        {
            if (fileFormat == null || !fileFormat.StartsWith("MSProject."))
                return 0;
            int start = fileFormat.Length;
            while (start > 0 && char.IsDigit(fileFormat[start - 1]))
                start--;
            string kind = fileFormat.Substring("MSProject.".Length, start - "MSProject.".Length);
            int version;
            if ((kind == "MPP" || kind == "MPT" || kind == "GLOBAL") && int.TryParse(fileFormat.Substring(start), out version))
                return version;
            return 0;
        }
    }
}
