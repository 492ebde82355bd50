/*
 * Records one denomination line of a breakdown: a count, a denomination and a machine number.
 * Amount and TotalValue both come from Denomination times Count, the second as a double. For
 * example, 15 notes of 20 give 300, and DenominationStr gives "$20".
 */
namespace SBProtocol
{
    public class BreakDownCont
    {
        int _ct;
        int _dem;
        int _htNum;

        /// <summary>
        /// returns the amount value for this denom
        /// </summary>
        public int Amount
        {
            get
            {
                return this.Denomination * this.Count;
            }
        }

        public int MachineNumber
        {
            get
            {
                return _htNum;
            }
            set
            {
                _htNum = value;
            }
        }

        public double TotalValue
        {
            get
            {
                // The product is taken in int and then widened, so it always equals Amount.
                return Count * Denomination;
            }
        }

        /// <summary>
        /// returns the count number 
        /// </summary>
        public int Count
        {
            get
            {
                return _ct;
            }
            set
            {
                _ct = value;
            }
        }
        /// <summary>
        /// returns the name by denom.
        /// </summary>
        public string DenominationStr
        {
            get
            {
                return "$" + Denomination;
            }
        }

        public int Denomination
        {
            get
            {
                return _dem;
            }
            set
            {
                this._dem = value;
            }
        }
    }
}
