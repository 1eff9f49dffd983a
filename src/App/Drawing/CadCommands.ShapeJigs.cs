/*
 * Interactive AutoCAD jigs for placing text and for drawing annotation shapes: a rectangle edged
 * with arcs from two corners, repeated diagonal strokes, a fixed-shape three-point chevron, and a
 * multi-point leader that ends in a tapered arrowhead. Each command method checks a StringTable
 * flag and the DrawingSettings lock, opens a transaction and calls Editor.Drag(this). Drag then
 * calls Sampler over and over to read the cursor and rebuild a preview entity held in a field, and
 * calls WorldDraw to draw that field. Afterwards the command adds the last preview, or an entity
 * built from the collected points, to model space. Data passes between Sampler and the command
 * only through instance fields, so each command here resets them before dragging, and the
 * loop-driven commands rely on Sampler to clear their running flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using App.Licensing;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using StringTable = Config.StringTable;
namespace App.Drawing
{
    public static partial class CadCommands
    {
        public partial class TextPlacementJig : DrawJig
        {
            /// <summary>
            /// Runs once, before the type is first used; LicenseManager.Validate throws a
            /// LicenseException when no license is granted, which surfaces as a
            /// TypeInitializationException and leaves the type unusable for the rest of the
            /// process.
            /// </summary>
            static TextPlacementJig()
            {
                LicenseManager.Validate(typeof(TextPlacementJig));
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw e)
            {
                e.Geometry.Draw(textEntity);
                // Returning true reports the preview as fully drawn in this pass.
                return true;
            }
            /// <summary>
            /// Drag calls this for each cursor update; when the StringTable flag is set, no point
            /// is read and only the alignment and rotation are refreshed from the stored lastPoint.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts e)
            {
                if (!StringTable.GetFlag(1148))
                {
                    JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(StringTable.Get(4844));
                    jigPromptOptions.UserInputControls = UserInputControls.Accept3dCoordinates;
                    PromptPointResult pointResult = e.AcquirePoint(jigPromptOptions);
                    // lastPoint is taken before the status check, so on cancel it holds the
                    // cancelled result's Value, and the Cancel return then ends the drag.
                    lastPoint = pointResult.Value;
                    if (pointResult.Status == PromptStatus.Cancel) return SamplerStatus.Cancel;
                    textEntity.Position = lastPoint;
                }
                // AlignmentPoint is set on every pass, even when no point was read, so it keeps
                // following lastPoint alongside Position.
                textEntity.AlignmentPoint = lastPoint;
                // Holding Ctrl while the cursor moves turns the text by PI/2 radians, i.e. 90
                // degrees counterclockwise; releasing Ctrl sets it back to 0 on the next sample.
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    textEntity.Rotation = Math.PI / 2;
                }
                else
                {
                    textEntity.Rotation = 0;
                }
                return SamplerStatus.OK;
            }
        }
        /// <summary>
        /// The LicenseProvider attribute names the provider that LicenseManager.Validate consults
        /// in the static constructor below; if no license is granted there, the type cannot be
        /// initialized.
        /// </summary>
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public class RectangleJig : DrawJig
        {
            /// <summary>
            /// Cloud vertices in walk order around the rectangle; this field is cleared and
            /// refilled on each large enough sample.
            /// </summary>
            List<Point3d> vertices = new List<Point3d>();
            /// <summary>
            /// Picked with GetPoint before dragging; Sampler uses it as the rubber-band base point
            /// and as one rectangle corner.
            /// </summary>
            Point3d firstCorner;
            Point3d secondCorner;
            /// <summary>
            /// The cloud shown by WorldDraw and added by DrawRectangle; it is replaced only when a
            /// sample passes the size threshold.
            /// </summary>
            Polyline outline;
            static RectangleJig()
            {
                LicenseManager.Validate(typeof(RectangleJig));
            }
            /// <summary>
            /// Picks a first corner, drags the opposite corner while previewing the cloud, then
            /// adds the last cloud built to model space.
            /// </summary>
            [CommandMethod("EIYX")]
            public void DrawRectangle()
            {
                if (StringTable.GetFlag(1152)) return;
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor editor = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    editor.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                using (Transaction ac = db.TransactionManager.StartTransaction())
                {
                    CadCommands.CreateLayers();
                    // The fields are reset on each run so that a cloud from an earlier run on this
                    // instance cannot pass the vertex check below.
                    firstCorner = new Point3d();
                    secondCorner = new Point3d();
                    outline = new Polyline();
                    vertices = new List<Point3d>();
                    PromptPointOptions pointOpts = new PromptPointOptions(StringTable.Get(4852));
                    // AllowNone lets Enter return PromptStatus.None, which the next check handles
                    // like a cancel.
                    pointOpts.AllowNone = true;
                    PromptPointResult pointResult = editor.GetPoint(pointOpts);
                    // Returning inside the using block disposes the uncommitted transaction, which
                    // aborts it.
                    if (pointResult.Status != PromptStatus.OK) { editor.WriteMessage(StringTable.Get(2432)); return; }
                    firstCorner = pointResult.Value;
                    PromptResult promptResult = editor.Drag(this);
                    // The vertex check skips the add when no sample ever passed the size
                    // threshold, because outline is then still the empty Polyline created above.
                    if (promptResult.Status == PromptStatus.OK && outline.NumberOfVertices > 0)
                    {
                        EntityHelpers.AddToModelSpace(db, outline);
                    }
                    // Commit runs on every path that reaches this line, including a cancelled
                    // drag, in which case nothing was added.
                    ac.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw e)
            {
                e.Geometry.Draw(outline);

                return true;
            }
            /// <summary>
            /// ;jig运行过程中的重复循环算法
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts e)
            {
                // With the StringTable flag set, no point is read and the current outline stays as
                // it is.
                if (!StringTable.GetFlag(1156))
                {
                    Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
                    JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(StringTable.Get(4856));
                    // NullResponseAccepted lets Enter end the prompt; any status other than OK
                    // prints a message and cancels the whole drag.
                    jigPromptOptions.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                    // UseBasePoint with BasePoint draws a rubber-band line from the first corner
                    // to the cursor.
                    jigPromptOptions.UseBasePoint = true;
                    jigPromptOptions.BasePoint = firstCorner;
                    PromptPointResult pointResult = e.AcquirePoint(jigPromptOptions);
                    if (pointResult.Status != PromptStatus.OK) { editor.WriteMessage(StringTable.Get(2268)); return SamplerStatus.Cancel; }
                    secondCorner = pointResult.Value;

                    // The four branches name the corners so that walking maxpoint, minpoint,
                    // oppositePoint, sidePoint visits them in order around the rectangle; the
                    // names don't mean smallest or largest coordinates. Example: first (0,10) and
                    // second (10,0) take the first branch and give maxpoint (0,10), minpoint
                    // (10,10), oppositePoint (10,0) and sidePoint (0,0), a clockwise walk.
                    Point3d maxpoint = new Point3d();
                    Point3d minpoint = new Point3d();
                    Point3d sidePoint = new Point3d();
                    Point3d oppositePoint = new Point3d();
                    // Clockwise walks (first corner upper-left or upper-right of the second) get
                    // +1 and counterclockwise walks get -1, so the arcs fall on the same side of
                    // the outline whichever way the user drags.
                    int bulgeSign = 1;
                    if (firstCorner.Y > secondCorner.Y && firstCorner.X < secondCorner.X)
                    {
                        bulgeSign = 1;
                        maxpoint = firstCorner;
                        oppositePoint = secondCorner;
                        sidePoint = new Point3d(maxpoint.X, oppositePoint.Y, firstCorner.Z);
                        minpoint = new Point3d(oppositePoint.X, maxpoint.Y, firstCorner.Z);
                    }
                    else if (firstCorner.Y < secondCorner.Y && firstCorner.X > secondCorner.X)
                    {
                        bulgeSign = -1;
                        sidePoint = firstCorner;
                        minpoint = secondCorner;
                        maxpoint = new Point3d(sidePoint.X, minpoint.Y, firstCorner.Z);
                        oppositePoint = new Point3d(minpoint.X, sidePoint.Y, firstCorner.Z);
                    }
                    else if (firstCorner.Y < secondCorner.Y && firstCorner.X < secondCorner.X)
                    {
                        bulgeSign = -1;
                        oppositePoint = firstCorner;
                        maxpoint = secondCorner;
                        sidePoint = new Point3d(maxpoint.X, oppositePoint.Y, firstCorner.Z);
                        minpoint = new Point3d(oppositePoint.X, maxpoint.Y, firstCorner.Z);
                    }
                    else
                    {
                        // This branch also catches corners with equal X or equal Y, meaning a
                        // rectangle of zero width or zero height.
                        bulgeSign = 1;
                        minpoint = firstCorner;
                        sidePoint = secondCorner;
                        maxpoint = new Point3d(sidePoint.X, minpoint.Y, firstCorner.Z);
                        oppositePoint = new Point3d(minpoint.X, sidePoint.Y, firstCorner.Z);
                    }

                    // At 50 or less, nothing is rebuilt and outline keeps the previous cloud; that
                    // cloud is what gets added if the pick ends here.
                    int diagonalLength = ValueExtensions.ToInt(firstCorner.DistanceTo(secondCorner));
                    if (diagonalLength > 50)
                    {
                        //把每条边都进行等分
                        List<Point3d> topLine = (Point3dExtensions.GetPointsAlongLine(maxpoint, minpoint, DrawingSettings.CloudArcLength * DrawingSettings.DrawingScale / 100, 90, 110));
                        List<Point3d> rightLine = (Point3dExtensions.GetPointsAlongLine(minpoint, oppositePoint, DrawingSettings.CloudArcLength * DrawingSettings.DrawingScale / 100, 90, 110));
                        List<Point3d> bottomLine = (Point3dExtensions.GetPointsAlongLine(oppositePoint, sidePoint, DrawingSettings.CloudArcLength * DrawingSettings.DrawingScale / 100, 90, 110));
                        List<Point3d> leftLine = (Point3dExtensions.GetPointsAlongLine(sidePoint, maxpoint, DrawingSettings.CloudArcLength * DrawingSettings.DrawingScale / 100, 90, 110));
                        // The list is a field reused across samples, so it must be cleared before
                        // it is refilled.
                        vertices.Clear();
                        // Each loop stops before its side's last point; consecutive sides share a
                        // corner, so when the lists end on their end points no corner is added
                        // twice, and Closed later supplies the final segment.
                        for (int j = 0; j < topLine.Count - 1; j++)
                        {
                            vertices.Add(topLine[j]);
                        }
                        for (int j = 0; j < rightLine.Count - 1; j++)
                        {
                            vertices.Add(rightLine[j]);
                        }
                        for (int j = 0; j < bottomLine.Count - 1; j++)
                        {
                            vertices.Add(bottomLine[j]);
                        }
                        for (int j = 0; j < leftLine.Count - 1; j++)
                        {
                            vertices.Add(leftLine[j]);
                        }
                        // A fresh Polyline is built on each sample and assigned to outline only at
                        // the end, so WorldDraw draws a finished shape.
                        Polyline poly = new Polyline();
                        for (int j = 0; j < vertices.Count; j++)
                        {
                            // Even-indexed vertices taper from narrow to wide and odd-indexed ones
                            // from wide to narrow, so the widths alternate from arc to arc. A
                            // bulge of 0.6 is tan(θ/4), which gives an included angle of about 124
                            // degrees per arc.
                            if (j % 2 == 0)
                            {
                                // AddVertexAt(0, ...) inserts at the front, so list order A, B, C
                                // becomes polyline order C, B, A, and each bulge applies to its
                                // segment in that reversed direction.
                                poly.AddVertexAt(0, CadExtensions.ToPoint2d(vertices[j]), bulgeSign * 0.6, DrawingSettings.CloudNarrowWidth * DrawingSettings.DrawingScale / 100, DrawingSettings.CloudWideWidth * DrawingSettings.DrawingScale / 100);
                            }
                            else
                            {
                                poly.AddVertexAt(0, CadExtensions.ToPoint2d(vertices[j]), bulgeSign * 0.6, DrawingSettings.CloudWideWidth * DrawingSettings.DrawingScale / 100, DrawingSettings.CloudNarrowWidth * DrawingSettings.DrawingScale / 100);
                            }
                        }
                        // Closed adds the segment from the last vertex back to the first, and that
                        // segment takes its bulge and widths from the last vertex.
                        poly.Closed = true;
                        CadExtensions.SetLayer(poly, DrawingSettings.AnnotationLayer);
                        outline = poly;
                    }
                }
                return SamplerStatus.OK;
            }
        }
        /// <summary>
        /// Same license check pattern as RectangleJig. The command places one short diagonal stroke
        /// per pick until the user presses Enter or cancels.
        /// </summary>
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public class MarkerJig : DrawJig
        {
            /// <summary>
            /// The latest point accepted in Sampler; DrawMarkers reads it after Drag returns OK.
            /// </summary>
            Point3d lastClick;
            Polyline previewLine;
            /// <summary>
            /// Only Sampler clears this flag, and clearing it is the only way out of the loop in
            /// DrawMarkers.
            /// </summary>
            bool isRunning;
            /// <summary>
            /// Every accepted point; once the list is non-empty it switches the prompt text and
            /// supplies the rubber-band base point.
            /// </summary>
            List<Point3d> placedPoints;
            /// <summary>
            /// Set by DrawMarkers before each Drag and read by Sampler as the prompt message.
            /// </summary>
            string promptText;
            static MarkerJig()
            {
                LicenseManager.Validate(typeof(MarkerJig));
            }
            [CommandMethod("EIYCHBJ")]
            public void DrawMarkers()
            {
                if (StringTable.GetFlag(1160)) return;
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor editor = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    editor.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                lastClick = new Point3d();
                previewLine = new Polyline();
                isRunning = true;
                placedPoints = new List<Point3d>();
                using (Transaction tran = db.TransactionManager.StartTransaction())
                {
                    //进入命令增加轮廓线图层
                    EntityHelpers.EnsureLayer(db, DrawingSettings.DimensionLayer, StringTable.Get(2528), 3, LineWeight.LineWeight015, true, StringTable.Get(2560));

                    // Two placeholder vertices give the preview its segment and width; Sampler
                    // moves them with SetPointAt, which needs both vertices to exist already. The
                    // width is 8 * DrawingScale / 25, so DrawingScale 100 gives 32.
                    previewLine.AddVertexAt(0, new Point2d(0, 0), 0, 8 * DrawingSettings.DrawingScale / 25, 8 * DrawingSettings.DrawingScale / 25);
                    previewLine.AddVertexAt(1, new Point2d(1, 1), 0, 8 * DrawingSettings.DrawingScale / 25, 8 * DrawingSettings.DrawingScale / 25);

                    CadExtensions.SetLayer(previewLine, DrawingSettings.DimensionLayer);
                    // Each pass runs one Drag; all strokes share this single transaction.
                    while (isRunning)
                    {
                        if (placedPoints.Count == 0) promptText = StringTable.Get(4860);
                        else promptText = StringTable.Get(4864);

                        // An OK status means Sampler accepted a point into lastClick.
                        PromptResult promptResult = editor.Drag(this);
                        if (promptResult.Status == PromptStatus.OK)
                        {
                            placedPoints.Add(lastClick);
                            Polyline p = new Polyline();
                            Point2d min, max;
                            // Same geometry as the preview in Sampler: the half-size is 8.5 * 2 *
                            // DrawingScale / 25, so at DrawingScale 100 a stroke runs from (x-68,
                            // y-68) to (x+68, y+68), and with Ctrl held it runs from (x-68, y+68)
                            // to (x+68, y-68). Ctrl is read again here, when Drag returns.
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                            {
                                min = new Point2d(lastClick.X - 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y + 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                                max = new Point2d(lastClick.X + 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y - 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                            }
                            else
                            {
                                min = new Point2d(lastClick.X - 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y - 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                                max = new Point2d(lastClick.X + 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y + 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                            }
                            p.AddVertexAt(0, min, 0, 8 * DrawingSettings.DrawingScale / 25, 8 * DrawingSettings.DrawingScale / 25);
                            p.AddVertexAt(1, max, 0, 8 * DrawingSettings.DrawingScale / 25, 8 * DrawingSettings.DrawingScale / 25);

                            CadExtensions.SetLayer(p, DrawingSettings.DimensionLayer);
                            EntityHelpers.AddToModelSpace(db, p);
                            // QueueForGraphicsFlush makes each added stroke show on screen while
                            // the transaction stays open for the next pick.
                            tran.TransactionManager.QueueForGraphicsFlush();
                        }
                    }
                    // This line is reached only after Sampler clears isRunning; committing keeps
                    // every stroke placed before Enter or cancel.
                    tran.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw e)
            {
                e.Geometry.Draw(previewLine);

                return true;
            }
            protected override SamplerStatus Sampler(JigPrompts e)
            {
                if (!StringTable.GetFlag(1164))
                {
                    Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
                    JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(promptText);
                    jigPromptOptions.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                    // The first pick has no base point; later picks draw a rubber band from the
                    // last placed point.
                    if (placedPoints.Count > 0)
                    {
                        jigPromptOptions.UseBasePoint = true;
                        jigPromptOptions.BasePoint = placedPoints[placedPoints.Count - 1];
                    }
                    PromptPointResult pointResult = e.AcquirePoint(jigPromptOptions);
                    // Cancel stops the loop in DrawMarkers and cancels this Drag.
                    if (pointResult.Status == PromptStatus.Cancel) { isRunning = false; editor.WriteMessage(StringTable.Get(2268)); return SamplerStatus.Cancel; }
                    if (pointResult.Status == PromptStatus.OK)
                    {
                        isRunning = true;
                        lastClick = pointResult.Value;

                        Point2d min, max;
                        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            min = new Point2d(lastClick.X - 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y + 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                            max = new Point2d(lastClick.X + 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y - 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                        }
                        else
                        {
                            min = new Point2d(lastClick.X - 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y - 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                            max = new Point2d(lastClick.X + 8.5 * 2 * DrawingSettings.DrawingScale / 25, lastClick.Y + 8.5 * 2 * DrawingSettings.DrawingScale / 25);
                        }
                        // SetPointAt moves the two placeholder vertices of previewLine onto the
                        // new diagonal.
                        previewLine.SetPointAt(0, min);
                        previewLine.SetPointAt(1, max);
                        return SamplerStatus.OK;
                    }
                }
                // Reached for statuses other than OK and Cancel, such as None from Enter (allowed
                // by NullResponseAccepted), and when the StringTable flag is set; in every such
                // case the loop in DrawMarkers ends.
                isRunning = false;
                return SamplerStatus.Cancel;
            }
        }
        /// <summary>
        /// One drag places a fixed-size chevron whose lowest vertex is at the picked point.
        /// </summary>
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public class ChevronJig : DrawJig
        {
            Point3d startPoint;
            Polyline previewPolyline;
            static ChevronJig()
            {
                LicenseManager.Validate(typeof(ChevronJig));
            }
            [CommandMethod("EIDH")]
            public void DrawChevron()
            {
                // Unlike the other commands in this file, this body runs only when its StringTable
                // flag is set.
                if (StringTable.GetFlag(1168))
                {
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    Database db = doc.Database;
                    Editor editor = doc.Editor;
                    if (DrawingSettings.CommandsLocked == 1)
                    {
                        editor.WriteMessage(DrawingSettings.UnlicensedMessage);
                        return;
                    }
                    startPoint = new Point3d();
                    previewPolyline = new Polyline();

                    using (Transaction ac = db.TransactionManager.StartTransaction())
                    {
                        PromptResult promptResult = editor.Drag(this);
                        // On OK, the last preview built by Sampler becomes the stored entity; any
                        // other status aborts the transaction and nothing is added.
                        if (promptResult.Status == PromptStatus.OK)
                        {
                            EntityHelpers.AddToModelSpace(db, previewPolyline);
                            ac.Commit();
                        }
                        else
                        {
                            ac.Abort();
                        }
                    }
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw e)
            {
                e.Geometry.Draw(previewPolyline);
                return true;
            }

            /// <summary>
            /// ;jig运行过程中的重复循环算法
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts e)
            {
                if (!StringTable.GetFlag(1172))
                {
                    Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
                    // A new polyline is made on each sample so that vertices don't pile up;
                    // because it is replaced before the prompt, a cancelled sample leaves it
                    // empty, and DrawChevron then doesn't add it.
                    previewPolyline = new Polyline();
                    JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(StringTable.Get(2160));
                    jigPromptOptions.UserInputControls = UserInputControls.Accept3dCoordinates;
                    PromptPointResult pointResult = e.AcquirePoint(jigPromptOptions);

                    // startPoint is taken before the cancel check, as in TextPlacementJig.
                    startPoint = pointResult.Value;
                    if (pointResult.Status == PromptStatus.Cancel) return SamplerStatus.Cancel;
                    // The 100d literal forces floating division, so DrawingScale 50 gives 0.5
                    // rather than 0.
                    double scaleFactor = DrawingSettings.DrawingScale / 100d;
                    double baseX = startPoint.X;
                    double baseY = startPoint.Y;
                    // These are offsets from the pick, scaled by scaleFactor. At scaleFactor 1, a
                    // pick at (0,0) gives left (-250, 250), middle (0, 0) and right (500, 600), so
                    // the right arm is longer and steeper than the left one.
                    double leftX = baseX - scaleFactor * 250;
                    double leftY = baseY + scaleFactor * 250;
                    double rightX = baseX + scaleFactor * 500;
                    double rightY = baseY + scaleFactor * 600;
                    Point2d leftPoint = new Point2d(leftX, leftY);
                    Point2d midPoint = new Point2d(baseX, baseY);
                    Point2d rightPoint = new Point2d(rightX, rightY);

                    // Constant width 25 * scaleFactor; the vertices are Point2d, so the pick's Z
                    // value is not used.
                    previewPolyline.AddVertexAt(0, leftPoint, 0, scaleFactor * 25, scaleFactor * 25);
                    previewPolyline.AddVertexAt(1, midPoint, 0, scaleFactor * 25, scaleFactor * 25);
                    previewPolyline.AddVertexAt(2, rightPoint, 0, scaleFactor * 25, scaleFactor * 25);

                    CadExtensions.SetLayer(previewPolyline, DrawingSettings.AnnotationLayer);
                }
                return SamplerStatus.OK;
            }
        }
        /// <summary>
        /// Collects leader points one pick at a time and, after Enter, builds a polyline that ends
        /// in a tapered arrowhead at the last pick.
        /// </summary>
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public class PolylineLeaderJig : DrawJig
        {
            Point3d cursorPoint;
            Polyline mainPolyline;
            Polyline previewOutline;
            /// <summary>
            /// The loop flag, which only Sampler clears.
            /// </summary>
            bool isCollecting;
            /// <summary>
            /// False after a cancel, which tells the command to discard the points; true when Enter
            /// ended the input, which tells it to build.
            /// </summary>
            bool isPointAccepted;
            List<Point3d> points;
            string promptText;
            static PolylineLeaderJig()
            {
                LicenseManager.Validate(typeof(PolylineLeaderJig));
            }
            [CommandMethod("EIJT")]
            public void DrawLeaderPolyline()
            {
                if (StringTable.GetFlag(1176)) return;
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor editor = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    editor.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                cursorPoint = new Point3d();
                mainPolyline = new Polyline();
                previewOutline = new Polyline();
                points = new List<Point3d>();
                isCollecting = true;
                isPointAccepted = false;
                PromptPointOptions pointOpts = new PromptPointOptions(StringTable.Get(4852));
                PromptPointResult pointRes = editor.GetPoint(pointOpts);
                // Only a Cancel status ends the command at this prompt.
                if (pointRes.Status == PromptStatus.Cancel) { editor.WriteMessage(StringTable.Get(2432)); return; }
                // The first point is stored before dragging, so Sampler can read points[Count - 1]
                // as its base point.
                points.Add(pointRes.Value);

                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    //进入命令增加轮廓线图层
                    EntityHelpers.EnsureLayer(db, DrawingSettings.SymbolLayer, StringTable.Get(2528), 4, LineWeight.LineWeight015, true, StringTable.Get(2592));

                    while (isCollecting)
                    {
                        if (points.Count == 1) promptText = StringTable.Get(2244);
                        else promptText = StringTable.Get(4868);

                        PromptResult promptResult = editor.Drag(this);
                        if (promptResult.Status == PromptStatus.OK)
                        {
                            // cursorPoint was set by Sampler during this Drag.
                            points.Add(cursorPoint);
                        }
                    }
                    if (isPointAccepted)
                    {
                        int count = points.Count;
                        if (count > 1)
                        {
                            // The arrow-base point is derived by MoveTowards from the last two
                            // picks and a distance of DrawingScale / 50 * 150, which is 300 at
                            // DrawingScale 100.
                            Point3d arrowPoint = Point3dExtensions.MoveTowards(points[count - 1], points[count - 2], DrawingSettings.DrawingScale / 50 * 150, true);
                            // Every pick except the last becomes a zero-width vertex.
                            for (int j = 0; j < points.Count - 1; j++)
                            {
                                mainPolyline.AddVertexAt(j, CadExtensions.ToPoint2d(points[j]), 0, 0, 0);
                            }
                            // The arrow-base vertex starts at width DrawingScale / 50 * 40 (80 at
                            // DrawingScale 100) and ends at 0, so its segment narrows to a point
                            // at the final pick. Example: picks P0, P1, P2 give vertices P0, P1,
                            // A, P2.
                            mainPolyline.AddVertexAt(count - 1, CadExtensions.ToPoint2d(arrowPoint), 0, DrawingSettings.DrawingScale / 50 * 40, 0);
                            mainPolyline.AddVertexAt(count, CadExtensions.ToPoint2d(points[count - 1]), 0, 0, 0);

                            CadExtensions.SetLayer(mainPolyline, DrawingSettings.SymbolLayer);
                            EntityHelpers.AddToModelSpace(db, mainPolyline);

                            t.Commit();
                        }
                        else
                        {
                            // With a single point (Enter before a second pick), nothing is built.
                            t.Abort();
                        }
                    }
                    else
                    {
                        // After a cancel, all collected points are discarded.
                        t.Abort();
                    }
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw e)
            {
                e.Geometry.Draw(previewOutline);

                return true;
            }
            /// <summary>
            /// ;jig运行过程中的重复循环算法
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts e)
            {
                if (!StringTable.GetFlag(1180))
                {
                    Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
                    JigPromptPointOptions jigPromptOptions = new JigPromptPointOptions(promptText);
                    jigPromptOptions.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                    jigPromptOptions.UseBasePoint = true;
                    // The rubber band always starts at the latest collected point.
                    jigPromptOptions.BasePoint = points[points.Count - 1];
                    PromptPointResult pointResult = e.AcquirePoint(jigPromptOptions);
                    // Cancel discards the whole leader, because isPointAccepted becomes false.
                    if (pointResult.Status == PromptStatus.Cancel) { editor.WriteMessage(StringTable.Get(2268)); isPointAccepted = false; isCollecting = false; return SamplerStatus.Cancel; }
                    Polyline preview;
                    if (pointResult.Status == PromptStatus.OK)
                    {
                        isCollecting = true;
                        isPointAccepted = true;
                        cursorPoint = pointResult.Value;
                        preview = new Polyline();
                    }
                    else
                    {
                        // Any other status, such as None from Enter, ends the loop but leaves
                        // isPointAccepted true so the command builds from the picks made so far;
                        // returning Cancel keeps this cursor point out of the list.
                        isCollecting = false;
                        isPointAccepted = true;
                        return SamplerStatus.Cancel;
                    }

                    int count = points.Count;
                    // count is at least 1 here, because the command adds the first point before
                    // Drag.
                    if (count > 0)
                    {
                        // The preview mirrors the final build but treats the cursor as the last
                        // pick, so the arrowhead follows the cursor.
                        Point3d arrowPoint = Point3dExtensions.MoveTowards(cursorPoint, points[count - 1], DrawingSettings.DrawingScale / 50 * 150, true);
                        for (int j = 0; j < points.Count; j++)
                        {
                            preview.AddVertexAt(j, CadExtensions.ToPoint2d(points[j]), 0, 0, 0);
                        }
                        preview.AddVertexAt(count, CadExtensions.ToPoint2d(arrowPoint), 0, DrawingSettings.DrawingScale / 50 * 40, 0);
                        preview.AddVertexAt(count + 1, CadExtensions.ToPoint2d(cursorPoint), 0, 0, 0);
                        CadExtensions.SetLayer(preview, DrawingSettings.SymbolLayer);
                        previewOutline = preview;
                    }
                }
                return SamplerStatus.OK;
            }
        }
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public partial class LineFrameJig : DrawJig
        {
            /// <summary>
            /// The state of LineFrameJig: two points, five Line entities and the isActive flag.
            /// </summary>
            Point3d firstPoint;
            Point3d secondPoint;
            Line baseLine;
            Line startTickOne;
            Line startTickTwo;
            Line endTickOne;
            Line endTickTwo;
            bool isActive;
        }
    }
}
