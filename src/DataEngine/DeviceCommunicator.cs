/*
 * Abstract base for device connections that keeps a log and a callback receiving finished
 * ToTalContainer results, and remembers the machine container last passed to SelectedPokerChanged.
 * Open, Dispose and BusyProcessingData do nothing here and are meant to be overridden.
 */
using System;
using Abacus.Common;

namespace DataEngine
{
    public abstract class DeviceCommunicator:IDisposable
    {
        protected Action<ToTalContainer> _DataReady;
        protected ILog _ilg;
        protected OnePokerMachineContainer _CurrentOnePokerMachineContainer;
        
        public DeviceCommunicator(ILog ilg, Action<ToTalContainer> DataReady)
        {
            _DataReady = DataReady;
            _ilg = ilg;
        }

        public virtual void SelectedPokerChanged(OnePokerMachineContainer pmc)
        {
            _CurrentOnePokerMachineContainer = pmc;
        }

        public virtual bool BusyProcessingData
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public virtual void Open()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Throws unless a derived class overrides it.
        /// </summary>
        public virtual void Simulate(SimulateRequest sr)
        {
            throw new NotSupportedException();
        }
    }

}
