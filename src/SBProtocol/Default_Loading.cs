/*
 * Builds the DEFAULT_LOADING command packet. The constructor sets the command code through
 * BaseCommand, and Param reads and writes the single function byte at index 12 of CommandTemplate.
 */
namespace SBProtocol
{
    /// <summary>
    /// Целевой байт 12.
    /// </summary>
    public class Default_Loading : BaseCommand
    {


        public Default_Loading()
            : base()
        {
            SetCommand(SBComms.DEFAULT_LOADING);
        }







        public enum FUNC : int
        {
            DEFAULT_LOADING = 1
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
        /// Appends the enum name of byte 12 to the base text; a byte outside FUNC prints as its
        /// number.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Param.ToString();
        }

    }
}
