/*
 * Builds a counting result from a SimulateRequest, so the rest of the program can run without a
 * device. Each tuple in the request pairs a sample container with how many times to repeat it.
 */
using Abacus.Common;
using SBProtocol;
using static SBProtocol.Result_Data;
using System;
using System.Collections.Generic;

namespace DataEngine
{
    public class Simul
    {
        public static ToTalContainer CreateDummyTotalContainer(SimulateRequest sr)
        {
            ToTalContainer tc = new ToTalContainer();

            if (sr.Notes != null)   // если надо подготовить архив купюр
            {
                tc.Notes = new List<DenominationContainer>();

                // With Item2 set to 3 and a container Count of 10, three identical entries of 10
                // notes each are added.
                for (int i = 0; i < sr.Notes.Item2; i++)
                {
                    tc.Notes.Add(new DenominationContainer { Denomination = sr.Notes.Item1.Denomination, NotesCount = sr.Notes.Item1.Count });
                }
            }

            if (sr.Tickets != null)
            {
                tc.BarCodes = new List<string>();
                for (int i = 0; i < sr.Tickets.Item2; i++)
                {
                    // Every simulated ticket gets the same fixed barcode text, and the
                    // BarcodeContainer in Item1 is not read.
                    tc.BarCodes.Add("IAMATICKET");
                }
            }

            return tc;
        }
    }

    public class SimulateRequest
    {
        Tuple<NoteContainer, int> _Notes;
        Tuple<BarcodeContainer, int> _Tickets;

        public Tuple<NoteContainer, int> Notes { get => _Notes; set => _Notes = value; }
        public Tuple<BarcodeContainer, int> Tickets { get => _Tickets; set => _Tickets = value; }
    }
}
