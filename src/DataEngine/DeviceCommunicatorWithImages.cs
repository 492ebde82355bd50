/*
 * Extends the device base class with public callbacks for connection state, per-stacker progress
 * and each ready image, plus TesterSettings. It makes derived classes expose image saving, image
 * format and ticket stacker options.
 */
using System;
using Abacus.Common;
using LDX.SRC.DataClasses;

namespace DataEngine
{
    public abstract class DeviceCommunicatorWithImages : DeviceCommunicator
    {
        public Action<bool> Connected;
        public Action<Stackers, int> Progress;
        public Action<GenericContainer> ImageReady;
        protected TesterSettings _sett;

        public abstract bool SaveImages { get; set; }
        public abstract TicketStackerOptions TicketStackerOption { get; set; }
        public abstract LDXImageFormat Imageformat { get; set; }

        public DeviceCommunicatorWithImages(ILog ilg, TesterSettings sett, Action<ToTalContainer> DataReady) : base(ilg, DataReady)
        {
            _DataReady = DataReady;
            _ilg = ilg;
            _sett = sett;
        }
    }
}
