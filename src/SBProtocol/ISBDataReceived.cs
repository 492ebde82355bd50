/*
 * Declares the callback through which a received BaseCommand is handed to its handler.
 */
using System.Net.Sockets;
using System.IO.Ports;

namespace SBProtocol
{
    public interface ISBDataReceived
    {
        void DataReceived(BaseCommand r);
    }
}
