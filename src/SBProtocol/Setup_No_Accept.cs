/*
 * Builds the SETUP_NO_ACCEPT command, whose only parameter lives in byte 12 of the command
 * template.
 */
namespace SBProtocol
{
    public class Setup_No_Accept : BaseCommand
    {
        public enum FUNC
        {
            SETUP_DATA_NO_ACCEPTED = 1
        }

        public Setup_No_Accept()
        {
            this.SetCommand(SBComms.SETUP_NO_ACCEPT);
        }

        public override string ToString()
        {
            return base.ToString() + this.Param;
        }

        /// <summary>
        /// Values are cast straight to and from the template byte; ToString appends the enum name,
        /// or the number when it is undefined.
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
