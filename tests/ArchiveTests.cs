/*
 * Exercises DataStorage, the Zipper archive helpers and AutoSaver against the real archive file
 * and its reserve copy in the startup folder. Each test deletes both files before it starts and
 * again in a finally block, so no test sees another's archive. xUnit does not run tests of one
 * collection in parallel, and the shared "StartupFolder" collection keeps these tests from
 * overlapping with the window tests that use the same folder. Several tests also assert that the
 * TestLog collected no messages, as a check that the archive work raised nothing.
 */
using System;
using System.IO;
using System.Linq;
using SBProtocol;
using Xunit;

namespace AbacusApp.Tests
{
    /// <summary>
    /// The daily archive (local.dat and its reserve copy) kept through DataStorage, and AutoSaver
    /// saving a changed day.
    /// </summary>
    [Collection("StartupFolder")]
    public class ArchiveTests
    {
        /// <summary>
        /// Supplies AutoSaver with the day to save; the test sets Day before starting the saver and
        /// clears it to null in the finally block.
        /// </summary>
        private sealed class Holder : IGetOneDayHolder
        {
            /// <summary>
            /// Volatile so that a write from the test thread, including the null in the finally
            /// block, is seen by any thread that later calls GetCurrOneDayHolder.
            /// </summary>
            public volatile OneDayClearenceHolder Day;

            public OneDayClearenceHolder GetCurrOneDayHolder()
            {
                return Day;
            }
        }

        /// <summary>
        /// Builds a day whose operator name is "Op" followed by the id, and attaches the test log,
        /// whose Messages the tests expect to stay empty.
        /// </summary>
        private static OneDayClearenceHolder Day(TestLog log, int id, DateTime time)
        {
            var day = new OneDayClearenceHolder { ClearenceID = id, OperatorName = "Op" + id, ClrTime = time };
            day.SetILog(log);
            return day;
        }

        private static string[] Entries(string file)
        {
            return Zipper.GetEntries(file);
        }

        [Fact]
        public void DaysAreAddedFoundAndRemovedInTheArchiveWhileTheReserveCopyKeepsWhatWasSaved()
        {
            StartupFiles.Delete("local.dat", "Secondary");
            var log = new TestLog();
            try
            {
                var storage = new DataStorage(log);
                OneDayClearenceHolder first = Day(log, 1, new DateTime(2026, 3, 1, 8, 0, 0));
                OneDayClearenceHolder second = Day(log, 2, new DateTime(2026, 3, 2, 8, 0, 0));
                OneDayClearenceHolder third = Day(log, 3, new DateTime(2026, 3, 3, 8, 0, 0));
                storage.Add(first);
                storage.Add(second);
                storage.Add(third);

                // Assert.Same shows that the storage hands back the very object that was added,
                // not a copy read back from the archive.
                Assert.Same(second, storage.Get(second.GenerateID()));
                Assert.Null(storage.Get("9-01-01-2026"));
                // The third day has both the latest ClrTime and the highest id, so this case alone
                // cannot tell which of the two FindLast goes by.
                Assert.Same(third, storage.FindLast());
                string[] all = { first.EncryptID(), second.EncryptID(), third.EncryptID() };
                // Archive entries are named by EncryptID, and their order in the zip is not fixed,
                // so both sides are sorted before comparing.
                Assert.Equal(all.OrderBy(e => e), Entries(OneDayClearenceHolder.ZipFileName).OrderBy(e => e));
                Assert.Equal(all.OrderBy(e => e), Entries(OneDayClearenceHolder.ReservedCopyFileName).OrderBy(e => e));

                // After Remove, the removed day can no longer be found, and FindLast falls back to
                // the second day.
                storage.Remove(third);
                Assert.Null(storage.Get(third.GenerateID()));
                Assert.Same(second, storage.FindLast());
                // Deleting the first day's entries empties only the main archive of that day; the
                // reserve copy still lists all three saved entries.
                storage.DeleteAssociatedEntries(first.EncryptID());
                Assert.Equal(new[] { second.EncryptID() }, Entries(OneDayClearenceHolder.ZipFileName));
                Assert.Equal(3, Entries(OneDayClearenceHolder.ReservedCopyFileName).Length);
                Assert.Empty(log.Messages);
            }
            finally
            {
                StartupFiles.Delete("local.dat", "Secondary");
            }
        }

