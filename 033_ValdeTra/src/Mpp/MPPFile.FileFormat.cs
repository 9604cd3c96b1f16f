using System;
using System.IO;
using ValdeTra.poifs.filesystem;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        internal POIFSFileSystem fs;
        internal MPPFile formatFile;
        private int m_fileType;
        internal string mFileName = "";

        /// <summary>
        /// Streams of the built-in template, by "&lt;item&gt;_&lt;name&gt;", read again for each save.
        /// </summary>
        internal System.Collections.Generic.Dictionary<string, byte[]> Items = new System.Collections.Generic.Dictionary<string, byte[]>();

        /// <summary>
        /// Opens nothing yet: the file is read by Reprocess. uidDelay shifts the unique IDs of its
        /// tasks when it is shown inside another project.
        /// </summary>
        public MPPFile(string fileName, int uidDelay, Lang lang, MPPFile global)
            : this()
        {
            this.Lang = lang;
            this.Global = global;
            this.uidDelay = uidDelay;
            this.mFileName = fileName ?? "";
            this.Project = GetProjectFromPath(this.mFileName);
        }

        /// <summary>
        /// Reads a project from the stream.
        /// </summary>
        public MPPFile(Stream stream, string fileName, Lang lang, bool isSubProject, MPPFile global)
            : this(fileName, 0, lang, global)
        {
            this.IsSubProject = isSubProject;
            this.process(stream);
        }

        /// <summary>
        /// Reads a project from the stream, in the default language.
        /// </summary>
        public MPPFile(Stream stream)
            : this(stream, "", new Lang(), false, null)
        {
        }

        /// <summary>
        /// The bytes of the file last read, kept as they were read.
        /// </summary>
        public MemoryStream FileData { get; private set; }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public MPPFile Global { get; set; }

        public bool IsSubProject { get; set; }

        public int uidDelay { get; set; }

        /// <summary>
        /// 14, 12, 9 or 8: the layout the file was read with.
        /// </summary>
        public int FileType
        {
            get { return m_fileType; }
        }

        public int FormatVersion { get; set; }

        public string ApplicationName { get; set; }

        public string ApplicationBuild { get; set; }

        public bool IsGlobal { get; set; }

        public bool IsFrom2008 { get; set; }

        public bool IsFrom2013 { get; set; }

        public bool IsFrom2016 { get; set; }

        public bool IsFrom2017 { get; set; }

        /// <summary>
        /// The file asked for a password that was not given or did not match.
        /// </summary>
        public bool Protected { get; set; }

        /// <summary>
        /// The password the file is opened with and saved with; null or empty for none.
        /// </summary>
        public string PasswordProtection { get; set; }

        /// <summary>
        /// Set while saving with a password: written into Props14 to tell how the streams are
        /// encrypted.
        /// </summary>
        public IMppEncryptionDescriptor EncryptionDescriptor { get; set; }

        public TimeSpan OpenDuration { get; private set; }

        public bool OpenNoErrors { get; private set; }

        private void processStream(Stream mInputStream)
        {
            MemoryStream data = new MemoryStream();
            mInputStream.CopyTo(data);
            data.Seek(0, SeekOrigin.Begin);
            this.FileData = data;
            this.OpenNoErrors = false;
        }

        /// <summary>
        /// The version the file was written by, from the number its format string ends in.
        /// </summary>
        private int GetFormat(DirectoryEntry root, string fileFormat, string applicationName, string build)
        {
            return FileProps.GetVersion(fileFormat);
        }

        private string GetApplicationName(int formatVersion)
        {
            switch (formatVersion)
            {
                case 8: return "Microsoft Project 98";
                case 9: return "Microsoft Project 2000-2003";
                case 12: return "Microsoft Project 2007";
                default:
                    if (this.IsFrom2016) return "Microsoft Project 2016";
                    if (this.IsFrom2013) return "Microsoft Project 2013";
                    return "Microsoft Project 2010";
            }
        }

        /// <summary>
        /// True when the file is protected and the password does not open it. A file of 2010 or
        /// later stays closed until its streams are decrypted, which MppEncryption.Decrypt does;
        /// the password of an older file is checked here.
        /// </summary>
        private bool IsPasswordProtected(int passwordFlag, byte[] passProtectedData, byte[] writeReservationData, string password, int formatVersion)
        {
            bool isMPP14 = formatVersion >= 14;
            if (MppEncryption == null)
                return (passwordFlag & 0x1) != 0 && passProtectedData != null;
            return MppEncryption.IsPasswordProtected(passwordFlag, passProtectedData, writeReservationData,
                                                     isMPP14 ? string.Empty : password ?? string.Empty, fs.Root, isMPP14);
        }
    }
}
