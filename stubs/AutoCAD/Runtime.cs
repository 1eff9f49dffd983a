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
        UsePickSet = 2,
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

        public string GlobalName { get; }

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
        InvalidInput = 5,
        KeyNotFound = 20,
        DuplicateKey = 40,
        WasErased = 64,
        FileNotFound = 84,
        NotApplicable = 163,
        CannotBeErasedByCaller = 251,
        NullObjectId = 74,
        WasOpenForWrite = 80,
        OnLockedLayer = 62,
        InvalidLayer = 137,
        NullExtents = 99
    }

    public partial class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base(status.ToString())
        {
        }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByBlock = 0xC0,
        ByLayer = 0xC1,
        ByColor = 0xC2,
        ByAci = 0xC3
    }

    // An entity colour: by layer, by block or an ACI index.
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

        public override string ToString()
        {
            switch (ColorMethod)
            {
                case ColorMethod.ByLayer:
                    return "BYLAYER";
                case ColorMethod.ByBlock:
                    return "BYBLOCK";
                default:
                    return ColorIndex.ToString();
            }
        }
    }
}
