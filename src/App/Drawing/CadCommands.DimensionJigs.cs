/*
 * Provides four AutoCAD commands that place or reposition dimensions. Each is built on a nested
 * DrawJig: the command method fills the jig's own fields, then hands that same instance to
 * Editor.Drag. The aligned, rotated and angular commands follow one sequence. They check the lock
 * flag, collect fixed points from prompts and open a transaction. They then ensure the dimension
 * layer and build a preview entity on it, with a style picked from the drawing scale. Sampler
 * writes the cursor into the preview and WorldDraw draws it; an OK drag adds the entity to the
 * current space and commits, and any other result aborts. The fourth command edits selected
 * aligned and rotated dimensions in place after a drag, in one of two ways chosen by the Ctrl key.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.GraphicsInterface;
using AcTransaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using System.Collections.Generic;
namespace  App.Drawing
{
    
    
    public static partial class CadCommands
    {
        
        public partial class AlignedDimensionJig : Autodesk.AutoCAD.EditorInput.DrawJig
        {
            /// <summary>
            /// Static constructor that runs once, before the type is first used, and asks
            /// LicenseManager to validate the type. If Validate throws, the type initializer fails
            /// and every later use of the type throws as well.
            /// </summary>
            static AlignedDimensionJig()
            {
                LicenseManager.Validate(typeof(AlignedDimensionJig));
            }

            /// <summary>
            /// An instance command: AutoCAD creates one instance of the declaring class per
            /// document, so this jig and its fields persist between runs in the same document. That
            /// is why the points are reset at the start of each run.
            /// </summary>
            [Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EIDQBZH")]
            public void RunAlignedDimension()
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                // When the shared lock flag equals 1, the command only writes the unlicensed
                // message and returns, before any prompt, transaction or entity exists.
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // Clears points left over from an earlier run in this document; the Sampler
                // overwrites the cursor point on every sample.
                AlignedCursorPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                AlignedFirstPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                AlignedSecondPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.EditorInput.PromptPointOptions opt = new Autodesk.AutoCAD.EditorInput.PromptPointOptions(Language.Specify_first_origin);
                Autodesk.AutoCAD.EditorInput.PromptPointResult res = ed.GetPoint(opt);

                // Only Cancel ends the command here; any other status, OK included, stores
                // res.Value as the first origin.
                if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                    return;
                else
                    AlignedFirstPoint = res.Value;

                // The second prompt reuses the options with the first origin as base point, so a
                // rubber-band line is drawn from it while the second origin is picked.
                opt.UseBasePoint = true;
                opt.BasePoint = AlignedFirstPoint;
                opt.Message = Language.Specify_second_origin;
                res = ed.GetPoint(opt);

                if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                    return;
                else
                    AlignedSecondPoint = res.Value;

                // The transaction stays open across the whole drag; what is created inside it is
                // kept only by Commit after an OK drag and is dropped by Abort otherwise.
                using (AcTransaction tr = db.TransactionManager.StartTransaction())
                {
                    // Ensures the dimension layer in db before the preview is placed on it. The
                    // preview starts at color index 3 and becomes ByLayer (256) only after the
                    // drag is accepted.
                    EntityHelpers.EnsureLayer(db, DrawingSettings.DimensionLayer, "CONTINUOUS", 3, Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight015, true, "0");

                    PreviewAlignedDimension = new Autodesk.AutoCAD.DatabaseServices.AlignedDimension();
                    CadExtensions.SetLayer(PreviewAlignedDimension, DrawingSettings.DimensionLayer);
                    CadExtensions.SetColorIndex(PreviewAlignedDimension, 3);

                    // Picks style and text height from the drawing scale read as an integer.
                    // Scales 25, 50 and 150 multiply BaseTextHeight by scale/100; every other
                    // value, 100 included, uses DimStyle100 with the unscaled height. Example:
                    // scale 150 with BaseTextHeight 2.5 gives DimStyle150 at 3.75, while scale 75
                    // falls to DimStyle100 at 2.5.
                    if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 25)
                    {
                        PreviewAlignedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle25, DrawingSettings.BaseTextHeight * 0.25);
                    }
                    else if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 50)
                    {
                        PreviewAlignedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle50, DrawingSettings.BaseTextHeight * 0.5);
                    }
                    else if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 150)
                    {
                        PreviewAlignedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle150, DrawingSettings.BaseTextHeight * 1.5);
                    }
                    else
                    {
                        PreviewAlignedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle100, DrawingSettings.BaseTextHeight);
                    }

                    // Drag runs the Sampler/WorldDraw loop on this same instance, so the points
                    // and the preview set above are exactly what the jig reads.
                    Autodesk.AutoCAD.EditorInput.PromptResult resx = ed.Drag(this);

                    if (resx.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // Color 256 is ByLayer, so the placed dimension takes the dimension
                        // layer's color instead of the preview color. AddToCurrentSpace runs
                        // inside this transaction, before Commit.
                        CadExtensions.SetColorIndex(PreviewAlignedDimension, 256);
                        EntityHelpers.AddToCurrentSpace(db, PreviewAlignedDimension);
                        // Queues a graphics flush so the new dimension is shown once the
                        // transaction commits.
                        tr.TransactionManager.QueueForGraphicsFlush();
                        tr.Commit();
                    }
                    else
                        tr.Abort();
                }
            }

            /// <summary>
            /// Draws the preview on each jig redraw; during the drag the preview is not yet in the
            /// database, so this is how it is shown. Returning true reports the drawing as
            /// complete.
            /// </summary>
            protected override bool WorldDraw(WorldDraw draw)
            {
                draw.Geometry.Draw(PreviewAlignedDimension);
                return true;
            }

            /// <summary>
            /// Runs for each cursor sample. It reads one point and returns Cancel if the user
            /// cancelled; otherwise it sets both origins and the dimension-line point on the
            /// preview. It never returns NoChange, so every sample is reported as a change.
            /// </summary>
            protected override Autodesk.AutoCAD.EditorInput.SamplerStatus Sampler(Autodesk.AutoCAD.EditorInput.JigPrompts prompts)
            {
                Autodesk.AutoCAD.EditorInput.JigPromptPointOptions prOp = new Autodesk.AutoCAD.EditorInput.JigPromptPointOptions(Language.Dimension_position);
                // Accept3dCoordinates lets typed input carry full 3D coordinates.
                prOp.UserInputControls = Autodesk.AutoCAD.EditorInput.UserInputControls.Accept3dCoordinates;

                Autodesk.AutoCAD.EditorInput.PromptPointResult prRes = prompts.AcquirePoint(prOp);

                // Stored before the status check, so on cancel the field still holds the value
                // just returned.
                AlignedCursorPoint = prRes.Value;

                if (prRes.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                {
                    return Autodesk.AutoCAD.EditorInput.SamplerStatus.Cancel;
                }
                // The two origins come from the prompts and stay fixed; only DimLinePoint follows
                // the cursor and sets where the dimension line sits.
                PreviewAlignedDimension.XLine1Point = AlignedFirstPoint;
                PreviewAlignedDimension.XLine2Point = AlignedSecondPoint;
                PreviewAlignedDimension.DimLinePoint = AlignedCursorPoint;

                return Autodesk.AutoCAD.EditorInput.SamplerStatus.OK;

            }
        }

        /// <summary>
        /// Names the provider that LicenseManager.Validate in the static constructor consults for
        /// this type.
        /// </summary>
        [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public class RotatedDimensionJig : Autodesk.AutoCAD.EditorInput.DrawJig
        {
            /// <summary>
            /// Cursor point from the latest sample; like the two origins it is reset at the start
            /// of each run.
            /// </summary>
            Autodesk.AutoCAD.Geometry.Point3d RotatedCursorPoint;
            Autodesk.AutoCAD.Geometry.Point3d RotatedFirstPoint;
            Autodesk.AutoCAD.Geometry.Point3d RotatedSecondPoint;
            /// <summary>
            /// Preview built in RunRotatedDimension and drawn by WorldDraw; after an OK drag this
            /// same object is added to the drawing.
            /// </summary>
            Autodesk.AutoCAD.DatabaseServices.RotatedDimension PreviewRotatedDimension;

            /// <summary>
            /// Same one-time license check as AlignedDimensionJig, run before the type is first
            /// used.
            /// </summary>
            static RotatedDimensionJig()
            {
                LicenseManager.Validate(typeof(RotatedDimensionJig));
            }

            /// <summary>
            /// Follows the prompt, layer, style and drag sequence of RunAlignedDimension, but
            /// builds a RotatedDimension whose rotation the Sampler chooses from the cursor.
            /// </summary>
            [Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EIXXBZH")]
            public void RunRotatedDimension()
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                // A lock flag of 1 stops the command before any prompt.
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                RotatedCursorPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                RotatedFirstPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                RotatedSecondPoint = new Autodesk.AutoCAD.Geometry.Point3d();

                Autodesk.AutoCAD.EditorInput.PromptPointOptions opt = new Autodesk.AutoCAD.EditorInput.PromptPointOptions(Language.Specify_first_origin);
                Autodesk.AutoCAD.EditorInput.PromptPointResult res = ed.GetPoint(opt);

                // Only Cancel stops the command; other statuses keep res.Value as the first
                // origin.
                if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                    return;
                else
                    RotatedFirstPoint = res.Value;

                // Rubber-band base point for picking the second origin.
                opt.UseBasePoint = true;
                opt.BasePoint = RotatedFirstPoint;
                opt.Message = Language.Specify_second_origin;
                res = ed.GetPoint(opt);

                if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                    return;
                else
                    RotatedSecondPoint = res.Value;



                // Open across the drag: Commit after an OK drag keeps the new dimension, and Abort
                // otherwise discards it.
                using (AcTransaction tr = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.DimensionLayer, "CONTINUOUS", 3, Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight015, true, "0");

                    PreviewRotatedDimension = new Autodesk.AutoCAD.DatabaseServices.RotatedDimension();
                    CadExtensions.SetLayer(PreviewRotatedDimension, DrawingSettings.DimensionLayer);
                    CadExtensions.SetColorIndex(PreviewRotatedDimension, 3);

                    // Same mapping as the aligned command. Integer scales 25, 50 and 150 choose
                    // their own style with BaseTextHeight times 0.25, 0.5 or 1.5; any other value
                    // uses DimStyle100 with BaseTextHeight.
                    if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 25)
                    {
                        PreviewRotatedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle25, DrawingSettings.BaseTextHeight * 0.25);
                    }
                    else if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 50)
                    {
                        PreviewRotatedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle50, DrawingSettings.BaseTextHeight * 0.5);
                    }
                    else if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 150)
                    {
                        PreviewRotatedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle150, DrawingSettings.BaseTextHeight * 1.5);
                    }
                    else
                    {
                        PreviewRotatedDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle100, DrawingSettings.BaseTextHeight);
                    }



                    // Drives Sampler and WorldDraw on this instance until the user accepts or
                    // cancels.
                    Autodesk.AutoCAD.EditorInput.PromptResult resx = ed.Drag(this);

                    if (resx.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // Switches to ByLayer and adds the entity inside the transaction before
                        // committing.
                        CadExtensions.SetColorIndex(PreviewRotatedDimension, 256);
                        EntityHelpers.AddToCurrentSpace(db, PreviewRotatedDimension);
                        tr.TransactionManager.QueueForGraphicsFlush();
                        tr.Commit();
                    }
                    else
                        tr.Abort();
                }
            }

            /// <summary>
            /// Draws the preview on each redraw while it is still outside the database.
            /// </summary>
            protected override bool WorldDraw(WorldDraw draw)
            {
                draw.Geometry.Draw(PreviewRotatedDimension);
                return true;
            }

            /// <summary>
            /// Besides placing the dimension line, chooses between horizontal and vertical
            /// measurement from where the cursor's Y lies relative to the two origins.
            /// </summary>
            protected override Autodesk.AutoCAD.EditorInput.SamplerStatus Sampler(Autodesk.AutoCAD.EditorInput.JigPrompts prompts)
            {
                Autodesk.AutoCAD.EditorInput.JigPromptPointOptions prOp = new Autodesk.AutoCAD.EditorInput.JigPromptPointOptions(Language.Dimension_position);
                prOp.UserInputControls = Autodesk.AutoCAD.EditorInput.UserInputControls.Accept3dCoordinates;

                Autodesk.AutoCAD.EditorInput.PromptPointResult prRes = prompts.AcquirePoint(prOp);

                // Assigned before the cancel check, like the aligned jig.
                RotatedCursorPoint = prRes.Value;

                if (prRes.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                {
                    return Autodesk.AutoCAD.EditorInput.SamplerStatus.Cancel;
                }
                else
                {
                    // Offsets of the cursor Y from each origin's Y; their product is negative only
                    // when the cursor Y lies strictly between the two origins.
                    double firstOffsetY = RotatedCursorPoint.Y - RotatedFirstPoint.Y;
                    double secondOffsetY = RotatedCursorPoint.Y - RotatedSecondPoint.Y;

                    // Rotation 0 gives a horizontal dimension line measuring the X distance, and
                    // π/2 a vertical one measuring the Y distance. Example: origins at Y 0 and 10
                    // with the cursor at Y 5 give 5 × −5 = −25, so π/2; the cursor at Y 15 gives
                    // 15 × 5 = 75, so 0. A cursor Y equal to either origin makes the product 0 and
                    // keeps rotation 0.
                    if (firstOffsetY * secondOffsetY < 0) PreviewRotatedDimension.Rotation = Math.PI / 2; else PreviewRotatedDimension.Rotation = 0.0;
                }

                // Origins are rewritten on every sample, even though they do not change, so the
                // preview always matches the fields.
                PreviewRotatedDimension.XLine1Point = RotatedFirstPoint;
                PreviewRotatedDimension.XLine2Point = RotatedSecondPoint;
                PreviewRotatedDimension.DimLinePoint = RotatedCursorPoint;

                return Autodesk.AutoCAD.EditorInput.SamplerStatus.OK;

            }
        }

        /// <summary>
        /// Provider consulted by the static constructor's license check for this type.
        /// </summary>
        [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public class AngularDimensionJig : Autodesk.AutoCAD.EditorInput.DrawJig
        {
            /// <summary>
            /// Follows the cursor in Sampler; the other four points are computed once in
            /// RunAngularDimension before the drag.
            /// </summary>
            Autodesk.AutoCAD.Geometry.Point3d AngularArcPoint;
            /// <summary>
            /// Intersection of the two picked segments, used as the start of the first extension
            /// line.
            /// </summary>
            Autodesk.AutoCAD.Geometry.Point3d AngularIntersectionPoint;
            Autodesk.AutoCAD.Geometry.Point3d AngularFirstArcPoint;
            /// <summary>
            /// Holds the same value as AngularIntersectionPoint, so both extension lines start at
            /// the intersection.
            /// </summary>
            Autodesk.AutoCAD.Geometry.Point3d AngularSecondVertex;
            Autodesk.AutoCAD.Geometry.Point3d AngularSecondArcPoint;
            /// <summary>
            /// Preview drawn during the drag and, after an OK drag, added to the drawing.
            /// </summary>
            Autodesk.AutoCAD.DatabaseServices.LineAngularDimension2 PreviewAngularDimension;

            /// <summary>
            /// One-time license validation before first use of the type.
            /// </summary>
            static AngularDimensionJig()
            {
                LicenseManager.Validate(typeof(AngularDimensionJig));
            }

            /// <summary>
            /// Builds a LineAngularDimension2 from two picks on Line or Polyline entities. It finds
            /// the segment under each pick, intersects the two segments and derives an end point
            /// for each extension line before dragging the arc position.
            /// </summary>
            [Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EIJDBZH")]
            public void RunAngularDimension()
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // Resets fields kept from an earlier run in this document.
                AngularArcPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                AngularIntersectionPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                AngularFirstArcPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                AngularSecondVertex = new Autodesk.AutoCAD.Geometry.Point3d();
                AngularSecondArcPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                // Start and end of the segment found for each pick. They stay at the origin if the
                // picked entity is neither an exact Line nor an exact Polyline.
                Autodesk.AutoCAD.Geometry.Point3d ps1 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d pe1 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d ps2 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d pe2 = new Autodesk.AutoCAD.Geometry.Point3d();


                // Allows Line and Polyline; the false argument also admits classes derived from
                // them, while the branches below compare exact types.
                Autodesk.AutoCAD.EditorInput.PromptEntityOptions peo = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions(Language.Select_first_line);
                peo.SetRejectMessage(Language.Must_select_line);
                peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Line), false);
                peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), false);

                Autodesk.AutoCAD.EditorInput.PromptEntityResult per = ed.GetEntity(peo);

                // Any status other than OK, not only Cancel, ends the command.
                if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;

                Autodesk.AutoCAD.DatabaseServices.ObjectId entity_id1 = per.ObjectId;
                // The point clicked on the entity. It chooses the polyline segment and, for this
                // first pick, sets the distance delta used below.
                Autodesk.AutoCAD.Geometry.Point3d pt1 = per.PickedPoint;
                // The entity's geometry is copied into ps1 and pe1 before Commit, so nothing
                // opened here is used after the block.
                using (AcTransaction tr = db.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity line_entity = tr.GetObject(entity_id1, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;

                    // For a plain Line, the whole line is the segment.
                    if (line_entity.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.Line))
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line l = line_entity as Autodesk.AutoCAD.DatabaseServices.Line;
                        ps1 = l.StartPoint;
                        pe1 = l.EndPoint;
                    }
                    else if (line_entity.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.Polyline))
                    {
                        Autodesk.AutoCAD.DatabaseServices.Polyline pl = line_entity as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        // The polyline point closest to the pick, without extension, is tested
                        // against each segment to find which segment was picked.
                        Autodesk.AutoCAD.Geometry.Point3d cp = pl.GetClosestPointTo(pt1, false);

                        // An open polyline with N vertices has N−1 segments and a closed one has
                        // N; the modulo wraps the last segment back to vertex 0. Example: a closed
                        // polyline with 4 vertices tests 0–1, 1–2, 2–3 and 3–0.
                        for (int i = 0; i < pl.NumberOfVertices - (pl.Closed ? 0 : 1); i++)
                        {
                            Autodesk.AutoCAD.Geometry.Point3d pa = pl.GetPoint3dAt(i);
                            Autodesk.AutoCAD.Geometry.Point3d pb = pl.GetPoint3dAt((i + 1) % pl.NumberOfVertices);

                            // Each segment is tested as a temporary straight Line between its
                            // vertices, with 1.0 passed to IsOnLine. The loop has no break, so if
                            // several segments pass, for example at a shared vertex, the last one
                            // wins.
                            if (Point3dExtensions.IsOnLine(cp, new Autodesk.AutoCAD.DatabaseServices.Line(pa, pb), 1.0))
                            {
                                ps1 = pa;
                                pe1 = pb;
                            }
                        }
                    }

                    // Ends the read-only transaction after the points are copied.
                    tr.Commit();
                }

                // Reuses the same options and allowed classes for the second pick, changing only
                // the message.
                peo.Message = Language.Select_second_line;
                per = ed.GetEntity(peo);
                // Again, any non-OK status ends the command.
                if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;

                Autodesk.AutoCAD.DatabaseServices.ObjectId entity_id2 = per.ObjectId;
                Autodesk.AutoCAD.Geometry.Point3d pt2 = per.PickedPoint;
                // Same segment search as for the first pick, filling ps2 and pe2; pt2 only chooses
                // the segment and does not affect delta.
                using (AcTransaction tr = db.TransactionManager.StartTransaction())
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity line_entity = tr.GetObject(entity_id2, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;

                    if (line_entity.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.Line))
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line l = line_entity as Autodesk.AutoCAD.DatabaseServices.Line;
                        ps2 = l.StartPoint;
                        pe2 = l.EndPoint;
                    }
                    else if (line_entity.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.Polyline))
                    {
                        Autodesk.AutoCAD.DatabaseServices.Polyline pl = line_entity as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        Autodesk.AutoCAD.Geometry.Point3d cp = pl.GetClosestPointTo(pt2, false);

                        for (int i = 0; i < pl.NumberOfVertices - (pl.Closed ? 0 : 1); i++)
                        {
                            Autodesk.AutoCAD.Geometry.Point3d pa = pl.GetPoint3dAt(i);
                            Autodesk.AutoCAD.Geometry.Point3d pb = pl.GetPoint3dAt((i + 1) % pl.NumberOfVertices);

                            if (Point3dExtensions.IsOnLine(cp, new Autodesk.AutoCAD.DatabaseServices.Line(pa, pb), 1.0))
                            {
                                ps2 = pa;
                                pe2 = pb;
                            }
                        }
                    }

                    tr.Commit();
                }

                // Temporary Lines, never added to the database, built only so IntersectionPoint
                // can work on the two segments.
                Autodesk.AutoCAD.DatabaseServices.Line l1 = new Autodesk.AutoCAD.DatabaseServices.Line(ps1, pe1);
                Autodesk.AutoCAD.DatabaseServices.Line l2 = new Autodesk.AutoCAD.DatabaseServices.Line(ps2, pe2);
                AngularIntersectionPoint = ValueExtensions.IntersectionPoint(l1, l2);
                AngularSecondVertex = AngularIntersectionPoint;
                // Distance from the intersection to the first pick, passed for both extension-line
                // ends. Example: intersection (0,0,0) and pt1 (3,4,0) give delta 5.
                double delta = AngularIntersectionPoint.DistanceTo(pt1);
                // Each extension-line end comes from MoveTowards, called with the vertex, the
                // midpoint of that pick's segment and delta.
                AngularFirstArcPoint = Point3dExtensions.MoveTowards(AngularIntersectionPoint, Point3dExtensions.GetMidpoint(ps1, pe1), delta, true);
                AngularSecondArcPoint = Point3dExtensions.MoveTowards(AngularSecondVertex, Point3dExtensions.GetMidpoint(ps2, pe2), delta, true);
                // Opens the transaction that spans layer setup, preview creation and the drag.
                using (AcTransaction tr = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.DimensionLayer, "CONTINUOUS", 3, Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight015, true, "0");

                    PreviewAngularDimension = new Autodesk.AutoCAD.DatabaseServices.LineAngularDimension2();
                    CadExtensions.SetLayer(PreviewAngularDimension, DrawingSettings.DimensionLayer);
                    CadExtensions.SetColorIndex(PreviewAngularDimension, 3);

                    // Same scale-to-style mapping as the other two placement commands.
                    if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 25)
                    {
                        PreviewAngularDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle25, DrawingSettings.BaseTextHeight * 0.25);
                    }
                    else if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 50)
                    {
                        PreviewAngularDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle50, DrawingSettings.BaseTextHeight * 0.5);
                    }
                    else if (ValueExtensions.ToInt(DrawingSettings.DrawingScale) == 150)
                    {
                        PreviewAngularDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle150, DrawingSettings.BaseTextHeight * 1.5);
                    }
                    else
                    {
                        PreviewAngularDimension.DimensionStyle = EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle100, DrawingSettings.BaseTextHeight);
                    }

                    // Commit follows only an OK drag; any other result aborts, and the preview is
                    // never added.
                    Autodesk.AutoCAD.EditorInput.PromptResult resx = ed.Drag(this);

                    if (resx.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // ByLayer color, then added to the current space inside the transaction.
                        CadExtensions.SetColorIndex(PreviewAngularDimension, 256);
                        EntityHelpers.AddToCurrentSpace(db, PreviewAngularDimension);
                        tr.TransactionManager.QueueForGraphicsFlush();
                        tr.Commit();
                    }
                    else
                        tr.Abort();
                }
            }

            /// <summary>
            /// Shows the preview on each redraw of the drag.
            /// </summary>
            protected override bool WorldDraw(WorldDraw draw)
            {
                draw.Geometry.Draw(PreviewAngularDimension);
                return true;
            }

            /// <summary>
            /// Only the arc point follows the cursor; the four extension-line points are written
            /// again from the fields on each sample.
            /// </summary>
            protected override Autodesk.AutoCAD.EditorInput.SamplerStatus Sampler(Autodesk.AutoCAD.EditorInput.JigPrompts prompts)
            {
                Autodesk.AutoCAD.EditorInput.JigPromptPointOptions prOp = new Autodesk.AutoCAD.EditorInput.JigPromptPointOptions(Language.Dimension_position);
                prOp.UserInputControls = Autodesk.AutoCAD.EditorInput.UserInputControls.Accept3dCoordinates;

                Autodesk.AutoCAD.EditorInput.PromptPointResult prRes = prompts.AcquirePoint(prOp);

                // Assigned before the cancel check.
                AngularArcPoint = prRes.Value;

                if (prRes.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                {
                    return Autodesk.AutoCAD.EditorInput.SamplerStatus.Cancel;
                }


                PreviewAngularDimension.XLine1Start = AngularIntersectionPoint;
                PreviewAngularDimension.XLine1End = AngularFirstArcPoint;
                PreviewAngularDimension.XLine2Start = AngularSecondVertex;
                PreviewAngularDimension.XLine2End = AngularSecondArcPoint;
                // ArcPoint places the dimension arc at the cursor, which also decides which angle
                // between the two lines is measured.
                PreviewAngularDimension.ArcPoint = AngularArcPoint;
                return Autodesk.AutoCAD.EditorInput.SamplerStatus.OK;

            }
        }

        [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public partial class DimensionMirrorJig : Autodesk.AutoCAD.EditorInput.DrawJig
        {
            /// <summary>
            /// Point read after the drag to reposition the selected dimensions; set to the origin
            /// at the start of each run.
            /// </summary>
            Autodesk.AutoCAD.Geometry.Point3d CurrentPoint;
            /// <summary>
            /// Selected aligned dimensions, opened for read in the command's transaction and edited
            /// in place.
            /// </summary>
            List<Autodesk.AutoCAD.DatabaseServices.AlignedDimension> AlignedDimensions;
            /// <summary>
            /// Clones of the aligned dimensions, taken before any edit; this method never adds them
            /// to the database.
            /// </summary>
            List<Autodesk.AutoCAD.DatabaseServices.AlignedDimension> ClonedAlignedDimensions;
            List<Autodesk.AutoCAD.DatabaseServices.RotatedDimension> RotatedDimensions;
            /// <summary>
            /// Clones of the rotated dimensions; only the first one's Rotation is read, to choose
            /// how the Ctrl branch moves the rotated dimensions.
            /// </summary>
            List<Autodesk.AutoCAD.DatabaseServices.RotatedDimension> ClonedRotatedDimensions;
            /// <summary>
            /// Latest selection result; only its object ids are read.
            /// </summary>
            Autodesk.AutoCAD.EditorInput.SelectionSet SelectedEntities;
            /// <summary>
            /// Selects dimensions and drags. Without Ctrl, their dimension lines move to the final
            /// point; with Ctrl held when the drag ends, their extension-line origins move instead.
            /// </summary>
            [Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EIBZHQQ")]
            public void RunDimensionMirror()
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

                // Lock flag of 1 stops the command before any prompt.
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // New lists each run, so dimensions from an earlier run in this document do not
                // carry over.
                CurrentPoint = new Autodesk.AutoCAD.Geometry.Point3d();
                RotatedDimensions = new List<Autodesk.AutoCAD.DatabaseServices.RotatedDimension>();
                AlignedDimensions = new List<Autodesk.AutoCAD.DatabaseServices.AlignedDimension>();
                ClonedRotatedDimensions = new List<Autodesk.AutoCAD.DatabaseServices.RotatedDimension>();
                ClonedAlignedDimensions = new List<Autodesk.AutoCAD.DatabaseServices.AlignedDimension>();


                // The selection is unfiltered, so any entity can be picked; the loop below keeps
                // only exact AlignedDimension and RotatedDimension objects and ignores the rest.
                Autodesk.AutoCAD.EditorInput.PromptSelectionOptions prso = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();

                prso.MessageForAdding = Language.Select_aligned_dimensions;
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult prsr = ed.GetSelection(prso);

                // A non-OK selection ends the command.
                if (prsr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    return;
                else
                    SelectedEntities = prsr.Value;

                using (AcTransaction tr = db.TransactionManager.StartTransaction())
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId oId in SelectedEntities.GetObjectIds())
                    {
                        // Opened ForRead with openErased set to true. The objects stay open
                        // through the drag and are upgraded to write only when they are changed.
                        Autodesk.AutoCAD.DatabaseServices.Entity en = tr.GetObject(oId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, true) as Autodesk.AutoCAD.DatabaseServices.Entity;

                        // Exact type comparison, so classes derived from these dimension types are
                        // skipped.
                        if (en.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.AlignedDimension))
                        {
                            // The clone is taken before any edit, so it keeps the pre-edit values.
                            ClonedAlignedDimensions.Add(en.Clone() as Autodesk.AutoCAD.DatabaseServices.AlignedDimension);
                            Autodesk.AutoCAD.DatabaseServices.AlignedDimension ald = en as Autodesk.AutoCAD.DatabaseServices.AlignedDimension;
                            AlignedDimensions.Add(ald);
                        }
                        else if (en.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.RotatedDimension))
                        {
                            ClonedRotatedDimensions.Add(en.Clone() as Autodesk.AutoCAD.DatabaseServices.RotatedDimension);
                            Autodesk.AutoCAD.DatabaseServices.RotatedDimension ald = en as Autodesk.AutoCAD.DatabaseServices.RotatedDimension;
                            RotatedDimensions.Add(ald);
                        }
                    }


                    // The drag runs while every kept dimension is still open in this transaction.
                    Autodesk.AutoCAD.EditorInput.PromptResult resx = ed.Drag(this);

                    if (resx.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        // Reads the Ctrl state at the moment the drag returns, not during the
                        // drag.
                        if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                        {

                            if (ClonedRotatedDimensions.Count > 0)
                            {
                                // The first rotated dimension's rotation, in degrees, decides the
                                // branch for every rotated dimension. Rotation 0 gives 0°, which
                                // passes IsWithin with 0.0 and 2.0, so the Y branch runs; rotation
                                // π/2 gives 90° and the X branch.
                                if (ValueExtensions.IsWithin(ValueExtensions.RadiansToDegrees(ClonedRotatedDimensions[0].Rotation), 0.0, 2.0))
                                {
                                    foreach (Autodesk.AutoCAD.DatabaseServices.RotatedDimension en in RotatedDimensions)
                                    {
                                        en.UpgradeOpen();
                                        // Both origins take the final point's Y and keep their own
                                        // X and Z. Example: origin (5,2,0) with final Y 8 becomes
                                        // (5,8,0).
                                        en.XLine1Point = new Autodesk.AutoCAD.Geometry.Point3d(en.XLine1Point.X, CurrentPoint.Y, en.XLine1Point.Z);
                                        en.XLine2Point = new Autodesk.AutoCAD.Geometry.Point3d(en.XLine2Point.X, CurrentPoint.Y, en.XLine2Point.Z);
                                        en.DowngradeOpen();
                                    }
                                }
                                else
                                {
                                    foreach (Autodesk.AutoCAD.DatabaseServices.RotatedDimension en in RotatedDimensions)
                                    {
                                        en.UpgradeOpen();
                                        // Both origins take the final point's X and keep their own
                                        // Y and Z.
                                        en.XLine1Point = new Autodesk.AutoCAD.Geometry.Point3d(CurrentPoint.X, en.XLine1Point.Y, en.XLine1Point.Z);
                                        en.XLine2Point = new Autodesk.AutoCAD.Geometry.Point3d(CurrentPoint.X, en.XLine2Point.Y, en.XLine2Point.Z);
                                        en.DowngradeOpen();
                                    }
                                }
                            }

                            if (AlignedDimensions.Count > 0)
                            {
                                // Temporary line through the first aligned dimension's two
                                // origins; with extension on, its closest point to the final point
                                // is the perpendicular foot on the infinite line.
                                Autodesk.AutoCAD.DatabaseServices.Line l = new Autodesk.AutoCAD.DatabaseServices.Line(AlignedDimensions[0].XLine1Point, AlignedDimensions[0].XLine2Point);
                                Autodesk.AutoCAD.Geometry.Point3d pt = l.GetClosestPointTo(CurrentPoint, true);

                                // Offset from the final point to that foot. Subtracting it moves
                                // every aligned dimension by the same vector, so the first one's
                                // origin line passes through the final point. Example: origins
                                // (0,0,0) and (10,0,0) with final point (4,3,0) give foot (4,0,0),
                                // offset (0,−3,0) and new origins (0,3,0) and (10,3,0).
                                double offx = pt.X - CurrentPoint.X;
                                double offy = pt.Y - CurrentPoint.Y;
                                double offz = pt.Z - CurrentPoint.Z;

                                for (int i = 0; i < AlignedDimensions.Count; i++)
                                {
                                    // Upgraded to write only for the edit, then downgraded back to
                                    // read.
                                    AlignedDimensions[i].UpgradeOpen();
                                    AlignedDimensions[i].XLine1Point = new Autodesk.AutoCAD.Geometry.Point3d(AlignedDimensions[i].XLine1Point.X - offx, AlignedDimensions[i].XLine1Point.Y - offy, AlignedDimensions[i].XLine1Point.Z - offz);
                                    AlignedDimensions[i].XLine2Point = new Autodesk.AutoCAD.Geometry.Point3d(AlignedDimensions[i].XLine2Point.X - offx, AlignedDimensions[i].XLine2Point.Y - offy, AlignedDimensions[i].XLine2Point.Z - offz);
                                    AlignedDimensions[i].DowngradeOpen();
                                }
                            }
                        }
                        else
                        {
                            // Without Ctrl, each kept dimension's dimension line moves to the
                            // final point and its color becomes ByLayer; origins are left
                            // unchanged, and the color is set only in this branch.
                            foreach (Autodesk.AutoCAD.DatabaseServices.AlignedDimension en in AlignedDimensions)
                            {
                                en.UpgradeOpen();
                                en.DimLinePoint = CurrentPoint;
                                CadExtensions.SetColorIndex(en, 256);
                                en.DowngradeOpen();
                            }
                            foreach (Autodesk.AutoCAD.DatabaseServices.RotatedDimension en in RotatedDimensions)
                            {
                                en.UpgradeOpen();
                                en.DimLinePoint = CurrentPoint;
                                CadExtensions.SetColorIndex(en, 256);
                                en.DowngradeOpen();
                            }
                        }
                        // Commit keeps the edits; a drag that does not end with OK aborts before
                        // any dimension has been changed.
                        tr.Commit();

                    }
                    else
                        tr.Abort();
                }



            }

            
            
        }
    }

    
}
