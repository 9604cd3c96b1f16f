using System.IO;
using ValdeTra.Mpp;
using ValdeTra.poifs.filesystem;

namespace Velvario.Crypto
{
    /// <summary>
    /// The password of one project file, as the open dialog asks for it: whether the file wants
    /// one, whether a given one opens it, and the file decrypted with it.
    /// </summary>
    public class MPPPassword
    {
        private readonly byte[] m_data;
        private readonly MppEncryption m_encryption = new MppEncryption();
        private readonly bool m_protected;
        private string m_password;

        public MPPPassword(Stream stream)
        {
            MemoryStream data = new MemoryStream();
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
            stream.CopyTo(data);
            m_data = data.ToArray();
            m_protected = CheckPassword(string.Empty);
        }

        public bool IsProtected()
        {
            return m_protected;
        }

        /// <summary>
        /// True when the password opens the file; it is then the one Decrypt uses.
        /// </summary>
        public bool IsCorrect(string password)
        {
            if (CheckPassword(password))
                return false;
            m_password = password;
            return true;
        }

        public Stream Decrypt()
        {
            return m_encryption.Decrypt(new MemoryStream(m_data, false), m_password ?? string.Empty);
        }

        private bool CheckPassword(string password)
        {
            POIFSFileSystem fs = new POIFSFileSystem(new MemoryStream(m_data, false));
            CompObj compObj = new CompObj(new DocumentInputStream((DocumentEntry)fs.Root.getEntry("\u0001CompObj")));
            FileProps fileProps = new FileProps(fs.Root, compObj.FileFormat);
            bool isMPP14 = FileProps.GetVersion(compObj.FileFormat) >= 14;
            MPPPassProtection protection = new MPPPassProtection(fileProps.PasswordFlag, fileProps.PassProtectedData, fileProps.WriteReservationData, password, fs.Root, isMPP14);
            // A 2010+ file checks no empty password: its key needs one.
            return protection.IsPasswordProtected && (protection.PassProtected != password || isMPP14 && password.Length == 0);
        }
    }
}
