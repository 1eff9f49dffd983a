using System.Security.Cryptography;
using App.Licensing;

namespace Licensing
{
    class KeyedTransformer
    {

        public static byte[] TransformWithKey(string url, byte[] data)
        {
            TrialLicenseProvider.LicenseServerClient client = new TrialLicenseProvider.LicenseServerClient(url);
            return client.Transform(data);
        }
    }
}
