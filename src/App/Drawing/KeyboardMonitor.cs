using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace App.Drawing
{
    // The keyboard hook the start installs: each key pressed goes to KeyDown; OnIdle removes the hook.
    public class KeyboardMonitor
    {
        private int hookHandle;

        private KeyboardHookProcedure procedure;

        public event KeyEventHandler KeyDown;

        public void Install()
        {
            procedure = new KeyboardHookProcedure(KeyboardHookProc);
            hookHandle = KeyboardHook.SetWindowsHookEx(2, procedure, KeyboardHook.GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), KeyboardHook.GetCurrentThreadId());
        }

        public int KeyboardHookProc(int code, int wParam, IntPtr lParam)
        {
            if (code >= 0 && (lParam.ToInt64() & 0x80000000) == 0 && KeyDown != null)
            {
                KeyDown(this, new KeyEventArgs((Keys)wParam));
            }
            return KeyboardHook.CallNextHookEx(hookHandle, code, wParam, lParam);
        }

        public void OnIdle()
        {
            KeyboardHook.UnhookWindowsHookEx(hookHandle);
            hookHandle = 0;
        }
    }
}
