using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using App.Licensing;
using Licensing;
using LicenseServer;
using Xunit;

namespace BELTENIA.Tests
{
    public class LicenceTests
    {
        // A fresh machine (an empty home) is granted: the start's licensed classes print the banner; the
        // state the first start writes is found on the next one, which leaves it as it is.
        [Fact]
        public void FreshStartIsGrantedAndFindsItsStateOnTheNextStart()
        {
            string home = Path.Combine(Path.GetTempPath(), "beltenia-home-" + Guid.NewGuid().ToString("N"));
            string script = Path.Combine(home, "script.txt");
            string state = Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "beltenia", "beltenia", "values.xml");
            Directory.CreateDirectory(home);
            File.WriteAllText(script, "");
            string first = StartHost(home, script);
            string written = File.ReadAllText(state);
            string second = StartHost(home, script);
            Assert.Contains("Model space:", first);
            Assert.DoesNotContain("Initialize failed", first + second);
            Assert.DoesNotContain("No licence", first + second);
            Assert.Equal(written, File.ReadAllText(state));
            Directory.Delete(home, true);
        }

        internal static string StartHost(string home, string script)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "acad.exe") + "\" \"" + Path.Combine(folder, "BELTENIA.dll") + "\" \"" + script + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["HOME"] = home;
            using (Process host = Process.Start(start))
            {
                string transcript = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return transcript;
            }
        }

        // Decides afresh from the stored state, leaving the session as it is; gives the refusal's state.
        private static string RefusedState(string serverUrl, string serviceUrl)
        {
            TrialLicenseProvider provider = new TrialLicenseProvider();
            provider.GetLicense(null, typeof(LicenceTests), null, true);
            LicenseException refusal = Assert.Throws<LicenseException>(() => provider.CheckLicense(null, typeof(LicenceTests), null, true, true, false, true, serverUrl, serviceUrl, null, false, true, false));
            return refusal.Message.Substring(refusal.Message.LastIndexOf(' ') + 1);
        }

        [Theory]
        [InlineData(false, "Invalid")]
        [InlineData(true, "HardwareMismatch")]
        public void StoredLicenceWithWrongSignatureOrOtherMachinesKeyIsRefused(bool otherMachine, string expectedState)
        {
            string hardwareKey = otherMachine ? "0000-0000-0000-0000-0000-0000" : LicenseBridge.QueryLicense(true, true, true, true, true, true);
            byte[] settings = Encoding.Unicode.GetBytes("bwj|" + Convert.ToBase64String(Encoding.Unicode.GetBytes(hardwareKey)) + "|bwe|1|bwf|1|bwg|1|bwh|1|bwi|1|bwl|1");
            byte[] licence = new byte[4 + 128 + settings.Length];
            BitConverter.GetBytes(128).CopyTo(licence, 0);
            settings.CopyTo(licence, 4 + 128);
            LicenseState session = LicenseSession.GetCurrent();
            session.SetLicenseText(Convert.ToBase64String(licence));
            try
            {
                Assert.Equal(expectedState, RefusedState("", ""));
            }
            finally
            {
                session.SetLicenseText("");
            }
        }

        [Fact]
        public void CheckLicenseKeyReportsTheSegmentsThatMatchThisMachine()
        {
            string hardwareId = LicenseBridge.QueryLicense(true, true, true, true, true, true);
            bool option1, option2, option3, option4, option5, option6;
            LicenseBridge.CheckLicenseKey(hardwareId, out option1, out option2, out option3, out option4, out option5, out option6);
            Assert.Equal(29, hardwareId.Length);
            Assert.True(option1 && option2 && option3 && option4 && option5 && option6);
            string changed = hardwareId.Substring(0, 25) + (hardwareId.Substring(25) == "FFFF" ? "EEEE" : "FFFF");
            LicenseBridge.CheckLicenseKey(changed, out option1, out option2, out option3, out option4, out option5, out option6);
            Assert.Equal(new[] { true, true, true, true, true, false }, new[] { option1, option2, option3, option4, option5, option6 });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FloatingLicenceFromTheRefusingServerIsRejected(bool webService)
        {
            using (RefusingLicenseServer server = new RefusingLicenseServer(FreePort(), FreePort()))
            {
                server.Start();
                Assert.Equal("Rejected", RefusedState(webService ? server.ServerUrl : "", webService ? "" : server.ServiceUrl));
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
