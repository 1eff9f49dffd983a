using System;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;


using forms = System.Windows.Forms;
using Interop = System.Runtime.InteropServices;
using System.Diagnostics;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public class DoubleClickMonitor
    {

        public static DateTime LastClickTime;
        public static int ClickCount = 0;
        public int HookHandle;
        public MouseNativeMethods.MouseHookProcedure HookProcedure;

        public event forms.MouseEventHandler LeftDoubleClick;

        public event forms.MouseEventHandler RightDoubleClick;

        public void Install()
        {

            HookProcedure = new MouseNativeMethods.MouseHookProcedure(MouseHookProc);

            Process currentProcess = Process.GetCurrentProcess();
            ProcessModule processModule = currentProcess.MainModule;

            IntPtr hModule = MouseNativeMethods.GetModuleHandle(processModule.ModuleName);
            HookHandle = MouseNativeMethods.SetWindowsHookEx(14, HookProcedure, hModule, 0);
        }

        public void Uninstall()
        {
            MouseNativeMethods.UnhookWindowsHookEx(HookHandle);
        }

        public void OnIdle()
        {
            Uninstall();
        }




        public int MouseHookProc(int code, int wParam, IntPtr lParam)
        {

            if (Config.StringTable.GetFlag(512))
            { }
            else
            {

                MouseNativeMethods.MouseHookStruct hookStruct;

                if (code >= 0 && LeftDoubleClick != null)
                {
                    hookStruct = (MouseNativeMethods.MouseHookStruct)Interop.Marshal.PtrToStructure(lParam, typeof(MouseNativeMethods.MouseHookStruct));
                    MouseButtons buttons = MouseButtons.None;
                    switch (wParam)
                    {
                        case 513:
                            buttons = MouseButtons.Left;
                            break;

                        case 516:
                            buttons = MouseButtons.Right;
                            break;

                        case 512:
                            ClickCount = 0;
                            break;

                    }
                    if (buttons == MouseButtons.Left)
                    {
                        TimeSpan elapsed = DateTime.Now - LastClickTime;
                        LastClickTime = DateTime.Now;

                        if (elapsed.TotalMilliseconds <= MouseNativeMethods.GetDoubleClickTime())
                        {
                            ClickCount++;
                        }
                        else
                        {
                            ClickCount = 1;
                        }
                        if (ClickCount == 2)
                        {
                            var e = new forms.MouseEventArgs(buttons, ClickCount, hookStruct.Point.X, hookStruct.Point.Y, 0);
                            ClickCount = 0;

                            if (DrawingSettings.DoubleClickMode == 1)
                            {
                                LeftDoubleClick(this, e);
                            }

                        }

                    }
                }


                if (code >= 0 && RightDoubleClick != null)
                {
                    hookStruct = (MouseNativeMethods.MouseHookStruct)Interop.Marshal.PtrToStructure(lParam, typeof(MouseNativeMethods.MouseHookStruct));
                    MouseButtons buttons = MouseButtons.None;
                    switch (wParam)
                    {
                        case 513:
                            buttons = MouseButtons.Left;
                            break;

                        case 516:
                            buttons = MouseButtons.Right;
                            break;

                        case 512:
                            ClickCount = 0;
                            break;

                    }
                    if (buttons == MouseButtons.Right)
                    {
                        TimeSpan elapsed = DateTime.Now - LastClickTime;
                        LastClickTime = DateTime.Now;

                        if (elapsed.TotalMilliseconds <= MouseNativeMethods.GetDoubleClickTime())
                        {
                            ClickCount++;
                        }
                        else
                        {
                            ClickCount = 1;
                        }
                        if (ClickCount == 2)
                        {
                            var e = new forms.MouseEventArgs(buttons, ClickCount, hookStruct.Point.X, hookStruct.Point.Y, 0);
                            ClickCount = 0;

                            if (DrawingSettings.DoubleClickMode == 2)
                            {
                                RightDoubleClick(this, e);
                            }

                        }
                    }
                }

            }


            return MouseNativeMethods.CallNextHookEx(HookHandle, code, wParam, lParam);
        }

        static DoubleClickMonitor()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(DoubleClickMonitor));
        }

    }
}
