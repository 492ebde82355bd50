/*
 * Forwards each ToTalContainer arriving on the base class's RxDataIntern event to subscribers of
 * RxData.
 */
using SBProtocol;
using System;

namespace DataEngine
{
    public class PrtComms : BasePrtComms
    {
        public PrtComms(Abacus.Common.ILog ilg) : base(ilg)
        {
            this.RxDataIntern += (a)=>
            {
                // If nobody subscribes, the data is dropped.
                RxData?.Invoke(a);
            };
        }

        public event Action<ToTalContainer> RxData;
    }
}
