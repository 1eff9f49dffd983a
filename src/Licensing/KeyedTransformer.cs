using System.Security.Cryptography;
using App.Licensing;

namespace Licensing
{
    class KeyedTransformer
    {

        public static byte[] TransformWithKey(string url, byte[] data)
        {
            TrialLicenseProvider.LicenseCipherClient client = new TrialLicenseProvider.LicenseCipherClient(url);
            return client.Transform(data);
        }
    }
}
