/*
 * Tests the data side of the protocol library and a few other behaviours. Expected cash and ticket
 * amounts are read from a CSV through a format file. A day's clearance is archived, listed and
 * restored through DataStorage. The registration form's first use starts the trial count, and the
 * currency lists its denominations. The StartupFolder collection keeps xUnit from running these
 * tests in parallel with the other tests that use the program's startup folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using SBProtocol;
using Xunit;

namespace AbacusApp.Tests
{
    [Collection("StartupFolder")]
    public class SBProtocolTests
    {
        [Fact]
        public void ExpectedValuesComeFromTheCsvInTheFormatFilesLayout()
        {
            string format = "test_layout";
            // The format file gives the cash column a factor of 0.01, so the CSV's 12345 comes
            // back as 123 and 500 as 5.
            StartupFiles.WriteFormatFile(format, 0.01);
            string csv = System.IO.Path.GetTempFileName();
            // Row 101's name is quoted and holds a comma, so its cash and tickets land in the
            // right columns only if quoting is honoured. The values abc (cash) and x (tickets) are
            // the cases that do not parse.
            File.WriteAllText(csv, "Machine,Name,Cash,Tickets\n101,\"Reel, Deluxe\",12345,7\n102,Pokies,abc,2\n103,Lucky,500,x\n");
            try
            {
                Dictionary<int, ExpectedValuesContainer> expected = ExpectedValsLoader2.LoadExpected(csv, format, true, true);

                Assert.Equal(new[] { 101, 102, 103 }, expected.Keys.OrderBy(k => k));
                Assert.Equal(123, expected[101].ExpectedCash);
                Assert.Equal(7, expected[101].ExpectedTickets);
                // A cash value that does not parse is stored as int.MaxValue. An unparseable
                // ticket count, in row 103, becomes 0 instead.
                Assert.Equal(int.MaxValue, expected[102].ExpectedCash);
                Assert.Equal(2, expected[102].ExpectedTickets);
                Assert.Equal(5, expected[103].ExpectedCash);
                Assert.Equal(0, expected[103].ExpectedTickets);
            }
            finally
            {
                File.Delete(csv);
                // Removes the file WriteFormatFile put in the startup folder, by the layout name
                // plus the .format_file extension.
                StartupFiles.Delete(format + ".format_file");
            }
        }

        [Fact]
        public void ADaysExpectedAmountsAreReadPastAHeaderRow()
        {
            string csv = System.IO.Path.GetTempFileName();
            // A header row followed by two machines, so the header has to be skipped for 12 to get
            // 500 (scaled to 5) and 13 to get the unparseable abc.
            File.WriteAllText(csv, "Machine,Cash\n12,500\n13,abc\n");
            try
            {
                using (var answerer = new DialogAnswerer())
                {
                    var day = new OneDayClearenceHolder();
                    day._ClrConts.Add(new ClearenceContainer { Parent = day, ID = 12 });
                    day._ClrConts.Add(new ClearenceContainer { Parent = day, ID = 13 });
                    // No format file has this layout name, yet the cash still comes out as 5 and
                    // no dialog is shown, as Seen stays empty.
                    day.LoadExpected(csv, "no_such_layout");
                    Assert.Equal(new[] { 5, int.MaxValue }, day._ClrConts.Select(c => c.Expected));
                    Assert.Empty(answerer.Seen);
                }
            }
            finally
            {
                File.Delete(csv);
            }
        }

        [Fact]
        public void ADaysClearanceIsArchivedListedAndRestored()
        {
            // Removes any archive from an earlier run first. A leftover clearance would be listed
            // too, and Single() below would throw.
            StartupFiles.Delete("local.dat", "Secondary");
            var log = new TestLog();
            try
            {
                var day = new OneDayClearenceHolder { ClearenceID = 7, OperatorName = "Ann", ClrTime = new DateTime(2026, 12, 17, 9, 30, 0) };
                day.SetILog(log);
                var machine = new ClearenceContainer { Parent = day };
                machine.Name = "M12";
                machine.ID = 12;
                // Three twenties and two fifties give 60 + 100, the Sum of 160 checked after the
                // restore.
                machine.AddCount(20, 3);
                machine.AddCount(50, 2);
                day._ClrConts.Add(machine);
                new DataStorage(log).Add(day);

                // A fresh DataStorage, so the clearance has to come back through Restore and not
                // from the instance that added it.
                var storage = new DataStorage(log);
                Assert.True(storage.Restore());
                // The listing is checked only for ID and time. The operator and the machine counts
                // are checked after the holder's own Restore.
                OneDayClearenceHolder listed = storage.GetAllClearances().Single();
                Assert.Equal(7, listed.ClearenceID);
                Assert.Equal(day.ClrTime, listed.ClrTime);

                Assert.True(listed.Restore());
                Assert.Equal("Ann", listed.OperatorName);
                ClearenceContainer restored = listed._ClrConts.Single();
                Assert.Equal("M12", restored.Name);
                Assert.Equal(3, restored.DemominationCountDict[20]);
                Assert.Equal(160, restored.Sum);
                // No expected amount was entered: the difference is the whole sum.
                Assert.Equal(160, restored.Difference);
                Assert.Equal(0, listed.GetTotalExpected());
                // By the end of the add and the restores, the reserve copy file exists.
                Assert.True(File.Exists(OneDayClearenceHolder.ReservedCopyFileName));
            }
            finally
            {
                StartupFiles.Delete("local.dat", "Secondary");
            }
        }

        [Fact]
        public void TheRegistrationFormsFirstUseStartsTheTrialCount()
        {
            Directory.CreateDirectory(StartupFiles.Path("auth"));
            // Deletes the Count value; false means no exception if it is already absent. With the
            // trial not yet started, GetUsesLeft reports -1.
            Registry.LocalMachine.CreateSubKey("SOFTWARE").DeleteValue("Count", false);
            Assert.Equal(-1, AbacusRegistrationForm.GetUsesLeft());
            using (var form = new AbacusRegistrationForm())
            {
                form.Show();
                // DoEvents lets the shown form's startup handling run before it is disposed. That
                // first use sets the uses left to 10.
                System.Windows.Forms.Application.DoEvents();
            }
            Assert.Equal(10, AbacusRegistrationForm.GetUsesLeft());
        }

        [Fact]
        public void TheCurrencyListsItsDenominations()
        {
            // The denominations come back in ascending order: 5, 10, 20, 50 and 100.
            Assert.Equal(new List<int> { 5, 10, 20, 50, 100 }, new AustraliaCurrencyContainer().GetBuildDenominationsList());
        }
    }
}
