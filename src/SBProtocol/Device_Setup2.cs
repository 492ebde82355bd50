/*
 * Builds the DEVICE_SETUP2 command packet, whose function byte at index 12 selects the setup
 * option through Param.
 */
namespace SBProtocol
{
    /// <summary>
    /// Устанавливает параметры устройства.
    /// </summary>
    public class Device_Setup2 : BaseCommand
    {


        public Device_Setup2()
            : base()
        {
            SetCommand(SBComms.DEVICE_SETUP2);
        }




        public enum FUNC : int
        {
            ONE_BYTE_COUNTING_DATA_ENABLE_DISABLE = 1,
            LOCK_KEYPAD = 2
        }




        public FUNC Param
        {
            get
            {
                return (FUNC)CommandTemplate[12];
            }
            set
            {
                // The cast keeps only the low byte, which holds both FUNC values, 1 and 2.
                CommandTemplate[12] = (byte)value;
            }
        }



        /// <summary>
        /// Appends the enum name read back from byte 12 to BaseCommand's text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Param.ToString();
        }

    }
}
