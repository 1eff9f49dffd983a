/*
 * Extension methods on AutoCAD lines, polylines and points that compare, merge and measure drawing
 * geometry, mostly with fixed distance tolerances in drawing units. MergeWith relies on
 * IsNearlyParallel and GetParallelOffset, and RemoveDuplicateLines relies on IsMatchingLine, so
 * changing a tolerance in the lower method also changes the higher one. Lines created inside these
 * methods are temporary and are never added to a database. RemoveNearestVertex is the only method
 * that modifies an entity it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public static class GeometryExtensions
    {
        /// <summary>
        /// Returns the plain mean of the vertex positions, not the area centroid, so closely spaced
        /// vertices pull the result toward themselves.
        /// </summary>
        public static Point3d GetCentroid(this Polyline pl)
        {
            int pts = pl.NumberOfVertices;
            double avgX = 0.0;
            double avgY = 0.0;
            double avgZ = 0.0;
            Point3d pt_;

            for (int i = 0; i < pts; i++)
            {
                pt_ = pl.GetPoint3dAt(i);
                avgX += pt_.X;
                avgY += pt_.Y;
                avgZ += pt_.Z;
            }

            // With zero vertices every coordinate is 0/0, so the result is NaN.
            return new Point3d(avgX / pts, avgY / pts, avgZ / pts);
        }

        /// <summary>
        /// Keeps the first line of each matching group and drops later ones, comparing each
        /// incoming line against every line already kept, which is quadratic in the list size.
        /// </summary>
        public static List<Line> RemoveDuplicateLines(this List<Line> full_path)
        {
            //순서를 완전히 무시하고 중복된 부분을 없애는데 이용
            List<Line> optimalPath = new List<Line>();
            foreach(Line line in full_path)
            {
                if (optimalPath.Count == 0) optimalPath.Add(line);
                else
                {
                    bool inList = false;

                    foreach(Line line_checkTemp in optimalPath)
                    {
                        if(line_checkTemp.IsMatchingLine(line)) inList = true;
                    }

                    if(!inList) optimalPath.Add(line);
                }
            }

            return optimalPath;
        }

        /// <summary>
        /// Two lines match when both endpoints lie within 5 units of the other line's endpoints, in
        /// either direction, so a reversed copy of a line counts as a duplicate.
        /// </summary>
        public static bool IsMatchingLine(this Line line_1, Line line_2)
        {
            Point3d pt_1_1, pt_1_2, pt_2_1, pt_2_2;
            pt_1_1 = line_1.StartPoint;
            pt_1_2 = line_1.EndPoint;
            pt_2_1 = line_2.StartPoint;
            pt_2_2 = line_2.EndPoint;

            if((pt_1_1.DistanceTo(pt_2_1) < 5) && (pt_1_2.DistanceTo(pt_2_2) < 5)) return true;

            if ((pt_1_1.DistanceTo(pt_2_2) < 5) && (pt_1_2.DistanceTo(pt_2_1) < 5)) return true;

            return false;
            
        }

        public static bool IsNearlyParallel(this Line line_1, Line line_2, double tolerance = 1.0)
        {
            // The reversed copy's angle differs from line_2's by π, so lines pointing in opposite
            // directions also count as parallel.
            Line new_line = new Line(line_2.EndPoint, line_2.StartPoint);
            

            // IEEERemainder folds the difference into [-π, π] before it is converted to degrees.
            // For angles of 359.5° and 0°, the remainder is -0.5°, so the result is 0.5, which is
            // under the default 1-degree tolerance.
            double angle_pre = Math.Abs(Math.IEEERemainder(line_1.Angle - line_2.Angle, 2 * Math.PI)) * 180 / Math.PI;
            double angle_pre_ = Math.Abs(Math.IEEERemainder(line_1.Angle - new_line.Angle, 2 * Math.PI)) * 180 / Math.PI;
            new_line.Dispose();

            if (angle_pre < tolerance || angle_pre_ < tolerance) return true;
            else return false;
        }

        public static bool IsPerpendicularLine(this Line line_1, Line line_2, double fuzz)
        {
            LineSegment3d line_1_ = new LineSegment3d(line_1.StartPoint, line_1.EndPoint);
            LineSegment3d line_2_ = new LineSegment3d(line_2.StartPoint, line_2.EndPoint);
            // The same fuzz is used for both point equality and vector equality in the
            // perpendicularity test.
            Tolerance tol = new Tolerance(fuzz, fuzz);

            return line_1_.IsPerpendicularTo(line_2_, tol);
                
        }

        public static Point3d GetMidpoint(this Line line)
        {
            double tmpX, tmpY;

            tmpX = (line.EndPoint.X + line.StartPoint.X) * 0.5;
            tmpY = (line.EndPoint.Y + line.StartPoint.Y) * 0.5;

            double tmpZ = (line.EndPoint.Z + line.StartPoint.Z) * 0.5;

            return new Point3d(tmpX, tmpY, tmpZ);
        }

        public static double GetParallelOffset(this Line line_1, Line line_2)
        {
            if(line_1.IsNearlyParallel(line_2))
            {
                // Passing true extends line_1 to infinity, so the result is the perpendicular gap
                // between the two lines even when line_2 starts beyond line_1's ends.
                Point3d line_1_center = line_1.GetClosestPointTo(line_2.StartPoint, true);
                return line_1_center.DistanceTo(line_2.StartPoint);
            }
            else
            {
                // A result of 0 can mean either collinear lines or lines that are not parallel, so
                // callers must test parallelism separately, as MergeWith does.
                return 0.0;
            }
        }

        public static Line MergeWith(this Line line_1, Line line_2, double tolerance = 2.0)
        {
            Point3d tmp_1_1 = new Point3d();
            Point3d tmp_1_2 = new Point3d();
            Point3d tmp_2_1 = new Point3d();
            Point3d tmp_2_2 = new Point3d();

            if (line_1.IsNearlyParallel(line_2) && line_1.GetParallelOffset(line_2) <= tolerance)
            {
                tmp_1_1 = line_1.StartPoint;
                tmp_1_2 = line_1.EndPoint;

                tmp_2_1 = line_2.StartPoint;
                tmp_2_2 = line_2.EndPoint;

                double dist = tmp_1_1.DistanceTo(tmp_2_1);
                double distSub = tmp_1_1.DistanceTo(tmp_2_2);
                // Pairs line_1's start with whichever end of line_2 is nearer. For (0,0)-(10,0)
                // and (10,1)-(0,1), the start-to-end distance is 1, so the else branch averages
                // the endpoints to (0,0.5)-(10,0.5).
                if(dist < distSub)
                {
                    return new Line(tmp_1_1.GetMidpoint(tmp_2_1), tmp_1_2.GetMidpoint(tmp_2_2));
                }
                else
                {
                    return new Line(tmp_1_1.GetMidpoint(tmp_2_2), tmp_1_2.GetMidpoint(tmp_2_1));
                }
            }

            // Lines that cannot be merged produce a Line built with the parameterless constructor
            // rather than null. The caller owns and must dispose whichever line is returned.
            return new Line();
        }

        public static double GetMaxX(this Line line)
        {
            return Math.Max(line.EndPoint.X, line.StartPoint.X);
        }

        public static double GetMinX(this Line line)
        {
            return Math.Min(line.EndPoint.X, line.StartPoint.X);
        }

        public static double GetMaxY(this Line line)
        {
            return Math.Max(line.EndPoint.Y, line.StartPoint.Y);
        }

        public static double GetMinY(this Line line)
        {
            return Math.Min(line.EndPoint.Y, line.StartPoint.Y);
        }

        /// <summary>
        /// Folds angles in [π, 2π) down to [0, π) so that direction is ignored; for example, 3π/2
        /// becomes π/2.
        /// </summary>
        public static double GetNormalizedAngle(this Line line)
        {
            double angle = line.Angle;

            if (angle >= (Math.PI)) return angle - (Math.PI);
            else return angle;
        }

        public static void RemoveNearestVertex(this Polyline polyline, Point3d point)
        {
            // The transaction is opened on the active document's database and does not open the
            // polyline, so the polyline must already be writable.
            Database DB = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (Transaction tr = DB.TransactionManager.StartTransaction())
            {
                int target = 0;

                double minDist = double.MaxValue;

                // The comparison is strict, so on equal distances the lower vertex index wins.
                // With no vertices, target stays 0.
                for (int i = 0; i < polyline.NumberOfVertices; i++)
                {
                    if (polyline.GetPoint3dAt(i).DistanceTo(point) < minDist)
                    {
                        minDist = polyline.GetPoint3dAt(i).DistanceTo(point);
                        target = i;
                    }
                }

                try
                {
                    polyline.RemoveVertexAt(target);
                }
                catch (System.Exception)
                {
                    // The exception is rethrown before Commit, so disposing the transaction aborts
                    // it.
                    throw;
                }


                tr.Commit();
            }
        }

        /// <summary>
        /// Intersects the two infinite lines in the XY plane using the line equations a·x + b·y + c
        /// = 0 and Cramer's rule. The point found may lie outside both segments, and Z is always 0.
        /// </summary>
        public static Point3d GetIntersectionPoint(this Line line_1, Line line_2)
        {
            Point3d line_1_S = line_1.StartPoint;
            Point3d line_1_T = line_1.EndPoint;
            Point3d line_2_S = line_2.StartPoint;
            Point3d line_2_T = line_2.EndPoint;
            double x_1_1 = line_1_S.Y - line_1_T.Y;
            double x_1_2 = line_1_T.X - line_1_S.X;
            double y_1 = -x_1_1 * line_1_S.X - x_1_2 * line_1_S.Y;
            double x_2_1 = line_2_T.Y - line_2_S.Y;
            double x_2_2 = line_2_S.X - line_2_T.X;
            double y_2 = -x_2_1 * line_2_S.X - x_2_2 * line_2_S.Y;
            double det = x_1_1 * x_2_2 - x_2_1 * x_1_2;
            double num_t = y_1 * x_2_2 - y_2 * x_1_2;
            double num_u = x_1_1 * y_2 - x_2_1 * y_1;

            // Parallel or overlapping lines have a near-zero determinant, and in that case
            // line_1's start point is returned.
            if (System.Math.Abs(det) < 0.00000001) return line_1_S;


            // For (0,0)-(2,2) and (0,2)-(2,0): det = 8, num_t = -8 and num_u = -8, which gives
            // (1,1,0).
            return new Point3d((-1) * (num_t / det), (-1) * num_u / det, 0.0);
        }

        /// <summary>
        /// Validates the license through the provider in the class attribute before the first use.
        /// A failure surfaces as a TypeInitializationException on every call.
        /// </summary>
        static GeometryExtensions() => System.ComponentModel.LicenseManager.Validate(typeof(GeometryExtensions));
    }
}
