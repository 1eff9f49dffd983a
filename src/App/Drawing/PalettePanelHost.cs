/*
 * Builds and shows one dockable palette set that hosts a ToolbarPanelControl. The set and its
 * control are created on the first call, or again after the set has been disposed, and are
 * otherwise reused. The control's panels are loaded from an XML file next to the executing
 * assembly. Clicking a panel item sends that item's caption to the active document as a command
 * string.
 */
using System;
using System.ComponentModel;
using App.Licensing;
using StringTable = Config.StringTable;

namespace App.Drawing
{
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class PalettePanelHost
    {
        private static Autodesk.AutoCAD.Windows.PaletteSet paletteSet;
        private static ToolbarPanelControl panelControl;

        /// <summary>
        /// The entry is bound by its exact exported decorated name with the Cdecl convention. If
        /// the DLL or export cannot be found, the call throws, and ShowPalette reports that in a
        /// message box.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("adui19.dll", EntryPoint = "?AdUiSetDockBarMinWidth@@YA_NH@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool SetDockBarMinWidth(int nNewMinWidth);

        //HIEN MODELESS PALETTE
        public static void ShowPalette()
        {
            // Unlike the early-return gates elsewhere, this flag must be true for anything to
            // happen.
            if (StringTable.GetFlag(1084))
            {
                //Widen the dockbar
                Autodesk.AutoCAD.EditorInput.Editor editor;

                try
                {
                    SetDockBarMinWidth(40);
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }

                editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                // Creating the set only when it is null or disposed means the XML loading and
                // event hookups run once per palette set, not once per call.
                if ((paletteSet == null) || (paletteSet.IsDisposed))
                {
                    // The GUID taken from StringTable identifies the palette set, which AutoCAD
                    // uses to keep its size and docking between sessions.
                    paletteSet = new Autodesk.AutoCAD.Windows.PaletteSet(StringTable.Get(4756), new System.Guid(StringTable.Get(4760)));
                    paletteSet.StateChanged += new Autodesk.AutoCAD.Windows.PaletteSetStateEventHandler(HandlePaletteStateChanged);
                    paletteSet.Size = new System.Drawing.Size(90, 600);

                    //User control
                    panelControl = new ToolbarPanelControl();
                    panelControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);

                    //Event Mouse
                    panelControl.MouseClicked += new System.Windows.Forms.MouseEventHandler(HandlePanelItemClick);
                    try
                    {
                        // GetDirectoryName returns the folder without a trailing separator, so the
                        // StringTable suffix has to supply one. A load error is shown, and the
                        // control is still added with whatever loaded.
                        panelControl.LoadPanelsFromXml(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + StringTable.Get(4764));
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                    paletteSet.Add(StringTable.Get(4756), panelControl);
                }

                // These properties are set on every call, so calling again shows a hidden palette
                // and docks it on the left once more.
                paletteSet.Visible = true;
                paletteSet.DockEnabled = (Autodesk.AutoCAD.Windows.DockSides.Left | Autodesk.AutoCAD.Windows.DockSides.Right);
                paletteSet.Style = Autodesk.AutoCAD.Windows.PaletteSetStyles.ShowCloseButton;
                paletteSet.Dock = Autodesk.AutoCAD.Windows.DockSides.Left;
                editor.WriteMessage(StringTable.Get(4768));
            }
        }

        public static void HandlePaletteStateChanged(object sender, Autodesk.AutoCAD.Windows.PaletteSetStateEventArgs e)
        {
        }

        /// <summary>
        /// The sender is the AccordionItem relayed by ToolbarPanelControl. An item whose caption
        /// equals the StringTable entry is skipped. Any other caption is queued with an appended
        /// StringTable string, activating the document and echoing the command.
        /// </summary>
        private static void HandlePanelItemClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (StringTable.GetFlag(1088)) return;
            try
            {
                AccordionItem item = sender as AccordionItem;
                if (item != null)
                {
                    if (item.GetCaption() != StringTable.Get(568))
                    {
                        Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        document.SendStringToExecute(item.GetCaption() + StringTable.Get(1760), true, false, true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are written to the command line, wrapped between the same StringTable
                // string on both sides, instead of being shown in a dialog.
                Autodesk.AutoCAD.EditorInput.Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                editor.WriteMessage(StringTable.Get(1760) + ex.Message + StringTable.Get(1760));
            }
        }

        /// <summary>
        /// Runs LicenseManager.Validate before any member of the class is first used.
        /// </summary>
        static PalettePanelHost() => LicenseManager.Validate(typeof(PalettePanelHost));
    }
}
