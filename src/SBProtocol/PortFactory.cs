/*
 * Keeps a single static serial port. Each call closes and disposes the previous port before
 * returning a new, unopened one, so earlier references become unusable.
 */
namespace SBProtocol
{
    public class PortFactory
    {
        static System.IO.Ports.SerialPort port = null;

        public static System.IO.Ports.SerialPort CreateNewPort()
        {
            if (port == null)
            {
                port = new System.IO.Ports.SerialPort();
                return port;
            }

            port.Close();
            port.Dispose();
            port = null;

            return CreateNewPort();
        }
    }
}
