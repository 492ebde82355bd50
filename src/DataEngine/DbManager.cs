/*
 * Keeps count sessions (clearances), the machine containers in each, their notes and ticket
 * barcodes, a single bookmarked and a single unlocked clearance, machine lists and device settings
 * in a SQLite file through OrmLite. Every method opens its own connection through GetDb, which
 * reuses one lazily built factory, so DbName and Password must be set before the first database
 * call. Note and barcode methods act on the row held in CurrentPockerMachine and most of them
 * reload its Notes or Barcodes lists from the database after writing. Settings and bookmark tables
 * are treated as single-row tables: writers delete all rows before saving one.
 */
using Abacus.Common;
using DataEngine.DBManager;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.OrmLite.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DataEngine
{
    public class DbManager
    {
        #region Password section
        /// <summary>
        /// Read once, when GetFactory builds the factory; a value set after that has no effect on
        /// open connections.
        /// </summary>
        private string _password = null;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;

            }
        }

        #endregion
        #region initialization section
        /// <summary>
        /// The log receives the message and stack trace of errors that the methods catch.
        /// </summary>
        public DbManager(ILog log)
        {
            _log = log;
        }




        /// <summary>
        /// Baked into the connection string when the factory is first built, so changing DbName
        /// later does not move an existing factory to another file.
        /// </summary>
        private string _DbName = @"test.db3";
        private OrmLiteConnectionFactory _dbFactory;
        private ILog _log;
        private TimeCalc _timeCalc = new TimeCalc();

        public string DbName { get => _DbName; set => _DbName = value; }

        /// <summary>
        /// Blocks the calling thread until the background rebuild ends.
        /// </summary>
        public string DropAndCreateTablesSync()
        {
            return DropAndCreateTables().Result;
        }
        public async Task<string> DropAndCreateTables()
        {
            await Task.Factory.StartNew(()=>ReCreateTables());
            return "Finished";
        }

        /// <summary>
        /// Rebuilds every clearance-related table empty inside one transaction, then seeds the
        /// machine list on a new connection after the commit.
        /// </summary>
        private void ReCreateTables()
        {
            using (var db = GetDb())
            {
                using (IDbTransaction dbTrans = db.OpenTransaction())
                {
                    // Tables that store ids of other rows (notes and barcodes hold
                    // OnePokerMachineContainerId, machine containers hold ClearanceId) are handled
                    // before the tables they point to.
                    RecreateTable<UnlockedClearance>(db);
                    RecreateTable<NoteContainer>(db);
                    RecreateTable<BarcodeContainer>(db);
                    RecreateTable<OnePokerMachineContainer>(db);
                    RecreateTable<Clearance>(db);
                    RecreateTable<CurrentClearance>(db);
                    RecreateTable<MachineContainer>(db);
                    dbTrans.Commit();
                }
            }
            SetMachines(MachineContainer.CreateDummyMachines());
        }

        #endregion
        #region sttings manipulations
        /// <summary>
        /// Only one clearance is unlocked at a time: the previous unlock row is removed before the
        /// new one is saved.
        /// </summary>
        public void SetClearanceUnLocked(Clearance cl)
        {
            using (var db = GetDb())
            {
                db.DeleteAll<UnlockedClearance>();
                UnlockedClearance unlockedClearance = new UnlockedClearance() { ClearanceId = cl.Id };
              db.Save<UnlockedClearance>(unlockedClearance);
            }
        }
        public bool IsClearanceLocked()
        {
            // Uses the CurrentClearance property, so a null CurrentClearance counts as locked.
            return IsClearanceLocked(CurrentClearance);
        }
        public int? GetUnlockedClearanceId()
        {
            using (var db = GetDb())
            {
               // Takes the first unlock row; null means no clearance is unlocked.
               var unlocked = db.Select<UnlockedClearance>().FirstNonDefault();
                return unlocked == null ? null : (int?)unlocked.ClearanceId;
            }
        }
        /// <summary>
        /// A clearance is locked unless an unlock row carries its id; null is treated as locked.
        /// </summary>
        public bool IsClearanceLocked(Clearance cl)
        {
            if (cl == null)
                return true;
            using (var db = GetDb())
            {
               return db.Select<UnlockedClearance>(x => x.ClearanceId == cl.Id).FirstNonDefault() == null;
            }
        }

        /// <summary>
        /// Deletes only the rows that are in the cached Barcodes and Notes lists, then reloads both
        /// lists so the in-memory machine matches the database.
        /// </summary>
        public void ClearNotesAndBarcodes(bool WithDummyNote=false)
        {
            if(CurrentPockerMachine==null)
                throw new Exception("Pocker Machine metadata is not initialized");
            using (var db = GetDb())
            {
              if(CurrentPockerMachine.Barcodes!=null)
                    Splitter<BarcodeContainer>.Split(CurrentPockerMachine.Barcodes, (i) => db.DeleteAll<BarcodeContainer>(i));
              if(CurrentPockerMachine.Notes!=null)
                    Splitter<NoteContainer>.Split(CurrentPockerMachine.Notes, (i) => db.DeleteAll<NoteContainer>(i));
              // The placeholder is a zero-count note of denomination 5, added through AddNotesBulk
              // so it gets the current machine id.
              if(WithDummyNote)
                    AddNotesBulk(new NoteContainer() { Denomination = 5, Count = 0 });
                CurrentPockerMachine.Barcodes = db.Select<BarcodeContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();
                CurrentPockerMachine.Notes= db.Select<NoteContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();

            }
        }
        public void DeleteBarcodesBulk(params BarcodeContainer[] barcodes)
        {
            if(CurrentPockerMachine==null)
                throw new Exception("Pocker Machine metadata is not initialized");
            using (var db = GetDb())
            {
               db.DeleteAll(barcodes);
            
                CurrentPockerMachine.Barcodes = db.Select<BarcodeContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();
              
            }
        }
        /// <summary>
        /// Stamps each passed barcode with the current machine id before insert, which changes the
        /// caller's objects, then refreshes the cached list.
        /// </summary>
        public void AddBarcodesBulk(params BarcodeContainer[] barcodes)
        {
            if (CurrentPockerMachine == null)
                throw new Exception("Pocker Machine metadata is not initialized");
            using (var db = GetDb())
            {
                barcodes.ToList().ForEach(a => a.OnePokerMachineContainerId = CurrentPockerMachine.Id);
                db.InsertAll(barcodes);

               
                CurrentPockerMachine.Barcodes = db.Select<BarcodeContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();

            }
        }
        public List<BarcodeContainer> GetBarcodes()
        {
            using (var db = GetDb())
            {
               // Needs CurrentPockerMachine to be set; LoadSelect also fills the barcodes'
               // references.
               return db.LoadSelect<BarcodeContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();
                
            }
        }
        public void AddNotesBulk(params NoteContainer[] notes)
        {
            if (CurrentPockerMachine == null)
                throw new Exception("Pocker Machine metadata is not initialized");
            using (var db = GetDb())
            {
                notes.ToList().ForEach(a => a.OnePokerMachineContainerId = CurrentPockerMachine.Id);
                db.InsertAll(notes);


                CurrentPockerMachine.Notes = db.Select<NoteContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();

            }
        }
        public Clearance GetBookMarkedClearance()
        {
            using (var db = GetDb())
            {
                try
                {
                    // The bookmark row only stores a clearance id; the clearance itself is loaded
                    // with its references.
                    var curr = db.LoadSelect<CurrentClearance>().FirstNonDefault();
                    if (curr == null)
                        return null;
                    return db.LoadSingleById<Clearance>(curr.ClearanceId);

                }
                catch (Exception ex)
                {
                    // A failure is logged and falls through to null, so callers cannot tell an
                    // error from having no bookmark.
                    _log.AddMessage(MessClass.Error, ("Error in:"+ ex.Message + "Stack trace: " + ex.StackTrace));

                }
            }
            return null;
        }

        /// <summary>
        /// A null argument leaves the existing bookmark untouched; otherwise the single bookmark
        /// row is replaced.
        /// </summary>
        public void BookMarkClearance(Clearance cl)
        {
            if (cl == null)
                return;
            using (var db = GetDb())
            {
                db.DeleteAll<CurrentClearance>();
                if (cl != null)
                {
                    var dCl = new CurrentClearance() { ClearanceId = cl.Id };
                    db.Save<CurrentClearance>(dCl, false);
                }
            }
        }

        #endregion

        #region Machines API

        public void DeletePokerMachineConts(params OnePokerMachineContainer[] cl)
        {
            List<OnePokerMachineContainer> cls = cl.ToList();
            using (var db = GetDb())
            {

                // If the selected machine is among the deleted rows it is deselected, so later
                // note and barcode calls throw rather than write to a removed id.
                db.DeleteAll<OnePokerMachineContainer>(cls);
                if (CurrentPockerMachine != null)
                    if (cls.Where(x => x.Id == CurrentPockerMachine.Id).Any())
                        CurrentPockerMachine = null;
            }
        }

        #endregion

        #region db API
        /// <summary>
        /// Opens a new connection on every call; the caller owns it and must dispose it. On failure
        /// the error is logged and null is returned.
        /// </summary>
        public IDbConnection GetDb()
        {
            try
            {
            var res = GetFactory().OpenDbConnection();
            EnforceForeignKeys(res);
            return res;
            }
            catch(Exception ex)
            {
                _log.AddMessage(MessClass.Error, ( "Error in:" + ex.Message + "Stack trace: " + ex.StackTrace));
            }
            return null;
        }
        /// <summary>
        /// makes sure that db is in foreign key mode and so cascade update works
        /// </summary>
        /// <param name="conn"></param>
        public void EnforceForeignKeys(IDbConnection conn)
        {
            conn.ExecuteSql("PRAGMA foreign_keys=ON");
        }

        /// <summary>
        /// Built once and cached; the password goes into a static on the dialect provider base, so
        /// it applies to every SQLite factory in the process.
        /// </summary>
        public OrmLiteConnectionFactory GetFactory()
        {
            if (_dbFactory == null)
            {
                var dialectProvider = new SqliteOrmLiteDialectProvider();
                if(!String.IsNullOrEmpty(Password))
                    SqliteOrmLiteDialectProviderBase.Password = Password;
               
                _dbFactory = new OrmLiteConnectionFactory(GetDbConnString(), dialectProvider);
            }

            return _dbFactory;
        }

        #endregion
        #region Clerance management

        /// <summary>
        /// Loads the clearance row, then attaches its machine containers, each loaded with
        /// references.
        /// </summary>
        public Clearance GetFilledClearance(int id)
        {
            Clearance clear;
            using (var db = GetDb())
            {
                clear = db.Single<Clearance>(x => x.Id == id);
                clear.MachineConts = db.LoadSelect<OnePokerMachineContainer>(x => x.ClearanceId == id).ToList();
            }
            return clear;
        }
    


    public List<Clearance> GetAllClearances()
    {
        // Returns null, not an empty list, when the query fails.
        try
        {
            using (var db = GetDb())
            {
                return db.Select<Clearance>();

            }
        }
        catch (Exception ex)
        {
            _log.AddMessage(MessClass.Error, ("Error in:" + ex.Message + "Stack trace: " + ex.StackTrace));

        }
        return null;
    }

    /// <summary>
    /// Passes every clearance read by GetAllClearances to the array overload.
    /// </summary>
    public void DeleteClearances()
    {
        var cls = this.GetAllClearances();
        DeleteClearances(cls.ToArray());
    }

    /// <summary>
    /// Deletes all given clearances in one transaction, so either all go or none.
    /// </summary>
    public void DeleteClearances(params Clearance[] clr)
    {
        using (var db = GetDb())
        {
            using (var dbTrans = db.OpenTransaction())
            {
                db.DeleteAll(clr);
                dbTrans.Commit();
            }
        }
    }

    public void DeleteAllClearances()
    {
        using (var db = GetDb())
        {

            db.DeleteAll<Clearance>();

        }

    }
    /// <summary>
    /// GetTopSerialNumber returns -1 when there are no clearances, giving 1 as the first serial; a
    /// top serial of 7 gives 8.
    /// </summary>
    public int GetNextSerialNumber()
    {
        int top = GetTopSerialNumber();
        if (top == -1)
            return 1;
        return top + 1;
    }

    /// <summary>
    /// Sorts in memory by serial number and takes the last one, so the highest serial wins; OrderBy
    /// is stable, so among equal serials the one read last is returned.
    /// </summary>
    public Clearance GetTopClearance()
    {
        using (GetDb())
        {
            var clears = GetAllClearances();
            return clears.OrderBy(a => a.SerialNumber).LastOrDefault();
        }
    }

    public int GetTopSerialNumber()
    {
        using (GetDb())
        {
            var clears = GetAllClearances();
            Clearance lastClearance = clears.OrderBy(a => a.SerialNumber).LastOrDefault();
            if (lastClearance != null)
                return lastClearance.SerialNumber;
        }
        return -1;
    }

    /// <summary>
    /// withRefs also saves the referenced child rows of the clearance.
    /// </summary>
    public void SaveClearance(Clearance cl, bool withRefs)
    {
        using (var db = GetDb())
        {
            db.Save<Clearance>(cl, withRefs);
        }
    }
    /// <summary>
    /// Builds the clearance in memory only; nothing is saved until SaveClearance is called.
    /// </summary>
    public Clearance CreateClearance(DateTime dt, int serialNum, string operName, List<MachineContainer> machines = null)
    {
        Clearance clear = new Clearance() { Date = dt, OperatorName = operName, SerialNumber = serialNum };

        // Each machine becomes an unsaved container carrying its number and name; with no machines
        // the list is empty, never null, so callers can add to it.
        if (machines != null)
            clear.MachineConts = machines.Select(m => new OnePokerMachineContainer()
            {
                PockerMachineNumber = m.MachineNumber,
                PokerMachineName = m.MachineName
            }).ToList();
        else
            clear.MachineConts = new List<OnePokerMachineContainer>();
        return clear;
    }
        #endregion

        #region notes and barcodes management
        public List<NoteContainer> GetCurrentMachineNotes()
        {
            List<NoteContainer> notes = null;
            using (var db = GetDb())
            {
                // Needs CurrentPockerMachine to be set; it reads the database, not the cached
                // Notes list.
                notes = (db.Select<NoteContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id)).ToList();
            }
            return notes;
        }




        /// <summary>
        /// Deletes every note row of the current machine by id, unlike ClearNotesAndBarcodes which
        /// deletes only cached rows, then refreshes the cache, which ends empty.
        /// </summary>
        public void ClearNotes()
        {
            using (var db = GetDb())
            {

                db.Delete<NoteContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id);
                CurrentPockerMachine.Notes= db.Select<NoteContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();
            }
        }

        /// <summary>
        /// Replaces the machine's notes: all old rows go, then the given ones are inserted and the
        /// cache is refreshed.
        /// </summary>
        public void UpdateNotes(params NoteContainer[] ncs)
        {
            ClearNotes();
            AddNotesBulk(ncs);
        }

        /// <summary>
        /// Merges by denomination: with 20 x 3 stored, adding 20 x 2 updates that row to 5, while a
        /// new denomination becomes its own row. The cached Notes list is not refreshed here.
        /// </summary>
        public void AddNote(NoteContainer nc)
        {
            using (var db = GetDb())
            {
                // Sets the machine id on the caller's object before any row is saved.
                nc.OnePokerMachineContainerId =CurrentPockerMachine.Id;

                var notes = db.Select<NoteContainer>(x => x.OnePokerMachineContainerId == this.CurrentPockerMachine.Id).ToList();
                if (notes.Count == 0)
                {

                    db.Save<NoteContainer>(nc, false);
                    return;
                }
                var equal = notes.Where(a => a.Denomination == nc.Denomination).FirstNonDefault();
                if (equal == null)
                {
                    db.Save<NoteContainer>(nc, false);
                    return;
                }
                equal.Count += nc.Count;
                db.Save<NoteContainer>(equal, false);
            }
        }

        /// <summary>
        /// Saves the ticket under the current machine; unlike AddBarcodesBulk, the cached Barcodes
        /// list is left as it was.
        /// </summary>
        public void AddTicket(BarcodeContainer bc)
        {
            using (var db = GetDb())
            {
             
                bc.OnePokerMachineContainerId = CurrentPockerMachine.Id;
                db.Save(bc);
            }
        }
     
        public void RemoveTicket(BarcodeContainer bc)
        {
            using (var db = GetDb())
            {
              
                // Deletes by the object's primary key; the cached Barcodes list is not updated.
                db.Delete(bc);
            }
        }
        /// <summary>
        /// Removes every ticket of the current machine in the database only.
        /// </summary>
        public void ClearTickets()
        {
            using (var db = GetDb())
            {
                db.Delete<BarcodeContainer>(x => x.OnePokerMachineContainerId == CurrentPockerMachine.Id);
            }
        }

        public bool CheckIfClearanceExists()
        {
            try
            {
                // True only if the Clearance table exists; any error is logged and reported as
                // false.
                using (var db = GetFactory().OpenDbConnection())
                {
                    return db.TableExists<Clearance>();
                }
            }
            catch (Exception ex)
            {
                _log.AddMessage(MessClass.Error, ("Error in:" + ex.Message + "Stack trace: " + ex.StackTrace));
            }
            return false;
        }
        #endregion


        /// <summary>
        /// The machine that note and ticket methods read and write; it must be set before calling
        /// them, and it is cleared when that machine is deleted.
        /// </summary>
        public OnePokerMachineContainer CurrentPockerMachine { get;  set; } = null;

        /// <summary>
        /// Used by the parameterless IsClearanceLocked.
        /// </summary>
        public Clearance CurrentClearance { get; set; } = null;


        public List<MachineContainer> GetMachines()
        {
            List<MachineContainer> machineContainers;
            using (var db = GetDb())
            {
            machineContainers = db.LoadSelect<MachineContainer>();
            }
            return machineContainers;

        }
        /// <summary>
        /// Replaces the whole machine list: old rows are deleted before the new ones are inserted.
        /// </summary>
        public void SetMachines(List<MachineContainer> machines)
        {
            using (var db = GetDb())
            {
                db.DeleteAll<MachineContainer>();
                db.InsertAll(machines);
            }

        }
        /// <summary>
        /// Ensures the machine-container table and its MachineName column, then the settings
        /// tables, and returns whether TesterSettings existed before this call, so the first run
        /// returns false.
        /// </summary>
        public bool TestIfSettingsExists()
        {
            using (var db = GetDb())
            {
                db.CreateTableIfNotExists<OnePokerMachineContainer>();
            }

            // Brings older databases up to date by adding the column when it is missing.
            Migration("OnePokerMachineContainer", "MachineName", typeof(int));
            bool tableExists = false;

            using (var db = GetDb())
            {
                // Checked before CreateTableIfNotExists, so the result reflects the state before
                // this call.
                tableExists = db.TableExists<TesterSettings>();
                db.CreateTableIfNotExists<TesterSettings>();
                db.CreateTableIfNotExists<SettItem>();

                db.CreateTableIfNotExists<GRGSettings>();

            }
            return tableExists;
        }

        public string GetDbConnString()
        {
            return  string.Format(@"Data Source={0};Version=3;", DbName);
        }
        /// <summary>
        /// Adds a nullable column only when the table lacks it, so calling it again does nothing.
        /// </summary>
        public void Migration(string TableName, string Field, Type t)
        {
            using (var db = GetDb())
            {
                if (!db.GetColumnNames(TableName).Contains(Field))
                {
                      string type=null;
                    TypeCode tc=Type.GetTypeCode(t);
                    // Int16 and Int32 both map to the SQLite INT column type.
                    if (tc == TypeCode.Int16 || tc == TypeCode.Int32)
                         type= "INT"; //int
                    string query = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2} NULL;", QuoteIdentifier(TableName), QuoteIdentifier(Field), type);
                    db.ExecuteNonQuery(query);
                }
            }
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any quote inside: a"b becomes "a""b", and null
        /// becomes "".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
     
        public GRGSettings GetGRGSettings()
        {
            try
            {
                using (var db = GetDb())
                {
                    // Settings are single-row; only the first row is returned, with its
                    // references.
                    return db.LoadSelect<GRGSettings>().FirstNonDefault();
                }
            }
            catch (Exception ex)
            {

                _log.AddMessage(MessClass.Error, "Error in:" + ex.Message + "Stack trace: " + ex.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// Recreating the table drops any stored settings before the new ones are saved with their
        /// references.
        /// </summary>
        public void SetGRGSettings(GRGSettings sett)
        {
            try
            {
                using (var db = GetDb())
                {
                    RecreateTable<GRGSettings>(db);

                    db.DeleteAll<GRGSettings>();
                    db.Save<GRGSettings>(sett, references: true);
                }

            }
            catch (Exception ex)
            {

                _log.AddMessage(MessClass.Error, "Error in:" + ex.Message + "Stack trace: " + ex.StackTrace);
            }
        }
        public TesterSettings GetSettings()
        {
            try
            {
                using (var db = GetDb())
                {
                    return db.LoadSelect<TesterSettings>().FirstNonDefault();
                }
            }
            catch (Exception ex)
            {

                _log.AddMessage(MessClass.Error, "Error in:" + ex.Message + "Stack trace: " + ex.StackTrace);
                return null;
            }
        }
        public void SetSettings(TesterSettings sett)
        {
            try
            {
                using (var db = GetDb())
                {
                    // The item table is rebuilt before the settings table, so old items do not
                    // remain after new settings are saved with their references.
                    RecreateTable<SettItem>(db);
                    RecreateTable<TesterSettings>(db);

                    db.DeleteAll<TesterSettings>();
                    db.Save<TesterSettings>(sett, references: true);
                }

            }
            catch (Exception ex)
            {

                _log.AddMessage(MessClass.Error, "Error in:" + ex.Message + "Stack trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Drops the table only if it exists, then creates it empty; any data in it is lost.
        /// </summary>
        private void RecreateTable<T>(IDbConnection db)
        {
            if (db.TableExists<T>())
                db.DropTable<T>();
            db.CreateTable<T>();
        }
    }
}
