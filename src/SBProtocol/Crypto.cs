/*
 * Write encrypts a fixed text from StringTable with DES into a file, and Read decrypts that file
 * with the same settings. Both take the file path, key and IV from StringTable, and use one entry
 * for both the key and the IV. Read therefore only succeeds on a file written with the same
 * entries.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace SBProtocol
{
    public class Crypto
    {
    	public void Write() {
    		DESCryptoServiceProvider des;
    		byte[] toEncrypt;
    		FileStream fsEncrypted = new FileStream(StringTable.dr(35800452), FileMode.OpenOrCreate, FileAccess.Write);
    		des = new DESCryptoServiceProvider();
    		// DES takes an 8-byte key and IV, so the ASCII encoding of the entry must be 8 bytes
    		// long or this assignment throws.
    		des.Key = Encoding.ASCII.GetBytes(StringTable.dr(35800470));
    		des.IV = Encoding.ASCII.GetBytes(StringTable.dr(35800470));
    		CryptoStream cs = new CryptoStream(fsEncrypted, des.CreateEncryptor(), CryptoStreamMode.Write);
    		byte[] StrData = Encoding.ASCII.GetBytes(StringTable.dr(35800485));
    		toEncrypt = StrData;
    		cs.Write(toEncrypt, 0, toEncrypt.Length);
    		// Closing the CryptoStream writes the final padded block first, and only after that is
    		// the file closed.
    		cs.Close();
    		fsEncrypted.Close();
    	}
    	
    	public void Read() {
    		DESCryptoServiceProvider des;
    		// FileMode.Open throws if Write has never created the file.
    		FileStream fsEncrypted = new FileStream(StringTable.dr(35800452), FileMode.Open, FileAccess.Read);
    		des = new DESCryptoServiceProvider();
    		des.Key = Encoding.ASCII.GetBytes(StringTable.dr(35800470));
    		des.IV = Encoding.ASCII.GetBytes(StringTable.dr(35800470));
    		CryptoStream cryptostreamDecr = new CryptoStream(fsEncrypted, des.CreateDecryptor(), CryptoStreamMode.Read);
    		StreamReader sr = new StreamReader(cryptostreamDecr);
    		try {
    			sr.ReadToEnd();
    			sr.Close();
    		} finally {
    			fsEncrypted.Close();
    		}
    	}
    }
}
