/*
 * Imports every stored clearance from a data file in the application folder into the database,
 * reporting progress and honouring the _Stop flag of its AsyncDBWithGUI base. Import checks that
 * the file exists before calling Start. StartInTask restores the clearances through DataStorage
 * and writes each one with its machines, barcodes and banknote counts inside one transaction.
 * Afterwards it can move the file into a repository folder, based on the _movingToRepository flag
 * that Import sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SBProtocol;
using ServiceStack.OrmLite;

namespace DataEngine
{
    public class ImporterGUI : AsyncDBWithGUI
    {
        /// <summary>
        /// The same file name is reused for the archive target, so the archived copy keeps its
        /// original name.
        /// </summary>
        private string _importFile = Path.Combine(Application.StartupPath, StringLookup.gh(-2144079041));
        private bool _movingToRepository;

        public ImporterGUI(Abacus.Common.ILog ilog, Control ctl, DbManager dBManager) : base(ilog, ctl, dBManager)
        {
            TitleText = StringLookup.gh(-2144079061);
        }

        public bool FileExists
        {
            get
            {
                return File.Exists(_importFile);
            }
        }

        public void Import(bool MovingToRepository)
        {
            _movingToRepository = MovingToRepository;
            // A missing file shows an error box and nothing starts, so no progress events fire.
            if (!FileExists)
            {
                MessageBox.Show(StringLookup.gh(-2144079035), StringLookup.gh(-2144079008), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            Start();
        }

        public override void StartInTask()
        {
            try
            {
                DataStorage storage = new DataStorage(_ilog);
                storage.Restore();
                // Sorted by clearance time so that older clearances are inserted first.
                List<OneDayClearenceHolder> holders = storage.GetAllClearances().OrderBy(h => h.ClrTime).ToList();
                _ilog.AddMessage(Abacus.Common.MessClass.Info, string.Format(StringLookup.gh(-2144078956), holders.Count));
                int processed = 0;
                // One connection and one transaction cover the whole run; an exception skips
                // Commit, so none of this run's rows are kept.
                using (System.Data.IDbConnection db = _dBManager.GetDb())
                using (System.Data.IDbTransaction transaction = db.OpenTransaction())
                {
                    foreach (OneDayClearenceHolder holder in holders)
                    {
                        if (_Stop)
                        {
                            // Stopping still reaches Commit, so clearances finished before the
                            // stop stay saved.
                            break;
                        }
                        holder.Restore();
                        // The percentage is taken before the current holder is counted: with 4
                        // holders it reports 0, 25, 50 and 75, and 100 comes only from the final
                        // state report.
                        double percent = (double)processed / holders.Count * 100d;
                        processed++;
                        // Copied to a local so that the null check and the call see the same
                        // delegate.
                        _progress?.Invoke(Actions.running, (int)percent, null);

                        Clearance clearance = _dBManager.CreateClearance(holder.ClrTime, holder.ClearenceID, holder.OperatorName, null);
                        _ilog.AddMessage(Abacus.Common.MessClass.Info, string.Format(StringLookup.gh(-2144078924), processed, holder.DisplayedString));
                        clearance.SerialNumber = holder.ClearenceID;
                        // Saved first without references so that clearance.Id is filled in for the
                        // machine rows below.
                        db.Save(clearance, false);
                        bool usesExpected = false;

                        foreach (ClearenceContainer container in holder._ClrConts)
                        {
                            OnePokerMachineContainer machine = new OnePokerMachineContainer()
                            {
                                PockerMachineNumber = container.ID,
                                PokerMachineName = container.Name,
                                Expected = container.Expected,
                                Registered = container.Registered
                            };
                            // A single machine with a positive Expected value marks the whole
                            // clearance as using expected amounts.
                            if (container.Expected > 0)
                            {
                                usesExpected = true;
                            }
                            machine.ClearanceId = clearance.Id;
                            db.Save(machine, false);
                            clearance.MachineConts.Add(machine);
                            // Barcode rows take machine.Id, which is set only by the machine save
                            // above; the barcode text doubles as the image file name.
                            machine.Barcodes = container.BarCodes.Select(b => new BarcodeContainer()
                            {
                                BarCode = b.BarCode,
                                ImageFileName = b.BarCode,
                                OnePokerMachineContainerId = machine.Id
                            }).ToList();
                            machine.Notes = new List<NoteContainer>();
                            foreach (int denomination in container.DemominationCountDict.Keys)
                            {
                                int count = container.DemominationCountDict[denomination];
                                // Zero counts are skipped, so a dictionary of {10: 3, 20: 0}
                                // stores one note row for denomination 10 with count 3.
                                if (count != 0)
                                {
                                    NoteContainer note = new NoteContainer()
                                    {
                                        Denomination = denomination,
                                        Count = count,
                                        OnePokerMachineContainerId = machine.Id
                                    };
                                    machine.Notes.Add(note);
                                }
                            }
                            db.SaveAll(machine.Barcodes);
                            db.SaveAll(machine.Notes);
                        }
                        clearance.IsUsedExpected = usesExpected;
                        // Saved again with references on, writing the IsUsedExpected flag worked
                        // out over all machines.
                        db.Save(clearance, true);
                    }
                    transaction.Commit();
                }
                if (_Stop)
                {
                    // A cancelled run leaves the import file where it is.
                    _progress.Invoke(Actions.canceled, 100, null);
                }
                else
                {
                    if (_movingToRepository)
                    {
                        string repository = Path.Combine(Application.StartupPath, StringLookup.gh(-2144078910));
                        // Creating a directory that already exists does nothing, and an earlier
                        // archived file is deleted because File.Move throws when the target
                        // exists.
                        Directory.CreateDirectory(repository);
                        string target = Path.Combine(repository, StringLookup.gh(-2144079041));
                        if (File.Exists(target))
                        {
                            File.Delete(target);
                        }
                        File.Move(_importFile, target);
                    }
                    _progress.Invoke(Actions.complete, 100, null);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and no canceled or complete state is reported in this
                // case.
                _ilog.AddMessage(Abacus.Common.MessClass.Error, string.Format(StringLookup.gh(-2144078863), ex.Message, ex.StackTrace));
            }
            finally
            {
                // Reset so that the next Import does not stop at once.
                _Stop = false;
            }
        }
    }
}
