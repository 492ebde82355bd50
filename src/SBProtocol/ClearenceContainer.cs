/*
 * Holds one cassette's counted banknotes as a denomination-to-count dictionary and its list of
 * barcoded tickets, and raises PropertyChanged so bound views refresh after each change. AddCount
 * and SetCount first mark the owning OneDayClearenceHolder dirty, so Parent must be set before
 * they are called. Sum and Difference are worked out on each read from the dictionary and
 * Expected. _BreakdownContainers adds a zero entry for every denomination of the currency that has
 * no count yet. Ticket images are kept in a folder built from the startup path, the parent's
 * DisplayedString and the cassette ID, and CleanUpBarcodeFiles deletes those whose name matches no
 * barcode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using SBProtocol;


namespace SBProtocol
{
    /// <summary>
    /// Cassette ID and Content
    /// </summary>
    public class ClearenceContainer : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Default shown until Name is assigned; the Name setter raises PropertyChanged only on a
        /// real change.
        /// </summary>
        string m_Name = "CashSampleName";
        bool m_counted = false;         //если банкнота посчитано - TRUE
        /// <summary>
        /// Excluded from XML serialization, so a deserialized object keeps the currency set by the
        /// parameterless constructor.
        /// </summary>
        [XmlIgnore]
        public CurrencyContainer _CurrencyContainer;                 //АВСТРАЛИЯ
        /// <summary>
        /// Keyed by denomination value as returned by the currency's GetValue, not by index; Sum
        /// multiplies each key by its count.
        /// </summary>
        Dictionary<int, int> m_DemominationCountDict = new Dictionary<int, int>();  //для подсчета количества банкнот
        /// <summary>
        /// Only set through Parent and read through GetParent; SetDirty, ClearDirty and
        /// GenerateImageFileName dereference it, so it must be assigned first.
        /// </summary>
        OneDayClearenceHolder _parent;        //для корректного путисохранения файлов для  BARCODE

        public ClearenceContainer()
        {
            // int.MinValue marks that no expected amount has been entered yet.
            Expected = int.MinValue;
            _CurrencyContainer = new AustraliaCurrencyContainer();
        }

        public OneDayClearenceHolder Parent { set { _parent = value; } }
        public OneDayClearenceHolder GetParent() { return _parent; }

        /// <summary>
        /// calls OneDayClearenceHolder.SetDirty();
        /// </summary>
        public void SetDirty()
        {
            _parent.SetDirty();
        }
        private void ClearDirty()
        {
            _parent.ClearDirty();
        }

        public string ImageName
        {
            // Picks the icon file shown for the cassette from its counted state.
            get { return Counted ? "Count.png" : "notCount.png"; }
        }

        public void DeleteBarcode(BarcodeContainer bcc)
        {
            m_BarCodes.Remove(bcc);
            // Raises PropertyChanged with an empty name, which by INotifyPropertyChanged
            // convention tells listeners that all properties may have changed, so TicketsCnt is
            // read again.
            UpdateRequired();
        }

        /// <summary>
        /// словарь : КЛЮЧ: ДЕНОМИНАЦИЯ; ЗНАЧЕНИЕ: КОЛИЧЕСТВО В КАССЕТЕ
        /// </summary>
        public Dictionary<int, int> DemominationCountDict
        {
            get { return m_DemominationCountDict; }
            set
            {
                // Replaces the dictionary instance without raising PropertyChanged; code still
                // holding the old reference keeps seeing the old counts.
                m_DemominationCountDict = value;
            }
        }


        List<BarcodeContainer> m_BarCodes = new List<BarcodeContainer>();

        public List<BarcodeContainer> BarCodes
        {
            get { return m_BarCodes; }
            set { m_BarCodes = value; }
        }

        public void UpdateRequired()
        {
            Update("");
        }

        /// <summary>
        /// стоит TRUE после подсчета
        /// </summary>
        public bool Counted
        {
            get { return m_counted; }
            // The change is signalled with an empty property name, so ImageName is refreshed as
            // well.
            set { m_counted = value; UpdateRequired(); }
        }

        /// <summary>
        /// Convert Denomi Nominal to VALUE for Currency Selected
        /// </summary>
        /// <param name="DIndex"></param>
        /// <returns></returns>
        public int ConvertDenomiIndexToValue(int DIndex)
        {
            // Maps a position in the currency's denomination list to its face value, as given by
            // the currency container set in the constructor.
            return _CurrencyContainer.GetValue(DIndex);
        }

        /// <summary>
        /// Builds the image file path for the barcode
        /// </summary>
        /// <param name="barCode"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public string GenerateImageFileName(string barCode, bool bmp = true)
        {
            string fext;
            OneDayClearenceHolder odc = GetParent();
            // Layout is startup folder, then the parent's DisplayedString, then the numeric
            // cassette ID. Example: ID 3, barCode "X1" and bmp true give
            // <startup>\<DisplayedString>\3\X1.bmp.
            string camImagesFolder = Application.StartupPath + "\\" + odc.DisplayedString + "\\"+ID;
            // The flag only picks the extension; false gives .tiff.
            if (bmp)
                fext = ".bmp";
            else
                fext = ".tiff";
            return Path.Combine(camImagesFolder, barCode + fext);
        }

        /// <summary>
        /// Удаляет файлы изображений, не имеющие штрихкодов.
        /// Файлы: с расширением BMP или TIFF.
        /// </summary>
        public void CleanUpBarcodeFiles()
        {
            try
            {
                // The placeholder barcode is only there to build a full path whose directory is
                // the cassette's image folder.
                string placeholderPath = GenerateImageFileName("aaa", true);
                string dirPath = Path.GetDirectoryName(placeholderPath);

                // With no folder there are no stored images, so nothing is deleted.
                if (!Directory.Exists(dirPath)) return;

                // Extensions are stripped so that file names can be compared directly with barcode
                // strings.
                List<string> fileNames = Directory.GetFiles(dirPath).ToList()
                                                    .Select(a => Path.GetFileNameWithoutExtension(a)).ToList();


                // Barcodes with a null value are left out, and the identity selector a => a makes
                // the string itself the matching key.
                Synchronizer<string, string> syncer = new Synchronizer<string, string>(

                    BarCodes.Select(a => a.BarCode)
                    .Where(a => a != null)
                    .ToList()
                    , fileNames, a => a);
                syncer.SyncItems((action, fileName) =>
                {
                    // Only removals act on the disk; names reported with any other action leave
                    // their files in place.
                    if (action == ItemAction.Remove)
                    {
                        // Баркод удален через ListBox: удаляем файл его изображения.
                        string imagePath = dirPath + "\\" + fileName + ".tiff";
                        // Tries .tiff first and then .bmp, the two extensions
                        // GenerateImageFileName can produce.
                        if (File.Exists(imagePath))
                        {
                            File.Delete(imagePath);
                        }
                        else
                        {
                            imagePath = dirPath + "\\" + fileName + ".bmp";
                            if (File.Exists(imagePath))
                            {
                                File.Delete(imagePath);
                            }
                        }
                    }
                }, null);
            }
            catch (Exception ex)
            {
                // Any failure, including an I/O error on delete, is rethrown with the cassette's
                // ID and Name appended and the original exception kept as the inner exception.
                throw new Exception(StringTable.dr(35800378) + ToString(), ex);
            }
        }

        public List<BreakDownCont> _BreakdownContainers
        {
            get
            {
                List<BreakDownCont> lst = new List<BreakDownCont>();

                // Walks the currency's denominations by index, so the list has one entry per
                // denomination in currency order, including denominations never counted.
                for (int j = 0; j < _CurrencyContainer.TotalCount; j++)
                {
                    int ndm = _CurrencyContainer.GetValue(j);
                    // Reading this property changes the dictionary by adding missing denominations
                    // with zero. Example: with 5 and 10 in the currency and only {10: 4} stored,
                    // the list is (5,0),(10,4) and the dictionary gains 5: 0.
                    if (!m_DemominationCountDict.ContainsKey(ndm))
                    {
                        m_DemominationCountDict.Add(ndm, 0);
                    }
                    BreakDownCont bdc = new BreakDownCont();
                    bdc.Denomination = ndm;
                    bdc.Count = m_DemominationCountDict[ndm];

                    lst.Add(bdc);
                }
                return lst;
            }
        }

        void Update(string m)
        {
            // No event is raised when nobody has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(m));
        }

        /// <summary>
        /// для добавления количества указанной денаминации в колекцию "DemominationCountDict"
        /// также вызывает " Update("Update:AddCount");  "
        /// </summary>
        /// <param name="Denomination"></param>
        /// <param name="Count"></param>
        public void AddCount(int Denomination, int Count)
        {
            // Requires Parent; with a null parent this throws before any count changes.
            SetDirty();
            // Example: with {50: 10}, AddCount(50, 5) leaves 15, while AddCount(20, 2) creates the
            // entry 20: 2. Negative counts are added as given.
            if (m_DemominationCountDict.ContainsKey(Denomination))
                m_DemominationCountDict[Denomination] += Count;
            else
                m_DemominationCountDict.Add(Denomination, Count);
            // This event name is not a property name, so listeners that filter by property name
            // must check for this exact string.
            Update("Update:AddCount");
        }

        public void SetCount(int Denomination, int NewCount)
        {
            SetDirty();
            // Overwrites instead of adding; SetCount(50, 0) keeps the key with a zero count.
            if (m_DemominationCountDict.ContainsKey(Denomination))
                m_DemominationCountDict[Denomination] = NewCount;
            else
                m_DemominationCountDict.Add(Denomination, NewCount);
            Update("Update:AddCount");
        }


        public string Name
        {
            get { return m_Name; }
            set
            {
                // Assigning the same name raises no event.
                if (m_Name == value) return;
                m_Name = value;
                Update("Name");
            }
        }
        int m_ID;

        public int ID
        {
            get { return m_ID; }
            set
            {
                m_ID = value;
                // Raised even when the value is unchanged. A new ID also moves the image folder
                // used by GenerateImageFileName.
                Update("ID");
            }
        }




        public int TicketsCnt
        {
            // Counts one ticket per barcode entry, including entries whose BarCode is null.
            get { return m_BarCodes.Count; }
        }


        /// <summary>
        /// Сумма в контейнере: сумма произведений денаминации на количество
        /// </summary>
        public int Sum
        {
            get
            {
                int cnt = 0;
                // цикл по номиналам = размер ассоциативного массива.
                foreach (int denom in m_DemominationCountDict.Keys)
                {
                    // Example: {5: 10, 20: 3} gives 5*10 + 20*3 = 110.
                    cnt += m_DemominationCountDict[denom] * denom;
                }
                return cnt;
            }
            set
            {
                Update("Update:AddCount");
            }
        }

        int m_Expected;

        public int Expected
        {
            get { return m_Expected; }
            set
            {
                m_Expected = value;
                Update("Expected");
            }
        }
        int m_Registered;

        public int Registered
        {
            get { return m_Registered; }
            set
            {
                m_Registered = value;
                Update("Registered");
            }
        }


        public int Difference
        {
            get
            {
                // Positive when more was counted than expected. Example: Sum 110 and Expected 100
                // give 10; with no expected amount (int.MinValue) it is the whole Sum.
                return Sum - (Expected == int.MinValue ? 0 : Expected);
            }
            set
            {
            }
        }

        public double GetTotal()
        {
            return 15;
        }

        /// <summary>
        /// Returns Current AUstralian Currency
        /// </summary>
        /// <returns></returns>
        public string GetCurrency()
        {
            return "Nat";
        }

        public void Clear()
        {
            // Empties the counts and tickets but keeps Name, ID, Expected and Registered. Unlike
            // AddCount, it does not mark the parent dirty.
            m_DemominationCountDict.Clear();
            m_BarCodes.Clear();
            Update("Update:AddCount");
        }

        public override string ToString()
        {
            // Also used in the message of exceptions thrown by CleanUpBarcodeFiles.
            return ID.ToString() + " " + Name;
        }


    }
}
