/*
 * Adds interactive AutoCAD commands that each ask for a first point, drag a live preview to a
 * second point, and add the resulting symbol entities to model space, repeating until the user
 * presses Escape or Enter. Each command runs its whole loop inside one transaction, resets the
 * jig's entity fields on every pass, and passes the jig to Editor.Drag. During the drag, AutoCAD
 * calls Sampler to rebuild the geometry from the cursor and WorldDraw to show it. Sampler and the
 * command loop share a boolean flag: Sampler clears it on cancel or a non-point reply, which ends
 * the loop once Drag returns. All sizes scale with DrawingSettings.DrawingScale, and each of the
 * three commands first checks DrawingSettings.CommandsLocked and makes sure its layers exist.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using App.Licensing;


namespace App.Drawing
{
    public static partial class CadCommands
    {
        public partial class LineFrameJig : DrawJig
        {
            /// <summary>
            /// This is an instance command method, so the jig's own fields carry the picked points
            /// and preview entities between this loop, Sampler and WorldDraw.
            /// </summary>
            [CommandMethod("EIDCHX")]
            public void DrawTickedLine()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;

                Editor ed = doc.Editor;

                // A value of 1 stops the command before any transaction or layer work is done;
                // only the configured message is printed.
                if (DrawingSettings.CommandsLocked == 1)
                {

                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // One transaction spans every pass of the loop, so all entities drawn in this run
                // are committed together when the loop ends.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Both layers are created or checked before the first drag, because Sampler
                    // assigns the preview entities to them by name.
                    EntityHelpers.EnsureLayer(db, DrawingSettings.SymbolLayer, "Continuous", 4, LineWeight.LineWeight015, true, "Normal");
                    EntityHelpers.EnsureLayer(db, DrawingSettings.CenterLineLayer, "Continuous", 230, LineWeight.LineWeight015, true, "Çizgitipi");
                    // Set before the loop starts. Sampler may clear it during Drag, and the prompt
                    // branches below clear it on Escape or Enter.
                    isActive = true;
                    while (isActive)
                    {
                        // Fresh points and entities on every pass, so the next drag never changes
                        // entities that an earlier pass already added to model space.
                        firstPoint = new Point3d();
                        secondPoint = new Point3d();
                        baseLine = new Line();
                        startTickOne = new Line();
                        startTickTwo = new Line();
                        endTickOne = new Line();
                        endTickTwo = new Line();
                        PromptPointOptions options = new PromptPointOptions("Birinci Noktayı Gösteriniz:");
                        // With AllowNone, Enter at the first prompt returns None, which ends the
                        // command without a message; Escape returns Cancel and prints one.
                        options.AllowNone = true;
                        PromptPointResult startPointres = ed.GetPoint(options);
                        if (startPointres.Status == PromptStatus.Cancel)
                        {
                            ed.WriteMessage("Kapandı");
                            isActive = false;
                        }
                        else if (startPointres.Status == PromptStatus.None)
                        {
                            isActive = false;
                        }
                        else
                        {
                            firstPoint = startPointres.Value;
                            // Drag calls Sampler for each cursor read and WorldDraw to render. It
                            // returns OK only when a second point is accepted.
                            PromptResult drag = ed.Drag(this);
                            if (drag.Status == PromptStatus.OK)
                            {
                                // The same five objects shown during the drag are added, carrying
                                // the geometry and layers set by the last Sampler call.
                                EntityHelpers.AddToModelSpace(db, baseLine);
                                EntityHelpers.AddToModelSpace(db, startTickOne);

                                EntityHelpers.AddToModelSpace(db, startTickTwo);

                                EntityHelpers.AddToModelSpace(db, endTickOne);

                                EntityHelpers.AddToModelSpace(db, endTickTwo);
                                // Queues a screen update, so the added entities appear while the
                                // transaction stays open for further passes.
                                tr.TransactionManager.QueueForGraphicsFlush();
                            }
                        }
                    }
                    // Reached only after the flag turns false; commits everything added over all
                    // passes.
                    tr.Commit();
                }
            }
            /// <summary>
            /// Draws the five entities as the latest Sampler call left them; returning true means
            /// no per-viewport drawing is requested.
            /// </summary>
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                draw.Geometry.Draw(baseLine);
                draw.Geometry.Draw(startTickOne);
                draw.Geometry.Draw(startTickTwo);
                draw.Geometry.Draw(endTickOne);
                draw.Geometry.Draw(endTickTwo);
                return true;
            }
            /// <summary>
            /// Takes the cursor as the second point and rebuilds a straight line plus two short
            /// cross ticks near each end. At DrawingScale 100, the tick bases sit 200 and 300 units
            /// in from each end, and each tick reaches 150 units to either side of the path.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                Point3d nearEndPoint = new Point3d();
                Point3d farEndPoint = new Point3d();
                Point3d nearStartPoint = new Point3d();
                Point3d farStartPoint = new Point3d();
                Point3dCollection startTickBase = new Point3dCollection();

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nİkinci Noktayı Gösteriniz:");
                // NullResponseAccepted lets Enter end the drag. That reply is not OK, so it falls
                // to the second check below and also ends the command loop.
                jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |
                    UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                // Draws the rubber band from the first picked point to the cursor.
                jigOpts.UseBasePoint = true;
                jigOpts.BasePoint = firstPoint;
                PromptPointResult dres = prompts.AcquirePoint(jigOpts);
                // Escape ends the drag and, by clearing the flag, the whole command loop.
                if (dres.Status == PromptStatus.Cancel)
                {
                    ed.WriteMessage("Kapandı");
                    isActive = false;
                    return SamplerStatus.Cancel;
                }
                if (dres.Status != PromptStatus.OK)
                {
                    isActive = false;
                    return SamplerStatus.Cancel;
                }
                // Set back to true so that a valid sample keeps the loop running.
                isActive = true;
                secondPoint = dres.Value;

                baseLine.StartPoint = firstPoint;
                baseLine.EndPoint = secondPoint;

                // Each end gets two points along the line, at 200 and 300 scaled units from that
                // end; with DrawingScale 50 these become 100 and 150 units.
                nearStartPoint = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 200 * DrawingSettings.DrawingScale / 100, true);
                farStartPoint = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 300 * DrawingSettings.DrawingScale / 100, true);
                nearEndPoint = Point3dExtensions.MoveTowards(secondPoint, firstPoint, 200 * DrawingSettings.DrawingScale / 100, true);
                farEndPoint = Point3dExtensions.MoveTowards(secondPoint, firstPoint, 300 * DrawingSettings.DrawingScale / 100, true);

                startTickBase = new Point3dCollection();
                startTickBase.Add(nearStartPoint);
                startTickBase.Add(farStartPoint);

                // The two offset calls differ only in the sign of the distance (+150 and −150
                // scaled). Each tick joins the points at the same index in both results.
                Point3dCollection startTickEnds = EntityExtensions.OffsetSegments(startTickBase, 150 * DrawingSettings.DrawingScale / 100);

                Point3dCollection startTickOtherEnds = EntityExtensions.OffsetSegments(startTickBase, -150 * DrawingSettings.DrawingScale / 100);

                startTickOne.StartPoint = startTickEnds[0];
                startTickOne.EndPoint = startTickOtherEnds[0];

                startTickTwo.StartPoint = startTickEnds[1];
                startTickTwo.EndPoint = startTickOtherEnds[1];
                Point3dCollection endTickEnds, endTickOtherEnds;
                Point3dCollection endTickBase = new Point3dCollection();

                // The end ticks mirror the start ticks, measured from the second point back toward
                // the first.
                endTickBase.Add(nearEndPoint);
                endTickBase.Add(farEndPoint);

                endTickEnds = EntityExtensions.OffsetSegments(endTickBase, 150 * DrawingSettings.DrawingScale / 100);

                endTickOtherEnds = EntityExtensions.OffsetSegments(endTickBase, -150 * DrawingSettings.DrawingScale / 100);
                endTickOne.StartPoint = endTickEnds[0];
                endTickOne.EndPoint = endTickOtherEnds[0];

                endTickTwo.StartPoint = endTickEnds[1];
                endTickTwo.EndPoint = endTickOtherEnds[1];

                // The base line goes on the center-line layer and the four ticks on the symbol
                // layer; the command ensured both before dragging.
                CadExtensions.SetLayer(baseLine, DrawingSettings.CenterLineLayer);
                CadExtensions.SetLayer(startTickOne, DrawingSettings.SymbolLayer);

                CadExtensions.SetLayer(startTickTwo, DrawingSettings.SymbolLayer);

                CadExtensions.SetLayer(endTickOne, DrawingSettings.SymbolLayer);

                CadExtensions.SetLayer(endTickTwo, DrawingSettings.SymbolLayer);
                // Returns OK on every valid sample, so the preview is redrawn after each cursor
                // read.
                return SamplerStatus.OK;
            }

            /// <summary>
            /// Runs once, before the type is first used. LicenseManager.Validate throws if the
            /// type's license provider grants no license, and a throw here leaves the type
            /// unusable.
            /// </summary>
            static LineFrameJig()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(LineFrameJig));
            }
        }

        /// <summary>
        /// Names the license provider that LicenseManager.Validate in this type's static
        /// constructor consults.
        /// </summary>
        [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
        public class ArrowPolylineJig : DrawJig
        {
            /// <summary>
            /// Point from the first prompt; Sampler uses it as the drag base point and as one
            /// anchor of the symbol.
            /// </summary>
            Point3d firstPoint;

            /// <summary>
            /// The latest cursor point, stored by Sampler.
            /// </summary>
            Point3d secondPoint;

            /// <summary>
            /// Preview and result polyline. Sampler disposes it and puts a newly built one in its
            /// place on every sample, and the command adds whichever instance is current when Drag
            /// returns.
            /// </summary>
            Polyline arrowPolyline;

            /// <summary>
            /// Loop flag shared with Sampler, which clears it on Escape or any non-point reply.
            /// </summary>
            bool isSampling;

            [CommandMethod("EIPDX")]
            public void DrawArrowPolyline()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;

                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {

                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Only the symbol layer is needed, because Sampler puts the polyline on it.
                    EntityHelpers.EnsureLayer(db, DrawingSettings.SymbolLayer, "Continuous", 4, LineWeight.LineWeight015, true, "Normal");
                    isSampling = true;
                    while (isSampling)
                    {
                        firstPoint = new Point3d();
                        secondPoint = new Point3d();
                        // Gives the first Sampler call an object to dispose before it assigns the
                        // newly built polyline.
                        arrowPolyline = new Polyline();
                        PromptPointOptions options = new PromptPointOptions("Birinci Noktayı Gösteriniz:");
                        options.AllowNone = true;
                        PromptPointResult startPointres = ed.GetPoint(options);
                        if (startPointres.Status == PromptStatus.Cancel)
                        {

                            ed.WriteMessage("Kapandı");
                            isSampling = false;
                        }
                        else if (startPointres.Status == PromptStatus.None)
                        {
                            isSampling = false;
                        }
                        else
                        {

                            firstPoint = startPointres.Value;
                            PromptResult drag = ed.Drag(this);
                            if (drag.Status == PromptStatus.OK)
                            {
                                // Adds the polyline from the last Sampler call, not the one
                                // created at the top of this pass, since Sampler has replaced it.
                                EntityHelpers.AddToModelSpace(db, arrowPolyline);
                                tr.TransactionManager.QueueForGraphicsFlush();
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                draw.Geometry.Draw(arrowPolyline);
                return true;
            }
            /// <summary>
            /// Builds a six-vertex polyline along the picked line. It has an end point placed from
            /// each picked point, straight runs to a short break around the middle, and two peaks
            /// inside the break. At DrawingScale 100, the end points use a distance of −70, the
            /// break reaches 34 units to each side of the middle, and the peaks lie on segments
            /// offset 55 units.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {

                Point3d midPoint;
                Point3d lineStart;
                Point3d breakStart;
                Point3dCollection firstHalf;
                Point3dCollection secondHalf;
                Point3dCollection firstHalfOffset;

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nİkinci Noktayı Gösteriniz:");

                jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |

                    UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);

                jigOpts.UseBasePoint = true;

                jigOpts.BasePoint = firstPoint;
                PromptPointResult dres = prompts.AcquirePoint(jigOpts);
                if (dres.Status == PromptStatus.Cancel)
                {
                    ed.WriteMessage("Kapandı");
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                if (dres.Status != PromptStatus.OK)
                {
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                isSampling = true;
                secondPoint = dres.Value;
                // Called with 0.5 and false instead of a scaled distance and true; the result is
                // used as the centre of the break.
                midPoint = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 0.5, false);
                // The negative distance here has the opposite sign to the distances used for the
                // break points.
                lineStart = Point3dExtensions.MoveTowards(firstPoint, secondPoint, -70 * DrawingSettings.DrawingScale / 100, true);
                breakStart = Point3dExtensions.MoveTowards(midPoint, firstPoint, 34 * DrawingSettings.DrawingScale / 100, true);
                Point3d lineEnd = Point3dExtensions.MoveTowards(secondPoint, firstPoint, -70 * DrawingSettings.DrawingScale / 100, true);
                Point3d breakEnd = Point3dExtensions.MoveTowards(midPoint, secondPoint, 34 * DrawingSettings.DrawingScale / 100, true);
                firstHalf = new Point3dCollection();
                firstHalf.Add(breakStart);
                firstHalf.Add(midPoint);

                // Each half of the break is offset by the same 55 scaled units, and the 0.5 point
                // of that half's offset segment becomes a peak vertex. The two halves list their
                // points toward the middle from opposite ends.
                firstHalfOffset = EntityExtensions.OffsetSegments(firstHalf, 55 * DrawingSettings.DrawingScale / 100);


                Point3d firstPeak = Point3dExtensions.MoveTowards(firstHalfOffset[0], firstHalfOffset[1], 0.5, false);

                secondHalf = new Point3dCollection();
                secondHalf.Add(breakEnd);
                secondHalf.Add(midPoint);

                Point3dCollection secondHalfOffset = EntityExtensions.OffsetSegments(secondHalf, 55 * DrawingSettings.DrawingScale / 100);

                Point3d secondPeak = Point3dExtensions.MoveTowards(secondHalfOffset[0], secondHalfOffset[1], 0.5, false);

                Polyline breakLine = new Polyline();

                // Vertices are added in path order, from the start end through both peaks to the
                // other end. Bulge and widths are zero, so every segment is straight and thin.
                breakLine.AddVertexAt(0, CadExtensions.ToPoint2d(lineStart), 0, 0, 0);
                breakLine.AddVertexAt(1, CadExtensions.ToPoint2d(breakStart), 0, 0, 0);
                breakLine.AddVertexAt(2, CadExtensions.ToPoint2d(firstPeak), 0, 0, 0);
                breakLine.AddVertexAt(3, CadExtensions.ToPoint2d(secondPeak), 0, 0, 0);
                breakLine.AddVertexAt(4, CadExtensions.ToPoint2d(breakEnd), 0, 0, 0);
                breakLine.AddVertexAt(5, CadExtensions.ToPoint2d(lineEnd), 0, 0, 0);

                // Disposes the previous sample's polyline before the field points to the new one,
                // so only the newest object stays referenced.
                arrowPolyline.Dispose();
                arrowPolyline = breakLine;
                CadExtensions.SetLayer(arrowPolyline, DrawingSettings.SymbolLayer);
                return SamplerStatus.OK;
            }

            static ArrowPolylineJig()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(ArrowPolylineJig));
            }
        }

        [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
        public class LabeledLineJig : DrawJig
        {
            /// <summary>
            /// First picked point; it is the drag base point and the start of the line that the
            /// marks and labels are laid out from.
            /// </summary>
            Point3d firstPoint;

            Point3d secondPoint;

            /// <summary>
            /// Reference line shown in WorldDraw and recoloured in Sampler. The command adds only
            /// the two polylines and the two labels to model space.
            /// </summary>
            Line baseLine;

            /// <summary>
            /// End marks near each picked point, rebuilt and replaced on every sample.
            /// </summary>
            Polyline leftPolyline;

            Polyline rightPolyline;

            /// <summary>
            /// Two labels with placeholder text, one near each end. They are reused and changed in
            /// place on each sample.
            /// </summary>
            DBText firstLabel;

            DBText secondLabel;

            /// <summary>
            /// Loop flag shared with Sampler, cleared on Escape or any non-point reply.
            /// </summary>
            bool isSampling;

            [CommandMethod("EIPQX")]
            public void DrawLabeledLine()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;

                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {

                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Only the title layer is ensured, because Sampler puts the marks and labels
                    // on it.
                    EntityHelpers.EnsureLayer(db, DrawingSettings.TitleLayer, "Continuous", 1, LineWeight.LineWeight050, true, "Gizli");
                    isSampling = true;
                    while (isSampling)
                    {
                        firstPoint = new Point3d();
                        secondPoint = new Point3d();
                        baseLine = new Line();
                        leftPolyline = new Polyline();
                        rightPolyline = new Polyline();
                        firstLabel = new DBText();
                        secondLabel = new DBText();
                        PromptPointOptions options = new PromptPointOptions("Birinci Noktayı Gösteriniz:");
                        options.AllowNone = true;
                        PromptPointResult startPointres = ed.GetPoint(options);
                        if (startPointres.Status == PromptStatus.Cancel)
                        {

                            ed.WriteMessage("Kapandı");
                            isSampling = false;
                        }
                        else if (startPointres.Status == PromptStatus.None)
                        {
                            isSampling = false;
                        }
                        else
                        {

                            firstPoint = startPointres.Value;
                            PromptResult drag = ed.Drag(this);
                            if (drag.Status == PromptStatus.OK)
                            {
                                // Adds the marks and labels last built by Sampler.
                                EntityHelpers.AddToModelSpace(db, leftPolyline);
                                EntityHelpers.AddToModelSpace(db, rightPolyline);
                                EntityHelpers.AddToModelSpace(db, firstLabel);
                                EntityHelpers.AddToModelSpace(db, secondLabel);
                                tr.TransactionManager.QueueForGraphicsFlush();
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                draw.Geometry.Draw(baseLine);
                draw.Geometry.Draw(leftPolyline);
                draw.Geometry.Draw(rightPolyline);
                draw.Geometry.Draw(firstLabel);
                draw.Geometry.Draw(secondLabel);
                return true;
            }
            /// <summary>
            /// Rebuilds the marks and labels for the cursor point. Holding Ctrl while dragging
            /// gives three-vertex marks with an offset leg; otherwise the marks are two-vertex
            /// straight segments. In both cases the labels are rotated and placed on a path offset
            /// from the line.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {

                double normalizedAngle;
                Database db;
                Editor ed;
                ObjectId textStyleId;
                Point3d startOuter;
                Point3d endOuter;
                Point3d startInner;
                Point3d endInner;
                Point3dCollection outerPoints;
                Polyline pl1;
                Polyline pl2;

                db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                JigPromptPointOptions jigOpts = new JigPromptPointOptions("\nİkinci Noktayı Gösteriniz:");
                jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |
                    UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted);
                jigOpts.UseBasePoint = true;
                jigOpts.BasePoint = firstPoint;
                PromptPointResult dres = prompts.AcquirePoint(jigOpts);
                if (dres.Status == PromptStatus.Cancel)
                {
                    ed.WriteMessage("Kapandı");
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                if (dres.Status != PromptStatus.OK)
                {
                    isSampling = false;
                    return SamplerStatus.Cancel;
                }
                isSampling = true;
                secondPoint = dres.Value;
                baseLine.StartPoint = firstPoint;
                baseLine.EndPoint = secondPoint;
                // Colour index 252 is set by colour, so the line shows this colour whatever its
                // layer is.
                baseLine.Color = Color.FromColorIndex(ColorMethod.ByColor, 252);
                // Looks up the text style named after TextUnit.Standard; both labels share it.
                textStyleId = EntityHelpers.GetTextStyleId(db, TextUnit.Standard.ToString());
                firstLabel.TextStyleId = textStyleId;
                secondLabel.TextStyleId = textStyleId;
                firstLabel.Oblique = 0;
                secondLabel.Oblique = 0;
                firstLabel.Justify = AttachmentPoint.BottomLeft;

                secondLabel.Justify = AttachmentPoint.BottomLeft;
                firstLabel.WidthFactor = 0.7;
                secondLabel.WidthFactor = 0.7;
                // Placeholder text. At DrawingScale 100 the height is 450 units, and the width
                // factor of 0.7 narrows the characters.
                firstLabel.TextString = "##.#";
                secondLabel.TextString = "##.#";
                firstLabel.Height = 450 * DrawingSettings.DrawingScale / 100;
                secondLabel.Height = 450 * DrawingSettings.DrawingScale / 100;
                CadExtensions.SetLayer(firstLabel, DrawingSettings.TitleLayer);

                CadExtensions.SetLayer(secondLabel, DrawingSettings.TitleLayer);
                // The previous sample's polylines are disposed here. Both branches below assign
                // new ones before returning OK.
                leftPolyline.Dispose();
                rightPolyline.Dispose();
                // Read live on each sample, so pressing or releasing Ctrl during the drag switches
                // the shape at the next cursor read.
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    // Outer and inner points use −200 and +200 scaled units from each picked point
                    // along the line.
                    startOuter = Point3dExtensions.MoveTowards(firstPoint, secondPoint, -200 * DrawingSettings.DrawingScale / 100, true);
                    startInner = Point3dExtensions.MoveTowards(firstPoint, secondPoint, 200 * DrawingSettings.DrawingScale / 100, true);
                    endOuter = Point3dExtensions.MoveTowards(secondPoint, firstPoint, -200 * DrawingSettings.DrawingScale / 100, true);
                    endInner = Point3dExtensions.MoveTowards(secondPoint, firstPoint, 200 * DrawingSettings.DrawingScale / 100, true);
                    outerPoints = new Point3dCollection();

                    outerPoints.Add(startOuter);

                    outerPoints.Add(endOuter);
                    // Offsetting the two outer points by 500 scaled units gives the first vertex
                    // of each mark, so each mark starts with a leg before running along the line.
                    Point3dCollection outerOffsets = EntityExtensions.OffsetSegments(outerPoints, 500 * DrawingSettings.DrawingScale / 100);
                    pl1 = new Polyline();
                    // Equal start and end widths of 30 scaled units give a constant-width mark: 30
                    // at DrawingScale 100, 15 at 50.
                    pl1.AddVertexAt(0, CadExtensions.ToPoint2d(outerOffsets[0]), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    pl1.AddVertexAt(1, CadExtensions.ToPoint2d(startOuter), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    pl1.AddVertexAt(2, CadExtensions.ToPoint2d(startInner), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);

                    pl2 = new Polyline();
                    pl2.AddVertexAt(0, CadExtensions.ToPoint2d(outerOffsets[1]), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    pl2.AddVertexAt(1, CadExtensions.ToPoint2d(endOuter), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    pl2.AddVertexAt(2, CadExtensions.ToPoint2d(endInner), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    leftPolyline = pl1;
                    rightPolyline = pl2;
                    CadExtensions.SetLayer(leftPolyline, DrawingSettings.TitleLayer);
                    CadExtensions.SetLayer(rightPolyline, DrawingSettings.TitleLayer);

                    normalizedAngle = GeometryExtensions.GetNormalizedAngle(baseLine);
                    // When the normalized angle is above π/2 and below π, or above 3π/2, the
                    // labels turn half a turn further. For example, a normalized angle of 2.0 rad
                    // gives a rotation of about 5.14 rad.
                    if (normalizedAngle > Math.PI / 2.0 && normalizedAngle < Math.PI)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else if (normalizedAngle > Math.PI * 3 / 2)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                    }

                    double lineAngle = baseLine.Angle;
                    double side, offsetFactor;
                    // Angles in (π/2, 3π/2] pick side −1 and factor 5; other angles pick side 1
                    // and factor 1. At DrawingScale 100 the label path is offset 500 or 100 units;
                    // a line drawn right to left, with Angle π, takes the 500 case.
                    if (lineAngle > Math.PI / 2 && lineAngle <= Math.PI * 3 / 2)
                    {
                        side = -1;
                        offsetFactor = 5;
                    }
                    else
                    {
                        side = 1;
                        offsetFactor = 1;
                    }
                    Point3dCollection linePoints = new Point3dCollection();
                    {

                        linePoints.Add(firstPoint);

                        linePoints.Add(secondPoint);
                    }
                    Point3dCollection offsetPoints = EntityExtensions.OffsetSegments(linePoints, (offsetFactor * 100) * DrawingSettings.DrawingScale / 100);

                    // With side 1 and DrawingScale 100, the first label point moves −100 along the
                    // offset path and the second moves 100 toward the first; side −1 flips both
                    // signs.
                    Point3d firstLabelPoint = Point3dExtensions.MoveTowards(offsetPoints[0], offsetPoints[1], -(100 * side * 1) * DrawingSettings.DrawingScale / 100, true);

                    Point3d secondLabelPoint = Point3dExtensions.MoveTowards(offsetPoints[1], offsetPoints[0], (100 * side * 1) * DrawingSettings.DrawingScale / 100, true);
                    if (normalizedAngle > Math.PI / 2 && normalizedAngle <= Math.PI * 3 / 2)
                    {
                        // Position and AlignmentPoint get the same point, and both angle cases set
                        // them the same way.
                        firstLabel.Position = firstLabelPoint;
                        secondLabel.Position = secondLabelPoint;
                        firstLabel.AlignmentPoint = firstLabelPoint;
                        secondLabel.AlignmentPoint = secondLabelPoint;

                    }
                    else
                    {

                        firstLabel.Position = firstLabelPoint;
                        secondLabel.Position = secondLabelPoint;
                        firstLabel.AlignmentPoint = firstLabelPoint;
                        secondLabel.AlignmentPoint = secondLabelPoint;

                    }
                }
                else
                {
                    // Without Ctrl, each mark is a single segment from −200 to +200 scaled units
                    // around its picked point, with no offset leg.
                    Point3d shortStartOuter = Point3dExtensions.MoveTowards(firstPoint, secondPoint, -(200 * DrawingSettings.DrawingScale / 100), true);

                    Point3d shortStartInner = Point3dExtensions.MoveTowards(firstPoint, secondPoint, (200 * DrawingSettings.DrawingScale / 100), true);

                    Point3d shortEndOuter = Point3dExtensions.MoveTowards(secondPoint, firstPoint, -(200 * DrawingSettings.DrawingScale / 100), true);

                    Point3d shortEndInner = Point3dExtensions.MoveTowards(secondPoint, firstPoint, (200 * DrawingSettings.DrawingScale / 100), true);
                    pl1 = new Polyline();
                    pl1.AddVertexAt(0, CadExtensions.ToPoint2d(shortStartOuter), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);

                    pl1.AddVertexAt(1, CadExtensions.ToPoint2d(shortStartInner), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    pl2 = new Polyline();
                    pl2.AddVertexAt(0, CadExtensions.ToPoint2d(shortEndOuter), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);

                    pl2.AddVertexAt(1, CadExtensions.ToPoint2d(shortEndInner), 0, 30 * DrawingSettings.DrawingScale / 100, 30 * DrawingSettings.DrawingScale / 100);
                    leftPolyline = pl1;
                    rightPolyline = pl2;
                    CadExtensions.SetLayer(leftPolyline, DrawingSettings.TitleLayer);
                    CadExtensions.SetLayer(rightPolyline, DrawingSettings.TitleLayer);

                    // Same rotation rule as in the Ctrl branch, with the same angle ranges.
                    normalizedAngle = GeometryExtensions.GetNormalizedAngle(baseLine);
                    if (normalizedAngle > Math.PI / 2.0 && normalizedAngle < Math.PI)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else if (normalizedAngle > Math.PI * 3 / 2)
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine) + Math.PI;
                    }
                    else
                    {
                        firstLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                        secondLabel.Rotation = GeometryExtensions.GetNormalizedAngle(baseLine);
                    }
                    double lineAngle = baseLine.Angle;
                    double side;
                    if (lineAngle > Math.PI / 2 && lineAngle <= Math.PI * 3 / 2)
                    {
                        side = -1;
                    }
                    else
                    {
                        side = 1;
                    }
                    Point3dCollection linePoints = new Point3dCollection();
                    {

                        linePoints.Add(firstPoint);

                        linePoints.Add(secondPoint);
                    }
                    // Here the side sign goes into the offset distance itself, so the label path
                    // lies +100 or −100 scaled units from the line, depending on its direction.
                    Point3dCollection offsetPoints = EntityExtensions.OffsetSegments(linePoints, (side * 100) * DrawingSettings.DrawingScale / 100);

                    Point3d firstLabelPoint = Point3dExtensions.MoveTowards(offsetPoints[0], offsetPoints[1], -(100 * side * 1) * DrawingSettings.DrawingScale / 100, true);

                    Point3d secondLabelPoint = Point3dExtensions.MoveTowards(offsetPoints[1], offsetPoints[0], (100 * side * 1) * DrawingSettings.DrawingScale / 100, true);
                    firstLabel.Position = firstLabelPoint;
                    secondLabel.Position = secondLabelPoint;
                    firstLabel.AlignmentPoint = firstLabelPoint;
                    secondLabel.AlignmentPoint = secondLabelPoint;
                }
                return SamplerStatus.OK;
            }

            /// <summary>
            /// Same license check as the other jigs: if validation throws here, this type cannot be
            /// used.
            /// </summary>
            static LabeledLineJig()
            {
                System.ComponentModel.LicenseManager.Validate(typeof(LabeledLineJig));
            }
        }

        [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
        public partial class AlignedDimensionJig : DrawJig
        {
            /// <summary>
            /// Cursor point and two picked points for the aligned dimension jig, kept next to the
            /// preview dimension in the last field.
            /// </summary>
            Point3d AlignedCursorPoint;

            Point3d AlignedFirstPoint;

            Point3d AlignedSecondPoint;

            AlignedDimension PreviewAlignedDimension;

        }
    }
}
