using System.Text;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using App.Licensing;
using Config;


namespace Licensing
{
    class CryptoUtil
    {
        internal static byte[] ResultBuffer = new byte[0];
        public static bool IsAvailable(byte[] key)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TrialLicenseProvider.SyncRoot, ref lockTaken);
                TrialLicenseProvider provider = new TrialLicenseProvider();
                if (provider.CheckLicense(null, typeof(Shells.PlugIns.BeforeCommandPlugIns), null, true, false, false, false, "", "", key, false, true, false) != null)
                    return true;
                return false;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TrialLicenseProvider.SyncRoot);
            }
        }
        public static byte[] FetchResult(byte[] key)
        {
            ResultBuffer = new byte[0];
            bool lockTaken = false;
            try
            {
                Monitor.Enter(TrialLicenseProvider.SyncRoot, ref lockTaken);
                TrialLicenseProvider provider = new TrialLicenseProvider();
                provider.CheckLicense(null, typeof(Shells.PlugIns.BeforeCommandPlugIns), null, true, false, false, false, "", "", key, false, false, true);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(TrialLicenseProvider.SyncRoot);
            }
            return ResultBuffer;

        }

        public static byte[] Encrypt(byte[] plain)
        {
            byte[] byData = plain;
            SymmetricAlgorithm rijndael = StringTable.CreateCipher();
            rijndael.Mode = CipherMode.CBC;
            ICryptoTransform transform = rijndael.CreateEncryptor(TrialLicenseProvider.CipherKey, TrialLicenseProvider.CipherIv);
            MemoryStream mStream = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(mStream, transform, CryptoStreamMode.Write);

            csEncrypt.Write(byData, 0, byData.Length);
            csEncrypt.FlushFinalBlock();
            byData = mStream.ToArray();

            mStream.Close();
            return byData;
        }

        public static byte[] Decrypt(byte[] encrypted)
        {
            try
            {
                byte[] byData = encrypted;

                SymmetricAlgorithm rijndael = StringTable.CreateCipher();
                rijndael.Mode = CipherMode.CBC;

                ICryptoTransform transform = rijndael.CreateDecryptor(TrialLicenseProvider.CipherKey, TrialLicenseProvider.CipherIv);
                MemoryStream mStream = new MemoryStream();
                CryptoStream csDecrypt = new CryptoStream(mStream, transform, CryptoStreamMode.Write);

                csDecrypt.Write(byData, 0, byData.Length);
                csDecrypt.FlushFinalBlock();
                byte[] decrypted = mStream.ToArray();

                mStream.Close();
                csDecrypt.Close();

                return decrypted;
            }
            catch
            {
                return null;
            }
        }

        public static byte[] GetEncodedKey()
        {
            return StringTable.ComputeSha256(GetKeySource());
        }
        internal static byte[] GetKeySource() { return Encoding.Unicode.GetBytes(StringTable.Get(4940));  }

    }
}
