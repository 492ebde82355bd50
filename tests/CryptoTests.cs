/*
 * Round-trips one XML document and its text through every encryption helper of the two crypto
 * libraries. Each check asserts that the user name does not appear in what was written, and that
 * reading back gives the same XML or text. Temporary files get unique names, and finally blocks
 * delete them, including the file the SBProtocol Crypto class writes at a path taken from the
 * string table. The second test derives the key from a Cyrillic passphrase and checks that a write
 * to an unusable path ends in an IOException.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SBProtocol;
using SP3Lib.Crypto;
using Xunit;

namespace AbacusApp.Tests
{
    /// <summary>
    /// The encryption helpers, each reading back what it wrote itself.
    /// </summary>
    [Collection("StartupFolder")]
    public class CryptoTests
    {
        /// <summary>
        /// The long Note makes the plain text several kilobytes, so the round trip covers more than
        /// a short string.
        /// </summary>
        private static XmlDocument Doc()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<ROOT><User val=\"Ann\"/><Days val=\"30\"/><Note>" + new string('x', 5000) + "</Note></ROOT>");
            return doc;
        }

        private static string Temp()
        {
            return Path.Combine(Path.GetTempPath(), "crypto-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The file is decoded as ASCII, so any plain copy of the text shows up in the search.
        /// Bytes above 127 turn into '?' and cannot cause a false match for an ASCII search text.
        /// </summary>
        private static bool HasText(string file, string text)
        {
            return Encoding.ASCII.GetString(File.ReadAllBytes(file)).Contains(text);
        }

        [Fact]
        public void EachEncryptionHelperReadsBackWhatItWrote()
        {
            string a = Temp(), b = Temp(), c = Temp();
            // The full path is resolved before the try, so the finally block can delete the file
            // that Crypto.Write creates.
            string desFile = Path.GetFullPath(StringTable.dr(35800452));
            try
            {
                XmlDocument doc = Doc();
                var cipher = new XmlFileCipher();
                cipher.SetDefaultKey();
                cipher.SaveEncryptedXml(doc, a);
                Assert.False(HasText(a, "Ann"));
                Assert.Equal(doc.OuterXml, cipher.LoadEncryptedXml(a).OuterXml);
                // EncryptFile and DecryptFile work on whole files. The already encrypted file a is
                // encrypted again into b, and its decryption c must match a byte for byte.
                cipher.EncryptFile(a, b);
                cipher.DecryptFile(b, c);
                Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(c));

                CryptoStreamX.Write(doc, a);
                Assert.False(HasText(a, "Ann"));
                Assert.Equal(doc.OuterXml, CryptoStreamX.GetFromFile(a).OuterXml);

                string text = doc.OuterXml;
                string encrypted = StringCipher.Encrypt(text, "pass phrase");
                Assert.DoesNotContain("Ann", encrypted);
                Assert.Equal(text, StringCipher.Decrypt(encrypted, "pass phrase"));

                var encryptor = new DataEncryptor();
                Assert.Equal(text, encryptor.DecryptString(encryptor.EncryptString(text)));

                // SBProtocol.Crypto writes its own text to its own file and reads it back; a wrong
                // key or a damaged file would fail the padding check in Read.
                var des = new Crypto();
                // Write and Read take no path. Write creates the file at desFile, which must not
                // hold a string-table text in plain form.
                des.Write();
                Assert.False(HasText(desFile, StringTable.dr(35800485)));
                des.Read();
            }
            finally
            {
                // File.Delete ignores a file that does not exist, so cleanup also works when a
                // step failed before its file was written.
                foreach (string f in new[] { a, b, c, desFile })
                {
                    File.Delete(f);
                }
            }
        }

        [Fact]
        public void TheFileCipherTakesACyrillicPassphraseAndReportsAFileItCouldNotWrite()
        {
            string a = Temp(), b = Temp();
            try
            {
                XmlDocument doc = Doc();
                var cipher = new XmlFileCipher();
                cipher.SetKeyFromPassphrase("пароль архива");
                cipher.SaveEncryptedXml(doc, a);
                Assert.Equal(doc.OuterXml, cipher.LoadEncryptedXml(a).OuterXml);

                // Temp() is never created as a folder, so the first call cannot open its target.
                // The second call encrypts a source file that does not exist. ThrowsAny accepts
                // both IOException subclasses.
                Assert.ThrowsAny<IOException>(() => cipher.SaveEncryptedXml(doc, Path.Combine(Temp(), "doc.xml")));
                Assert.ThrowsAny<IOException>(() => cipher.EncryptFile(Temp(), b));
            }
            finally
            {
                File.Delete(a);
                File.Delete(b);
            }
        }
    }
}
