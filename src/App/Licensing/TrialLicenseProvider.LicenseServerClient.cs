using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using Licensing;

namespace App.Licensing
{
    internal partial class TrialLicenseProvider
    {
        internal partial class LicenseServerClient
        {
            internal byte[] Exchange(byte[] message)
            {
                return ((LicenseWebService)webService).Transform(message);
            }

            internal byte[] Transform(byte[] message)
            {
                return Exchange(message);
            }
        }

        // SOAP proxy of the licence server's web service: one method taking and giving bytes.
        [WebServiceBinding(Name = "LicenseServiceSoap", Namespace = "http://tempuri.org/")]
        internal class LicenseWebService : SoapHttpClientProtocol
        {
            internal LicenseWebService(string url)
            {
                Url = url;
            }

            [SoapDocumentMethod("http://tempuri.org/Transform", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
            public byte[] Transform(byte[] data)
            {
                return (byte[])Invoke("Transform", new object[] { data })[0];
            }
        }

        // Renew and release messages: a kind byte (2 renew, 3 release), the nonce and the session GUID.
        private static byte[] SessionMessage(byte kind, ulong nonce, Guid session)
        {
            byte[] message = new byte[25];
            message[0] = kind;
            Array.Copy(BitConverter.GetBytes(nonce), 0, message, 1, 8);
            Array.Copy(session.ToByteArray(), 0, message, 9, 16);
            return message;
        }

        private static bool IsRefusal(byte[] response)
        {
            return response == null || response.Length == 0 || response[0] == 1;
        }

        // A floating licence granted by the web service, renewed on its timer.
        internal class ActiveLicenseSession
        {
            internal static ActiveLicenseSession Current;
            internal Timer RenewTimer;
            private readonly ulong nonce;
            private readonly Guid session;
            private readonly string url;
            private readonly LicenseRequest request;

            internal ActiveLicenseSession(ulong nonce, byte[] productCode, Guid session, int value, string url, int renewSeconds, LicenseRequest request)
            {
                this.nonce = nonce;
                this.session = session;
                this.url = url;
                this.request = request;
            }

            internal void Stop()
            {
                if (RenewTimer != null)
                {
                    RenewTimer.Dispose();
                }
                if (Current == this)
                {
                    Current = null;
                }
            }

            internal void OnRenew(object state)
            {
                byte[] response = null;
                try
                {
                    response = new LicenseServerClient(url).Exchange(SessionMessage(2, nonce, session));
                }
                catch
                {
                }
                if (IsRefusal(response))
                {
                    Stop();
                    HandleSoftFailure(request);
                }
            }
        }

        // A floating licence granted by the WCF service; the open sessions are kept by id.
        internal class ServiceLicenseSession
        {
            private static readonly Dictionary<string, ServiceLicenseSession> Sessions = new Dictionary<string, ServiceLicenseSession>();
            internal string EndpointUrl;
            internal string SessionId;
            internal NetTcpBinding Binding;
            internal NetworkCredential Credential;
            internal Timer RenewTimer;
            private readonly ulong nonce;
            private readonly Guid session;
            private readonly LicenseRequest request;
            private readonly IRemoteTransform channel;
            private readonly ChannelFactory<IRemoteTransform> factory;

            internal ServiceLicenseSession(ulong nonce, byte[] productCode, Guid session, int value, string url, int renewSeconds, LicenseRequest request, IRemoteTransform channel, ChannelFactory<IRemoteTransform> factory)
            {
                this.nonce = nonce;
                this.session = session;
                this.request = request;
                this.channel = channel;
                this.factory = factory;
                EndpointUrl = url;
                SessionId = session.ToString();
            }

            internal static void Register(string id, ServiceLicenseSession session)
            {
                lock (Sessions)
                {
                    Sessions[id] = session;
                }
            }

            // Tells the service (when asked) that the sessions end, then closes them.
            internal static void ReleaseAll(bool notify)
            {
                lock (Sessions)
                {
                    foreach (ServiceLicenseSession session in Sessions.Values)
                    {
                        try
                        {
                            if (notify)
                            {
                                session.channel.Transform(SessionMessage(3, session.nonce, session.session));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                CloseAll();
            }

            internal static void CloseAll()
            {
                lock (Sessions)
                {
                    foreach (ServiceLicenseSession session in Sessions.Values)
                    {
                        session.Close();
                    }
                    Sessions.Clear();
                }
            }

            private void Close()
            {
                if (RenewTimer != null)
                {
                    RenewTimer.Dispose();
                }
                factory.Abort();
            }

            internal void OnRenew(object state)
            {
                byte[] response = null;
                try
                {
                    response = channel.Transform(SessionMessage(2, nonce, session));
                }
                catch
                {
                }
                if (IsRefusal(response))
                {
                    lock (Sessions)
                    {
                        Sessions.Remove(SessionId);
                    }
                    Close();
                    HandleSoftFailure(request);
                }
            }
        }

        // Watchdog started with a failure message that ends the host: ends it if the message is still open.
        internal class ExitWatchdog
        {
            internal static Timer Timer;

            internal void OnTick(object state)
            {
                try
                {
                    TerminateProcess(GetCurrentProcess(), 1);
                }
                catch
                {
                }
            }
        }

        // Started when the stored state was loaded: waits for the first licence decision, then raises
        // LicenseSession.Initialized and stops.
        internal static class LicenseRefreshPoller
        {
            internal static Timer Timer;

            internal static void OnTick(object state)
            {
                if (LicenseSession.GetCurrent().GetIsValidated())
                {
                    Timer.Dispose();
                    LicenseSession.RaiseInitialized();
                }
            }
        }
    }
}
