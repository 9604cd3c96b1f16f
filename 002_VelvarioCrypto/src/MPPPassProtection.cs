/*
 * Checks a password against the verifier stored in a project file, and then decrypts or encrypts
 * the file's data blocks. For files not flagged as MPP14, the constructor hashes the UTF-16
 * password with a salt through Decode and compares the result with a 20-byte verifier. After a
 * match, Decrypt(byte[]) uses an RC4 key that Key derives lazily through the CryptoAPI imports in
 * WinApi. For MPP14 files, the constructor instead hands the password and an XML descriptor from
 * the Props14 stream to MPP14Crypt, and the stream Decrypt and Encrypt methods wrap its output
 * with an 8-byte size header. Callers set an 8-byte index with SetIndexGroup, and a group of
 * GROUP_CLEAR makes the stream calls pass data through unchanged.
 */
using ValdeTra.Mpp;
using ValdeTra.poifs.filesystem;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Velvario.Crypto
{
    /// <summary>
    /// Keeps the state that every call shares: the protection flags, the password bytes, lazily
    /// created CryptoAPI provider and key handles, the MPP14 cipher and the current block index.
    /// </summary>
    class MPPPassProtection : MPPPasswordProtection
    {
        #region consts

        public const byte TYPE_FIXEDDATA = (byte)1;
        public const byte TYPE_VAR2DATA = (byte)3;
        public const byte TYPE_FIXED2DATA = (byte)4;
        public const byte GROUP_CLEAR = (byte)0;
        public const byte GROUP_TASK = (byte)20;
        public const byte GROUP_RESOURCE = (byte)21;
        public const byte GROUP_CALENDAR = (byte)22;
        public const byte GROUP_ASSIGNMENT = (byte)23;
        public const byte GROUP_CONS = (byte)24;
        public const byte GROUP_OUTLCODE = (byte)25;
        public const byte GROUP_BOARDCOLUMN = (byte)217;
        public const byte GROUP_SPRINT = (byte)219;
        public const byte GROUP_VIEW = (byte)35;
        public const byte GROUP_TABLE = (byte)36;
        public const byte GROUP_FILTER = (byte)38;
        public const byte GROUP_GROUPING = (byte)162;
        public const byte GROUP_CEDL = (byte)64;
        public const byte GROUP_DRAWING = (byte)208;
        /// <summary>
        /// Eight-byte index values passed whole to SetIndexGroup(byte[]), unlike the single-byte
        /// groups above, which SetIndexGroup(byte) places at offset 4 of a zeroed index.
        /// </summary>
        public static byte[] GROUP_SUMMARYINFORMATION = { 0, 0, 0, 0, 0xA1, 0xEA, 0x68, 4 };
        public static byte[] GROUP_DOCUMENTSUMMARYINFORMATION = { 0, 0, 0, 0, 0xD8, 0x7F, 0x6A, 0x29 };

        #endregion consts

        // members
        protected bool _IsPassProtected;
        protected bool _IsWriteReserved;
        [NonSerialized]
        protected MPP14Crypt Crypt14;
        #region fields
        /// <summary>
        /// UTF-16 bytes of the supplied password, set only on the non-MPP14 path with a non-empty
        /// password and read again by Key.
        /// </summary>
        private byte[] mPassHash = null;
        private byte[] mDecryptHash = null;
        /// <summary>
        /// CryptoAPI provider and key handles, created on first use by Prov and Key and released in
        /// the finalizer.
        /// </summary>
        private IntPtr mProv = IntPtr.Zero;
        private IntPtr mKey = IntPtr.Zero;
        private bool _IsMPP14;
        private byte[] DecryptHash
        {
            get
            {
                if (mDecryptHash == null)
                { }
                return mDecryptHash;
            }
        }
        #endregion fields
        #region properties
        internal bool IsPasswordProtected { get { return _IsPassProtected; } }
        #endregion properties

        // methods
        #region Life Cycle
        protected MPPPassProtection()
        {
        }

        /// <summary>
        /// Bit 0 of PasswordFlag marks password protection and bit 1 marks write reservation, and
        /// each counts only when its data array is present.
        /// </summary>
        internal MPPPassProtection(int PasswordFlag, byte[] PassProtectedData, byte[] WriteReservation, string Password, DirectoryEntry root, bool isMPP14)
        {
            _IsPassProtected = ((PasswordFlag & 0x1) != 0) && PassProtectedData != null;
            _IsWriteReserved = ((PasswordFlag & 0x2) != 0) && WriteReservation != null;
			_IsMPP14 = isMPP14;
			
            // When CheckSP1 returns false, the write-reservation flag and bytes take the place of
            // the password flag and data, so the verification below runs on them.
            if (!_IsPassProtected && _IsWriteReserved && !(_IsMPP14))
            {
                bool sp1 = CheckSP1(root);
                if (!sp1)
                {
                    _IsPassProtected = _IsWriteReserved;
                    PassProtectedData = WriteReservation;            
                }
            }
			
            if (!(_IsMPP14))
            {
                // The password data starts with a 16-byte salt followed by a 20-byte SHA-1
                // verifier, and the password is accepted when SHA-1 of the salt followed by
                // Decode(password) equals that verifier. An empty password skips the check and
                // leaves _PassProtected unassigned.
                if (_IsPassProtected && string.Empty != Password)
                {
                    mPassHash = new UnicodeEncoding().GetBytes(Password);
                    byte[] Salt = new byte[16];
                    Buffer.BlockCopy(PassProtectedData, 0, Salt, 0, 16);
                    byte[] Verifier = new byte[20];
                    Buffer.BlockCopy(PassProtectedData, 16, Verifier, 0, 20);
                    byte[] Decoded = this.Decode(mPassHash);
                    SHA1Managed SHA = new SHA1Managed();
                    byte[] Validate = SHA.ComputeHash(this.ConcatArrays(Salt, Decoded));
                    bool OK = EqualArrays(Validate, Verifier);
                    if (OK)
                    {
                        // On a match, the fixed 12-byte block is decrypted in place through
                        // Decrypt(byte[]), which reads Key and so derives the RC4 key now from
                        // mPassHash.
                        _PassProtected = Password;
                        byte[] HashData = { 0x69, 0x42, 0x2c, 0x96, 0x31, 0x9e, 0x45, 0x17, 0xb4, 0xe0, 0x8a, 0xad };
                        Decrypt(HashData);
                    }
                    else
                        _PassProtected = "";
                }
            }
            else
            {
                // MPP14Crypt takes the XML descriptor from the Props14 stream together with the
                // UTF-16 password bytes and reports whether they match. _PassProtected is set only
                // on success, and the stream Decrypt and Encrypt methods depend on the Crypt14
                // created here.
                if (_IsPassProtected && string.Empty != Password)
                {
                    Props14 Properties14 = new Props14(new DocumentInputStream((DocumentEntry)root.getEntry("Props14")));
                    byte[] xmlDescriptor = Properties14.GetXmlEncryptionDescriptor();
                    Crypt14 = new MPP14Crypt();
                    bool OK = Crypt14.DecryptInit(Encoding.Unicode.GetBytes(Password), xmlDescriptor);
                    if (OK)
                    {
                        _PassProtected = Password;
                    }
                }
                else
                    _PassProtected = "";
            }
        }

        /// <summary>
        /// Reads byte 3 of the Var2Data stream under the "   112" and TBkndOutlCode storages and
        /// returns true when that byte is zero. A stream shorter than 4 bytes also yields true.
        /// </summary>
        private bool CheckSP1(DirectoryEntry root)
        {
            bool retVal = true;
            DirectoryEntry de = (DirectoryEntry)root.getEntry("   112");
            DirectoryEntry dde = (DirectoryEntry)de.getEntry("TBkndOutlCode");
            DocumentInputStream dis = new DocumentInputStream((DocumentEntry)dde.getEntry("Var2Data"));
            if (dis.Length >= 4)
            {
                int temp = 0;
                dis.Seek(3, SeekOrigin.Begin);
                temp = dis.ReadByte();
                retVal = (temp == 0);
            }
            return retVal;
        }

        /// <summary>
        /// Compares the lengths first, then compares byte by byte and returns at the first
        /// difference. Null arguments throw instead of comparing as unequal.
        /// </summary>
        public bool EqualArrays(byte[] mA, byte[] mB)
        {
            if (mA == null)
                throw new ArgumentNullException("A");
            if (mB == null)
                throw new ArgumentNullException("B");
            if (mA.Length != mB.Length)
                return false; // arrays must be same length
            for (int i = 0; i < mA.Length; i++)
            {
                if (mA[i] != mB[i])
                    return false; // arrays differ
            }
            return true; // arrays are equal
        }

        /// <summary>
        /// Returns a new array holding all of mA followed by all of mB; for example, 16 salt bytes
        /// and then 20 hash bytes give 36.
        /// </summary>
        protected byte[] ConcatArrays(byte[] mA, byte[] mB)
        {
            byte[] C = new byte[mA.Length + mB.Length];
            Array.Copy(mA, 0, C, 0, mA.Length);
            Array.Copy(mB, 0, C, mA.Length, mB.Length);
            return C;
        }

        /// <summary>
        /// Starts from SHA-1 of the password bytes and rehashes 10000 times, because i runs from 0
        /// to 0x270F inclusive. Each round hashes a 4-byte little-endian counter followed by the
        /// previous 20-byte digest. For i = 300 the counter bytes are 0x2C, 0x01, 0, 0, and the top
        /// two bytes stay zero because i never exceeds 9999.
        /// </summary>
        protected byte[] Decode(byte[] mPasstHash)
        {
            SHA1Managed SHA1 = new SHA1Managed();
            byte[] HashValue = SHA1.ComputeHash(mPasstHash);
            for (int i = 0; i <= 0x270F; i++)
            {
                byte[] IterationIterator = new byte[4];
                IterationIterator[0] = (byte)(i % 0x100);
                IterationIterator[1] = (byte)(i / 0x100);
                IterationIterator[2] = IterationIterator[3] = 0;
                HashValue = (SHA1.ComputeHash(ConcatArrays(IterationIterator, HashValue)));
            }
            return HashValue;
        }
        #endregion Life Cycle
        #region Crypto Handling
        /// <summary>
        /// Acquires an ephemeral context with CRYPT_VERIFYCONTEXT on first access. If acquisition
        /// fails, mProv stays zero and the next access tries again.
        /// </summary>
        private IntPtr Prov
        {
            get
            {
                if (mProv == IntPtr.Zero)
                {
                    WinApi.CryptAcquireContext(ref mProv, null, null, WinApi.PROV_RSA_FULL, WinApi.CRYPT_VERIFYCONTEXT);
                }
                return mProv;
            }
        }
        /// <summary>
        /// Derives an RC4 key from SHA-1 of Decode(mPassHash), the same 10000-round digest used for
        /// verification, so mPassHash must be set first. The temporary hash handle is destroyed
        /// after derivation, while the key handle is kept for reuse until the finalizer.
        /// </summary>
        public IntPtr Key
        {
            get
            {
                if (mKey == IntPtr.Zero)
                {
                    IntPtr hHash = IntPtr.Zero;
                    byte[] Decoded = this.Decode(mPassHash);
                    WinApi.CryptCreateHash(Prov, WinApi.CALG_SHA, IntPtr.Zero, 0, ref hHash);
                    WinApi.CryptHashData(hHash, Decoded, (uint)Decoded.Length, 0);

                    WinApi.CryptDeriveKey(Prov, WinApi.CALG_RC4, hHash, 0, ref mKey);
                    WinApi.CryptDestroyHash(hHash);
                }
                return mKey;
            }
        }
        #endregion Crypto Handling

        #region File Index
        /// <summary>
        /// Eight-byte block index passed to the MPP14 cipher, with byte 4 holding the group and
        /// byte 6 holding the type.
        /// </summary>
        private byte[] INDEX = new byte[8];
        private int INDEX_GROUP = 4, INDEX_TYPE = 6;
        private byte GetIndexGroup()
        {
            return INDEX[INDEX_GROUP];
        }
        public void SetIndexGroup(byte index)
        {
            // Clearing first resets any type byte or other bytes left by an earlier full index, so
            // a type has to be set again after this call.
            Array.Clear(INDEX, 0, INDEX.Length);
            INDEX[INDEX_GROUP] = index;
        }
        public void SetIndexGroup(byte[] index)
        {
            // Copies the given array over INDEX from offset 0. Arrays longer than 8 bytes throw,
            // and shorter ones leave the trailing bytes as they were.
            index.CopyTo(INDEX, 0);
        }
        public void SetIndexType(byte type)
        {
            INDEX[INDEX_TYPE] = type;
        }
        /// <summary>
        /// Without a type argument, this call uses whatever type byte is already in INDEX.
        /// </summary>
        public Stream Decrypt(Stream mInput)
        {
            if (GetIndexGroup() != GROUP_CLEAR)
            {
                return Decrypt(mInput, INDEX);
            }
            else
                return mInput;
        }
        public Stream Decrypt(Stream mInput, byte Type)
        {
            if (GetIndexGroup() != GROUP_CLEAR)
            {
                // The type stays in INDEX after this call, so later calls to Decrypt(Stream) reuse
                // it until the group is set again.
                SetIndexType(Type);
                return Decrypt(mInput, INDEX);
            }
            else
                return mInput;
        }
        private void PrintIndex(byte[] index)
        {
            int lcv = 0;
            while (lcv < index.Length)
            {
                lcv++;
            }
        }

        #endregion File Index

        /// <summary>
        /// Decrypts only for password-protected MPP14 files and otherwise returns the input
        /// unchanged. The expected layout matches Encrypt: an 8-byte header whose first 4 bytes
        /// give the plain length, followed by ciphertext.
        /// </summary>
        private Stream Decrypt(Stream mInput, byte[] mIndex)
        {
            if (IsPasswordProtected && _IsMPP14)
            {
                mInput.Seek(0, SeekOrigin.Begin);
                byte[] BF = new byte[4];
                mInput.Read(BF, 0, 4);
                int originalSize = MPPUtility.getInt(BF);
                // Reads past the remaining 4 header bytes so that the rest of the stream is taken
                // as ciphertext.
                mInput.Read(BF, 0, 4);
                byte[] Buffer = new byte[mInput.Length - mInput.Position];
                mInput.Read(Buffer, 0, Buffer.Length);
                byte[] Plain = Crypt14.Decrypt(Buffer, mIndex);
                // The decrypted bytes are cut to originalSize; for example, a header value of 100
                // with 112 decrypted bytes keeps the first 100.
                if (Plain == null || originalSize < 0 || originalSize > Plain.Length)
                    throw new InvalidDataException("Invalid block size");
                byte[] Clear = new byte[originalSize];
                Array.Copy(Plain, Clear, Clear.Length);
                mInput = new MemoryStream(Clear);
            }
            return mInput;
        }

        /// <summary>
        /// Decrypts the buffer in place with the RC4 key, and only for non-MPP14 protected files;
        /// MPP14 data goes through the stream overload instead.
        /// </summary>
        public void Decrypt(byte[] mBuffer)
        {
            if (IsPasswordProtected && !(_IsMPP14))
            {
                uint DecodeSize = (uint)mBuffer.Length;
                WinApi.CryptDecrypt(Key, IntPtr.Zero, true, 0, mBuffer, ref DecodeSize);
                int lcv = 0;
                while (lcv < mBuffer.Length)
                {
                    lcv++;
                }
            }
        }
        /// <summary>
        /// Inverting and then XORing with 1 equals XOR with 0xFE, so 0x41 becomes 0xBE and then
        /// 0xBF. This runs only when the file is password protected.
        /// </summary>
        public void DecryptXor(byte[] mBuffer)
        {
            if (IsPasswordProtected)
            {
                uint DecodeSize = (uint)mBuffer.Length;
                for (int i = 0; i < mBuffer.Length; i++)
                {
                    mBuffer[i] = (byte)~mBuffer[i];
                    mBuffer[i] = (byte)(mBuffer[i] ^ 1);
                }
            }
        }

        /// <summary>
        /// Undoes DecryptXor, and because both steps commute it is the same XOR with 0xFE: 0xBF
        /// becomes 0xBE and then 0x41. Unlike DecryptXor, it runs whether or not the file is
        /// protected.
        /// </summary>
        public void EncryptXor(byte[] mBuffer)
        {
            for (int i = 0; i < mBuffer.Length; i++)
            {
                mBuffer[i] = (byte)(mBuffer[i] ^ 1);
                mBuffer[i] = (byte)~mBuffer[i];
            }
        }

        public Stream Encrypt(Stream mInput, byte Type)
        {
            if (GetIndexGroup() != GROUP_CLEAR)
            {
                SetIndexType(Type);
                return Encrypt(mInput, INDEX);
            }
            else
                return mInput;
        }

        /// <summary>
        /// Writes the plain length as an 8-byte value at offset 0 and the Crypt14 output after it,
        /// which is the layout the private Decrypt reads back. Crypt14 must already exist, so this
        /// applies only to MPP14 files opened with the correct password.
        /// </summary>
        public Stream Encrypt(Stream mInput, byte[] mIndex)
        {
            mInput.Seek(0, SeekOrigin.Begin);
            byte[] Buffer = new byte[mInput.Length];
            mInput.Read(Buffer, 0, Buffer.Length);
            long size = mInput.Length;
            byte[] Packed = Crypt14.Encrypt(Buffer, mIndex);
            byte[] ret = new byte[8 + Packed.Length];
            MPPUtility.setLong(ret, 0, size);
            MPPUtility.setBytes(ret, 8, Packed);
            return new MemoryStream(ret);
        }

        
        /// <summary>
        /// Destroys the key before releasing the provider context it was derived from, and skips
        /// either handle if it was never created.
        /// </summary>
        ~MPPPassProtection()
        {
            if (mKey != IntPtr.Zero) WinApi.CryptDestroyKey(mKey);
            if (mProv != IntPtr.Zero) WinApi.CryptReleaseContext(mProv, 0);
        }
    }

    class WinApi
    {
        #region Consts
        public const uint PROV_RSA_FULL = 1;

        public const uint CRYPT_VERIFYCONTEXT = 0xF0000000;

        /// <summary>
        /// Algorithm IDs combine a class at bit 13, a type at bit 9 and a sub-ID, so CALG_RC4 is
        /// 0x6000 | 0x800 | 1 = 0x6801 and CALG_SHA is 0x8000 | 0 | 4 = 0x8004.
        /// </summary>
        const uint ALG_CLASS_HASH = (4 << 13);
        const uint ALG_TYPE_ANY = (0);
        const uint ALG_SID_SHA = (4);

        const uint ALG_CLASS_DATA_ENCRYPT = (3 << 13);
        const uint ALG_TYPE_STREAM = (4 << 9);
        const uint ALG_SID_RC4 = (1);
        public static readonly uint CALG_RC4 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_STREAM | ALG_SID_RC4);
        public static readonly uint CALG_SHA = (ALG_CLASS_HASH | ALG_TYPE_ANY | ALG_SID_SHA);
        #endregion Consts
        #region DLL Imports
        /// <summary>
        /// Handles come back through the ref parameters, and each import returns true on success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptAcquireContext(ref IntPtr phProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);
        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);
        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);
        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptDeriveKey(IntPtr hProv, uint Algid, IntPtr hBaseData, uint dwFlags, ref IntPtr phKey);

        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptDecrypt(IntPtr hKey, IntPtr hHash, bool Final, uint dwFlags, byte[] pbData, ref uint pdwDataLen);
        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptDestroyKey(IntPtr hKey);
        [System.Runtime.InteropServices.DllImport("advapi32.dll")]
        public static extern bool CryptDestroyHash(IntPtr hHash);
        #endregion DLL Imports
    }

    /// <summary>
    /// SmartByte.
    /// </summary>
    class SmartByte
    {
        /// <summary>
        /// Pads with HashPadding or truncates so that the result has exactly HashSize bytes; for
        /// example, 3 bytes with size 5 and padding 0xFF give the 3 bytes plus two 0xFF. Input that
        /// already has the right length is returned as the same array.
        /// </summary>
        public static byte[] CorrectHashSize(byte[] HashData, int HashSize, byte HashPadding)
        {
            if (HashData.Length < HashSize)
            {
				HashData = HashData.Concat(Enumerable.Repeat(HashPadding, (HashSize - HashData.Length))).ToArray();
            }
            else if (HashData.Length > HashSize)
            {
                HashData = HashData.Take(HashSize).ToArray();
            }
            return HashData;
        }
        /// <summary>
        /// Only truncates, so input shorter than HashSize comes back as a copy of the same length.
        /// </summary>
        public static byte[] CorrectHashSize(byte[] HashData, int HashSize)
        {
            HashData = HashData.Take(HashSize).ToArray();
            return HashData;
        }
        /// <summary>
        /// Returns true only when both arrays have the same length and the same bytes, and LINQ
        /// throws on a null argument.
        /// </summary>
        public static bool Equal(byte[] HashData1, byte[] HashData2)
        {
            return HashData1.SequenceEqual(HashData2);
        }
    }
}
