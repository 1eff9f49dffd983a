using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace App.Licensing
{
    internal partial class TrialLicenseProvider
    {
        // The public key that signs licences and server replies, read once from the embedded resource.
        internal static RsaKey SigningKey;

        // Reads one chunk of the key resource: an Int32 length, then that many bytes.
        internal static byte[] ReadKeyChunk(ref int offset, byte[] data)
        {
            int length = BitConverter.ToInt32(data, offset);
            byte[] chunk = new byte[length];
            Array.Copy(data, offset + 4, chunk, 0, length);
            offset += 4 + length;
            return chunk;
        }

        // Verifies an RSA signature (PKCS#1, SHA-1) of the payload with the public part of the key.
        internal static bool VerifyRsaSignature(RsaKey key, byte[] payload, byte[] signature)
        {
            if (key == null || key.Modulus == null || key.Exponent == null)
            {
                return false;
            }
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                RSAParameters parameters = new RSAParameters();
                parameters.Modulus = key.Modulus.Value;
                parameters.Exponent = key.Exponent.Value;
                rsa.ImportParameters(parameters);
                return rsa.VerifyData(payload, new SHA1CryptoServiceProvider(), signature);
            }
        }

        // An RSA key: modulus and exponent, then the optional private parts.
        internal class RsaKey
        {
            internal int Bits;
            internal RsaKeyPart Modulus;
            internal RsaKeyPart Exponent;
            internal RsaKeyPart PrivatePart1;
            internal RsaKeyPart PrivatePart2;
            internal RsaKeyPart PrivatePart3;
            internal RsaKeyPart PrivatePart4;
            internal RsaKeyPart PrivatePart5;
            internal RsaKeyPart PrivatePart6;

            internal RsaKey(int bits)
            {
                Bits = bits;
            }
        }

        // One big-endian number of an RSA key.
        internal class RsaKeyPart
        {
            internal byte[] Value;

            internal RsaKeyPart(byte[] value)
            {
                Value = value;
            }
        }

        internal partial class LicenseRequest
        {
            // The settings ParseSettings reads from a signed licence; the named members below are the
            // settings the licence checks use.
            List<string> bwd = new List<string>();
            Dictionary<string, string> extraSettings = new Dictionary<string, string>();
            bool checkSegment1, checkSegment2, checkSegment3, checkSegment4, checkSegment5, checkSegment6, showHardFailureMessage, showSoftFailureMessage, terminateOnFailure, bwp, bwq, bwr, bws, bwt, bwv, bww, bwx, bwz, bxe;
            internal bool ExpiresAfterDays, ExpiresOnDate, LimitsExecutions, LimitsRuntime, bxn, LimitsInstances, bxr;
            bool bxs, bxt, bxu, bxv, bxw, bxx, bxy, bxz, bya, byb, byc, byd, bye, byf, byg, byh, byt;
            string hardwareKey, serverUrl, serviceUrl, hardFailureMessage, softFailureMessage, byi, byj, byk, byl, bym, byn, byo, byp, byq, byr, bys, byv, byw;
            internal int ExpirationDays, MaxExecutions, MaxRuntimeMinutes, bxo, MaxInstances;
            int mismatchTolerance, bxc, bxd, byu;
            internal DateTime ExpirationDate;

            internal bool CheckSegment1 { get => checkSegment1; set => checkSegment1 = value; }
            internal bool CheckSegment2 { get => checkSegment2; set => checkSegment2 = value; }
            internal bool CheckSegment3 { get => checkSegment3; set => checkSegment3 = value; }
            internal bool CheckSegment4 { get => checkSegment4; set => checkSegment4 = value; }
            internal bool CheckSegment5 { get => checkSegment5; set => checkSegment5 = value; }
            internal bool CheckSegment6 { get => checkSegment6; set => checkSegment6 = value; }

            // LicenseBridge's option order: the segments BuildLicenseKey and CheckLicenseKey give it.
            internal bool CheckOption1 { get => CheckSegment2; set => CheckSegment2 = value; }
            internal bool CheckOption2 { get => CheckSegment5; set => CheckSegment5 = value; }
            internal bool CheckOption3 { get => CheckSegment3; set => CheckSegment3 = value; }
            internal bool CheckOption4 { get => CheckSegment4; set => CheckSegment4 = value; }
            internal bool CheckOption5 { get => CheckSegment1; set => CheckSegment1 = value; }
            internal bool CheckOption6 { get => CheckSegment6; set => CheckSegment6 = value; }

            internal string HardwareKey { get => hardwareKey; set => hardwareKey = value; }
            internal int MismatchTolerance { get => mismatchTolerance; set => mismatchTolerance = value; }
            internal bool ShowHardFailureMessage { get => showHardFailureMessage; set => showHardFailureMessage = value; }
            internal bool ShowSoftFailureMessage { get => showSoftFailureMessage; set => showSoftFailureMessage = value; }
            internal bool TerminateOnFailure { get => terminateOnFailure; set => terminateOnFailure = value; }
            internal string ServerUrl { get => serverUrl; set => serverUrl = value; }
            internal string ServiceUrl { get => serviceUrl; set => serviceUrl = value; }
            internal string HardFailureMessage { get => hardFailureMessage; set => hardFailureMessage = value; }
            internal string SoftFailureMessage { get => softFailureMessage; set => softFailureMessage = value; }

            internal bool VerifySignature(byte[] data)
            {
                return ValidateLicenseData(data);
            }
        }
    }
}
