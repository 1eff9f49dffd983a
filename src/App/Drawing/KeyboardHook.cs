using System;
using System.Reflection;
using forms = System.Windows.Forms;
using Interop = System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel;
using IWshRuntimeLibrary;

namespace App.Drawing
{
    public delegate int KeyboardHookProcedure(int code, int wParam, IntPtr lParam);

    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public partial class KeyboardHook
    {

        private Interop.GCHandle procedureHandle;

        [Interop.DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
        public static extern int SetWindowsHookEx(int idHook, KeyboardHookProcedure callback, IntPtr hMod, int dwThreadId);
        [Interop.DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
        public static extern bool UnhookWindowsHookEx(int hook);
        [Interop.DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        public static extern int CallNextHookEx(int hook, int code, int wParam, IntPtr lParam);

        [Interop.DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        public static extern int GetCurrentThreadId();

        [Interop.DllImport("kernel32.dll", EntryPoint = "GetModuleHandle")]
        public static extern IntPtr GetModuleHandle(string moduleName);



        private readonly WshShell shell = new WshShellClass();

        private int hookHandle = 0;


        public void Install()
        {
            if (hookHandle == 0)
            {
                KeyboardHookProcedure procedure = new KeyboardHookProcedure(KeyboardHookProc);
                hookHandle = SetWindowsHookEx(2, procedure, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), GetCurrentThreadId());
                procedureHandle = Interop.GCHandle.Alloc(procedure);
            }
        }

        public void Uninstall()
        {
            UnhookWindowsHookEx(hookHandle);
            hookHandle = 0;
            procedureHandle.Free();
        }

        public int KeyboardHookProc(int code, int wParam, IntPtr lParam)
        {
            forms.Keys key = default(forms.Keys);

            if (Config.StringTable.GetFlag(524))

            {
            }
            else

            {

                UnhookWindowsHookEx(hookHandle);
                hookHandle = 0;
                key = (forms.Keys)wParam;

                if (code >= 0 && lParam.ToInt64() < 100000000)
                {
                    if (key.ToString() == Config.StringTable.Get(1960))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2100), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(1980))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2108), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(32))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2112), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(2116))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2120), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(1972))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2124), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(600))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2128), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(2132))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2136), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(2140))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2144), ref wait);
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }
                    if (key.ToString() == Config.StringTable.Get(2148) || key.ToString() == Config.StringTable.Get(2152))
                    {
                        object wait = Missing.Value;
                        shell.SendKeys(Config.StringTable.Get(2104), ref wait);
                        return 1;
                    }

                }

            }

            return CallNextHookEx(hookHandle, code, wParam, lParam);
        }

        static KeyboardHook()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(KeyboardHook));
        }

    }
}
