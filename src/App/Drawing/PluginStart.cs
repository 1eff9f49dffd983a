using System.ComponentModel;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(App.Drawing.PluginStart))]

namespace App.Drawing
{
    // The plug-in's start: AutoCAD creates it when it loads the DLL and calls Initialize.
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class PluginStart : IExtensionApplication
    {
        static PluginStart()
        {
            LicenseManager.Validate(typeof(PluginStart));
        }

        public void Initialize()
        {
            ToolkitHelpers.CheckSessionAccess();
            ToolkitHelpers.ReportLicenseStatus();
            ToolkitHelpers.RegisterAppKeys();
            ToolkitHelpers.LoadConfigFile();
            ToolkitHelpers.LoadLayerTable();
        }

        public void Terminate()
        {
        }
    }
}
