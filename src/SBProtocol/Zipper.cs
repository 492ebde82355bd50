/*
 * Keeps named byte arrays inside one archive file using DotNetZip. Each method opens the archive
 * from disk if the file exists, otherwise starts an empty one, does one operation and disposes it.
 * Add, Update and RemoveEntries save back to ZipName, while ExtractEntryContent and GetEntries
 * only read.
 */
using System.Linq;
using System.IO;
using Ionic.Zip;

namespace SBProtocol
{
    /// <summary>
    /// zip extractor: the file name will come out of it as an entry 
    /// and it can be accessed by the file name
    /// </summary>
    public class Zipper
    {

        public static void Add(string ZipName,string EntryName, byte[] data)
        {
            ZipFile ion;
            if (File.Exists(ZipName)) ion = ZipFile.Read(ZipName);
            else ion = new ZipFile(ZipName);
            using (ion)
            {
                // Entries are stored without compression, as in Update.
                ion.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                // DotNetZip throws if EntryName already exists; Update replaces existing content.
                ion.AddEntry(EntryName,data);
                ion.Save();
            }
        }


        public static byte[] ExtractEntryContent(string ZipName, string EntryName)
        {
            ZipFile ion;
            if (File.Exists(ZipName)) ion = ZipFile.Read(ZipName);
            else ion = new ZipFile(ZipName);
            using (ion)
            {
                // Matches names exactly and case-sensitively; First throws when nothing matches,
                // including when the archive file does not exist.
                ZipEntry ze = ion.Entries.First(a => a.FileName == EntryName);
                MemoryStream ms = new MemoryStream();
                ze.Extract(ms);
                return ms.ToArray();
            }
        }

        public static string[] GetEntries(string ZipName)
        {
            ZipFile ion;
            if (File.Exists(ZipName)) ion = ZipFile.Read(ZipName);
            else ion = new ZipFile(ZipName);

            var att = from a in ion.Entries select a.FileName;


            var entryNames = att.ToArray();
            // A missing file yields an empty array and nothing is written.
            ion.Dispose();
            return entryNames;
        }

        public static void RemoveEntries(string ZipName, params string[] EntriesNames)
        {
            ZipFile ion;
            if (File.Exists(ZipName)) ion = ZipFile.Read(ZipName);
            else ion = new ZipFile(ZipName);
            using (ion)
            {
                // Duplicate names are dropped and names not in the archive are filtered out before
                // removal.
                ion.RemoveEntries(EntriesNames.Distinct().Where(ion.ContainsEntry).ToList());
                ion.Save();
            }


        }

        public static void Update(string ZipName, string EntryName, byte[] data)
        {
            ZipFile ion;
            if (File.Exists(ZipName))
                ion = ZipFile.Read(ZipName);
            else
                ion = new ZipFile(ZipName);
            using (ion)
            {
                // Removing an existing entry first lets AddEntry succeed where Add would throw.
                if (ion.ContainsEntry(EntryName))
                    ion.RemoveEntry(EntryName);
                ion.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                ion.AddEntry(EntryName, data);
                ion.Save();
            }


        }
    }
}
