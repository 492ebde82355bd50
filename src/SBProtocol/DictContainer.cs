/*
 * Wraps the dictionary of daily clearance records together with a last-used clearance ID string.
 */
using System.Collections.Generic;

namespace SBProtocol
{
    /// <summary>
    /// основной класс-пакет, содержащий словарь записей 
    /// </summary>
    public class DictContainer
	{
		private Dictionary<string, OneDayClearenceHolder> dict = new Dictionary<string, OneDayClearenceHolder>();

		private string last_used_index;


        /// <summary>
        /// The setter replaces the whole dictionary, so callers holding the previous instance no
        /// longer see changes made through MainDict.
        /// </summary>
        public Dictionary<string, OneDayClearenceHolder> MainDict
        {
            set
            {
                dict = value;
            }

            get
            {
                return dict;
            }
        }

        public string LastUsedClearanceID
        {
            set
            {
                last_used_index = value;
            }

            get
            {
                return last_used_index;
            }
        }


	}
}
