/*
 * Persisted clearance record whose machine containers are attached through an OrmLite reference,
 * plus two fields used only in memory.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;

namespace DataEngine
{
    public class Clearance
    {
        [AutoIncrement]
        public int Id { get; set; }
        public string OperatorName { get; set; }
        public DateTime Date { get; set; }
        public int SerialNumber { get; set; }
        public bool IsUsedExpected { get; set; }
        public string ExpectedValFile { get; set; }
        public string FormatFile { get; set; }

        /// <summary>
        /// Linked to the child containers through their ClearanceId.
        /// </summary>
        [Reference]
        public List<OnePokerMachineContainer> MachineConts { get; set; }

        /// <summary>
        /// Ignore keeps Tag and Unlocked out of the table.
        /// </summary>
        [Ignore]
        public object Tag { get; set; }

        [Ignore]
        public bool Unlocked { get; set; }

        public override string ToString()
        {
            // For example, serial 7 by operator Oper gives "#7 ", then the date, then " - Oper".
            return $"#{SerialNumber} {Date} - {OperatorName}";
        }
    }

}
