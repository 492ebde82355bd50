/*
 * Checks utility classes in isolation: the XML state store, the generic deep cloner and the
 * new-file watcher. It also checks the FNV-1a hash, the bit helpers, the denominations lookup and
 * the list splitter. The XML store must restore both values and addresses into an existing object.
 * The watcher must report each file once, however many changes it sees. Tests share no state. The
 * watcher test uses its own temporary folder and polls with PtyCable.Wait, because the watcher
 * reports on its own timing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataEngine;
using SBProtocol;
using SBProtocol.Cloner;
using Xunit;

namespace AbacusApp.Tests
{
    /// <summary>
    /// XML state, deep copies, the file watcher, the hash, the bit helpers, the denominations table
    /// and the splitter.
    /// </summary>
    public class HelperTests
    {
        /// <summary>
        /// Two public fields and a private field behind a property, so the XML round trip also
        /// covers a non-public member. Each value carries an address, and the flag also a bit
        /// number.
        /// </summary>
        private class DeviceState
        {
            public VarWithAddress<int> Speed = new VarWithAddress<int>("Speed", 0x10);
            public VarWithAddress<string> Label = new VarWithAddress<string>("Label", 0x20);
            private BitFlagWithAddress Hopper = new BitFlagWithAddress("Hopper", 0x30, 5);

            public BitFlagWithAddress HopperFlag
            {
                get { return Hopper; }
            }
        }

        [Fact]
        public void DeviceStateIsSavedToAnXmlFileAndRestored()
        {
            string file = Path.GetTempFileName();
            try
            {
                var saved = new DeviceState();
                saved.Speed.Value = 1200;
                saved.Label.Value = "front";
                saved.HopperFlag.Value = true;
                IPXmlManager.SaveToFile(file, saved);

                // The addresses and the bit number are zeroed first, so the asserts show that Load
                // restores them from the file and not from the constructor.
                var restored = new DeviceState();
                restored.Speed.Address = 0;
                restored.HopperFlag.Address = 0;
                restored.HopperFlag.BitNumber = 0;
                IPXmlManager.Load(file, restored);

                Assert.Equal(1200, restored.Speed.Value);
                Assert.Equal(0x10, restored.Speed.Address);
                Assert.Equal("front", restored.Label.Value);
                Assert.True(restored.HopperFlag.Value);
                Assert.Equal(0x30, restored.HopperFlag.Address);
                Assert.Equal(5, restored.HopperFlag.BitNumber);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AClonedClearanceIsADeepCopy()
        {
            var day = new OneDayClearenceHolder { ClearenceID = 5, OperatorName = "Ann", ClrTime = new DateTime(2026, 2, 3, 4, 5, 6) };
            var machine = new ClearenceContainer { Parent = day, Name = "M7", ID = 7 };
            // AddCount(50, 2) records two 50s in the machine's denomination counts.
            machine.AddCount(50, 2);
            day._ClrConts.Add(machine);

            OneDayClearenceHolder copy = Cloner<OneDayClearenceHolder>.Clone(day);
            // One more 50 is added to the original after cloning. The copy still showing 2 proves
            // the counts were copied and not shared.
            machine.AddCount(50, 1);

            Assert.NotSame(day, copy);
            Assert.Equal(day.ClrTime, copy.ClrTime);
            Assert.Equal("Ann", copy.OperatorName);
            ClearenceContainer copied = copy._ClrConts.Single();
            Assert.NotSame(machine, copied);
            Assert.Equal("M7", copied.Name);
            Assert.Equal(2, copied.DemominationCountDict[50]);
        }

        [Fact]
        public void TheWatcherReportsAFileOnceForABurstOfChanges()
        {
            string dir = Path.Combine(Path.GetTempPath(), "watch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var ready = new ConcurrentQueue<string>();
            try
            {
                using (var watcher = new NewFileWatcher { TimeoutMs = 60000 })
                {
                    // A concurrent queue collects the reported paths, so the callback may run on
                    // another thread than the test.
                    watcher.FileReady = ready.Enqueue;
                    watcher.SetWatchDirectory(dir);
                    // Mono starts watching in the background: a first file is changed until it
                    // is reported.
                    string probe = Path.Combine(dir, "probe.txt");
                    PtyCable.Wait(() =>
                    {
                        File.AppendAllText(probe, ".");
                        return ready.Contains(probe);
                    }, "watcher start", 20000);
                    string image = Path.Combine(dir, "scan.bmp");
                    // Five appends in a row make a burst of change events for a single file.
                    for (int i = 0; i < 5; i++)
                    {
                        File.AppendAllText(image, "chunk" + i);
                    }
                    // A second file changed after the burst, until it is reported: by then the
                    // burst's changes have been handled too.
                    string marker = Path.Combine(dir, "marker.txt");
                    PtyCable.Wait(() =>
                    {
                        File.AppendAllText(marker, ".");
                        return ready.Contains(marker) && ready.Contains(image);
                    }, "watcher events", 20000);

                    // Sorting puts the probe first and the marker last. The expected sequence
                    // therefore holds only if each file was reported exactly once.
                    Assert.Equal(new[] { probe, image, marker }, ready.OrderBy(f => f == marker).ThenBy(f => f != probe));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheSmallHelpersGiveTheirDocumentedResults()
        {
            // FNV-1a, 32 bits: the published values for "" and "a".
            Assert.Equal(2166136261u, Fnv1aHasher.ComputeFnv1aHash(""));
            Assert.Equal(0xE40C292Cu, Fnv1aHasher.ComputeFnv1aHash("a"));
            // A null string hashes to 0, a value distinct from the empty string's.
            Assert.Equal(0u, Fnv1aHasher.ComputeFnv1aHash(null));

            // Bit.Set takes a value and a bit index: setting bit 3 of 0 gives 8, and passing false
            // clears it again.
            Assert.Equal(8, Bit.Set(0, 3));
            Assert.Equal(0, Bit.Set(8, 3, false));
            Assert.True(Bit.IsOn(8, 3));
            // Setting Flag.Bit3 on 0x01 gives 0x05, so that flag is the mask 0x04. Clearing it
            // again gives back 0x01.
            Assert.Equal(0x05, Bits.SetBit(0x01, Flag.Bit3, true));
            Assert.Equal(0x01, Bits.SetOff(0x05, Flag.Bit3));
            Assert.True(Bits.IsSetOn(0x05, Flag.Bit3 | Flag.Bit8));
            // Setting bit 15 of 1 gives 0x8001. Toggling bit 15 returns 0x0001, and bit 15 of 1
            // reads as off.
            Assert.Equal((ushort)0x8001, Bits16.SetBitOnOff(15, true, 1));
            Assert.Equal((ushort)0x0001, Bits16.ToggleBit(15, 0x8001));
            Assert.False(Bits16.CheckBit(15, 1));
            // Bit 7 set on 0x01 gives 0x81. The ushort overload reads bit 9 of 0x0200, which is
            // set.
            Assert.Equal((byte)0x81, ByteBitManipulation.SetBit((byte)0x01, 7, true));
            Assert.True(ByteBitManipulation.GetBit((ushort)0x0200, 9));

            var denominations = new DenomiationsHolder();
            // Add(3, 20) maps key 3 to 20. A key with no entry gives -1, formatted with two
            // decimals in the current culture.
            denominations.Add(3, 20);
            Assert.Equal(20, denominations.GetVal(3));
            Assert.Equal((-1.0).ToString("0.00"), denominations.GetValAsString(4));

            var chunks = new List<int>();
            // Parts hold at most 500 items. 1200 items give 500, 500 and 200. 1000 give exactly
            // two full parts, with no call for an empty remainder.
            Splitter<int>.Split(Enumerable.Range(0, 1200).ToList(), part => chunks.Add(part.Count));
            Assert.Equal(new[] { 500, 500, 200 }, chunks);
            chunks.Clear();
            Splitter<int>.Split(Enumerable.Range(0, 1000).ToList(), part => chunks.Add(part.Count));
            Assert.Equal(new[] { 500, 500 }, chunks);
        }
    }
}
