/*
 * Provides a base for background jobs that use the database and show the wait dialog.
 */
namespace DataEngine
{
    using Abacus.Common;
    using ServiceStack.OrmLite;
    using System;
    using System.Windows.Forms;
    using System.Linq.Expressions;
using DBEngine;
    using SBProtocol;
    using Label = LDX.Controls.Label;

    public class AsyncDBWithGUI : BaseAsyncGUI
    {
        /// <summary>
        /// Kept for derived classes, since this class never reads it itself.
        /// </summary>
        protected DbManager _dBManager;

        public AsyncDBWithGUI(ILog ilog, Control ctl, DbManager dBManager) : base(ilog, ctl)
        {
            this._dBManager = dBManager;
        }
    }
}
