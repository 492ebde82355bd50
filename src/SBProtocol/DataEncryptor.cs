/*
 * Wraps a TripleDES provider to encrypt and decrypt byte arrays and Base64 strings with one key
 * and IV. Key and IV pass straight through to the provider, so decryption needs this instance or
 * one built with the same key and IV. A CryptographicException is written to the console and
 * reported as a null result.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using static System.Console;

namespace SBProtocol
{
    public class DataEncryptor
    {
        private TripleDESCryptoServiceProvider m_Algorithm;

        public DataEncryptor()
        {
            // When no key is given, the provider makes its own random key and IV, which must be
            // read from Key and IV to decrypt elsewhere.
            m_Algorithm = new TripleDESCryptoServiceProvider();
            m_Algorithm.Padding = PaddingMode.PKCS7;
        }

        public DataEncryptor(TripleDESCryptoServiceProvider keys)
        {
            // The provider is used as given, and its padding is not set to PKCS7 here.
            m_Algorithm = keys;
        }

        public DataEncryptor(byte[] key, byte[] iv)
        {
            m_Algorithm = new TripleDESCryptoServiceProvider();
            m_Algorithm.Padding = PaddingMode.PKCS7;
            m_Algorithm.Key = key;
            m_Algorithm.IV = iv;
        }

        public TripleDESCryptoServiceProvider Algorithm
        {
            get { return m_Algorithm; }
            set { m_Algorithm = value; }
        }
        public byte[] Key
        {
            get { return m_Algorithm.Key; }
            set { m_Algorithm.Key = value; }
        }
        public byte[] IV
        {
            get { return m_Algorithm.IV; }
            set { m_Algorithm.IV = value; }
        }

        public byte[] Encrypt(byte[] data)
        {
            return Encrypt(data, data.Length);
        }

        public byte[] Encrypt(byte[] data, int length)
        {
            try
            {
                MemoryStream memStream = new MemoryStream();
                CryptoStream crptoStream = new CryptoStream(memStream,
                  m_Algorithm.CreateEncryptor(m_Algorithm.Key,
                m_Algorithm.IV),
                  CryptoStreamMode.Write);
                // Only the first length bytes are encrypted. PKCS7 rounds the output up to the
                // next multiple of 8 bytes and adds a full block when the input is already
                // aligned: 5 bytes give 8, and 16 give 24.
                crptoStream.Write(data, 0, length);
                // Writes the last padded block; without this, ToArray would miss the final bytes.
                crptoStream.FlushFinalBlock();

                byte[] dat = memStream.ToArray();
                crptoStream.Close();
                memStream.Close();
                return dat;
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(StringTable.dr(35800504), e.Message);
            }
            // Reached only after a CryptographicException; other exceptions propagate.
            return null;
        }

        public string EncryptString(string text)
        {
            // Text is UTF-8 encoded before encryption, and the cipher bytes are returned as
            // Base64.
            return Convert.ToBase64String(Encrypt(System.Text.Encoding.UTF8.GetBytes(text)));
        }

        public byte[] Decrypt(byte[] data)
        {
            return Decrypt(data, data.Length);
        }

        public byte[] Decrypt(byte[] data, int length)
        {
            try
            {
                CryptoStream decrStream = new CryptoStream(
                  new MemoryStream(data),
                  m_Algorithm.CreateDecryptor(m_Algorithm.Key,
                  m_Algorithm.IV),
                  CryptoStreamMode.Read);
                // The buffer is sized to the cipher length, which is at least the plain length, so
                // trailing bytes that are not filled stay zero.
                byte[] result = new byte[length];
                int total = 0, readCount;
                while ((readCount = decrStream.Read(result, total, result.Length - total)) > 0)
                    total += readCount;
                return result;
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(StringTable.dr(35800504), e.Message);
            }
            return null;
        }

        public string DecryptString(string data)
        {
            // Trailing NUL characters left in the oversized buffer are trimmed, and a plain text
            // that itself ends in NULs loses them too.
            return System.Text.Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(data))).TrimEnd('\0');
        }
    }
}
