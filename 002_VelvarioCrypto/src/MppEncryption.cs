/*
 * Decrypts and encrypts the compound files of projects. Decrypt parses the file and checks the
 * password through MPPPassProtection. For a protected 2010+ file it then replaces each stream that
 * ForEachEncryptedStream reports with its plaintext, before writing a fresh copy. SaveEncryptedMpp
 * runs the reverse: it creates a new key, saves the project in clear with an EncryptionDescriptor
 * attached, then encrypts the same set of streams. Both directions share ForEachEncryptedStream,
 * so they visit the same streams with the same 8-byte indexes built from GetGroup and GetType, and
 * the protection object gets each index before that stream is processed.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using ValdeTra.Mpp;
using ValdeTra.poifs.filesystem;

namespace Velvario.Crypto
{
    /// <summary>
    /// Password protection of project files. A 2010+ file keeps its data streams encrypted with
    /// AES under a key sealed by the password (MPP14Crypt), described by an XML record in Props14;
    /// an older file keeps a password verifier in its general properties (MPPPassProtection).
    /// </summary>
    public class MppEncryption : IMppEncryption
    {
        /// <summary>
        /// Namespace of the descriptor's root and keyData elements.
        /// </summary>
        private const string ENCRYPTION_NAMESPACE = "http://schemas.microsoft.com/office/2006/encryption";
        /// <summary>
        /// Namespace of the password key encryptor; it is both the keyEncryptor's uri and the
        /// namespace bound to the p prefix of encryptedKey.
        /// </summary>
        private const string PASSWORD_NAMESPACE = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";

        public bool IsPasswordProtected(int passwordFlag, byte[] passProtectedData, byte[] writeReservationData, string password, DirectoryEntry root, bool isMPP14)
        {
            // A null password reaches MPPPassProtection as empty.
            MPPPassProtection protection = new MPPPassProtection(passwordFlag, passProtectedData, writeReservationData, password ?? string.Empty, root, isMPP14);
            // For a 2010+ file any protection counts, whatever the password, since its data stays
            // encrypted; for an older file only a password that differs from the stored one
            // counts.
            return protection.IsPasswordProtected && (isMPP14 || protection.PassProtected != password);
        }

        /// <summary>
        /// Returns a new MemoryStream at position 0 holding the rewritten file; the input is read
        /// from its start when it can seek.
        /// </summary>
        public Stream Decrypt(Stream stream, string password)
        {
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
            POIFSFileSystem fs = new POIFSFileSystem(stream);
            CompObj compObj = new CompObj(new DocumentInputStream((DocumentEntry)fs.Root.getEntry("\u0001CompObj")));
            FileProps fileProps = new FileProps(fs.Root, compObj.FileFormat);
            bool isMPP14 = FileProps.GetVersion(compObj.FileFormat) >= 14;

            MPPPassProtection protection = new MPPPassProtection(fileProps.PasswordFlag, fileProps.PassProtectedData, fileProps.WriteReservationData, password ?? string.Empty, fs.Root, isMPP14);
            // A wrong password stops here with the message key kException_InvalidPass, before any
            // stream is touched.
            if (protection.IsPasswordProtected && protection.PassProtected != password)
                throw new MPPPasswordException("kException_InvalidPass");

            // Older protected files hold only a verifier, so once it matches, their streams are
            // written back unchanged.
            if (protection.IsPasswordProtected && isMPP14)
            {
                ForEachEncryptedStream(fs.Root, (document, index) =>
                {
                    // The index is set before Decrypt because each stream's pages are keyed by it.
                    protection.SetIndexGroup(index);
                    using (Stream encrypted = new DocumentInputStream(document))
                    {
                        Stream plain = protection.Decrypt(encrypted);
                        // Rewound so SetData takes the plaintext from its first byte.
                        plain.Seek(0, SeekOrigin.Begin);
                        // Replaces the stream's content under the same name within the parsed file
                        // system.
                        document.Document.SetData(document.Name, plain);
                    }
                });
            }

            // Every decrypted output carries this extra empty entry, whether or not anything was
            // decrypted.
            fs.Root.createDocument("Decrypted", new MemoryStream(new byte[0]));
            MemoryStream decrypted = new MemoryStream();
            fs.writeFilesystem(decrypted);
            // Rewound so the caller reads the copy from its start.
            decrypted.Seek(0, SeekOrigin.Begin);
            return decrypted;
        }

        /// <summary>
        /// Writes file to stream encrypted under password, leaving stream at position 0 when it can
        /// seek.
        /// </summary>
        public void SaveEncryptedMpp(MPPFile file, string password, Stream stream)
        {
            MPP14Crypt crypt = new MPP14Crypt();
            // The key comes from the password's UTF-16 little-endian bytes; EncryptInit runs
            // before the descriptor reads any of the crypt's values.
            crypt.EncryptInit(Encoding.Unicode.GetBytes(password));
            EncryptionDescriptor descriptor = new EncryptionDescriptor(crypt);

            MemoryStream plain = new MemoryStream();
            // The descriptor is attached only for the SaveMPP call so it is written with the saved
            // file; the finally clears it even if saving throws, so the file object does not keep
            // it.
            file.EncryptionDescriptor = descriptor;
            try
            {
                file.SaveMPP(plain);
            }
            finally
            {
                file.EncryptionDescriptor = null;
            }

            plain.Seek(0, SeekOrigin.Begin);
            POIFSFileSystem fs = new POIFSFileSystem(plain);
            // Wraps the same crypt, so the streams are encrypted under the key the descriptor
            // describes.
            MPPPassProtection protection = new MPPPassEncryption(crypt);
            ForEachEncryptedStream(fs.Root, (document, index) =>
            {
                protection.SetIndexGroup(index);
                using (Stream clear = new DocumentInputStream(document))
                {
                    // Encrypt receives the index as well as SetIndexGroup.
                    Stream encrypted = protection.Encrypt(clear, index);
                    encrypted.Seek(0, SeekOrigin.Begin);
                    document.Document.SetData(document.Name, encrypted);
                }
            });
            fs.writeFilesystem(stream);
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Calls the action for each stream a protected 2010+ file encrypts, with the 8-byte
        /// index its pages are keyed by: the property sets at the root, and the fixed and
        /// variable data of each table of "   114" and "   214".
        /// </summary>
        private static void ForEachEncryptedStream(DirectoryEntry root, Action<DocumentNode, byte[]> action)
        {
            // The two property sets use fixed indexes; each is cloned so nothing done with the
            // array can change the shared static.
            if (root.hasEntry("\u0005SummaryInformation"))
                action((DocumentNode)root.getEntry("\u0005SummaryInformation"), (byte[])MPPPassProtection.GROUP_SUMMARYINFORMATION.Clone());
            if (root.hasEntry("\u0005DocumentSummaryInformation"))
                action((DocumentNode)root.getEntry("\u0005DocumentSummaryInformation"), (byte[])MPPPassProtection.GROUP_DOCUMENTSUMMARYINFORMATION.Clone());

            // Only tables inside these two storages are visited, 114 before 214; a missing storage
            // is skipped.
            foreach (string block in new[] { "   114", "   214" })
            {
                if (!root.hasEntry(block))
                    continue;
                var tables = ((DirectoryEntry)root.getEntry(block)).Entries;
                while (tables.MoveNext())
                {
                    DirectoryEntry table = tables.Current as DirectoryEntry;
                    // Entries that are not storages, and tables whose name GetGroup does not know,
                    // stay in clear.
                    byte group = table == null ? MPPPassProtection.GROUP_CLEAR : GetGroup(table.Name);
                    if (group == MPPPassProtection.GROUP_CLEAR)
                        continue;
                    var documents = table.Entries;
                    while (documents.MoveNext())
                    {
                        DocumentNode document = documents.Current as DocumentNode;
                        byte type = document == null ? (byte)0 : GetType(document.Name);
                        // Only FixedData, Var2Data and Fixed2Data streams with content are
                        // processed; an empty one is left as is.
                        if (type == 0 || document.Size == 0)
                            continue;
                        // Bytes 4 and 6 carry group and type and the rest stay zero, e.g.
                        // FixedData of TBkndTask gives {0,0,0,0,GROUP_TASK,0,TYPE_FIXEDDATA,0}.
                        byte[] index = new byte[8];
                        index[4] = group;
                        index[6] = type;
                        action(document, index);
                    }
                }
            }
        }

        private static byte GetGroup(string table)
        {
            // Assignment tables match by prefix, so every name starting with TBkndAssn maps to one
            // group; the other names must match exactly, case included.
            if (table.StartsWith("TBkndAssn"))
                return MPPPassProtection.GROUP_ASSIGNMENT;
            switch (table)
            {
                case "TBkndTask": return MPPPassProtection.GROUP_TASK;
                case "TBkndRsc": return MPPPassProtection.GROUP_RESOURCE;
                case "TBkndCal": return MPPPassProtection.GROUP_CALENDAR;
                case "TBkndCons": return MPPPassProtection.GROUP_CONS;
                case "TBkndOutlCode": return MPPPassProtection.GROUP_OUTLCODE;
                case "TBkndBoardColumn": return MPPPassProtection.GROUP_BOARDCOLUMN;
                case "TBkndSprint": return MPPPassProtection.GROUP_SPRINT;
                case "CV_iew": return MPPPassProtection.GROUP_VIEW;
                case "CTable": return MPPPassProtection.GROUP_TABLE;
                case "CFilter": return MPPPassProtection.GROUP_FILTER;
                case "CGrouping": return MPPPassProtection.GROUP_GROUPING;
                case "CEdl": return MPPPassProtection.GROUP_CEDL;
                case "CDrawing": return MPPPassProtection.GROUP_DRAWING;
                // GROUP_CLEAR tells the caller to leave the table unencrypted.
                default: return MPPPassProtection.GROUP_CLEAR;
            }
        }

        /// <summary>
        /// Zero marks a stream that is not encrypted, which ForEachEncryptedStream skips.
        /// </summary>
        private static byte GetType(string document)
        {
            switch (document)
            {
                case "FixedData": return MPPPassProtection.TYPE_FIXEDDATA;
                case "Var2Data": return MPPPassProtection.TYPE_VAR2DATA;
                case "Fixed2Data": return MPPPassProtection.TYPE_FIXED2DATA;
                default: return 0;
            }
        }

        /// <summary>
        /// Encrypts the streams of a file being saved with the key of a new descriptor.
        /// </summary>
        private sealed class MPPPassEncryption : MPPPassProtection
        {
            /// <summary>
            /// No file properties are read: the crypt built for the save supplies the key directly.
            /// </summary>
            internal MPPPassEncryption(MPP14Crypt crypt)
            {
                Crypt14 = crypt;
            }
        }

        /// <summary>
        /// The XML encryption descriptor of a file saved with a password, as Props14 holds it:
        /// 8 bytes (the descriptor's version and flags) followed by the XML.
        /// </summary>
        private sealed class EncryptionDescriptor : IMppEncryptionDescriptor
        {
            /// <summary>
            /// Read on each GetData call, so the XML reflects the crypt's values at that moment.
            /// </summary>
            private readonly MPP14Crypt crypt;

            internal EncryptionDescriptor(MPP14Crypt crypt)
            {
                this.crypt = crypt;
            }

            /// <summary>
            /// Builds the XML from the crypt's settings, with byte arrays as Base64, then puts the
            /// 8-byte header in front.
            /// </summary>
            public byte[] GetData()
            {
                XNamespace e = ENCRYPTION_NAMESPACE;
                XNamespace p = PASSWORD_NAMESPACE;
                XDocument document = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"),
                    new XElement(e + "encryption",
                        new XAttribute(XNamespace.Xmlns + "p", PASSWORD_NAMESPACE),
                        new XElement(e + "keyData",
                            new XAttribute("saltSize", crypt.KeyDataSaltSize),
                            new XAttribute("blockSize", crypt.KeyDataBlockSize),
                            new XAttribute("keyBits", crypt.KeyDataKeyBits),
                            new XAttribute("hashSize", crypt.KeyDataHashSize),
                            new XAttribute("cipherAlgorithm", crypt.KeyDataCipherAlgorithm),
                            new XAttribute("cipherChaining", crypt.KeyDataCipherChaining),
                            new XAttribute("hashAlgorithm", crypt.KeyDataHashAlgorithm),
                            new XAttribute("saltValue", Convert.ToBase64String(crypt.KeyDataSaltValueBytes))),
                        new XElement(e + "keyEncryptors",
                            new XElement(e + "keyEncryptor",
                                new XAttribute("uri", PASSWORD_NAMESPACE),
                                new XElement(p + "encryptedKey",
                                    new XAttribute("spinCount", crypt.EncryptedKeySpinCount),
                                    new XAttribute("saltSize", crypt.EncryptedKeySaltSize),
                                    new XAttribute("blockSize", crypt.EncryptedKeyBlockSize),
                                    new XAttribute("keyBits", crypt.EncryptedKeyKeyBits),
                                    new XAttribute("hashSize", crypt.EncryptedKeyHashSize),
                                    new XAttribute("cipherAlgorithm", crypt.EncryptedKeyCipherAlgorithm),
                                    new XAttribute("cipherChaining", crypt.EncryptedKeyCipherChaining),
                                    new XAttribute("hashAlgorithm", crypt.EncryptedKeyHashAlgorithm),
                                    new XAttribute("saltValue", Convert.ToBase64String(crypt.EncryptedKeySaltValueBytes)),
                                    new XAttribute("encryptedVerifierHashInput", Convert.ToBase64String(crypt.EncryptedVerifierHashInputBytes)),
                                    new XAttribute("encryptedVerifierHashValue", Convert.ToBase64String(crypt.EncryptedVerifierHashValueBytes)),
                                    new XAttribute("encryptedKeyValue", Convert.ToBase64String(crypt.EncryptedKeyEncryptedKeyValueBytes)))))));

                byte[] xml;
                using (MemoryStream stream = new MemoryStream())
                {
                    document.Save(stream);
                    xml = stream.ToArray();
                }
                // Example: 1,000 bytes of XML give 1,008 bytes with the XML from offset 8; header
                // bytes 1, 3, 5, 6 and 7 stay zero.
                byte[] data = new byte[8 + xml.Length];
                data[0] = 4;
                data[2] = 4;
                data[4] = 0x40;
                Buffer.BlockCopy(xml, 0, data, 8, xml.Length);
                return data;
            }
        }
    }
}
