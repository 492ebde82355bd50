/*
 * Saves an XmlDocument as a DES-encrypted file and loads it back. Both directions use the
 * cryptoKey bytes as key and IV, so GetFromFile reads only files that Write produced.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace SP3Lib.Crypto
{
    public class CryptoStreamX
    {
        /// <summary>
        /// DES needs eight key bytes and eight IV bytes; changing this value leaves earlier files
        /// undecryptable.
        /// </summary>
        static string cryptoKey = "5a4g3efq";
        public static void Write(XmlDocument doc, string FileName)
        {
            MemoryStream MyMemoryStream = new MemoryStream();
            doc.Save(MyMemoryStream);
            // Without rewinding, the copy loop reads nothing and the file holds only padding.
            MyMemoryStream.Position = 0;
            // FileMode.Create replaces any existing file.
            FileStream MyFileStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            DESCryptoServiceProvider cryptProvider = new DESCryptoServiceProvider();
            cryptProvider.Key = Encoding.ASCII.GetBytes(cryptoKey);
            cryptProvider.IV = Encoding.ASCII.GetBytes(cryptoKey);
            CryptoStream CrStream = new CryptoStream(MyFileStream, cryptProvider.CreateEncryptor(), CryptoStreamMode.Write);

            byte[] buffer = new byte[1000];
            int BytesRead = 0;
            while (true)
            {
                BytesRead = MyMemoryStream.Read(buffer, 0, 1000);
                if (BytesRead < 1) break;
                CrStream.Write(buffer, 0, BytesRead);
            }
            // Closing the CryptoStream writes the final padded block, so it must close before the
            // file.
            CrStream.Close();
            MyFileStream.Close();
        }

        public static XmlDocument GetFromFile(string FileName)
        {

            FileStream MyFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            DESCryptoServiceProvider cryptProvider = new DESCryptoServiceProvider();
            cryptProvider.Key = Encoding.ASCII.GetBytes(cryptoKey);
            cryptProvider.IV = Encoding.ASCII.GetBytes(cryptoKey);
            CryptoStream CrStream = new CryptoStream(MyFileStream, cryptProvider.CreateDecryptor(), CryptoStreamMode.Read);
            StreamReader sr = new StreamReader(CrStream);

            string StrVal;
            try
            {
                // A wrong key or damaged file throws here; finally still closes the file.
                StrVal = sr.ReadToEnd();
                sr.Close();
            }
            finally
            {
                MyFileStream.Close();
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml fetches no external DTDs or entities.
            doc.XmlResolver = null;
            doc.LoadXml(StrVal);
            return doc;

        }



    }
}
