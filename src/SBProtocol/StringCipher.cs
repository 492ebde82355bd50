/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, producing and accepting Base64
 * ciphertext. Both methods derive a 32-byte key from the passphrase with PasswordDeriveBytes and
 * no salt and share one fixed initialization vector, so the same text and passphrase always give
 * the same ciphertext, and Decrypt reverses Encrypt only with the same passphrase.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace SBProtocol
{
    public static class StringCipher
    {
        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] initVectorBytes;
            byte[] plainTextBytes;
            // The 16 characters give the 16 IV bytes that the default 128-bit block size requires.
            string initVector = "tu89geji340t89u2";

            initVectorBytes = Encoding.UTF8.GetBytes(initVector);
            plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
            // 32 bytes make a 256-bit key.
            byte[] keyBytes = password.GetBytes(32);

            RijndaelManaged myRijndael = new RijndaelManaged();
            myRijndael.Mode = CipherMode.CBC;

            // Create encryptor
            ICryptoTransform encryptor = myRijndael.CreateEncryptor(keyBytes, initVectorBytes);

            // Create MemoryStream and CryptoStream
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock adds padding, so a 5-byte text becomes 16 bytes (24 Base64
            // characters) and a 16-byte text becomes 32.
            cryptoStream.FlushFinalBlock();
            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            string cipherText = Convert.ToBase64String(cipherTextBytes);

            return cipherText;
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] initVectorBytes;
            byte[] cipherTextBytes;
            byte[] zeroByte;

            int decryptedByteCount;
            string result;
            string initVector = "tu89geji340t89u2";

            // ASCII here and UTF-8 in Encrypt give the same bytes for this all-ASCII string.
            initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // Throws FormatException when cipherText is not valid Base64.
            cipherTextBytes = Convert.FromBase64String(cipherText);

            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
            byte[] keyBytes = password.GetBytes(32);

            RijndaelManaged myRijndael = new RijndaelManaged();
            myRijndael.Mode = CipherMode.CBC;

            // Create decryptor and MemoryStream
            ICryptoTransform decryptor = myRijndael.CreateDecryptor(keyBytes, initVectorBytes);
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // Decrypted output is never longer than the ciphertext, so this buffer holds it; the
            // loop keeps reading because a single Read may return fewer bytes than remain.
            zeroByte = new byte[cipherTextBytes.Length];
            decryptedByteCount = 0;
            int readCount;
            while ((readCount = cryptoStream.Read(zeroByte, decryptedByteCount, zeroByte.Length - decryptedByteCount)) > 0)
                decryptedByteCount += readCount;
            memoryStream.Close();
            cryptoStream.Close();
            result = Encoding.UTF8.GetString(zeroByte, 0, decryptedByteCount);

            return result;
        }

    }
}
