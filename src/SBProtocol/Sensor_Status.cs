/*
 * Decodes a sensor-status reply: FromBytesToObj stores the received array without copying it, and
 * each property reads a fixed offset from it on demand, so reading any property before
 * FromBytesToObj throws NullReferenceException.
 */
namespace SBProtocol
{
    public class Sensor_Status : BaseCommand
    {
        public enum SB_ERRORS
        {
            NO_ERROR,
            JAM1_ERROR,
            JAM2_ERROR,
            JAM3_ERROR,
            JAM4_ERROR,
            FEEDING_ERROR,
            FRONT_COVER_OPEN_ERROR,
            REAR_COVER_OPEN_ERROR
        }

        private byte[] Data;

        public SB_ERRORS Errors
        {
            get
            {
                // Offset 0x13 is byte 19, the same byte ERROR_STATUS_BYTE returns raw; a decoded
                // value outside 0 to 7 casts to an unnamed SB_ERRORS value.
                return (SB_ERRORS) BaseCommand.FromBCDToUInt16(Data, 0x13);
            }
        }

        public override void FromBytesToObj(byte[] bar)
        {
            Data = bar;
        }

        public bool HopperON
        {
            get
            {
                // HopperON, StackerON and RejectFrontON test bits 7, 2 and 3 of the block starting
                // at byte 13.
                return BaseCommand.GetBitOnBCDTwoBytesBlock(Data, 13, 7);
            }
        }

        public byte SENSOR_STATUS_BYTE1
        {
            get
            {
                return Data[11];
            }
        }

        public byte SENSOR_STATUS_BYTE2
        {
            get
            {
                return Data[12];
            }
        }

        public bool StackerON
        {
            get
            {
                return BaseCommand.GetBitOnBCDTwoBytesBlock(Data, 13, 2);
            }
        }

        public byte ERROR_STATUS_BYTE
        {
            get
            {
                return Data[0x13];
            }
        }

        public bool RejectFrontON
        {
            get
            {
                return BaseCommand.GetBitOnBCDTwoBytesBlock(Data, 13, 3);
            }
        }
    }
}
