/*
 * Builds the stop-counting command, whose only function code, COUNT_STOP, is written as 0x01 into
 * byte 12 of the command template; ToString appends that code's name.
 */
namespace SBProtocol
{
    public class Count_Stop : BaseCommand
    {
        public enum FUNC
        {
            COUNT_STOP = 0x01,
        }
        public Count_Stop()
        {
            SetCommand(SBComms.COUNT_STOP);
        }
        public FUNC Param
        {
            get { return (FUNC)CommandTemplate[12]; }
            set { CommandTemplate[12] = (byte)value; }
        }

        public override string ToString()
        {
            return base.ToString() + Param.ToString();
        }


    }
}
