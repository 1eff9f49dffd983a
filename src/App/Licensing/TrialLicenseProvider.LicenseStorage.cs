using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace App.Licensing
{
    internal partial class TrialLicenseProvider
    {
        // The one lock of the licence layer.
        internal static readonly object SyncRoot = new object();

        private uint rngState1 = (uint)Environment.TickCount | 1, rngState2, rngState3, rngState4, bitMask = 1, bitBuffer;
        private static DateTime lastCheckTime;
        private static bool AllowTimerPolling;
        private static int timerDueTime = 30000;
        private static bool exitHandlerRegistered, initialized, timerStarted, handlerRemoved;
        internal static string cachedKeySlot1, cachedKeySlot2, cachedKeySlot3, overrideOwner, configuredOwner, cachedAssemblyPath;
        internal static string defaultOwner = Environment.UserName;
        internal static string licenseHolder = defaultOwner;

        // The stored state: registry key HKCU\Software\BELTENIA\<folder>\ (Mono keeps it under ~/.mono/registry).
        internal static string DefaultFolderName = "BELTENIA";
        internal static string RegistrySubPath = "BELTENIA.Licence";

        // AES-256 key and IV of the stored state, derived from the product name.
        internal static byte[] CipherKey = Config.StringTable.ComputeSha256(Encoding.Unicode.GetBytes(DefaultFolderName));
        internal static byte[] CipherIv = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(RegistrySubPath));

        [DllImport("kernel32.dll")]
        private static extern bool TerminateProcess(IntPtr process, uint exitCode);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("user32.dll")]
        private static extern bool EnableWindow(IntPtr window, bool enable);

        [DllImport("kernel32.dll")]
        private static extern uint GetModuleFileName(IntPtr module, StringBuilder fileName, int size);

        internal struct NativeLinkRecord
        {
        }

        internal static class LicenseDefaults
        {
            internal static string PrimaryRegistryPath = "Software\\BELTENIA\\";
            internal static string SecondaryRegistryPath = "Software\\Classes\\BELTENIA\\";
            internal static string CommonDataFolder = Path.DirectorySeparatorChar + "BELTENIA" + Path.DirectorySeparatorChar;
            internal static string DefaultHardwareId = "";
        }

        // The state kept for this machine: its keys, the owner, the licence text and the trial counters.
        internal class LicenseData
        {
            internal string MachineKeys = "";
            internal string Owner = "";
            internal string LicenseText = "";
            internal int Revision;
            internal DateTime FirstRun = DateTime.Now;
            internal int Executions;

            // content: base64 of the AES-CBC encrypted UTF-16 text "Revision|MachineKeys|Owner|LicenseText|FirstRun|Executions".
            internal void Load(string content, byte[] key, byte[] iv)
            {
                SymmetricAlgorithm algorithm = Config.StringTable.CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                byte[] encrypted = Convert.FromBase64String(content);
                byte[] plain = algorithm.CreateDecryptor(key, iv).TransformFinalBlock(encrypted, 0, encrypted.Length);
                string[] parts = Encoding.Unicode.GetString(plain).Split('|');
                int revision = int.Parse(parts[0]);
                DateTime firstRun = new DateTime(long.Parse(parts[4]));
                Executions = int.Parse(parts[5]);
                Revision = revision;
                MachineKeys = parts[1];
                Owner = parts[2];
                LicenseText = parts[3];
                FirstRun = firstRun;
            }

            internal string Save(byte[] key, byte[] iv)
            {
                SymmetricAlgorithm algorithm = Config.StringTable.CreateCipher();
                algorithm.Mode = CipherMode.CBC;
                byte[] plain = Encoding.Unicode.GetBytes(string.Join("|", Revision.ToString(), MachineKeys, Owner, LicenseText, FirstRun.Ticks.ToString(), Executions.ToString()));
                return Convert.ToBase64String(algorithm.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private static string GetStateFolderName(bool alternate)
        {
            return alternate ? RegistrySubPath : DefaultFolderName;
        }

        // A debugger makes the stored state untrusted: it is then built anew.
        private static int GetIntegrityCode()
        {
            return Debugger.IsAttached ? 1718264361 : 0;
        }

        // Writes the state, one revision up, where ReadRegistryValue finds it (the folder, or the default
        // folder and the sub-path when both are asked for).
        internal static void PersistLicenseState(ref LicenseData data, Type type, bool includeSubPath, string folder)
        {
            data.Revision++;
            string content = data.Save(CipherKey, CipherIv);
            string name = folder != null && folder.Length > 0 ? folder : DefaultFolderName;
            WriteRegistryValue(name, content);
            if (includeSubPath && name != RegistrySubPath)
            {
                WriteRegistryValue(RegistrySubPath, content);
            }
        }

        private static void WriteRegistryValue(string folderName, string content)
        {
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(LicenseDefaults.PrimaryRegistryPath + folderName + Config.StringTable.Get(612)))
            {
                registryKey.SetValue(Config.StringTable.Get(1924), content);
            }
        }

        internal static void EnsureLicenseLoaded(bool load)
        {
            if (load)
            {
                InitializeLicense(false);
            }
        }

        private static string FindStateInDirectory(string directory, string name)
        {
            string path = Path.Combine(directory, name);
            if (File.Exists(path))
            {
                return Encoding.Unicode.GetString(ReadAllFileBytes(path));
            }
            return null;
        }

        private static byte[] ReadAllFileBytes(string path)
        {
            return File.ReadAllBytes(path);
        }
    }
}
