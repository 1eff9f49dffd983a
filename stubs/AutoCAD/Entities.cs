// Stand-in for AutoCAD's Autodesk.AutoCAD.DatabaseServices entities: lines, polylines (with bulges and
// widths), circles, arcs, texts, block references and dimensions, with real geometry for the members the
// plug-in calls (transforms, extents, closest points, lengths, measurements). Not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum AttachmentPoint
    {
        TopLeft = 1,
        BottomLeft = 7,
        BottomRight = 9,
        BaseLeft = 10
    }

    public abstract partial class Entity : DBObject
    {
        private string layer;

        public string Layer
        {
            get => layer ?? "0";
            set
            {
                if (!ObjectId.IsNull && !((LayerTable)Database.LayerTableId.Target).Has(value))
                {
                    throw new AcException(ErrorStatus.KeyNotFound);
                }
                layer = value;
            }
        }

        public ObjectId LayerId
        {
            get => Database == null ? ObjectId.Null : ((LayerTable)Database.LayerTableId.Target)[Layer];
            set => layer = ((LayerTableRecord)value.Target).Name;
        }

        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);

        public int ColorIndex
        {
            get => Color.ColorIndex;
            set => Color = Color.FromColorIndex(ColorMethod.ByAci, (short)value);
        }

        public string Linetype { get; set; } = "ByLayer";

        public double LinetypeScale { get; set; } = 1.0;

        public bool Visible { get; set; } = true;

        public abstract string DxfName { get; }

        public virtual Extents3d GeometricExtents => Extents3d.Of(Outline());

        // The extents, or null for an entity that has none (an empty text), whose GeometricExtents throws.
        public Extents3d? Bounds => HasExtents ? GeometricExtents : (Extents3d?)null;

        internal virtual bool HasExtents => true;

        public void SetDatabaseDefaults()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            if (db != null)
            {
                layer = ((LayerTableRecord)db.Clayer.Target).Name;
            }
        }

        // An entity appended to a block takes the drawing's current layer when none was set.
        internal void SetDefaultsFrom(Database db)
        {
            if (layer == null || !((LayerTable)db.LayerTableId.Target).Has(layer))
            {
                layer = ((LayerTableRecord)db.Clayer.Target).Name;
            }
        }

        public abstract void TransformBy(Matrix3d m);

        public Entity GetTransformedCopy(Matrix3d m)
        {
            var copy = (Entity)Clone();
            copy.TransformBy(m);
            return copy;
        }

        public void Highlight()
        {
        }

        public void Unhighlight()
        {
        }

        // The points that bound the entity (its vertices or a tessellation); extents and picks use them.
        internal abstract IEnumerable<Point3d> Outline();

        internal virtual double DistanceTo(Point3d p)
        {
            List<Point3d> pts = Outline().ToList();
            if (pts.Count == 1)
            {
                return pts[0].DistanceTo(p);
            }
            double best = double.MaxValue;
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                best = Math.Min(best, LineSegment3d.Closest(pts[i], pts[i + 1], p).DistanceTo(p));
            }
            return best;
        }

        internal abstract string Describe();

        internal static string F(double v) => Num.F(v);

        internal static string Deg(double radians) => Num.F(radians * 180 / Math.PI);

        // The angle of a direction in the XY plane once the direction is transformed by m.
        internal static double TransformAngle(double angle, Matrix3d m) => new Vector3d(Math.Cos(angle), Math.Sin(angle), 0).TransformBy(m).AngleOnPlane(new Plane());
    }

    public abstract partial class Curve : Entity
    {
        public abstract Point3d StartPoint { get; set; }

        public abstract Point3d EndPoint { get; set; }

        public virtual bool Closed { get; set; }

        public Point3d GetClosestPointTo(Point3d p, bool extend)
        {
            if (extend && this is Line line && line.Length > 0)
            {
                Vector3d d = line.EndPoint - line.StartPoint;
                return line.StartPoint + d * ((p - line.StartPoint).DotProduct(d) / d.DotProduct(d));
            }
            List<Point3d> pts = Outline().ToList();
            Point3d best = pts[0];
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                Point3d c = LineSegment3d.Closest(pts[i], pts[i + 1], p);
                if (c.DistanceTo(p) < best.DistanceTo(p))
                {
                    best = c;
                }
            }
            return best;
        }
    }

    public partial class Line : Curve
    {
        public Line()
        {
        }

        public Line(Point3d start, Point3d end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public override string DxfName => "LINE";

        public override Point3d StartPoint { get; set; }

        public override Point3d EndPoint { get; set; }

        public Vector3d Delta => EndPoint - StartPoint;

        public double Length => StartPoint.DistanceTo(EndPoint);

        public double Angle => Delta.AngleOnPlane(new Plane());

        public override void TransformBy(Matrix3d m)
        {
            StartPoint = StartPoint.TransformBy(m);
            EndPoint = EndPoint.TransformBy(m);
        }

        internal override IEnumerable<Point3d> Outline() => new[] { StartPoint, EndPoint };

        internal override string Describe() => StartPoint + "-" + EndPoint;
    }

    public partial class Polyline : Curve
    {
        private sealed class Vertex
        {
            internal Point2d Point;
            internal double Bulge;
            internal double StartWidth;
            internal double EndWidth;
        }

        private List<Vertex> vertices = new List<Vertex>();

        public override string DxfName => "LWPOLYLINE";

        public override object Clone()
        {
            var copy = (Polyline)base.Clone();
            copy.vertices = vertices.Select(v => new Vertex { Point = v.Point, Bulge = v.Bulge, StartWidth = v.StartWidth, EndWidth = v.EndWidth }).ToList();
            return copy;
        }

        public int NumberOfVertices => vertices.Count;

        public double Elevation { get; set; }

        public double ConstantWidth
        {
            get => vertices.Count == 0 ? 0 : vertices[0].StartWidth;
            set
            {
                foreach (Vertex v in vertices)
                {
                    v.StartWidth = v.EndWidth = value;
                }
            }
        }

        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            vertices.Insert(index, new Vertex { Point = point, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        public void RemoveVertexAt(int index) => vertices.RemoveAt(index);

        public Point2d GetPoint2dAt(int index) => vertices[index].Point;

        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].Point.X, vertices[index].Point.Y, Elevation);

        public void SetPointAt(int index, Point2d point) => vertices[index].Point = point;

        public double GetStartWidthAt(int index) => vertices[index].StartWidth;

        public double GetEndWidthAt(int index) => vertices[index].EndWidth;

        public void SetStartWidthAt(int index, double width) => vertices[index].StartWidth = width;

        public void SetEndWidthAt(int index, double width) => vertices[index].EndWidth = width;

        public override Point3d StartPoint
        {
            get => GetPoint3dAt(0);
            set => SetPointAt(0, new Point2d(value.X, value.Y));
        }

        public override Point3d EndPoint
        {
            get => Closed ? GetPoint3dAt(0) : GetPoint3dAt(vertices.Count - 1);
            set => SetPointAt(vertices.Count - 1, new Point2d(value.X, value.Y));
        }

        private int SegmentCount => Closed ? vertices.Count : vertices.Count - 1;

        public double Length
        {
            get
            {
                double sum = 0;
                for (int i = 0; i < SegmentCount; i++)
                {
                    double chord = GetPoint3dAt(i).DistanceTo(GetPoint3dAt((i + 1) % vertices.Count));
                    double b = vertices[i].Bulge;
                    if (b == 0)
                    {
                        sum += chord;
                    }
                    else
                    {
                        // Arc length from the chord and the bulge (tan of a quarter of the included angle).
                        double angle = 4 * Math.Atan(Math.Abs(b));
                        sum += chord / (2 * Math.Sin(angle / 2)) * angle;
                    }
                }
                return sum;
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            bool mirror = m.IsMirroring;
            foreach (Vertex v in vertices)
            {
                Point3d p = new Point3d(v.Point.X, v.Point.Y, Elevation).TransformBy(m);
                v.Point = new Point2d(p.X, p.Y);
                v.StartWidth *= m.ScaleFactor;
                v.EndWidth *= m.ScaleFactor;
                if (mirror)
                {
                    v.Bulge = -v.Bulge;
                }
            }
        }

        internal override IEnumerable<Point3d> Outline()
        {
            var pts = new List<Point3d>();
            for (int i = 0; i < vertices.Count; i++)
            {
                pts.Add(GetPoint3dAt(i));
                if (i < SegmentCount && vertices[i].Bulge != 0)
                {
                    Point3d a = GetPoint3dAt(i), b = GetPoint3dAt((i + 1) % vertices.Count);
                    double angle = 4 * Math.Atan(vertices[i].Bulge);
                    Vector3d chord = b - a;
                    double radius = chord.Length / (2 * Math.Sin(Math.Abs(angle) / 2));
                    double h = radius * Math.Cos(angle / 2) * Math.Sign(angle);
                    Vector3d n = new Vector3d(-chord.Y, chord.X, 0).GetNormal();
                    Point3d center = a + chord * 0.5 + n * h;
                    double start = Math.Atan2(a.Y - center.Y, a.X - center.X);
                    for (int k = 1; k < 16; k++)
                    {
                        double t = start + angle * k / 16;
                        pts.Add(new Point3d(center.X + Math.Abs(radius) * Math.Cos(t), center.Y + Math.Abs(radius) * Math.Sin(t), Elevation));
                    }
                }
            }
            if (Closed && vertices.Count > 0)
            {
                pts.Add(GetPoint3dAt(0));
            }
            return pts;
        }

        internal override string Describe()
        {
            var parts = new List<string>();
            for (int i = 0; i < vertices.Count; i++)
            {
                Vertex v = vertices[i];
                parts.Add(v.Point + (v.Bulge != 0 ? " b=" + F(v.Bulge) : "") + (v.StartWidth != 0 || v.EndWidth != 0 ? " w=" + F(v.StartWidth) + "/" + F(v.EndWidth) : ""));
            }
            return (Closed ? "closed " : "") + string.Join(" ", parts);
        }
    }

    public partial class Circle : Curve
    {
        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Radius = radius;
        }

        public override string DxfName => "CIRCLE";

        public Point3d Center { get; set; }

        public double Radius { get; set; }

        public override Point3d StartPoint
        {
            get => Center + new Vector3d(Radius, 0, 0);
            set { }
        }

        public override Point3d EndPoint
        {
            get => StartPoint;
            set { }
        }

        public override void TransformBy(Matrix3d m)
        {
            Radius *= m.ScaleFactor;
            Center = Center.TransformBy(m);
        }

        internal override IEnumerable<Point3d> Outline()
        {
            for (int k = 0; k <= 64; k++)
            {
                double t = 2 * Math.PI * k / 64;
                yield return new Point3d(Center.X + Radius * Math.Cos(t), Center.Y + Radius * Math.Sin(t), Center.Z);
            }
        }

        internal override double DistanceTo(Point3d p) => Math.Abs(Center.DistanceTo(p) - Radius);

        public override Extents3d GeometricExtents => new Extents3d(Center - new Vector3d(Radius, Radius, 0), Center + new Vector3d(Radius, Radius, 0));

        internal override string Describe() => "center=" + Center + " r=" + F(Radius);
    }

    public partial class Arc : Curve
    {
        public override string DxfName => "ARC";

        public Point3d Center { get; set; }

        public double Radius { get; set; }

        public double StartAngle { get; set; }

        public double EndAngle { get; set; }

        public double TotalAngle
        {
            get
            {
                double a = EndAngle - StartAngle;
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        public override Point3d StartPoint
        {
            get => Center + new Vector3d(Radius * Math.Cos(StartAngle), Radius * Math.Sin(StartAngle), 0);
            set { }
        }

        public override Point3d EndPoint
        {
            get => Center + new Vector3d(Radius * Math.Cos(EndAngle), Radius * Math.Sin(EndAngle), 0);
            set { }
        }

        public override void TransformBy(Matrix3d m)
        {
            Point3d s = StartPoint.TransformBy(m), e = EndPoint.TransformBy(m);
            Center = Center.TransformBy(m);
            Radius *= m.ScaleFactor;
            if (m.IsMirroring)
            {
                Point3d t = s;
                s = e;
                e = t;
            }
            StartAngle = (s - Center).AngleOnPlane(new Plane());
            EndAngle = (e - Center).AngleOnPlane(new Plane());
        }

        internal override IEnumerable<Point3d> Outline()
        {
            for (int k = 0; k <= 32; k++)
            {
                double t = StartAngle + TotalAngle * k / 32;
                yield return new Point3d(Center.X + Radius * Math.Cos(t), Center.Y + Radius * Math.Sin(t), Center.Z);
            }
        }

        internal override string Describe() => "center=" + Center + " r=" + F(Radius) + " start=" + Deg(StartAngle) + " end=" + Deg(EndAngle);
    }

    public partial class DBText : Entity
    {
        public override string DxfName => "TEXT";

        public string TextString { get; set; } = "";

        public Point3d Position { get; set; }

        public Point3d AlignmentPoint { get; set; }

        public double Height { get; set; } = 2.5;

        public double Rotation { get; set; }

        public double WidthFactor { get; set; } = 1.0;

        public double Oblique { get; set; }

        public ObjectId TextStyleId { get; set; }

        public string TextStyleName => TextStyleId.IsValid ? ((TextStyleTableRecord)TextStyleId.Target).Name : "Standard";

        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BaseLeft;

        // Width of a string in text heights: an approximation with no font metrics (wide CJK characters
        // count one height, others 0.7 of it).
        internal static double Heights(string text) => text.Sum(c => c > 0x2E80 ? 1.0 : 0.7);

        internal double TextWidth => Heights(TextString) * Height * WidthFactor;

        // As in AutoCAD, an empty text has no extents.
        internal override bool HasExtents => TextString.Length > 0;

        public override Extents3d GeometricExtents => HasExtents ? base.GeometricExtents : throw new AcException(ErrorStatus.NullExtents);

        public override void TransformBy(Matrix3d m)
        {
            Position = Position.TransformBy(m);
            AlignmentPoint = AlignmentPoint.TransformBy(m);
            Height *= m.ScaleFactor;
            Rotation = TransformAngle(Rotation, m);
        }

        internal override IEnumerable<Point3d> Outline()
        {
            Vector3d along = new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0) * TextWidth;
            Vector3d up = new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0) * Height;
            return new[] { Position, Position + along, Position + along + up, Position + up, Position };
        }

        internal override double DistanceTo(Point3d p)
        {
            // A pick inside the text's box hits it.
            Vector3d d = p - Position;
            double u = d.X * Math.Cos(Rotation) + d.Y * Math.Sin(Rotation);
            double v = -d.X * Math.Sin(Rotation) + d.Y * Math.Cos(Rotation);
            return u >= 0 && u <= TextWidth && v >= 0 && v <= Height ? 0 : base.DistanceTo(p);
        }

        internal override string Describe() => "\"" + TextString + "\" at " + Position + (Justify == AttachmentPoint.BaseLeft ? "" : " align=" + AlignmentPoint + " " + Justify)
            + " h=" + F(Height) + " rot=" + Deg(Rotation) + (WidthFactor != 1 ? " wf=" + F(WidthFactor) : "") + " style=" + TextStyleName;
    }

    public partial class MText : Entity
    {
        public override string DxfName => "MTEXT";

        public string Contents { get; set; } = "";

        public string Text => Contents.Replace("\\P", "\n");

        public Point3d Location { get; set; }

        public double TextHeight { get; set; } = 2.5;

        public double Rotation { get; set; }

        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;

        private string[] Lines => Text.Split('\n');

        public double ActualHeight => Lines.Length * TextHeight * 1.667 - TextHeight * 0.667;

        public double ActualWidth => Lines.Max(DBText.Heights) * TextHeight;

        public override void TransformBy(Matrix3d m)
        {
            Location = Location.TransformBy(m);
            TextHeight *= m.ScaleFactor;
            Rotation = TransformAngle(Rotation, m);
        }

        internal override IEnumerable<Point3d> Outline()
        {
            Vector3d along = new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0) * ActualWidth;
            Vector3d down = new Vector3d(Math.Sin(Rotation), -Math.Cos(Rotation), 0) * ActualHeight;
            return new[] { Location, Location + along, Location + along + down, Location + down, Location };
        }

        internal override string Describe() => "\"" + Contents + "\" at " + Location + " h=" + F(TextHeight) + " rot=" + Deg(Rotation) + " " + Attachment;
    }

    public partial class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public override string DxfName => "INSERT";

        public Point3d Position { get; set; }

        public ObjectId BlockTableRecord { get; set; }

        public string Name => ((BlockTableRecord)BlockTableRecord.Target).Name;

        public double Rotation { get; set; }

        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);

        public override void TransformBy(Matrix3d m)
        {
            Position = Position.TransformBy(m);
            Rotation = TransformAngle(Rotation, m);
            ScaleFactors = new Scale3d(ScaleFactors.X * m.ScaleFactor);
        }

        internal override IEnumerable<Point3d> Outline()
        {
            var pts = new List<Point3d>();
            Matrix3d m = Matrix3d.Displacement(Position.GetAsVector()) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin) * Matrix3d.Scaling(ScaleFactors.X, Point3d.Origin);
            foreach (Entity e in ((BlockTableRecord)BlockTableRecord.Target).Entities)
            {
                pts.AddRange(e.Outline().Select(p => p.TransformBy(m)));
            }
            return pts.Count == 0 ? new List<Point3d> { Position } : pts;
        }

        internal override string Describe() => Name + " at " + Position + " rot=" + Deg(Rotation) + " scale=" + F(ScaleFactors.X);
    }

    public abstract partial class Dimension : Entity
    {
        public override string DxfName => "DIMENSION";

        public ObjectId DimensionStyle { get; set; }

        public string DimensionText { get; set; } = "";

        public Point3d TextPosition { get; set; }

        public abstract double Measurement { get; }

        internal string Shown => DimensionText == "" || DimensionText == "<>" ? F(Measurement) : DimensionText.Replace("<>", F(Measurement));
    }

    // What the aligned and the rotated dimension share: the two extension-line points and a point on
    // the dimension line.
    public abstract partial class TwoPointDimension : Dimension
    {
        protected TwoPointDimension()
        {
        }

        protected TwoPointDimension(Point3d xLine1Point, Point3d xLine2Point, Point3d dimLinePoint, string dimensionText, ObjectId dimensionStyle)
        {
            XLine1Point = xLine1Point;
            XLine2Point = xLine2Point;
            DimLinePoint = dimLinePoint;
            DimensionText = dimensionText;
            DimensionStyle = dimensionStyle;
        }

        public Point3d XLine1Point { get; set; }

        public Point3d XLine2Point { get; set; }

        public Point3d DimLinePoint { get; set; }

        public override void TransformBy(Matrix3d m)
        {
            XLine1Point = XLine1Point.TransformBy(m);
            XLine2Point = XLine2Point.TransformBy(m);
            DimLinePoint = DimLinePoint.TransformBy(m);
            TextPosition = TextPosition.TransformBy(m);
        }

        internal override IEnumerable<Point3d> Outline() => new[] { XLine1Point, XLine2Point, DimLinePoint };

        internal string Points => XLine1Point + "-" + XLine2Point + " line=" + DimLinePoint + " text=" + Shown;
    }

    public partial class AlignedDimension : TwoPointDimension
    {
        public AlignedDimension()
        {
        }

        public AlignedDimension(Point3d xLine1Point, Point3d xLine2Point, Point3d dimLinePoint, string dimensionText, ObjectId dimensionStyle)
            : base(xLine1Point, xLine2Point, dimLinePoint, dimensionText, dimensionStyle)
        {
        }

        public override double Measurement => XLine1Point.DistanceTo(XLine2Point);

        internal override string Describe() => "aligned " + Points;
    }

    public partial class RotatedDimension : TwoPointDimension
    {
        public RotatedDimension()
        {
        }

        public RotatedDimension(double rotation, Point3d xLine1Point, Point3d xLine2Point, Point3d dimLinePoint, string dimensionText, ObjectId dimensionStyle)
            : base(xLine1Point, xLine2Point, dimLinePoint, dimensionText, dimensionStyle)
        {
            Rotation = rotation;
        }

        public double Rotation { get; set; }

        // The distance between the extension points measured along the dimension's direction.
        public override double Measurement => Math.Abs((XLine2Point - XLine1Point).DotProduct(new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0)));

        public override void TransformBy(Matrix3d m)
        {
            base.TransformBy(m);
            Rotation = TransformAngle(Rotation, m);
        }

        internal override string Describe() => "rotated " + Deg(Rotation) + " " + Points;
    }

    public partial class LineAngularDimension2 : Dimension
    {
        public Point3d XLine1Start { get; set; }

        public Point3d XLine1End { get; set; }

        public Point3d XLine2Start { get; set; }

        public Point3d XLine2End { get; set; }

        public Point3d ArcPoint { get; set; }

        // The angle between the two lines, in radians.
        public override double Measurement => (XLine1End - XLine1Start).GetAngleTo(XLine2End - XLine2Start);

        public override void TransformBy(Matrix3d m)
        {
            XLine1Start = XLine1Start.TransformBy(m);
            XLine1End = XLine1End.TransformBy(m);
            XLine2Start = XLine2Start.TransformBy(m);
            XLine2End = XLine2End.TransformBy(m);
            ArcPoint = ArcPoint.TransformBy(m);
        }

        internal override IEnumerable<Point3d> Outline() => new[] { XLine1Start, XLine1End, XLine2Start, XLine2End, ArcPoint };

        internal override string Describe() => "angular " + XLine1Start + "-" + XLine1End + " / " + XLine2Start + "-" + XLine2End + " arc=" + ArcPoint + " angle=" + Deg(Measurement);
    }
}
