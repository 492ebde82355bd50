/*
 * Defines one row of a clearance template, holding a machine number, a machine name and an
 * expected value. OrmLite stores it as a child of TesterSettings, and forms can bind to it through
 * PropertyChanged. The machine fields and Expected raise change events from their setters, while
 * the two key properties change silently.
 */
using Abacus.Common;
using GenericSaveForm;
using SBProtocol;
using static SBProtocol.Result_Data;
using ServiceStack.OrmLite;
using System;
using System.ComponentModel;
using System.IO.Compression;
using System.Windows.Forms;

namespace DataEngine
{
    public class SettItem : INotifyPropertyChanged
    {
        int _Id;
        [ServiceStack.DataAnnotations.AutoIncrement]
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

        int _TesterSettingsId;
        /// <summary>
        /// The foreign key cascades, so deleting or renumbering a TesterSettings row also deletes
        /// or updates its template rows in the database.
        /// </summary>
        [ServiceStack.DataAnnotations.Index]
        [ServiceStack.DataAnnotations.ForeignKey(typeof(TesterSettings), OnDelete = "CASCADE", OnUpdate = "CASCADE")]
        public int TesterSettingsId
        {
            get
            {
                return _TesterSettingsId;
            }
            set
            {
                _TesterSettingsId = value;
            }
        }

        public int MachineNo
        {
            get
            {
                return _MachineNo;
            }
            set
            {
                // Only MachineNo is announced here, so a binding to MachineNoStr refreshes only
                // when that property itself is set.
                _MachineNo = value;
                OnFormChanged("MachineNo");
            }
        }
        public int _MachineNo;
        public string MachineNoStr
        {
            get
            {
                // Zero is shown as an empty string, so an unset machine number displays as a blank
                // cell.
                if (MachineNo == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return MachineNo.ToString();
                }
            }
            set
            {
                int tn = 0;
                // Text that does not parse, including empty text, leaves tn at 0, so the number is
                // cleared rather than rejected; for example "12a" stores 0 and then reads back as
                // empty.
                int.TryParse(value, out tn);
                MachineNo = tn;
                OnFormChanged("MachineNoStr");
            }
        }

        string _MachineName;
        public string MachineName
        {
            get
            {
                return _MachineName;
            }
            set
            {
                _MachineName = value;
                OnFormChanged("MachineName");
            }
        }

        int _Expected;
        public int Expected
        {
            get
            {
                return _Expected;
            }
            set
            {
                _Expected = value;
                OnFormChanged("Expected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnFormChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            // For example, machine 7 named Slot with 100 expected gives "7 Slot 100".
            return MachineNo.ToString() + " " + MachineName + " " + Expected.ToString();
        }
    }
}
