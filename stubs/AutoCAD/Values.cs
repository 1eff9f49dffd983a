// Stand-in for AutoCAD's typed values, result buffers, DXF codes and HostApplicationServices, and the
// namespaces the plug-in imports. Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DxfCode
    {
        Operator = -4,
        Start = 0,
        Text = 1,
        BlockName = 2,
        LayerName = 8,
        TxtSize = 40,
        Color = 62,
        ExtendedDataRegAppName = 1001
    }

    public enum LispDataType
    {
        Double = 5001,
        Point2d = 5002,
        Int16 = 5003,
        Text = 5005,
        ObjectId = 5006,
        SelectionSet = 5007,
        Point3d = 5009,
        Int32 = 5010
    }

    public partial struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }

        public object Value { get; }

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public partial class ResultBuffer : IEnumerable, IDisposable
    {
        private readonly List<TypedValue> values = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            this.values.AddRange(values);
        }

        // There is no unmanaged AutoCAD heap here: the buffer has no native form.
        public IntPtr UnmanagedObject => IntPtr.Zero;

        public static ResultBuffer Create(IntPtr buffer, bool autoDelete) => new ResultBuffer();

        public void Add(TypedValue value) => values.Add(value);

        public TypedValue[] AsArray() => values.ToArray();

        public IEnumerator GetEnumerator() => values.GetEnumerator();

        public void Dispose()
        {
        }
    }

    public partial class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        public static Database WorkingDatabase { get; set; }

        // The support path: the host's folder, then the folders of the loaded plug-ins, then the current folder.
        internal static readonly List<string> SupportPath = new List<string> { AppDomain.CurrentDomain.BaseDirectory };

        public string FindFile(string fileName, Database database, FindFileHint hint)
        {
            if (File.Exists(fileName))
            {
                return Path.GetFullPath(fileName);
            }
            foreach (string dir in SupportPath.Concat(new[] { Directory.GetCurrentDirectory() }))
            {
                string p = Path.Combine(dir, Path.GetFileName(fileName));
                if (File.Exists(p))
                {
                    return p;
                }
            }
            throw new Runtime.Exception(ErrorStatus.FileNotFound);
        }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.Windows
{
    internal static class NamespaceMarker
    {
    }
}
