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
        PrtComms sj;

        public SBWrapper(Abacus.Common.ILog ilg, Action<ToTalContainer> DataReady) : base(ilg, DataReady)
        {
            sj = new PrtComms(_ilg);
            sj.RxData += Sj_RxData;
        }

        private void Sj_RxData(ToTalContainer obj)
        {
            _DataReady?.Invoke(obj);
        }

        public override bool BusyProcessingData
        {
            get
            {
                return sj.BusyProcessingData;
            }
            set
            {
                sj.BusyProcessingData = value;
            }
        }

        public PrtComms GetPrtComms()
        {
            return sj;
        }

        public override void Simulate(SimulateRequest sr)
        {
            sj.Simulate(sr);
        }

        public override void Open()
        {
            var op = sj.Open();
        }

        public override void Dispose()
        {
            if (sj != null)
            {
                // Unsubscribing before disposing stops the disposed link from calling back into
                // this wrapper.
                sj.RxData -= Sj_RxData;
                sj.Dispose();
            }
        }
    }
}
