/*
 * Builds and opens the communicator for the chosen machine type, and saves ticket images that
 * machines report to the mapped network drive. Create picks the device class, sets its port,
 * stacker and image options from the tester settings, and routes image events to SaveImage.
 * SaveImage turns the OCR barcode into a name and asks GenerateFileName for a path made from the
 * mapped drive, the current clearance and the machine number. It retries up to ten times. The
 * database manager must have a current machine, and the two-argument overload also needs a current
 * clearance, or no file name is built.
 */
using System;
using System.IO;
using LDX.SRC.Main;
using LDX.SRC.DataClasses;
using static SBProtocol.Result_Data;
using DBEngine;
using SBProtocol;

namespace DataEngine
{
    public class MachineFactory
    {
        private Abacus.Common.ILog _ilg;

        private Action<ToTalContainer> _DataReady;

        /// <summary>
        /// Shared source of the random suffix given to images without a positive barcode.
        /// </summary>
        private Random _r = new Random();

        private DbManager _DbManager;

        private LDXImageFormat _LDXFormat;

        public MachineFactory(Abacus.Common.ILog ilg, DbManager DbManager, Action<ToTalContainer> DataReady)
        {
            _ilg = ilg;
            _DataReady = DataReady;
            _DbManager = DbManager;
        }

