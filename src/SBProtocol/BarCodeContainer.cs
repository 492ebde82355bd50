/*
 * Holds one barcode and works out which image label goes with it. CheckImageFileExists takes the
 * folder and base name from the path returned by the parent ClearenceContainer's
 * GenerateImageFileName. It sets ImageExists when a .jpg or .gif with that base name is on disk.
 * ImageName then reads that flag, so the check has to run before ImageName can give GenBarCode.
 */
using System;


using System.Xml.Serialization;
using System.IO;

namespace SBProtocol
{
    public class BarcodeContainer
    {
        string _barcode;
        public string BarCode
        {
            get
            {
                return _barcode;
            }
            set
            {
                _barcode = value;
            }
        }
        // intern - set by the function, CheckImageFileExists
        bool _ImageExists;


        /// <summary>
        /// Not serialized, so after XML deserialization this reads false until CheckImageFileExists
        /// runs again.
        /// </summary>
        [XmlIgnore]
        public bool ImageExists
        {
            get { return _ImageExists; }
            set { _ImageExists = value; }
        }

        /// <summary>
        /// this is the name of the image if there is no image attached, 
        /// or the image name associated with this barcode, or alternatively
        /// 'NoImage', if there is no image.
        /// </summary>
        [XmlIgnore]
        public string ImageName
        {
            get
            {
                if (BarCode == null) return "NoImage";

                // A VDC prefix gives VARIOUS before the image flag is looked at, so such barcodes
                // never report NoImage unless the barcode is null.
                if (BarCode.StartsWith("VDC"))
                {
                    return "VARIOUS";
                }
                if (!ImageExists)
                {
                    return "NoImage";
                }

                return "GenBarCode";

            }
        }




        public void CheckImageFileExists(ClearenceContainer parentCC)
        {
            string fnImage = parentCC.GenerateImageFileName(BarCode,true);
            string imageFolder = Path.GetDirectoryName(fnImage);
            string imageBaseName = Path.GetFileNameWithoutExtension(fnImage);


            // Reset first, so an earlier true is cleared when neither file is found now.
            ImageExists = false;
            if (System.IO.File.Exists(Path.Combine(imageFolder, imageBaseName + ".jpg")))
            {
                ImageExists = true;
            }
            else if (System.IO.File.Exists(Path.Combine(imageFolder, imageBaseName + ".gif")))
            {
                ImageExists = true;
            }

        }
    }
}
