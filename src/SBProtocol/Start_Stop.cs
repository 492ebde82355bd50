/*
 * Builds the START_STOP command, keeping its parameter in byte 12 of the command template.
 */
namespace SBProtocol
{
    public class Start_Stop : BaseCommand
    {
        public enum FUNC
        {
            START_ON = 1
        }

        public Start_Stop()
        {
            this.SetCommand(SBComms.START_STOP);
        }

        public override string ToString()
        {
            return base.ToString() + this.Param;
        }

        /// <summary>
        /// Reads and writes that byte directly; START_ON is 1, and any undefined value such as 0
        /// shows as its number in ToString.
        /// </summary>
        public FUNC Param
        {
            get
            {
                return (FUNC) this.CommandTemplate[12];
            }
            set
            {
                this.CommandTemplate[12] = (byte) value;
            }
        }
    }
}
