using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;

namespace App.Drawing
{
    public enum LicenseStatus
    {
        None,
        Reject,
        Notverified,
        Unreject
    }

    // One layer of the layer-table file: name, linetype, colour, lineweight, on, description.
    public class LayerInfo
    {
        public int Id;
        public string Name;
        public string LinetypeName;
        public short ColorIndex;
        public LineWeight LineWeight;
        public bool IsOn;
        public string Description;
    }

    // One text style of the style file: font, style name, big font, height.
    public class TextStyleInfo
    {
        public string FontName;
        public string StyleName;
        public string BigFontName;
        public double Height;
    }

    // A settings file of [section] key=value lines, read and written as GetPrivateProfileString does.
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        private List<string> Lines()
        {
            return File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8).ToList() : new List<string>();
        }

        // The index of the key's line in the section, or -1; end is where the section's lines end.
        private static int Find(List<string> lines, string section, string key, out int end)
        {
            end = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (inSection)
                    {
                        return -1;
                    }
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        end = i + 1;
                    }
                    continue;
                }
                if (inSection)
                {
                    if (line.Length > 0)
                    {
                        end = i + 1;
                    }
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            List<string> lines = Lines();
            int i = Find(lines, section, key, out int end);
            return i < 0 ? defaultValue : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        public int ReadInt(string section, string key, int defaultValue)
        {
            return int.TryParse(ReadString(section, key, ""), out int value) ? value : defaultValue;
        }

        public void WriteString(string section, string key, string value)
        {
            List<string> lines = Lines();
            int i = Find(lines, section, key, out int end);
            if (i >= 0)
            {
                lines[i] = key + "=" + value;
            }
            else if (end >= 0)
            {
                lines.Insert(end, key + "=" + value);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteString(section, key, value.ToString());
        }
    }

    // Little-endian packing of the dongle's request and reply buffers.
    public static class ByteSerializer
    {
        public const int NoLimit = -1;

        public static void WriteUInt(byte[] buffer, int offset, uint value, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[offset + i] = (byte)(value >> (8 * i));
            }
        }

        public static void WriteUShort(byte[] buffer, int offset, ushort value, int count)
        {
            WriteUInt(buffer, offset, value, count);
        }

        // The string's ANSI bytes and a closing NUL, cut to max bytes unless max is NoLimit.
        public static void WriteString(byte[] buffer, int offset, string text, int max)
        {
            byte[] bytes = Encoding.Default.GetBytes(text ?? "");
            int length = max == NoLimit ? bytes.Length : Math.Min(bytes.Length, max);
            Array.Copy(bytes, 0, buffer, offset, length);
            buffer[offset + length] = 0;
        }

        public static void ReadUShort(ref ushort value, byte[] buffer, int offset)
        {
            value = (ushort)(buffer[offset] | buffer[offset + 1] << 8);
        }

        public static void ReadInt(ref int value, byte[] buffer, int offset)
        {
            value = buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24;
        }
    }
}
