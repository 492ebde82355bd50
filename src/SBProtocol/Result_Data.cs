/*
 * Wraps a received RESULT_DATA frame and decodes BCD counts from it on demand. FromBytesToObj
 * keeps the raw bytes, and every property reads fixed offsets from them, so FromBytesToObj must
 * run before any getter. AllNotes splits the bytes after offset 15 into a table of two-byte
 * current counts followed by a table of four-byte previous counts.
 */
using System.Collections.Generic;
using System.Linq;

namespace SBProtocol
{
    public class Result_Data : BaseCommand
    {
        byte[] _BAR;

        public Result_Data()
            : base()
        {
            SetCommand(SBComms.RESULT_DATA);
        }

        public override void FromBytesToObj(byte[] bar)
        {
            _BAR = bar;
        }

        public int NumberOfNotesInRejectPocket
        {
            get
            {
                // Two-byte BCD field at index 11; the stacker count follows at index 13.
                return FromBCDToUInt16(_BAR, 11);
            }
        }

        public int NumberOfNotesInOutputStacker
        {
            get
            {
                return FromBCDToUInt16(_BAR, 13);
            }
        }

        public class DenominationContainer
        {
            public int NotesCount;
            public int Denomination;

            public override string ToString()
            {
                return "{Denomination:" + Denomination.ToString() + "; " +
                  "NotesCount:" + NotesCount.ToString() + "}";
            }
        }

        public class NotesContainer
        {
            public DenominationContainer[] _Current;
            public DenominationContainer[] _Previous;

            public override string ToString()
            {
                // A container whose _Previous is still null prints as {NULL} without reading
                // _Current.
                if (_Previous == null)
                    return "{NULL}";

                string ret = "[";
                foreach (DenominationContainer m in _Current)
                {
                    ret += m.ToString();
                }
                ret += "];[";
                foreach (DenominationContainer m in _Previous)
                {
                    ret += m.ToString();
                }

                return ret;
            }
        }

        public NotesContainer AllNotes
        {
            get
            {
                int offset;
                List<DenominationContainer> current;

                NotesContainer cnt = new NotesContainer();

                // Each denomination takes 2 + 4 bytes, and the final two bytes belong to neither
                // table. For example, a 77-byte frame gives (77 - 17) / 6 = 10, with current
                // counts in bytes 15..34 and previous counts in 35..74. Frames shorter than 23
                // bytes give zero or less, so both loops are skipped.
                int NumberOfDnom = (_BAR.Length - 2 - 15) / 6;


                offset = 15;


                current = new List<DenominationContainer>();
                for (int i = 0; i < NumberOfDnom; i++)
                {
                    DenominationContainer dc = new DenominationContainer();
                    dc.NotesCount = FromBCDToUInt16(_BAR, offset);
                    // Denomination holds the position in the table, not a currency value.
                    dc.Denomination = i;
                    offset += 2;
                    current.Add(dc);
                }
                cnt._Current = current.ToArray();

                // Clearing is harmless because ToArray already copied the first table, and offset
                // carries on straight after it.
                current.Clear();
                for (int i = 0; i < NumberOfDnom; i++)
                {
                    DenominationContainer dc = new DenominationContainer();
                    dc.NotesCount = (int)FromBCDToUInt32(_BAR, offset);
                    dc.Denomination = i;
                    offset += 4;
                    current.Add(dc);
                }
                cnt._Previous = current.ToArray();

                return cnt;
            }
        }
    }
}
