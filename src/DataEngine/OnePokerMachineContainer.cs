/*
 * Holds one machine's counted notes and scanned ticket barcodes within a clearance. OrmLite stores
 * it as a row linked to its Clearance, with the note and barcode lists held as referenced child
 * records. Computed members such as Sum and Tag are marked Ignore and are not stored. The
 * extension methods derive per-denomination breakdowns, counted flags and totals from the two
 * lists, and they treat a null list as empty.
 */
using SBProtocol;
using ServiceStack.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataEngine
{
    public class OnePokerMachineContainer
    {
        [AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Deleting the parent Clearance removes this row, and changing its key updates this row,
        /// at the database level.
        /// </summary>
        [ForeignKey(typeof(Clearance),OnDelete = "CASCADE",OnUpdate = "CASCADE")]
        [Index]
        public int ClearanceId { get; set; }
        public int PockerMachineNumber { get; set; }
        public string PokerMachineName { get; set; }
        public int Expected { get; set; }
        public int Registered { get; set; }
        public int ExpectedTickets { get; set; }

        /// <summary>
        /// Every caller here treats Notes and Barcodes as possibly null.
        /// </summary>
        [Reference]
        public List<NoteContainer> Notes { get; set; }
        [Reference]
        public List<BarcodeContainer> Barcodes { get; set; }
        [Ignore]
        public int Sum => Notes == null ? 0 : Notes.Sum(a => a.Count * a.Denomination);

        [Ignore]
        public object Tag { get; set; }

        public OnePokerMachineContainer()
        {
            // int.MinValue marks a value that has not been entered; PokerMachineOLVContainer shows
            // any value at or below zero as 0.
            Expected = int.MinValue;        
            ExpectedTickets = int.MinValue;        
        }
    }

   public static class OnePokerMachineContainerEx
    {
        public static List<BreakDownCont> BuildBreakDowns(this OnePokerMachineContainer opm)
        {
            // One slot per denomination in the Australian list, so the result also includes
            // denominations that have a zero count.
            CurrencyContainer result = new AustraliaCurrencyContainer();
            var lst = result.GetBuildDenominationsList();
            Dictionary<int, BreakDownCont> decItemsDic = new Dictionary<int, BreakDownCont>();

            lst.ForEach(a =>
            {
                decItemsDic.Add(a, new BreakDownCont() { Denomination = a, Count = 0,MachineNumber = opm.PockerMachineNumber });
            });

            opm.Notes?.ForEach(a =>
            {
                BreakDownCont bd;
                // A note whose denomination is missing from the list is left out. For example,
                // notes of 50×2 and 50×1 merge into one entry with Count 3.
                if (decItemsDic.TryGetValue(a.Denomination, out bd))
                {
                    bd.Count += a.Count;
                }
            });

            return decItemsDic.Values.ToList();
        }

        public static bool Counted(this OnePokerMachineContainer opm)
        {
            // A machine counts as counted once it has at least one note or at least one ticket.
            return (opm.Notes?.Count > 0) || (opm.Barcodes?.Count > 0);
        }

        public static bool NotesCounted(this OnePokerMachineContainer opm)
        {
            if (opm.Notes != null) { return opm.Notes.Count > 0; }
            else return false;
        }

        public static int TicketCount(this OnePokerMachineContainer opm)
        {
            return opm.Barcodes?.Count ?? 0;
        }

        public static void Clear(this OnePokerMachineContainer opm)
        {
            opm.Notes?.Clear();
            opm.Barcodes?.Clear();
        }

        public static int Sum(this OnePokerMachineContainer opm)
        {
            // Example: notes of 20×3 and 5×2 give 60 + 10 = 70; with no Notes list the result is
            // 0.
            return opm.Notes?.Sum(a => a.Denomination * a.Count) ?? 0;
        }

        public static PokerMachineOLVContainer BuildOVL(this OnePokerMachineContainer opm)
        {
            return new PokerMachineOLVContainer(opm);
        }
    }
}