        /// <summary>
        /// Returns null for a machine type not listed. The communicator is assigned right after
        /// construction, so if setup or Open then throws, the error is logged and the partly set-up
        /// object is still returned.
        /// </summary>
        public virtual DeviceCommunicator Create(TesterSettings sett, Machine machine)
        {
            DeviceCommunicator dc = null;
            try
            {
                switch (machine)
                {
                    case Machine.Lidix:
                        var LDX = new LIDIXCommEx(_ilg, sett, _DataReady);
                        dc = LDX;
                        LDX.Imageformat = _LDXFormat;
                        // With barcodes on, the configured stacker number is cast straight to the
                        // option enum; otherwise Ticket_NA is used.
                        LDX.TicketStackerOption = (sett.UseBarcode ? (TicketStackerOptions)sett.TicketStackerNumber : TicketStackerOptions.Ticket_NA);
                        LDX.SaveImages = sett.TicketSaveImages;
                        // Every image this device reports is saved through SaveImage under a
                        // generated name.
                        LDX.ImageReady = ((GenericContainer X) =>
                        {
                            SaveImage(X);
                        });
                        break;
                    case Machine._Mylan:
                        ML2V PC = null;
                        dc = new ML2VWrapper(_ilg, _DataReady);
                        PC = ((ML2VWrapper)dc).GetML2();
                        // Uses the baud rate the wrapper set in its constructor.
                        PC.Set(sett.Port, PC.BaudRate);
                        break;

                    case Machine._2VL:
                        dc = new SBWrapper(_ilg, _DataReady);
                        ((SBWrapper)dc).GetPrtComms().Set(sett.Port, 9600);
                        break;
                    default:
                        break;
                }

                if (dc != null)
                    dc.Open();
            }
            catch (Exception ex)
            {
                _ilg.AddMessage(Abacus.Common.MessClass.Error,"Create: " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return dc;
        }

        /// <summary>
        /// Gives the same name SaveImage would build, without saving anything; returns null if
        /// naming fails.
        /// </summary>
        private string SetFileName(long BarCode, bool BWrite)
        {
            string file = null;
            try
            {
                string newName = RemoveLeadingZeros(BarCode);
                file = GenerateFileName(newName);
            }
            catch (Exception ex)
            {
                _ilg.AddMessage(Abacus.Common.MessClass.Error, "SetFileName " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return file;
        }

        private string RemoveLeadingZeros(long BarCode)
        {
            // A zero or negative barcode gets "Undefined" plus a random number from 0 to
            // 999999999, such as "Undefined48211". A positive barcode is returned as plain decimal
            // text, so 1234 gives "1234".
            if (BarCode <= 0)
            {
                int x = _r.Next(1000000000);
                return "Undefined" + x.ToString();
            }
            return BarCode.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dummyFile"></param>
        public void SimulateImageWriting(string dummyFile, long BarCode)
        {
            // The image goes through the same naming and saving path as one reported by a device,
            // with the given barcode as its OCR value.
            GenericContainer GC = new GenericContainer();
            GC.SetOCR(BarCode);

            GC.CreateFromFile(dummyFile);
            SaveImage(GC);
        }

        /// <summary>
        /// Each pass recomputes the name, so an image without a positive barcode gets a new random
        /// name on every retry. After the tenth failed save, n reaches 10 and the loop ends. bsave
        /// stays true, and the error is logged with the last name tried. The image bytes are
        /// dropped in finally whether the save worked, failed or threw.
        /// </summary>
        private void SaveImage(GenericContainer GC)
        {
            int n = 0;
            bool bsave = true;
            string fn = null;
            try
            {
                while (true)
                {
                    long BarCode = GC.GetOCR();
                    string newName = RemoveLeadingZeros(BarCode);
                    fn = GenerateFileName(newName);

                    if (GC.SaveRaw(fn))
                    {
                        bsave = false;
                        break;
                    }
                    else
                    {
                        _ilg.AddMessage(Abacus.Common.MessClass.Warning, "SaveImage " + n);
                        n++;
                        if(n>9)
                        {
                            break;
                        }
                    }
                }

                if (bsave)
                {
                    _ilg.AddMessage(Abacus.Common.MessClass.Error, "SaveImage Failedto find filename " + fn);
                }
            }
            catch (Exception ex)
            {
                _ilg.AddMessage(Abacus.Common.MessClass.Error, "SaveImage " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                GC.imageBytes = null;
            }
        }

        /// <summary>
        /// Needs the current machine; without it, or on any exception, the error is logged and null
        /// is returned. Whether the name is for BMP follows _LDXFormat.
        /// </summary>
        public string GenerateFileName(string barCode)
        {
            string fileName = null;
            try
            {
                if (_DbManager.CurrentPockerMachine == null)
                {
                    _ilg.AddMessage(Abacus.Common.MessClass.Error, "can not create filename, null express machine");
                    return null;
                }
                string mappedDrive = JObjSaver.BaseSettings<DataEngine.SRC.DeviceFactory.AbacusAppGeneralSettings>.Instance().NetworkMappedDrive;

                string displayedString = ClearanceExt.DisplayedString(_DbManager.CurrentClearance);
                fileName = DBEngine.Util.GenerateImageFileName(mappedDrive, displayedString, _DbManager.CurrentPockerMachine.PockerMachineNumber, barCode, _LDXFormat == LDXImageFormat.BMP);
            }
            catch (Exception ex)
            {
                _ilg.AddMessage(Abacus.Common.MessClass.Error, "GenerateFileName: " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return fileName;
        }

        /// <summary>
        /// Also requires a current clearance, and creates the folder of the built path when it is
        /// missing, so the caller can write straight to the returned name.
        /// </summary>
        public string GenerateFileName(string barCode,bool isBmp)
        {
            string fileName = null;
            try
            {
                if (_DbManager.CurrentClearance == null)
                {
                    _ilg.AddMessage(Abacus.Common.MessClass.Error, "can not create filename, null _CurrentClearance");
                    return null;
                }
                if (_DbManager.CurrentPockerMachine == null)
                {
                    _ilg.AddMessage(Abacus.Common.MessClass.Error, "can not create filename, null express machine");
                    return null;
                }
                string mappedDrive = JObjSaver.BaseSettings<DataEngine.SRC.DeviceFactory.AbacusAppGeneralSettings>.Instance().NetworkMappedDrive;

                string displayedString = ClearanceExt.DisplayedString(_DbManager.CurrentClearance);
                fileName = DBEngine.Util.GenerateImageFileName(mappedDrive, displayedString, _DbManager.CurrentPockerMachine.PockerMachineNumber, barCode, isBmp);

                string directory = Path.GetDirectoryName(fileName);
                if(Directory.Exists(directory)==false)
                {
                    Directory.CreateDirectory(directory);
                }
            }
            catch (Exception ex)
            {
                _ilg.AddMessage(Abacus.Common.MessClass.Error, "GenerateFileName: " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return fileName;
        }
    }
}
