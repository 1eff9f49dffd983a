using System;
using forms = System.Windows.Forms;
using Interop = System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel;
using Autodesk.AutoCAD.EditorInput;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class MessageHook
    {

        public int HookHandle;

        public Interop.GCHandle GcHandle;

        public NativeMethods.MessageHookProcedure HookProcedure;

        public void InstallHook()
        {
            if (Config.StringTable.GetFlag(516))
            { }
            else
            {
                HookProcedure = new NativeMethods.MessageHookProcedure(MessageHookProc);//必须为static或全局，防止被回收

                Process currentProcess = Process.GetCurrentProcess();
                ProcessModule processModule = currentProcess.MainModule;
                try
                {
                    DrawingSettings.ModuleHandle = NativeMethods.GetModuleHandle(processModule.ModuleName);
                    DrawingSettings.ModuleHandle = NativeMethods.GetProcessId(DrawingSettings.ModuleHandle);
                    forms.MessageBox.Show(Config.StringTable.Get(2028) + DrawingSettings.ModuleHandle.ToString() + Config.StringTable.Get(2032) + processModule.ModuleName);
                }
                catch (System.Exception ex)
                {
                    forms.MessageBox.Show(Config.StringTable.Get(2036) + ex.ToString());
                }

                forms.MessageBox.Show(Config.StringTable.Get(2040) + HookHandle.ToString());

                try
                {
                    HookHandle = NativeMethods.SetWindowsHookEx(4, HookProcedure, DrawingSettings.ModuleHandle, NativeMethods.GetCurrentThreadId());
                    forms.MessageBox.Show(Config.StringTable.Get(2044) + HookHandle.ToString() + Config.StringTable.Get(2048) + HookHandle.ToString());
                }
                catch (System.Exception ex)
                {
                    forms.MessageBox.Show(Config.StringTable.Get(2044) + HookHandle.ToString() + Config.StringTable.Get(2052) + ex.ToString());
                }

                forms.MessageBox.Show(Config.StringTable.Get(2056) + HookHandle.ToString());
            }
        }

        public void RemoveHook()
        {
            NativeMethods.UnhookWindowsHookEx(HookHandle);//卸载钩子
        }

        public int MessageHookProc(int code, int wParam, ref NativeMethods.CallWndProcInfo lParam)//Windows消息钩子回调函数HookProc
        {

            Editor editor = default(Editor);
            IntPtr hWnd = default(IntPtr);
            IntPtr hParentWnd = default(IntPtr);

            if (Config.StringTable.GetFlag(520))
            { }
            else
            {

                if (code >= 0 && Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
                {
                    switch (lParam.message)
                    {
                        case NativeMethods.SetFocusMessage:
                            editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                            editor.WriteMessage(Config.StringTable.Get(2060) + (DrawingSettings.MessageCount++).ToString() + Config.StringTable.Get(2064) + lParam.hwnd.ToString() + Config.StringTable.Get(2068) + lParam.lParam.ToString() + Config.StringTable.Get(2072) + lParam.wParam.ToString() + Config.StringTable.Get(2076) + lParam.message.ToString() + Config.StringTable.Get(2080));
                            break;

                        case NativeMethods.KillFocusMessage:
                            editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                            hWnd = NativeMethods.GetForegroundWindow();
                            hParentWnd = NativeMethods.GetParent(hWnd);
                            editor.WriteMessage(Config.StringTable.Get(2084) + (DrawingSettings.MessageCount++).ToString() + Config.StringTable.Get(2088) + DrawingSettings.ModuleHandle.ToString() + Config.StringTable.Get(2092) + lParam.wParam.ToString() + Config.StringTable.Get(2076) + lParam.message.ToString() + Config.StringTable.Get(2080));
                            break;

                        case NativeMethods.CommandMessage:
                            editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                            editor.WriteMessage(Config.StringTable.Get(2096) + (DrawingSettings.MessageCount++).ToString() + Config.StringTable.Get(2064) + lParam.hwnd.ToString() + Config.StringTable.Get(2068) + lParam.lParam.ToString() + Config.StringTable.Get(2072) + lParam.wParam.ToString() + Config.StringTable.Get(2076) + lParam.message.ToString() + Config.StringTable.Get(2080));
                            break;
                    }

                }
            }

            return NativeMethods.CallNextHookEx(HookHandle, code, wParam, ref lParam);
        }

        static MessageHook()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(MessageHook));
        }

    }
}
