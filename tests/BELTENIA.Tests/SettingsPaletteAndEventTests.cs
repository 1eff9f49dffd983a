using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using CoreApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BELTENIA.Tests
{
    public class SettingsPaletteAndEventTests
    {
        // Whether the input language was set since the last look (Mono lists one language, "US"; a set
        // language is that very object, an unset one a copy of it), and forget it.
        private static bool LanguageSet()
        {
            bool set = ReferenceEquals(InputLanguage.CurrentInputLanguage, InputLanguage.InstalledInputLanguages[0]);
            typeof(InputLanguage).GetField("current_input", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            return set;
        }

        // A new drawing holding this entity, the licence gate open.
        private static void InNewDrawing(Entity entity)
        {
            HostRun.RunOpen();
            using (Transaction tr = HostRun.Db.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)tr.GetObject(HostRun.Db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
            }
        }

        // The settings files beside the plug-in, put back after the test.
        private static void KeepingSettings(Action test)
        {
            string ini = Path.Combine(DrawingSettings.SettingsFolder, "Config.ini"), layers = Path.Combine(DrawingSettings.SettingsFolder, "Layers.txt");
            byte[] iniBytes = File.ReadAllBytes(ini), layerBytes = File.ReadAllBytes(layers);
            try
            {
                test();
            }
            finally
            {
                File.WriteAllBytes(ini, iniBytes);
                File.WriteAllBytes(layers, layerBytes);
                ToolkitHelpers.LoadConfigFile();
                ToolkitHelpers.LoadLayerTable();
            }
        }

        // EISHZH: the dialog's changes, saved with OK, are what the next start loads.
        [Fact]
        public void SettingsSavedWithOkAreLoadedByTheNextStart()
        {
            KeepingSettings(() =>
            {
                string output = HostRun.Run("EISHZH", "DIALOG rbFontThe=1", "DIALOG cbNewLayer=0", "DIALOG txEndTag=eiwz", "DIALOG click btnAdd",
                    "DIALOG txPartHigh=250", "DIALOG txSpecHigh=50", "DIALOG click button1");
                Assert.Contains("[dialog PaletteSettingsForm", output);
                DrawingSettings.DoubleClickMode = 0;
                DrawingSettings.DoubleClickEdit = 1;
                DrawingSettings.SecondaryLanguageCommands = new List<string>();
                DrawingSettings.DrawingScale = 100;
                ToolkitHelpers.LoadConfigFile();
                Assert.Equal(50, DrawingSettings.DrawingScale);
                Assert.Equal(2, DrawingSettings.DoubleClickMode);
                Assert.Equal(0, DrawingSettings.DoubleClickEdit);
                Assert.Equal(250, DrawingSettings.BaseTextHeight);
                Assert.Equal(new List<string> { "EIWZ" }, DrawingSettings.SecondaryLanguageCommands);
            });
        }

        // EIJBSHZH: a layer added through LayerPropertiesForm, its colour and linetype picked in AutoCAD's
        // dialogs, lands in the layer-table file.
        [Fact]
        public void LayerAddedInTheSettingsIsSaved()
        {
            KeepingSettings(() =>
            {
                HostRun.Run("EIJBSHZH", "DIALOG click 添加部件代码ToolStripMenuItem", "DIALOG textName=新层",
                    "DIALOG click textColor", "DIALOG color=3", "DIALOG click OK",
                    "DIALOG click textLinetype", "DIALOG linetype=Continuous", "DIALOG click OK",
                    "DIALOG comboLineweight=030", "DIALOG click button1", "DIALOG click button1");
                Assert.Contains("新层,Continuous,3,030,True,", File.ReadAllText(Path.Combine(DrawingSettings.SettingsFolder, "Layers.txt")));
            });
        }

        // Cancel in LayerPropertiesForm, on Add or on Modify, leaves the layer-table file as it was.
        [Theory]
        [InlineData("添加部件代码ToolStripMenuItem")]
        [InlineData("修改部件代码ToolStripMenuItem")]
        public void LayerDialogCancelledChangesNoLayer(string menuItem)
        {
            KeepingSettings(() =>
            {
                string layers = Path.Combine(DrawingSettings.SettingsFolder, "Layers.txt");
                string[] before = File.ReadAllLines(layers);
                HostRun.Run("EIJBSHZH", "DIALOG click " + menuItem, "DIALOG click button2", "DIALOG click button1");
                Assert.Equal(before, File.ReadAllLines(layers));
            });
        }

        // EIJZCD: the palette built from Palette.xml; a click on a button runs its command.
        [Fact]
        public void PaletteButtonRunsItsCommand()
        {
            string output = HostRun.Run("EIJZCD", "PALETTE click EISHZH", "DIALOG click button2");
            Assert.Contains("面板已加载", output);
            Assert.Contains("Command: EISHZH", output);
            Assert.Contains("[dialog PaletteSettingsForm", output);
        }

        // The start's handlers: a command of the mode's lists switches to the secondary language as it
        // starts (primary set to an index Mono does not have, so only a secondary switch shows), and its end
        // switches back to the primary one.
        [Theory]
        [InlineData(1, "", "TEXT", true)]
        [InlineData(2, "", "BLOCK", true)]
        [InlineData(2, "", "LINE", false)]
        [InlineData(0, "CIRCLE", "CIRCLE", true)]
        [InlineData(0, "", "CIRCLE", false)]
        public void CommandStartAndEndSwitchTheInputLanguage(int mode, string tags, string command, bool secondaryAtStart)
        {
            HostRun.Load();
            DrawingSettings.DoubleClickMode = mode;
            DrawingSettings.SecondaryLanguageCommands = new List<string> { tags };
            DrawingSettings.SecondaryLanguageIndex = 0;
            DrawingSettings.PrimaryLanguageIndex = 1;
            bool? atStart = null;
            DocumentLockModeChangedEventHandler look = (s, e) =>
            {
                if (e.GlobalCommandName == command)
                {
                    atStart = LanguageSet();
                    DrawingSettings.PrimaryLanguageIndex = 0;
                }
            };
            CoreApp.DocumentManager.DocumentLockModeChanged += look;
            try
            {
                LanguageSet();
                HostRun.RunOpen(command, "ESC");
                Assert.Equal(secondaryAtStart, atStart);
                Assert.True(LanguageSet());
            }
            finally
            {
                CoreApp.DocumentManager.DocumentLockModeChanged -= look;
                ToolkitHelpers.LoadConfigFile();
            }
        }

        // The keyboard hook the start installs: Esc switches back to the primary language.
        [Fact]
        public void EscapeSwitchesBackToThePrimaryLanguage()
        {
            HostRun.Load();
            DrawingSettings.CommandsLocked = 0;
            LanguageSet();
            DrawingSettings.KeyMonitor.KeyboardHookProc(0, (int)Keys.Escape, IntPtr.Zero);
            Assert.True(LanguageSet());
        }

        // The mouse hook the start installs in mode 1: a left double-click (two button-downs as Windows
        // reports them) on a picked MText switches to the secondary language.
        [Fact]
        public void HookedDoubleClickOnMTextSwitchesToTheSecondaryLanguage()
        {
            HostRun.Load();
            DrawingSettings.DoubleClickMode = 1;
            InNewDrawing(new MText { Contents = "abc", Location = new Point3d(10, 10, 0) });
            HostRun.Continue("SELECT ALL");
            LanguageSet();
            IntPtr hookStruct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MouseNativeMethods.MouseHookStruct)));
            try
            {
                Marshal.StructureToPtr(new MouseNativeMethods.MouseHookStruct(), hookStruct, false);
                DrawingSettings.MouseMonitor.MouseHookProc(0, 513, hookStruct);
                DrawingSettings.MouseMonitor.MouseHookProc(0, 513, hookStruct);
                Assert.True(LanguageSet());
                Assert.True(DrawingSettings.TextDoubleClicked);
            }
            finally
            {
                Marshal.FreeHGlobal(hookStruct);
                DrawingSettings.TextDoubleClicked = false;
            }
        }

        // Hiding the mouse tool removes the hook that showing it installed.
        [Fact]
        public void HidingTheMouseToolRemovesItsHook()
        {
            HostRun.Load();
            DoubleClickMonitor started = DrawingSettings.MouseMonitor;
            try
            {
                CadCommands.InstallLeftDoubleClickMonitor();
                DoubleClickMonitor shown = DrawingSettings.MouseMonitor;
                CadCommands.UninstallLeftDoubleClickMonitor();
                Assert.False(MouseNativeMethods.UnhookWindowsHookEx(shown.HookHandle));
                CadCommands.InstallRightDoubleClickMonitor();
                shown = DrawingSettings.MouseMonitor;
                CadCommands.UninstallRightDoubleClickMonitor();
                Assert.False(MouseNativeMethods.UnhookWindowsHookEx(shown.HookHandle));
            }
            finally
            {
                DrawingSettings.MouseMonitor = started;
            }
        }

        // A double-click on a text opens the plug-in's text editor; the edit lands in the drawing.
        [Fact]
        public void DoubleClickedTextIsEditedInTheTextForm()
        {
            HostRun.Load();
            DrawingSettings.DoubleClickEdit = 1;
            string output = HostRun.RunOpen("TEXT", "10,10", "5", "0", "HELLO", "DBLCLICK 11,11", "DIALOG textBox1=WORLD", "DIALOG click button1");
            Assert.Contains("[dialog MultilineTextForm", output);
            Assert.Contains("\"WORLD\" at (10,10,0)", output);
            Assert.Equal(new Point3d(11, 11, 0), DrawingSettings.AnchorPoint);
        }

        // A preset value opens ValuePickerForm, captioned with the text's height; a preset label replaces it.
        [Fact]
        public void DoubleClickedPresetTextIsPickedInTheValueForm()
        {
            HostRun.Load();
            DrawingSettings.DoubleClickEdit = 1;
            string output = HostRun.RunOpen("TEXT", "10,10", "5", "0", "有", "DBLCLICK 11,11", "DIALOG click labelZ1");
            Assert.Contains("[dialog ValuePickerForm \"字高:5 比例:", output);
            Assert.Contains("\"√\" at (10,10,0)", output);
        }

        // A double-click on a dimension opens SuffixPickerForm; its text becomes the dimension's text.
        [Fact]
        public void DoubleClickedDimensionGetsTheSuffixFormText()
        {
            HostRun.Load();
            DrawingSettings.DoubleClickEdit = 1;
            InNewDrawing(new AlignedDimension(new Point3d(0, 0, 0), new Point3d(100, 0, 0), new Point3d(50, 10, 0), "", ObjectId.Null));
            string output = HostRun.Continue("DBLCLICK 50,10", "DIALOG textBox1=100/2", "DIALOG click button1");
            Assert.Contains("[dialog SuffixPickerForm", output);
            Assert.Contains("text=100/2", output);
            Assert.Equal(Autodesk.AutoCAD.EditorInput.PromptStatus.OK, CoreApp.DocumentManager.MdiActiveDocument.Editor.SelectImplied().Status);
        }

        // EISHZH: the format option ticked and saved is ticked when the dialog opens again, and OK keeps it.
        [Fact]
        public void FormatOptionStaysOnWhenTheSettingsAreSavedAgain()
        {
            KeepingSettings(() =>
            {
                HostRun.Run("EISHZH", "DIALOG cbFormatActive=1", "DIALOG click button1", "EISHZH", "DIALOG click button1");
                Assert.Equal(1, DrawingSettings.FormatEnabled);
                DrawingSettings.FormatEnabled = 0;
            });
        }

        // EISHZH: a saved input-language index beyond the installed languages still lets the dialog open and save.
        [Fact]
        public void SettingsOpenWhenTheSavedLanguageIsNoLongerInstalled()
        {
            KeepingSettings(() =>
            {
                DrawingSettings.PrimaryLanguageIndex = InputLanguage.InstalledInputLanguages.Count;
                DrawingSettings.DoubleClickEdit = 1;
                string output = HostRun.Run("EISHZH", "DIALOG cbNewLayer=0", "DIALOG click button1");
                Assert.Contains("[dialog PaletteSettingsForm", output);
                Assert.Equal(0, DrawingSettings.DoubleClickEdit);
            });
        }

        // The mouse hook: two right button-downs are a right double-click (mode 2); a single left one, with
        // both double-clicks watched, is none, and two left ones are a left double-click (mode 1).
        [Fact]
        public void HookedRightAndLeftDoubleClicksAreCountedApart()
        {
            HostRun.Load();
            var monitor = new DoubleClickMonitor();
            int left = 0, right = 0;
            monitor.LeftDoubleClick += (s, e) => left++;
            monitor.RightDoubleClick += (s, e) => right++;
            IntPtr hookStruct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MouseNativeMethods.MouseHookStruct)));
            try
            {
                Marshal.StructureToPtr(new MouseNativeMethods.MouseHookStruct(), hookStruct, false);
                DrawingSettings.DoubleClickMode = 2;
                foreach (int message in new[] { 512, 516, 516, 512, 513 })
                {
                    monitor.MouseHookProc(0, message, hookStruct);
                }
                Assert.Equal(1, right);
                DrawingSettings.DoubleClickMode = 1;
                foreach (int message in new[] { 512, 513, 513 })
                {
                    monitor.MouseHookProc(0, message, hookStruct);
                }
                Assert.Equal(1, left);
            }
            finally
            {
                Marshal.FreeHGlobal(hookStruct);
                ToolkitHelpers.LoadConfigFile();
            }
        }

        // The message hook (WH_CALLWNDPROC, 4): a WM_COMMAND sent to a window, handed to the hook as Windows
        // hands it (a pointer to the CWPSTRUCT lParam, wParam, message, hwnd), is written on the command line.
        [Fact]
        public void HookedCommandMessageIsWrittenOnTheCommandLine()
        {
            HostRun.Run();
            var hook = new MessageHook();
            hook.HookProcedure = new NativeMethods.MessageHookProcedure(hook.MessageHookProc);
            IntPtr message = Marshal.AllocHGlobal(4 * IntPtr.Size);
            var output = new StringWriter();
            try
            {
                Marshal.WriteIntPtr(message, 0, (IntPtr)5);
                Marshal.WriteIntPtr(message, IntPtr.Size, (IntPtr)6);
                Marshal.WriteInt32(message, 2 * IntPtr.Size, 273);
                Marshal.WriteIntPtr(message, 3 * IntPtr.Size, (IntPtr)7);
                AcadHost.Host.Out = output;
                var call = new System.Reflection.Emit.DynamicMethod("CallHook", typeof(int), new[] { typeof(IntPtr), typeof(int), typeof(int), typeof(IntPtr) }, typeof(SettingsPaletteAndEventTests).Module);
                System.Reflection.Emit.ILGenerator il = call.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
                il.Emit(System.Reflection.Emit.OpCodes.Ldarg_2);
                il.Emit(System.Reflection.Emit.OpCodes.Ldarg_3);
                il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
                il.EmitCalli(System.Reflection.Emit.OpCodes.Calli, CallingConvention.StdCall, typeof(int), new[] { typeof(int), typeof(int), typeof(IntPtr) });
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                call.Invoke(null, new object[] { Marshal.GetFunctionPointerForDelegate(hook.HookProcedure), 0, 1, message });
            }
            finally
            {
                Marshal.FreeHGlobal(message);
                GC.KeepAlive(hook.HookProcedure);
            }
            Assert.Contains("WM_COMMAND[", output.ToString());
            Assert.Contains("hwnd=7 lParam=5 wParam=6 msg=273]", output.ToString());
        }

        // A palette section emptied with ClearItems keeps its header and lays new items out under it.
        [Fact]
        public void ClearedPaletteSectionLaysOutNewItemsUnderItsHeader()
        {
            HostRun.Load();
            var fresh = new AccordionSection("", null, null, null, false);
            int firstTop = fresh.AddItem("A", "A", null).Top, secondTop = fresh.AddItem("B", "B", null).Top;
            var section = new AccordionSection("", null, null, null, false);
            section.AddItem("X", "X", null);
            AccordionItem header = section.GetHeader();
            section.ClearItems();
            AccordionItem first = section.AddItem("A", "A", null), second = section.AddItem("B", "B", null);
            Assert.False(header.IsDisposed);
            Assert.Equal(new[] { firstTop, secondTop }, new[] { first.Top, second.Top });
        }
    }
}
