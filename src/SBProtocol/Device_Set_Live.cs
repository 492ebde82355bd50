/*
 * Builds the DEVICE_SET_LIVE command packet; Param stores the chosen FUNC value as the function
 * byte at index 12 of the template prepared by BaseCommand.
 */
namespace SBProtocol
{
    /// <summary>
    /// Устанавливает жизнеспособность устройства.
    /// </summary>
    public class Device_Set_Live : BaseCommand
    {


        public Device_Set_Live()
            : base()
        {
            SetCommand(SBComms.DEVICE_SET_LIVE);
        }




        public enum FUNC : int
        {
            KNOCK = 1,
            /// <summary>
            /// Takes the implicit value 2, following KNOCK.
            /// </summary>
            ACK,
            RELASE = 4,
            leds_off = 8,
            side_tower_boka_info = 16
        }




        public FUNC Param
        {
            get
            {
                return (FUNC)CommandTemplate[12];
            }
            set
            {
                CommandTemplate[12] = (byte)value;
            }
        }



        /// <summary>
        /// Adds Param's enum name to the base description, or its number when the value is
        /// undefined.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Param.ToString();
        }

    }
}
