using System;
using System.Reflection;

namespace Runtime2
{
    static class TypeHandles
    {
        internal static RuntimeTypeHandle Resolve(int token)
        {
            switch (token)
            {
                case 0x0100000B:
                    return typeof(AssemblyTitleAttribute).TypeHandle;
                case 0x0100000D:
                    return typeof(AssemblyDescriptionAttribute).TypeHandle;
                case 0x0100000F:
                    return typeof(AssemblyCompanyAttribute).TypeHandle;
                case 0x01000010:
                    return typeof(AssemblyProductAttribute).TypeHandle;
                case 0x01000011:
                    return typeof(AssemblyCopyrightAttribute).TypeHandle;
                case 0x01000012:
                    return typeof(AssemblyTrademarkAttribute).TypeHandle;
                case 0x01000193:
                    return typeof(AssemblyName).TypeHandle;
                case 0x010001BD:
                    return typeof(AssemblyVersionAttribute).TypeHandle;
                case 0x02000002:
                    return typeof(App.Drawing.DrawingSettings).TypeHandle;
                case 0x02000006:
                    return typeof(App.Drawing.LabelStrings).TypeHandle;
                case 0x0200000D:
                    return typeof(App.Drawing.MathHelpers).TypeHandle;
                case 0x02000023:
                    return typeof(App.Drawing.HidDevice).TypeHandle;
                case 0x0200006E:
                    return typeof(App.Licensing.TrialLicenseProvider.LicenseRequest).TypeHandle;
                case 0x02000074:
                    return typeof(App.Licensing.TrialLicenseProvider).TypeHandle;
                default:
                    throw new ArgumentOutOfRangeException(nameof(token));
            }
        }
    }
}
