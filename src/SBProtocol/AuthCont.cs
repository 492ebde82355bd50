/*
 * Holds the fields read from a licence file and derives registration and remaining days from them.
 */
using System;

namespace SBProtocol
{
	public class AuthCont
	{
		public string User = string.Empty;
		public string Pass = string.Empty;

		public AuthCont()
		{
		}

		/// <summary>
		/// A null or non-numeric ComputerID gives 0.
		/// </summary>
		public uint GetId()
		{
			try
			{
				uint res = uint.Parse(ComputerID);
				return res;
			}
			catch
			{
				return 0;
			}
		}

        /// <summary>
        /// Compares ComputerID with the id cached by AbacusRegistrationForm. It throws if GetHWId
        /// has not filled that id yet.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                if (!LicLoaded)
                    return false;
				if (AbacusRegistrationForm.GetEncrID == 0)
					throw new Exception("Failed to get computer id");
                return GetId() == AbacusRegistrationForm.GetEncrID;
            }
        }

        /// <summary>
        /// Subtracts the whole days elapsed since Time from Days and floors the result at zero.
        /// Example: Days 30 with Time 10.5 days ago gives 30 - 10 = 20.
        /// </summary>
        public int DaysLeft
        {
			get
			{
				if (!LicLoaded)
					return 0;
				TimeSpan t = DateTime.Now - Time;
				int res = Days - (int)t.TotalDays;
				return res < 0 ? 0 : res;
			}
		} 

        public int Days;
        public DateTime Time;

        // main properties
        public int Product;
        public bool LicLoaded;
        public string ComputerID;
        public string Comments;

        public int UsesLeft;

        public bool AllowImageSaving;
        public Machine machineType;
	}
}
