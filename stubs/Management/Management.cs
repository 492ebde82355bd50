// Stand-in for System.Management (WMI), which Mono does not implement: answers the two hardware
// queries the program makes from this machine. Win32_LogicalDisk (drive C:) gives
// VolumeSerialNumber, 8 hex digits folded from the machine id; Win32_BIOS gives SerialNumber from
// the DMI product or board serial when readable, else the machine id. Read on every query.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// Answers two WMI queries from Linux system files: Get takes the class named after FROM and
    /// returns one C: disk for Win32_LogicalDisk (unless DeviceId names another drive) or one BIOS
    /// object for Win32_BIOS, and nothing for any other class; values are read again on each Get.
    /// </summary>
    public class ManagementObjectSearcher
    {
        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            Match from = Regex.Match(_query, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase);
            string className = from.Success ? from.Groups[1].Value : string.Empty;
            // WMI lists every logical disk when no DeviceId is given; this gives C: only and
            // ignores any other condition.
            if (className.Equals("Win32_LogicalDisk", StringComparison.OrdinalIgnoreCase))
            {
                Match device = Regex.Match(_query, @"\bDeviceId\s*=\s*'([^']*)'", RegexOptions.IgnoreCase);
                if (!device.Success || device.Groups[1].Value.Equals("C:", StringComparison.OrdinalIgnoreCase))
                {
                    ManagementObject disk = new ManagementObject();
                    disk.Properties["DeviceID"] = "C:";
                    disk.Properties["VolumeSerialNumber"] = MachineInfo.VolumeSerialNumber();
                    found.Add(disk);
                }
            }
            else if (className.Equals("Win32_BIOS", StringComparison.OrdinalIgnoreCase))
            {
                ManagementObject bios = new ManagementObject();
                bios.Properties["SerialNumber"] = MachineInfo.BiosSerialNumber();
                found.Add(bios);
            }
            return new ManagementObjectCollection(found);
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        private readonly List<ManagementObject> _items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            _items = items;
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return Properties[propertyName]; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    internal static class MachineInfo
    {
        /// <summary>
        /// The 32 hex digits of the machine id folded (XOR) into 8, upper case like Windows shows it.
        /// </summary>
        public static string VolumeSerialNumber()
        {
            string id = MachineId();
            uint serial = 0;
            for (int i = 0; i + 8 <= id.Length; i += 8)
            {
                serial ^= Convert.ToUInt32(id.Substring(i, 8), 16);
            }
            return serial.ToString("X8");
        }

        public static string BiosSerialNumber()
        {
            foreach (string file in new[] { "/sys/class/dmi/id/product_serial", "/sys/class/dmi/id/board_serial" })
            {
                string serial = ReadFirstLine(file);
                if (!string.IsNullOrEmpty(serial))
                {
                    return serial;
                }
            }
            return MachineId().ToUpperInvariant();
        }

        private static string MachineId()
        {
            string id = ReadFirstLine("/etc/machine-id");
            if (string.IsNullOrEmpty(id))
            {
                id = ReadFirstLine("/var/lib/dbus/machine-id");
            }
            if (string.IsNullOrEmpty(id))
            {
                throw new InvalidOperationException("No machine id in /etc/machine-id or /var/lib/dbus/machine-id");
            }
            return id;
        }

        private static string ReadFirstLine(string file)
        {
            try
            {
                return File.ReadAllText(file).Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
