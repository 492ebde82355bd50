/*
 * Turns a received message frame into the matching command object. It reads the command code,
 * picks the BaseCommand subclass for it, and then lets that object parse the whole frame.
 */
using System;
using static System.Console;

namespace SBProtocol
{
    public class CommandObjFactory
    {
        public BaseCommand CreateResponseCommand(byte[] barr)
        {
            BaseCommand cmd = null;
            // The command code is stored in BCD starting at byte 9 of the frame, so it is
            // converted before being cast to SBComms.
            ushort cmdid = BaseCommand.FromBCDToUInt16(barr, 9);

            switch ((SBComms)cmdid)
            {
                case SBComms.DEVICE_SET_LIVE:  cmd = new Device_Set_Live(); break;
                case SBComms.CD_ERROR:  cmd = new Cd_Error(); break;
                case SBComms.COUNT_START:  cmd = new Count_Start(); break;
                case SBComms.COUNT_STOP: cmd = new Count_Stop(); break;
                case SBComms.CURRENCY_CHANGE: cmd = new Currency_Change(); break;
                case SBComms.DEFAULT_LOADING: cmd = new Default_Loading(); break;
                case SBComms.DEVICE_SETUP2: cmd = new Device_Setup2(); break;
                case SBComms.RESULT_CLEAR: cmd = new Result_Clear(); break;
                case SBComms.RESULT_REQUEST: cmd = new Result_Request(); break;
                case SBComms.SETUP_NO_ACCEPT: cmd = new Setup_No_Accept(); break;
                case SBComms.RESULT_DATA: cmd = new Result_Data(); break;
                case SBComms.SETUP_STATE_DATA2: cmd = new Setup_State_Data2(); break;
                case SBComms.SENSOR_STATUS:  cmd = new Sensor_Status(); break;
                case SBComms.START_STOP:  cmd = new Start_Stop();  break;
                default: throw new Exception("unknown command code " + cmdid);
            }
            // The whole frame is passed, so the chosen subclass reads its own fields from the same
            // buffer.
            cmd.FromBytesToObj(barr);

            return cmd;
        }

    }
}
