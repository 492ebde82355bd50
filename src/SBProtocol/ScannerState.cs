/*
 * Lists the states and message kinds a Scanner reports through events.
 */
using System.Management;

namespace SBProtocol
{
    public enum ScannerState { None, Scanning, DeviceFound, Failed, Error, Info }
}
