/*
 * Deletes clearances in one transaction on AsyncDBWithGUI's task and reports progress.
 * DeleteClearances must store the list before Start runs StartInTask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack.OrmLite;

namespace DataEngine
{
	public class DBManagerGUI : AsyncDBWithGUI
	{
		private List<Clearance> _lst;

		public DBManagerGUI( Abacus.Common.ILog ilog, System.Windows.Forms.Control ctl, DbManager dBManager ) : base( ilog, ctl, dBManager )
		{
		}

		public void DeleteClearances( List<Clearance> lst )
		{
			TitleText = "Deleting clearances";
			_lst = lst;
			this.Start();
		}
		public override void StartInTask()
		{
			using ( var db = _dBManager.GetDb() )
			{
				int i = 0;
				using ( IDbTransaction tran = db.OpenTransaction() )
				{
					foreach ( var it in _lst )
					{
						if ( _Stop == true ) { break; }
						{
							// The percentage is taken before the current item is deleted, so four
							// items report 0, 25, 50 and 75%.
							var percent = (double)i++ / _lst.Count * 100;
							var message = $"{(int)percent}% complete. {i} items of {_lst.Count} have been processed.";
							_progress?.Invoke( Actions.running, (int)percent, message );
						}
						db.Delete<Clearance>( it );
					}
					// This is also reached after a stop, so the deletions made before the stop are
					// committed.
					tran.Commit();
				}
			}
		}
	}
}
