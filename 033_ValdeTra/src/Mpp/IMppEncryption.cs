using System.IO;
using ValdeTra.poifs.filesystem;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Opens and saves password-protected project files; registered by the application in
    /// MPPFile.MppEncryption.
    /// </summary>
    public interface IMppEncryption
    {
        /// <summary>
        /// True when the data of the general properties marks the file as protected and the
        /// password does not open it.
        /// </summary>
        bool IsPasswordProtected(int passwordFlag, byte[] passProtectedData, byte[] writeReservationData, string password, DirectoryEntry root, bool isMPP14);

        /// <summary>
        /// The file of the stream with its streams decrypted.
        /// </summary>
        /// <exception cref="MPPPasswordException">the password does not open the file</exception>
        Stream Decrypt(Stream stream, string password);

        /// <summary>
        /// Writes the project to the stream with its streams encrypted under the password.
        /// </summary>
        void SaveEncryptedMpp(MPPFile file, string password, Stream stream);
    }

    /// <summary>
    /// The record that tells how a file's streams are encrypted.
    /// </summary>
    public interface IMppEncryptionDescriptor
    {
        byte[] GetData();
    }
}
