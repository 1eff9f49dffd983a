using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App.Drawing
{
    public class KeyboardMonitor
    {
        public delegate int KeyboardMonitorProcedure(int code, int wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
        private static extern int SetWindowsHookEx(int idHook, KeyboardMonitorProcedure callback, IntPtr hMod, int threadId);

        [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
        private static extern bool UnhookWindowsHookEx(int hookHandle);

        [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        private static extern int CallNextHookEx(int hookHandle, int code, int wParam, IntPtr lParam);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        private static extern int GetCurrentThreadId();

        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle")]
        private static extern IntPtr GetModuleHandle(string moduleName);

        private KeyboardMonitorProcedure procedure;

        private int hookHandle;

        public event KeyEventHandler KeyDown;

        public void Install()
        {
            procedure = new KeyboardMonitorProcedure(KeyboardHookProc);
            hookHandle = SetWindowsHookEx(2, procedure, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), GetCurrentThreadId());
        }

        public void OnIdle()
        {
            UnhookWindowsHookEx(hookHandle);
            hookHandle = 0;
        }

        public int KeyboardHookProc(int code, int wParam, IntPtr lParam)
        {
            if (code >= 0 && (lParam.ToInt64() & 0x80000000) == 0 && KeyDown != null)
            {
                KeyDown(this, new KeyEventArgs((Keys)wParam));
            }
            return CallNextHookEx(hookHandle, code, wParam, lParam);
        }
    }
}
