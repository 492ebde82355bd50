/*
 * Holds the tester's configuration as one OrmLite row with an auto-increment Id. It covers
 * operator, port, display, barcode, ticket and expected-value options, plus a list of SettItem
 * rows that forms the per-machine clearance template. Every property wraps a plain field with no
 * validation and no change notification, so bound controls do not refresh when values are set in
 * code. The constructor supplies the only non-default values: an empty template and a baud rate of
 * 57600.
 */
using Abacus.Common;
using SBProtocol;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;

using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DataEngine
{
    /// <summary>
    /// Runtime serializers copy the backing fields directly rather than calling the property
    /// setters.
    /// </summary>
    [Serializable]
    public class TesterSettings
    {
        int _Id;
        /// <summary>
        /// The database assigns Id on insert, so a new object has 0 until it is saved, and
        /// SettItem.TesterSettingsId must take this value to link template rows.
        /// </summary>
        [ServiceStack.DataAnnotations.AutoIncrement()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        string _OperatorsName;
        public string OperatorsName
        {
            get
            {
                return _OperatorsName;
            }
            set
            {
                _OperatorsName = value;
            }
        }

        /// <summary>
        /// Stored as text with no format check, and null until assigned.
        /// </summary>
        string _LastCurentID;
        public string LastCurentID
        {
            get
            {
                return _LastCurentID;
            }
            set
            {
                _LastCurentID = value;
            }
        }

        /// <summary>
        /// Kept as a raw integer, and nothing here checks its range.
        /// </summary>
        int _SplitterPos;
        public int SplitterPos
        {
            get
            {
                return _SplitterPos;
            }
            set
            {
                _SplitterPos = value;
            }
        }

        bool _WriteToFile;
        public bool WriteToFile
        {
            get
            {
                return _WriteToFile;
            }
            set
            {
                _WriteToFile = value;
            }
        }

        bool _LastMessOnTop;
        public bool LastMessOnTop
        {
            get
            {
                return _LastMessOnTop;
            }
            set
            {
                _LastMessOnTop = value;
            }
        }

        /// <summary>
        /// Any integer is accepted; the constructor sets 57600, and 0 appears only if a loaded or
        /// assigned value overwrites it.
        /// </summary>
        int _BaudRate;
        public int BaudRate
        {
            get
            {
                return _BaudRate;
            }
            set
            {
                _BaudRate = value;
            }
        }

        /// <summary>
        /// Port is free text, null by default, and is not checked against the ports present on the
        /// machine.
        /// </summary>
        string _Port;
        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }

        bool _AutoScanOn;
        public bool AutoScanOn
        {
            get
            {
                return _AutoScanOn;
            }
            set
            {
                _AutoScanOn = value;
            }
        }

        bool _EnterRegist;
        public bool EnterRegist
        {
            get
            {
                return _EnterRegist;
            }
            set
            {
                _EnterRegist = value;
            }
        }

        bool _SoundWhenCounting;
        public bool SoundWhenCounting
        {
            get
            {
                return _SoundWhenCounting;
            }
            set
            {
                _SoundWhenCounting = value;
            }
        }

        string _PokerMachineSoftware;
        public string PokerMachineSoftware
        {
            get
            {
                return _PokerMachineSoftware;
            }
            set
            {
                _PokerMachineSoftware = value;
            }
        }

        /// <summary>
        /// Defaults to false both as a field and, explicitly, in the constructor.
        /// </summary>
        bool _DisplayDeleteClearanceButton;
        public bool DisplayDeleteClearanceButton
        {
            get
            {
                return _DisplayDeleteClearanceButton;
            }
            set
            {
                _DisplayDeleteClearanceButton = value;
            }
        }

        bool _UseBarcode;
        public bool UseBarcode
        {
            get
            {
                return _UseBarcode;
            }
            set
            {
                _UseBarcode = value;
            }
        }

        bool _UseVariants;
        public bool UseVariants
        {
            get
            {
                return _UseVariants;
            }
            set
            {
                _UseVariants = value;
            }
        }

        bool _Autoscroll;
        public bool Autoscroll
        {
            get
            {
                return _Autoscroll;
            }
            set
            {
                _Autoscroll = value;
            }
        }

        /// <summary>
        /// Both file settings hold paths exactly as entered and are null by default; nothing here
        /// checks that the files exist.
        /// </summary>
        string _ExpectedValsFile;
        public string ExpectedValsFile
        {
            get
            {
                return _ExpectedValsFile;
            }
            set
            {
                _ExpectedValsFile = value;
            }
        }

        string _ExpectedFormatFile;
        public string ExpectedFormatFile
        {
            get
            {
                return _ExpectedFormatFile;
            }
            set
            {
                _ExpectedFormatFile = value;
            }
        }

        bool _UseExpectedTicket;
        public bool UseExpectedTicket
        {
            get
            {
                return _UseExpectedTicket;
            }
            set
            {
                _UseExpectedTicket = value;
            }
        }

        /// <summary>
        /// OrmLite maps the column by property name, so the leading underscore is part of the
        /// stored name, and renaming the property changes which column it reads.
        /// </summary>
        Machine __Machine;
        public Machine _Machine
        {
            get
            {
                return __Machine;
            }
            set
            {
                __Machine = value;
            }
        }

        int _TicketStackerNumber;
        public int TicketStackerNumber
        {
            get
            {
                return _TicketStackerNumber;
            }
            set
            {
                _TicketStackerNumber = value;
            }
        }

        bool _TicketSaveImages;
        public bool TicketSaveImages
        {
            get
            {
                return _TicketSaveImages;
            }
            set
            {
                _TicketSaveImages = value;
            }
        }

        /// <summary>
        /// Reference makes OrmLite keep this list in the SettItem table, joined by
        /// SettItem.TesterSettingsId, rather than in this row. It is filled only by
        /// reference-loading calls such as LoadSelect or LoadSingleById, and written only by Save
        /// with references enabled.
        /// </summary>
        List<SettItem> _ClearenceTemplate;
        [ServiceStack.DataAnnotations.Reference]
        public List<SettItem> ClearenceTemplate
        {
            get
            {
                return _ClearenceTemplate;
            }
            set
            {
                _ClearenceTemplate = value;
            }
        }

        public TesterSettings()
        {
            // Starting with an empty list lets code add template rows without a null check, and a
            // plain OrmLite select leaves the list empty rather than null.
            ClearenceTemplate = new List<SettItem>();
            DisplayDeleteClearanceButton = false;
            BaudRate = 57600;
        }
    }
}
