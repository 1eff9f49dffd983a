// Stand-in for more of AutoCAD's DatabaseServices: offsets, derivatives and intersections of curves,
// ellipses, registered applications and extended data, linetype loading and runtime classes. Not Autodesk's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect
    {
        ExtendBoth = 3
    }

    public partial struct ObjectId
    {
        public bool IsResident => IsValid;

        public bool IsEffectivelyErased => IsErased || (IsValid && !Target.OwnerId.IsNull && Target.OwnerId.IsErased);
    }

    public partial class RXClass
    {
        private static readonly Dictionary<Type, string> Names = new Dictionary<Type, string>
        {
            { typeof(LayerTableRecord), "LAYER" },
            { typeof(BlockTableRecord), "BLOCK_RECORD" },
            { typeof(TextStyleTableRecord), "STYLE" }
        };

        private RXClass(Type type)
        {
            DxfName = Names[type];
        }

        public static RXClass GetClass(Type type) => new RXClass(type);

        public string DxfName { get; }
    }

    public partial class RegAppTable : SymbolTable
    {
    }

    public partial class RegAppTableRecord : SymbolTableRecord
    {
    }

    public partial class Database
    {
        private ObjectId regAppTableId;

        public ObjectId RegAppTableId => regAppTableId.IsNull ? (regAppTableId = Add(new RegAppTable())) : regAppTableId;

        // Loads the named linetypes (a * wildcard matches several) from a .lin file found on the support path:
        // each "*NAME,description" line adds one.
        public void LoadLineTypeFile(string name, string fileName)
        {
            string path = HostApplicationServices.Current.FindFile(fileName, this, FindFileHint.Default);
            var table = (LinetypeTable)LinetypeTableId.Target;
            string[] lines = File.ReadAllLines(path);
            bool found = false;
            for (int i = 0; i < lines.Length; i++)
            {
                if (!lines[i].StartsWith("*"))
                {
                    continue;
                }
                int comma = lines[i].IndexOf(',');
                string ltName = comma > 0 ? lines[i].Substring(1, comma - 1) : lines[i].Substring(1);
                if (!EditorInput.SelectionFilter.Wild(name, ltName))
                {
                    continue;
                }
                found = true;
                if (table.Has(ltName))
                {
                    continue;
                }
                table.Add(new LinetypeTableRecord { Name = ltName });
            }
            if (!found)
            {
                throw new AcException(ErrorStatus.KeyNotFound);
            }
        }
    }

    public abstract partial class DBObject
    {
        // The extended data of one registered application: its 1001 entry and the values after it.
        public ResultBuffer GetXDataForApplication(string appName)
        {
            if (XData == null)
            {
                return null;
            }
            var result = new ResultBuffer();
            bool inApp = false;
            foreach (TypedValue v in XData.AsArray())
            {
                if (v.TypeCode == (int)DxfCode.ExtendedDataRegAppName)
                {
                    inApp = string.Equals(v.Value as string, appName, StringComparison.OrdinalIgnoreCase);
                }
                if (inApp)
                {
                    result.Add(v);
                }
            }
            return result.AsArray().Length == 0 ? null : result;
        }
    }

    public abstract partial class Entity
    {
        public ObjectId Id => ObjectId;

        // Intersections of the outlines, in the XY plane; lines are extended when the option asks.
        public void IntersectWith(Entity other, Intersect option, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            List<Point3d> a = Outline().ToList(), b = other.Outline().ToList();
            bool extendThis = this is Line && option == Intersect.ExtendBoth;
            bool extendOther = other is Line && option == Intersect.ExtendBoth;
            for (int i = 0; i + 1 < a.Count; i++)
            {
                for (int k = 0; k + 1 < b.Count; k++)
                {
                    Point3d? x = LineSegment3d.Intersect(a[i], a[i + 1], b[k], b[k + 1], true);
                    if (x.HasValue && (extendThis || OnSegment(a[i], a[i + 1], x.Value)) && (extendOther || OnSegment(b[k], b[k + 1], x.Value))
                        && !points.Cast<Point3d>().Any(p => p.DistanceTo(x.Value) < 1e-9))
                    {
                        points.Add(x.Value);
                    }
                }
            }
        }

        private static bool OnSegment(Point3d a, Point3d b, Point3d p) => LineSegment3d.Closest(a, b, p).DistanceTo(p) < 1e-9;
    }

    public abstract partial class Curve
    {
        public double Thickness { get; set; }

        // The tangent at the point of the curve nearest p, along the curve's direction.
        public virtual Vector3d GetFirstDerivative(Point3d p)
        {
            List<Point3d> pts = Outline().ToList();
            int best = 0;
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                if (LineSegment3d.Closest(pts[i], pts[i + 1], p).DistanceTo(p) < LineSegment3d.Closest(pts[best], pts[best + 1], p).DistanceTo(p))
                {
                    best = i;
                }
            }
            return pts[best + 1] - pts[best];
        }

        // Offset copies: positive distances go to the right of the curve's direction.
        public virtual DBObjectCollection GetOffsetCurves(double distance)
        {
            throw new AcException(ErrorStatus.NotApplicable);
        }

        internal static Vector3d RightOf(Vector3d direction) => direction.GetNormal().CrossProduct(Vector3d.ZAxis);
    }

    public partial class Line
    {
        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            Vector3d off = RightOf(Delta) * distance;
            var copy = (Line)Clone();
            copy.StartPoint = StartPoint + off;
            copy.EndPoint = EndPoint + off;
            var result = new DBObjectCollection();
            result.Add(copy);
            return result;
        }
    }

    public partial class Circle
    {
        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            var copy = (Circle)Clone();
            copy.Radius = Radius + distance;
            var result = new DBObjectCollection();
            result.Add(copy);
            return result;
        }

        public override Vector3d GetFirstDerivative(Point3d p)
        {
            Vector3d r = p - Center;
            return new Vector3d(-r.Y, r.X, 0).GetNormal() * Radius;
        }
    }

    public partial class Polyline
    {
        // Each straight segment moves sideways; neighbouring segments are joined where their lines meet.
        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            var copy = (Polyline)Clone();
            int n = NumberOfVertices;
            int segments = Closed ? n : n - 1;
            var starts = new Point3d[segments];
            var ends = new Point3d[segments];
            for (int i = 0; i < segments; i++)
            {
                Point3d a = GetPoint3dAt(i), b = GetPoint3dAt((i + 1) % n);
                Vector3d off = RightOf(b - a) * distance;
                starts[i] = a + off;
                ends[i] = b + off;
            }
            for (int v = 0; v < n; v++)
            {
                int before = v - 1 < 0 ? (Closed ? segments - 1 : -1) : v - 1;
                int after = v < segments ? v : -1;
                Point3d p;
                if (before >= 0 && after >= 0)
                {
                    p = LineSegment3d.Intersect(starts[before], ends[before], starts[after], ends[after], true) ?? starts[after];
                }
                else
                {
                    p = after >= 0 ? starts[after] : ends[before];
                }
                copy.SetPointAt(v, new Point2d(p.X, p.Y));
            }
            var result = new DBObjectCollection();
            result.Add(copy);
            return result;
        }
    }

    public partial class Ellipse : Curve
    {
        public Ellipse(Point3d center, Vector3d unitNormal, Vector3d majorAxis, double radiusRatio, double startAngle, double endAngle)
        {
            Center = center;
            MajorAxis = majorAxis;
            RadiusRatio = radiusRatio;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public override string DxfName => "ELLIPSE";

        public Point3d Center { get; set; }

        public Vector3d MajorAxis { get; set; }

        public double RadiusRatio { get; set; }

        public double StartAngle { get; set; }

        public double EndAngle { get; set; }

        public Vector3d MinorAxis => new Vector3d(-MajorAxis.Y, MajorAxis.X, 0) * RadiusRatio;

        private Point3d At(double t) => Center + MajorAxis * Math.Cos(t) + MinorAxis * Math.Sin(t);

        private double Sweep
        {
            get
            {
                double s = EndAngle - StartAngle;
                return s <= 0 ? s + 2 * Math.PI : s;
            }
        }

        public override Point3d StartPoint
        {
            get => At(StartAngle);
            set { }
        }

        public override Point3d EndPoint
        {
            get => At(EndAngle);
            set { }
        }

        public override void TransformBy(Matrix3d m)
        {
            Center = Center.TransformBy(m);
            MajorAxis = MajorAxis.TransformBy(m);
        }

        internal override IEnumerable<Point3d> Outline()
        {
            for (int k = 0; k <= 64; k++)
            {
                yield return At(StartAngle + Sweep * k / 64);
            }
        }

        internal override string Describe() => "center=" + Center + " major=" + MajorAxis + " ratio=" + F(RadiusRatio);
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public partial class LineSegment3d
    {
        public bool IsPerpendicularTo(LineSegment3d other, Tolerance tolerance) => Math.Abs(Direction.DotProduct(other.Direction)) <= tolerance.EqualVector;
    }
}
