/*
 * Point helpers for stepping, offsetting, measuring and proximity tests, plus a label formatter
 * whose texts come from the string table. Most methods are pure and return new points.
 * GetPointsAlongLine uses MoveTowards and a random factor, so its output differs from call to
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProviderAttribute(typeof(App.Licensing.TrialLicenseProvider))]
    public static class Point3dExtensions
    {
        /// <summary>
        /// Each step is the base step scaled by a random percentage between minPercent and
        /// maxPercent. For a distance of 25 and a step of 10 with draws of 95 and 105, the points
        /// are at 0, 9.5, 20 and 25. The end point is always appended, so start equal to end
        /// returns that point twice.
        /// </summary>
        public static List<Point3d> GetPointsAlongLine(this Point3d start, Point3d end, double step, int minPercent = 90, int maxPercent = 110)
        {
            List<Point3d> points = new List<Point3d>();
            points.Add(start);
            Point3d current = start;
            double remaining = start.DistanceTo(end);

            while (remaining > step)
            {
                double factor = ToolkitHelpers.RandomInt(minPercent, maxPercent) * 0.01;
                // Stops before a step that would reach or pass the end, so no intermediate point
                // overshoots it.
                if (factor * step >= remaining) break;
                Point3d next = current.MoveTowards(end, factor * step, true);
                remaining = next.DistanceTo(end);

                points.Add(next);
                current = next;
            }

            points.Add(end);
            return points;
        }

        public static Point3d GetNearestPoint(this List<Point3d> points, Point3d target)
        {
            Point3d nearest;
            nearest = default(Point3d);
            // The starting limit means points 10,000,000 units or more away are never chosen. An
            // empty list, or one with only such points, returns the origin.
            double minDist = 10000000.0;
            foreach (Point3d point in points)
            {
                if (point.DistanceTo(target) < minDist)
                {
                    minDist = point.DistanceTo(target);
                    nearest = point;
                }
            }
            return nearest;
        }

        public static Point3d Offset(this Point3d point, double dx, double dy, double dz = 0.0)
        {
            return new Point3d(point.X + dx, point.Y + dy, point.Z + dz);
        }

        public static Point3d OffsetPolar(this Point3d point, double angle, double dist)
        {
            // The angle is in degrees here, whereas OffsetInPlane takes radians; for example,
            // (0,0) with 90 and 5 gives about (0,5).
            angle = angle * Math.PI / 180.0;
            double x = point[0] + dist * Math.Cos(angle);
            double y = point[1] + dist * Math.Sin(angle);
            double z = point[2];
            return new Point3d(x, y, z);
        }

        public static double GetMinAngleBetween(this Point3d start, Point3d end)
        {
            Line forward = new Line(start, end);
            Line backward = new Line(end, start);
            // Forward and backward angles differ by π, so the minimum lies in [0, π); for example,
            // (0,0) to (-1,0) gives 0 instead of π.
            double angle = Math.Min(forward.Angle, backward.Angle);
            forward.Dispose();
            backward.Dispose();

            return angle;
        }

        public static Point3d MoveTowards(this Point3d from, Point3d to, double distance, bool normalized = true)
        {
            double length = from.DistanceTo(to);
            double dx = to.X - from.X;
            double dy = to.Y - from.Y;
            double dz = to.Z - from.Z;

            // When normalized, distance is in drawing units along the direction; otherwise it is a
            // fraction of the vector, so 0.5 gives the midpoint. When the two points are equal and
            // normalized is true, length is 0 and the coordinates become NaN.
            if (normalized) {
                return new Point3d(from.X + dx * distance / length, from.Y + dy * distance / length, from.Z + dz * distance / length);
            }
            else
            {
                return new Point3d(from.X + distance * dx, from.Y + distance * dy, from.Z + distance * dz);
            }
        }

        public static Point3d GetMidpoint(this Point3d first, Point3d second)
        {
            double x = second.X + first.X;
            double y = second.Y + first.Y;
            double z = second.Z + first.Z;
            return new Point3d(x * 0.5, y * 0.5, z * 0.5);
        }

        public static Point3d OffsetInPlane(this Point3d point, double angle, double dist)
        {
            return new Point3d(point.X + dist * Math.Cos(angle), point.Y + dist * Math.Sin(angle), point.Z);
        }

        public static string FormatLabel(string prefix, string middle, string suffix, LabelSeparator separator, double value)
        {
            
            string[] separators = new string[] { Config.StringTable.Get(4624), Config.StringTable.Get(728), Config.StringTable.Get(4628) };
            // Fills the seven placeholders of the table's format string, with the separator chosen
            // by the enum's index.
            return string.Format(Config.StringTable.Get(4632), new object[] { prefix, Config.StringTable.Get(4636), value, middle, separators[(int)separator], suffix, Config.StringTable.Get(4640) });
        }

        public static bool IsNearDimensionLine(this Point3d point, RotatedDimension dimension)
        {
            double dist = point.DistanceTo(dimension.DimLinePoint);
            double dist2 = Math.Min(point.DistanceTo(dimension.XLine1Point), point.DistanceTo(dimension.XLine2Point));
            // True only when the point is strictly closer to the dimension line point than to the
            // nearer extension line origin.
            if (dist < dist2) return true;
            else return false;
        }

        public static bool IsOnLine(this Point3d point, Line line, double tol = 1.0)
        {
            // The two endpoint distances add up to the length only for points on the segment. For
            // (0,0)-(10,0), the point (5,0.5) has an excess of about 0.05 and passes, while (5,3)
            // has an excess of about 1.66 and fails.
            double pointDist = point.DistanceTo(line.StartPoint) + point.DistanceTo(line.EndPoint);
            if (Math.Abs(pointDist - line.Length) < tol) return true;
            else return false;
        }
		
		public static bool IsNearAlignedDimension(this Point3d point, AlignedDimension dimension)
        {
            double dist = point.DistanceTo(dimension.DimLinePoint);
            double dist2 = Math.Min(point.DistanceTo(dimension.XLine1Point), point.DistanceTo(dimension.XLine2Point));
            if (dist < dist2) return true;
            else return false;
        }
        /// <summary>
        /// With extend false, the distance is measured to the curve itself rather than to its
        /// extension.
        /// </summary>
        public static double DistanceToCurve(this Point3d point, Curve curve, bool extend = false)
        {
            return curve.GetClosestPointTo(point, extend).DistanceTo(point);
        }

        static Point3dExtensions() => System.ComponentModel.LicenseManager.Validate(typeof(Point3dExtensions));
    }

    /// <summary>
    /// The three separators <see cref="Point3dExtensions.FormatLabel"/> writes between the middle text and the suffix, in the order of their texts.
    /// </summary>
    public enum LabelSeparator
    {
        /// <summary>
        /// The member's value is the index into FormatLabel's separators array.
        /// </summary>
        First,
        Second,
        Third
    }
}
