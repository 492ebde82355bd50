/*
 * Maps denomination indices 0 to 4 to 5, 10, 20, 50 and 100. Any other index gives -1, and
 * TotalCount reports the five entries.
 */
namespace SBProtocol
{
    public class AustraliaCurrencyContainer : CurrencyContainer
    {
        public override int GetValue(int DenomIndex)
        {
            switch (DenomIndex)
            {
                case 0: return 5;
                case 1: return 10;
                case 2: return 20;
                case 3: return 50;
                case 4: return 100;
            }
            return -1;
        }

        public override int TotalCount
        {
            get { return 5; }
        }
    }
}
