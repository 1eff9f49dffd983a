using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace App.Licensing
{
    internal partial class TrialLicenseProvider
    {
        // The public key that signs licences and server replies, read once from the embedded resource.
        internal static LicenseBlock byy;

        // Reads one chunk of the key resource: an Int32 length, then that many bytes.
        internal static byte[] bza(ref int offset, byte[] data)
        {
            int length = BitConverter.ToInt32(data, offset);
            byte[] chunk = new byte[length];
            Array.Copy(data, offset + 4, chunk, 0, length);
            offset += 4 + length;
            return chunk;
        }

        // Verifies an RSA signature (PKCS#1, SHA-1) of the payload with the public part of the key.
        internal static bool bsq(LicenseBlock key, byte[] payload, byte[] signature)
        {
            if (key == null || key.KOEIJIBABDJJLLBNJBCDEMLFOMNGBJDFMAMC == null || key.HGIALNIAEOHIFAHHMDNOJPOFJEPFNKNEIEGO == null)
            {
                return false;
            }
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                RSAParameters parameters = new RSAParameters();
                parameters.Modulus = key.KOEIJIBABDJJLLBNJBCDEMLFOMNGBJDFMAMC.Value;
                parameters.Exponent = key.HGIALNIAEOHIFAHHMDNOJPOFJEPFNKNEIEGO.Value;
                rsa.ImportParameters(parameters);
                return rsa.VerifyData(payload, new SHA1CryptoServiceProvider(), signature);
            }
        }

        // An RSA key: modulus and exponent, then the optional private parts.
        internal class LicenseBlock
        {
            internal int Bits;
            internal LicenseBuffer KOEIJIBABDJJLLBNJBCDEMLFOMNGBJDFMAMC;
            internal LicenseBuffer HGIALNIAEOHIFAHHMDNOJPOFJEPFNKNEIEGO;
            internal LicenseBuffer AANGLIAFKJDPMHPFACCOPKKGKKKNCPIDNKBH;
            internal LicenseBuffer AKGFEJDJDLFNMLCIGHCEHPLAJLOAOEAAPHHP;
            internal LicenseBuffer DCCCAPKNOEGMHJKKENGPHAJDBOGJNIGDBGHO;
            internal LicenseBuffer FNAKIAFBBJEIDCMHJFKFGOOCJLAPBJNIGKKA;
            internal LicenseBuffer CFGMFAFHALFOGOLGBNKIJAADNHMDLNFOJKMJ;
            internal LicenseBuffer GKMNIOHIKHNIDNFMMAFDIMNGDMDOENPGJMEE;

            internal LicenseBlock(int bits)
            {
                Bits = bits;
            }
        }

        // One big-endian number of an RSA key.
        internal class LicenseBuffer
        {
            internal byte[] Value;

            internal LicenseBuffer(byte[] value)
            {
                Value = value;
            }
        }

        internal partial class LicenseRequest
        {
            // The settings ParseSettings reads from a signed licence; the named members below are the
            // settings the licence checks use.
            List<string> bwd = new List<string>();
            Dictionary<string, string> byx = new Dictionary<string, string>();
            bool bwe, bwf, bwg, bwh, bwi, bwl, bwm, bwn, bwo, bwp, bwq, bwr, bws, bwt, bwv, bww, bwx, bwz, bxe;
            internal bool bxf, bxh, bxj, bxl, bxn, bxp, bxr;
            bool bxs, bxt, bxu, bxv, bxw, bxx, bxy, bxz, bya, byb, byc, byd, bye, byf, byg, byh, byt;
            string bwj, bwk, bwu, bwy, bxb, byi, byj, byk, byl, bym, byn, byo, byp, byq, byr, bys, byv, byw;
            internal int bxg, bxk, bxm, bxo, bxq;
            int bxa, bxc, bxd, byu;
            internal DateTime bxi;

            internal bool CheckSegment1 { get => bwe; set => bwe = value; }
            internal bool CheckSegment2 { get => bwf; set => bwf = value; }
            internal bool CheckSegment3 { get => bwg; set => bwg = value; }
            internal bool CheckSegment4 { get => bwh; set => bwh = value; }
            internal bool CheckSegment5 { get => bwi; set => bwi = value; }
            internal bool CheckSegment6 { get => bwl; set => bwl = value; }

            // LicenseBridge's option order: the segments BuildLicenseKey and CheckLicenseKey give it.
            internal bool CheckOption1 { get => CheckSegment2; set => CheckSegment2 = value; }
            internal bool CheckOption2 { get => CheckSegment5; set => CheckSegment5 = value; }
            internal bool CheckOption3 { get => CheckSegment3; set => CheckSegment3 = value; }
            internal bool CheckOption4 { get => CheckSegment4; set => CheckSegment4 = value; }
            internal bool CheckOption5 { get => CheckSegment1; set => CheckSegment1 = value; }
            internal bool CheckOption6 { get => CheckSegment6; set => CheckSegment6 = value; }

            internal string HardwareKey { get => bwj; set => bwj = value; }
            internal string LicenseKey { get => HardwareKey; set => HardwareKey = value; }
            internal int MismatchTolerance { get => bxa; set => bxa = value; }
            internal bool ShowHardFailureMessage { get => bwm; set => bwm = value; }
            internal bool ShowSoftFailureMessage { get => bwn; set => bwn = value; }
            internal bool TerminateOnFailure { get => bwo; set => bwo = value; }
            internal string ServerUrl { get => bwk; set => bwk = value; }
            internal string ServiceUrl { get => bwu; set => bwu = value; }
            internal string HardFailureMessage { get => bwy; set => bwy = value; }
            internal string SoftFailureMessage { get => bxb; set => bxb = value; }

            internal bool VerifySignature(byte[] data)
            {
                return ValidateLicenseData(data);
            }
        }
    }
}