        [Fact]
        public void ADateFindsThatDaysClearancesWhateverTheirTimeAndTheHighestIdAmongThem()
        {
            var log = new TestLog();
            var storage = new DataStorage(log);
            StartupFiles.Delete("local.dat", "Secondary");
            try
            {
                storage.Add(Day(log, 4, new DateTime(2026, 5, 9, 7, 15, 0)));
                storage.Add(Day(log, 6, new DateTime(2026, 5, 9, 23, 59, 0)));
                storage.Add(Day(log, 5, new DateTime(2026, 5, 9, 12, 0, 0)));
                storage.Add(Day(log, 8, new DateTime(2026, 5, 10, 0, 0, 0)));

                // A lookup at 18:00 on 9 May matches days by calendar date alone: the 07:15, 12:00
                // and 23:59 days count, and midnight on 10 May does not.
                Assert.Equal(new[] { 4, 5, 6 }, storage.GetForDate(new DateTime(2026, 5, 9, 18, 0, 0)).Select(d => d.ClearenceID).OrderBy(i => i));
                // The top id is the largest id among that date's days, here 6, even though id 5
                // was added after it; a date with no days gives 0.
                Assert.Equal(6, storage.GetTopIDForDate(new DateTime(2026, 5, 9)));
                Assert.Equal(8, storage.GetTopIDForDate(new DateTime(2026, 5, 10, 9, 0, 0)));
                Assert.Equal(0, storage.GetTopIDForDate(new DateTime(2026, 9, 5)));
            }
            finally
            {
                StartupFiles.Delete("local.dat", "Secondary");
            }
        }

        [Fact]
        public void AnUnreadableArchiveIsListedFromItsReserveCopy()
        {
            StartupFiles.Delete("local.dat", "Secondary");
            var log = new TestLog();
            try
            {
                OneDayClearenceHolder day = Day(log, 12, new DateTime(2026, 4, 1, 10, 0, 0));
                new DataStorage(log).Add(day);
                // Overwrites the main archive with text that cannot be read as a zip, while the
                // reserve copy keeps the saved day.
                File.WriteAllText(OneDayClearenceHolder.ZipFileName, "not a zip");

                // A new DataStorage restores from the reserve copy, so the day read back is a
                // different object; only its ClrTime is compared.
                var storage = new DataStorage(log);
                Assert.True(storage.Restore());
                Assert.Equal(day.ClrTime, storage.Get(day.GenerateID()).ClrTime);
            }
            finally
            {
                StartupFiles.Delete("local.dat", "Secondary");
            }
        }

        [Fact]
        public void UpdateAddsAnEntryTheArchiveLacksAndADayDeletesItsOwnEntry()
        {
            StartupFiles.Delete("local.dat", "Secondary");
            var log = new TestLog();
            try
            {
                // Both files were just deleted, so Update here writes the "new" entry into an
                // archive that does not yet hold it, and the entry's bytes read back unchanged.
                Zipper.Update(OneDayClearenceHolder.ZipFileName, "new", new byte[] { 1, 2 });
                Assert.Equal(new byte[] { 1, 2 }, Zipper.ExtractEntryContent(OneDayClearenceHolder.ZipFileName, "new"));

                OneDayClearenceHolder day = Day(log, 31, new DateTime(2026, 6, 1, 9, 0, 0));
                new DataStorage(log).Add(day);
                // The day removes only its own entry, so the archive goes back to holding just
                // "new".
                day.DeleteAssociatedFile();
                Assert.Equal(new[] { "new" }, Entries(OneDayClearenceHolder.ZipFileName));
                Assert.Empty(log.Messages);
            }
            finally
            {
                StartupFiles.Delete("local.dat", "Secondary");
            }
        }

        [Fact]
        public void TheAutoSaverSavesAChangedDayOnItsTimer()
        {
            StartupFiles.Delete("local.dat", "Secondary");
            var log = new TestLog();
            var holder = new Holder();
            try
            {
                var storage = new DataStorage(log);
                OneDayClearenceHolder day = Day(log, 21, DateTime.Now);
                // Marked dirty so the saver has a change to save; the wait below ends once the
                // saver has cleared the flag.
                day.SetDirty();
                holder.Day = day;
                // A 50 ms period keeps the wait short; the assertions then check that the archive
                // holds exactly this day and that storage returns the same instance.
                var saver = new AutoSaver(log, holder, storage) { AutoSavePeriod = TimeSpan.FromMilliseconds(50) };
                saver.Start();
                PtyCable.Wait(() => !day.Dirty, "autosave");

                Assert.Equal(new[] { day.EncryptID() }, Entries(OneDayClearenceHolder.ZipFileName));
                Assert.Same(day, storage.Get(day.GenerateID()));
            }
            finally
            {
                holder.Day = null;
                StartupFiles.Delete("local.dat", "Secondary");
            }
        }
    }
}
