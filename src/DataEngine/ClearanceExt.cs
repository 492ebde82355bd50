/*
 * Rolls a clearance's machine containers up into a per-denomination breakdown with a money total,
 * a ticket count and an expected total, and formats its label. Every method needs MachineConts to
 * be loaded, because a null list throws.
 */
using SBProtocol;
using System.Linq;
using System.Collections.Generic;

namespace DataEngine
{
    public static class ClearanceExt
    {
        public static BreakDownCont[] BuildTotalBreakDown(this Clearance clr, out int TotalSum)
        {
            TotalSum = 0;
            var denoms = new AustraliaCurrencyContainer();
            var dict = new Dictionary<int, BreakDownCont>();

            // Seeding every denomination first keeps zero-count rows in the result and fixes its
            // set of keys. A machine denomination outside this list throws KeyNotFoundException.
            denoms.GetBuildDenominationsList().ForEach(a =>
            {
                dict.Add(a, new BreakDownCont() { Denomination = a, Count = 0 });
            });

            clr.MachineConts.ForEach(a =>
            {
                var bds = a.BuildBreakDowns();
                bds.ForEach(m => {
                    dict[m.Denomination].Count += m.Count;
                });
            });

            // TotalSum is the sum of each row's TotalValue, converted to int.
            TotalSum = (int) dict.Values.Sum(a => a.TotalValue);

            return dict.Values.ToArray();
        }

        public static int GetTotalTickets(this Clearance clr)
        {
            return clr.MachineConts.Sum(a => a.TicketCount());
        }
        
        public static int GetTotalExpected(this Clearance clr)
        {
            var pcms = clr.MachineConts.Select(a => a.BuildOVL()).ToList();

            int sum = 0;
            foreach (var item in pcms)
            {
                sum += item.Expected;
            }
            return sum;
        }

        /// <summary>
        /// Gives the same sum for containers already built with BuildOVL, so they are not built
        /// again.
        /// </summary>
        public static int GetTotalExpected(List<PokerMachineOLVContainer> pcms)
        {
            int sum = 0;
            foreach (var item in pcms)
            {
                sum += item.Expected;
            }
            return sum;
        }

        public static string DisplayedString(this Clearance clr)
        {
            // Serial, the word "от", then the date as year-month-day. The old style instead writes
            // day/month/year - hours:minutes.
            return clr.SerialNumber.ToString() + " от " + clr.Date.ToString("yyyy-MM-dd");
        }

        public static string DisplayedStringOldStyle(this Clearance clr)
        {
            return clr.SerialNumber.ToString() + " от " + clr.Date.ToString("dd/MM/yyyy - HH:mm");
        }
    }

}
