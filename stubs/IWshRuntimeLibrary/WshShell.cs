// Stand-in for the Windows Script Host Object Model COM library (IWshRuntimeLibrary): the shell object
// and its SendKeys, which the plug-in calls. The keys go to the AutoCAD stand-in host's keyboard, as
// keys typed at AutoCAD's command line. Not Microsoft's code.
using AcadHost;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        void SendKeys(string Keys, ref object Wait);
    }

    public class WshShellClass : WshShell
    {
        public void SendKeys(string Keys, ref object Wait)
        {
            Host.TypeKeys(Keys);
        }
    }
}
