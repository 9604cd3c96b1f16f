/*
 * Derives keys from a password and uses them to encrypt and decrypt data in 4096-byte pages with
 * AES, using parameters that are either chosen here or read from an XML encryption descriptor.
 * EncryptInit (for new data) or DecryptInit (for existing data, which also reports whether the
 * password matches) must run before Encrypt or Decrypt. Each init fills the public parameter
 * fields, builds the hash and cipher objects and computes mReferenceHash, the spun password hash.
 * For every page, the package key is recovered by decrypting EncryptedKeyEncryptedKeyValueBytes
 * with a key derived from mReferenceHash. The page IV comes from hashing the key data salt with
 * the page index, whose first four bytes the page methods overwrite in the caller's array.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

namespace Velvario.Crypto
{
    class MPP14Crypt
    {
        /// <summary>
        /// Fixed block keys. Each one is hashed after the spun password hash to derive a separate
        /// key for the verifier input, the verifier hash value and the package key value.
        /// </summary>
        private static byte[] ctEncryptedVerifierHashInputBlockKey = { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
        private static byte[] ctEncryptedVerifierHashValueBlockKey = { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
        private static byte[] ctEncryptedKeyValueBlockKey = { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };

        /// <summary>
        /// Settings of the keyData element. The page methods use its salt and block size to build
        /// each page IV.
        /// </summary>
        public int KeyDataSaltSize;
        public int KeyDataBlockSize;
        public int KeyDataKeyBits;
        public int KeyDataHashSize;
        public string KeyDataCipherAlgorithm;
        public string KeyDataCipherChaining;
        public string KeyDataHashAlgorithm;
        public byte[] KeyDataSaltValueBytes;

        /// <summary>
        /// Settings of the encrypted key element. InitializeAlgorithms and all password key
        /// derivation read these, so they must be set before either runs.
        /// </summary>
        public int EncryptedKeySpinCount;
        public int EncryptedKeySaltSize;
        public int EncryptedKeyBlockSize;
        public int EncryptedKeyKeyBits;
        public int EncryptedKeyHashSize;
        public string EncryptedKeyCipherAlgorithm;
        public string EncryptedKeyCipherChaining;
        public string EncryptedKeyHashAlgorithm;
        public byte[] EncryptedKeySaltValueBytes;
        public byte[] EncryptedVerifierHashInputBytes;
        public byte[] EncryptedVerifierHashValueBytes;
        public byte[] EncryptedKeyEncryptedKeyValueBytes;

        /// <summary>
        /// These are null until EncryptInit or DecryptInit runs, and every page method depends on
        /// them.
        /// </summary>
        private HashAlgorithm mHashAlgorithm;
        private SymmetricAlgorithm mSymmetricAlgorithm;
        private byte[] mReferenceHash;

        /// <summary>
        /// Chooses SHA512, AES-256 and CBC with 100000 spins, draws fresh random salts, and stores
        /// the encrypted verifier and package key values that a later DecryptInit can check against
        /// the same password.
        /// </summary>
        public void EncryptInit(byte[] passwordBytes)
        {
            KeyDataSaltSize = 16;
            KeyDataBlockSize = 16;
            KeyDataKeyBits = 256;
            KeyDataHashSize = 64;
            KeyDataCipherAlgorithm = "AES";
            KeyDataCipherChaining = "ChainingModeCBC";
            KeyDataHashAlgorithm = "SHA512";

            var keyDataSaltValueBytes = new byte[KeyDataSaltSize];
            var rnd = RandomNumberGenerator.Create();
            rnd.GetBytes(keyDataSaltValueBytes);
            KeyDataSaltValueBytes = keyDataSaltValueBytes;

            EncryptedKeySpinCount = 100000;
            EncryptedKeySaltSize = 16;
            EncryptedKeyBlockSize = 16;
            EncryptedKeyKeyBits = 256;
            EncryptedKeyHashSize = 64;
            EncryptedKeyCipherAlgorithm = KeyDataCipherAlgorithm;
            EncryptedKeyCipherChaining = KeyDataCipherChaining;
            EncryptedKeyHashAlgorithm = KeyDataHashAlgorithm;

            // Must follow the EncryptedKey* assignments because it reads them, and must precede
            // the generators below because they use mHashAlgorithm and mSymmetricAlgorithm.
            InitializeAlgorithms();

            EncryptedKeySaltValueBytes = new byte[EncryptedKeySaltSize];
            rnd.GetBytes(EncryptedKeySaltValueBytes);

            // The plaintext verifier is 16 random bytes. It is encrypted on one line and hashed
            // then encrypted on the next, so a later DecryptInit can tell whether a password is
            // right.
            var verifierHashInputBytes = new byte[EncryptedKeySaltSize];
            rnd.GetBytes(verifierHashInputBytes);

            EncryptedVerifierHashInputBytes = GenerateEncryptedVerifierHashInput(EncryptedKeySaltValueBytes, passwordBytes, verifierHashInputBytes);
            EncryptedVerifierHashValueBytes = GenerateEncryptedVerifierHashValueBytes(verifierHashInputBytes, passwordBytes);
            EncryptedKeyEncryptedKeyValueBytes = GenerateEncryptedKeyValue(passwordBytes);

            // The reference hash is stored last. Encrypt relies on it to rebuild the package key
            // for each page.
            mReferenceHash = GenerateEncryptionKeyInit(mHashAlgorithm, EncryptedKeySpinCount, EncryptedKeySaltValueBytes, passwordBytes);
        }

        /// <summary>
        /// Reruns the full spin loop on every call, so EncryptInit performs the spin count four
        /// times in all: three times through the generators and once for mReferenceHash.
        /// </summary>
        private byte[] GenerateEncryptionKey(byte[] salt, byte[] password, byte[] blockKey)
        {
            var referenceHash = GenerateEncryptionKeyInit(mHashAlgorithm, EncryptedKeySpinCount, salt, password);
            return GenerateEncryptionKey(mHashAlgorithm, referenceHash, blockKey, EncryptedKeyKeyBits >> 3);
        }

        private byte[] GenerateEncryptedVerifierHashInput(byte[] saltValue, byte[] passwordBytes, byte[] randomData)
        {
            var key = GenerateEncryptionKey(EncryptedKeySaltValueBytes, passwordBytes, ctEncryptedVerifierHashInputBlockKey);
            var iv = EncryptedKeySaltValueBytes;
            // A copy is passed because the encryption helper writes its output over the array it
            // is given, and randomData is still needed unencrypted for the verifier hash value.
            var verifierHashInputBytes = EncryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, key, iv, randomData.Clone() as byte[]);
            // Rounds up to a whole number of blocks. With a block size of 16, a length of 16 stays
            // 16 and a length of 17 becomes (16/16+1)*16 = 32.
            var size = (int)(KeyDataBlockSize * ((verifierHashInputBytes.Length - 1) / KeyDataBlockSize + 1));
            Array.Resize(ref verifierHashInputBytes, size);
            return verifierHashInputBytes;
        }

        private byte[] GenerateEncryptedVerifierHashValueBytes(byte[] randomData, byte[] passwordBytes)
        {
            // Hashes the plain random verifier. DecryptInit recomputes this hash after decrypting
            // the verifier input and compares the two.
            var hash = HashAppend(mHashAlgorithm, randomData);
            var key = GenerateEncryptionKey(EncryptedKeySaltValueBytes, passwordBytes, ctEncryptedVerifierHashValueBlockKey);
            var iv = EncryptedKeySaltValueBytes;
            // Pads the hash to whole blocks before encryption. A 64-byte SHA512 hash stays 64
            // bytes, while a 20-byte SHA1 hash would become 32.
            var size = (int)(KeyDataBlockSize * ((hash.Length - 1) / KeyDataBlockSize + 1));
            Array.Resize(ref hash, size);
            var value = EncryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, key, iv, hash);
            return value;
        }

        private byte[] GenerateEncryptedKeyValue(byte[] passwordBytes)
        {
            var rnd = RandomNumberGenerator.Create();

            // This random value becomes the package key. With 256 key bits it is 256 >> 3 = 32
            // bytes long.
            var randomXmlValue = new byte[EncryptedKeyKeyBits >> 3];
            rnd.GetBytes(randomXmlValue);
            var key = GenerateEncryptionKey(EncryptedKeySaltValueBytes, passwordBytes, ctEncryptedKeyValueBlockKey);
            var iv = EncryptedKeySaltValueBytes;

            var encryptedValue = EncryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, key, iv, randomXmlValue);
            var size = (int)(KeyDataBlockSize * ((encryptedValue.Length - 1) / KeyDataBlockSize + 1));
            Array.Resize(ref encryptedValue, size);
            return encryptedValue;
        }

        /// <summary>
        /// Parses the descriptor, loads its settings (falling back to defaults for missing
        /// attributes), and returns true only if the password decrypts the verifier to a value
        /// whose hash matches the stored verifier hash.
        /// </summary>
        public bool DecryptInit(byte[] PasswordBytes, byte[] EncryptionInfo)
        {
            XDocument document = null;
            using (var xmlStream = new MemoryStream(EncryptionInfo))
            using (XmlReader xmlReader = XmlReader.Create(xmlStream))
            {
                document = XDocument.Load(xmlReader);
            }

            var keyDataElement = document.Root.Element(XName.Get("keyData", "http://schemas.microsoft.com/office/2006/encryption"));
            
            KeyDataSaltSize = keyDataElement.Attribute("saltSize").ToIntOrDefault(16);
            KeyDataBlockSize = keyDataElement.Attribute("blockSize").ToIntOrDefault(16);
            KeyDataKeyBits = keyDataElement.Attribute("keyBits").ToIntOrDefault(128);
            KeyDataHashSize = keyDataElement.Attribute("hashSize").ToIntOrDefault(20);
            KeyDataCipherAlgorithm = keyDataElement.Attribute("cipherAlgorithm").ValueOrDefault("AES");
            KeyDataCipherChaining = keyDataElement.Attribute("cipherChaining").ValueOrDefault("ChainingModeCBC");
            KeyDataHashAlgorithm = keyDataElement.Attribute("hashAlgorithm").ValueOrDefault("SHA1");
            KeyDataSaltValueBytes = keyDataElement.Attribute("saltValue").Base64ToByteOrDefault(new byte[0]);

            var keyEncryptorsElement = document.Root.Element(XName.Get("keyEncryptors", "http://schemas.microsoft.com/office/2006/encryption"));
            var keyEncryptorElement = keyEncryptorsElement.Element(XName.Get("keyEncryptor", "http://schemas.microsoft.com/office/2006/encryption"));
            // Only the first descendant of the first keyEncryptor is used. If there are none,
            // encryptedKeyElement stays null.
            var encryptedKeyEnumerator = keyEncryptorElement.Descendants();

            XElement encryptedKeyElement = null;
            using (var enumerator = encryptedKeyEnumerator.GetEnumerator())
            if (enumerator.MoveNext()) encryptedKeyElement = enumerator.Current;
            
            EncryptedKeySpinCount = encryptedKeyElement.Attribute("spinCount").ToIntOrDefault(100000);
            // Caps the spin loop, since every key derivation runs it in full. A spin count of 0
            // still hashes salt and password once.
            if (EncryptedKeySpinCount < 0 || EncryptedKeySpinCount > 10000000)
                throw new InvalidDataException("The spinCount of the encrypted key must be between 0 and 10000000.");
            EncryptedKeySaltSize = encryptedKeyElement.Attribute("saltSize").ToIntOrDefault(16);
            EncryptedKeyBlockSize = encryptedKeyElement.Attribute("blockSize").ToIntOrDefault(16);
            EncryptedKeyKeyBits = encryptedKeyElement.Attribute("keyBits").ToIntOrDefault(128);
            EncryptedKeyHashSize = encryptedKeyElement.Attribute("hashSize").ToIntOrDefault(20);
            EncryptedKeyCipherAlgorithm = encryptedKeyElement.Attribute("cipherAlgorithm").ValueOrDefault("AES");
            EncryptedKeyCipherChaining = encryptedKeyElement.Attribute("cipherChaining").ValueOrDefault("ChainingModeCBC");
            EncryptedKeyHashAlgorithm = encryptedKeyElement.Attribute("hashAlgorithm").ValueOrDefault("SHA1");
            EncryptedKeySaltValueBytes = encryptedKeyElement.Attribute("saltValue").Base64ToByteOrDefault(new byte[0]);

            EncryptedVerifierHashInputBytes = encryptedKeyElement.Attribute("encryptedVerifierHashInput").Base64ToByteOrDefault(new byte[0]);
            EncryptedVerifierHashValueBytes = encryptedKeyElement.Attribute("encryptedVerifierHashValue").Base64ToByteOrDefault(new byte[0]);
            EncryptedKeyEncryptedKeyValueBytes = encryptedKeyElement.Attribute("encryptedKeyValue").Base64ToByteOrDefault(new byte[0]);

            InitializeAlgorithms();

            // Receives decrypted byte counts that the verification ignores.
            int _ = 0;

            mReferenceHash = GenerateEncryptionKeyInit(mHashAlgorithm, EncryptedKeySpinCount, EncryptedKeySaltValueBytes, PasswordBytes);
            // Derives the verifier input key, decrypts the stored verifier input with the
            // encrypted key salt as IV, and then hashes the result.
            var mergedHash = GenerateEncryptionKey(mHashAlgorithm, mReferenceHash, ctEncryptedVerifierHashInputBlockKey, EncryptedKeyKeyBits >> 3);
            var mHmac = DecryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, mergedHash, EncryptedKeySaltValueBytes, EncryptedVerifierHashInputBytes, out _);
            var newMergedHash = HashAppend(mHashAlgorithm, mHmac);
            // Derives a second key with the verifier hash value block key to recover the stored
            // hash.
            var encryptedVerifierHashValue = GenerateEncryptionKey(mHashAlgorithm, mReferenceHash, ctEncryptedVerifierHashValueBlockKey, EncryptedKeyKeyBits >> 3);
            mHmac = DecryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, encryptedVerifierHashValue, EncryptedKeySaltValueBytes, EncryptedVerifierHashValueBytes, out _);
            // The decrypted hash is block padded, for example 20 SHA1 bytes stored as 32, so it is
            // cut to EncryptedKeyHashSize before the comparison.
            var encryptedVerifierHashFinal = SmartByte.CorrectHashSize(mHmac, EncryptedKeyHashSize);
            return SmartByte.Equal(newMergedHash, encryptedVerifierHashFinal);
        }

        /// <summary>
        /// Any unrecognised or missing name falls back to SHA1.
        /// </summary>
        private HashAlgorithm GetHashAlgorithm()
        {
            switch (EncryptedKeyHashAlgorithm)
            {
                case "MD5": return MD5.Create();
                case "SHA256": return SHA256.Create();
                case "SHA384": return SHA384.Create();
                case "SHA512": return SHA512.Create();
                case "SHA1":
                default: return SHA1.Create();
            }
        }

        /// <summary>
        /// Every cipher name yields AES, and any chaining value other than CFB yields CBC.
        /// </summary>
        private void InitializeAlgorithms()
        {
            this.mHashAlgorithm = GetHashAlgorithm();

            switch (EncryptedKeyCipherAlgorithm)
            {
                case "AES":
                default: this.mSymmetricAlgorithm = new AesCryptoServiceProvider(); break;
            }

            switch (EncryptedKeyCipherChaining)
            {
                case "ChainingModeCFB": this.mSymmetricAlgorithm.Mode = CipherMode.CFB; break;
                case "ChainingModeCBC":
                default: this.mSymmetricAlgorithm.Mode = CipherMode.CBC; break;
            }

            // The descriptor gives sizes in bytes while the cipher expects bits, so 16 bytes
            // becomes 128 bits and 256 key bits stays 256.
            this.mSymmetricAlgorithm.BlockSize = EncryptedKeyBlockSize << 3;
            this.mSymmetricAlgorithm.KeySize = EncryptedKeyKeyBits;
            // With zero padding, no extra padding block is added, so the output length equals the
            // input rounded up to whole blocks.
            this.mSymmetricAlgorithm.Padding = PaddingMode.Zeros;
        }

        /// <summary>
        /// Splits the data into 4096-byte pages, decrypts each page separately under the
        /// page-specific IV, and returns a buffer of exactly the input length.
        /// </summary>
        public byte[] Decrypt(byte[] pEncryptedByte, byte[] pIndexByte)
        {
            var retVal = new byte[pEncryptedByte.Length];
            int pageSize = 4096;

            // For 10000 bytes, pageCount is 2, and the loop handles pages 0, 1 and 2 with sizes
            // 4096, 4096 and 1808. For 8192 bytes, the final pass copies 0 bytes.
            int pageCount = pEncryptedByte.Length / pageSize;

            int i = 0;

            byte[] tempBuffer = new byte[pageSize];

            while (i <= pageCount)
            {
                int _pageSize = pEncryptedByte.Length - (i * pageSize);
                _pageSize = (_pageSize > pageSize) ? pageSize : _pageSize;

                Array.Copy(pEncryptedByte
                    , (i * pageSize), tempBuffer, 0, _pageSize);

                // On a short last page, tempBuffer still holds bytes from the previous page past
                // _pageSize, so only the first _pageSize decrypted bytes are kept.
                Array.Copy(Decrypt(tempBuffer, pIndexByte, i)
                    , 0, retVal, (i * pageSize), _pageSize);
                i++;
            }

            return retVal;
        }

        private byte[] Decrypt(byte[] pEncryptedByte, byte[] pIndexByte, int segment)
        {
            int outputCount = 0;
            // Writes the page number into the first four bytes of the caller's index array in
            // machine byte order. If the array is shorter than four bytes, only that many bytes
            // are written.
            Array.Copy(BitConverter.GetBytes(segment), 0, pIndexByte, 0, Math.Min(4, pIndexByte.Length));

            // Rebuilds the package key on every page: it derives the key value key from
            // mReferenceHash, then decrypts EncryptedKeyEncryptedKeyValueBytes with it.
            var encryptedKeyValueBlockKeyMerged = GenerateEncryptionKey(mHashAlgorithm, mReferenceHash, ctEncryptedKeyValueBlockKey, EncryptedKeyKeyBits >> 3);
            var mEncryptedKeyValue4 = DecryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, encryptedKeyValueBlockKeyMerged, EncryptedKeySaltValueBytes, EncryptedKeyEncryptedKeyValueBytes, out outputCount);
            // The page IV is the hash of the key data salt followed by the index bytes, sized to
            // KeyDataBlockSize with 0x36 passed as the fill value.
            var mHmac2 = HashAppend(mHashAlgorithm, KeyDataSaltValueBytes, pIndexByte);
            mHmac2 = SmartByte.CorrectHashSize(mHmac2, KeyDataBlockSize, 0x36);
            var mDecryptedByte = DecryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, mEncryptedKeyValue4, mHmac2, pEncryptedByte, out outputCount);

            return mDecryptedByte;
        }

        /// <summary>
        /// Hashes mByteData followed by mByteBlockData. The order matters, because swapping the two
        /// inputs changes every derived key.
        /// </summary>
        private byte[] HashAppend(HashAlgorithm mHashAlgorithm, byte[] mByteData, byte[] mByteBlockData)
        {
            var result = mHashAlgorithm.ComputeHash(mByteData.Concat(mByteBlockData).ToArray());
            return result;
        }

        private byte[] HashAppend(HashAlgorithm mHashAlgorithm, byte[] mByteData)
        {
            var result = mHashAlgorithm.ComputeHash(mByteData);
            return result;
        }

        /// <summary>
        /// Hashes salt then password once, then rehashes spin-count times, each time prefixing the
        /// four-byte loop counter to the previous hash.
        /// </summary>
        private byte[] GenerateEncryptionKeyInit(HashAlgorithm mHashAlgorithm, int mSpinCount, byte[] mByteSalt, byte[] mBytePassword)
        {
            var mByteHash = HashAppend(mHashAlgorithm, mByteSalt, mBytePassword);

            for (int z2 = 0; z2 < mSpinCount; z2++)
            {
                mByteHash = HashAppend(mHashAlgorithm, BitConverter.GetBytes(z2), mByteHash);
            }
            return mByteHash;
        }

        private byte[] GenerateEncryptionKey(HashAlgorithm mHashAlgorithm, byte[] mHashData, byte[] mBlockKey, int mHashSize)
        {
            // Hashes the spun hash followed by the block key, then resizes the result to the key
            // length in bytes, with 0x36 as the fill value.
            byte[] mByteHash = HashAppend(mHashAlgorithm, mHashData, mBlockKey);
            mByteHash = SmartByte.CorrectHashSize(mByteHash, mHashSize, 0x36);

            return mByteHash;
        }

        private byte[] DecryptUsingSymmetricKeyAlgorithm(SymmetricAlgorithm mSymmetricAlgorithm, byte[] mKeyBytes, byte[] mIVBytes, byte[] mSourceBytes, out int mDecryptedByteCount)
        {
            mSymmetricAlgorithm.Padding = PaddingMode.Zeros;
            ICryptoTransform mdecryptor = mSymmetricAlgorithm.CreateDecryptor(mKeyBytes, mIVBytes);

            byte[] mDestinationBytes = null;

            using (MemoryStream mDataStream = new MemoryStream(mSourceBytes, 0, mSourceBytes.Length))
            using (CryptoStream mCryptoStream = new CryptoStream(mDataStream, mdecryptor, CryptoStreamMode.Read))
            {
                // The output buffer matches the input length, and the decrypted count comes from a
                // single Read.
                mDestinationBytes = new byte[mSourceBytes.Length];
                mDecryptedByteCount = mCryptoStream.Read(mDestinationBytes, 0, mDestinationBytes.Length);
                return mDestinationBytes;
            }
        }

        /// <summary>
        /// Pads the input with zeros to a multiple of 16 and encrypts it in 4096-byte pages, each
        /// under its own IV. For example, 5000 bytes become 5008, and an empty input becomes 16.
        /// </summary>
        public byte[] Encrypt(byte[] plainData, byte[] pIndexByte)
        {
            int paddedLength = (int)(16 * ((plainData.Length - 1)/16 + 1));
            // Array.Resize assigns a new array to the local parameter, so the caller's array keeps
            // its original length and contents.
            Array.Resize(ref plainData, paddedLength);

            var retVal = new byte[plainData.Length];
            int pageSize = 4096;
            int pageCount = plainData.Length / pageSize;
            int i = 0;

            byte[] tmpBuffer = new byte[pageSize];
            // Uses the same paging as Decrypt, so data encrypted here and decrypted there lines up
            // page for page.
            while (i <= pageCount)
            {
                int _pageSize = plainData.Length - (i * pageSize);

                _pageSize = (_pageSize > pageSize) ? pageSize : _pageSize;

                Array.Copy(plainData, (i * pageSize), tmpBuffer, 0, _pageSize);
                Array.Copy(Encrypt(tmpBuffer, pIndexByte, i), 0, retVal, (i * pageSize), _pageSize);
                i++;
            }
            return retVal;
        }

        private byte[] Encrypt(byte[] plainData, byte[] pIndexByte, int segment)
        {
            Array.Copy(BitConverter.GetBytes(segment), 0, pIndexByte, 0, Math.Min(4, pIndexByte.Length));
            
            var encryptedKeyValueBlockKeyMerged = GenerateEncryptionKey(mHashAlgorithm, mReferenceHash, ctEncryptedKeyValueBlockKey, EncryptedKeyKeyBits >> 3);
            // The package key is stored only in encrypted form, so it is recovered by decryption
            // here too, exactly as in the page Decrypt.
            var _encryptedKeyValue4 = DecryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, encryptedKeyValueBlockKeyMerged, EncryptedKeySaltValueBytes, EncryptedKeyEncryptedKeyValueBytes, out int outputCount);

            var _hmac = HashAppend(mHashAlgorithm, KeyDataSaltValueBytes, pIndexByte);
            _hmac = SmartByte.CorrectHashSize(_hmac, KeyDataBlockSize, 0x36);
            // The page plaintext in tmpBuffer is overwritten by its ciphertext, which is harmless
            // because the buffer is refilled for the next page.
            var _encryptedPackage = EncryptUsingSymmetricKeyAlgorithm(mSymmetricAlgorithm, _encryptedKeyValue4, _hmac, plainData);

            return _encryptedPackage;
        }

        private byte[] EncryptUsingSymmetricKeyAlgorithm(SymmetricAlgorithm mSymmetricAlgorithm, byte[] key, byte[] iv, byte[] plainData)
        {
            mSymmetricAlgorithm.Padding = PaddingMode.Zeros;
            // The memory stream wraps plainData itself and cannot grow, so the ciphertext is
            // written over the input array and the result has the same length as the input.
            using (ICryptoTransform encryptor = mSymmetricAlgorithm.CreateEncryptor(key, iv))
            using (MemoryStream msEncrypt = new MemoryStream(plainData, 0, plainData.Length))
            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            {
                csEncrypt.Write(plainData, 0, plainData.Length);
                return msEncrypt.ToArray();
            }
        }
    }
}
