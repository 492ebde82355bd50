/*
 * Builds a command whose code is set to SETUP_STATE_DATA2 on construction.
 */
namespace SBProtocol
{
    public class Setup_State_Data2 : BaseCommand
    {
        public Setup_State_Data2()
        {
            this.SetCommand(SBComms.SETUP_STATE_DATA2);
        }
    }
}
