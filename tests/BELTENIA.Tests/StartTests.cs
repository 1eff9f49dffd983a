using System;
using System.IO;
using AcadHost;
using App.Drawing;
using Xunit;

namespace BELTENIA.Tests
{
    public class StartTests
    {
        // The start: network time inside 9-15 h opens the gate, outside it keeps it shut.
        [Theory]
        [InlineData(10, 0, "版本")]
        [InlineData(20, 1, "试用已结束")]
        public void StartOpensGateOnlyInsideTheHourWindow(int hour, int locked, string banner)
        {
            HostRun.Load();
            var output = new StringWriter();
            Host.Out = output;
            using (new DateServer(new DateTime(2026, 12, 10, hour, 30, 0, DateTimeKind.Local)))
            {
                new PluginStart().Initialize();
            }
            Assert.Equal(locked, DrawingSettings.CommandsLocked);
            Assert.Contains(banner, output.ToString());
        }

        [Fact]
        public void DongleIsReportedAbsent()
        {
            string prefix = "";
            Assert.Equal(-92, new HidDevice().FindMatchingDevice(0, DrawingSettings.ProductCode, ref prefix));
        }

        [Fact]
        public void DongleFileWriteOfAMissingFileGivesTheOpenFileError()
        {
            string missing = Path.Combine(Path.GetTempPath(), "beltenia-missing-" + Guid.NewGuid().ToString("N") + ".bin");
            Assert.Equal(-8017, new HidDevice().WriteFileBlock(false, missing, ""));
        }

        [Fact]
        public void DongleCountWithoutADeviceGivesTheTransferError()
        {
            int count = -1;
            Assert.Equal(-92, new HidDevice().ReadDeviceCount(ref count, ""));
        }

        // The encrypted command header is handed back to the caller, as eight bytes in hex.
        [Fact]
        public void DongleHeaderMethodsGiveTheEncryptedHex()
        {
            string word = "";
            string flag = "";
            string header = "";
            HidDevice device = new HidDevice();
            device.ReadWordCommand(1, 2, "password", ref word);
            device.ReadFlagCommand(true, 3, 4, "password", ref flag);
            device.ReadHeaderCommand(2021, 2, 24, 2022, 2, 24, 5, "password", ref header);
            Assert.Matches("^[0-9A-F]{16}$", word);
            Assert.Matches("^[0-9A-F]{16}$", flag);
            Assert.Matches("^[0-9A-F]{16}$", header);
        }

        // Quitting after the drawing is closed: the plug-in's end runs with no active document and the host ends.
        [Fact]
        public void QuitWithNoDrawingOpenEndsThePlugIn()
        {
            string home = Path.Combine(Path.GetTempPath(), "beltenia-home-" + Guid.NewGuid().ToString("N"));
            string script = Path.Combine(home, "script.txt");
            Directory.CreateDirectory(home);
            File.WriteAllText(script, "CLOSE\n");
            string transcript = LicenceTests.StartHost(home, script);
            Directory.Delete(home, true);
            Assert.Contains("Command: CLOSE", transcript);
            Assert.Contains("No drawing is open.", transcript);
        }

        [Fact]
        public void HostRunsAScriptedCommand()
        {
            string output = HostRun.Run("LINE", "0,0", "10,0", "", "CIRCLE", "5,5", "ESC");
            Assert.Contains("LINE  layer=0  color=BYLAYER  (0,0,0)-(10,0,0)", output);
            Assert.DoesNotContain("CIRCLE  layer", output);
        }
    }
}
