/*
 * Wraps one PrtComms link as a DeviceCommunicator. The constructor creates the link and subscribes
 * to its RxData, and each received ToTalContainer is passed on to the callback given to the base.
 * Open, Simulate and the busy flag all go to that same link.
 */
using static SBProtocol.Result_Data;
using System;

namespace DataEngine
{
    /// <summary>
    /// Выполняет передачу принятых данных наверх и сброс локальных данных.
    /// </summary>
    public class SBWrapper : DeviceCommunicator
    {
        PrtComms _prtComms;

        public SBWrapper(Abacus.Common.ILog ilg, Action<ToTalContainer> DataReady) : base(ilg, DataReady)
        {
            _prtComms = new PrtComms(_ilg);
            _prtComms.RxData += PrtComms_RxData;
        }

        private void PrtComms_RxData(ToTalContainer obj)
        {
            _DataReady?.Invoke(obj);
        }

        public override bool BusyProcessingData
        {
            get
            {
                return _prtComms.BusyProcessingData;
            }
            set
            {
                _prtComms.BusyProcessingData = value;
            }
        }

        public PrtComms GetPrtComms()
        {
            return _prtComms;
        }

        public override void Simulate(SimulateRequest sr)
        {
            _prtComms.Simulate(sr);
        }

        public override void Open()
        {
            _prtComms.Open();
        }

        public override void Dispose()
        {
            if (_prtComms != null)
            {
                // Unsubscribing before disposing stops the disposed link from calling back into
                // this wrapper.
                _prtComms.RxData -= PrtComms_RxData;
                _prtComms.Dispose();
            }
        }
    }
}
