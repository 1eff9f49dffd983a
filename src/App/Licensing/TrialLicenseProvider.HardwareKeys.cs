/*
 * Builds hardware-bound key strings and supplies helpers for reading assembly metadata, locating
 * the running executable and showing messages. Each of the three key builders takes six flags. A
 * set flag hashes the string from one property method (ProcessorId, MachineId, a disk,
 * OperatingSystemName, an adapter method or ComputerName) and formats two digest bytes. A clear
 * flag hashes the key built so far instead, so that group depends on every earlier one.
 * BuildLicenseKey picks slot 2 or slot 3 by edition, and each builder hands off to FormatCachedKey
 * when its cache field holds at least 29 characters. Key building runs under SyncRoot, while
 * GetAssemblyPath memoizes its own result in cachedAssemblyPath.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

namespace App.Licensing
{
    partial class TrialLicenseProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Returns the text of one assembly-level value, chosen by comparing attributeType with
        /// types resolved through Runtime2.TypeHandles. Each attribute branch casts element [0] of
        /// GetCustomAttributes, so an assembly that lacks that attribute throws on the index and
        /// the catch turns it into an empty string. A type that matches no branch also yields an
        /// empty string.
        /// </summary>
        private string ReadAssemblyAttribute(Assembly assembly, Type attributeType)
        {
            try
            {
                if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777231)))
                {
                    // Passing false ignores inherited attributes. If the resolved type were
                    // anything other than AssemblyCompanyAttribute, the cast would throw into the
                    // catch.
                    AssemblyCompanyAttribute attr = (AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return attr.Company.ToString();
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777233)))
                {
                    AssemblyCopyrightAttribute attr = (AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return attr.Copyright.ToString();
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777229)))
                {
                    AssemblyDescriptionAttribute attr = (AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return attr.Description.ToString();
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777232)))
                {
                    AssemblyProductAttribute attr = (AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return attr.Product.ToString();
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777227)))
                {
                    AssemblyTitleAttribute attr = (AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return attr.Title.ToString();
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777234)))
                {
                    AssemblyTrademarkAttribute attr = (AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                    return attr.Trademark.ToString();
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777661)))
                {
                    // This branch reads the version from the assembly name rather than from an
                    // attribute. If the name carries no version, Version is null and ToString
                    // throws into the catch.
                    System.Version version = assembly.GetName().Version;
                    // Both string-table fragments are stripped from the dotted version text, and
                    // each Replace removes every occurrence, not only a trailing one.
                    return version.ToString().Replace(Config.StringTable.Get(4984), "").Replace(Config.StringTable.Get(4988), "");
                }
                else if (attributeType == System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(16777619)))
                {
                    // Gives the simple assembly name, without version, culture or public key
                    // token.
                    return assembly.GetName().Name;
                }
            }
            catch
            {
                return "";
            }
            // Reached when attributeType matched none of the resolved types.
            return "";
        }
        /// <summary>
        /// Delivers message by the first route that works: a static method on a type marked with
        /// ClassAttributes.ClassOnlyAttribute, then a message box, then LogMessage. Every failure
        /// is swallowed, so callers never see an exception from here.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            try
            {
                try
                {
                    // The scan covers only the assembly that defines the resolved type. GetTypes
                    // can throw, for example with ReflectionTypeLoadException, and the empty catch
                    // then goes straight to the message box.
                    Type[] types = System.Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(33554548)).Assembly.GetTypes();
                    for (int i = 0; i<types.Length; i++)
                    {
                        foreach(object attribute in types[i].GetCustomAttributes(false))
                        {
                            // The attribute is matched by full name string, so any attribute class
                            // with exactly this namespace and name qualifies, whichever assembly
                            // defines it.
                            if(attribute.GetType().FullName == "ClassAttributes.ClassOnlyAttribute")
                            {
                                // The null target means the named method must be static; its name
                                // comes from the string table and message is its single argument.
                                // A successful call returns at once and skips the message box,
                                // while a throwing call falls to the inner catch.
                                types[i].InvokeMember(Config.StringTable.Get(4992), System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { message });
                                return;
                            }
                        }
                    }
                }
                catch
                {
                    
                }

                try
                {
                    // Reached when no marked type was found or the invocation failed.
                    // MessageBox.Show can throw where no interactive desktop is available.
                    System.Windows.Forms.MessageBox.Show(message);
                }
                catch
                {
                    // The last fallback places message between two string-table fragments before
                    // logging it.
                    LogMessage(Config.StringTable.Get(4996) + message + Config.StringTable.Get(5000));
                }
            }
            catch
            {
            }
        }
        internal static void LogMessage(string message)
        {
        }
        /// <summary>
        /// Returns the entry executable's path, computed once and kept in cachedAssemblyPath. An
        /// exception returns an empty string and leaves the cache null, so the next call tries
        /// again.
        /// </summary>
        private static string GetAssemblyPath()
        {
            try
            {
                if (cachedAssemblyPath == null)
                {
                    // GetEntryAssembly returns null when the process was not started from a
                    // managed executable, for example when managed code is hosted from native
                    // code.
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    if (entryAssembly == null)
                    {

                        StringBuilder buffer = new StringBuilder(260/*MAX_PATH*/);
                        // A null module handle makes GetModuleFileName report the current
                        // process's executable file. A path longer than the 260-character capacity
                        // is cut off by that API.
                        GetModuleFileName(IntPtr.Zero, buffer, buffer.Capacity);
                        cachedAssemblyPath = System.IO.Path.GetFullPath(buffer.ToString());
                    }
                    else
                    {
                        // EscapedCodeBase is a URI string, so it is parsed before its scheme is
                        // compared with the string-table value.
                        string codeBase = entryAssembly.EscapedCodeBase;
                        Uri uri = new Uri(codeBase);
                        if (uri.Scheme == Config.StringTable.Get(5004))
                        {
                            // A matching scheme goes through UriToLocalPath to get a file system
                            // path, while any other scheme keeps the full URI text as the stored
                            // path.
                            cachedAssemblyPath = UriToLocalPath(codeBase);
                        }
                        else
                        {
                            cachedAssemblyPath = uri.ToString();
                        }
                    }
                }
                return cachedAssemblyPath;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Uri treats text after '#' as a fragment that LocalPath leaves out, so appending Fragment
        /// restores that part of the file name.
        /// </summary>
        internal static string UriToLocalPath(string uri) { Uri parsed = new Uri(uri); return parsed.LocalPath + parsed.Fragment; }
        /// <summary>
        /// Builds a six-group key from ProcessorId, MachineId, SystemDiskId, OperatingSystemName,
        /// AllAdapterAddresses and ComputerName. The parameter list puts includeFirst fifth and
        /// includeSecond first, so callers must pair the flags with the groups by name, not by
        /// position.
        /// </summary>
        internal static string BuildKeyFromSlot1(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth, bool useCached)
        {
            lock (SyncRoot)
            {
                // The 29-character minimum covers the six four-character groups that
                // FormatCachedKey reads at offsets 0, 5, 10, 15, 20 and 25, the last ending at
                // index 28. A null or shorter cache, or useCached false, falls through to a full
                // rebuild.
                if (useCached && cachedKeySlot1 != null && (cachedKeySlot1.Length >= 29))
                {
                    return FormatCachedKey(cachedKeySlot1, includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth);
                }
                string key = "";
                // With includeFirst clear, the key starts from a fixed string-table value instead,
                // and that value seeds the hash of the next clear group.
                if (includeFirst)
                {
                    // The property string is hashed as UTF-16 bytes and only digest bytes 3 and 11
                    // are formatted into the group. The string-table separator follows each of the
                    // first five groups.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ProcessorId()));
                    key = bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                    key = Config.StringTable.Get(5008);
                if (includeSecond)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(MachineId()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    // A clear flag hashes the key built so far, separators included, so this group
                    // depends on every earlier group. Reordering the blocks or changing an earlier
                    // source changes all later clear groups.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(Config.StringTable.Get(1984));
                    key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeThird)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(SystemDiskId()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    // Each clear slot reads its own pair of digest bytes: 6/7, 15/7, 2/14, 1/9 and
                    // 6/8 for groups two to six. The pairs must stay identical across all builders
                    // and FormatCachedKey for their keys to agree.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[15].ToString(Config.StringTable.Get(1984));
                    key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeFourth)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(OperatingSystemName()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[2].ToString(Config.StringTable.Get(1984));
                    key += bytes[14].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeFifth)
                {
                    // AllAdapterAddresses is slot 1's fifth source. Slot 2 and slot 3 hash
                    // FirstAdapterAddress and ActiveAdapterAddress instead.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(AllAdapterAddresses()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[1].ToString(Config.StringTable.Get(1984));
                    key += bytes[9].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeSixth)
                {
                    // The sixth group gets no trailing separator, so the key ends with the
                    // formatted digest bytes.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ComputerName()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984));
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(Config.StringTable.Get(1984));
                    key += bytes[8].ToString(Config.StringTable.Get(1984));
                }
                // The freshly built key is returned without being stored in cachedKeySlot1.
                return key;
            }
        }
        internal static string GetProductCode() { return Config.StringTable.Get(4928); }
        /// <summary>
        /// BuildLicenseKey compares this value with another string-table entry to choose between
        /// slot 2 and slot 3.
        /// </summary>
        internal static string GetEdition() { return Config.StringTable.Get(5012); }
        /// <summary>
        /// Takes the slot-2 builder when the edition equals the string-table entry and the slot-3
        /// builder otherwise, always passing useCached as true so a long enough cached key is
        /// preferred.
        /// </summary>
        internal static string BuildLicenseKey(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth) { if (GetEdition() == Config.StringTable.Get(5016)) return BuildKeyFromSlot2(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true); return BuildKeyFromSlot3(includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth, true); }
        /// <summary>
        /// Builds the key the same way as BuildKeyFromSlot1, but with FirstAdapterAddress as the
        /// fifth source. With identical property values, the two keys differ from the fifth group
        /// onward only when includeFifth is set, because a clear sixth group hashes the fifth.
        /// </summary>
        internal static string BuildKeyFromSlot2(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth, bool useCached)
        {
            lock (SyncRoot)
            {
                // Reuses cachedKeySlot2 under the same 29-character rule as slot 1.
                if (useCached && cachedKeySlot2 != null && (cachedKeySlot2.Length >= 29))
                {
                    return FormatCachedKey(cachedKeySlot2, includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth);
                }
                string key = "";
                if (includeFirst)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ProcessorId()));
                    key = bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                    key = Config.StringTable.Get(5008);
                if (includeSecond)
                {

                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(MachineId()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(Config.StringTable.Get(1984));
                    key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeThird)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(SystemDiskId()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[15].ToString(Config.StringTable.Get(1984));
                    key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeFourth)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(OperatingSystemName()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[2].ToString(Config.StringTable.Get(1984));
                    key += bytes[14].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeFifth)
                {
                    // This hashes the single address from FirstAdapterAddress rather than the
                    // combined string used by slot 1.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(FirstAdapterAddress()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[1].ToString(Config.StringTable.Get(1984));
                    key += bytes[9].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeSixth)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ComputerName()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984));
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(Config.StringTable.Get(1984));
                    key += bytes[8].ToString(Config.StringTable.Get(1984));
                }
                return key;
            }
        }
        /// <summary>
        /// Rebuilds a key from a cached one. A set flag copies the matching four-character group
        /// from cachedKey, and a clear flag recomputes that group from the key assembled so far,
        /// the way the builders do. Groups are read five characters apart, which assumes one
        /// separator character between cached groups. It takes no lock, and the builders here call
        /// it while holding SyncRoot.
        /// </summary>
        internal static string FormatCachedKey(string cachedKey, bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth)
        {
            string key = "";
            // Substring throws if cachedKey is shorter than its range, but the builders pass only
            // keys of at least 29 characters.
            if (includeFirst) key = cachedKey.Substring(0, 4) + Config.StringTable.Get(492); else key = Config.StringTable.Get(5008);
            if (includeSecond)
                key += cachedKey.Substring(5, 4) + Config.StringTable.Get(492);
            else
            {
                // The recomputed group hashes the partly rebuilt key, so a clear flag matches a
                // fresh build only when the earlier copied groups equal freshly computed ones.
                byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                key += bytes[6].ToString(Config.StringTable.Get(1984));
                key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
            }
            if (includeThird)
                key += cachedKey.Substring(10, 4) + Config.StringTable.Get(492);
            else
            {
                byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                key += bytes[15].ToString(Config.StringTable.Get(1984));
                key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
            }
            if (includeFourth)
                key += cachedKey.Substring(15, 4) + Config.StringTable.Get(492);
            else
            {
                byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                key += bytes[2].ToString(Config.StringTable.Get(1984));
                key += bytes[14].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
            }
            if (includeFifth)
                key += cachedKey.Substring(20, 4) + Config.StringTable.Get(492);
            else
            {
                byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                key += bytes[1].ToString(Config.StringTable.Get(1984));
                key += bytes[9].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
            }
            // Group six spans indexes 25 to 28 and gets no separator, matching the builders' last
            // group.
            if (includeSixth)
                key += cachedKey.Substring(25, 4);
            else
            {
                // Uses bytes 6 and 8, the same pair the builders use for a clear sixth group.
                byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                key += bytes[6].ToString(Config.StringTable.Get(1984));
                key += bytes[8].ToString(Config.StringTable.Get(1984));
            }
            return key;
        }
        /// <summary>
        /// Builds the key the same way as the other builders, but with HomeDiskId as the third
        /// source and ActiveAdapterAddress as the fifth. BuildLicenseKey uses it for every edition
        /// except the one that selects slot 2.
        /// </summary>
        internal static string BuildKeyFromSlot3(bool includeSecond, bool includeThird, bool includeFourth, bool includeFifth, bool includeFirst, bool includeSixth, bool useCached)
        {
            lock (SyncRoot)
            {
                // Reuses cachedKeySlot3 under the same 29-character rule.
                if (useCached && cachedKeySlot3 != null && (cachedKeySlot3.Length >= 29))
                {
                    return FormatCachedKey(cachedKeySlot3, includeSecond, includeThird, includeFourth, includeFifth, includeFirst, includeSixth);
                }
                string key = "";
                if (includeFirst)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ProcessorId()));
                    key = bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                    key = Config.StringTable.Get(5008);
                if (includeSecond)
                {

                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(MachineId()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(Config.StringTable.Get(1984));
                    key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeThird)
                {
                    // HomeDiskId replaces SystemDiskId here, so with includeThird set this group
                    // and every later clear group can differ from slots 1 and 2.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(HomeDiskId()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[15].ToString(Config.StringTable.Get(1984));
                    key += bytes[7].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeFourth)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(OperatingSystemName()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[2].ToString(Config.StringTable.Get(1984));
                    key += bytes[14].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeFifth)
                {
                    // ActiveAdapterAddress is this slot's fifth source, so the fifth group changes
                    // whenever that method returns a different address.
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ActiveAdapterAddress()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[1].ToString(Config.StringTable.Get(1984));
                    key += bytes[9].ToString(Config.StringTable.Get(1984)) + Config.StringTable.Get(492);
                }
                if (includeSixth)
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(ComputerName()));
                    key += bytes[3].ToString(Config.StringTable.Get(1984));
                    key += bytes[11].ToString(Config.StringTable.Get(1984));
                }
                else
                {
                    byte[] bytes = Config.StringTable.ComputeMd5(Encoding.Unicode.GetBytes(key));
                    key += bytes[6].ToString(Config.StringTable.Get(1984));
                    key += bytes[8].ToString(Config.StringTable.Get(1984));
                }
                // The key is returned without updating cachedKeySlot3, so a cached value, when
                // present and long enough, keeps taking precedence on later calls.
                return key;
            }
        }
    }
}
