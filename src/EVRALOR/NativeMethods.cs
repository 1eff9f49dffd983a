namespace App.Drawing
{
    public partial class NativeMethods
    {
        public delegate int MessageHookProcedure(int code, int wParam, System.Windows.Interop.MSG lParam);
    }
}
