/*
 * Loads every stored clearance and wraps each one in a Descriptor that records whether it is the
 * unlocked clearance. It then opens a modal ClearancesForm with the bookmarked clearance
 * preselected. The form's callback either bookmarks the selected clearance or, on save, compares
 * the form's result with the original descriptors by ID and passes the ones it picks out to a
 * background delete that shows progress. Failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Abacus.Common;
using GenericSaveForm;

namespace DataEngine
{
	public class ClearancesManager
	{
		private DbManager _dbManager;
		private ILog _ilog;
		private Control _control;

		public ClearancesManager( ILog ilog, DbManager dbManager, Control control )
		{
			_ilog = ilog;
			_dbManager = dbManager;
			_control = control;
		}

		private void Delete( List<Descriptor> lst_del )
		{
			try
			{
				var lst = lst_del
					.Select( desc => desc.Tag as Clearance )
					.ToList();
				var db_manager = new DBManagerGUI( _ilog, _control, _dbManager );
				db_manager.DeleteClearances( lst );
			}
			catch ( Exception exc )
			{
				_ilog.AddMessage( MessClass.Error, "Error in confi read. Messsage=" + exc.Message + "\n " + exc.StackTrace );
			}
		}

		public void Manage()
		{
			List<Clearance> lst = null;
			try
			{
				lst = _dbManager.GetAllClearances();
				if ( lst == null )
				{
					_ilog.AddMessage( MessClass.Warning, "List of clearances is empty" );
					return;
				}
				var last_cl_id = _dbManager.GetBookMarkedClearance();
				// When no clearance is unlocked, -1 is compared instead, so IsUnlocked stays false
				// for every descriptor whose ID is not -1.
				var cur_cl_id = _dbManager.GetUnlockedClearanceId() ?? -1;
				//Now convert to list of descriptor
				var lst_Desc = lst.Select( a => new Descriptor
				{
					ID = a.Id,
					Date = a.Date,
					Tag = a,
					IsUnlocked = ( cur_cl_id == a.Id )
				} ).ToList();
				Descriptor chosen_desc = null;
				if ( last_cl_id != null )
				{
					chosen_desc = lst_Desc.Where( a => a.ID == last_cl_id.Id ).FirstOrDefault();
				}
				var del_list = new List<Descriptor>();
				ClearancesForm flrm = new ClearancesForm( _ilog, lst_Desc, ( form, action ) =>
				{
					switch ( action )
					{
						case ClearanceManagerAction.Save:
							{
								var res_lst = form.CollectResultData();
								// The synchronizer matches the two lists by ID, and the
								// descriptors it reports to the first callback are queued in
								// del_list for deletion.
								new SRC.SingleTypeSynchronizer<int, Descriptor>( res_lst, lst_Desc
									, ( x ) => x.ID //each item is unique
									, desc => del_list.Add( desc ) //add for deletion
									, desc => { }
									, null
								).SyncItems();
								Delete( del_list );
								break;
							}
						case ClearanceManagerAction.Select:
							{
								if ( form.Selected != null )
								{
									var cl = form.Selected.Tag as Clearance;
									_dbManager.BookMarkClearance( cl );
								}
								break;
							}
					}
				} );
				// This is set before ShowDialog so the form opens on the bookmarked clearance. It
				// stays null when nothing is bookmarked or that ID is absent from the list.
				flrm.Selected = chosen_desc;
				flrm.ShowDialog();
				flrm.Dispose();
			}
			catch ( Exception exc )
			{
				_ilog.AddMessage( MessClass.Error, "Error in confi read. Messsage=" + exc.Message + "\n " + exc.StackTrace );
			}
		}
	}
}
