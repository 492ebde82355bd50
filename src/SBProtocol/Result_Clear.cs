/*
 * Builds the RESULT_CLEAR command, writing the chosen clear function into the two-byte block at
 * index 11 of the command template.
 */
namespace SBProtocol
{
    public class Result_Clear : BaseCommand
    {
        public enum FUNC
        {
            REJECT_POCKET_CLEAR = 0x00,
            STACKER_POCKET_CLEAR = 0x01,
            TOTAL_CLEAR = 0x02,
            MIXED_MODE_GRAND_TOTAL_CLEAR = 0x03,
            SINGLE_MODE_GRAND_TOTAL_CLEAR = 0x04,
            JAM_CLEAR = 0x05,
            nvram = 0x06,
        }
        private FUNC _FUNC;

        public Result_Clear()
            : base()
        {
            SetCommand(SBComms.RESULT_CLEAR);
        }

        public FUNC Param
        {
            set
            {
                _FUNC = value;
                // Both bytes are zeroed first so each assignment starts from an empty block. Param
                // is write-only, and ToString shows REJECT_POCKET_CLEAR until it is set.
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
