// Stand-in for AutoCAD's Autodesk.AutoCAD.Runtime and Colors namespaces: the attributes and types the
// plug-in and the host use to register commands and the extension application, AutoCAD's exception,
// and the colour type. Not Autodesk's code.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        NoPerspective = 8,
        NoMultiple = 16,
        NoTileMode = 32,
        NoPaperSpace = 64,
        Session = 0x200000
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal)
        {
        }

        public CommandMethodAttribute(string globalName, CommandFlags flags)
        {
            GlobalName = globalName;
            Flags = flags;
        }

        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(globalName, flags)
        {
            GroupName = groupName;
        }

        public string GlobalName { get; }

        public string GroupName { get; }

        public CommandFlags Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();

        void Terminate();
    }

    public enum ErrorStatus
    {
        OK = 0,
        NotImplementedYet = 3,
        InvalidInput = 5,
        KeyNotFound = 20,
        DuplicateKey = 40,
        WasErased = 64,
        NotOpenForWrite = 77,
        FileNotFound = 84,
        BadDwgHeader = 106,
        NotApplicable = 163,
        CannotBeErasedByCaller = 251,
        NullObjectId = 74
    }

    public partial class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base(status.ToString())
        {
            ErrorStatus = status;
        }

        public ErrorStatus ErrorStatus { get; }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByBlock = 0xC0,
        ByLayer = 0xC1,
        ByColor = 0xC2,
        ByAci = 0xC3,
        None = 0xC8
    }

    // An entity colour: by layer, by block, an ACI index, or true colour.
    public sealed partial class Color
    {
        private Color(ColorMethod method, short index, System.Drawing.Color rgb)
        {
            ColorMethod = method;
            ColorIndex = index;
            Rgb = rgb;
        }

        public ColorMethod ColorMethod { get; }

        public short ColorIndex { get; }

        internal System.Drawing.Color Rgb { get; }

        public byte Red => Rgb.R;

        public byte Green => Rgb.G;

        public byte Blue => Rgb.B;

        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;

        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;

        public bool IsByAci => ColorMethod == ColorMethod.ByAci;

        public System.Drawing.Color ColorValue => Rgb;

        public static Color FromColorIndex(ColorMethod method, short index)
        {
            if (index == 256 || method == ColorMethod.ByLayer)
            {
                return new Color(ColorMethod.ByLayer, 256, System.Drawing.Color.Empty);
            }
            if (index == 0 || method == ColorMethod.ByBlock)
            {
                return new Color(ColorMethod.ByBlock, 0, System.Drawing.Color.Empty);
            }
            return new Color(ColorMethod.ByAci, index, System.Drawing.Color.Empty);
        }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            return new Color(ColorMethod.ByColor, -1, System.Drawing.Color.FromArgb(red, green, blue));
        }

        public static Color FromColor(System.Drawing.Color color)
        {
            return FromRgb(color.R, color.G, color.B);
        }

        public override string ToString()
        {
            switch (ColorMethod)
            {
                case ColorMethod.ByLayer:
                    return "BYLAYER";
                case ColorMethod.ByBlock:
                    return "BYBLOCK";
                case ColorMethod.ByColor:
                    return Red + "," + Green + "," + Blue;
                default:
                    return ColorIndex.ToString();
            }
        }
    }
}
