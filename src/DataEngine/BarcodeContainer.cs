/*
 * Defines the OrmLite row that links a barcode and its image file name to a poker machine
 * container.
 */
namespace DataEngine
{
    using ServiceStack.DataAnnotations;

    public class BarcodeContainer
    {
        private int _Id;
        private int _OnePokerMachineContainerId;
        private string _BarCode;
        private string _ImageFileName;
        private bool _ImageExists;

        /// <summary>
        /// The database generates this key when the row is inserted.
        /// </summary>
        [AutoIncrement]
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

        /// <summary>
        /// Indexed link to the parent container row. The cascade rules delete or update its barcode
        /// rows when the parent is deleted or rekeyed.
        /// </summary>
        [Index]
        [ForeignKey(typeof(OnePokerMachineContainer), OnDelete = "CASCADE", OnUpdate = "CASCADE")]
        public int OnePokerMachineContainerId
        {
            get
            {
                return _OnePokerMachineContainerId;
            }
            set
            {
                _OnePokerMachineContainerId = value;
            }
        }

        public string BarCode
        {
            get => _BarCode;
            set => _BarCode = value;
        }

        public string ImageFileName
        {
            get => _ImageFileName;
            set => _ImageFileName = value;
        }

        /// <summary>
        /// [Ignore] keeps this and IconName out of the table, so they exist only at runtime.
        /// </summary>
        [Ignore]
        public bool ImageExists
        {
            get => _ImageExists;
            set => _ImageExists = value;
        }
        [Ignore]
        public string IconName
        {
            // Picks the icon key: Constants._1 for barcodes starting with Constants.B, and
            // Constants._0 otherwise, including a null barcode.
            get
            {
                if (BarCode == null)
                {
                    return Constants._0;
                }
                if (this.BarCode.StartsWith(Constants.B))
                {
                    return Constants._1;
                }
                else
                {
                    return Constants._0;
                }
            }
        }
    }
}
