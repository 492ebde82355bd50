/*
 * Saves the current day's holder to storage on a timer, but only when the holder is dirty and not
 * locked. Timer ticks and explicit SaveCurrentContainer calls share one save path guarded by a
 * lock. A flag makes either caller skip while a save is running. CleanUpBarcodeFiles checks the
 * same holder conditions before asking the holder to remove its files.
 */
using System;
using System.Threading;

namespace SBProtocol
{
	public class AutoSaver
	{
        #region Sensor Params

        /// <summary>
        /// Defaults to two minutes. A new value reaches the timer only at the next Start call.
        /// </summary>
        System.TimeSpan autoSavePeriod = new System.TimeSpan(0, 2, 0);
		public System.TimeSpan AutoSavePeriod
		{
			get { return autoSavePeriod; }
			set { autoSavePeriod = value; }
		}

		#endregion Sensor Params

		public void Start()
		{
			tim.Period = (int)AutoSavePeriod.TotalMilliseconds;
			tim.Start();
		}

		Abacus.Common.ILog log;
        GenericSaveForm.WinTimer tim;
		IGetOneDayHolder dayHolderSource;
		DataStorage storage;
        bool SaveInProgress = false;

		/// <summary>
		/// The timer is created and wired to SaveVolatile but not started, so Start must be called.
		/// </summary>
		public AutoSaver(Abacus.Common.ILog ilg, IGetOneDayHolder ch, DataStorage ds)
		{
            log = ilg;
            dayHolderSource = ch;
			storage = ds;
			tim = new GenericSaveForm.WinTimer();
			tim.Period = (int)AutoSavePeriod.TotalMilliseconds;
			tim._Tick += new GenericSaveForm.TickDelegate(SaveVolatile);
		}

		/// <summary>
		/// Tick handler. The save result is dropped here, so a failed save only shows up in the
		/// log.
		/// </summary>
		void SaveVolatile()
		{
            if (SaveInProgress)
                return;//Ignore - let it save one more cycle
			SaveVolatile1();
		}

        ///<summary>Called to clean up the hardisk of barcode files - on idle exit.</summary>
        public void CleanUpBarcodeFiles()
        {
            try
            {
                log.AddMessage(Abacus.Common.MessClass.Diagn, "CleanUpBarcodeFiles: Clean Up Start");
                OneDayClearenceHolder dch = dayHolderSource.GetCurrOneDayHolder();
                if (dch == null)
                {
                    log.AddMessage(Abacus.Common.MessClass.Diagn, "CleanUpBarcodeFiles: Clean Up Start - null date");
                    return;//no file to save
                }
                else
                {
                    if(!dch.Locked && dch.Dirty)
                    {
                        log.AddMessage(Abacus.Common.MessClass.Diagn, "CleanUpBarcodeFiles: Clean Up Start - call to daycontainer");
                        dch.CleanUpBarcodeFiles();
                    }
                }
                log.AddMessage(Abacus.Common.MessClass.Diagn, "CleanUpBarcodeFiles: Clean Up End");
            }
            catch (Exception exc)
            {
                log.AddMessage(Abacus.Common.MessClass.Err, "CleanUpBarcodeFiles: Exception:" + exc.Message + ":" + exc.StackTrace);
            }
        }

		/// <summary>
		/// Returns true without saving when a save is already running. Otherwise it returns the
		/// result of SaveVolatile1.
		/// </summary>
		public bool SaveCurrentContainer()
		{
            if (SaveInProgress)
                return true;//assume automatic saving is copleting the saving soon
			return SaveVolatile1();
		}

        /// <summary>
        /// Returns true when the holder was saved or needed no save. Returns false when there is no
        /// current holder or an exception occurred. The finally block clears the flag on every
        /// path, including the early returns.
        /// </summary>
        private bool SaveVolatile1()
		{
			lock (save_oblock)
			{
				try
				{
                    SaveInProgress = true;
                OneDayClearenceHolder d = dayHolderSource.GetCurrOneDayHolder();
                if (d != null)
                {
                    try
                    {
                        if (!d.Locked && d.Dirty)
                        {
                            storage.Save(d);
                            // The dirty mark is cleared only after Save returns, so a failed save
                            // leaves the holder dirty and the next tick tries again.
                            d.ClearDirty();
                        }
                        return true;//Sucess
                    }
                    catch (Exception exc)
                    {
                        log.AddMessage(Abacus.Common.MessClass.Err, "Error:Autosave:" + exc.Message);
                        return false;
                    }
                }
                }
			catch (Exception exc)
			{
                log.AddMessage(Abacus.Common.MessClass.Err, "Error:SaveVolatile1:" + exc.Message);
			}
            finally
                {
                    SaveInProgress = false;
				}
				return false;
			}
		}

		/// <summary>
		/// Field initialisers run before the constructor body, so the lock object exists before any
		/// tick can fire.
		/// </summary>
		private object save_oblock = new object();
	}
}
