/*
 * Runs DbManager against a database file in a temporary folder that the constructor creates and
 * Dispose deletes. A test log must stay empty when nothing fails. The helpers replay the main
 * window's call sequences in order. FirstStart builds the schema and empty settings, and
 * SettingsWithTemplate adds a two-machine template. CreateAndLoad creates, saves, bookmarks and
 * reloads a clearance as the current one. AddBatch sets the current machine before adding barcodes
 * and notes. Each test then checks what the database returns after those steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataEngine;
using SBProtocol;
using WaitCtl.Controls;
using Xunit;
using BarcodeContainer = DataEngine.BarcodeContainer;

namespace AbacusApp.Tests
{
    /// <summary>
    /// DbManager on a database in a temporary folder, called in the order the main window calls it.
    /// The collection keeps the wait dialog away from the other tests' windows.
    /// </summary>
    [Collection("StartupFolder")]
    public class DbManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder and
        /// database file.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "dbm-" + Guid.NewGuid().ToString("N"));
        private readonly TestLog _log = new TestLog();
        private readonly DbManager _db;

        public DbManagerTests()
        {
            Directory.CreateDirectory(_dir);
            _db = new DbManager(_log) { DbName = Path.Combine(_dir, "clearances.db3") };
        }

        public void Dispose()
        {
            // The recursive delete removes the database and anything written beside it.
            Directory.Delete(_dir, true);
        }

        /// <summary>LoadStartup on a fresh database: schema, then the empty settings it saves.</summary>
        private TesterSettings FirstStart()
        {
            // The schema is built only when TestIfSettingsExists reports no settings, so later
            // calls reuse the existing tables.
            if (!_db.TestIfSettingsExists())
            {
                Waiter.Wait(new Action(() => _db.DropAndCreateTablesSync()), "tables", 100);
            }
            TesterSettings settings = _db.GetSettings();
            // A new schema has no settings row. Saving one with an empty template gives the later
            // steps a non-null ClearenceTemplate to add to.
            if (settings == null)
            {
                settings = new TesterSettings { ClearenceTemplate = new List<SettItem>() };
                _db.SetSettings(settings);
            }
            return settings;
        }

        private TesterSettings SettingsWithTemplate()
        {
            TesterSettings settings = FirstStart();
            settings.ClearenceTemplate.Add(new SettItem { MachineNo = 101, MachineName = "Reel" });
            settings.ClearenceTemplate.Add(new SettItem { MachineNo = 102, MachineName = "Pokie" });
            _db.SetSettings(settings);
            // The settings are read back after saving, so callers work with what the database
            // stored, not the local object.
            return _db.GetSettings();
        }

        /// <summary>The window's CreateClearance, then LoadBookmarkedClearance.</summary>
        private Clearance CreateAndLoad(TesterSettings settings, string operatorName)
        {
            int serialNumber = _db.GetTopSerialNumber() + 1;
            // One machine container is made per template item, carrying that item's name and
            // number.
            List<MachineContainer> machines = settings.ClearenceTemplate.Select(item => new MachineContainer { MachineName = item.MachineName, MachineNumber = item.MachineNo }).ToList();
            Clearance clearance = _db.CreateClearance(new DateTime(2026, 3, 14, 9, 26, 53), serialNumber, operatorName, machines);
            // The clearance is saved once as created, and again after it is bookmarked and
            // unlocked, so the stored row carries those changes.
            _db.SaveClearance(clearance, true);
            _db.CurrentClearance = clearance;
            _db.BookMarkClearance(clearance);
            _db.SetClearanceUnLocked(clearance);
            _db.SaveClearance(clearance, true);

            Clearance bookmarked = _db.GetBookMarkedClearance();
            // GetFilledClearance loads the bookmarked clearance with its machines, notes and
            // barcodes. That filled copy becomes CurrentClearance.
            _db.CurrentClearance = _db.GetFilledClearance(bookmarked.Id);
            return _db.CurrentClearance;
        }

        private void AddBatch(OnePokerMachineContainer machine, string[] barcodes, params NoteContainer[] notes)
        {
            // AddBarcodesBulk and AddNotesBulk take no machine argument and write to
            // CurrentPockerMachine, so it must be set first.
            _db.CurrentPockerMachine = machine;
            _db.AddBarcodesBulk(barcodes.Select(code => new BarcodeContainer { BarCode = code }).ToArray());
            _db.AddNotesBulk(notes);
        }

        private static string Notes(OnePokerMachineContainer machine)
        {
            // Formats notes as "denomination x count", sorted by denomination, so they can be
            // compared as one string.
            return string.Join(" ", machine.Notes.OrderBy(n => n.Denomination).Select(n => n.Denomination + "x" + n.Count));
        }

        [Fact]
        public void AFirstStartCreatesTheSchemaThatTheNextStartFinds()
        {
            // A new file has no settings table, so the first check is false. After the tables are
            // created it becomes true.
            Assert.False(_db.TestIfSettingsExists());
            Waiter.Wait(new Action(() => _db.DropAndCreateTablesSync()), "tables", 100);

            Assert.Null(_db.GetSettings());
            Assert.Empty(_db.GetAllClearances());
            Assert.Null(_db.GetBookMarkedClearance());
            // Creating the tables also fills in 13 machines.
            Assert.Equal(13, _db.GetMachines().Count);
            Assert.True(_db.TestIfSettingsExists());
            Assert.Empty(_log.Messages);
        }

        [Fact]
        public void ADeletionThatFailsIsLoggedAndClosesItsWaitDialog()
        {
            // No tables yet, so the deletion fails on the wait dialog's task.
            bool hung = false;
            // After 20 seconds the timer runs on the owner's thread, closes any WaitForm still
            // open and records that it had to. A dialog that closes itself leaves hung false.
            using (var owner = new Form())
            using (new System.Threading.Timer(_ => owner.BeginInvoke(new Action(() =>
            {
                hung = true;
                Application.OpenForms.OfType<WaitForm>().ToList().ForEach(f => f.Close());
            })), null, 20000, System.Threading.Timeout.Infinite))
            {
                owner.Show();
                // Deleting clearance Id 1 before any table exists makes the database call fail
                // inside the wait dialog's task.
                new DBManagerGUI(_log, owner, _db).DeleteClearances(new List<Clearance> { new Clearance { Id = 1 } });
            }

            Assert.False(hung);
            // The failure shows up in the log as an Error line that starts with the
            // exception-occurred text.
            Assert.Contains(_log.Messages, m => m.StartsWith(Abacus.Common.MessClass.Error + ": " + DataEngine.Constants.Exception_Occurred));
        }

        [Fact]
        public void SettingsAndTheirMachineTemplateAreReadBackAsLastSaved()
        {
            TesterSettings settings = SettingsWithTemplate();
            settings.Port = "ttyCounter";
            // Every kind of field changes: a string, an enum and a bool. The template also loses
            // machine 101 and gains 103 with an expected value.
            settings._Machine = Machine.ML2V;
            settings.UseBarcode = true;
            settings.ClearenceTemplate.RemoveAt(0);
            settings.ClearenceTemplate.Add(new SettItem { MachineNo = 103, MachineName = "Wheel", Expected = 250 });
            _db.SetSettings(settings);

            TesterSettings read = _db.GetSettings();
            Assert.Equal("ttyCounter", read.Port);
            Assert.Equal(Machine.ML2V, read._Machine);
            Assert.True(read.UseBarcode);
            // SettItem.ToString gives number, name and expected value. The items are sorted
            // because the stored order is not what is checked.
            Assert.Equal(new[] { "102 Pokie 0", "103 Wheel 250" }, read.ClearenceTemplate.Select(i => i.ToString()).OrderBy(s => s));
            Assert.Empty(_log.Messages);
        }

        [Fact]
        public void NotesAndBarcodesChangeOnlyTheCurrentMachine()
        {
            Clearance clearance = CreateAndLoad(SettingsWithTemplate(), "Ann");
            OnePokerMachineContainer machine = clearance.MachineConts[0];
            OnePokerMachineContainer other = clearance.MachineConts[1];
            // The other machine gets its own batch first, so the later checks can show it was left
            // untouched.
            AddBatch(other, new[] { "B900" }, new NoteContainer { Denomination = 100, Count = 1 });
            AddBatch(machine, new[] { "B100", "B200" }, new NoteContainer { Denomination = 50, Count = 2 }, new NoteContainer { Denomination = 20, Count = 3 });

            int total;
            // Across both machines the total is 50×2 + 20×3 + 100×1 = 260. The tickets are B100,
            // B200 and B900, three in all.
            ClearanceExt.BuildTotalBreakDown(_db.CurrentClearance, out total);
            Assert.Equal(260, total);
            Assert.Equal(3, ClearanceExt.GetTotalTickets(_db.CurrentClearance));

            // A note count edited in the machine's breakdown.
            _db.UpdateNotes(DBEngine.Util.PutNotesInDenominationBoxes(new List<NoteContainer> { new NoteContainer { Denomination = 50, Count = 5 } }).ToArray());
            // The barcode object is looked up on the in-memory machine by its code, then passed to
            // the delete.
            _db.DeleteBarcodesBulk(machine.Barcodes.First(b => b.BarCode == "B100"));
            Clearance read = _db.GetFilledClearance(clearance.Id);
            Assert.Equal("5x0 10x0 20x0 50x5 100x0", Notes(read.MachineConts[0]));
            Assert.Equal(new[] { "B200" }, read.MachineConts[0].Barcodes.Select(b => b.BarCode));

            // ClearNotes empties the current machine's notes as GetCurrentMachineNotes returns
            // them.
            _db.ClearNotes();
            Assert.Empty(_db.GetCurrentMachineNotes());
            // ClearNotesAndBarcodes(true) leaves the current machine a single zero box of 5s and
            // no barcodes. The other machine keeps 100x1 and B900.
            _db.ClearNotesAndBarcodes(true);
            read = _db.GetFilledClearance(clearance.Id);
            Assert.Equal("5x0", Notes(read.MachineConts[0]));
            Assert.Empty(read.MachineConts[0].Barcodes);
            Assert.Equal("100x1", Notes(read.MachineConts[1]));
            Assert.Equal(new[] { "B900" }, read.MachineConts[1].Barcodes.Select(b => b.BarCode));
            Assert.Empty(_log.Messages);
        }
    }
}
