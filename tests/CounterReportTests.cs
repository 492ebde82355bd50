/*
 * Checks how counter reports become ToTalContainer tallies, and the arithmetic of clearances,
 * differences and denomination boxes. Two small subclasses put report text into the protected
 * receive buffer of PrtComms and ML2V, so the links' own parsing code runs without a port. Each
 * link test collects what RxData raises and compares the notes as "denominationxcount" text
 * through Notes. The last three tests call Clearance, ToTalContainer.Dif and DBEngine.Util
 * directly on hand-built note lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Abacus.Common;
using DataEngine;
using SBProtocol;
using Xunit;
using BarcodeContainer = DataEngine.BarcodeContainer;

namespace AbacusApp.Tests
{
    /// <summary>
    /// A counter's report parsed by the serial links' own code: the bytes go into the receive buffer
    /// as the receive loop puts them there, and the link's own end-of-report rule starts the parse.
    /// </summary>
    public class CounterReportTests
    {
        /// <summary>PrtComms fed as its receive loop feeds it after a read from the port.</summary>
        private class FedPrtComms : PrtComms
        {
            public FedPrtComms(ILog log) : base(log)
            {
            }

            public void Receive(string text)
            {
                // Bytes are appended, not replaced, so a report split over two calls builds up in
                // _BuffList; the parse runs only once StartConversion returns true, which the
                // first test expects only after the second part arrives.
                _BuffList.AddRange(Encoding.ASCII.GetBytes(text));
                if (StartConversion())
                {
                    ConvertToNotesAndBarcodes();
                }
            }
        }

        /// <summary>ML2V fed at once; its report ends when the timer finds the line silent.</summary>
        private class FedML2V : ML2V
        {
            public FedML2V(ILog log) : base(log)
            {
            }

            public void Receive(string text)
            {
                _BuffList.AddRange(Encoding.ASCII.GetBytes(text));
                // Only marks reception as started and never parses here; the test waits on RxData
                // instead, which the base class raises later by itself.
                _RxStarted = true;
            }
        }

        /// <summary>
        /// Written after the last line of each SB report; the corrupt-report test sends it straight
        /// after a bare header.
        /// </summary>
        private const string End = "\x1bm";

        /// <summary>
        /// Worked totals: 50x12 is 600 and 20x3 is 60, matching NOTE COUNT 15 and TOTAL 660.00. The
        /// first 100 characters stop inside the NOTE COUNT line, well before End, which the split
        /// in the first test relies on.
        /// </summary>
        private const string SBReport = "SB REPORT\r\nDATE 2026-03-14 09:26\r\nBARCODES FOUND%%2\r\nCOUNTING\r\n"
            + "DENO 50%%12\r\nDENO 20%%3\r\nNOTE COUNT%%15\r\nTOTAL%%660.00\r\n"
            + "BARCODE LIST\r\nNO.%%CODE\r\n1%%B1234567890\r\n2%%0987654321\r\n" + End;

        private static string Notes(ToTalContainer totals)
        {
            // Keeps the tally's own order rather than sorting, so the assertions also check that
            // notes come out in report order.
            return string.Join(" ", totals.Notes.Select(n => n.Denomination + "x" + n.NotesCount));
        }

        [Fact]
        public void AnSBReportGivesItsNotesAndBarcodes()
        {
            var log = new TestLog();
            var received = new List<ToTalContainer>();
            using (var link = new FedPrtComms(log))
            {
                link.RxData += received.Add;
                link.Receive(SBReport.Substring(0, 100));
                Assert.Empty(received);
                link.Receive(SBReport.Substring(100));
            }
            // Single also proves RxData fired exactly once across the two Receive calls.
            ToTalContainer totals = received.Single();
            Assert.Equal("50x12 20x3", Notes(totals));
            Assert.Equal(new[] { "B1234567890", "0987654321" }, totals.BarCodes);
            Assert.Empty(log.Messages);
        }

        [Fact]
        public void ANotesOnlyReportEndsAtItsTotalAndHasNoBarcodes()
        {
            var received = new List<ToTalContainer>();
            using (var link = new FedPrtComms(new TestLog()))
            {
                link.RxData += received.Add;
                link.Receive("SB REPORT\r\nDATE 2026-03-14 09:26\r\nNOTES\r\nCOUNTING\r\nDENO 100%%4\r\nDENO 5%%1\r\nTOTAL%%405.00\r\n" + End);
            }
            Assert.Equal("100x4 5x1", Notes(received.Single()));
            // A report without a barcode section leaves BarCodes null, not an empty list.
            Assert.Null(received.Single().BarCodes);
        }

        [Fact]
        public void ACorruptReportIsLoggedAndTheNextReportIsReadWhole()
        {
            var log = new TestLog();
            var received = new List<ToTalContainer>();
            using (var link = new FedPrtComms(log))
            {
                link.RxData += received.Add;
                link.Receive("SB REPORT\r\n" + End);
                Assert.Empty(received);
                // The failure shows as one log message ending in the corruption constant, with no
                // RxData raised.
                Assert.EndsWith(Constants.Conversion_error_byte_buffer_is_corrupt, Assert.Single(log.Messages));

                // This whole report must give exactly its own notes and two barcodes, so nothing
                // of the bare header may still sit in the buffer.
                link.Receive(SBReport);
            }
            Assert.Equal("50x12 20x3", Notes(received.Single()));
            Assert.Equal(2, received.Single().BarCodes.Count);
        }

        [Fact]
        public void AnML2VReportIsParsedAfterTheLineFallsSilent()
        {
            var log = new TestLog();
            ToTalContainer totals = null;
            using (var done = new ManualResetEventSlim())
            using (var link = new FedML2V(log))
            {
                // RxData is awaited rather than polled: the handler stores the tally and sets the
                // event that the wait below blocks on for at most five seconds.
                link.RxData += t => { totals = t; done.Set(); };
                link.Receive("ML2V\r\nBATCH 0001\r\nDENOMINATION COUNT\r\n$ 100 x 1\r\n$ 50 x 4\r\n$ 5 x 3\r\nTOTAL $ 315\r\n");
                Assert.True(done.Wait(5000));
            }
            Assert.Equal("100x1 50x4 5x3", Notes(totals));
            // 100x1 + 50x4 + 5x3 is 100 + 200 + 15 = 315.
            Assert.Equal(315, totals.NotesTotal);
            Assert.Empty(log.Messages);
        }

        [Fact]
        public void TheClearanceBreakdownAddsEveryMachinePerDenomination()
        {
            var clearance = new Clearance
            {
                MachineConts = new List<OnePokerMachineContainer>
                {
                    new OnePokerMachineContainer { Expected = 1000, Notes = new List<NoteContainer> { new NoteContainer { Denomination = 50, Count = 2 }, new NoteContainer { Denomination = 20, Count = 1 } },
                        Barcodes = new List<BarcodeContainer> { new BarcodeContainer { BarCode = "B1" } } },
                    new OnePokerMachineContainer { Notes = new List<NoteContainer> { new NoteContainer { Denomination = 50, Count = 1 }, new NoteContainer { Denomination = 7, Count = 9 } } },
                    new OnePokerMachineContainer()
                }
            };

            int total;
            BreakDownCont[] breakdown = clearance.BuildTotalBreakDown(out total);

            // The 7s are dropped and every box from 5 to 100 appears, empty ones as 0; 50 gathers
            // 2 + 1 = 3 across machines, so the total is 3 x 50 + 20 = 170.
            Assert.Equal("5x0 10x0 20x1 50x3 100x0", string.Join(" ", breakdown.OrderBy(b => b.Denomination).Select(b => b.Denomination + "x" + b.Count)));
            Assert.Equal(170, total);
            Assert.Equal(1, clearance.GetTotalTickets());
            Assert.Equal(1000, clearance.GetTotalExpected());
        }

        [Fact]
        public void TheDifferenceOfTwoTalliesLeavesBothAsTheyWere()
        {
            // Builds a tally from denomination, count pairs, so the same denomination can appear
            // twice.
            Func<int[], ToTalContainer> tally = pairs => new ToTalContainer { Notes = Enumerable.Range(0, pairs.Length / 2)
                .Select(i => new Result_Data.DenominationContainer { Denomination = pairs[2 * i], NotesCount = pairs[2 * i + 1] }).ToList() };
            ToTalContainer before = tally(new[] { 50, 2, 50, 1 });
            ToTalContainer after = tally(new[] { 50, 5, 20, 1, 20, 2 });

            // before merges to 50x3 and after to 50x5 and 20x3, so the difference is 50x2 and
            // 20x3; the identical second call shows the first changed neither input.
            Assert.Equal("50x2 20x3", Notes(ToTalContainer.Dif(before, after)));
            Assert.Equal("50x2 20x3", Notes(ToTalContainer.Dif(before, after)));
            // 150 is 3 x 50 and 310 is 5 x 50 + 3 x 20, the inputs' own totals, still intact.
            Assert.Equal(150, before.NotesTotal);
            Assert.Equal(310, after.NotesTotal);
        }

        [Fact]
        public void NotesAreMergedIntoTheCurrencysDenominationBoxes()
        {
            List<NoteContainer> boxes = DBEngine.Util.PutNotesInDenominationBoxes(new List<NoteContainer>
            {
                new NoteContainer { Denomination = 50, Count = 2 },
                new NoteContainer { Denomination = 7, Count = 4 },
                new NoteContainer { Denomination = 50, Count = 3 },
                new NoteContainer { Denomination = 5, Count = 1 }
            });

            // The two 50 rows merge into 5, the 7 is dropped, and boxes come back in ascending
            // order with zeros; 5 + 5 x 50 = 255.
            Assert.Equal("5x1 10x0 20x0 50x5 100x0", string.Join(" ", boxes.Select(b => b.Denomination + "x" + b.Count)));
            Assert.Equal(255, DBEngine.Util.Total(boxes));
        }
    }
}
