/*
 * Extension methods for AutoCAD entities: building a closed outline around a wide polyline,
 * splitting and merging rotated or aligned dimensions at a point, rotating and moving entities,
 * turning a line into a polyline, measuring text width, setting layer and colour, erasing by
 * layer, offsetting a picked curve, and spotting near-duplicate text. Most methods fetch the
 * active document's database and run inside their own transaction, so the entities passed in must
 * already be usable there; the dimension methods call UpgradeOpen, which needs the entity already
 * opened for read. New dimensions and offset curves go to model space, while cloned or rotated
 * copies are returned unattached. A static constructor checks the licence before any member can
 * run.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using App.Licensing;
using Exception = System.Exception;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;

namespace App.Drawing
{
    /// <summary>
    /// 这是对autocad对象的方法扩展的类
    /// </summary>
    [LicenseProvider(typeof (TrialLicenseProvider))]
    public static class CadExtensions
    {
        #region 这是多段线对象的扩展
        /// <summary>
        /// 获取多段线的外包边界
        /// </summary>
        /// <param name="aLine"></param>
        /// <returns></returns>	
        public static Polyline BuildWidthOutline(this Polyline aLine)
        {
            // Bulges are always written as 0 and widths as 0 below, so every side of the outline
            // is a straight, zero-width segment.
            Polyline newLine = new Polyline();
            Point3dCollection vertices = new Point3dCollection();

            // Copies the polyline's vertices in order; OffsetWithIntersections works on this point
            // collection.
            for (int i = 0; i < aLine.NumberOfVertices; i++)
            {
                vertices.Add(aLine.GetPoint3dAt(i));
            }

            // Each side is offset by half the largest width, so a polyline up to 2 wide gets sides
            // 1 unit to either side of its centre line.
            var point3SLeft = EntityExtensions.OffsetWithIntersections(vertices, aLine.GetMaxWidth()*0.5).ToPoint3dList();
            var point3SRight = EntityExtensions.OffsetWithIntersections(vertices, -aLine.GetMaxWidth()*0.5).ToPoint3dList();

            // Every point is inserted at index 0, which reverses the order. Left points L1..Ln end
            // up as Ln..L1, and after the right side is added the vertex order is R1..Rn, Ln..L1:
            // along one side, then back along the other.
            foreach (Point3d point3 in point3SLeft)
                newLine.AddVertexAt(0, point3.ToPoint2d(), 0, 0, 0);

            // Reversing first, then inserting each point at index 0, restores R1..Rn ahead of the
            // left points, so the two sides join end to end without crossing.
            point3SRight.Reverse();

            foreach (Point3d point3 in point3SRight)
                newLine.AddVertexAt(0, point3.ToPoint2d(), 0, 0, 0);

            // Closing adds the last segment from L1 back to R1, sealing the start of the outline.
            newLine.Closed = true;

            return newLine;
        }

        /// <summary>
        /// 获取多段线对象的最大线宽
        /// </summary>
        /// <param name="aLine"></param>
        /// <returns></returns>
        public static double GetMaxWidth(this Polyline aLine)
        {
            // Starts at 0, so a polyline with no vertices or with no widths set gives 0, and the
            // outline built from it has both sides on the centre line.
            double getValue = 0;

            for (int i = 0; i < aLine.NumberOfVertices; i++)
            {
                getValue = Math.Max(getValue, aLine.GetStartWidthAt(i));
                getValue = Math.Max(getValue, aLine.GetEndWidthAt(i));
            }

            return getValue;
        }

        #endregion 

        #region   这是标注的扩展
        /// <summary>
        ///  这是修剪标注的方法
        /// </summary>
        /// <param name="aDimensionList"></param>
        /// <param name="pt3"></param>
        /// <param name="aLength"></param>
        /// <returns></returns>
        public static List<AlignedDimension> SplitNearestDimension(this List<AlignedDimension> aDimensionList, Point3d pt3,
            double aLength = 10)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // An empty input returns a new empty list rather than the caller's list.
            if (aDimensionList.Count == 0) return new List<AlignedDimension>();

            // 开始事务处理
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // A midpoint 1e6 or more from pt3 never wins the nearest search, so if that holds
                // for all of them, index 0 is used.
                double mindistance = 1e6;
                bool flag = false;
                int minnum = 0;

                // Finds the first dimension whose extension-line points lie on opposite sides of
                // pt3's projection onto the line through them. Only that first match is split.
                for (int b = 0; b < aDimensionList.Count; b++)
                {
                    Line newline = new Line(aDimensionList[b].XLine1Point, aDimensionList[b].XLine2Point);
                    Point3d getValue = newline.GetClosestPointTo(pt3, false);

                    // 判断标注点是否有端点在点的两边
                    double side1 = (getValue.X - aDimensionList[b].XLine1Point.X) *
                                   (getValue.X - aDimensionList[b].XLine2Point.X);
                    double side2 = (getValue.Y - aDimensionList[b].XLine1Point.Y) *
                                   (getValue.Y - aDimensionList[b].XLine2Point.Y);

                    // side1 + side2 is the dot product of (g - p1) and (g - p2) in XY, negative
                    // only when g lies strictly between them. Example: p1 (0,0), p2 (10,0), pt3
                    // (4,3) gives g (4,0), side1 = 4 * -6 = -24 and side2 = 0, so this dimension
                    // is split.
                    if (side1 + side2 < 0)
                    {
                        minnum = b;
                        flag = true;
                        break;
                    }
                }

                if (flag)
                {
                    // 如果标注点在第b的端点之间，说明要生产新的标注
                    aDimensionList[minnum].UpgradeOpen();

                    // The clone is not in the database until AddToModelSpace below appends it.
                    AlignedDimension newDimension = aDimensionList[minnum].Clone() as AlignedDimension;
                    Line newline = new Line(aDimensionList[minnum].XLine1Point, aDimensionList[minnum].XLine2Point);
                    Point3d getValue = newline.GetClosestPointTo(pt3, false);

                    // The copy measures from the split point to XLine2Point, and the original is
                    // cut back to end at the split point. In the example the pieces are
                    // (4,0)-(10,0) and (0,0)-(4,0).
                    newDimension.XLine1Point = getValue;
                    newDimension.XLine2Point = aDimensionList[minnum].XLine2Point;

                    aDimensionList[minnum].XLine1Point = aDimensionList[minnum].XLine1Point;
                    aDimensionList[minnum].XLine2Point = getValue;

                    // Returns the original to read mode after its points are changed in this
                    // transaction.
                    aDimensionList[minnum].DowngradeOpen();

                    // The new piece is appended to model space and also to the caller's list,
                    // which is the list returned.
                    EntityHelpers.AddToModelSpace(db, newDimension);
                    aDimensionList.Add(newDimension);
                }
                else if (!flag)
                {
                    // 如果标注点不在第b的端点之间，则生成新的标注
                    for (int b = 0; b < aDimensionList.Count; b++)
                    {
                        // No dimension straddles pt3, so the one whose midpoint is closest to pt3
                        // is the one extended.
                        Point3d point3 = Point3dExtensions.GetMidpoint(aDimensionList[b].XLine1Point, aDimensionList[b].XLine2Point);
                        if (pt3.DistanceTo(point3) < mindistance)
                        {
                            minnum = b;
                            mindistance = pt3.DistanceTo(point3);
                        }
                    }

                    AlignedDimension AlignedDimension_new = aDimensionList[minnum].Clone() as AlignedDimension;
                    Line newline = new Line(aDimensionList[minnum].XLine1Point, aDimensionList[minnum].XLine2Point);
                    // With extend true, the projection may fall beyond the dimension's ends.
                    Point3d getValue = newline.GetClosestPointTo(pt3, true);
                    AlignedDimension_new.XLine1Point = getValue;

                    // The new dimension runs from the projection to whichever original point is
                    // nearer. Example: p1 (0,0), p2 (10,0), pt3 (14,2) gives g (14,0), nearer p2,
                    // so a new (14,0)-(10,0) dimension is added and the original stays as it is.
                    if (getValue.DistanceTo(aDimensionList[minnum].XLine1Point) <
                        getValue.DistanceTo(aDimensionList[minnum].XLine2Point))
                        AlignedDimension_new.XLine2Point = aDimensionList[minnum].XLine1Point;
                    else
                        AlignedDimension_new.XLine2Point = aDimensionList[minnum].XLine2Point;

                    EntityHelpers.AddToModelSpace(db, AlignedDimension_new);
                    aDimensionList.Add(AlignedDimension_new);
                }

                // 消除临时对象
                tr.Commit();
            }

            return aDimensionList;
        }

        /// <summary>
        /// 这是修剪标注的方法
        /// </summary>
        /// <param name="aDimensionList"></param>
        /// <param name="pt3"></param>
        /// <param name="alength"></param>
        /// <returns></returns>
        public static List<RotatedDimension> SplitNearestDimension(this List<RotatedDimension> aDimensionList, Point3d pt3,
            double alength = 10)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // The first dimension's rotation decides the branch for the whole list, so the list is
            // expected to hold dimensions of one direction.
            if (aDimensionList.Count == 0) return new List<RotatedDimension>();

            // 开始事务处理
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 判断是否是横标注
                if (ValueExtensions.IsWithin(ValueExtensions.RadiansToDegrees(aDimensionList[0].Rotation), 0, 1))
                {
                    double mindistance = 1e6;
                    bool flag = false;
                    int minnum = 0;
                    // Horizontal case: only X is compared. A negative product means pt3.X lies
                    // strictly between the two extension-line X values.
                    for (int b = 0; b < aDimensionList.Count; b++)
                    {
                        // 判断标注点是否有端点在点的两边
                        double side1 = (pt3.X - aDimensionList[b].XLine1Point.X) *
                                       (pt3.X - aDimensionList[b].XLine2Point.X);

                        if (side1 < 0)
                        {
                            minnum = b;
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        // From here the horizontal split mirrors the aligned version, but works on
                        // a line flattened to one Y value.
                        aDimensionList[minnum].UpgradeOpen();

                        // 获取修改的标注
                        Point3d point3, dimensionpoint3;
                        RotatedDimension newDimension = aDimensionList[minnum].Clone() as RotatedDimension;

                        // The endpoint nearer pt3 in X is kept as is. The other endpoint's X is
                        // moved onto its Y, giving a horizontal line between them.
                        if (Math.Abs(pt3.X - aDimensionList[minnum].XLine1Point.X) <
                            Math.Abs(pt3.X - aDimensionList[minnum].XLine2Point.X))
                        {
                            point3 = aDimensionList[minnum].XLine1Point;
                            dimensionpoint3 = new Point3d(aDimensionList[minnum].XLine2Point.X, point3.Y, point3.Z);
                        }
                        else
                        {
                            point3 = aDimensionList[minnum].XLine2Point;
                            dimensionpoint3 = new Point3d(aDimensionList[minnum].XLine1Point.X, point3.Y, point3.Z);
                        }

                        // Example: p1 (0,5), p2 (10,7), pt3 (3,20). The product is 3 * -7 = -21,
                        // and 3 is nearer 0 than 10, so the line runs (0,5)-(10,5) and the
                        // projection is (3,5).
                        Line newline = new Line(point3, dimensionpoint3);
                        Point3d getValue = newline.GetClosestPointTo(pt3, true);

                        // The copy covers the near end, (3,5)-(0,5) in the example, while the
                        // original is rewritten to cover the far end, (10,5)-(3,5). Both pieces
                        // now share the flattened Y.
                        newDimension.XLine1Point = getValue;
                        newDimension.XLine2Point = point3;

                        aDimensionList[minnum].XLine1Point = dimensionpoint3;
                        aDimensionList[minnum].XLine2Point = getValue;

                        aDimensionList[minnum].DowngradeOpen();

                        EntityHelpers.AddToModelSpace(db, newDimension);
                        aDimensionList.Add(newDimension);
                    }
                    else if (!flag)
                    {
                        // No horizontal dimension straddles pt3.X, so the nearest by midpoint is
                        // extended instead.
                        for (int b = 0; b < aDimensionList.Count; b++)
                        {
                            Point3d point3 = Point3dExtensions.GetMidpoint(aDimensionList[b].XLine1Point, aDimensionList[b].XLine2Point);
                            if (pt3.DistanceTo(point3) < mindistance)
                            {
                                minnum = b;
                                mindistance = pt3.DistanceTo(point3);
                            }
                        }

                        Point3d point3_1, dimensionpoint3_1;

                        // Same near-endpoint choice as the split case. The new dimension runs from
                        // the projection on the flattened line to the nearer endpoint, and the
                        // original is left unchanged.
                        if (Math.Abs(pt3.X - aDimensionList[minnum].XLine1Point.X) <
                            Math.Abs(pt3.X - aDimensionList[minnum].XLine2Point.X))
                        {
                            point3_1 = aDimensionList[minnum].XLine1Point;
                            dimensionpoint3_1 = new Point3d(aDimensionList[minnum].XLine2Point.X, point3_1.Y,
                                point3_1.Z);
                        }
                        else
                        {
                            point3_1 = aDimensionList[minnum].XLine2Point;
                            dimensionpoint3_1 = new Point3d(aDimensionList[minnum].XLine1Point.X, point3_1.Y,
                                point3_1.Z);
                        }

                        RotatedDimension RotatedDimension_new =
                            aDimensionList[minnum].Clone() as RotatedDimension;
                        Line newline = new Line(point3_1, dimensionpoint3_1);
                        Point3d getValue = newline.GetClosestPointTo(pt3, true);

                        RotatedDimension_new.XLine1Point = getValue;
                        RotatedDimension_new.XLine2Point = point3_1;

                        EntityHelpers.AddToModelSpace(db, RotatedDimension_new);
                        aDimensionList.Add(RotatedDimension_new);
                    }
                }
                else
                {
                    // 判断是否是纵标注
                    double mindistance = 1e6;
                    bool flag = false;
                    int minnum = 0;

                    // Vertical case: the same search, with Y in place of X.
                    for (int b = 0; b < aDimensionList.Count; b++)
                    {
                        // 判断标注点是否有端点在点的两边
                        double side1 = (pt3.Y - aDimensionList[b].XLine1Point.Y) *
                                       (pt3.Y - aDimensionList[b].XLine2Point.Y);
                        if (side1 < 0)
                        {
                            minnum = b;
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                    {
                        aDimensionList[minnum].UpgradeOpen();
                        Point3d point3, dimensionpoint3;
                        RotatedDimension newDimension = aDimensionList[minnum].Clone() as RotatedDimension;

                        // The endpoint nearer pt3 in Y keeps its place, and the other endpoint is
                        // brought onto its X, giving a vertical line.
                        if (Math.Abs(pt3.Y - aDimensionList[minnum].XLine1Point.Y) <
                            Math.Abs(pt3.Y - aDimensionList[minnum].XLine2Point.Y))
                        {
                            point3 = aDimensionList[minnum].XLine1Point;
                            dimensionpoint3 = new Point3d(point3.X, aDimensionList[minnum].XLine2Point.Y, point3.Z);
                        }
                        else
                        {
                            point3 = aDimensionList[minnum].XLine2Point;
                            dimensionpoint3 = new Point3d(point3.X, aDimensionList[minnum].XLine1Point.Y, point3.Z);
                        }

                        Line newline = new Line(point3, dimensionpoint3);
                        Point3d getValue = newline.GetClosestPointTo(pt3, true);

                        // The copy takes projection to near end, and the original takes far end to
                        // projection, as in the horizontal branch.
                        newDimension.XLine1Point = getValue;
                        newDimension.XLine2Point = point3;

                        aDimensionList[minnum].XLine1Point = dimensionpoint3;
                        aDimensionList[minnum].XLine2Point = getValue;

                        aDimensionList[minnum].DowngradeOpen();

                        EntityHelpers.AddToModelSpace(db, newDimension);
                        aDimensionList.Add(newDimension);
                    }
                    else if (!flag)
                    {
                        // Extends the dimension whose midpoint is nearest pt3 when none straddles
                        // it vertically.
                        for (int b = 0; b < aDimensionList.Count; b++)
                        {
                            Point3d point3 = Point3dExtensions.GetMidpoint(aDimensionList[b].XLine1Point, aDimensionList[b].XLine2Point);
                            if (pt3.DistanceTo(point3) < mindistance)
                            {
                                minnum = b;
                                mindistance = pt3.DistanceTo(point3);
                            }
                        }

                        Point3d point3_1, dimensionpoint3_1;

                        // The new dimension spans from pt3's projection on the vertical line to
                        // the endpoint nearer in Y.
                        if (Math.Abs(pt3.Y - aDimensionList[minnum].XLine1Point.Y) <
                            Math.Abs(pt3.Y - aDimensionList[minnum].XLine2Point.Y))
                        {
                            point3_1 = aDimensionList[minnum].XLine1Point;
                            dimensionpoint3_1 = new Point3d(point3_1.X, aDimensionList[minnum].XLine2Point.Y,
                                point3_1.Z);
                        }
                        else
                        {
                            point3_1 = aDimensionList[minnum].XLine2Point;
                            dimensionpoint3_1 = new Point3d(point3_1.X, aDimensionList[minnum].XLine1Point.Y,
                                point3_1.Z);
                        }

                        RotatedDimension RotatedDimension_new =
                            aDimensionList[minnum].Clone() as RotatedDimension;
                        Line newline = new Line(point3_1, dimensionpoint3_1);
                        Point3d getValue = newline.GetClosestPointTo(pt3, true);

                        RotatedDimension_new.XLine1Point = getValue;
                        RotatedDimension_new.XLine2Point = point3_1;

                        EntityHelpers.AddToModelSpace(db, RotatedDimension_new);
                        aDimensionList.Add(RotatedDimension_new);
                    }
                }

                // 消除临时对象
                tr.Commit();
            }

            return aDimensionList;
        }

        /// <summary>
        /// 这是延长标注的函数
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="dimension2"></param>
        /// <param name="alength"></param>
        /// <returns></returns>
        public static RotatedDimension MergeDimensions(this RotatedDimension dimension, RotatedDimension dimension2,
            double alength = 10)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // 开始事务处理
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 打开对象
                dimension.UpgradeOpen();
                // Both dimensions are upgraded before any test. On the early return below the
                // transaction is disposed without Commit, which in AutoCAD aborts it and discards
                // the upgrades.
                dimension2.UpgradeOpen();

                // These four points are each dimension's ends measured on its dimension line, so
                // ends are compared where the dimension lines run rather than at the
                // extension-line origins.
                Point3d point3, point3_2, point3_12, point3_22;

                // 判断是横标注还是纵标注
                if (ValueExtensions.IsWithin(ValueExtensions.RadiansToDegrees(dimension.Rotation), 0, 1))
                {
                    // Horizontal case: X comes from the extension-line points and Y from the
                    // dimension line. All four points take dimension's Z.
                    point3 = new Point3d(dimension.XLine1Point.X, dimension.DimLinePoint.Y, dimension.DimLinePoint.Z);

                    point3_2 = new Point3d(dimension.XLine2Point.X, dimension.DimLinePoint.Y,
                        dimension.DimLinePoint.Z);

                    point3_12 = new Point3d(dimension2.XLine1Point.X, dimension2.DimLinePoint.Y,
                        dimension.DimLinePoint.Z);

                    point3_22 = new Point3d(dimension2.XLine2Point.X, dimension2.DimLinePoint.Y,
                        dimension.DimLinePoint.Z);
                }
                else
                {
                    // Vertical case: X comes from the dimension line and Y from the extension-line
                    // points.
                    point3 = new Point3d(dimension.DimLinePoint.X, dimension.XLine1Point.Y, dimension.DimLinePoint.Z);

                    point3_2 = new Point3d(dimension.DimLinePoint.X, dimension.XLine2Point.Y, dimension.DimLinePoint.Z);

                    point3_12 = new Point3d(dimension2.DimLinePoint.X, dimension2.XLine1Point.Y,
                        dimension.DimLinePoint.Z);
                    // The first pair of ends closer than alength wins. Dimension's touching end
                    // then moves to dimension2's far extension-line point. Example: dimension ends
                    // at x 100, dimension2 starts at x 105 and alength is 10, so dimension's
                    // second point takes dimension2's second point. If no pair is close, dimension
                    // is returned unchanged and dimension2 is kept.
                    point3_22 = new Point3d(dimension2.DimLinePoint.X, dimension2.XLine2Point.Y,
                        dimension.DimLinePoint.Z);
                }

                // 判断是哪个点
                if (point3.DistanceTo(point3_12) < alength)
                    dimension.XLine1Point = dimension2.XLine2Point;
                else if (point3.DistanceTo(point3_22) < alength)
                    dimension.XLine1Point = dimension2.XLine1Point;
                else if (point3_2.DistanceTo(point3_12) < alength)
                    dimension.XLine2Point = dimension2.XLine2Point;
                else if (point3_2.DistanceTo(point3_22) < alength) dimension.XLine2Point = dimension2.XLine1Point;
                else return dimension;

                // 删除双余的标注
                dimension2.Erase();
                // 消除临时对象
                dimension.DowngradeOpen();
                // Dimension2 has been erased by this point. Only after a match is the transaction
                // committed, making the extension and erasure permanent.
                dimension2.DowngradeOpen();

                tr.Commit();
            }

            return dimension;
        }

        /// <summary>
        /// 这是延长标注的函数
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="dimension2"></param>
        /// <param name="alength"></param>
        /// <returns></returns>
        public static AlignedDimension MergeDimensions(this AlignedDimension dimension, AlignedDimension dimension2,
            double alength = 10)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // 开始事务处理
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 打开对象
                dimension.UpgradeOpen();
                dimension2.UpgradeOpen();

                // Point values are read before any assignment, so the checks below compare the
                // original positions.
                Point3d point3D1 = dimension.XLine1Point;
                Point3d point3D2 = dimension.XLine2Point;
                Point3d point3D3 = dimension2.XLine1Point;
                Point3d point3D4 = dimension2.XLine2Point;

                // 判断是哪个点
                if (point3D1.DistanceTo(point3D3) < alength)
                    dimension.XLine1Point = point3D4;
                else if (point3D1.DistanceTo(point3D4) < alength)
                    dimension.XLine1Point = point3D3;
                else if (point3D2.DistanceTo(point3D3) < alength)
                    dimension.XLine2Point = point3D4;
                else if (point3D2.DistanceTo(point3D4) < alength) dimension.XLine2Point = point3D3;
                else return dimension;

                // 删除双余的标注
                dimension2.Erase();
                // 消除临时对象
                dimension.DowngradeOpen();
                // Same rule as the rotated merge, using raw extension-line points and
                // straight-line distance: the first touching pair within alength extends dimension
                // and erases dimension2.
                dimension2.DowngradeOpen();

                // Commit is reached only when a pair matched. The early return leaves the
                // transaction uncommitted.
                tr.Commit();
            }

            return dimension;
        }

        #endregion

        #region   这是线对象的扩展

        /// <summary>
        /// 这是旋转线段的方法
        /// </summary>
        /// <param name="aEntity"></param>
        /// <param name="aCircleCenter"></param>
        /// <param name="aAngle"></param>
        public static void RotateInPlace(this Entity aEntity, Point3d aCircleCenter, double aAngle)
        {
            // Rotates in place about a Z-parallel axis through aCircleCenter. Matrix3d.Rotation
            // takes radians, and positive values turn counter-clockwise when viewed down Z.
            Matrix3d matrix3 = Matrix3d.Rotation(aAngle, Vector3d.ZAxis, aCircleCenter);
            aEntity.TransformBy(matrix3);
        }

        /// <summary>
        /// 这是旋转线段的方法
        /// </summary>
        /// <param name="aEntity"></param>
        /// <param name="aCircleCenter"></param>
        /// <param name="aAngle"></param>
        public static Entity CloneRotated(this Entity aEntity, Point3d aCircleCenter, double aAngle)
        {
            // The clone is not database-resident and the source is left unchanged, so the caller
            // must append the returned entity to show it.
            Entity rotated = aEntity.Clone() as Entity;
            Matrix3d matrix3 = Matrix3d.Rotation(aAngle, Vector3d.ZAxis, aCircleCenter);
            rotated.TransformBy(matrix3);
            return rotated;
        }


        #endregion

        #region  这是线宽的扩展
        /// <summary>
        /// 将直线对象转为多段线对象
        /// </summary>
        /// <param name="aLine"></param>
        /// <param name="startWidth"></param>
        /// <param name="endWidth"></param>
        /// <returns></returns>
        public static Polyline ToPolyline(this Line aLine, double startWidth = 0, double endWidth = 0)
        {
            // Z of both line ends is dropped by ToPoint2d. Both vertices get zero bulge and the
            // same start and end widths; on this open two-vertex polyline, only the first vertex's
            // widths shape the drawn segment.
            Polyline polyline = new Polyline();
            polyline.AddVertexAt(0, aLine.StartPoint.ToPoint2d(), 0, startWidth, endWidth);
            polyline.AddVertexAt(1, aLine.EndPoint.ToPoint2d(), 0, startWidth, endWidth);
            return polyline;
        }

        /// <summary>
        /// 三维点对象转二维
        /// </summary>
        /// <param name="point3d"></param>
        /// <returns></returns>
        public static Point2d ToPoint2d(this Point3d point3d)
        {
            // Drops Z without projection, so (3,4,9) becomes (3,4).
            return new Point2d(point3d.X, point3d.Y);
        }

        #endregion

        #region   这是文字信息的扩展

        /// <summary>
        /// 这是得到文字信息宽的方法
        /// </summary>
        /// <param name="astring"></param>
        /// <param name="height"></param>
        /// <param name="widthfactor"></param>
        /// <returns></returns>
        public static double MeasureTextWidth(this string astring, double height, double widthfactor)
        {
            #region 这是常数变量区域

            // The extents width is multiplied by a correction factor chosen by what the two
            // ValueExtensions checks report for the string.
            double factor;
            // When the string matches, the factor shrinks as CountWideChars grows: 2.3 for one,
            // 1.6 for two, 1.35 for any other count.
            if (ValueExtensions.MatchesStoredPattern(astring))
            {
                if (ValueExtensions.CountWideChars(astring) == 1)
                    factor = 2.3;
                else if (ValueExtensions.CountWideChars(astring) == 2)
                    factor = 1.6;
                else
                    factor = 1.35;
            }
            else
            {
                // Strings that do not match take 0.9, so extents 10 wide give a result of 9.
                factor = 0.9;
            }

            #endregion

            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // 开始事务处理
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Builds an unrotated text at the origin so the X span of its extents is its
                // width.
                double width = 0;
                DBText newText = new DBText();

                newText.TextString = astring;
                newText.Height = height;
                newText.WidthFactor = widthfactor;
                newText.Rotation = 0;
                newText.Position = new Point3d(0, 0, 0);

                // The text is added only so its geometric extents can be computed; the Abort
                // before returning rolls this addition back, leaving nothing in the drawing.
                EntityHelpers.AddToModelSpace(db, newText); // 这是添加图形

                // 获取包围框
                Extents3d extents3D = newText.GeometricExtents;
                // Only the X difference is used; height does not enter the result apart from
                // scaling the text.
                Point3d maxpoint3 = extents3D.MaxPoint;
                Point3d minpoint3 = extents3D.MinPoint;

                // 换算系数
                width = Math.Abs(maxpoint3.X - minpoint3.X)*factor;

                // 消除临时对象
                tr.Abort();
                // The transaction is aborted before this return, so no change persists.
                return width;
            }
        }

        #endregion

        #region   这是图层的扩展

        /// <summary>
        /// 这是设置实体所在图层的方法扩展
        /// </summary>
        /// <param name="aEntity"></param>
        /// <param name="newLayerName"></param>
        public static void SetLayer(this Entity aEntity, string newLayerName)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // 开始事务
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // EnsureLayer runs first so that the name assigned next refers to a layer present
                // in the database.
                EntityHelpers.EnsureLayer(db, newLayerName);//检测图层   
                // 设置实体的所在的图层
                aEntity.Layer = newLayerName;

                // 方法的执行
                tr.Commit();
            }
        }

        /// <summary>
        /// 这是设置实体颜色特征的方法
        /// </summary>
        /// <param name="aEntity"></param>
        /// <param name="ColorIndex"></param>
        public static void SetColorIndex(this Entity aEntity, short ColorIndex)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // 开始事务
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 设置实体的颜色特征
                aEntity.ColorIndex = ColorIndex;

                // 方法的执行
                tr.Commit();
            }
        }

        /// <summary>
        /// 这是删除指定图层上实体的函数
        /// </summary>
        /// <param name="aEnt"></param>
        /// <param name="LayerName"></param>
        public static int TryEraseOnLayer(this Entity aEnt, string LayerName)
        {
            // 获取当前文档及数据库
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            // The document is fetched only for its Editor, which reports erase errors.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // 开始事务
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 本操作是基于当前命令，对另外不必要图层对象的操作
                if (aEnt.Layer == LayerName)
                {
                    // The layer name is compared with ==, which is exact and case-sensitive, and
                    // entities on other layers are left untouched.
                    try
                    {
                        EntityExtensions.EraseEntity(aEnt.Id);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception ex)
                    {
                        // AutoCAD runtime errors from erasing are written to the command line with
                        // a message from the string table, not rethrown.
                        ed.WriteMessage(Config.StringTable.Get(1760) + ex.Message);
                    }
                }

                // 方法的执行
                tr.Commit();
            }

            // The result is 0 whether or not anything was erased.
            return 0;
        }

        #endregion

        #region   这是偏移的扩展

        /// <summary>
        /// 线段的偏移功能
        /// </summary>
        public static void OffsetPickedCurve()
        {
            // The command does nothing when this string-table flag is set.
            if (Config.StringTable.GetFlag(996))
                return;

            // 获取当前文档及数据库
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The offset distance is prompted first, with 50 as the default; its sign is chosen
            // later from where the user clicks.
            double amountvalue = PromptInput.PromptDouble(Config.StringTable.Get(4568), 50, false, false);

            // 实体选择
            PromptEntityResult per = ed.GetEntity(Config.StringTable.Get(4572));
            // Cancelling either prompt ends the command without changes.
            if (per.Status != PromptStatus.OK)
                return;
            Entity ent = null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The entity is opened for read with openErased true, and only the reference is
                // kept after the transaction ends for the curve calls below.
                ent = (Entity)tr.GetObject(per.ObjectId, OpenMode.ForRead, true);
                tr.Commit();
            }

            // 偏移方向选择
            PromptPointOptions ppo = new PromptPointOptions("");
            ppo.Message = Config.StringTable.Get(4576);

            PromptPointResult ppr = doc.Editor.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
                return;
            Point3d point3 = ppr.Value;

            // Only curves can be offset; a picked text or block reference ends the command here.
            Curve curve = ent as Curve;
            if (curve == null)
                return;
            Point3d pointBegin = new Point3d(point3.X, point3.Y, 0);
            // Both the clicked point and its nearest point on the curve are flattened to Z 0, so
            // the side test is done in the XY plane.
            Point3d closepoint3 = curve.GetClosestPointTo(pointBegin, false);

            closepoint3 = new Point3d(closepoint3.X, closepoint3.Y, 0);

            // The cross product of the pick direction and the tangent gives the side through its Z
            // sign. Example: tangent (1,0,0) and pick (0,1,0) above it give Z -1, so the distance
            // is negated.
            Vector3d vector3D1 = pointBegin - closepoint3;
            Vector3d vector3D2 = curve.GetFirstDerivative(closepoint3);
            // A pick on the other side gives positive Z and keeps the entered distance.
            Vector3d vector3D3 = vector3D1.CrossProduct(vector3D2);

            // 设置偏移量方向
            if (vector3D3.Z < 0)
                amountvalue = -amountvalue;

            // 在圆的时候偏移量方向相反
            if (curve.GetType() == typeof(Circle))
                amountvalue = -amountvalue;

            // 根据偏移量生成新的实体
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // 以读方式打开块表
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                // 以写的方式打开模型空间块表记录
                BlockTableRecord ms =
                    tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                // Circles have their sign flipped once more after the side test, then the offset
                // curves are made by AutoCAD from the signed distance.
                DBObjectCollection dbobjectCollection = curve.GetOffsetCurves(amountvalue);

                // Every resulting curve is appended to model space and registered with the
                // transaction; the source curve is left as it is.
                foreach (Curve curve2 in dbobjectCollection)
                {
                    ms.AppendEntity(curve2);
                    tr.AddNewlyCreatedDBObject(curve2, true);
                }

                tr.Commit();
            }
        }

        #endregion

        #region   这是实体坐标变更的扩展


        /// <summary>
        /// 这是变更实体的位置
        /// </summary>
        /// <param name="aEntity"></param>
        /// <param name="_PointFrom"></param>
        /// <param name="_PointTo"></param>
        public static void MoveBetween(this Entity aEntity, Point3d _PointFrom, Point3d _PointTo)
        {
            // New entities not yet in a database are moved directly by a displacement from
            // _PointFrom to _PointTo, so (0,0) to (5,2) shifts by (5,2). Database-resident ones
            // are passed to EntityExtensions.MoveEntity by ObjectId, with To before From in its
            // arguments.
            if (aEntity.IsNewObject)
            {
                Vector3d vector3D = _PointFrom.GetVectorTo(_PointTo);
                Matrix3d matrix3D = Matrix3d.Displacement(vector3D);
                aEntity.TransformBy(matrix3D);
            }
            else
            {
                // 变更实体的位置
                EntityExtensions.MoveEntity(aEntity.ObjectId, _PointTo, _PointFrom);
            }
        }

        #endregion

        #region   防止重复的扩展

        /// <summary>
        /// 这是判断防止标注重合的方法
        /// </summary>
        /// <param name="aDBTextList"></param>
        /// <param name="aDBText"></param>
        /// <param name="alength"></param>
        /// <returns></returns>
        public static bool ContainsSimilarText(this List<DBText> aDBTextList, DBText aDBText, double alength = 15)
        {
            // Returns false for an empty list.
            bool flag = false;
            foreach (DBText tDBText in aDBTextList)
            {
                double value = tDBText.Position.DistanceTo(aDBText.Position);
                // A match needs the same text, compared exactly, and insertion points closer than
                // alength (15 by default). The first match ends the scan.
                if (tDBText.TextString == aDBText.TextString && value < alength)
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }

        #endregion  

        /// <summary>
        /// Runs once before the first use of any member, so every method depends on the licence
        /// check passing.
        /// </summary>
        static CadExtensions()
        {
            // LicenseManager.Validate throws when the TrialLicenseProvider grants no licence. A
            // throw here fails type initialisation, so later calls to any member raise
            // TypeInitializationException.
            LicenseManager.Validate(typeof(CadExtensions));
        }
    }
}
