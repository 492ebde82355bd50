/*
 * Listens to a device server for sensor, image, connection and progress events, gathers the
 * stacker results it reports, and turns them into one total for the data-ready callback. Clearing
 * sensor S1 or S2 pulls the pending ticket-stacker or note-stacker results into a shared buffer.
 * Clearing S39 schedules Handle on the thread pool after a short wait. Handle drains that buffer,
 * publishes the total and then clears the server, so each batch is sent once. The image, stacker
 * and format properties pass straight through to the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LDX.SRC.DataClasses;
using LDX.SRC.Main;
using static SBProtocol.Result_Data;
using SBProtocol;
using DBEngine;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DataEngine
{
    public class LIDIXCommEx : DeviceCommunicatorWithImages, Abacus.Common.ILog, ILogLDX
    {
        private LCMSLCommServer lsc;
        /// <summary>
        /// Holds stacker results between sensor events; the SysInfoReady handler fills it and
        /// Handle empties it on a pool thread.
        /// </summary>
        List<CurrencyContaner> currlistTEMP = new List<CurrencyContaner>();

        /// <summary>
        /// Milliseconds that Delay waits after an S39 clear before it builds the total.
        /// </summary>
        private int TimeToWait = 350;

        public LIDIXCommEx(Abacus.Common.ILog ilg, TesterSettings sett, Action<ToTalContainer> DataReady):base(ilg, sett, DataReady)
        {
            _sett = sett;
            // The server is given this instance, which implements the two logging interfaces
            // declared on the class.
            lsc = new LCMSLCommServer(this);

            //Step 1 subscribe to the ImageReady delegate using an anonymous method
            lsc.ImageReady = ((GenericContainer Images) =>
            {
                ImageReady?.Invoke(Images);
            });

            lsc.Connected = ((bool ok) => { Connected?.Invoke(ok); });
            lsc.SysInfoReady = ((LAN_SYSTEMINFO SI) =>
            {
                try
                {
                    if (SI.IsSensorCleared(Sensor.S1))
                    {
                        var LastSResults = lsc.GetResultData(Stackers.Ticket_Stacker);
                        lock (currlistTEMP)
                        {
                            currlistTEMP.AddRange(LastSResults);
                        }
                    }
                    if (SI.IsSensorCleared(Sensor.S2))
                    {
                        var LastfdResults = lsc.GetResultData(Stackers.Note_Stacker);
                        lock (currlistTEMP)
                        {
                            currlistTEMP.AddRange(LastfdResults);
                        }
                    }

                    // Handle runs off this thread after TimeToWait, so any S1 or S2 results
                    // gathered in this same event are already in the buffer when it reads it.
                    if (SI.IsSensorCleared(Sensor.S39))
                    {
                        Task.Run(Delay);
                    }
                }
                catch (Exception ex)
                {
                    _ilg.AddMessage(Abacus.Common.MessClass.Error, nameof(LCMSLCommServer.SysInfoReady)+":"+ex.Message + Environment.NewLine + ex.StackTrace);
                }
            });
            lsc.Progress = ProgressM;
        }

        public override bool SaveImages
        {
            get => lsc.SaveImages;
            set => lsc.SaveImages = value;
        }

        public override TicketStackerOptions TicketStackerOption
        {
            get => lsc.TicketStackerOption;
            set => lsc.TicketStackerOption = value;
        }
        public override LDXImageFormat Imageformat
        {
            get => lsc.Imageformat;
            set => lsc.Imageformat = value;
        }

        private void Handle()
        {
            try
            {
                ToTalContainer TT = new ToTalContainer();

                TT.BarCodes = new List<string>();
                TT.Notes = new List<DenominationContainer>();
                // Tickets and notes are split here. A batch of two tickets and three notes gives
                // two barcodes and three note entries.
                lock (currlistTEMP)
                {
                    currlistTEMP.ForEach(a =>
                    {
                        if (a.IsTicket)
                        {

                            // A ticket's barcode is normally its denomination as text. A negative
                            // denomination instead takes the image file name without folder or
                            // extension, so -1 with "D:\img\00123.jpg" gives "00123".
                            string barcode = a.Denomination.ToString();
                            //SO I CAN USE NEGATIVE VALUES FOR DENOMINATION
                            if (a.Denomination < 0)
                            {
                                barcode = Path.GetFileNameWithoutExtension(a.ImageFileName);
                            }

                            TT.BarCodes.Add(barcode);
                        }
                        else
                        {
                            // Each note becomes its own entry with count 1 and its denomination cut to
                            // int, so three 20 notes give three entries, not one entry with count 3.
                            DenominationContainer dc = new DenominationContainer() { Denomination = (int)a.Denomination, NotesCount = 1 };
                            TT.Notes.Add(dc);
                        }
                    });

                    // The buffer is cleared before the callback runs and lsc.Clear runs after it. An
                    // exception thrown by the callback skips lsc.Clear and is only logged.
                    currlistTEMP.Clear();
                }
                _DataReady?.Invoke(TT);
                lsc.Clear();
            }
            catch (Exception ex)
            {
                _ilg.AddMessage(Abacus.Common.MessClass.Error, nameof(Handle) + "'" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        public void AddMessage(Abacus.Common.MessClass mc, string mess) => _ilg.AddMessage(mc, mess);

        public void SendAsync(MessageLevel mc, string mes)
        {
            AddMessage((Abacus.Common.MessClass)mc, mes);
        }
        public override void Dispose()
        {
            lsc.Dispose();
            base.Dispose();
        }

        void Delay()
        {
            Thread.Sleep(TimeToWait);
            Handle();
        }
        void ProgressM(Stackers stacker, int count)
        {
             Progress?.Invoke(stacker, count);
        }
    }
}
