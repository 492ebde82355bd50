/*
 * Holds three flags about one machine's operation from the cashout form. Each property only reads
 * or writes its backing field, with no validation or notification.
 */
using System.Linq;

namespace DataEngine
{
    /// <summary>
    /// Used to store data for machine operation started at Poker Machine Cashout form
    /// </summary>
    public class PokerMachineTag
    {
        private bool _depositCompleted;
        private bool _wasStarted;
        /// <summary>
        /// Defaults to false, like the other flags, until something sets it.
        /// </summary>
        private bool _wasEmptyBeforeSelection;

        /// <summary>
        /// Is set to true after deposit of any additional coins
        /// </summary>
        public bool DepositCompleted
        {
            get { return _depositCompleted; }
            set { _depositCompleted = value; }
        }

        /// <summary>
        /// Is set to true if machine has been started from Cashout form
        /// </summary>
        public bool WasStarted
        {
            get { return _wasStarted; }
            set { _wasStarted = value; }
        }

        /// <summary>
        /// Is set to true if machine was empty before selection in the cashout list
        /// </summary>
        public bool WasEmptyBeforeSelection
        {
            get { return _wasEmptyBeforeSelection; }
            set { _wasEmptyBeforeSelection = value; }
        }

        /// <summary>
        /// Reset clears DepositCompleted and WasStarted but leaves WasEmptyBeforeSelection
        /// unchanged, so that flag has to be set separately.
        /// </summary>
        public void Reset()
        {
            DepositCompleted = false;
            WasStarted = false;
        }
    }

}
