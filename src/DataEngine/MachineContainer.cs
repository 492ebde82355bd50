/*
 * Defines the database rows for note counts and for tellers' machines, mapped by
 * ServiceStack.OrmLite through its attributes. Each NoteContainer row belongs to one
 * OnePokerMachineContainer row. MachineContainer also supplies a fixed sample list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;

namespace DataEngine
{
    /// <summary>
    /// One row per denomination and its note count under one parent row.
    /// </summary>
    public class NoteContainer
    {
        #region collumns
        [ServiceStack.DataAnnotations.AutoIncrement()]
        public int Id { get; set; }

        /// <summary>
        /// Deleting the parent row deletes its note rows, and changing the parent's key updates
        /// them. The column also carries its own index.
        /// </summary>
        [ServiceStack.DataAnnotations.ForeignKey(typeof(OnePokerMachineContainer), OnDelete = "CASCADE", OnUpdate = "CASCADE")]
        [Index()]
        public int OnePokerMachineContainerId { get; set; }


        public int Denomination { get; set; }
        public int Count { get; set; }

        #endregion
    }

    /// <summary>
    /// Row for one teller's machine; the database assigns Id on insert.
    /// </summary>
    public class MachineContainer
    {
        private int _ID;
        private int _MachineNumber;
        private string _MachineName;

        #region collumns
        [ServiceStack.DataAnnotations.AutoIncrement()]
        public int Id
        {
            get => _ID;
            set => _ID = value;
        }

        public int MachineNumber
        {
            get => _MachineNumber;
            set => _MachineNumber = value;
        }

        public string MachineName
        {
            get => _MachineName;
            set => _MachineName = value;
        }
        #endregion

        /// <summary>
        /// Returns thirteen new, unsaved entries, all with Id 0. The numbers skip 4, 6 and 8 to 10.
        /// A literal such as 01 is just 1, while the name keeps both digits, as in "teller01".
        /// </summary>
        public static List<MachineContainer> CreateDummyMachines()
        {
  
            return new List<MachineContainer>() 
            { 
            new MachineContainer() { MachineName = "teller01", MachineNumber = 01 },
            new MachineContainer() { MachineName = "teller02", MachineNumber = 02 },
            new MachineContainer() { MachineName = "teller03", MachineNumber = 03 },
            new MachineContainer() { MachineName = "teller05", MachineNumber = 05 },
            new MachineContainer() { MachineName = "teller07", MachineNumber = 07 },
            new MachineContainer() { MachineName = "teller11", MachineNumber = 11 },
            new MachineContainer() { MachineName = "teller12", MachineNumber = 12 },
            new MachineContainer() { MachineName = "teller13", MachineNumber = 13 },
            new MachineContainer() { MachineName = "teller14", MachineNumber = 14 },
            new MachineContainer() { MachineName = "teller15", MachineNumber = 15 },
            new MachineContainer() { MachineName = "teller16", MachineNumber = 16 },
            new MachineContainer() { MachineName = "teller17", MachineNumber = 17 },
            new MachineContainer() { MachineName = "teller18", MachineNumber = 18 }};
        }
    }
}
