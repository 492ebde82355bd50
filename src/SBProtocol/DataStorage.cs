/*
 * Keeps daily clearance records in memory, keyed by each record's GenerateID string, and mirrors
 * additions and removals in the zip archive. Restore fills the dictionary from the archive's entry
 * names and falls back to the reserve copy when the main archive cannot be listed. The query
 * methods read only that in-memory dictionary, so they return nothing useful until Restore has
 * run. Add saves a record through the record itself, while Remove and DeleteAssociatedEntries
 * delete zip entries through Zipper. OneDayClrearanceHolderComp orders records newest first, and
 * ClearanceTimeComparer orders them oldest first.
 */
using Abacus.Common;
using System;
using System.Collections.Generic;

namespace SBProtocol
{
    public class DataStorage
	{
		/// <summary>
		/// Holds the in-memory records; every lookup, filter and sort below works on dc.MainDict.
		/// </summary>
		DictContainer dc;

		ILog IL;
		bool BusySavingN;
		public DataStorage(ILog ilg)
		{
			IL = ilg;
			dc = new DictContainer();
		}

		/// <summary>
		/// Subtracts one day from the current local time and drops the time of day, so a call at
		/// 14:30 returns the previous day at 00:00.
		/// </summary>
		public static DateTime GetYesterdayDate()
		{
			DateTime dt = DateTime.Now;
			dt -= TimeSpan.FromDays(1);

			dt = new DateTime(dt.Year, dt.Month, dt.Day);

			return dt;
		}

		public bool BusySaving
		{
			get
			{
				return BusySavingN;
			}
		}




		/// <summary>
		/// Returns false when anything throws, and entries added before the failure stay in the
		/// dictionary. A duplicate GenerateID also throws here, because Dictionary.Add rejects an
		/// existing key.
		/// </summary>
		public bool Restore()
		{
			try
			{
				List<OneDayClearenceHolder> da = LoadAllZipSlots();

				foreach (OneDayClearenceHolder ga in da)
				{
                    dc.MainDict.Add(ga.GenerateID(), ga);
                }

				return true;
			}
			catch (Exception ex)
			{
				IL.AddMessage(MessClass.MC_ERROR, "Ошибка при чтении строк: " + ex.Message);
			}




			return false;
		}


		/// <summary>
		/// Only the main archive's existence is checked, so when it is missing the result is empty
		/// and the reserve copy is not tried. An error while reading the reserve copy propagates to
		/// Restore.
		/// </summary>
		List<OneDayClearenceHolder> LoadAllZipSlots()
		{
			List<OneDayClearenceHolder> da = new List<OneDayClearenceHolder>();

            string[] slotNames = null;
            if (System.IO.File.Exists(OneDayClearenceHolder.ZipFileName))
            {
                bool mainOK = false;
                try
                {
                    slotNames = Zipper.GetEntries(OneDayClearenceHolder.ZipFileName);
                    mainOK = true;
                }
                catch (Exception ex)
                {
                    IL.AddMessage(MessClass.MC_ERROR, "При чтении основного файла с кодами произошла ошибка. " + ex.Message);
                }

                // в случае ошибки попробуем запастной
                if (!mainOK)
                {
                    slotNames = Zipper.GetEntries(OneDayClearenceHolder.ReservedCopyFileName);
                    mainOK = true;
                }

                foreach (string fileName in slotNames)
                {
                    OneDayClearenceHolder one_day_clear_rec = OneDayClearenceHolder.ReadOnly_ID_FromFileName(fileName, IL);
                    da.Add(one_day_clear_rec);
                }

                OneDayClrearanceHolderComp mrc_comp = new OneDayClrearanceHolderComp();
                da.Sort(mrc_comp);
            }

            return da;
		}




		public OneDayClearenceHolder[] GetForDate(DateTime dt)
		{
			List<OneDayClearenceHolder> rt = new List<OneDayClearenceHolder>();
			// The date is matched as text, so the time part of dt is ignored; it is written in
			// the dd-MM-yyyy form GeneratePureDateString produces.
			string condition_dt_str = dt.ToString("dd-MM-yyyy");
			string curr_str;

			foreach (OneDayClearenceHolder g in dc.MainDict.Values)
			{
				curr_str = g.GeneratePureDateString();
				if (condition_dt_str == curr_str)
				{
					rt.Add(g);
				}
			}

			return rt.ToArray();
		}


		/// <summary>
		/// Returns null on an empty store. Otherwise the descending comparer puts the latest
		/// ClrTime first, and among equal times the highest ClearenceID.
		/// </summary>
		public OneDayClearenceHolder FindLast()
		{
			List<OneDayClearenceHolder> rt = new List<OneDayClearenceHolder>(dc.MainDict.Values);

			if(rt.Count==0)
			{
				return null;
			}


			OneDayClrearanceHolderComp mrc_comp = new OneDayClrearanceHolderComp();
			rt.Sort(mrc_comp);


			return rt[0];
		}






