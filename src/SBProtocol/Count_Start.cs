/*
 * Builds the start-counting command. Its function code lives in byte 12 of the command template,
 * where COUNTING_START writes 0x01 and NEW_DEPOSIT writes 0x02.
 */
namespace SBProtocol
{
    public class Count_Start : BaseCommand
    {
        public enum FUNC
        {
            COUNTING_START = 0x01,
            NEW_DEPOSIT = 0x02
        }
        public Count_Start()
        {
            base.SetCommand(SBComms.COUNT_START);
        }
        public FUNC Param
        {
            get { return (FUNC)CommandTemplate[12]; }
            set { CommandTemplate[12] = (byte)value;  }
        }

        public override string ToString()
        {
            return base.ToString() + Param.ToString();
        }
    }
}
