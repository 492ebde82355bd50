/*
 * Runs a job on a worker task while a modal wait dialog with a cancel button is shown, then closes
 * the dialog with a final message. Start creates the form, starts StartInTask on the task and
 * shows the dialog. The job reports through _progress, which marshals every update onto the
 * control's UI thread. The cancel button only sets _Stop, so a job ends early only if StartInTask
 * checks that flag.
 */
namespace DataEngine
{
    using Abacus.Common;
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using WaitCtl.Controls;

    public class BaseAsyncGUI
    {
        protected ILog _ilog;
        private Control _ctl;
        private WaitForm _frm;
        private string _titleText;
        /// <summary>
        /// Bound to ProgressProc in the constructor. Derived classes call it from the worker thread
        /// to report running progress.
        /// </summary>
        protected Action<Actions, int, string> _progress;
        protected bool _Stop;

        public BaseAsyncGUI(ILog ilog, Control ctl)
        {
            this._ilog = ilog;
            this._ctl = ctl;
            this._progress = new Action<Actions, int, string>(this.ProgressProc);
        }

        public string TitleText
        {
            get
            {
                return _titleText;
            }
            set
            {
                _titleText = value;
            }
        }

        /// <summary>
        /// _ctl.Invoke makes the form be touched only on the UI thread, and the worker waits until
        /// each update has been shown.
        /// </summary>
        private void ProgressProc(Actions act, int percent, string text)
        {
            this._ctl.Invoke(new Action(() =>
            {
                switch (act)
                {
                    case Actions.canceled:
                        this._frm.DisplayMessage(Constants.Canceled_, Color.Red);
                        this._frm.Refresh();
                        // 0x5dc is 1500 ms, which keeps the final message readable before the form
                        // is disposed.
                        Thread.Sleep(0x5dc);
                        this._frm.Close();
                        this._frm.Dispose();
                        break;

                    case Actions.running:
                        if (text != null)
                        {
                            this._frm.DisplayMessage(text);
                        }
                        else
                        {
                            this._frm.DisplayMessage(string.Format(Constants.PercentComplete_FORMAT, percent));
                        }
                        break;

                    case Actions.complete:
                        if (text != null)
                        {
                            this._frm.DisplayMessage(text);
                        }
                        else
                        {
                            this._frm.DisplayMessage(Constants.Operation_complete, Color.Blue);
                        }
                        this._frm.Refresh();
                        Thread.Sleep(0x5dc);
                        this._frm.Close();
                        this._frm.Dispose();
                        break;
                }
            }));
        }

        public virtual void StartInTask()
        {
        }

        public virtual void Cancel()
        {
            this._Stop = true;
        }

        public void Start()
        {
            try
            {
                this._Stop = false;
                // The form is created before the task starts, so _progress never runs before _frm
                // is set.
                this._frm = new WaitForm(false);
                this._frm.Text = string.Format(Constants.TitleText, this.TitleText);
                this._frm.WaitAction = new Action<DialogResult, int, Keys>(this.WaitClosingResult);
                Task.Factory.StartNew(delegate
                {
                    try
                    {
                        this.StartInTask();
                    }
                    catch (Exception exception)
                    {
                        // A failed job is logged and ends as canceled, so the dialog still closes.
                        this._Stop = true;
                        this._ilog.AddMessage(MessClass.Error, Constants.Exception_Occurred + exception.Message + Constants.StackTrace_is + exception.StackTrace);
                    }
                    // _Stop is read only after StartInTask returns or fails. A cancel or a failure
                    // during the job gives the canceled message, otherwise the complete message is
                    // shown.
                    if (this._Stop)
                    {
                        this._progress(Actions.canceled, 100, null);
                    }
                    else
                    {
                        this._progress(Actions.complete, 100, null);
                    }
                });
                // The dialog is shown after the task is started, so the job runs while the dialog
                // is up.
                this._frm.ShowCancel(true);
                this._frm.ShowDialog();
            }
            catch (Exception exception)
            {
                this._ilog.AddMessage(MessClass.Message, Constants.Exception_Occurred + exception.Message + Constants.StackTrace_is + exception.StackTrace);
            }
        }

        private void WaitClosingResult(DialogResult dr, int Count, Keys keypressed)
        {
            // Only a Cancel result stops the job; other results are ignored.
            if (dr == DialogResult.Cancel)
            {
                this.Cancel();
            }
        }
    }
}
