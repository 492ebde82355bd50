/*
 * Holds one day's clearance: a list of ClearenceContainer records plus the ID, operator and time
 * that identify it. Save serializes the whole object to JSON and stores it as an entry in the
 * local.dat zip archive, under the name EncryptID builds, then copies the archive to a reserved
 * copy. Restore reads the entry back from the archive or, failing that, from the reserved copy.
 * Other methods total denominations, tickets and expected amounts across the containers, and load
 * expected amounts per machine from a CSV file. SetILog must be called before Restore, Save or
 * CleanUpBarcodeFiles, because they log through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace SBProtocol
{
    public class OneDayClearenceHolder
    {
        public int ClearenceID;		// Clearence identifyer
        public string OperatorName; // That's whos clearence is it
        public DateTime ClrTime; // Date when clearence had been taken
        public bool IsReal = false; // whether clearence is real

        /// <summary>
        /// Set through SetDirty and cleared through ClearDirty. Here it only gates
        /// CleanUpBarcodeFiles, and Save does not reset it.
        /// </summary>
        private bool dirty = false;

        public List<ClearenceContainer> _ClrConts = new List<ClearenceContainer>();

        Abacus.Common.ILog ilog;

        public void SetILog(Abacus.Common.ILog ilg)
        {
            this.ilog = ilg;
        }

        /// <summary>
        /// Restore - tries to restore information from zip archive, if fails, tries a copy of it
        /// </summary>
        /// <returns></returns>
        public bool Restore()
        {
            // If the main archive cannot give back this clearance's entry, the reserved copy is
            // tried next.
            bool rv = RestoreInternal();
            if (!rv)
                rv = RestoreInternal(OneDayClearenceHolder.ReservedCopyFileName);

            return rv;
        }


        /// <summary>
        /// Makes Save calls on the same instance run one at a time, so the archive and its copy are
        /// not rewritten concurrently.
        /// </summary>
        private object syncObj = new object();

        /// <summary>
        /// RestoreInternal
        /// </summary>
        /// <returns></returns>
        public bool RestoreInternal()
        {
            return RestoreInternal(OneDayClearenceHolder.ZipFileName);
        }

        /// <summary>
        /// Restore from file
        /// </summary>
        /// <returns></returns>
        public bool RestoreInternal(string FileName)
        {
            try
            {
                string EnID = this.EncryptID();
                // The entry name comes from ClearenceID and ClrTime, so both must be set first. If
                // fastJSON cannot rebuild a OneDayClearenceHolder from the stored text, the cast
                // fails and the failure is logged.
                OneDayClearenceHolder od = (OneDayClearenceHolder)ObjectFromJsonBytes(Zipper.ExtractEntryContent(FileName, EnID));
                // Only the containers and the operator name are taken from the stored object. ID
                // and time stay as they are, since they chose the entry.
                this._ClrConts.Clear();
                this._ClrConts.AddRange(od._ClrConts);
                OperatorName = od.OperatorName;
                this.IsReal = true;
                foreach (ClearenceContainer ClrC in _ClrConts)
                {
                    // Parent is set again on every container after deserialization, and each
                    // barcode checks its image file against its container.
                    ClrC.Parent = this;
                    ClrC.BarCodes.ForEach(a => a.CheckImageFileExists(ClrC));
                }
                return true;

            }
            catch (Exception ex)
            {
                // Returning false lets Restore fall back to the reserved copy.
                ilog.AddMessage(Abacus.Common.MessClass.Error, "fail to restore data (" + ex.Message);
                return false;
            }
        }

        public void CleanUpBarcodeFiles()
        {
            // Pictures are deleted only when the dirty flag is set.
            if (_ClrConts != null && dirty)
            {
                foreach (ClearenceContainer cc in _ClrConts)
                {
                    if (cc == null)
                        continue;
                    this.ilog.AddMessage(Abacus.Common.MessClass.Debug, "Deleting pictures of " + cc.ToString());
                    cc.CleanUpBarcodeFiles();
                }
            }
        }

        /// <summary>
        /// Serializes the clearence's object into the archive and refreshes the reserved copy
        /// </summary>
        public void Save()
        {
            lock (syncObj)
            {
                try
                {
                    // The reserved copy lives in the Secondary folder, so the folder must exist
                    // before the File.Copy calls below.
                    Directory.CreateDirectory(Path.Combine(Application.StartupPath, @"Secondary"));

                    string entryName = this.EncryptID();
                    byte[] data = ObjectToJsonBytes(this);

                    // When no archive exists yet, the entry is written directly and the result is
                    // copied to the reserved copy, without the health checks below.
                    if (!File.Exists(ZipFileName))
                    {
                        if (!Zipper.GetEntries(ZipFileName).Contains(entryName))
                            Zipper.Add(ZipFileName, entryName, data);
                        else
                            Zipper.Update(ZipFileName, entryName, data);

                        File.Copy(ZipFileName, ReservedCopyFileName, true);

                        return;
                    }

                    string pathToExist = "";

                    // A readable main archive is written in place. Otherwise a readable reserved
                    // copy replaces it first, and if neither is readable the save is abandoned
                    // with a message.
                    if (IsArchiveOK(ZipFileName))
                        pathToExist = ZipFileName;
                    else
                    {
                        pathToExist = ReservedCopyFileName;
                        if (!IsArchiveOK(pathToExist))
                        {
                            MessageBox.Show("Archive is corrupted and cannot be restored", "Solvivia CDS", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        File.Copy(ReservedCopyFileName, ZipFileName, true);
                    }

                    // Add is used for a new clearance, and Update replaces the entry for the same
                    // ID and time.
                    if (!Zipper.GetEntries(ZipFileName).Contains(entryName))
                        Zipper.Add(ZipFileName, entryName, data);
                    else
                        Zipper.Update(ZipFileName, entryName, data);

                    // The reserved copy is refreshed only from an archive that still reads after
                    // the write, so a failed write never overwrites the last good copy.
                    if (IsArchiveOK(ZipFileName))
                    {
                        File.Copy(ZipFileName, ReservedCopyFileName, true);
                    }
                    else
                    {
                        this.ilog.AddMessage(Abacus.Common.MessClass.Error, "Fail to create archive");
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged, not thrown, so the caller is not told that the save
                    // failed.
                    this.ilog.AddMessage(Abacus.Common.MessClass.Error, "fail to cope data to clearences(" + ex.Message);
                }
            }
        }

        /// <summary>
        /// An archive counts as readable when its entry list can be read without an exception;
        /// entry contents are not checked.
        /// </summary>
        private bool IsArchiveOK(string Path2File)
        {
            try
            {
                Zipper.GetEntries(Path2File);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public static string ZipFileName
        {
            get
            {
                // All archive paths are relative to the application's startup folder.
                return Path.Combine(Application.StartupPath, "local.dat");
            }
        }


        // secondary file to temporarily store actual data
        public static string SecondaryTempFileName
        {
            get
            {
                return Path.Combine(Path.Combine(Application.StartupPath, "Secondary"), "real_copy.dat");
            }
        }

        // reserved copy of archive file - in case something happens with archive
        // later becomes a copy of the main archive
        public static string ReservedCopyFileName
        {
            get
            {
                return Path.Combine(Path.Combine(Application.StartupPath, "Secondary"), "real_copy2.dat");
            }
        }

        /// <summary>
        /// Clears Dirty flag
        /// </summary>
        public void ClearDirty()
        {
            dirty = false;
        }

        /// <summary>
        /// Sets dirty flag
        /// </summary>
        public void SetDirty()
        {
            dirty = true;
        }

        /// <summary>
        /// Fags that clearence's data had been changed since last serialization to local cash
        /// </summary>
        public bool Dirty
        {
            get { return dirty; }
        }

        #region COMPRESSION SAVE/LOAD

        /// <summary>
        /// Serializes object to byte array
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        static byte[] ObjectToJsonBytes(object obj)
        {
            string json = fastJSON.JSON.ToJSON(obj);
            return System.Text.Encoding.ASCII.GetBytes(json);
        }

        /// <summary>
        /// Deserializes from byte array
        /// </summary>
        /// <param name="ArrBytes"></param>
        /// <returns></returns>
        static object ObjectFromJsonBytes(byte[] ArrBytes)
        {
            return fastJSON.JSON.ToObject(System.Text.Encoding.ASCII.GetString(ArrBytes));
        }

        #endregion

        public void DeleteAssociatedFile()
        {
            string EnID = this.EncryptID();
            // Removes this clearance's entry from the main archive only. The reserved copy keeps
            // it until a later successful Save copies the archive over it.
            Zipper.RemoveEntries(ZipFileName, new string[] { EnID, EnID }); // just remove all clearence objects
        }

        /// <summary>
        /// Rebuilds only ClearenceID and ClrTime from an entry name made by EncryptID, without
        /// opening the archive; every other field stays at its default. For a name "X.Y", X is
        /// decrypted into the ID and Y is read with DateTime.FromBinary. A null name gives null,
        /// and non-numeric parts throw.
        /// </summary>
        public static OneDayClearenceHolder ReadOnly_ID_FromFileName(string EncID, Abacus.Common.ILog ilg)
        {
            if (EncID == null)
                return null;

            OneDayClearenceHolder readID = new OneDayClearenceHolder();
            readID.SetILog(ilg);

            string[] strTmp = Path.GetFileName(EncID).Split('.');
            uint intEncInt = uint.Parse(strTmp[0]);

            readID.ClearenceID = (int)OneDayClearenceHolder.DecryptInt(intEncInt);

            long lCreateTime = long.Parse(strTmp[1]);

            readID.ClrTime = DateTime.FromBinary(lCreateTime);

            return readID;
        }

        public string EncryptID()
        {
            uint iEncnum;
            iEncnum = OneDayClearenceHolder.EncryptInt((uint)this.ClearenceID);
            // ToBinary keeps both the ticks and the DateTime kind, so FromBinary rebuilds the
            // exact time. Its text contains no dot, so the name splits into exactly two parts.
            return iEncnum.ToString() + "." + this.ClrTime.ToBinary().ToString();
        }

        /// <summary>
        /// Computes x to the power y modulo p by recursive squaring: b is x^(y/2) mod p, which is
        /// squared and multiplied by x once more when y is odd. For y = 5, b = x^2 and the result
        /// is x·x^2·x^2 = x^5. Each product is reduced mod p before the next multiplication, and
        /// both factors are below p, so each product fits in ulong. Recursion depth is about 32.
        /// </summary>
        static ulong power(uint x, uint y, uint p)
        {
            if (y == 0) return 1;
            ulong b = power(x, y / 2, p);
            return ((y & 1) == 1) ?
                (((x % p) * b % p) * b % p) :
                ((b % p) * b % p);
        }

        static uint powerMod(uint x, uint y, uint p)
        {
            return (uint)power(x, y, p);
        }

        /// <summary>
        /// Adds a fixed offset to the ID and raises the result to a fixed power modulo a fixed
        /// product. The outcome is the first part of the entry name.
        /// </summary>
        public static uint EncryptInt(uint plain)
        {
            int p1 = 62989;
            uint p = unchecked((uint)p1 * 61967);
            plain += 5457;
            uint cipherT = powerMod(plain, 900548521, p);
            return cipherT;
        }

        /// <summary>
        /// ReadOnly_ID_FromFileName relies on this undoing EncryptInt: a different fixed power
        /// modulo the same product, followed by subtracting the same offset.
        /// </summary>
        public static uint DecryptInt(uint encrypted)
        {
            int p1 = 62989;
            uint p = unchecked((uint)p1 * 61967);
            return powerMod(encrypted, 3163940785, p) - 5457;
        }

        /// <summary>
        /// These readable names carry only the day, or the time to the second, and cannot be used
        /// to find the archive entry the way EncryptID can.
        /// </summary>
        public string GenerateID()
        {
            return this.ClearenceID.ToString() + "-" + this.ClrTime.ToString("dd-MM-yyyy");
        }

        public string DisplayedString
        {
            get
            {
                return this.ClearenceID.ToString() + " - " + this.ClrTime.ToString("dd-MM-yyyy");
            }
        }

        public string GeneratePureDateString()
        {
            return ClrTime.ToString("dd-MM-yyyy");
        }

        public string GenerateExportFileName()
        {
            return this.ClearenceID.ToString() + "-" + this.ClrTime.ToString("dd-MM-yyyy hh-mm-ss") + ".docx";
        }

        public string GenerateTicketsFileName()
        {
            return this.ClearenceID.ToString() + "-" + this.ClrTime.ToString("dd-MM-yyyy hh-mm-ss") + ".xml";
        }

        /// <summary>
        /// Merges the per-denomination counts of all containers into one list sorted by
        /// denomination, skipping rows whose Denomination is -1. TotalSum adds up the containers'
        /// Sum values and is not recomputed from the breakdown. For example, 3 and 2 notes of 100
        /// in two containers plus 4 of 50 give 50×4 followed by 100×5.
        /// </summary>
        public BreakDownCont[] BuildTotalBreakDown(out int TotalSum)
        {
            Dictionary<int, int> TotalDenBreakDown = new Dictionary<int, int>();
            int containersSum = 0;

            foreach (ClearenceContainer cc in this._ClrConts)
            {
                containersSum += cc.Sum;

                foreach (BreakDownCont dbc in cc._BreakdownContainers)
                {
                    if (dbc.Denomination == -1)
                        continue; // skip errors

                    if (!TotalDenBreakDown.ContainsKey(dbc.Denomination))
                        TotalDenBreakDown.Add(dbc.Denomination, dbc.Count);
                    else
                        TotalDenBreakDown[dbc.Denomination] += dbc.Count;
                }
            }

            List<int> lstDen = new List<int>(TotalDenBreakDown.Keys);
            lstDen.Sort();

            // build total breakdown containers
            List<BreakDownCont> brkd = new List<BreakDownCont>();
            foreach (int iDen in lstDen)
            {
                BreakDownCont bdCont = new BreakDownCont();
                bdCont.Denomination = iDen;
                bdCont.Count = TotalDenBreakDown[iDen];
                brkd.Add(bdCont);
            }

            TotalSum = containersSum;

            return brkd.ToArray();
        }

        public int GetTotalExpected()
        {
            int ExpectedTotal = 0;
            foreach (ClearenceContainer cc in _ClrConts)
            {
                // int.MinValue marks a machine with no expected amount; it adds nothing.
                ExpectedTotal += cc.Expected == int.MinValue ? 0 : cc.Expected;
            }

            return ExpectedTotal;
        }

        /// <summary>
        /// Reads a comma-separated file into a map from machine number to expected amount, then
        /// copies each amount to the container whose ID matches; containers without a row keep
        /// their Expected value. Columns are 1-based, with the machine number in column 1 and
        /// expected cash in column 2, and the cash is scaled by Multiplier.
        /// </summary>
        public void LoadExpected(string FileName, string formatFile)
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();

            string line;

            FormatFileReader ffr = new FormatFileReader();
            ffr.MachineNumberColumn = 1;
            ffr.ExpectedCashColumn = 2;
            ffr.Multiplier = 0.01;

            bool IsLocalFormat = ffr.ReadLocal(formatFile);

            StreamReader file = null;
            int Errors = 0;
            try
            {
                file = new StreamReader(FileName);

                line = file.ReadLine();
                int RowNumber = 0;
                int key = 0;
                long cashTmp = 0;
                bool ErrorDetected = false;

                while (line != null && !ErrorDetected)
                {
                    try
                    {
                        RowNumber++;

                        // When a format file was read, rows before FirstRow are skipped; for
                        // example, FirstRow 3 skips rows 1 and 2.
                        if (IsLocalFormat && RowNumber <= ffr.FirstRow - 1)
                        {
                            line = file.ReadLine();
                            continue;
                        }

                        int ExpectedColumn = ffr.ExpectedCashColumn - 1;
                        int MachineNoColumn = ffr.MachineNumberColumn - 1;

                        // RemoveEmptyEntries drops empty fields, so a blank cell shifts the later
                        // columns left.
                        string[] fields = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                        if (fields.Length < 2)
                        {
                            line = file.ReadLine();
                            continue;
                        }

                        // Rows whose second field reads "Machine Total" are subtotals and are
                        // skipped.
                        if (fields[1] == "Machine Total") // skip summarized rows
                        {
                            line = file.ReadLine();
                            continue;
                        }

                        if (ExpectedColumn >= fields.Length)
                        {
                            MessageBox.Show("Expected Column not found", "Solvivia CDS", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ErrorDetected = true;
                        }

                        if (MachineNoColumn >= fields.Length)
                        {
                            MessageBox.Show("Machine_No Column not found", "Solvivia CDS", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ErrorDetected = true;
                        }

                        // Once more than ten rows have thrown, the loop stops with a format error.
                        if (Errors > 10)
                        {
                            MessageBox.Show("File format error", "Solvivia CDS", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ErrorDetected = true;
                        }

                        // The key is reset before parsing, so a row whose machine number fails to
                        // parse is only counted in the catch below.
                        key = 0;
                        key = (int)long.Parse(fields[MachineNoColumn]); // may throw an exception
                        int expectedCash = 0;

                        bool IsParsed = long.TryParse(fields[ExpectedColumn], out cashTmp);

                        try
                        {
                            // With Multiplier 0.01, a value of 12345 becomes 123.45 and is
                            // truncated to 123.
                            expectedCash = (int)((double)cashTmp * ffr.Multiplier);
                        }
                        catch (Exception)
                        {
                            expectedCash = int.MaxValue;
                        }

                        // int.MaxValue marks an expected value that could not be read.
                        if (!IsParsed)
                            expectedCash = int.MaxValue;

                        // The first row for a machine number wins, and later duplicates are
                        // ignored.
                        if (!dict.ContainsKey(key))
                        {
                            dict.Add(key, expectedCash);
                        }

                        line = file.ReadLine();

                    }
                    catch (Exception)
                    {
                        Errors++;
                        if (key != 0 && !dict.ContainsKey(key))
                        {
                            dict.Add(key, int.MaxValue);
                        }

                        line = file.ReadLine();
                    }
                }

                foreach (ClearenceContainer cc in _ClrConts)
                {
                    if (dict.ContainsKey(cc.ID))
                    {
                        cc.Expected = dict[cc.ID];
                    }
                }
            }
            catch (Exception)
            {
                // A file that cannot be opened or read is counted as an error but not reported.
                Errors++;
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        /// <summary>
        /// Returns total tickets in clearence
        /// </summary>
        /// <returns></returns>
        public int GetTotalTickets()
        {
            int TotalTickets = 0;
            foreach (ClearenceContainer cc in _ClrConts)
            {
                // Each barcode counts as one ticket.
                TotalTickets += cc.BarCodes.Count;
            }

            return TotalTickets;
        }

        /// <summary>
        /// Get total clearence items
        /// </summary>
        public int Count
        {
            get { return this._ClrConts.Count; }
        }

        /// <summary>
        /// Get count of really recorded clearences
        /// </summary>
        public int RecordedCount
        {
            // Counts only the containers flagged Counted.
            get { return this._ClrConts.Sum(a => a.Counted ? 1 : 0); }
        }

        /// <summary>
        /// This clearence previous 2 days
        /// </summary>
        public bool Locked
        {
            get
            {
                // Locked when ClrTime is more than two days from now in either direction: 3 days
                // ago or 3 days ahead is locked, 1.5 days ago is not.
                if (Math.Abs((DateTime.Now - this.ClrTime).TotalDays) > 2)
                    return true;
                else
                    return false;
            }
        }

        #region Overrides

        public override string ToString()
        {
            return this.ClearenceID.ToString() + " - " + this.ClrTime.ToString("dd-MM-yyyy");
        }

        #endregion
    }
}
