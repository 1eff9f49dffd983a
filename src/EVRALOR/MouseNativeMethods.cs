using System;
using System.Runtime.InteropServices;

namespace App.Drawing
{
    public static class MouseNativeMethods
    {
        public delegate int MouseHookProcedure(int code, int wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
        public static extern int SetWindowsHookEx(int idHook, MouseHookProcedure callback, IntPtr hMod, int threadId);

        [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
        public static extern bool UnhookWindowsHookEx(int hookHandle);

        [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        public static extern int CallNextHookEx(int hookHandle, int code, int wParam, IntPtr lParam);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle")]
        public static extern IntPtr GetModuleHandle(string moduleName);

        [DllImport("user32.dll", EntryPoint = "GetDoubleClickTime")]
        public static extern int GetDoubleClickTime();

        [StructLayout(LayoutKind.Sequential)]
        public struct HookPoint
        {
            public int ahn;
            public int aho;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MouseHookStruct
        {
            public HookPoint Point;
        }
    }
}
