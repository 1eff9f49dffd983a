using System;
using Interop = System.Runtime.InteropServices;

namespace App.Drawing
{
    public partial class NativeMethods
    {
        public delegate int MessageHookProcedure(int code, int wParam, ref CallWndProcInfo lParam);
    }

    // The user32/kernel32 functions of the mouse hook DoubleClickMonitor installs; those KeyboardHook imports already are passed on to it.
    public static class MouseNativeMethods
    {
        public delegate int MouseHookProcedure(int code, int wParam, IntPtr lParam);

        [Interop.StructLayout(Interop.LayoutKind.Sequential)]
        public struct MousePoint
        {
            public int X;
            public int Y;
        }

        [Interop.StructLayout(Interop.LayoutKind.Sequential)]
        public struct MouseHookStruct
        {
            public MousePoint Point;
            public IntPtr WindowHandle;
            public int HitTestCode;
            public IntPtr ExtraInfo;
        }

        [Interop.DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, MouseHookProcedure callback, IntPtr hMod, int dwThreadId);

        public static bool UnhookWindowsHookEx(int hook)
        {
            return KeyboardHook.UnhookWindowsHookEx(hook);
        }

        public static int CallNextHookEx(int hook, int code, int wParam, IntPtr lParam)
        {
            return KeyboardHook.CallNextHookEx(hook, code, wParam, lParam);
        }

        public static IntPtr GetModuleHandle(string moduleName)
        {
            return KeyboardHook.GetModuleHandle(moduleName);
        }

        [Interop.DllImport("user32.dll", EntryPoint = "GetDoubleClickTime")]
        public static extern int GetDoubleClickTime();
    }
}
