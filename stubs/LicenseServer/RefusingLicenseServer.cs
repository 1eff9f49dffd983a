// Stand-in for the floating-licence server the plug-in's TryValidateLicense (SOAP web service over HTTP)
// and TryValidateWithService (WCF IRemoteTransform over net.tcp) ask. It reads each request and refuses
// it with the one-byte answer {1}; it never grants a licence.
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml;

namespace LicenseServer
{
    [ServiceContract(Name = "IRemoteTransform", Namespace = "http://tempuri.org/")]
    public interface IRemoteTransform
    {
        [OperationContract]
        byte[] Transform(byte[] data);
    }

    public class RefusingLicenseServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ServiceHost host;

        public RefusingLicenseServer(int httpPort, int tcpPort)
        {
            ServerUrl = "http://localhost:" + httpPort + "/LicenseService.asmx";
            ServiceUrl = "net.tcp://localhost:" + tcpPort + "/LicenseService";
            listener.Prefixes.Add("http://localhost:" + httpPort + "/");
            host = new ServiceHost(typeof(RefusingTransform), new Uri(ServiceUrl));
            host.AddServiceEndpoint(typeof(IRemoteTransform), new NetTcpBinding(SecurityMode.None), "");
        }

        public string ServerUrl { get; }

        public string ServiceUrl { get; }

        public void Start()
        {
            listener.Start();
            host.Open();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            listener.Close();
            host.Abort();
        }

        // A licence request holds the product code (the client's hardware key) as UTF-16 text of request[9]
        // bytes from productCodeOffset: 14 from the web service, 10 from WCF.
        public static byte[] Refuse(byte[] request, int productCodeOffset)
        {
            string productCode = "";
            if (request.Length > 9 && request[0] == 0 && request.Length >= productCodeOffset + request[9])
            {
                productCode = Encoding.Unicode.GetString(request, productCodeOffset, request[9]);
            }
            Console.WriteLine("licence server: refused request of {0} bytes for {1}", request.Length, productCode);
            return new byte[] { 1 };
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch
            {
                return;
            }
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNode data = request.GetElementsByTagName("data", "http://tempuri.org/")[0];
            string answer = Convert.ToBase64String(Refuse(Convert.FromBase64String(data.InnerText), 14));
            byte[] response = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><TransformResponse xmlns=\"http://tempuri.org/\"><TransformResult>" + answer + "</TransformResult></TransformResponse></soap:Body></soap:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(response, 0, response.Length);
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            using (RefusingLicenseServer server = new RefusingLicenseServer(int.Parse(args[0]), int.Parse(args[1])))
            {
                server.Start();
                Console.WriteLine("licence server: {0} and {1}; Enter ends", server.ServerUrl, server.ServiceUrl);
                Console.ReadLine();
            }
        }
    }

    public class RefusingTransform : IRemoteTransform
    {
        public byte[] Transform(byte[] data)
        {
            return RefusingLicenseServer.Refuse(data, 10);
        }
    }
}
