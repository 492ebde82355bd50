/*
 * Network settings for a device, stored as an OrmLite table row: address, port, images directory
 * and a date. Port defaults to 5000 when it is not set, while the other fields start as null or
 * DateTime.MinValue.
 */
using ServiceStack.DataAnnotations;
using System;

namespace DataEngine
{
    public class GRGSettings
    {
        private int _id;
        private int _port = 5000;
        private string _ip;
        private string _imagesDirectory;
        private DateTime _date;

        public GRGSettings()
        {
        }

        /// <summary>
        /// Marked AutoIncrement so the database assigns the key on insert; leave it at zero for new
        /// rows.
        /// </summary>
        [AutoIncrement]
        public int Id
        {
            get
            {
                return _id;
            }
            set {
                _id = value;
            }
        }
        public string Ip
        {
            get
            {
                return _ip;
            }
            set {
                _ip = value;
            }
        }

        public string ImagesDirectory
        {
            get
            {
                return _imagesDirectory;
            }
            set {
                _imagesDirectory = value;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set {
                _port = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return _date;
            }
            set {
                _date = value;
            }
        }
    }
}
