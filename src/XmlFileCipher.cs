/*
 * Encrypts and decrypts XML documents and arbitrary files with DES and PKCS7 padding, using an
 * 8-byte key derived from a passphrase through SHA-1 and an IV held in an instance field.
 * SetDefaultKey or SetKeyFromPassphrase must run before any encrypt or decrypt call, and the same
 * instance state must be used on both sides for data to round-trip. Each stream method copies in
 * 4096-byte chunks through a CryptoStream. Decryption failures are replaced by a generic exception
 * with a StringTable message, while encryption failures close the streams and rethrow the original
 * exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Linq;

internal sealed class XmlFileCipher
{
    /// <summary>
    /// DES needs an 8-byte key; SetKeyFromPassphrase fills this array in place.
    /// </summary>
    private byte[] keyBytes = new byte[8];
    /// <summary>
    /// DES works in 8-byte blocks, so the IV is 8 bytes; every method here reads this same array.
    /// </summary>
    private byte[] ivBytes = new byte[8];
    /// <summary>
    /// подгружает ключ шифрования по умолчанию
    /// </summary>
    public void SetDefaultKey()
    {
        SetKeyFromPassphrase(StringTable.dr(35802948));
    }
    /// <summary>
    /// Only the first 8 UTF-8 bytes of the passphrase count, so "abcdefgh1" and "abcdefgh2" produce
    /// the same key.
    /// </summary>
    public void SetKeyFromPassphrase(string passphrase)
    {
        // The length is checked in chars, and each char encodes to at least one UTF-8 byte, so the
        // 8-byte copy below never runs past the encoded array.
        if (passphrase == null || passphrase.Length < 8) throw new Exception(StringTable.dr(35802969));
        byte[] passBytes = new byte[8];
        Array.Copy(new System.Text.UTF8Encoding().GetBytes(passphrase), passBytes, 8);
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        // SHA-1 yields 20 bytes, and only the first 8 become the key.
        byte[] hash = sha1.ComputeHash(passBytes);
        for (int i = 0; i < 8; i++)
        {
            // Equivalent to hash[i]; with 20 hash bytes the FirstOrDefault default is never
            // reached.
            keyBytes[i] = hash.Skip(i).FirstOrDefault();
        }
    }
    public XmlDocument LoadEncryptedXml(string fileName)
    {
        FileStream fileStream = null;
        CryptoStream cryptoStream = null;
        MemoryStream memoryStream = null;
        try
        {
            fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            memoryStream = new MemoryStream();
            memoryStream.SetLength(0);
            // The ciphertext length caps the loop. The plaintext is 1 to 8 padding bytes shorter,
            // so the loop normally ends when Read returns 0; for example, a 24-byte file with 5
            // padding bytes yields 19 bytes.
            long length = fileStream.Length;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Padding = PaddingMode.PKCS7;
            cryptoStream = new CryptoStream(fileStream, des.CreateDecryptor(keyBytes, ivBytes), CryptoStreamMode.Read);
            int bytesRead = 1;
            long totalRead = 0;
            byte[] buffer = new byte[4096];
            while (totalRead < length && bytesRead > 0)
            {
                bytesRead = cryptoStream.Read(buffer, 0, 4096);
                memoryStream.Write(buffer, 0, bytesRead);
                totalRead += bytesRead;
            }
            cryptoStream.Close();
            fileStream.Close();
        }
        catch (Exception)
        {
            // Any failure here, such as a missing file or a wrong key causing a padding error, is
            // replaced by one generic message and the original exception is dropped.
            throw new Exception(StringTable.dr(35802891));
        }
        finally
        {
            // Closing an already closed stream does no harm, and errors from the second close are
            // swallowed so they cannot mask the result.
            try
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
            }
            catch
            {
            }
        }
        // Rewinding is needed because the copy loop left the position at the end. Parsing runs
        // outside the try, so malformed XML surfaces as an XmlException rather than the generic
        // message.
        memoryStream.Position = 0;
        XmlDocument document = new XmlDocument();
        document.Load(memoryStream);
        return document;
    }
    public void SaveEncryptedXml(XmlDocument document, string fileName)
    {
        FileStream fileStream;
        MemoryStream memoryStream = new MemoryStream();
        document.Save(memoryStream);
        // Save leaves the position at the end; without this rewind the first Read would return 0
        // and only a padding block would be written.
        memoryStream.Position = 0;
        fileStream = null;
        CryptoStream cryptoStream = null;
        try
        {
            fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
            // OpenOrCreate does not truncate, so SetLength(0) clears old contents that would
            // otherwise remain past a shorter output.
            fileStream.SetLength(0);
            long length = memoryStream.Length;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Padding = PaddingMode.PKCS7;
            cryptoStream = new CryptoStream(fileStream, des.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write);
            int bytesRead = 1;
            long totalRead = 0;
            byte[] buffer = new byte[4096];
            while (totalRead < length && bytesRead > 0)
            {
                bytesRead = memoryStream.Read(buffer, 0, 4096);
                cryptoStream.Write(buffer, 0, bytesRead);
                totalRead += bytesRead;
            }
            memoryStream.Close();
            // Closing the CryptoStream writes the final padded block and must happen before the
            // file is closed.
            cryptoStream.Close();
            fileStream.Close();
        }
        catch (Exception)
        {
            // On failure each stream is closed separately, ignoring close errors, and the original
            // exception is rethrown with its stack; a partly written file stays on disk.
            try
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            catch
            {
            }
            throw;
        }
    }
    /// <summary>
    /// The output is the input rounded up to the next multiple of 8, plus one full padding block
    /// when the input is already aligned: 10 bytes become 16, and 16 bytes become 24.
    /// </summary>
    public void EncryptFile(string sourceFile, string targetFile)
    {
        FileStream sourceStream = null;
        FileStream targetStream = null;
        CryptoStream cryptoStream = null;
        try
        {
            sourceStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
            targetStream = new FileStream(targetFile, FileMode.OpenOrCreate, FileAccess.Write);
            // Truncation matters because OpenOrCreate keeps an existing file's bytes.
            targetStream.SetLength(0);
            long length = sourceStream.Length;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Padding = PaddingMode.PKCS7;
            cryptoStream = new CryptoStream(targetStream, des.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write);
            int bytesRead = 1;
            long totalRead = 0;
            byte[] buffer = new byte[4096];
            while (totalRead < length && bytesRead > 0)
            {
                bytesRead = sourceStream.Read(buffer, 0, 4096);
                cryptoStream.Write(buffer, 0, bytesRead);
                totalRead += bytesRead;
            }
            sourceStream.Close();
            cryptoStream.Close();
            targetStream.Close();
        }
        catch (Exception)
        {
            // Each close is wrapped separately, so a failure closing one stream does not stop the
            // others from closing before the rethrow.
            try
            {
                if (sourceStream != null)
                {
                    sourceStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (targetStream != null)
                {
                    targetStream.Close();
                }
            }
            catch
            {
            }
            throw;
        }
    }
    /// <summary>
    /// Reverses EncryptFile, but only with the same key and IV.
    /// </summary>
    public void DecryptFile(string sourceFile, string targetFile)
    {
        FileStream sourceStream = null;
        CryptoStream cryptoStream = null;
        FileStream targetStream = null;
        try
        {
            sourceStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
            targetStream = new FileStream(targetFile, FileMode.OpenOrCreate, FileAccess.Write);
            // The target is truncated before decryption starts, so a wrong key or a corrupt source
            // leaves it empty or partly written even though an exception is thrown.
            targetStream.SetLength(0);
            long length = sourceStream.Length;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Padding = PaddingMode.PKCS7;
            cryptoStream = new CryptoStream(sourceStream, des.CreateDecryptor(keyBytes, ivBytes), CryptoStreamMode.Read);
            int bytesRead = 1;
            long totalRead = 0;
            byte[] buffer = new byte[4096];
            while (totalRead < length && bytesRead > 0)
            {
                bytesRead = cryptoStream.Read(buffer, 0, 4096);
                targetStream.Write(buffer, 0, bytesRead);
                totalRead += bytesRead;
            }
            cryptoStream.Close();
            sourceStream.Close();
            targetStream.Close();
        }
        catch (Exception)
        {
            // Uses the same generic message as LoadEncryptedXml, so callers cannot tell a missing
            // file from a wrong key.
            throw new Exception(StringTable.dr(35802891));
        }
        finally
        {
            try
            {
                if (sourceStream != null)
                {
                    sourceStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
            }
            catch
            {
            }
            try
            {
                if (targetStream != null)
                {
                    targetStream.Close();
                }
            }
            catch
            {
            }
        }
    }
}
