using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Config
{
    public static class StringTable
    {
        private static readonly Dictionary<int, string> Strings = ReadTable("Config.StringTable.txt");

        private static readonly Dictionary<int, string> Flags = ReadTable("Config.FlagTable.txt");

        public static string Get(int index)
        {
            return Strings[index];
        }

        public static bool GetFlag(int index)
        {
            return bool.Parse(Flags[index]);
        }

        public static byte[] ComputeMd5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        public static SymmetricAlgorithm CreateCipher()
        {
            return new RijndaelManaged();
        }

        public static byte[] ComputeSha256(byte[] data)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(data);
            }
        }

        public static string GetAssemblyLocation(Assembly assembly)
        {
            return assembly.Location;
        }

        private static Dictionary<int, string> ReadTable(string resourceName)
        {
            Dictionary<int, string> table = new Dictionary<int, string>();
            using (Stream stream = typeof(StringTable).Assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int separator = line.IndexOf('=');
                    table[int.Parse(line.Substring(0, separator))] = Unescape(line.Substring(separator + 1));
                }
            }
            return table;
        }

        private static string Unescape(string value)
        {
            StringBuilder builder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\')
                {
                    i++;
                    switch (value[i])
                    {
                        case 'n':
                            c = '\n';
                            break;
                        case 't':
                            c = '\t';
                            break;
                        case 'r':
                            c = '\r';
                            break;
                        default:
                            c = value[i];
                            break;
                    }
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
