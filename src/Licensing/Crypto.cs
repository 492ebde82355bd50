/*
 * Provides static helpers that write an XmlDocument to a file encrypted with Rijndael and read it
 * back. Both the key and the IV are the ASCII bytes of one shared static key string. Save
 * serializes the document to memory, encrypts it and writes it out. Load reads a stream to its
 * end, decrypts it with the same key string and parses the result. The file also has RSA key-pair
 * generation, RSA encrypt and decrypt over CSP blobs, a random letter generator, and a plain
 * container for key material.
 */
namespace Licensing
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    /// <summary>
    /// Passive holder for a symmetric key and IV, RSA key blobs and an on/off flag; it does no
    /// validation and runs no logic of its own.
    /// </summary>
    public class CryptoContatainer 
    {
        private bool encryptionEnabled = false;
        public bool EcryptionEnabled
        {
            get { return encryptionEnabled; }
            set { encryptionEnabled = value; }
        }
        public byte[] IV;
        public byte[] Key;

        public byte[] PublicKey;
        public byte[] PublicAndPrivateKey;
        public byte[] _PublicKeyFromOtherSide;
    }
    public class Encryption
    {
        /// <summary>
        /// Shared by Save and both Load overloads. Its ASCII bytes serve as both key and IV, so the
        /// string's length must suit both; with the default 128-bit block that means exactly 16
        /// characters.
        /// </summary>
        private static string encryptionKey = StringTable.dr(35802910);
        /// <summary>
        /// Replaces the key process-wide for every later Save and Load. The length is not checked
        /// here, so a bad length only fails later, when the transform is created. Files saved under
        /// the previous key will no longer load.
        /// </summary>
        public static void SetKey(string key)
        {
            encryptionKey = key;
        }
        /// <summary>
        /// A new RijndaelManaged starts with default sizes, a 256-bit key and a 128-bit block, so
        /// this returns a random 32-byte key and a 16-byte IV.
        /// </summary>
        private static void GenerateSymmetricKey(out byte[] key, out byte[] iv)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.GenerateIV();
            rijndael.GenerateKey();
            key = rijndael.Key;
            iv = rijndael.IV;
        }
        private static byte[] SymmetricEncrypt(byte[] data, byte[] key, byte[] iv)
        {
            // Locking on the type object serializes every encrypt and decrypt call across threads.
            lock (typeof(Encryption))
            {
                ICryptoTransform encryptor = new RijndaelManaged().CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                // Writes the final padded block (PKCS7 by default), so 20 input bytes become 32
                // output bytes; without this call ToArray would miss the last block.
                cryptoStream.FlushFinalBlock();
                byte[] result = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                return result;
            }
        }
        /// <summary>
        /// The output buffer is as long as the ciphertext because removing padding can only shrink
        /// the data. Callers must use only the first length bytes; the rest of the buffer stays
        /// zero.
        /// </summary>
        private static byte[] SymmetricDecrypt(byte[] data, byte[] key, byte[] iv, out int length)
        {
            byte[] result;
            lock (typeof(Encryption))
            {
                ICryptoTransform decryptor = new RijndaelManaged().CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream(data);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                result = new byte[data.Length];
                length = cryptoStream.Read(result, 0, result.Length);
                memoryStream.Close();
                cryptoStream.Close();
                return result;
            }
        }
        private static void GenerateRsaKeyPair(out byte[] privateKey, out byte[] publicKey)
        {
            GenerateRsaKeyPair(out privateKey, out publicKey, 1024);
        }
        private static void GenerateRsaKeyPair(out byte[] privateKey, out byte[] publicKey, int keySize)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(keySize);
            // Both blobs come from the same pair: true includes the private parameters, false
            // exports only the public ones.
            privateKey = rsa.ExportCspBlob(true);
            publicKey = rsa.ExportCspBlob(false);
        }
        internal static byte[] RsaEncrypt(byte[] data, byte[] keyBlob)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(keyBlob);
            // Passing false selects PKCS#1 v1.5 padding instead of OAEP, which limits data to the
            // key size minus 11 bytes, e.g. 117 bytes for a 1024-bit key.
            byte[] result = rsa.Encrypt(data, false);
            return result;
        }
        internal static byte[] RsaDecrypt(byte[] data, byte[] keyBlob)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            // The blob must contain the private key, and the padding mode must match the one used
            // by RsaEncrypt.
            rsa.ImportCspBlob(keyBlob);
            byte[] result = rsa.Decrypt(data, false);
            return result;
        }
        public static void Save(XmlDocument doc, string fileName)
        {
            FileStream fileStream = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                doc.Save((System.IO.Stream)memoryStream);
                byte[] key = System.Text.Encoding.ASCII.GetBytes(encryptionKey);
                memoryStream.Position = 0;
                byte[] iv = System.Text.Encoding.ASCII.GetBytes(encryptionKey);
                // Encryption finishes before the file is opened, so an encryption failure leaves
                // any existing file untouched.
                byte[] encrypted = SymmetricEncrypt(memoryStream.ToArray(), key, iv);
                // FileMode.Create truncates an existing file, so the old contents are fully
                // replaced.
                fileStream = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write);
                foreach (byte value in encrypted)
                {
                    fileStream.WriteByte(value);
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }
        public static void Load(XmlDocument doc, Stream stream)
        {
            System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
            int value = 0;
            // Reads byte by byte until ReadByte returns -1. The stream is left at its end and is
            // not closed by this method.
            while ((value = stream.ReadByte()) >= 0)
            {
                bytes.Add((byte)value);
            }
            byte[] key = System.Text.Encoding.ASCII.GetBytes(encryptionKey);
            byte[] iv = System.Text.Encoding.ASCII.GetBytes(encryptionKey);
            int length;
            // Only the first length bytes are wrapped, so the zero tail of the decrypt buffer
            // never reaches the XML parser.
            MemoryStream memoryStream = new MemoryStream(SymmetricDecrypt(bytes.ToArray(), key, iv, out length), 0, length);
            doc.Load((System.IO.Stream)memoryStream);
        }
        public static void Load(XmlDocument doc, string fileName)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read);
                // Delegates to the stream overload; the finally block closes the file even when
                // decryption or parsing throws.
                Load(doc, fileStream);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }
        /// <summary>
        /// Returns size uppercase letters A to Z drawn from a cryptographic random source; a size
        /// of zero or less gives an empty string.
        /// </summary>
        public static string RandomString(int size)
        {
            StringBuilder builder = new StringBuilder();
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[4];
                int code;
                char letter;
                for (int i = 0; i < size; i++)
                {
                    random.GetBytes(randomBytes);
                    // 65 is 'A'. A random value of 1000 gives 1000 % 26 = 12, so the code is 77,
                    // which is 'M'.
                    code = 65 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 26);
                    letter = Convert.ToChar(code);
                    builder.Append(letter);
                }
            }
            return builder.ToString();
        }
    }
}
