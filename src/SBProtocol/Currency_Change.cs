namespace SBProtocol
{
    public class Currency_Change : BaseCommand
    {
        public enum FUNC
        {
            CURRENCY_CHANGE = 0x01,
        }
        public Currency_Change()
        {
            SetCommand(SBComms.CURRENCY_CHANGE);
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
