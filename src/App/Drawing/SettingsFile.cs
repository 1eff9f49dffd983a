namespace App.Drawing
{
    public static class SettingsFile
    {
        public static void SaveConfig()
        {
            ToolkitHelpers.SaveConfigFile();
        }
    }
}
