/*
 * Provides static helpers for an AutoCAD plug-in: gating commands on a hardware key, a trial end
 * date and the hour of day; loading and saving plug-in settings, layer rows and text-style rows;
 * and small conversions. State is shared through static DrawingSettings fields. The check methods
 * set CommandsLocked, CheckStatus and TrialEnded, and SetPrimaryLanguage and SetSecondaryLanguage
 * act only while CommandsLocked is 0. LoadConfigFile rebuilds the command lists through
 * InitDefaultLists before reading the INI file, and SaveLineCache writes back the raw lines that
 * LoadLayerTable kept, so LoadLayerTable must run first. Dates and hours come from a web response
 * header, falling back to the local clock on any failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web.Services;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Management;
using Microsoft.Win32;
using System.ServiceModel;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace App.Drawing
{
    /// <summary>
    /// The licence provider named by this attribute is the one LicenseManager.Validate consults in
    /// the static constructor, so its verdict decides whether the class can be initialised at all.
    /// </summary>
    [System.ComponentModel.LicenseProviderAttribute(typeof(App.Licensing.TrialLicenseProvider))]
    public static class ToolkitHelpers
    {
        /// <summary>
        /// Decides from the local clock alone whether commands unlock, by combining two flags where
        /// 0 means pass. h1 is 0 only when a matching key is found and today's yyyyMMdd number does
        /// not exceed the value parsed from the date stored on the key. h2 is 0 when today is
        /// before TrialEndDate, or when the hour is 9 to 15. Either flag at 0 unlocks
        /// (CommandsLocked 0, returns true); both at 1 lock. For example, no key and hour 16 after
        /// the end date give h1 1 and h2 1, so commands lock.
        /// </summary>
        public static bool CheckTrialPeriod()
        {
            int h1 = 0;
            int h2 = 0;
            int h3 = 0;
            bool f = false;

            HidDevice dongle = new HidDevice();

            // The key is read only when FindMatchingDevice returns 0. DonglePath is passed by
            // reference, so this call can update the shared path that ReadDeviceInfo below
            // receives.
            int serialact = dongle.FindMatchingDevice(0, DrawingSettings.ProductCode, ref DrawingSettings.DonglePath);
            if (serialact == 0)
            {
                // CheckStatus is assigned again further down in both date branches, so this Reject
                // value never survives the method.
                DrawingSettings.CheckStatus = LicenseStatus.Reject;
                // These starting values are what the date string is built from if ReadDeviceInfo
                // leaves its ref arguments unchanged.
                int fy = 2020;
                byte fm = 01;
                byte fd = 01;
                dongle.ReadDeviceInfo(ref fy, ref fm, ref fd, DrawingSettings.DonglePath);
                // Builds year, slash, two-digit month, slash, two-digit day; the "00" format pads,
                // so month 1 becomes 01 and day 7 becomes 07.
                string fdate = fy.ToString() + @"/" + fm.ToString("00") + @"/" + fd.ToString("00");
                double dfdate = ValueExtensions.ParseIntOrZero(fdate);

                DateTime localDate = DateTime.Now;
                // Today as an eight-digit yyyyMMdd number. Because the fields run from largest to
                // smallest, a later calendar day always gives a larger number, so plain integer
                // comparison orders dates.
                int iy = ValueExtensions.ParseIntOrZero(localDate.ToString(@"yyyyMMdd"));
                if (iy > dfdate)
                {
                    h1 = 1;
                }
                else h1 = 0;
            }
            else h1 = 1;

            // TrialEndDate is parsed to the same yyyyMMdd form so it compares directly with h3. h2
            // is then reused below as the second pass flag once this comparison is done.
            h2 = ValueExtensions.ParseIntOrZero(DrawingSettings.TrialEndDate);
            DateTime utcDate = DateTime.Now;
            h3 = ValueExtensions.ParseIntOrZero(utcDate.ToString(@"yyyyMMdd"));
            // Hour of day as 00 to 23 parsed to an int. It is read from the same DateTime.Now
            // value as h3, the local clock, so date and hour cannot straddle midnight.
            int ihour = ValueExtensions.ParseIntOrZero(utcDate.ToString(@"HH"));
            // Before the end date the hour is not consulted at all: h2 becomes 0 and the status is
            // Notverified.
            if (h3 < h2) { h2 = 0; DrawingSettings.CheckStatus = LicenseStatus.Notverified; }
            else
            {
                DrawingSettings.CheckStatus = LicenseStatus.Unreject;
                // Hours 9 through 15 inclusive pass: hour 9 and hour 15 give 0, while hour 8 or
                // hour 16 gives 1.
                if (ihour < 9 || ihour > 15) { h2 = 1; }
                else h2 = 0;
            }
            // An OR of the two passes: commands stay unlocked if either the key check or the
            // date-and-hour check passed, and lock only when both failed.
            if (h2 == 0 || h1 == 0) { DrawingSettings.CommandsLocked = 0; f = true; }
            else { DrawingSettings.CommandsLocked = 1; f = false; }
            return f;
        }
        /// <summary>
        /// Applies the same gate as CheckTrialPeriod, but with the network date and hour and early
        /// returns. A matching key alone unlocks with status Reject. Otherwise a date before
        /// TrialEndDate unlocks with Notverified. Otherwise hours 9 to 15 unlock and other hours
        /// lock, both with Unreject. The return value is true exactly when CommandsLocked ends as
        /// 0.
        /// </summary>
        public static bool CheckSessionAccess()
        {
            int h2 = 0;
            int h3 = 0;

            HidDevice dongle = new HidDevice();

            // Unlike CheckTrialPeriod, a found key is not date-checked here. It unlocks at once
            // and returns before any network request is made.
            int serialact = dongle.FindMatchingDevice(0, DrawingSettings.ProductCode, ref DrawingSettings.DonglePath);
            if (serialact == 0)
            {
                DrawingSettings.CommandsLocked = 0;
                DrawingSettings.CheckStatus = LicenseStatus.Reject;

                return true;
            }
            h2 = ValueExtensions.ParseIntOrZero(DrawingSettings.TrialEndDate);
            // GetNetworkDate and GetNetworkTime each make their own web request. The date and hour
            // can therefore come from two different responses, or one from the network and one
            // from the local clock if only one request fails.
            h3 = ValueExtensions.ParseIntOrZero(GetNetworkDate());

            int ihour = ValueExtensions.ParseIntOrZero(GetNetworkTime());

            // Integer comparison of two yyyyMMdd numbers: the end day itself is not before the end
            // date, so it falls through to the hour check.
            if (h3 < h2)
            {
                DrawingSettings.CommandsLocked = 0;
                DrawingSettings.CheckStatus = LicenseStatus.Notverified;
                return true;
            }
            // For example, hour 8 or hour 16 locks and returns false; any hour from 9 to 15
            // unlocks and returns true.
            if (ihour < 9 || ihour > 15)
            {
                DrawingSettings.CommandsLocked = 1;
                DrawingSettings.CheckStatus = LicenseStatus.Unreject;
                return false;
            }
            else
            {
                DrawingSettings.CommandsLocked = 0;
                DrawingSettings.CheckStatus = LicenseStatus.Unreject;
                return true;
            }
        }

        /// <summary>
        /// Prints a status block to the active document's command line and sets TrialEnded. It
        /// picks the branch in the same order as CheckSessionAccess: key found, date before the end
        /// date, hour outside 9 to 15, hour inside. It always returns false because f is never
        /// changed, so callers cannot read the outcome from the result. TrialEnded is 1 only in the
        /// outside-hours branch.
        /// </summary>
        public static bool ReportLicenseStatus()
        {
            bool f = false;

            // Needs an active document. With no MdiActiveDocument this line throws before any
            // setting is changed.
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            int h2 = ValueExtensions.ParseIntOrZero(DrawingSettings.TrialEndDate);
            string t1 = DrawingSettings.ServerUrl;
            string t2 = DrawingSettings.ContactName;
            // The network date and hour are fetched before the key is looked up, so both requests
            // run even when the key branch is taken and their results go unused.
            int h3 = ValueExtensions.ParseIntOrZero(GetNetworkDate());
            int ihour = ValueExtensions.ParseIntOrZero(GetNetworkTime());

            HidDevice dongle = new HidDevice();

            int serialact = dongle.FindMatchingDevice(0, DrawingSettings.ProductCode, ref DrawingSettings.DonglePath);
            // With a key present only a separator line is printed, and the date and hour are
            // ignored.
            if (serialact == 0)
            {
                DrawingSettings.TrialEnded = 0;
                ed.WriteMessage("\n");
                ed.WriteMessage("=================================================");
                ed.WriteMessage("\n");
            }
            else if (h3 < h2)
            {
                DrawingSettings.TrialEnded = 0;
                ed.WriteMessage(Config.StringTable.Get(516));
                // Fills the placeholders of message 520 with the licence start stamp, ServerUrl,
                // ContactName and the end-date number h2, in that order.
                ed.WriteMessage(String.Format(Config.StringTable.Get(520), DrawingSettings.LicenseStartStamp, t1, t2, h2));
                ed.WriteMessage(Config.StringTable.Get(516));
            }
            else
            {
                // Uses the same hour window as the check methods, 9 to 15 inclusive, so the
                // printed message agrees with what CheckSessionAccess would decide for the same
                // hour.
                if (ihour < 9 || ihour > 15)
                {
                    DrawingSettings.TrialEnded = 1;
                    ed.WriteMessage(Config.StringTable.Get(524));
                    ed.WriteMessage(Config.StringTable.Get(528));
                    ed.WriteMessage(Config.StringTable.Get(524));
                }
                else
                {
                    DrawingSettings.TrialEnded = 0;
                    ed.WriteMessage(Config.StringTable.Get(532));
                    // The same start stamp is passed to both formatted messages; each message
                    // string decides how it is shown.
                    ed.WriteMessage(String.Format(Config.StringTable.Get(536), DrawingSettings.LicenseStartStamp));
                    ed.WriteMessage(String.Format(Config.StringTable.Get(540), DrawingSettings.LicenseStartStamp));
                    ed.WriteMessage(Config.StringTable.Get(544));
                }
            }

            return f;
        }

        /// <summary>
        /// Compares today's network yyyyMMdd number with LicenseEndStamp. Only a strictly later day
        /// sets TrialEnded to 1, shows a message that includes BuildId, and starts an external
        /// process whose program and arguments come from the string table. On the end day itself
        /// nothing happens.
        /// </summary>
        public static void WarnIfExpired()
        {
            int h3 = ValueExtensions.ParseIntOrZero(GetNetworkDate());
            if (h3 > DrawingSettings.LicenseEndStamp)
            {
                DrawingSettings.TrialEnded = 1;
                // MessageBox.Show is modal and blocks until dismissed, so the process below starts
                // only after the user closes the message.
                System.Windows.Forms.MessageBox.Show(Config.StringTable.Get(548) + DrawingSettings.BuildId.ToString() + Config.StringTable.Get(552));
                System.Diagnostics.Process.Start(Config.StringTable.Get(556), Config.StringTable.Get(560));
            }
        }

        /// <summary>
        /// Creates or opens a key under the current AutoCAD profile path in HKEY_CURRENT_USER and
        /// writes six values under a fixed subkey. CreateSubKey opens an existing key instead of
        /// failing, so running this again overwrites the same values. It depends on
        /// GetAutoCadRegistryPath, which throws if the version keys it follows are missing.
        /// </summary>
        public static void RegisterAppKeys()
        {
            // Location is the full path of this assembly file; it is stored below under
            // ProductFileName.
            string startupPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string rootName = GetAutoCadRegistryPath();

            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(rootName + @"\ToolVendor.example");
            RegistryKey subRegistryKey = registryKey.CreateSubKey(@"ZD_SRF_Account");
            subRegistryKey.SetValue("ProductCode", @"DR97-25", RegistryValueKind.String);
            // Written as a DWORD, not a string, so readers must query it as a number.
            subRegistryKey.SetValue("ProductVersion", 14, RegistryValueKind.DWord);
            subRegistryKey.SetValue("ProductFileName", startupPath, RegistryValueKind.String);
            subRegistryKey.SetValue("Unserialized", 1, RegistryValueKind.DWord);
            // The value named LocalMacAddress receives the directory returned by GetAppDirectory.
            subRegistryKey.SetValue("LocalMacAddress", GetAppDirectory(), RegistryValueKind.String);
            // Username is string 600 with the licence start stamp appended as text.
            subRegistryKey.SetValue("Username", Config.StringTable.Get(600) + DrawingSettings.LicenseStartStamp.ToString(), RegistryValueKind.String);
            // The subkey handle is closed before its parent key, and both handles are released
            // here.
            subRegistryKey.Close();
            registryKey.Close();
        }
        /// <summary>
        /// Deletes the registry key whose relative name is the AutoCAD profile path plus string
        /// 604, then reports the outcome on the active command line. Any exception, including one
        /// for a missing key, is caught and its message is printed instead of the success text.
        /// </summary>
        public static void RemoveRegistryKeys()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            string rootName = GetAutoCadRegistryPath();

            RegistryKey currentUser = Registry.CurrentUser;
            // Plain concatenation, so string 604 must supply any separator between the profile
            // path and the key name.
            string reg = rootName + Config.StringTable.Get(604);
            try
            {
                // OpenSubKey returns null when the key does not exist. DeleteSubKey with
                // throwOnMissingSubKey set to true then throws, so the null handle is never
                // reached by Close.
                RegistryKey appKey = currentUser.OpenSubKey(reg, true);
                // DeleteSubKey removes only a key that has no child subkeys. A key with children
                // raises an exception, which the catch below reports on the command line.
                currentUser.DeleteSubKey(reg, true);
                appKey.Close();

                ed.WriteMessage(Config.StringTable.Get(608));
            }
            catch (System.Exception es)
            {
                ed.WriteMessage(es.Message);
            }
        }
        /// <summary>
        /// Writes current settings into the INI file under four sections, but only if that file
        /// already exists; with no file nothing is created. Key names come from the string table,
        /// so they must match the names LoadConfigFile reads for values to round-trip.
        /// </summary>
        public static void SaveConfigFile()
        {
            if (File.Exists(DrawingSettings.SettingsFolder + @"/" + DrawingSettings.ConfigFileName))
            {
                IniFile ini = new IniFile(DrawingSettings.SettingsFolder + @"/" + DrawingSettings.ConfigFileName);
                ini.WriteInt(@"RibbonTab", Config.StringTable.Get(620), DrawingSettings.OffsetX);
                ini.WriteInt(@"RibbonTab", Config.StringTable.Get(624), DrawingSettings.OffsetY);
                ini.WriteInt(@"RibbonTab", Config.StringTable.Get(628), DrawingSettings.OffsetZ);
                ini.WriteInt(@"RibbonTab", Config.StringTable.Get(632), DrawingSettings.BaseTextHeight);
                // The (int) cast means only an integer is stored, matching the ReadInt that
                // LoadConfigFile uses to load it.
                ini.WriteInt(@"RibbonTab", Config.StringTable.Get(704), (int)DrawingSettings.DrawingScale);
                // LineSpacing is written as text using a format string from the table, and is read
                // back through ParseDoubleOrZero rather than ReadInt.
                ini.WriteString(@"RibbonTab", Config.StringTable.Get(636), DrawingSettings.LineSpacing.ToString(Config.StringTable.Get(640)));

                ini.WriteInt(@"RibbonPanel", Config.StringTable.Get(648), DrawingSettings.DoubleClickMode);
                ini.WriteInt(@"RibbonPanel", Config.StringTable.Get(652), DrawingSettings.PrimaryLanguageIndex);
                ini.WriteInt(@"RibbonPanel", Config.StringTable.Get(656), DrawingSettings.SecondaryLanguageIndex);
                ini.WriteInt(@"RibbonPanel", Config.StringTable.Get(660), DrawingSettings.EnterSwitchesBack);
                ini.WriteInt(@"RibbonPanel", Config.StringTable.Get(664), DrawingSettings.EscSwitchesBack);
                ini.WriteInt(@"RibbonPanel", Config.StringTable.Get(668), DrawingSettings.DoubleClickEdit);
                // The list is joined with commas through JoinTrimmed; LoadConfigFile splits the
                // same value on a comma.
                ini.WriteString(@"RibbonPanel", Config.StringTable.Get(672), ValueExtensions.JoinTrimmed(DrawingSettings.SecondaryLanguageCommands, ','));
                ini.WriteString(@"Copyright", Config.StringTable.Get(680), ValueExtensions.JoinTrimmed(DrawingSettings.LegendLinetypes, ','));
                ini.WriteString(@"Copyright", Config.StringTable.Get(684), ValueExtensions.JoinTrimmed(DrawingSettings.LegendColors, ','));
                // The three cloud values are written with WriteInt but read back as strings and
                // parsed, so either form in the file works on load.
                ini.WriteInt(@"Secured", Config.StringTable.Get(692), DrawingSettings.CloudWideWidth);
                ini.WriteInt(@"Secured", Config.StringTable.Get(696), DrawingSettings.CloudNarrowWidth);
                ini.WriteInt(@"Secured", Config.StringTable.Get(700), DrawingSettings.CloudArcLength);
            }
        }

        /// <summary>
        /// Resets the built-in command lists first. Then, if the INI file exists, it overwrites
        /// settings from it, using fallbacks when a key is absent: BaseTextHeight 300, DrawingScale
        /// 100, DoubleClickEdit 1, and 0 for most others. With no file, the other settings keep
        /// whatever values they already held. Of the three offsets only OffsetX is read here,
        /// although SaveConfigFile writes all three.
        /// </summary>
        public static void LoadConfigFile()
        {
            // Runs even when the file is missing, so the command lists are always rebuilt on every
            // load.
            InitDefaultLists();
            if (File.Exists(DrawingSettings.SettingsFolder + @"/" + DrawingSettings.ConfigFileName))
            {
                IniFile ini = new IniFile(DrawingSettings.SettingsFolder + @"/" + DrawingSettings.ConfigFileName);
                DrawingSettings.BaseTextHeight = ini.ReadInt(@"RibbonTab", Config.StringTable.Get(632), 300);
                DrawingSettings.DrawingScale = ini.ReadInt(@"RibbonTab", Config.StringTable.Get(704), 100);
                // The fallback for LineSpacing is a string from the table, and it is passed
                // through the same ParseDoubleOrZero call as a stored value.
                DrawingSettings.LineSpacing = ValueExtensions.ParseDoubleOrZero(ini.ReadString(@"RibbonTab", Config.StringTable.Get(636), Config.StringTable.Get(708)));
                DrawingSettings.OffsetX = ini.ReadInt(@"RibbonTab", Config.StringTable.Get(620), 0);

                DrawingSettings.DoubleClickMode = ini.ReadInt(@"RibbonPanel", Config.StringTable.Get(648), 0);
                DrawingSettings.PrimaryLanguageIndex = ini.ReadInt(@"RibbonPanel", Config.StringTable.Get(652), 0);
                DrawingSettings.SecondaryLanguageIndex = ini.ReadInt(@"RibbonPanel", Config.StringTable.Get(656), 0);
                DrawingSettings.EnterSwitchesBack = ini.ReadInt(@"RibbonPanel", Config.StringTable.Get(660), 0);
                DrawingSettings.EscSwitchesBack = ini.ReadInt(@"RibbonPanel", Config.StringTable.Get(664), 0);
                DrawingSettings.DoubleClickEdit = ini.ReadInt(@"RibbonPanel", Config.StringTable.Get(668), 1);
                // SplitTrimmed turns an empty or blank value into an empty list rather than a list
                // holding one empty string.
                DrawingSettings.SecondaryLanguageCommands = SplitTrimmed(ini.ReadString(@"RibbonPanel", Config.StringTable.Get(672), @""), ',');

                // Read as strings with string fallbacks and then parsed, unlike the ReadInt calls
                // above.
                DrawingSettings.CloudWideWidth = ValueExtensions.ParseIntOrZero(ini.ReadString(@"Secured", Config.StringTable.Get(692), Config.StringTable.Get(712)));
                DrawingSettings.CloudNarrowWidth = ValueExtensions.ParseIntOrZero(ini.ReadString(@"Secured", Config.StringTable.Get(696), Config.StringTable.Get(716)));
                DrawingSettings.CloudArcLength = ValueExtensions.ParseIntOrZero(ini.ReadString(@"Secured", Config.StringTable.Get(700), Config.StringTable.Get(720)));

                // Colours and linetypes use ValueExtensions.SplitToStrings, not SplitTrimmed, so
                // their handling of blanks follows that method.
                DrawingSettings.LegendColors = ValueExtensions.SplitToStrings(ini.ReadString(@"Copyright", Config.StringTable.Get(684), @""), ',');
                DrawingSettings.LegendLinetypes = ValueExtensions.SplitToStrings(ini.ReadString(@"Copyright", Config.StringTable.Get(680), @""), ',');
            }
        }

        /// <summary>
        /// Reads the layer file named by string 724, keeping every raw line for SaveLineCache and
        /// turning each six-field comma row into a LayerInfo in DrawingSettings.Layers. It always
        /// replaces LayerEntries, LayerFileLines and Layers with new lists, even when the file is
        /// missing, so stale layers from an earlier call never remain.
        /// </summary>
        public static void LoadLayerTable()
        {
            DrawingSettings.LayerEntries = new List<string>();
            DrawingSettings.LayerFileLines = new List<string>();
            string fileName;
            int id;
            // The path is the folder joined to string 724 by plain concatenation, with no
            // separator added; SaveLineCache builds its output path with Path.Combine instead.
            if (File.Exists(DrawingSettings.SettingsFolder + Config.StringTable.Get(724)))
            {
                fileName = DrawingSettings.SettingsFolder + Config.StringTable.Get(724);
                FileStream fs = new FileStream(fileName, FileMode.Open);
                StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                // Peek returns -1 at end of stream, ending the loop after the last line.
                while (sr.Peek() > -1)
                {
                    string line = sr.ReadLine();
                    // Length is tested first, so Substring(0, 1) never runs on an empty line.
                    // Lines whose first character equals string 728 are left out of parsing.
                    if (line.Length > 0 && line.Substring(0, 1) != Config.StringTable.Get(728))
                    {
                        DrawingSettings.LayerEntries.Add(line);
                    }
                    // Every line, including empty and skipped ones, is kept in LayerFileLines so
                    // that SaveLineCache can rewrite the file in its original order.
                    DrawingSettings.LayerFileLines.Add(line);
                }
                sr.Close();
                fs.Close();
            }
            else
            {
                // With a missing file, the message box blocks; parsing then runs over the empty
                // lists and leaves Layers empty.
                System.Windows.Forms.MessageBox.Show(Config.StringTable.Get(732), Config.StringTable.Get(736));
            }

            DrawingSettings.Layers = new List<LayerInfo>();
            // Ids go only to accepted rows. For example, three valid lines with a five-field line
            // between them get ids 1, 2 and 3.
            id = 1;
            foreach (string entry in DrawingSettings.LayerEntries)
            {
                string[] parts = entry.Trim().Split(',');
                // Rows without exactly six comma-separated fields are skipped without notice, so a
                // description containing a comma drops the whole row.
                if (parts.Length == 6)
                {
                    LayerInfo layer = new LayerInfo();
                    layer.Id = id++;
                    layer.Name = parts[0].Trim();
                    layer.LinetypeName = parts[1].Trim();
                    // Parsed as an int and cast to short, the type ToAciColor takes.
                    layer.ColorIndex = (short)ValueExtensions.ParseIntOrZero(parts[2].Trim());
                    string weight = parts[3].Trim();
                    // Each weight token is compared exactly after Trim. A token that matches none
                    // of the strings falls through to LineWeight020.
                    if (weight == Config.StringTable.Get(740)) layer.LineWeight = LineWeight.LineWeight000;
                    else if (weight == Config.StringTable.Get(744)) layer.LineWeight = LineWeight.LineWeight005;
                    else if (weight == Config.StringTable.Get(748)) layer.LineWeight = LineWeight.LineWeight009;
                    else if (weight == Config.StringTable.Get(752)) layer.LineWeight = LineWeight.LineWeight013;
                    else if (weight == Config.StringTable.Get(756)) layer.LineWeight = LineWeight.LineWeight015;
                    else if (weight == Config.StringTable.Get(760)) layer.LineWeight = LineWeight.LineWeight018;
                    else if (weight == Config.StringTable.Get(764)) layer.LineWeight = LineWeight.LineWeight020;
                    else if (weight == Config.StringTable.Get(768)) layer.LineWeight = LineWeight.LineWeight025;
                    else if (weight == Config.StringTable.Get(772)) layer.LineWeight = LineWeight.LineWeight030;
                    else if (weight == Config.StringTable.Get(776)) layer.LineWeight = LineWeight.LineWeight035;
                    else if (weight == Config.StringTable.Get(780)) layer.LineWeight = LineWeight.LineWeight040;
                    else if (weight == Config.StringTable.Get(784)) layer.LineWeight = LineWeight.LineWeight050;
                    else if (weight == Config.StringTable.Get(788)) layer.LineWeight = LineWeight.LineWeight053;
                    else if (weight == Config.StringTable.Get(792)) layer.LineWeight = LineWeight.LineWeight060;
                    else if (weight == Config.StringTable.Get(796)) layer.LineWeight = LineWeight.LineWeight070;
                    else if (weight == Config.StringTable.Get(800)) layer.LineWeight = LineWeight.LineWeight080;
                    else if (weight == Config.StringTable.Get(804)) layer.LineWeight = LineWeight.LineWeight090;
                    else layer.LineWeight = LineWeight.LineWeight020;
                    // The field is upper-cased before comparing with string 808, so mixed case in
                    // the file matches only if string 808 is itself upper case.
                    layer.IsOn = parts[4].Trim().ToUpper() == Config.StringTable.Get(808);
                    layer.Description = parts[5].Trim();
                    DrawingSettings.Layers.Add(layer);
                }
            }
        }

        /// <summary>
        /// Writes LayerFileLines to the file named by string 812 in the settings folder, appending
        /// string 816 after each line. FileMode.Create replaces any existing output file. The guard
        /// checks the layer file that LoadLayerTable reads, not the output file, and LayerFileLines
        /// must already have been filled by LoadLayerTable.
        /// </summary>
        public static void SaveLineCache()
        {
            if (File.Exists(DrawingSettings.SettingsFolder + Config.StringTable.Get(724)))
            {
                FileStream fs = new FileStream(Path.Combine(DrawingSettings.SettingsFolder, Config.StringTable.Get(812)), FileMode.Create);
                StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                // Lines are written in the order LoadLayerTable read them, including empty lines
                // and lines starting with string 728.
                foreach (string line in DrawingSettings.LayerFileLines)
                {
                    sw.Write(line + Config.StringTable.Get(816));
                }
                sw.Close();
                fs.Close();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Config.StringTable.Get(732), Config.StringTable.Get(736));
            }
        }

        /// <summary>
        /// Reads the file named by string 820, skipping empty lines and lines that start with
        /// string 728, and replaces DrawingSettings.TextStyles with one entry per row of three or
        /// four comma fields. Four fields give font, style, big font and height; three give font,
        /// style and height, with an empty big font. Rows with any other field count are skipped.
        /// </summary>
        public static void LoadPatternEntries()
        {
            string fileName;
            List<string> lines = new List<string>();
            if (File.Exists(DrawingSettings.SettingsFolder + Config.StringTable.Get(820)))
            {
                fileName = DrawingSettings.SettingsFolder + Config.StringTable.Get(820);
                FileStream fs = new FileStream(fileName, FileMode.Open);
                StreamReader sr = new StreamReader(fs, Encoding.UTF8);
                while (sr.Peek() > -1)
                {
                    string line = sr.ReadLine();
                    if (line.Length > 0 && line.Substring(0, 1) != Config.StringTable.Get(728))
                    {
                        lines.Add(line);
                    }
                }
                sr.Close();
                fs.Close();
            }
            else
            {
                // With a missing file, the message box blocks, lines stays empty, and TextStyles
                // below becomes an empty list.
                System.Windows.Forms.MessageBox.Show(Config.StringTable.Get(824), Config.StringTable.Get(736));
            }

            DrawingSettings.TextStyles = new List<TextStyleInfo>();
            foreach (string entry in lines)
            {
                string[] parts = entry.Trim().Split(',');
                if (parts.Length == 4)
                {
                    TextStyleInfo style = new TextStyleInfo();
                    style.FontName = parts[0].Trim();
                    style.StyleName = parts[1].Trim();
                    style.BigFontName = parts[2].Trim();
                    // Height is taken from the last field in both layouts: the fourth here and the
                    // third below.
                    style.Height = ValueExtensions.ParseDoubleOrZero(parts[3].Trim());
                    DrawingSettings.TextStyles.Add(style);
                }
                else if (parts.Length == 3)
                {
                    TextStyleInfo style = new TextStyleInfo();
                    style.FontName = parts[0].Trim();
                    style.StyleName = parts[1].Trim();
                    style.BigFontName = "";
                    style.Height = ValueExtensions.ParseDoubleOrZero(parts[2].Trim());
                    DrawingSettings.TextStyles.Add(style);
                }
            }
        }

        /// <summary>
        /// Clears and refills four shared command lists from the string table in a fixed order.
        /// Clear runs first, so repeated calls, such as one per LoadConfigFile, do not grow the
        /// lists. The lists must already exist, because only Clear and Add are called on them.
        /// </summary>
        public static void InitDefaultLists()
        {
            DrawingSettings.TextCommands.Clear();
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(828));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(832));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(836));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(840));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(844));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(848));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(852));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(856));
            DrawingSettings.TextCommands.Add(Config.StringTable.Get(860));

            DrawingSettings.AttributeCommands.Clear();
            DrawingSettings.AttributeCommands.Add(Config.StringTable.Get(864));

            DrawingSettings.DrawingCommands.Clear();
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(868));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(872));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(876));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(880));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(884));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(888));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(892));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(896));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(900));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(904));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(908));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(912));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(916));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(920));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(924));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(928));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(932));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(936));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(940));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(944));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(948));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(952));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(956));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(960));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(964));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(968));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(972));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(976));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(980));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(984));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(988));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(992));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(996));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1000));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1004));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1008));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1012));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1016));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1020));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1024));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1028));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1032));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1036));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1040));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1044));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1048));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1052));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1056));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1060));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1060));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1064));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1068));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1072));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1076));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1080));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1084));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1088));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1092));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1096));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1100));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1104));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1108));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1112));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1116));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1120));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1124));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1128));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1132));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1136));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1140));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1144));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1148));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1152));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1156));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1160));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1164));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1168));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1172));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1176));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1180));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1184));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1188));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1192));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1196));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1200));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1204));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1208));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1212));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1216));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1220));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1224));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1228));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1232));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1236));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1240));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1244));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1248));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1252));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1256));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1260));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1264));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1268));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1272));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1276));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1280));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1284));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1288));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1292));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1296));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1300));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1304));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1308));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1312));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1316));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1320));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1324));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1328));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1332));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1336));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1340));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1344));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1348));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1352));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1356));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(872));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(868));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(876));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1360));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1364));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1368));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1372));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1376));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1380));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1384));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1388));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1392));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1396));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1400));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1404));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1408));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1412));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1416));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1420));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1424));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1428));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(880));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(884));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1432));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1436));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1440));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1444));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1448));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1452));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1456));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1460));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1464));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1468));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1472));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1476));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1480));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1484));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1488));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1492));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1496));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1500));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1504));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1508));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1512));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1516));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1520));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1524));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1528));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1532));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1536));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1540));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1544));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1000));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1548));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1552));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1556));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1560));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1564));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1568));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1572));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1576));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1580));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1584));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1588));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1592));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1596));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1600));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1604));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1608));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1612));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1616));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1620));
            DrawingSettings.DrawingCommands.Add(Config.StringTable.Get(1624));

            // BlockCommands, like AttributeCommands, receives a single entry.
            DrawingSettings.BlockCommands.Clear();
            DrawingSettings.BlockCommands.Add(Config.StringTable.Get(1628));
        }
        /// <summary>
        /// An extension that trims the whole string, splits it on the delimiter and trims each
        /// piece. Empty inner pieces are kept: " a , b ,, c " gives "a", "b", "", "c". A blank
        /// string gives an empty list, and a null string throws when Trim is called.
        /// </summary>
        public static List<string> SplitTrimmed(this string st, char delimiter = ',')
        {
            List<string> lst = new List<string>();
            if (st.Trim() == "") { return new List<string>(); }
            string[] stlist = st.Trim().Split(delimiter);
            for (int i = 0; i < stlist.Length; i++) lst.Add(stlist[i].Trim());
            return lst;
        }

        /// <summary>
        /// Returns the directory of the first module of the executing assembly, the folder this
        /// plug-in file was loaded from.
        /// </summary>
        public static string GetAppDirectory()
        {
            Module startupModule = Assembly.GetExecutingAssembly().GetModules()[0];
            return Path.GetDirectoryName(startupModule.FullyQualifiedName);
        }
        /// <summary>
        /// Reads a CurrentVersion value under HKEY_CURRENT_USER\Software\Autodesk, opens the subkey
        /// it names, reads that subkey's own CurrentVersion, and opens the subkey it names. It
        /// returns that final key's path relative to HKEY_CURRENT_USER, which RegisterAppKeys and
        /// RemoveRegistryKeys pass back to Registry.CurrentUser.
        /// </summary>
        public static string GetAutoCadRegistryPath()
        {
            RegistryKey rootKey;
            rootKey = Registry.CurrentUser;
            RegistryKey rootSoftwareKey = rootKey.OpenSubKey(@"Software\Autodesk");
            // A missing key or value leaves a null here, and the next ToString or OpenSubKey call
            // throws a NullReferenceException that this method does not catch.
            object subName = rootSoftwareKey.GetValue(@"CurrentVersion");
            RegistryKey subSoftwareKey = rootSoftwareKey.OpenSubKey(subName.ToString());
            object printVersion = subSoftwareKey.GetValue(@"CurrentVersion");
            var name = subSoftwareKey.OpenSubKey(printVersion.ToString());
            // Name is the full path starting with the root's name. Skipping that length plus one
            // drops the root and its backslash, so HKEY_CURRENT_USER\Software\Autodesk\A\B becomes
            // Software\Autodesk\A\B.
            return name.Name.Substring(rootKey.Name.Length + 1);
        }

        /// <summary>
        /// Switches the current input language to the installed language at the given zero-based
        /// position. An index outside the installed set throws ArgumentOutOfRangeException.
        /// </summary>
        public static void SetInputLanguage(int index)
        {
            InputLanguageCollection inputLanguageCollection = InputLanguage.InstalledInputLanguages;
            InputLanguage.CurrentInputLanguage = inputLanguageCollection[index];
        }
        /// <summary>
        /// Applies PrimaryLanguageIndex only while commands are unlocked. Any failure, such as an
        /// index beyond the installed languages, is swallowed, so the caller sees no change and no
        /// error.
        /// </summary>
        public static void SetPrimaryLanguage(int mode = 0)
        {
            if (DrawingSettings.CommandsLocked == 0)
            {
                try
                {
                    SetInputLanguage(DrawingSettings.PrimaryLanguageIndex);
                }
                catch (System.Exception) { }
            }
        }
        /// <summary>
        /// Applies SecondaryLanguageIndex under the same rules: nothing happens while
        /// CommandsLocked is not 0, and failures are swallowed.
        /// </summary>
        public static void SetSecondaryLanguage(int mode = 0)
        {
            if (DrawingSettings.CommandsLocked == 0)
            {
                try
                {
                    SetInputLanguage(DrawingSettings.SecondaryLanguageIndex);
                }
                catch (System.Exception) { }
            }
        }
        /// <summary>
        /// An extension that maps a colour index from 1 to 255 to a fixed RGB colour. Indices 10 to
        /// 249 run in groups of ten per hue, alternating a full shade and a lighter shade that
        /// darken in steps, and 250 to 255 form a grey ramp ending in white. For example, 12 gives
        /// (204, 0, 0) and 13 gives (204, 102, 102). 0, negative values and values above 255 throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Color ToAciColor(this short f)
        {
            switch (f)
            {

                // Cases 128 to 255 are listed before 1 to 127; the order of cases in a switch does
                // not change which one matches.
                case 128: return Color.FromArgb(0, 76, 57);
                case 129: return Color.FromArgb(38, 76, 66);
                case 130: return Color.FromArgb(0, 255, 255);
                case 131: return Color.FromArgb(127, 255, 255);
                case 132: return Color.FromArgb(0, 204, 204);
                case 133: return Color.FromArgb(102, 204, 204);
                case 134: return Color.FromArgb(0, 153, 153);
                case 135: return Color.FromArgb(76, 153, 153);
                case 136: return Color.FromArgb(0, 127, 127);
                case 137: return Color.FromArgb(63, 127, 127);
                case 138: return Color.FromArgb(0, 76, 76);
                case 139: return Color.FromArgb(38, 76, 76);
                case 140: return Color.FromArgb(0, 191, 255);
                case 141: return Color.FromArgb(127, 223, 255);
                case 142: return Color.FromArgb(0, 153, 204);
                case 143: return Color.FromArgb(102, 178, 204);
                case 144: return Color.FromArgb(0, 114, 153);
                case 145: return Color.FromArgb(76, 133, 153);
                case 146: return Color.FromArgb(0, 95, 127);
                case 147: return Color.FromArgb(63, 111, 127);
                case 148: return Color.FromArgb(0, 57, 76);
                case 149: return Color.FromArgb(38, 66, 76);
                case 150: return Color.FromArgb(0, 127, 255);
                case 151: return Color.FromArgb(127, 191, 255);
                case 152: return Color.FromArgb(0, 102, 204);
                case 153: return Color.FromArgb(102, 153, 204);
                case 154: return Color.FromArgb(0, 76, 153);
                case 155: return Color.FromArgb(76, 114, 153);
                case 156: return Color.FromArgb(0, 63, 127);
                case 157: return Color.FromArgb(63, 95, 127);
                case 158: return Color.FromArgb(0, 38, 76);
                case 159: return Color.FromArgb(38, 57, 76);
                case 160: return Color.FromArgb(0, 63, 255);
                case 161: return Color.FromArgb(127, 159, 255);
                case 162: return Color.FromArgb(0, 51, 204);
                case 163: return Color.FromArgb(102, 127, 204);
                case 164: return Color.FromArgb(0, 38, 153);
                case 165: return Color.FromArgb(76, 95, 153);
                case 166: return Color.FromArgb(0, 31, 127);
                case 167: return Color.FromArgb(63, 79, 127);
                case 168: return Color.FromArgb(0, 19, 76);
                case 169: return Color.FromArgb(38, 47, 76);
                case 170: return Color.FromArgb(0, 0, 255);
                case 171: return Color.FromArgb(127, 127, 255);
                case 172: return Color.FromArgb(0, 0, 204);
                case 173: return Color.FromArgb(102, 102, 204);
                case 174: return Color.FromArgb(0, 0, 153);
                case 175: return Color.FromArgb(76, 76, 153);
                case 176: return Color.FromArgb(0, 0, 127);
                case 177: return Color.FromArgb(63, 63, 127);
                case 178: return Color.FromArgb(0, 0, 76);
                case 179: return Color.FromArgb(38, 38, 76);
                case 180: return Color.FromArgb(63, 0, 255);
                case 181: return Color.FromArgb(159, 127, 255);
                case 182: return Color.FromArgb(51, 0, 204);
                case 183: return Color.FromArgb(127, 102, 204);
                case 184: return Color.FromArgb(38, 0, 153);
                case 185: return Color.FromArgb(95, 76, 153);
                case 186: return Color.FromArgb(31, 0, 127);
                case 187: return Color.FromArgb(79, 63, 127);
                case 188: return Color.FromArgb(19, 0, 76);
                case 189: return Color.FromArgb(47, 38, 76);
                case 190: return Color.FromArgb(127, 0, 255);
                case 191: return Color.FromArgb(191, 127, 255);
                case 192: return Color.FromArgb(102, 0, 204);
                case 193: return Color.FromArgb(153, 102, 204);
                case 194: return Color.FromArgb(76, 0, 153);
                case 195: return Color.FromArgb(114, 76, 153);
                case 196: return Color.FromArgb(63, 0, 127);
                case 197: return Color.FromArgb(95, 63, 127);
                case 198: return Color.FromArgb(38, 0, 76);
                case 199: return Color.FromArgb(57, 38, 76);
                case 200: return Color.FromArgb(191, 0, 255);
                case 201: return Color.FromArgb(223, 127, 255);
                case 202: return Color.FromArgb(153, 0, 204);
                case 203: return Color.FromArgb(178, 102, 204);
                case 204: return Color.FromArgb(114, 0, 153);
                case 205: return Color.FromArgb(133, 76, 153);
                case 206: return Color.FromArgb(95, 0, 127);
                case 207: return Color.FromArgb(111, 63, 127);
                case 208: return Color.FromArgb(57, 0, 76);
                case 209: return Color.FromArgb(66, 38, 76);
                case 210: return Color.FromArgb(255, 0, 255);
                case 211: return Color.FromArgb(255, 127, 255);
                case 212: return Color.FromArgb(204, 0, 204);
                case 213: return Color.FromArgb(204, 102, 204);
                case 214: return Color.FromArgb(153, 0, 153);
                case 215: return Color.FromArgb(153, 76, 153);
                case 216: return Color.FromArgb(127, 0, 127);
                case 217: return Color.FromArgb(127, 63, 127);
                case 218: return Color.FromArgb(76, 0, 76);
                case 219: return Color.FromArgb(76, 38, 76);
                case 220: return Color.FromArgb(255, 0, 191);
                case 221: return Color.FromArgb(255, 127, 223);
                case 222: return Color.FromArgb(204, 0, 153);
                case 223: return Color.FromArgb(204, 102, 178);
                case 224: return Color.FromArgb(153, 0, 114);
                case 225: return Color.FromArgb(153, 76, 133);
                case 226: return Color.FromArgb(127, 0, 95);
                case 227: return Color.FromArgb(127, 63, 111);
                case 228: return Color.FromArgb(76, 0, 57);
                case 229: return Color.FromArgb(76, 38, 66);
                case 230: return Color.FromArgb(255, 0, 127);
                case 231: return Color.FromArgb(255, 127, 191);
                case 232: return Color.FromArgb(204, 0, 102);
                case 233: return Color.FromArgb(204, 102, 153);
                case 234: return Color.FromArgb(153, 0, 76);
                case 235: return Color.FromArgb(153, 76, 114);
                case 236: return Color.FromArgb(127, 0, 63);
                case 237: return Color.FromArgb(127, 63, 95);
                case 238: return Color.FromArgb(76, 0, 38);
                case 239: return Color.FromArgb(76, 38, 57);
                case 240: return Color.FromArgb(255, 0, 63);
                case 241: return Color.FromArgb(255, 127, 159);
                case 242: return Color.FromArgb(204, 0, 51);
                case 243: return Color.FromArgb(204, 102, 127);
                case 244: return Color.FromArgb(153, 0, 38);
                case 245: return Color.FromArgb(153, 76, 95);
                case 246: return Color.FromArgb(127, 0, 31);
                case 247: return Color.FromArgb(127, 63, 79);
                case 248: return Color.FromArgb(76, 0, 19);
                case 249: return Color.FromArgb(76, 38, 47);
                case 250: return Color.FromArgb(51, 51, 51);
                case 251: return Color.FromArgb(91, 91, 91);
                case 252: return Color.FromArgb(132, 132, 132);
                case 253: return Color.FromArgb(173, 173, 173);
                case 254: return Color.FromArgb(214, 214, 214);
                case 255: return Color.FromArgb(255, 255, 255);
                case 1: return Color.FromArgb(255, 0, 0);
                case 2: return Color.FromArgb(255, 255, 0);
                case 3: return Color.FromArgb(0, 255, 0);
                case 4: return Color.FromArgb(0, 255, 255);
                case 5: return Color.FromArgb(0, 0, 255);
                case 6: return Color.FromArgb(255, 0, 255);
                case 7: return Color.FromArgb(255, 255, 255);
                case 8: return Color.FromArgb(128, 128, 128);
                case 9: return Color.FromArgb(192, 192, 192);
                case 10: return Color.FromArgb(255, 0, 0);
                case 11: return Color.FromArgb(255, 127, 127);
                case 12: return Color.FromArgb(204, 0, 0);
                case 13: return Color.FromArgb(204, 102, 102);
                case 14: return Color.FromArgb(153, 0, 0);
                case 15: return Color.FromArgb(153, 76, 76);
                case 16: return Color.FromArgb(127, 0, 0);
                case 17: return Color.FromArgb(127, 63, 63);
                case 18: return Color.FromArgb(76, 0, 0);
                case 19: return Color.FromArgb(76, 38, 38);
                case 20: return Color.FromArgb(255, 63, 0);
                case 21: return Color.FromArgb(255, 159, 127);
                case 22: return Color.FromArgb(204, 51, 0);
                case 23: return Color.FromArgb(204, 127, 102);
                case 24: return Color.FromArgb(153, 38, 0);
                case 25: return Color.FromArgb(153, 95, 76);
                case 26: return Color.FromArgb(127, 31, 0);
                case 27: return Color.FromArgb(127, 79, 63);
                case 28: return Color.FromArgb(76, 19, 0);
                case 29: return Color.FromArgb(76, 47, 38);
                case 30: return Color.FromArgb(255, 127, 0);
                case 31: return Color.FromArgb(255, 191, 127);
                case 32: return Color.FromArgb(204, 102, 0);
                case 33: return Color.FromArgb(204, 153, 102);
                case 34: return Color.FromArgb(153, 76, 0);
                case 35: return Color.FromArgb(153, 114, 76);
                case 36: return Color.FromArgb(127, 63, 0);
                case 37: return Color.FromArgb(127, 95, 63);
                case 38: return Color.FromArgb(76, 38, 0);
                case 39: return Color.FromArgb(76, 57, 38);
                case 40: return Color.FromArgb(255, 191, 0);
                case 41: return Color.FromArgb(255, 223, 127);
                case 42: return Color.FromArgb(204, 153, 0);
                case 43: return Color.FromArgb(204, 178, 102);
                case 44: return Color.FromArgb(153, 114, 0);
                case 45: return Color.FromArgb(153, 133, 76);
                case 46: return Color.FromArgb(127, 95, 0);
                case 47: return Color.FromArgb(127, 111, 63);
                case 48: return Color.FromArgb(76, 57, 0);
                case 49: return Color.FromArgb(76, 66, 38);
                case 50: return Color.FromArgb(255, 255, 0);
                case 51: return Color.FromArgb(255, 255, 127);
                case 52: return Color.FromArgb(204, 204, 0);
                case 53: return Color.FromArgb(204, 204, 102);
                case 54: return Color.FromArgb(153, 153, 0);
                case 55: return Color.FromArgb(153, 153, 76);
                case 56: return Color.FromArgb(127, 127, 0);
                case 57: return Color.FromArgb(127, 127, 63);
                case 58: return Color.FromArgb(76, 76, 0);
                case 59: return Color.FromArgb(76, 76, 38);
                case 60: return Color.FromArgb(191, 255, 0);
                case 61: return Color.FromArgb(223, 255, 127);
                case 62: return Color.FromArgb(153, 204, 0);
                case 63: return Color.FromArgb(178, 204, 102);
                case 64: return Color.FromArgb(114, 153, 0);
                case 65: return Color.FromArgb(133, 153, 76);
                case 66: return Color.FromArgb(95, 127, 0);
                case 67: return Color.FromArgb(111, 127, 63);
                case 68: return Color.FromArgb(57, 76, 0);
                case 69: return Color.FromArgb(66, 76, 38);
                case 70: return Color.FromArgb(127, 255, 0);
                case 71: return Color.FromArgb(191, 255, 127);
                case 72: return Color.FromArgb(102, 204, 0);
                case 73: return Color.FromArgb(153, 204, 102);
                case 74: return Color.FromArgb(76, 153, 0);
                case 75: return Color.FromArgb(114, 153, 76);
                case 76: return Color.FromArgb(63, 127, 0);
                case 77: return Color.FromArgb(95, 127, 63);
                case 78: return Color.FromArgb(38, 76, 0);
                case 79: return Color.FromArgb(57, 76, 38);
                case 80: return Color.FromArgb(63, 255, 0);
                case 81: return Color.FromArgb(159, 255, 127);
                case 82: return Color.FromArgb(51, 204, 0);
                case 83: return Color.FromArgb(127, 204, 102);
                case 84: return Color.FromArgb(38, 153, 0);
                case 85: return Color.FromArgb(95, 153, 76);
                case 86: return Color.FromArgb(31, 127, 0);
                case 87: return Color.FromArgb(79, 127, 63);
                case 88: return Color.FromArgb(19, 76, 0);
                case 89: return Color.FromArgb(47, 76, 38);
                case 90: return Color.FromArgb(0, 255, 0);
                case 91: return Color.FromArgb(127, 255, 127);
                case 92: return Color.FromArgb(0, 204, 0);
                case 93: return Color.FromArgb(102, 204, 102);
                case 94: return Color.FromArgb(0, 153, 0);
                case 95: return Color.FromArgb(76, 153, 76);
                case 96: return Color.FromArgb(0, 127, 0);
                case 97: return Color.FromArgb(63, 127, 63);
                case 98: return Color.FromArgb(0, 76, 0);
                case 99: return Color.FromArgb(38, 76, 38);
                case 100: return Color.FromArgb(0, 255, 63);
                case 101: return Color.FromArgb(127, 255, 159);
                case 102: return Color.FromArgb(0, 204, 51);
                case 103: return Color.FromArgb(102, 204, 127);
                case 104: return Color.FromArgb(0, 153, 38);
                case 105: return Color.FromArgb(76, 153, 95);
                case 106: return Color.FromArgb(0, 127, 31);
                case 107: return Color.FromArgb(63, 127, 79);
                case 108: return Color.FromArgb(0, 76, 19);
                case 109: return Color.FromArgb(38, 76, 47);
                case 110: return Color.FromArgb(0, 255, 127);
                case 111: return Color.FromArgb(127, 255, 191);
                case 112: return Color.FromArgb(0, 204, 102);
                case 113: return Color.FromArgb(102, 204, 153);
                case 114: return Color.FromArgb(0, 153, 76);
                case 115: return Color.FromArgb(76, 153, 114);
                case 116: return Color.FromArgb(0, 127, 63);
                case 117: return Color.FromArgb(63, 127, 95);
                case 118: return Color.FromArgb(0, 76, 38);
                case 119: return Color.FromArgb(38, 76, 57);
                case 120: return Color.FromArgb(0, 255, 191);
                case 121: return Color.FromArgb(127, 255, 223);
                case 122: return Color.FromArgb(0, 204, 153);
                case 123: return Color.FromArgb(102, 204, 178);
                case 124: return Color.FromArgb(0, 153, 114);
                case 125: return Color.FromArgb(76, 153, 133);
                case 126: return Color.FromArgb(0, 127, 95);
                case 127: return Color.FromArgb(63, 127, 111);
                // The exception carries no parameter name or message, so callers see only the
                // exception type.
                default: throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Compares upper-cased strings across the whole list without stopping at the first match.
        /// ToUpper uses the current culture, and a null item or a null value throws.
        /// </summary>
        public static bool ContainsIgnoreCase(this List<string> list, string value)
        {
            bool found = false;
            foreach (var item in list)
            {
                if (item.ToUpper() == value.ToUpper()) { found = true; }
            }
            return found;
        }

        /// <summary>
        /// Returns the hour, 00 to 23, taken from a date header of a web response, or from the
        /// local clock if anything fails. The URL and header name come from the string table, and
        /// the request waits at most 3000 ms.
        /// </summary>
        public static string GetNetworkTime()
        {
            WebRequest webRequest = null;
            WebResponse webResponse = null;
            WebHeaderCollection whc = null;
            string sCurrentDateTime = string.Empty;

            try
            {
                webRequest = WebRequest.Create(Config.StringTable.Get(1640));
                webRequest.Timeout = 3000;
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                webResponse = webRequest.GetResponse();
                whc = webResponse.Headers;
                foreach (string key in whc.AllKeys)
                {
                    // Header names are compared with ==, so case must match exactly. If no key
                    // matches, the string stays empty.
                    if (key == Config.StringTable.Get(1644))
                    {
                        sCurrentDateTime = whc[key];
                    }
                }
                // An empty or unparseable header makes Convert.ToDateTime throw FormatException,
                // which routes to the local-clock fallback below.
                DateTime dt = Convert.ToDateTime(sCurrentDateTime);
                return dt.ToString(@"HH");

            }
            catch (System.Exception)
            {
                // Covers timeouts, failed responses and parse errors alike; no error reaches the
                // caller.
                DateTime dt = DateTime.Now;

                return dt.ToString(@"HH");
            }
            finally
            {
                // Runs after the return value has been computed in either branch. Abort and Close
                // release the connection whether or not the request succeeded.
                if (webRequest != null)
                {
                    webRequest.Abort();
                    webRequest = null;
                }

                if (webResponse != null)
                {
                    webResponse.Close();
                    webResponse = null;
                }

                if (whc != null)
                {
                    whc.Clear();
                }
            }
        }
        /// <summary>
        /// Returns today as an eight-digit yyyyMMdd string taken from the same header as
        /// GetNetworkTime, or from the local clock if anything fails. Callers parse it with
        /// ParseIntOrZero to compare it with TrialEndDate and LicenseEndStamp.
        /// </summary>
        public static string GetNetworkDate()
        {
            WebRequest webRequest = null;
            WebResponse webResponse = null;
            WebHeaderCollection whc = null;
            string sCurrentDateTime = string.Empty;

            try
            {
                webRequest = WebRequest.Create(Config.StringTable.Get(1640));
                webRequest.Timeout = 3000;
                webRequest.Credentials = CredentialCache.DefaultCredentials;
                webResponse = webRequest.GetResponse();
                whc = webResponse.Headers;
                foreach (string key in whc.AllKeys)
                {
                    if (key == Config.StringTable.Get(1644))
                    {
                        sCurrentDateTime = whc[key];
                    }
                }
                // An empty header string throws here, so a response without the expected header
                // falls back to the local date.
                DateTime dt = Convert.ToDateTime(sCurrentDateTime);

                return dt.ToString(@"yyyyMMdd");
            }
            catch (System.Exception)
            {
                DateTime dt = DateTime.Now;

                return dt.ToString(@"yyyyMMdd");
            }
            finally
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                    webRequest = null;
                }

                if (webResponse != null)
                {
                    webResponse.Close();
                    webResponse = null;
                }

                if (whc != null)
                {
                    whc.Clear();
                }
            }
        }
        /// <summary>
        /// Returns a value from iMin up to but not including iMax, so the defaults give 0 to 99. If
        /// iMin equals iMax, it returns iMin; if iMin is greater than iMax, Random.Next throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static int RandomInt(int iMin = 0, int iMax = 100)
        {
            Random rd = new Random();
            return rd.Next(iMin, iMax);

        }
        /// <summary>
        /// Copies the points into a new list in the collection's enumeration order; later changes
        /// to either the list or the collection do not resize the other.
        /// </summary>
        public static List<Point3d> ToPoint3dList(this Point3dCollection p3dCollection)
        {
            List<Point3d> points = new List<Point3d>();
            foreach (Point3d pt3d in p3dCollection) points.Add(pt3d);
            return points;
        }

        /// <summary>
        /// Opens a DWG file into a side database that is not shown in the editor. It erases,
        /// through CadExtensions.TryEraseOnLayer, each entity whose layer name contains string
        /// 1648, and saves in AC1024 format. It then reads the saved file into a fresh database and
        /// saves it once more in the same format.
        /// </summary>
        public static void ResaveDrawingCleaned(string sFileName)
        {
            Database d = new Database();
            if (File.Exists(sFileName))
            {
                // FileShare.ReadWrite lets the read go ahead while other processes have the file
                // open; true allows code-page conversion, and null means no password.
                d.ReadDwgFile(sFileName, FileShare.ReadWrite, true, null);
                using (Transaction acTrans = d.TransactionManager.StartTransaction())
                {
                    // Open the Block table for write access
                    BlockTable acBlkTbl = acTrans.GetObject(d.BlockTableId, OpenMode.ForWrite) as BlockTable;

                    // Loop through each record in the symbol table
                    foreach (ObjectId acObjId in acBlkTbl)
                    {
                        // Every block table record is opened for write, including layouts and
                        // block definitions, so entities inside block definitions are checked as
                        // well.
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(acObjId, OpenMode.ForWrite) as BlockTableRecord;
                        foreach (ObjectId aci in acBlkTblRec)
                        {
                            Entity acEnt = acTrans.GetObject(aci, OpenMode.ForWrite) as Entity;
                            // Contains is a case-sensitive substring test, so the string may
                            // appear anywhere in the layer name.
                            if (acEnt.Layer.Contains(Config.StringTable.Get(1648)))
                            {
                                CadExtensions.TryEraseOnLayer(acEnt, acEnt.Layer);
                            }
                        }
                    }
                    // Commit makes the erasures part of the database before SaveAs writes it out.
                    acTrans.Commit();
                }

            }
            // Writes back to the same path the file was read from; Dispose then releases the
            // database and its hold on the file.
            d.SaveAs(sFileName, DwgVersion.AC1024);
            d.Dispose();

            //saveas the file
            var nDb = new Database();
            if (File.Exists(sFileName))
            {
                // Runs only if the file exists at this point, and reads the file just written
                // before saving it once more.
                nDb.ReadDwgFile(sFileName, FileShare.ReadWrite, true, null);
                nDb.SaveAs(sFileName, DwgVersion.AC1024);
            }
            nDb.Dispose();
        }

        /// <summary>
        /// Creates the folder if it is missing, then starts the program named by string 556 with
        /// the path as its argument. CreateDirectory also creates any missing parent folders.
        /// </summary>
        public static void OpenFolder(string aPath)
        {
            if (!Directory.Exists(aPath)) Directory.CreateDirectory(aPath);
            System.Diagnostics.Process.Start(Config.StringTable.Get(556), aPath);
        }

        /// <summary>
        /// Runs once, before the first use of any member. LicenseManager.Validate asks the provider
        /// named in the class attribute for a licence and throws LicenseException if none is
        /// granted. That surfaces to callers as a TypeInitializationException and leaves every
        /// member of this class unusable for the rest of the process.
        /// </summary>
        static ToolkitHelpers()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(ToolkitHelpers));
        }
    }
}
