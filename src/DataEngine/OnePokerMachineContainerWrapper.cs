/*
 * Exposes one OnePokerMachineContainer's number, name, note total and ticket count as list-view
 * properties, read live from the wrapped object in _pmc. Update swaps in a new object and raises
 * change notifications so that bound columns refresh.
 */
using OLVWrapper;
using System.Linq;

namespace DataEngine
{
    public class OnePokerMachineContainerWrapper : GenericOLVWrapper<OnePokerMachineContainer>
    {
        public override void Update(OnePokerMachineContainer c)
        {
            // Only Total, TotalTickets and Required are announced here.
            _pmc = c;
            OnPropertyChanged("Total");
            OnPropertyChanged("TotalTickets");
            OnPropertyChanged("Required");
        }

        public int PockerMachineNumber
        {
            get { return _pmc.PockerMachineNumber; }
        }

        public string PokerMachineName
        {
            get { return _pmc.PokerMachineName; }
        }

        public int Total
        {
            get
            {
                // Each note adds Count × Denomination; with no notes the total is 0.
                if (_pmc.Notes != null)
                    return _pmc.Notes.Sum(a => a.Count * a.Denomination);
                else
                    return 0;
            }
        }

        public int TotalTickets
        {
            get
            {
                if (_pmc.Barcodes != null)
                    return _pmc.Barcodes.Count;
                else
                    return 0;
            }
        }

        public int Expected
        {
            get
            {
                // Returns this constant whatever the wrapped container holds.
                return 1000;
            }
        }
    }
}
