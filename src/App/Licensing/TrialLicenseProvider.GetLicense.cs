using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using Licensing;

[assembly: InternalsVisibleTo("BELTENIA.Tests")]

namespace App.Licensing
{
    internal partial class TrialLicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return CheckLicense(context, type, instance, allowExceptions, false, false, false, "", "", null, false, false, false);
        }

        // Decides once per session (again when forced, given a licence or a server): a stored licence (or
        // the one given) must carry this machine's hardware key and a valid signature; the evaluation locks
        // it switches on must hold; a licence server it or the caller names must grant. With no licence
        // the evaluation is granted. checkOnly leaves the session and the counters as they are;
        // fetchResult puts the granted licence's payload into CryptoUtil.ResultBuffer.
        internal License CheckLicense(LicenseContext context, Type type, object instance, bool allowExceptions, bool silent, bool replaceSessions, bool force, string serverUrl, string serviceUrl, byte[] licence, bool secureChannel, bool checkOnly, bool fetchResult)
        {
            lock (SyncRoot)
            {
                InitializeLicense(false);
                LicenseState session = LicenseSession.GetCurrent();
                LicenseCheckResult state = session.GetStatus();
                if (force || licence != null || serverUrl.Length > 0 || serviceUrl.Length > 0 || !session.GetIsValidated())
                {
                    state = EvaluateLicense(session, silent, replaceSessions, serverUrl, serviceUrl, licence, secureChannel, checkOnly);
                }
                if (state == LicenseCheckResult.Licensed || state == LicenseCheckResult.Evaluation)
                {
                    if (fetchResult && licence != null)
                    {
                        CryptoUtil.ResultBuffer = licence.Skip(4 + BitConverter.ToInt32(licence, 0)).ToArray();
                    }
                    return new TrialLicense(BuildLicenseKey(true, true, true, true, true, true));
                }
                if (allowExceptions)
                {
                    throw new LicenseException(type, instance, "No licence for " + type + ": " + state);
                }
                return null;
            }
        }

        private static LicenseCheckResult EvaluateLicense(LicenseState session, bool silent, bool replaceSessions, string serverUrl, string serviceUrl, byte[] licence, bool secureChannel, bool checkOnly)
        {
            LicenseData data = null;
            ReadRegistryState(ref data, null, true);
            ReadAssemblyDirectoryState(ref data, typeof(TrialLicenseProvider), null);
            ReadFileState(ref data, null, true);
            if (data == null)
            {
                data = new LicenseData();
            }
            LicenseRequest request = new LicenseRequest();
            LicenseCheckResult state = LicenseCheckResult.Evaluation;
            string text = data.LicenseText.Replace(Config.StringTable.Get(5628), Config.StringTable.Get(2376));
            try
            {
                if (licence == null && text.Length > 0)
                {
                    licence = Convert.FromBase64String(text);
                }
                if (licence != null)
                {
                    bool segment1 = false, segment2 = false, segment3 = false, segment4 = false, segment5 = false, segment6 = false;
                    if (!request.ParseSettings(licence))
                    {
                        state = LicenseCheckResult.Invalid;
                    }
                    else if (!CheckLicenseMatch(request.MismatchTolerance, request, ref segment2, ref segment3, ref segment4, ref segment5, ref segment1, ref segment6))
                    {
                        state = LicenseCheckResult.HardwareMismatch;
                    }
                    else if (!LicenseRequest.ValidateLicenseData(licence))
                    {
                        state = LicenseCheckResult.Invalid;
                    }
                    else
                    {
                        state = LicenseCheckResult.Licensed;
                    }
                }
            }
            catch
            {
                state = LicenseCheckResult.Invalid;
            }
            if (state == LicenseCheckResult.Licensed || state == LicenseCheckResult.Evaluation)
            {
                if (request.LimitsExecutions && !checkOnly)
                {
                    data.Executions++;
                    PersistLicenseState(ref data, typeof(TrialLicenseProvider), true, null);
                }
                Process process = Process.GetCurrentProcess();
                if ((request.ExpiresAfterDays && (DateTime.Now - data.FirstRun).TotalDays > request.ExpirationDays) || (request.ExpiresOnDate && DateTime.Now > request.ExpirationDate) || (request.LimitsExecutions && data.Executions > request.MaxExecutions) || (request.LimitsRuntime && (DateTime.Now - process.StartTime).TotalMinutes > request.MaxRuntimeMinutes) || (request.LimitsInstances && Process.GetProcessesByName(process.ProcessName).Length > request.MaxInstances))
                {
                    state = LicenseCheckResult.EvaluationExpired;
                }
            }
            if (serverUrl.Length > 0)
            {
                request.ServerUrl = serverUrl;
            }
            if (serviceUrl.Length > 0)
            {
                request.ServiceUrl = serviceUrl;
            }
            if ((state == LicenseCheckResult.Licensed || state == LicenseCheckResult.Evaluation) && !string.IsNullOrEmpty(request.ServerUrl))
            {
                TryValidateLicense(CipherKey, CipherIv, Encoding.Unicode.GetBytes(licenseHolder), request, request, ref state, silent);
            }
            if ((state == LicenseCheckResult.Licensed || state == LicenseCheckResult.Evaluation) && !string.IsNullOrEmpty(request.ServiceUrl))
            {
                string sessionId;
                TryValidateWithService(CipherKey, CipherIv, request, request, ref state, silent, replaceSessions, out sessionId, secureChannel ? SecurityMode.Transport : SecurityMode.None, null);
            }
            if (!checkOnly)
            {
                session.SetStatus(state);
                session.SetIsValidated(true);
                session.SetIsEvaluation(licence == null);
                session.SetIsTrialExpired(state == LicenseCheckResult.EvaluationExpired);
                session.ExpirationDays = request.ExpirationDays;
                session.Executions = request.MaxExecutions;
                session.Runtime = request.MaxRuntimeMinutes;
                session.Instances = request.MaxInstances;
                session.HardwareID = BuildLicenseKey(true, true, true, true, true, true);
            }
            return state;
        }

        private class TrialLicense : License
        {
            private readonly string licenseKey;

            internal TrialLicense(string licenseKey)
            {
                this.licenseKey = licenseKey;
            }

            public override string LicenseKey
            {
                get
                {
                    return licenseKey;
                }
            }

            public override void Dispose()
            {
            }
        }
    }
}
