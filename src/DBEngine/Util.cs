/*
 * Builds image file paths from clearance and machine data and checks whether an image is already
 * saved. It also merges note counts into fixed denomination boxes and totals them.
 * CheckImageFileExists builds its name through GenerateImageFileName, so both follow one folder
 * layout.
 */
namespace DBEngine
{
    using Abacus.Common;
    using DataEngine;
    using SBProtocol;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Windows.Forms;
    using WaitCtl.Controls;

    public class Util
    {
        /// <summary>
        /// Passes the clearance's DisplayedString on as the folder name, so both overloads build
        /// the same path.
        /// </summary>
        public static string GenerateImageFileName(string mappedDrive, Clearance c, int MachineNumber, string barCode, bool bmp = true)
        {
            return GenerateImageFileName(mappedDrive, c.DisplayedString(), MachineNumber, barCode, bmp);
        }

        public static string GenerateImageFileName(string mappedDrive, string DisplayedString, int MachineNumber, string barCode, bool bmp = true)
        {
            // The layout is root\ImageDir\DisplayedString\MachineNumber, and a null mappedDrive
            // falls back to the application's startup folder.
            string folderNameWithProperPath = Path.Combine(mappedDrive ?? Application.StartupPath, Constants.ImageDir, DisplayedString, MachineNumber.ToString());
            if (!Directory.Exists(folderNameWithProperPath))
            {
                Directory.CreateDirectory(folderNameWithProperPath);
            }
            string format = bmp ? ".BMP" : ".JPG";
            // For machine 12, barcode "A1" and bmp false, the result ends in "\12\A1.JPG".
            return Path.Combine(folderNameWithProperPath, barCode + format);
        }

        public static bool CheckImageFileExists(string mappedDrive, Clearance c, int MachineNumber, string barCode)
        {
            // Only the folder and base name of the generated path are used, so the image counts as
            // present whether it was saved as BMP or JPG.
            string NewFileName = GenerateImageFileName(mappedDrive, c, MachineNumber, barCode, true);
            string path = Path.GetDirectoryName(NewFileName);
            string filenameWithoutExtension = Path.GetFileNameWithoutExtension(NewFileName);
            bool exists = false;
            if (File.Exists(Path.Combine(path,filenameWithoutExtension + Constants.BMP_)))
            {
                exists = true;
            }
            if (!exists && File.Exists(Path.Combine(path,filenameWithoutExtension + Constants.JPG_)))
            {
                exists = true;
            }
            return exists;
        }

        public static List<NoteContainer> PutNotesInDenominationBoxes(List<NoteContainer> list)
        {
            List<int> buildDenominationsList = new AustraliaCurrencyContainer().GetBuildDenominationsList();
            List<NoteContainer> result = buildDenominationsList.Select<int, NoteContainer>(delegate (int a) {
                return new NoteContainer {
                    Denomination = a
                };
            }).ToList<NoteContainer>();
            // Each input entry adds its count to the box with the same denomination. Duplicates
            // add up, so {50,2} and {50,3} give box 50 a count of 5. Denominations with no box are
            // dropped.
            list.ForEach(delegate (NoteContainer a) {
                NoteContainer box = result.Where<NoteContainer>(delegate (NoteContainer b) {
                    return b.Denomination == a.Denomination;
                }).FirstOrDefault<NoteContainer>();
                if (box != null)
                {
                    box.Count += a.Count;
                }
            });
            return result;
        }

        public static int Total(List<NoteContainer> list)
        {
            // For example, 3 notes of 20 and 2 of 50 give 160, and an empty list gives 0.
            return list.Sum<NoteContainer>(a => a.Count * a.Denomination);
        }

        public static DateTime GetYesterdayDate()
        {
            DateTime now = DateTime.Now;
            now -= TimeSpan.FromDays(1.0);
            // Rebuilding the date from year, month and day gives midnight at the start of the
            // previous local day.
            return new DateTime(now.Year, now.Month, now.Day);
        }

        public static DateTime AddCurrHours(DateTime dt)
        {
            DateTime now = DateTime.Now;
            // Keeps dt's date and takes the current local time to the second, dropping
            // milliseconds.
            return new DateTime(dt.Year, dt.Month, dt.Day, now.Hour, now.Minute, now.Second);
        }
    }
}
