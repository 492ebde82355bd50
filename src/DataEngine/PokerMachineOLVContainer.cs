/*
 * Adapts one OnePokerMachineContainer for list-view rows: its counted state, icon name, totals,
 * expected values and differences. Each of these is computed on read from the wrapped object
 * through the extension methods. Update can replace the object, then raises change notifications
 * for the derived properties so that bound rows redraw. Setters write straight through to the
 * container. Expected values stored as int.MinValue or zero read back as 0.
 */
using OLVWrapper;
using System.Collections.Generic;
using System.Linq;

namespace DataEngine
{
    public class PokerMachineOLVContainer : GenericOLVWrapper<OnePokerMachineContainer>
    {
        public PokerMachineOLVContainer(OnePokerMachineContainer c)
        {
            _pmc = c;
        }

        public override void Update(OnePokerMachineContainer c = null)
        {
            // Calling Update() with no argument keeps the current object and only refreshes the
            // view, for example after notes were added.
            if (c != null)
                _pmc = c;

            OnPropertyChanged("ImageName");
            OnPropertyChanged("Counted");
            OnPropertyChanged("TicketsCnt");
            OnPropertyChanged("Required");
            OnPropertyChanged("ImageName");
            OnPropertyChanged("Difference");
            OnPropertyChanged("Sum");

            OnPropertyChanged("Expected");
            OnPropertyChanged("ExpectedTickets");
        }

        public string ImageName
        {
            get
            {
                // The icon changes as soon as any note or ticket exists.
                if (Counted)
                    return "curved_arrow_32x32.gif";
                else
                    return "angleright.gif";
            }
        }

        public List<BarcodeContainer> BarCodes
        {
            get { return PrimeObject.Barcodes; }
        }

        public void UpdateRequired()
        {
            OnPropertyChanged("Required");
        }

        public bool Counted
        {
            get
            {
                return PrimeObject.Counted();
            }
        }

        public bool NotesCounted
        {
            get
            {
                return PrimeObject.NotesCounted();
            }
        }

        public string Name
        {
            get
            {
                return _pmc.PokerMachineName;
            }
        }

        public int ID
        {
            get { return _pmc.PockerMachineNumber; }
            set { _pmc.PockerMachineNumber = value; }
        }

        public int TicketsCnt
        {
            get
            {
                if (PrimeObject.Barcodes != null)
                    return PrimeObject.Barcodes.Count;
                else
                    return 0;
            }
        }

        public int Sum
        {
            get
            {
                return PrimeObject.Sum();
            }
        }

        public int Expected
        {
            get
            {
                int result = PrimeObject.Expected;
                // Turns the int.MinValue placeholder, zero and negative values into 0 for display.
                if (result <= 0) return 0;
                else return result;
            }
            set { PrimeObject.Expected = value; }
        }

        public int ExpectedTickets
        {
            get
            {
                int result = PrimeObject.ExpectedTickets;
                // Same rule as Expected: an unset value (int.MinValue) reads as 0.
                if (result <= 0) return 0;
                else return result;
            }
            set { PrimeObject.ExpectedTickets = value; }
        }

        public int Registered
        {
            get { return PrimeObject.Registered; }
            set { PrimeObject.Registered = value; }
        }

        public int TicketDifference
        {
            get
            {
                var tc = TicketsCnt;
                // Example: 5 tickets scanned with nothing expected gives 5 − 0 = 5.
                var te = ExpectedTickets > 0 ? ExpectedTickets : 0;
                return tc - te;
            }
        }

        public int Difference
        {
            get
            {
                var tc = Sum;
                // Example: 1,150 counted against 1,200 expected gives −50; an unset expected
                // yields the full Sum.
                var te = Expected > 0 ? Expected : 0;
                return tc - te;
            }
        }

        public string GetCurrency()
        {
            return "$";
        }

        public override string ToString()
        {
            // Example: machine 12 named "Bank A" gives "12: Bank A".
            return ID.ToString() + ": " + Name;
        }
    }
}
