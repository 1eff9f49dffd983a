using System.Security.Cryptography;
using App.Licensing;

namespace Licensing
{
    class KeyedTransformer
    {

        public static byte[] TransformWithKey(string dt, byte[] pt)
        {
            TrialLicenseProvider.LicenseCipherClient hH = new TrialLicenseProvider.LicenseCipherClient(dt);
            return hH.Transform(pt);
        }
    }
}
