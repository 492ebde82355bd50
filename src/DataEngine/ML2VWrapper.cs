/*
 * Reads note-counting results from a serially connected device and forwards them as totals. ML2V
 * parses result lines into denomination counts. It raises RxData whenever its base raises
 * RxDataIntern. ML2VWrapper owns one ML2V, sets its baud rate and relays every RxData to the
 * data-ready callback it was built with.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using SBProtocol;
using DBEngine;
using static SBProtocol.Result_Data;

namespace DataEngine
{
    public class ML2V : BasePrtComms
    {
        public event Action<ToTalContainer> RxData;

        public ML2V(Abacus.Common.ILog ilg):base(ilg)
        {
            RxDataIntern += ML2V_RxDataIntern;
        }
        private void ML2V_RxDataIntern(ToTalContainer TT)
        {
            if(RxData !=null)
            {
                RxData(TT);
            }
        }
        protected override bool StartConversion()
        {
            return false;
        }

        /// <summary>
        /// Skips lines until one holds the head token, then reads one denomination/count pair per
        /// line. Parsing stops at the first batch-total line met after at least one pair, and a
        /// total line before any pair is skipped. BMixMode picks which total token ends the
        /// section. A data line is trimmed and split on the delimiter with empty parts dropped.
        /// chunks[1] and chunks[3] become denomination and count, so chunks A, 20, B, 5 give
        /// denomination 20 with count 5. Fewer than four chunks or non-numeric text throws out of
        /// this method.
        /// </summary>
        protected override List<DenominationContainer> DoNotes(string[] lines, bool BMixMode)
        {
            _BuffList.Clear();
            int i;
            int e;
            string currline;
            List<DenominationContainer> DCLST = new List<DenominationContainer>();
            bool B1st = false;
            bool BMADEIT = false;



            for (i = 0; i < lines.Length; i++)
            {
                currline = lines[i];
                if (!B1st)
                {
                    if (currline.IndexOf(ResultsFile.__HeadToken) != -1)
                    {
                        // The head-token line itself is never parsed, because the else branch only
                        // runs on later lines.
                        B1st = true;
                    }
                }
                else if (B1st)
                {
                    e = -1;
                    if (BMixMode)
                    {
                        e = currline.IndexOf(ResultsFile._BatchTotalToken);
                    }
                    else
                    {
                        e = currline.IndexOf(ResultsFile.__BatchTotalToken);
                    }
                    if (e != -1 && BMADEIT)
                    {
                        break;
                    }
                    //1st section has sum
                    //line 2 has my breakdown
                    if (e == -1)
                    {
                        string[] ss = { ResultsFile.__delimitertoken };
                        currline = currline.Trim();
                        string[] chunks = currline.Split(ss, StringSplitOptions.RemoveEmptyEntries);
                        int Denomination = int.Parse(chunks[1]);
                        int Notescount = int.Parse(chunks[3]);
                        DenominationContainer DC = new DenominationContainer() { Denomination = Denomination, NotesCount = Notescount };
                        DCLST.Add(DC);
                        BMADEIT = true;
                    }
                }
            }
            // Reset whether or not any pair was found, before the list is returned.
            _RxStarted = false;
            return DCLST;
        }
    }

    public class ML2VWrapper : DeviceCommunicator
    {
        private ML2V _ml2;

        public ML2VWrapper(Abacus.Common.ILog ilg, Action<ToTalContainer> DataReady) : base(ilg, DataReady)
        {
            _ml2 = new ML2V(ilg);
            _ml2.RxData += _ml2_RxData;
            // Create reads this value back when it sets the port, so this device opens at 115200.
            _ml2.BaudRate = 115200;
        }

        public ML2V GetML2()
        {
            return _ml2;
        }
        public override bool BusyProcessingData
        {
            get => _ml2.BusyProcessingData;
            set => _ml2.BusyProcessingData = value;
        }

        public override void Open()
        {
            _ml2.Open();
        }

        public void SetPort(string port)
        {
            _ml2.Set(port, _ml2.BaudRate);
        }
        private void _ml2_RxData(ToTalContainer TT)
        {
            _DataReady?.Invoke(TT);
        }

        public override void Simulate(SimulateRequest sr)
        {
           _ml2.Simulate(sr);
        }

        public override void Dispose()
        {
            if(_ml2 !=null)
            {
                // Unsubscribes before disposing, so no total reaches the callback through this
                // wrapper after disposal starts.
                _ml2.RxData -= _ml2_RxData;
                _ml2.Dispose();
            }
        }
    }
}
