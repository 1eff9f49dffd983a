using System;

namespace Licensing
{
    enum LicenseCheckResult
    {
        Unchecked = 0,
        Licensed = 1,
        Evaluation = 2,
        EvaluationExpired = 3,
        HardwareMismatch = 4,
        Rejected = 5,
        Invalid = 6
    }

    static class LicenseSession
    {
        private static LicenseState session;

        internal static event Action Initialized;

        internal static LicenseState GetCurrent()
        {
            lock (App.Licensing.TrialLicenseProvider.SyncRoot)
            {
                if (session == null)
                {
                    session = new LicenseState();
                }
                return session;
            }
        }

        internal static void RaiseInitialized()
        {
            Action handler = Initialized;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