		public OneDayClearenceHolder Get(string id)
		{
			if (id == null) return null;
			if (dc.MainDict.ContainsKey(id))
			{
				return dc.MainDict[id];
			}


			return null;
		}

        /// <summary>
        /// Returns 0 when no clearance exists for that date.
        /// </summary>
        public int GetTopIDForDate(DateTime dt)
        {
            OneDayClearenceHolder clr = GetCLR_WithTopIDForDate(dt);
            if(clr==null)
            {
                return 0;
            }
            else
            {
                return clr.ClearenceID;
            }
        }

        public OneDayClearenceHolder GetCLR_WithTopIDForDate(DateTime dt)
        {
            OneDayClearenceHolder [] fnd = GetForDate(dt);

            // Starting at int.MinValue lets any ID win the first comparison; with equal IDs the
            // strict > keeps the first one found.
            int max = int.MinValue;
            OneDayClearenceHolder result = null;

            foreach (OneDayClearenceHolder one_day in fnd)
            {
                if(one_day.ClearenceID > max)
                {
                    max = one_day.ClearenceID;
                    result = one_day;
                }
            }

            return result;
        }

		public OneDayClearenceHolder [] GetAllClearances()
		{
			try
			{
				List<OneDayClearenceHolder> rt = new List<OneDayClearenceHolder>(dc.MainDict.Values);

				// Sorting ascending by ClrTime and then ClearenceID, and then reversing, yields
				// newest first; any exception yields an empty array.
				ClearanceTimeComparer clr_comp = new ClearanceTimeComparer();
				rt.Sort(clr_comp);

				rt.Reverse();


				return rt.ToArray();
			}
			catch(Exception ex)
			{
				IL.AddMessage(MessClass.MC_ERROR, "Ошибка при чтении строк: " + ex.Message);
			}


			return new OneDayClearenceHolder[0] { };
		}

		public void Remove(params OneDayClearenceHolder [] one_day_clearances)
		{
			List<string> entriesToDelete = new List<string>();

			foreach (OneDayClearenceHolder mrc in one_day_clearances)
			{
				// The zip entry name comes from EncryptID while the dictionary key comes from
				// GenerateID; Dictionary.Remove skips a key that is absent without throwing.
				string fileName = mrc.EncryptID();
				dc.MainDict.Remove(mrc.GenerateID());

				entriesToDelete.Add(fileName);

			}

			// All entries are removed in one call, after the dictionary has been updated.
			Zipper.RemoveEntries(OneDayClearenceHolder.ZipFileName, entriesToDelete.ToArray());
		}


		/// <summary>
		/// Touches only the archive; the dictionary keeps any matching records.
		/// </summary>
		public void DeleteAssociatedEntries(params string [] entries)
		{
			Zipper.RemoveEntries(OneDayClearenceHolder.ZipFileName, entries);
		}

		/// <summary>
		/// Keeps the clearance under its ID, replacing an earlier copy, and writes it to the archive.
		/// </summary>
		public void Save(OneDayClearenceHolder one_day_clearance)
		{
			dc.MainDict[one_day_clearance.GenerateID()] = one_day_clearance;
			one_day_clearance.Save();
		}

		public void Add(OneDayClearenceHolder one_day_clearance)
		{
			string id = one_day_clearance.GenerateID();
			bool added = false;
			try
			{
				// Inserts before saving; a failing Save takes the record out of memory again. Both
				// kinds of failure are rethrown as a new Exception that names the ID and carries the
				// inner message.
				dc.MainDict.Add(id, one_day_clearance);
				added = true;

				one_day_clearance.Save();
				
			}
			catch(Exception ex)
			{
				if (added) dc.MainDict.Remove(id);
                throw new Exception(string.Format("Ошибка при добавлении записи с идентификатором {0}: {1}", id, ex.Message));
			}
		}

		private sealed class ClearanceTimeComparer : IComparer<OneDayClearenceHolder>
		{
			public int Compare(OneDayClearenceHolder x, OneDayClearenceHolder y)
			{
				int dtCompare = DateTime.Compare(x.ClrTime, y.ClrTime);
				if (dtCompare != 0)
				{
					return dtCompare;
				}

				if (x.ClearenceID == y.ClearenceID)
				{
					return 0;
				}

				if (x.ClearenceID > y.ClearenceID)
				{
					return 1;
				}

				return -1;
			}
		}

		/// <summary>
		/// Orders descending: for equal times, ClearenceID 5 sorts before 3.
		/// </summary>
		public class OneDayClrearanceHolderComp : IComparer<OneDayClearenceHolder>
		{
			public int Compare(OneDayClearenceHolder x, OneDayClearenceHolder y)
			{
				if (x.ClrTime > y.ClrTime)
				{
					return -1;
				}

				if (x.ClrTime < y.ClrTime)
				{
					return 1;
				}

				if (x.ClearenceID > y.ClearenceID)
				{
					return -1;
				}

				if (x.ClearenceID < y.ClearenceID)
				{
					return 1;
				}


				return 0;
			}
		}
	}
}
