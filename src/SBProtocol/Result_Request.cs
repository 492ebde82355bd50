/*
 * Builds the RESULT_REQUEST command, writing the selected request kind into the two-byte block at
 * index 11 of the command template.
 */
namespace SBProtocol
{
    public class Result_Request : BaseCommand
    {
        public enum FUNC
        {
            SETUP_STATUS_DATA_REQUEST = 0x00,
            COUNTING_RESULT_REQUES = 0x01,
            ERROR_STATE_REQUEST = 0x02,
            RESENDING_REQUEST = 0x03,

            SENSOR_STACKER_HOPPER_STATUS_REQUEST = 0x04,
            DEVICE_STATUS2_DATA_REQEST = 0x05,
            If_Trying_Compare_NVRAM = 0x06,
            continue_job = 0x07,
        }
        FUNC _FUNC;

        public Result_Request()
            : base()
        {
            SetCommand(SBComms.RESULT_REQUEST);
        }

        public FUNC Param
        {
            set
            {
                _FUNC = value;
                // Bytes 11 and 12 are cleared first so each assignment starts from an empty block,
                // as in Result_Clear. ToString reports the last value set, or
                // SETUP_STATUS_DATA_REQUEST if none was set.
                CommandTemplate[11] = 0;
                CommandTemplate[12] = 0;
                SetBitOnBCDTwoBytesBlock(CommandTemplate, 11, (int)value, true);
            }
        }


        public override string ToString()
        {
            return base.ToString() + _FUNC.ToString();
        }
    }
}
