using System;
using forms = System.Windows.Forms;
using Interop = System.Runtime.InteropServices;
using System.ComponentModel;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public partial class NativeMethods
    {

        public const int KillFocusMessage = 8;

        public const int SetFocusMessage = 7;

        public const int CommandMessage = 273;

        public const int ActivateMessage = 6;
        public const int NoHookAction = -1;

        public const int SizeMessage = 4;
        public const int SetTextMessage = 12;
        public const int ResizeMessage = 5;
        public const int SpareMessage9 = 9;
        public const int SetRedrawMessage = 11;

        public const int MoveMessage = 3;

        public const int FocusLostMessage = 8;

        public const int CreateMessage = 1;

        public const int NullMessage = 0;

        public const int EnableMessage = 10;

        public const int ActivateAppMessage = 6;

        public const int GetTextMessage = 13;

        public const int NullHookCode = 0;

        public const int ActionOne = 1;
        public const int ActionTwo = 2;
        public const int ActionThree = 3;
        public const int ModeThree = 3;
        public const int ModeFour = 4;
        public const int ModeFive = 5;

        [Interop.DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, MessageHookProcedure callback, IntPtr hMod, int dwThreadId);

        [Interop.DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int hook);
        [Interop.DllImport("user32.dll", EntryPoint = "CallNextHookEx", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int hook, int code, int wParam, ref CallWndProcInfo lParam);

        [Interop.DllImport("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern IntPtr GetModuleHandle(string moduleName);
        [Interop.DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern IntPtr GetForegroundWindow();
        [Interop.DllImport("user32.dll", EntryPoint = "GetProcessHandleFromHwnd", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern IntPtr GetProcessHandleFromHwnd(IntPtr hwnd);
        [Interop.DllImport("user32.dll", EntryPoint = "GetParent", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern IntPtr GetParent(IntPtr hWnd);
        [Interop.DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern IntPtr FindWindow(string className, string windowName);
        [Interop.DllImport("user32", EntryPoint = "GetWindowThreadProcessId", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int lpdwProcessId);
        [Interop.DllImport("kernel32.dll", EntryPoint = "GetProcessId", CharSet = Interop.CharSet.Auto, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern IntPtr GetProcessId(IntPtr thread);
        [Interop.DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId", ExactSpelling = true, CallingConvention = Interop.CallingConvention.StdCall)]
        public static extern int GetCurrentThreadId();

        static NativeMethods()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(NativeMethods));
        }

        // What a WH_CALLWNDPROC (4) hook's lParam points to: the message sent to the window (CWPSTRUCT).
        [Interop.StructLayout(Interop.LayoutKind.Sequential)]
        public struct CallWndProcInfo
        {
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hwnd;
        }

        [Interop.StructLayout(Interop.LayoutKind.Sequential)]
        [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public class Point2
        {
            public int X;
            public int Y;

            static Point2()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(Point2));
            }
        }

        [Interop.StructLayout(Interop.LayoutKind.Sequential)]
        [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public class MouseHookInfo
        {
            public int MouseData;
            public int Flags;
            public int Time;
            public IntPtr ExtraInfo;
            public int HitTestCode;
            public Point2 CursorPoint;

            static MouseHookInfo()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(MouseHookInfo));
            }
        }

    }
}
