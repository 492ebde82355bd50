namespace SBProtocol
{
    public enum RxType
    {
        ACK = 00,
        DATA = 01,
        ERROR = 02
    };

    public enum SBComms
    {
        DEVICE_SET_LIVE = 48,
        COUNT_START = 50,
        CD_ERROR = 51,
        RESULT_DATA = 52,
        RESULT_REQUEST = 53,
        RESULT_CLEAR = 54,	//Result clear command
        START_STOP = 55,	//Start and stop ID
        DEVICE_SETUP2 = 56, //SetupData frame
        DEFAULT_LOADING = 57,
        CURRENCY_CHANGE = 58,	//Currency change status
        SETUP_NO_ACCEPT = 59,
        COUNT_STOP = 61,
        SENSOR_STATUS = 62,  //for checking sensor fail
        SETUP_STATE_DATA2 = 65    

    }

    public class RxContainer
    {
        public RxType _RxType;
        public byte[] Data = null;
    }




}
