using System.ComponentModel;
using Autodesk.AutoCAD.ApplicationServices;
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
            CadCommands.RegisterDocumentEvents();
            CadCommands.InstallKeyboardMonitor();
            if (DrawingSettings.DoubleClickMode == 1)
            {
                CadCommands.InstallLeftDoubleClickMonitor();
            }
            else if (DrawingSettings.DoubleClickMode == 2)
            {
                CadCommands.InstallRightDoubleClickMonitor();
            }
        }

        // Removes the handlers and hooks Initialize installed.
        public void Terminate()
        {
            DocumentCollection documents = Application.DocumentManager;
            Application.BeginDoubleClick -= DocumentEventHandlers.HandleBeginDoubleClick;
            documents.DocumentLockModeChanged -= DocumentEventHandlers.HandleDocumentLockModeChanged;
            documents.DocumentActivated -= DocumentEventHandlers.HandleDocumentCollectionCreated;
            foreach (Document document in documents)
            {
                document.CommandEnded -= DocumentEventHandlers.HandleCommandEnded;
                document.CommandCancelled -= DocumentEventHandlers.HandleCommandEnded;
                document.CommandFailed -= DocumentEventHandlers.HandleCommandEnded;
            }
            Application.BeginQuit -= DocumentEventHandlers.HandleApplicationIdle;
            DrawingSettings.KeyMonitor.OnIdle();
            if (DrawingSettings.MouseMonitor != null)
            {
                DrawingSettings.MouseMonitor.OnIdle();
            }
        }
    }
}
