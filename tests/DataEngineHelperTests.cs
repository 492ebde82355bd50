/*
 * Exercises standalone DataEngine helpers, each on its own temporary file or folder or purely in
 * memory. The helpers covered are a clearance simulator writing into a freshly created database
 * and the builder of image file names. The extra settings dialog's save and restore of a command
 * configuration is also tested. So are the text form of commands, the dummy totals of a simulation
 * request and the CSV loader of expected values. No test depends on state left by another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataEngine;
using SBProtocol;
using Xunit;
using BarcodeContainer = DataEngine.BarcodeContainer;

namespace AbacusApp.Tests
{
    /// <summary>
    /// DataEngine's helpers: the clearance simulator, the extra settings dialog's save and restore,
    /// the command texts, the dummy totals and the first expected-values loader.
    /// </summary>
    [Collection("StartupFolder")]
    public class DataEngineHelperTests
    {
        [Fact]
        public void TheSimulatorFillsTheDatabaseWithEvenlySpacedClearances()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var log = new TestLog();
            var db = new DbManager(log) { DbName = Path.Combine(dir, "sim.db3") };
            try
            {
                db.TestIfSettingsExists();
                // Table creation runs behind the wait dialog. It also fills the machine table that
                // the simulator and the assert on machine numbers read.
                WaitCtl.Controls.Waiter.Wait(() => db.DropAndCreateTablesSync(), "tables", 100);
                var start = new DateTime(2026, 6, 1, 8, 0, 0);
                // The simulator needs an owner window, so a real form is shown for the call and
                // disposed after it.
                using (var owner = new Form())
                {
                    owner.Show();
                    // A 20-hour span and a count of 2 give clearances at start and at start plus
                    // 10 hours. The span is divided by the count, so the last clearance falls
                    // before the end.
                    new CLSimulatorGUI(log, owner, db).CreateClearances(start, start.AddHours(20), 2);
                }

                List<Clearance> clearances = db.GetAllClearances().OrderBy(c => c.SerialNumber).ToList();
                Assert.Equal(new[] { start, start.AddHours(10) }, clearances.Select(c => c.Date));
                Assert.Equal(new[] { 1, 2 }, clearances.Select(c => c.SerialNumber));
                Clearance filled = db.GetFilledClearance(clearances[1].Id);
                // A filled clearance holds one container per machine in the database. Both sides
                // are compared as sorted number lists, so their order does not matter.
                Assert.Equal(db.GetMachines().Select(m => m.MachineNumber).OrderBy(n => n), filled.MachineConts.Select(m => m.PockerMachineNumber).OrderBy(n => n));
                Assert.All(filled.MachineConts, m =>
                {
                    Assert.Equal(100, m.Barcodes.Count);
                    Assert.Equal(30000, m.Sum);
                });
                // The log is checked as well, because the asserts could pass while an Error line
                // was still logged.
                Assert.DoesNotContain(log.Messages, m => m.StartsWith("Error"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AnImageNameIsReadyToWriteInItsMachinesNewFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "img-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The expected path is root, the image folder, the clearance name, the machine
                // number, then the barcode with an upper-case JPG extension.
                string name = DBEngine.Util.GenerateImageFileName(root, "Clearance 1", 12, "A1", false);

                Assert.Equal(Path.Combine(root, DataEngine.Constants.ImageDir, "Clearance 1", "12", "A1.JPG"), name);
                // WriteAllBytes does not create folders, so this write succeeds only if the call
                // already made the folders along the path.
                File.WriteAllBytes(name, new byte[] { 1 });
            }
            finally
            {
                // Deleting root recursively also removes the folders that GenerateImageFileName
                // created.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheExtraSettingsDialogSavesAndRestoresACommandConfiguration()
        {
            string file = Path.GetTempFileName();
            try
            {
                var config = new ConfigContainer { Name = "Hopper", IsHex = true, Delay = 45 };
                config.Commands.Add(new CommandContainer { Description = "Reset", Command = new byte[] { 0x0A, 0xFF }, InstructionId = 7 });
                using (var form = new ExtraSettingsForm())
                {
                    // SaveObject and RestoreObject round-trip through the temporary file. IsType
                    // then requires the restored command to be exactly a CommandContainer.
                    form.SaveObject(config, file);
                    ConfigContainer restored = form.RestoreObject<ConfigContainer>(file);

                    Assert.Equal("Hopper", restored.Name);
                    Assert.True(restored.IsHex);
                    Assert.Equal(45, restored.Delay);
                    var command = Assert.IsType<CommandContainer>(restored.Commands.Single());
                    Assert.Equal("Reset", command.Description);
                    Assert.Equal(new byte[] { 0x0A, 0xFF }, command.Command);
                    Assert.Equal(7, command.InstructionId);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CommandsGoToTextAndBack()
        {
            // The text is a description, '%', then comma-separated hex bytes. Spaces around a byte
            // and empty trailing entries are dropped, so "0A" and " FF" give 10 and 255.
            ComboItem item = ComboItem.Parse("Reset%0A, FF,,");
            Assert.Equal("Reset", item.Descr);
            Assert.Equal(new byte[] { 10, 255 }, item.Command);
            // ToLine writes the normalised form back without spaces or empty entries. ToString
            // gives the display form asserted next.
            Assert.Equal("Reset%0A,FF", item.ToLine());
            Assert.Equal("Reset= [10,255", item.ToString());

            byte[] bytes = { 0, 7, 200 };
            // The bytes survive a round trip through both text forms, once with the flag false and
            // once true. The values 0, 7 and 200 cover a zero, a single digit and a value above
            // 127.
            Assert.Equal(bytes, CommandContainer.ConvertStringToBytes(false, CommandContainer.ConvertBytesToString(bytes, false)));
            Assert.Equal(bytes, CommandContainer.ConvertStringToBytes(true, CommandContainer.ConvertBytesToString(bytes, true)));
        }

        [Fact]
        public void TheSimulationRepeatsTheSampleNotesAndTickets()
        {
            // Each tuple is a sample and a repeat count, so the note sample is copied three times
            // and the ticket twice.
            ToTalContainer totals = Simul.CreateDummyTotalContainer(new SimulateRequest
            {
                Notes = Tuple.Create(new NoteContainer { Denomination = 50, Count = 10 }, 3),
                Tickets = Tuple.Create(new BarcodeContainer(), 2)
            });
            Assert.Equal(new[] { "50x10", "50x10", "50x10" }, totals.Notes.Select(n => n.Denomination + "x" + n.NotesCount));
            // The ticket text is a fixed value, whatever the blank sample holds.
            Assert.Equal(new[] { "IAMATICKET", "IAMATICKET" }, totals.BarCodes);
        }

        [Fact]
        public void TheFirstExpectedValuesLoaderReadsMachineAndCashColumns()
        {
            string csv = Path.GetTempFileName();
            // Four lines: a normal row, a non-numeric cash value, a line with no comma, and a row
            // with an extra third column.
            File.WriteAllText(csv, "101,12345\n102,abc\nheader only\n103,700,9\n");
            try
            {
                Dictionary<int, int> expected = ExpectedValsLoader.LoadExpected(csv, "no_such_layout");
                // Cash comes back divided by 100 with the remainder dropped: 12345 gives 123 and
                // 700 gives 7. Unreadable cash gives int.MaxValue, the comma-less line is skipped
                // and a third column is ignored. With a layout name that matches nothing, machine
                // is read from column one and cash from column two.
                Assert.Equal(new Dictionary<int, int> { { 101, 123 }, { 102, int.MaxValue }, { 103, 7 } }, expected);
            }
            finally
            {
                File.Delete(csv);
            }
        }
    }
}
