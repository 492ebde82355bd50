/*
 * Base for a currency's list of denominations: subclasses supply TotalCount and GetValue. Both
 * builders walk indexes 0 to TotalCount-1, one returning the list of values and the other a
 * dictionary with a zero count per value. The base class itself reports no denominations, so both
 * builders return empty collections for it.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SBProtocol
{
    public class CurrencyContainer
    {
        public virtual int GetValue(int DenomIndex) { return 0; }

        public virtual int TotalCount { get {return 0; } }
        public List<int> GetBuildDenominationsList()
        {
            List<int> lst = new List<int>();
            for (int j = 0; j < TotalCount; j++)
            {
                int ndm = GetValue(j);
                lst.Add(ndm);
            }
            return lst;
        }

        public Dictionary<int, int> BuildDenominationEmptyDictionary()
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            for (int j = 0; j < TotalCount; j++)
            {
                int ndm = GetValue(j);
                // Dictionary.Add throws ArgumentException if two indexes return the same value.
                dict.Add(ndm, 0);
            }
            return dict;        
        }
    }
}
