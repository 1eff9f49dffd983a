using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace App.Drawing
{
    /// <summary>
    /// A list of typed values (a selection filter or an xdata chain) that converts to and from a result buffer.
    /// </summary>
    public class SelectionFilterList : List<TypedValue>
    {
        public SelectionFilterList(IEnumerable<TypedValue> values) : base(values)
        {
        }

        public void AddFilter(DxfCode code, object value)
        {
            Add(new TypedValue((int)code, value));
        }

        /// <summary>
        /// Filters on the object type: its DXF name under group code 0.
        /// </summary>
        public void AddTypeFilter(Type type)
        {
            AddFilter(DxfCode.Start, RXClass.GetClass(type).DxfName);
        }

        public static implicit operator ResultBuffer(SelectionFilterList list)
        {
            return new ResultBuffer(list.ToArray());
        }

        public static implicit operator SelectionFilterList(ResultBuffer buffer)
        {
            return buffer == null ? null : new SelectionFilterList(buffer.AsArray());
        }
    }
}
