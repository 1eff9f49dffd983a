using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AcadHost;
using App.Drawing;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BELTENIA.Tests
{
    // Runs scripts through the host stand-in with the plug-in loaded once, as NETLOAD does.
    public static class HostRun
    {
        private static bool loaded;

        public static Database Db => Application.DocumentManager.MdiActiveDocument.Database;

        // A new drawing, the script, then the transcript followed by the drawing's listing.
        public static string Run(params string[] script)
        {
            Load();
            Host.NewDrawing();
            return Continue(script);
        }

        // The script on the current drawing.
        public static string Continue(params string[] script)
        {
            var output = new StringWriter();
            Host.Out = output;
            Host.Run(script);
            foreach (string line in Listing.Of(Db))
            {
                output.WriteLine(line);
            }
            return output.ToString();
        }

        // The script with the licence gate open, the state a passed start-up check leaves.
        public static string RunOpen(params string[] script)
        {
            Load();
            DrawingSettings.CommandsLocked = 0;
            return Run(script);
        }

        // The drawing's script, then the script, with the licence gate open.
        public static string RunOpen(string[] drawing, params string[] script)
        {
            return RunOpen(drawing.Concat(script).ToArray());
        }

        // The script with the licence gate shut, the state a failed start-up check leaves.
        public static string RunShut(params string[] script)
        {
            Load();
            DrawingSettings.CommandsLocked = 1;
            return Run(script);
        }

        public static void Load()
        {
            if (!loaded)
            {
                loaded = true;
                Host.Out = new StringWriter();
                Host.Load(typeof(DrawingSettings).Assembly);
            }
        }
    }

    // Serves one fixed Date header at the network-time URL (string 1640) while it lives.
    public sealed class DateServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 8080);

        public DateServer(DateTime localTime)
        {
            string date = localTime.ToUniversalTime().ToString("r");
            listener.Start();
            var thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            var buffer = new byte[4096];
                            stream.Read(buffer, 0, buffer.Length);
                            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + date + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
