/*
 * Maps a denomination code to its money value for lookups and display.
 */
using System.Collections.Generic;

namespace SBProtocol
{
    /// <summary>
    /// класс-оболочка над справочником, ставящий в соответствие код номинала и его денежное значение
    /// </summary>
    public class DenomiationsHolder
    {
        private Dictionary<int , double> d = new Dictionary<int , double>();

        /// <summary>
        /// Dictionary.Add throws when the code is already present.
        /// </summary>
        public void Add(int Denomination, double MoneyVal)
        {
            d.Add(Denomination, MoneyVal);
        }

        /// <summary>
        /// Returns -1 for an unknown code, so GetValAsString then gives -1 formatted with two
        /// decimals.
        /// </summary>
        public double GetVal(int Denomination)
        {
            if (d.ContainsKey(Denomination))
            {
                return d[Denomination];
            } 
            else
            {
                return -1;
            }
        }

        public string GetValAsString(int Denomination)
        {
           return GetVal(Denomination).ToString("0.00");
        }

        public void Clear()
        {
            d.Clear();
        }
    }
}
