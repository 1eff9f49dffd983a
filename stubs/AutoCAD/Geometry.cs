// Stand-in for AutoCAD's Autodesk.AutoCAD.Geometry namespace: the points, vectors, matrices and
// curves the plug-in calls, with real 2D/3D arithmetic. Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Tolerance
    {
        public Tolerance(double equalVector, double equalPoint)
        {
            EqualVector = equalVector;
        }

        public double EqualVector { get; }
    }

    public partial struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public double GetDistanceTo(Point2d p) => (p - this).Length;

        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);

        public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;

        public static bool operator !=(Point2d a, Point2d b) => !(a == b);

        public override bool Equals(object o) => o is Point2d p && p == this;

        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();

        public override string ToString() => "(" + Num.F(X) + "," + Num.F(Y) + ")";
    }

    public partial struct Vector2d
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public double Length => Math.Sqrt(X * X + Y * Y);

        public override string ToString() => "(" + Num.F(X) + "," + Num.F(Y) + ")";
    }

    public partial struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;

        public double DistanceTo(Point3d p) => (p - this).Length;

        public Vector3d GetVectorTo(Point3d p) => p - this;

        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);

        public Point3d TransformBy(Matrix3d m) => m.Apply(this);

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

        public static bool operator !=(Point3d a, Point3d b) => !(a == b);

        public override bool Equals(object o) => o is Point3d p && p == this;

        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();

        public override string ToString() => "(" + Num.F(X) + "," + Num.F(Y) + "," + Num.F(Z) + ")";
    }

    public partial struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);

        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public Vector3d GetNormal() => Length == 0 ? this : this / Length;

        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;

        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        public double GetAngleTo(Vector3d v) => Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(v) / (Length * v.Length))));

        public double AngleOnPlane(Plane plane)
        {
            double a = Math.Atan2(Y, X);
            return a < 0 ? a + 2 * Math.PI : a;
        }

        public Vector3d TransformBy(Matrix3d m) => m.Apply(this);

        public static Vector3d operator *(Vector3d v, double s) => new Vector3d(v.X * s, v.Y * s, v.Z * s);

        public static Vector3d operator /(Vector3d v, double s) => new Vector3d(v.X / s, v.Y / s, v.Z / s);

        public static Vector3d operator -(Vector3d a) => a * -1;

        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);

        public override bool Equals(object o) => o is Vector3d v && v == this;

        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();

        public override string ToString() => "(" + Num.F(X) + "," + Num.F(Y) + "," + Num.F(Z) + ")";
    }

    public partial struct Scale3d
    {
        public Scale3d(double factor)
        {
            X = factor;
        }

        public double X { get; }
    }

    // A 4x4 affine matrix, row-major; points are column vectors.
    public partial struct Matrix3d
    {
        private readonly double[] m;

        private Matrix3d(double[] values)
        {
            m = values;
        }

        private double[] M => m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        public static Matrix3d Identity => new Matrix3d(null);

        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });

        public static Matrix3d Scaling(double s, Point3d center) => new Matrix3d(new double[] { s, 0, 0, center.X * (1 - s), 0, s, 0, center.Y * (1 - s), 0, 0, s, center.Z * (1 - s), 0, 0, 0, 1 });

        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new Matrix3d(new double[]
            {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1
            });
            Vector3d o = center.GetAsVector();
            return Displacement(o) * r * Displacement(-o);
        }

        public static Matrix3d Mirroring(Line3d line)
        {
            // Reflection in the plane through the line, perpendicular to the XY plane.
            Vector3d d = line.Direction;
            return Mirroring(new Plane(line.PointOnLine, d.CrossProduct(Vector3d.ZAxis).GetNormal()));
        }

        public static Matrix3d Mirroring(Plane plane)
        {
            Vector3d n = plane.Normal.GetNormal();
            var r = new Matrix3d(new double[]
            {
                1 - 2 * n.X * n.X, -2 * n.X * n.Y, -2 * n.X * n.Z, 0,
                -2 * n.X * n.Y, 1 - 2 * n.Y * n.Y, -2 * n.Y * n.Z, 0,
                -2 * n.X * n.Z, -2 * n.Y * n.Z, 1 - 2 * n.Z * n.Z, 0,
                0, 0, 0, 1
            });
            Vector3d o = plane.PointOnPlane.GetAsVector();
            return Displacement(o) * r * Displacement(-o);
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[i * 4 + j] += a.M[i * 4 + k] * b.M[k * 4 + j];
                    }
                }
            }
            return new Matrix3d(r);
        }

        // Inverse of an affine matrix: invert the 3x3 part, then the translation.
        public Matrix3d Inverse()
        {
            double[] a = M;
            double det = a[0] * (a[5] * a[10] - a[6] * a[9]) - a[1] * (a[4] * a[10] - a[6] * a[8]) + a[2] * (a[4] * a[9] - a[5] * a[8]);
            double[] inv = new double[16];
            inv[0] = (a[5] * a[10] - a[6] * a[9]) / det;
            inv[1] = (a[2] * a[9] - a[1] * a[10]) / det;
            inv[2] = (a[1] * a[6] - a[2] * a[5]) / det;
            inv[4] = (a[6] * a[8] - a[4] * a[10]) / det;
            inv[5] = (a[0] * a[10] - a[2] * a[8]) / det;
            inv[6] = (a[2] * a[4] - a[0] * a[6]) / det;
            inv[8] = (a[4] * a[9] - a[5] * a[8]) / det;
            inv[9] = (a[1] * a[8] - a[0] * a[9]) / det;
            inv[10] = (a[0] * a[5] - a[1] * a[4]) / det;
            for (int i = 0; i < 3; i++)
            {
                inv[i * 4 + 3] = -(inv[i * 4] * a[3] + inv[i * 4 + 1] * a[7] + inv[i * 4 + 2] * a[11]);
            }
            inv[15] = 1;
            return new Matrix3d(inv);
        }

        // Uniform scale factor of the matrix (length of the transformed X axis).
        internal double ScaleFactor => Apply(Vector3d.XAxis).Length;

        internal bool IsMirroring
        {
            get
            {
                double[] a = M;
                return a[0] * (a[5] * a[10] - a[6] * a[9]) - a[1] * (a[4] * a[10] - a[6] * a[8]) + a[2] * (a[4] * a[9] - a[5] * a[8]) < 0;
            }
        }

        internal Point3d Apply(Point3d p)
        {
            double[] a = M;
            return new Point3d(a[0] * p.X + a[1] * p.Y + a[2] * p.Z + a[3], a[4] * p.X + a[5] * p.Y + a[6] * p.Z + a[7], a[8] * p.X + a[9] * p.Y + a[10] * p.Z + a[11]);
        }

        internal Vector3d Apply(Vector3d v)
        {
            double[] a = M;
            return new Vector3d(a[0] * v.X + a[1] * v.Y + a[2] * v.Z, a[4] * v.X + a[5] * v.Y + a[6] * v.Z, a[8] * v.X + a[9] * v.Y + a[10] * v.Z);
        }
    }

    public partial class Plane
    {
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis)
        {
        }

        public Plane(Point3d origin, Vector3d normal)
        {
            PointOnPlane = origin;
            Normal = normal;
        }

        public Point3d PointOnPlane { get; }

        public Vector3d Normal { get; }
    }

    public partial struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point3d MinPoint { get; private set; }

        public Point3d MaxPoint { get; private set; }

        public void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        internal static Extents3d Of(IEnumerable<Point3d> points)
        {
            Extents3d e = default(Extents3d);
            bool first = true;
            foreach (Point3d p in points)
            {
                if (first)
                {
                    e = new Extents3d(p, p);
                    first = false;
                }
                else
                {
                    e.AddPoint(p);
                }
            }
            return e;
        }
    }

    public partial class Line3d
    {
        public Line3d(Point3d p1, Point3d p2)
        {
            PointOnLine = p1;
            Direction = p2 - p1;
        }

        public Point3d PointOnLine { get; }

        public Vector3d Direction { get; }
    }

    public partial class LineSegment3d
    {
        public LineSegment3d(Point3d start, Point3d end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public Point3d StartPoint { get; }

        public Point3d EndPoint { get; }

        public Vector3d Direction => (EndPoint - StartPoint).GetNormal();

        internal static Point3d Closest(Point3d a, Point3d b, Point3d p)
        {
            Vector3d d = b - a;
            double len2 = d.DotProduct(d);
            if (len2 == 0)
            {
                return a;
            }
            double t = Math.Max(0, Math.Min(1, (p - a).DotProduct(d) / len2));
            return a + d * t;
        }

        // Intersection of segments (or of their infinite lines when extend is true) in the XY plane.
        internal static Point3d? Intersect(Point3d a, Point3d b, Point3d c, Point3d d, bool extend)
        {
            double den = (b.X - a.X) * (d.Y - c.Y) - (b.Y - a.Y) * (d.X - c.X);
            if (Math.Abs(den) < 1e-12)
            {
                return null;
            }
            double t = ((c.X - a.X) * (d.Y - c.Y) - (c.Y - a.Y) * (d.X - c.X)) / den;
            double u = ((c.X - a.X) * (b.Y - a.Y) - (c.Y - a.Y) * (b.X - a.X)) / den;
            if (!extend && (t < -1e-9 || t > 1 + 1e-9 || u < -1e-9 || u > 1 + 1e-9))
            {
                return null;
            }
            return a + (b - a) * t;
        }
    }

    public partial class Point3dCollection : IEnumerable<Point3d>
    {
        private readonly List<Point3d> items = new List<Point3d>();

        public int Count => items.Count;

        public Point3d this[int i]
        {
            get => items[i];
            set => items[i] = value;
        }

        public int Add(Point3d p)
        {
            items.Add(p);
            return items.Count - 1;
        }

        public IEnumerator<Point3d> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public partial class Point2dCollection : IEnumerable<Point2d>
    {
        private readonly List<Point2d> items = new List<Point2d>();

        public int Count => items.Count;

        public Point2d this[int i] => items[i];

        public int Add(Point2d p)
        {
            items.Add(p);
            return items.Count - 1;
        }

        public IEnumerator<Point2d> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    internal static class Num
    {
        // Numbers in the transcript: rounded to 4 decimals, invariant culture, no "-0".
        internal static string F(double v)
        {
            double r = Math.Round(v, 4);
            if (r == 0)
            {
                r = 0;
            }
            return r.ToString("0.####", CultureInfo.InvariantCulture);
        }
    }
}
