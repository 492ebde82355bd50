/*
 * Error command packet: the constructor writes the CD_ERROR code into bytes 9 and 10. Param reads
 * and writes byte 12 as a FUNC, where JAM_ERROR is 1 and FEEDING_ERROR is 2.
 */
namespace SBProtocol
{
    public class Cd_Error:BaseCommand
    {

        public Cd_Error()
        {
            base.SetCommand(SBComms.CD_ERROR);
        }

        public FUNC Param
        {
            get
            {
                return (FUNC)this.CommandTemplate[12];
            }
            set
            {
                this.CommandTemplate[12] = (byte )value;
            }
        }

        public enum FUNC : int
        {
            JAM_ERROR=1,FEEDING_ERROR}

        public override string ToString()
        {
            return base.ToString() + Param.ToString() ;
        }
    }
    
}
