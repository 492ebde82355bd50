/*
 * Fills the database with evenly spaced simulated clearances, each with machine containers that
 * carry sample barcodes and notes, inside one transaction while reporting progress.
 * CreateClearances stores the range and count and then calls Start, and StartInTask reads those
 * fields, so they must be set before it runs.
 */
using System;
using Abacus.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using SBProtocol;
using ServiceStack.OrmLite;

namespace DataEngine
{
    public class CLSimulatorGUI : AsyncDBWithGUI
    {
        public CLSimulatorGUI(ILog ilog, Control ctl,  DbManager dBManager) : base(ilog, ctl, dBManager)
        {
            TitleText = "Симуляция Расходов";
        }
        /// <summary>
        /// Range and count set by CreateClearances and read by StartInTask.
        /// </summary>
        DateTime start;
        DateTime end;
        int count;
        public void CreateClearances(DateTime start, DateTime end, int number)
        {
            this.start = start;
            this.end = end;
            this.count = number;
            Start();
        }
        public override void StartInTask()
        {
            var span = end - start;
            // Hours between consecutive clearances: a 240-hour range with number 24 gives 10 hours
            // and 24 clearances. With number 0 the step is infinite, so TimeSpan.FromHours throws
            // and the catch below logs it.
            var stepHours = span.TotalHours / count;

            var macs = _dBManager.GetMachines();

            try
            {
                using (var db = _dBManager.GetDb())
                {
                    // Every row shares one transaction. It commits after the loop, including when
                    // _Stop ends the loop early; an exception skips Commit, so disposing the
                    // transaction rolls everything back.
                    using (var trns = db.OpenTransaction())
                    {
                        var date = start;
                        var sn = 1;
                        int it = 0;
                        while (date < end && !_Stop)
                        {
                            var clr = _dBManager.CreateClearance(date, sn++, "Oper", macs);

                            // Saving the clearance first gives it its auto-increment Id, which
                            // each machine container needs as its ClearanceId.
                            db.Save(clr, true);
                            _ilog.AddMessage(MessClass.DEBUG, $"Часть {it}");

                            clr.MachineConts.ForEach(a =>
                            {
                                a.ClearanceId = clr.Id;
                                // The container is saved before its children so that a.Id is set
                                // for their OnePokerMachineContainerId.
                                db.Save(a, false);
                                a.Barcodes = new List<BarcodeContainer>();
                                a.Notes = new List<NoteContainer>();

                                for (int i = 0; i < 100; i++)
                                {
                                    var bar = new BarcodeContainer() {
                                        BarCode = "sdfsdfsdf",
                                        ImageFileName = "file.jpg",
                                        OnePokerMachineContainerId = a.Id
                                    };
                                    a.Barcodes.Add(bar);
                                    var note = new NoteContainer() { Denomination = 100, Count = 3,OnePokerMachineContainerId =a.Id };
                                    a.Notes.Add(note);
                                }
                                db.SaveAll(a.Barcodes);
                                db.SaveAll(a.Notes);
                            });
                            date = date + TimeSpan.FromHours(stepHours);
                            // it counts the clearances already made, so progress starts at 0 and
                            // reaches (count-1)/count*100 on the last pass.
                            var progress = (double)it++ / count * 100;
                            _progress(Actions.running, (int)progress, null);
                        }
                        trns.Commit();
                    }
                }
            }
            catch (System.Exception ecp)
            {
                _ilog.AddMessage(MessClass.ERROR, $"Exc {ecp.Message} {ecp.StackTrace}");
            }
        }
    }
}
