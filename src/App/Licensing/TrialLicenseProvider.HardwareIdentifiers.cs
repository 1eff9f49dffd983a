using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace App.Licensing
{
    // The machine identifiers the hardware keys are built from, read through the .NET classes (and, for
    // the processor and the machine id, the files Linux keeps them in). A reader that fails gives "".
    internal partial class TrialLicenseProvider
    {
        // Processor: count and the identifying lines of the first /proc/cpuinfo entry.
        private static string ProcessorId()
        {
            return ReadIdentifier(() => Environment.ProcessorCount + string.Join(";", File.ReadLines("/proc/cpuinfo").TakeWhile(line => line.Trim().Length > 0).Where(line => line.StartsWith("vendor_id") || line.StartsWith("model name") || line.StartsWith("CPU implementer") || line.StartsWith("CPU part"))));
        }

        // Machine: the installation's machine id.
        private static string MachineId()
        {
            return ReadIdentifier(() => File.ReadAllText("/etc/machine-id").Trim());
        }

        // Operating system.
        private static string OperatingSystemName()
        {
            return ReadIdentifier(() => Environment.OSVersion.VersionString);
        }

        // Computer name.
        private static string ComputerName()
        {
            return ReadIdentifier(() => Environment.MachineName);
        }

        // Disk of slots 1 and 2: the root file system.
        private static string SystemDiskId()
        {
            return ReadIdentifier(() => DriveIdentifier(new DriveInfo("/")));
        }

        // Disk of slot 3: the file system that holds the user's folder.
        private static string HomeDiskId()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return ReadIdentifier(() => DriveIdentifier(DriveInfo.GetDrives().Where(drive => home.StartsWith(drive.Name)).OrderByDescending(drive => drive.Name.Length).First()));
        }

        // Network adapter of slot 3: the first one that is up.
        private static string ActiveAdapterAddress()
        {
            return ReadIdentifier(() => AdapterAddresses(true).First());
        }

        // Network adapter of slot 2: the first one.
        private static string FirstAdapterAddress()
        {
            return ReadIdentifier(() => AdapterAddresses(false).First());
        }

        // Network adapters of slot 1: all of them, in order of address.
        private static string AllAdapterAddresses()
        {
            return ReadIdentifier(() => string.Join(";", AdapterAddresses(false).OrderBy(address => address)));
        }

        // Segment 3 of a licence also matches when it is the key segment of any disk of this machine.
        private static bool IsAlternateSegment3(string segment)
        {
            try
            {
                return DriveInfo.GetDrives().Any(drive => KeySegment(ReadIdentifier(() => DriveIdentifier(drive))) == segment);
            }
            catch
            {
                return false;
            }
        }

        // Segment 5 of a licence also matches when it is the key segment of any network adapter of this machine.
        private static bool IsAlternateSegment5(string segment)
        {
            return AdapterAddresses(false).Any(address => KeySegment(address) == segment);
        }

        private static string ReadIdentifier(Func<string> reader)
        {
            try
            {
                return reader();
            }
            catch
            {
                return "";
            }
        }

        private static string DriveIdentifier(DriveInfo drive)
        {
            return drive.Name + drive.DriveFormat + drive.TotalSize;
        }

        private static List<string> AdapterAddresses(bool upOnly)
        {
            List<string> addresses = new List<string>();
            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string address = adapter.GetPhysicalAddress().ToString();
                    if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Trim('0').Length > 0 && (!upOnly || adapter.OperationalStatus == OperationalStatus.Up))
                    {
                        addresses.Add(address);
                    }
                }
            }
            catch
            {
            }
            return addresses;
        }

        // The four hex digits a key builder makes of an identifier.
        private static string KeySegment(string identifier)
        {
            byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(identifier));
            return bytes[3].ToString(Config.StringTable.Get(1984)) + bytes[11].ToString(Config.StringTable.Get(1984));
        }
    }
}
