/*
 * Adds AutoCAD commands for editing drawing geometry: repeated copy-and-place of a selection with
 * optional text mirroring, drag-editing of a picked polyline, line, text or dimension with a
 * floating offset label, inserting and removing polyline vertices, closing and splitting
 * polylines, replacing lines with polylines, adding a value to numeric text, and joining lines and
 * polylines into one polyline. Each command first stops with the unlicensed message when
 * DrawingSettings.CommandsLocked equals 1. The outer class and both nested jig classes call
 * LicenseManager.Validate from their static constructors. The copy command steers its loop through
 * static DrawingSettings flags, which it resets before the first drag and after each successful
 * one. The two jigs keep their state in instance fields: the command method fills them before
 * calling Editor.Drag, and during the drag Sampler updates the geometry while WorldDraw shows it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using IWshRuntimeLibrary;
using System.Reflection;
using System.ComponentModel;
using App.Licensing;

namespace App.Drawing
{
    /// <summary>
    /// Names the provider that LicenseManager.Validate consults for this type in the static
    /// constructor below.
    /// </summary>
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class EditCommands
    {
        /// <summary>
        /// Runs once, before the first command on this class is used.
        /// </summary>
        static EditCommands()
        {
            // LicenseManager.Validate throws when the provider grants no license, and an exception
            // escaping a static constructor makes every later use of the type fail with a
            // TypeInitializationException for the rest of the session.
            LicenseManager.Validate(typeof(EditCommands));
        }

        #region 复制选中图元
        /// <summary>
        /// 复制选中图元并拖动放置，可镜像文字
        /// </summary>
        [CommandMethod("EICHJFZH", CommandFlags.UsePickSet)]
        static public void CopySelectionWithJig()
        {
            // Both objects come from the active document, so the command works on whichever
            // drawing has focus.
            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

            // A value of 1 blocks the command before any prompt appears or any shared flag
            // changes.
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            // DrawingSettings is static and would otherwise keep values from an earlier run, so
            // every flag the loop reads is reset first. KeepCopying is the loop condition and
            // IsPointPicked records whether anything got highlighted. A scale of 1 and a rotation
            // of 0 mean an unaltered copy.
            DrawingSettings.KeepCopying = true;
            DrawingSettings.IsPointPicked = false;
            DrawingSettings.AskNewBasePoint = false;
            DrawingSettings.EraseSources = false;
            DrawingSettings.MirrorAcrossVertical = false;
            DrawingSettings.MirrorAcrossHorizontal = false;
            DrawingSettings.IncludeHidden = false;
            DrawingSettings.AskCopyScale = false;
            DrawingSettings.CopyScale = 1;
            DrawingSettings.AskCopyRotation = false;
            DrawingSettings.CopyRotation = 0;

            //选择
            PromptSelectionOptions pso = new PromptSelectionOptions();
            // Objects on locked layers and objects outside the current space are filtered out by
            // the selection itself, so the loops below only see what remains.
            pso.RejectObjectsOnLockedLayers = true;
            pso.RejectObjectsFromNonCurrentSpace = true;
            PromptSelectionResult psr = ed.GetSelection(pso);
            if (psr.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n未选择任何对象！");
                return;
            }

            //外部参照块不参与复制
            ObjectId[] selIds = psr.Value.GetObjectIds();
            // Each selected id is kept except block references whose block definition has a
            // non-empty PathName, the marker of an external reference. Because the test is an
            // exact type match, entities of types derived from BlockReference fall into the else
            // branch and are kept.
            List<ObjectId> idList = new List<ObjectId>();
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                for (int i = 0; i < selIds.Length; i++)
                {
                    Entity ent = ts.GetObject(selIds[i], OpenMode.ForRead) as Entity;
                    if (ent.GetType() == typeof(BlockReference))
                    {
                        BlockReference br = (BlockReference)ts.GetObject(selIds[i], OpenMode.ForRead);
                        BlockTableRecord btr = (BlockTableRecord)ts.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                        if (btr.PathName == "") idList.Add(selIds[i]);
                    }
                    else
                    {
                        idList.Add(selIds[i]);
                    }
                }
            }

            // sources and copies are index-aligned with ids: copies[i] is always built from
            // sources[i] and is placed or skipped together with it.
            ObjectId[] ids = idList.ToArray();
            Entity[] sources = new Entity[ids.Length];
            Entity[] copies = new Entity[ids.Length];
            LayerTableRecord layer;
            // This pass only highlights, so it reads without committing. If every remaining object
            // sits on a locked layer, IsPointPicked stays false and the check below ends the
            // command with nothing highlighted.
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                for (int i = 0; i < ids.Length; i++)
                {
                    sources[i] = ts.GetObject(ids[i], OpenMode.ForRead) as Entity;
                    layer = ts.GetObject(sources[i].LayerId, OpenMode.ForRead) as LayerTableRecord;
                    if (!layer.IsLocked)
                    {
                        sources[i].Highlight();
                        DrawingSettings.IsPointPicked = true;
                    }
                }
            }

            if (!DrawingSettings.IsPointPicked) return;

            // The shell object is created here but used only after the loop, to send Escape once
            // copying ends.
            WshShell shell = new WshShellClass();
            PromptPointOptions ppo = new PromptPointOptions("\n指定基点:");
            // AllowNone lets the user press Enter at the base prompt. The result then has a status
            // other than OK, and the check inside the loop turns that into an exit with every
            // source unhighlighted.
            ppo.AllowNone = true;
            // The foreground window is captured before the point prompt and restored through
            // SetForegroundWindow before each drag, so each drag starts with the same window in
            // front.
            IntPtr foreground = CadCommands.GetForegroundWindow();
            DrawingSettings.FirstPickResult = ed.GetPoint(ppo);
            if (DrawingSettings.FirstPickResult != null)
            {
                // created holds the ids of the copies added in the current round. Once it is
                // non-empty, the next round copies those objects instead of the original
                // selection, so each placement chains from the last one.
                ObjectIdCollection created = new ObjectIdCollection();
                while (DrawingSettings.KeepCopying)
                {
                    //继续复制上一次生成的图元
                    if (created.Count != 0)
                    {
                        // ids is rebuilt from created and both arrays are reallocated to the new
                        // length, because the number of copies added in a round can differ from
                        // the number of sources.
                        ids = new ObjectId[created.Count];
                        for (int i = 0; i < created.Count; i++)
                        {
                            ids[i] = created[i];
                        }
                        sources = new Entity[ids.Length];
                        copies = new Entity[ids.Length];
                    }

                    // Reopens each current source for write and highlights it again; as in the
                    // first pass, nothing is committed here.
                    using (Transaction ts = db.TransactionManager.StartTransaction())
                    {
                        for (int i = 0; i < ids.Length; i++)
                        {
                            sources[i] = ts.GetObject(ids[i], OpenMode.ForWrite) as Entity;
                            layer = ts.GetObject(sources[i].LayerId, OpenMode.ForWrite) as LayerTableRecord;
                            if (!layer.IsLocked)
                            {
                                sources[i].Highlight();
                                DrawingSettings.IsPointPicked = true;
                            }
                        }
                    }

                    // Each extra prompt runs only when its flag is set. A new base point replaces
                    // FirstPickResult for this round only, because the flag is cleared again
                    // before the drag.
                    if (DrawingSettings.AskNewBasePoint)
                    {
                        DrawingSettings.FirstPickResult = ed.GetPoint("\n指定新基点:");
                    }
                    if (DrawingSettings.AskCopyScale)
                    {
                        // A returned value of -1111 leaves the current setting untouched; any
                        // other value replaces it.
                        double scale = PromptInput.PromptDouble("\n输入缩放比例:", 2, false, false);
                        if (scale != -1111) DrawingSettings.CopyScale = scale;
                    }
                    if (DrawingSettings.AskCopyRotation)
                    {
                        double angle = PromptInput.PromptDouble("\n输入旋转角度:", 0, true, false);
                        // The angle is entered in degrees and stored in radians. For example, 90
                        // becomes 90 / 180 × π = π/2.
                        if (angle != -1111) DrawingSettings.CopyRotation = angle / 180 * Math.PI;
                    }

                    // This transaction stays open across the drag and is the one committed at the
                    // end of the round. Erasures and additions made after the drag therefore reach
                    // the drawing together, and an early return discards them together.
                    using (Transaction ts = db.TransactionManager.StartTransaction())
                    {
                        for (int i = 0; i < ids.Length; i++)
                        {
                            sources[i] = ts.GetObject(ids[i], OpenMode.ForWrite) as Entity;
                            layer = ts.GetObject(sources[i].LayerId, OpenMode.ForWrite) as LayerTableRecord;
                            // Clone makes an in-memory entity that is not yet part of the
                            // database. It becomes a drawing object only when AddToModelSpace is
                            // called after an accepted drag.
                            copies[i] = (Entity)sources[i].Clone();
                            sources[i].Highlight();

                            //镜像文字
                            if (DrawingSettings.MirrorAcrossVertical && copies[i].GetType() == typeof(DBText))
                            {
                                // Vertical mirroring applies only to copies whose exact type is
                                // DBText. The text is flipped about a line through the centre of
                                // its extents, so its position is kept while its reading direction
                                // reverses.
                                DBText text = (DBText)copies[i];
                                double rotation = text.Rotation;
                                Point3d min = text.GeometricExtents.MinPoint;
                                Point3d max = text.GeometricExtents.MaxPoint;
                                // The centre is the midpoint of the extents box. For example, min
                                // (0,0,0) and max (40,10,0) give (20,5,0).
                                Point3d center = new Point3d(min.X + (max.X - min.X) / 2, min.Y + (max.Y - min.Y) / 2, min.Z + (max.Z - min.Z) / 2);
                                // upright is true only when rotation plus CopyRotation equals π/2
                                // or 3π/2 exactly, so a sum that differs by rounding counts as not
                                // upright.
                                bool upright = rotation + DrawingSettings.CopyRotation == Math.PI / 2 || rotation + DrawingSettings.CopyRotation == Math.PI * 1.5;
                                // For ordinary text the axis runs at rotation + π/2, perpendicular
                                // to the baseline, so the text flips end to end. For upright text
                                // the axis follows the rotation itself. For example, rotation 0
                                // gives axis angle π/2, a vertical line through the centre.
                                double axis = upright ? rotation : rotation + Math.PI / 2;
                                // The second point lies 100 units along the axis direction; only
                                // the direction matters for the mirror line, not the distance.
                                Point3d axisPoint = new Point3d(center.X + 100 * Math.Cos(axis), center.Y + 100 * Math.Sin(axis), center.Z);
                                copies[i].TransformBy(Matrix3d.Mirroring(new Line3d(center, axisPoint)));
                            }
                            // Same construction with the two axis choices swapped: rotation 0
                            // gives a horizontal axis through the centre, flipping the text top to
                            // bottom. When both flags are set, both mirrors are applied one after
                            // the other.
                            if (DrawingSettings.MirrorAcrossHorizontal && copies[i].GetType() == typeof(DBText))
                            {
                                DBText text = (DBText)copies[i];
                                double rotation = text.Rotation;
                                Point3d min = text.GeometricExtents.MinPoint;
                                Point3d max = text.GeometricExtents.MaxPoint;
                                Point3d center = new Point3d(min.X + (max.X - min.X) / 2, min.Y + (max.Y - min.Y) / 2, min.Z + (max.Z - min.Z) / 2);
                                bool upright = rotation + DrawingSettings.CopyRotation == Math.PI / 2 || rotation + DrawingSettings.CopyRotation == Math.PI * 1.5;
                                double axis = upright ? rotation + Math.PI / 2 : rotation;
                                Point3d axisPoint = new Point3d(center.X + 100 * Math.Cos(axis), center.Y + 100 * Math.Sin(axis), center.Z);
                                copies[i].TransformBy(Matrix3d.Mirroring(new Line3d(center, axisPoint)));
                            }
                        }

                        // A base prompt that ended in anything but OK ends the command here. The
                        // sources are unhighlighted and the transaction is disposed without
                        // Commit, so nothing from this round is kept. The keyboard hook has not
                        // been installed yet, and the final Escape is not sent.
                        if (DrawingSettings.FirstPickResult.Status != PromptStatus.OK)
                        {
                            for (int i = 0; i < ids.Length; i++)
                            {
                                sources[i].Unhighlight();
                            }
                            return;
                        }

                        // Cleared just before the drag, so a true value read after Drag can only
                        // come from a change made while the drag was running.
                        DrawingSettings.AskNewBasePoint = false;
                        // The jig receives the same copies array that is written to model space
                        // below, so the entities in that array at the end of the drag are the ones
                        // that get added.
                        EntityTransformJig jig = new EntityTransformJig(DrawingSettings.FirstPickResult.Value, sources, copies);
                        CadCommands.SetForegroundWindow((int)foreground);
                        // The hook is installed only for the duration of the drag and is removed
                        // after the commit further down.
                        KeyboardHook hook = new KeyboardHook();
                        hook.Install();
                        PromptResult dragResult = ed.Drag(jig);
                        // copies and sources are always separate arrays, so created is emptied
                        // here every round before it is refilled with the ids added below.
                        if (copies != sources)
                        {
                            created.Clear();
                        }
                        // Copies are committed when the drag returned OK or when AskNewBasePoint
                        // became true during it. Sources are erased only in the OK case with
                        // EraseSources on, which turns the copy into a move.
                        if (dragResult.Status == PromptStatus.OK || DrawingSettings.AskNewBasePoint)
                        {
                            //移动时删除原图元
                            if (dragResult.Status == PromptStatus.OK && DrawingSettings.EraseSources)
                            {
                                for (int i = 0; i < ids.Length; i++)
                                {
                                    sources[i].Erase();
                                }
                            }
                            for (int i = 0; i < ids.Length; i++)
                            {
                                // A null slot, or one that still refers to its own source, is
                                // skipped, so only distinct clones are added to the drawing.
                                if (copies[i] != null && copies[i] != sources[i])
                                {
                                    EntityHelpers.AddToModelSpace(db, copies[i]);
                                    // SelectLast returns the most recently added object, which
                                    // picks up the id AddToModelSpace has just created. Ids are
                                    // therefore appended to created in the same order as the
                                    // copies.
                                    SelectionSet last = ed.SelectLast().Value;
                                    if (created.Count == 0)
                                    {
                                        created = new ObjectIdCollection(last.GetObjectIds());
                                    }
                                    else
                                    {
                                        foreach (ObjectId lastId in last.GetObjectIds())
                                        {
                                            created.Add(lastId);
                                        }
                                    }
                                }
                            }
                            // Prepares the next round. SecondPickResult becomes the base point,
                            // and EraseSources takes the current AskNewBasePoint value. Mirror,
                            // hidden, scale and rotation settings fall back to neutral values, so
                            // each round starts as a plain copy.
                            DrawingSettings.FirstPickResult = DrawingSettings.SecondPickResult;
                            DrawingSettings.EraseSources = DrawingSettings.AskNewBasePoint;
                            DrawingSettings.MirrorAcrossVertical = false;
                            DrawingSettings.MirrorAcrossHorizontal = false;
                            DrawingSettings.IncludeHidden = false;
                            DrawingSettings.AskCopyScale = false;
                            DrawingSettings.CopyScale = 1;
                            DrawingSettings.AskCopyRotation = false;
                            DrawingSettings.CopyRotation = 0;
                        }
                        // Highlights are cleared whether or not the drag was accepted, then the
                        // commit keeps any erasures and additions. After a rejected drag, created
                        // is empty, so the next round copies the same ids again. The loop repeats
                        // until KeepCopying is false; this method never sets it false, and its
                        // only other exit is the base-prompt return above.
                        jig.ClearHighlight();
                        ts.Commit();
                        hook.Uninstall();
                    }
                }
            }
            // Missing.Value fills the by-reference wait argument of the COM SendKeys call, which
            // sends a single Escape keystroke after the loop ends.
            object wait = Missing.Value;
            shell.SendKeys("{ESC}", ref wait);
        }
        #endregion

        /// <summary>
        /// Drag-edits a single picked polyline, line, single-line text or dimension while a red
        /// label near the cursor shows the offset. The command method fills the fields and calls
        /// Drag on this object. Sampler then reshapes a preview on each cursor move, and WorldDraw
        /// paints that preview.
        /// </summary>
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public class EntityDragJig : DrawJig
        {
            #region 鼠标移动图元修改标注值

            /// <summary>
            /// Validates the license once, before this nested class is first used.
            /// </summary>
            static EntityDragJig()
            {
                LicenseManager.Validate(typeof(EntityDragJig));
            }

            #region 全局变量
            /// <summary>
            /// Refilled with every text, line and polyline in the drawing at the start of each run.
            /// </summary>
            List<Line> m_lines = new List<Line>();
            List<DBText> m_texts = new List<DBText>();
            List<Polyline> m_plines = new List<Polyline>();
            /// <summary>
            /// Records whether Ctrl was down when the command started, and only MovePolyline reads
            /// it. The line and text branches check Ctrl again at the moment the drag ends instead.
            /// </summary>
            bool ctrl = false;//是否按下ctrl键
            /// <summary>
            /// ptStart is the pick point on the chosen entity and the fixed end of the rubber band;
            /// ptEnd is the most recent cursor point from Sampler.
            /// </summary>
            private Point3d ptStart = new Point3d();//基点
            private Point3d ptEnd = new Point3d();//临时点
            private Entity m_entity;//图元
            /// <summary>
            /// txt is the floating label drawn beside the cursor; it is never added to the drawing.
            /// </summary>
            private DBText txt;//当前文字对象
            /// <summary>
            /// m_MovingText is the text from the database, and m_TextClone is the preview that
            /// moves during the drag.
            /// </summary>
            private DBText m_MovingText;//文字临时对象
            private DBText m_TextClone;//文字克隆对象
            /// <summary>
            /// For dimensions both fields in each pair are clones. m_MovingDim* keeps the original
            /// geometry as the reference. dim* is the copy that gets edited and, on an accepted
            /// drag, is added in place of the original.
            /// </summary>
            private AlignedDimension dimA;//水平对齐标注
            private AlignedDimension m_MovingDimA;//水平对齐标注临时对象
            private RotatedDimension dimR;//垂直对齐标注
            private RotatedDimension m_MovingDimR;//垂直对齐标注临时对象
            /// <summary>
            /// ln is the line from the database and stays where it is during the drag; lnClone is
            /// the preview whose end points are rewritten.
            /// </summary>
            private Line ln;//当前直线对象
            private Line lnClone;//直线克隆对象
            /// <summary>
            /// polyline is the database polyline itself and is edited live. polylineClone keeps the
            /// original vertex positions that every edit is measured from.
            /// </summary>
            private Polyline polyline;//当前多段线对象
            private Polyline polylineClone;//多段线克隆对象
            #endregion

            #region 绘制
            /// <summary>
            /// Because this is an instance command, the fields can still hold values from an
            /// earlier run on the same object, so the label and lists are recreated below.
            /// </summary>
            [CommandMethod("EICHJLSH")]
            public void RunEntityDrag()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }


                // Cleared first, so the Ctrl mode is set only by the key state read further down.
                ctrl = false;

                txt = new DBText();
                m_texts = new List<DBText>();
                m_lines = new List<Line>();
                m_plines = new List<Polyline>();

                //选择预移动图元
                PromptEntityOptions eo1 = new PromptEntityOptions("\n点取修改符号:");
                // PickedPoint becomes the drag base. It is read before the status check, and the
                // method returns on any status other than OK.
                PromptEntityResult per1 = ed.GetEntity(eo1);
                ptStart = per1.PickedPoint;
                ObjectId id = per1.ObjectId;
                if (per1.Status != PromptStatus.OK)
                {
                    ed.WriteMessage("\n未选中任何图元!");
                    return;
                }
                
                //选择集内图元放入集合
                PromptSelectionResult allPSR = ed.SelectAll();
                if (allPSR.Status == PromptStatus.OK)
                {
                    SelectionSet allSS = allPSR.Value;
                    using (Transaction ts = db.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId tempId in allSS.GetObjectIds())
                        {
                            Entity ent = ts.GetObject(tempId, OpenMode.ForRead) as Entity;
                            if (ent.GetType() == typeof(DBText))
                            {
                                m_texts.Add((DBText)ent);
                            }
                            else if (ent.GetType() == typeof(Line))
                            {
                                m_lines.Add((Line)ent);
                            }
                            else if (ent.GetType() == typeof(Polyline))
                            {
                                m_plines.Add((Polyline)ent);
                            }
                        }
                        ts.Commit();
                    }
                }

                //判断是否按住ctrl进行水平或垂直修改
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    // Ctrl is sampled once here, before the drag starts; pressing or releasing it
                    // later does not change the polyline mode.
                    ctrl=true;
                }

                // The picked entity is opened for write in a single transaction that spans the
                // drag, so any live changes to it are committed or discarded together.
                using (Transaction ts = db.TransactionManager.StartTransaction())
                {
                    m_entity = ts.GetObject(id, OpenMode.ForWrite) as Entity;
                    // Only these exact types are handled. Any other entity goes straight to Commit
                    // with nothing dragged.
                    if (m_entity.GetType() == typeof(Polyline))
                    {
                        polyline = m_entity as Polyline;
                        polylineClone = m_entity.Clone() as Polyline;
                        // MovePolyline changes the database polyline's vertices during the drag,
                        // so on a rejected drag ts.Abort rolls those changes back before
                        // returning. An accepted drag falls through to Commit.
                        if (ed.Drag(this).Status != PromptStatus.OK)
                        {
                            ts.Abort();
                            return;
                        }
                    }
                    else if (m_entity.GetType() == typeof(Line))
                    {
                        ln = m_entity as Line;
                        lnClone = m_entity.Clone() as Line;
                        PromptResult prl = ed.Drag(this);
                        if (prl.Status == PromptStatus.OK)
                        {
                            // Ctrl held when the drag ends keeps the original and adds the moved
                            // clone as a new line. Otherwise the original is moved by the vector
                            // between the two start points. That vector equals the clone's offset,
                            // because MoveLine shifts both end points by the same amount.
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                            {
                                EntityHelpers.AddToModelSpace(db, lnClone);
                            }
                            else
                            {
                                ln.TransformBy(Matrix3d.Displacement(ln.StartPoint.GetVectorTo(lnClone.StartPoint)));
                            }
                        }
                    }
                    else if (m_entity.GetType() == typeof(DBText))
                    {
                        m_MovingText = m_entity as DBText;
                        m_TextClone = m_entity.Clone() as DBText;
                        PromptResult prt = ed.Drag(this);
                        if (prt.Status == PromptStatus.OK)
                        {
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                            {
                                EntityHelpers.AddToModelSpace(db, m_TextClone);
                            }
                            else
                            {
                                // With Ctrl the clone is added as new text and the original stays.
                                // Otherwise the original moves by the full cursor offset, the same
                                // offset MoveText applied to the preview.
                                m_MovingText.TransformBy(Matrix3d.Displacement(ptStart.GetVectorTo(ptEnd)));
                            }
                        }
                    }
                    else if (m_entity.GetType() == typeof(RotatedDimension))
                    {
                        // Two clones: m_MovingDimR keeps the original geometry for measuring, and
                        // dimR receives the edits. On an accepted drag the original is erased and
                        // dimR is added as a new object, so the edited dimension has a new id.
                        m_MovingDimR = m_entity.Clone() as RotatedDimension;
                        dimR = m_entity.Clone() as RotatedDimension;
                        PromptResult prda = ed.Drag(this);

                        if (prda.Status == PromptStatus.OK)
                        {
                            m_entity.Erase();
                            EntityHelpers.AddToModelSpace(db, dimR);
                        }
                    }
                    else if (m_entity.GetType() == typeof(AlignedDimension))
                    {
                        m_MovingDimA = m_entity.Clone() as AlignedDimension;
                        dimA = m_entity.Clone() as AlignedDimension;
                        PromptResult pvda = ed.Drag(this);

                        if (pvda.Status == PromptStatus.OK)
                        {
                            m_entity.Erase();
                            EntityHelpers.AddToModelSpace(db, dimA);
                        }
                    }
                    ts.Commit();
                }
            }
            #endregion

            #region 绘图方法
            /// <summary>
            /// Draws the preview for the entity type picked. For polylines the database object
            /// itself is drawn, because MovePolyline edits it in place. Text gets no label; the
            /// other types draw txt first.
            /// </summary>
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                if (m_entity.GetType() == typeof(Polyline))
                {
                    draw.Geometry.Draw(txt);
                    draw.Geometry.Draw(txt);
                    //绘制移动图元
                    draw.Geometry.Draw(polyline);
                }
                else if (m_entity.GetType() == typeof(Line))
                {
                    draw.Geometry.Draw(txt);
                    draw.Geometry.Draw(lnClone);
                }
                else if (m_entity.GetType() == typeof(DBText))
                {
                    draw.Geometry.Draw(m_TextClone);
                }
                else if (m_entity.GetType() == typeof(AlignedDimension))
                {
                    draw.Geometry.Draw(txt);
                    draw.Geometry.Draw(dimA);
                }
                else if (m_entity.GetType() == typeof(RotatedDimension))
                {
                    draw.Geometry.Draw(txt);
                    draw.Geometry.Draw(dimR);
                }
                return true;
            }
            #endregion

            #region 取样方法
            /// <summary>
            /// Each call reads one cursor point, rubber-banded from ptStart. Within 10 units of
            /// ptStart it returns NoChange and the previous preview stays. Beyond that it calls the
            /// edit method for the entity type and returns OK. Escape returns Cancel.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                //获取鼠标坐标
                JigPromptPointOptions jo = new JigPromptPointOptions("\n点取下一点:");
                jo.Cursor = CursorType.RubberBand;
                jo.BasePoint = ptStart;
                jo.UseBasePoint = true;
                PromptPointResult ppr = prompts.AcquirePoint(jo);
                // ptEnd is stored before the status check, so even a cancelled sample overwrites
                // it.
                ptEnd = ppr.Value;

                if (ppr.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else if (ptStart.DistanceTo(ptEnd) > 10)
                {
                    //拖动修改对象，修改时文字值相应改变，拖动文字对象时不改变图元值
                    if (m_entity.GetType() == typeof(Polyline))
                    {
                        MovePolyline();
                    }
                    else if (m_entity.GetType() == typeof(Line))
                    {
                        MoveLine();
                    }
                    else if (m_entity.GetType() == typeof(DBText))
                    {
                        MoveText();
                    }
                    else if (m_entity.GetType() == typeof(AlignedDimension))
                    {
                        // Dimensions are edited only when GetMinAngleBetween for their
                        // extension-line points is within 0.01 of 0 or within 0.001 of π/2. Any
                        // other angle cancels the whole drag.
                        double a = Point3dExtensions.GetMinAngleBetween(m_MovingDimA.XLine1Point, m_MovingDimA.XLine2Point);
                        if (ValueExtensions.IsWithin(a, 0, 0.01) || ValueExtensions.IsWithin(a, Math.PI / 2, 0.001))
                        {
                            MoveAlignDim();
                        }
                        else
                        {
                            return SamplerStatus.Cancel;
                        }
                    }
                    else if (m_entity.GetType() == typeof(RotatedDimension))
                    {
                        double b = Point3dExtensions.GetMinAngleBetween(m_MovingDimR.XLine1Point, m_MovingDimR.XLine2Point);
                        if (ValueExtensions.IsWithin(b, 0, 0.01) || ValueExtensions.IsWithin(b, Math.PI / 2, 0.001))
                        {
                            MoveRotateDim();
                        }
                        else
                        {
                            return SamplerStatus.Cancel;
                        }
                    }

                    return SamplerStatus.OK;
                }
                else
                {
                    return SamplerStatus.NoChange;
                }
            }
            #endregion

            #region 移动图元
            //移动多段线
            private void MovePolyline()
            {
                //修改文字
                txt.Position = new Point3d(ptEnd.X + 25, ptEnd.Y + 25, ptEnd.Z);
                // The label sits 25 units right of and above the cursor, with height 100 and color
                // index 1.
                txt.Height = 100;
                txt.ColorIndex = 1;

                //获得移动点X,Y差值
                double deltaX;
                // The larger of the X and Y offsets picks the direction of the edit. Only vertices
                // whose original coordinate on that axis lies within 25 of the pick point move, so
                // a sideways drag moves the run of vertices beside the pick.
                deltaX = ptEnd.X - ptStart.X;
                double deltaY;
                deltaY = ptEnd.Y - ptStart.Y;

                // With Ctrl the matching vertices snap exactly to the cursor coordinate. The label
                // shows the raw offset truncated to an integer; for example, deltaX 63.7 gives 63.
                if (ctrl == true)
                {
                    int deltaXctrl = (int)deltaX;
                    int deltaYctrl = (int)deltaY;
                    int count2 = polyline.NumberOfVertices;

                    if (Math.Abs(deltaX) > Math.Abs(deltaY))
                    {
                        for (int i = 0; i < count2; i++)
                        {
                            if (Math.Abs(polylineClone.GetPoint2dAt(i).X - ptStart.X) < 25)
                            {
                                polyline.SetPointAt(i, new Point2d(ptEnd.X, polylineClone.GetPoint2dAt(i).Y));
                            }
                        }
                        txt.TextString = deltaXctrl.ToString("#");
                    }
                    else
                    {
                        for (int i = 0; i < count2; i++)
                        {
                            if (Math.Abs(polylineClone.GetPoint2dAt(i).Y - ptStart.Y) < 25)
                            {
                                polyline.SetPointAt(i, new Point2d(polylineClone.GetPoint2dAt(i).X, ptEnd.Y));
                            }
                        }
                        txt.TextString = deltaYctrl.ToString("#");
                    }
                }
                else
                {
                    // Without Ctrl the move is in whole steps of 25, truncated toward zero. For
                    // example, deltaX 63 gives 2 steps, a 50 unit move and the label "50", while
                    // deltaX −30 gives −25. Under 25 units there are 0 steps, and the "#" format
                    // prints zero as an empty string, so the label is blank.
                    int deltaXth = (int)(deltaX / 25);
                    int deltaYth = (int)(deltaY / 25);
                    int count = polyline.NumberOfVertices;

                    if (Math.Abs(deltaX) > Math.Abs(deltaY))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // Positions are read from polylineClone, so each sample is measured
                            // from the original shape and repeated samples do not add up.
                            if (Math.Abs(polylineClone.GetPoint2dAt(i).X - ptStart.X) < 25)
                            {
                                polyline.SetPointAt(i, new Point2d(polylineClone.GetPoint2dAt(i).X + deltaXth * 25, polylineClone.GetPoint2dAt(i).Y));
                            }
                        }
                        txt.TextString = (deltaXth * 25).ToString("#");
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (Math.Abs(polylineClone.GetPoint2dAt(i).Y - ptStart.Y) < 25)
                            {
                                polyline.SetPointAt(i, new Point2d(polylineClone.GetPoint2dAt(i).X, polylineClone.GetPoint2dAt(i).Y + deltaYth * 25));
                            }
                        }
                        txt.TextString = (deltaYth * 25).ToString("#");
                    }
                }
            }
            //移动直线
            private void MoveLine()
            {
                //修改文字
                txt.Position = new Point3d(ptEnd.X + 25, ptEnd.Y + 25, ptEnd.Z);
                // Uses the same stepping as the polyline case, but the whole line shifts. Both end
                // points of lnClone are set from ln's unchanged points plus steps × 25 along the
                // larger offset; for example, deltaY 80 moves the line up by 75.
                txt.Height = 100;
                txt.ColorIndex = 1;

                //获得移动点X,Y差值
                double deltaX;
                deltaX = ptEnd.X - ptStart.X;
                double deltaY;
                deltaY = ptEnd.Y - ptStart.Y;

                int deltaXth = (int)(deltaX / 25);
                int deltaYth = (int)(deltaY / 25);

                if (Math.Abs(deltaX) > Math.Abs(deltaY))
                {
                    Point3d newPtStart = new Point3d(ln.StartPoint.X + deltaXth * 25, ln.StartPoint.Y, ln.StartPoint.Z);
                    Point3d newPtEnd = new Point3d(ln.EndPoint.X + deltaXth * 25, ln.EndPoint.Y, ln.EndPoint.Z);
                    lnClone.StartPoint = newPtStart;
                    lnClone.EndPoint = newPtEnd;
                    txt.TextString = (deltaXth * 25).ToString("#");
                }
                else
                {
                    Point3d newPtStart = new Point3d(ln.StartPoint.X, ln.StartPoint.Y + deltaYth * 25, ln.StartPoint.Z);
                    Point3d newPtEnd = new Point3d(ln.EndPoint.X, ln.EndPoint.Y + deltaYth * 25, ln.EndPoint.Z);
                    lnClone.StartPoint = newPtStart;
                    lnClone.EndPoint = newPtEnd;
                    txt.TextString = (deltaYth * 25).ToString("#");
                }
            }
            //移动文字
            private void MoveText()
            {
                //获得移动点X,Y差值
                double deltaX;
                // Text follows the cursor with no snapping: the clone's position is the original
                // position plus the full X, Y and Z offset.
                deltaX = ptEnd.X - ptStart.X;
                double deltaY;
                deltaY = ptEnd.Y - ptStart.Y;
                double deltaZ;
                deltaZ = ptEnd.Z - ptStart.Z;

                m_TextClone.Position = new Point3d(m_MovingText.Position.X + deltaX, m_MovingText.Position.Y + deltaY, m_MovingText.Position.Z + deltaZ);
            }
            //移动水平标注
            private void MoveAlignDim()
            {
                //修改文字
                txt.Position = new Point3d(ptEnd.X + 25, ptEnd.Y + 25, ptEnd.Z);
                // Places the label the same way as the other edit methods, then edits dimA against
                // the unchanged m_MovingDimA.
                txt.Height = 100;
                txt.ColorIndex = 1;

                //获得移动点X,Y差值
                double deltaX;
                deltaX = ptEnd.X - ptStart.X;
                double deltaY;
                deltaY = ptEnd.Y - ptStart.Y;

                // Near π/2 only X coordinates follow the cursor, and near 0 only Y coordinates do.
                // A pick that IsNearAlignedDimension accepts moves just the dimension line point;
                // any other pick moves both extension-line points together. Both branches here use
                // a 0.001 tolerance, so an angle that passed Sampler's 0.01 test but sits above
                // 0.001 changes only the label position.
                double angle = Point3dExtensions.GetMinAngleBetween(m_MovingDimA.XLine1Point, m_MovingDimA.XLine2Point);

                if (ValueExtensions.IsWithin(angle, Math.PI / 2, 0.001))
                {
                    if (Point3dExtensions.IsNearAlignedDimension(ptStart, m_MovingDimA))
                    {
                        // Each coordinate is rebuilt from the reference clone plus the cursor, so
                        // every sample sets absolute positions instead of adding to the previous
                        // one.
                        dimA.DimLinePoint = new Point3d(ptEnd.X, m_MovingDimA.DimLinePoint.Y, m_MovingDimA.DimLinePoint.Z);
                    }
                    else
                    {
                        dimA.XLine1Point = new Point3d(ptEnd.X, m_MovingDimA.XLine1Point.Y, m_MovingDimA.XLine1Point.Z);
                        dimA.XLine2Point = new Point3d(ptEnd.X, m_MovingDimA.XLine2Point.Y, m_MovingDimA.XLine2Point.Z);
                    }
                    txt.TextString = deltaX.ToString("#");
                }
                else if (ValueExtensions.IsWithin(angle, 0, 0.001))
                {
                    if (Point3dExtensions.IsNearAlignedDimension(ptStart, m_MovingDimA))
                    {
                        dimA.DimLinePoint = new Point3d(m_MovingDimA.DimLinePoint.X, ptEnd.Y, m_MovingDimA.DimLinePoint.Z);
                    }
                    else
                    {
                        dimA.XLine1Point = new Point3d(m_MovingDimA.XLine1Point.X, ptEnd.Y, m_MovingDimA.XLine1Point.Z);
                        dimA.XLine2Point = new Point3d(m_MovingDimA.XLine2Point.X, ptEnd.Y, m_MovingDimA.XLine2Point.Z);
                    }
                    txt.TextString = deltaY.ToString("#");
                }

            }
            //移动垂直标注
            private void MoveRotateDim()
            {
                //修改文字
                txt.Position = new Point3d(ptEnd.X + 25, ptEnd.Y + 25, ptEnd.Z);
                // The rotated-dimension counterpart of MoveAlignDim, with the label placed 25
                // units right of and above the cursor.
                txt.Height = 100;
                txt.ColorIndex = 1;

                //获得移动点X,Y差值
                double deltaX;
                deltaX = ptEnd.X - ptStart.X;
                double deltaY;
                deltaY = ptEnd.Y - ptStart.Y;

                // Same axis choice as the aligned case: near π/2 X follows the cursor, near 0 Y
                // does. Here IsNearDimensionLine decides whether only the dimension line point or
                // both extension-line points move, and the label shows the raw offset on that
                // axis.
                double angle = Point3dExtensions.GetMinAngleBetween(m_MovingDimR.XLine1Point, m_MovingDimR.XLine2Point);

                if (ValueExtensions.IsWithin(angle, Math.PI / 2, 0.001))//90度时
                {
                    if (Point3dExtensions.IsNearDimensionLine(ptStart, m_MovingDimR))
                    {
                        dimR.DimLinePoint = new Point3d(ptEnd.X, m_MovingDimR.DimLinePoint.Y, m_MovingDimR.DimLinePoint.Z);
                    }
                    else
                    {
                        dimR.XLine1Point = new Point3d(ptEnd.X, m_MovingDimR.XLine1Point.Y, m_MovingDimR.XLine1Point.Z);
                        dimR.XLine2Point = new Point3d(ptEnd.X, m_MovingDimR.XLine2Point.Y, m_MovingDimR.XLine2Point.Z);
                    }
                    txt.TextString = deltaX.ToString("#");
                }
                else if (ValueExtensions.IsWithin(angle, 0, 0.001))//0度时
                {
                    if (Point3dExtensions.IsNearDimensionLine(ptStart, m_MovingDimR))
                    {
                        dimR.DimLinePoint = new Point3d(m_MovingDimR.DimLinePoint.X, ptEnd.Y, m_MovingDimR.DimLinePoint.Z);
                    }
                    else
                    {
                        dimR.XLine1Point = new Point3d(m_MovingDimR.XLine1Point.X, ptEnd.Y, m_MovingDimR.XLine1Point.Z);
                        dimR.XLine2Point = new Point3d(m_MovingDimR.XLine2Point.X, ptEnd.Y, m_MovingDimR.XLine2Point.Z);
                    }
                    txt.TextString = deltaY.ToString("#");
                }
            }
            #endregion

            #endregion
        }
        /// <summary>
        /// Inserts a vertex into a picked polyline at the pick point, then lets the user drag that
        /// vertex to its final place. The command method finds the segment and inserts the vertex,
        /// Sampler moves it through MovePoint, and WorldDraw shows the edited polyline.
        /// </summary>
        [LicenseProvider(typeof(TrialLicenseProvider))]
        public class PolylineVertexJig : DrawJig
        {
            #region 多段线增加临时点

            /// <summary>
            /// Validates the license once, before this nested class is first used.
            /// </summary>
            static PolylineVertexJig()
            {
                LicenseManager.Validate(typeof(PolylineVertexJig));
            }

            #region 全局变量
            /// <summary>
            /// ptStart is the pick point and the reference for the 10-unit threshold. index2 is the
            /// position of the inserted vertex and the only index MovePoint uses.
            /// </summary>
            Point3d ptStart;//基点
            Point3d ptEnd;//结束点
            private Entity m_entity;//图元

            Polyline polyline;//当前多段线对象
            int index1;
            int index2;
            Line ln1;
            Line ln2;
            #endregion

            #region 绘制
            //绘制
            [CommandMethod("EIZJDD")]
            public void RunVertexInsert()
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }


                // The fields are reset each run because this instance can be reused between runs.
                ptStart = new Point3d();
                ptEnd = new Point3d();
                ln1 = new Line();
                ln2 = new Line();
                polyline = new Polyline();

                PromptEntityOptions eo1 = new PromptEntityOptions("\n点取修改对象:");
                PromptEntityResult per1 = ed.GetEntity(eo1);
                ptStart = per1.PickedPoint;
                ObjectId id = per1.ObjectId;
                if (per1.Status != PromptStatus.OK) return;
                using (Transaction ts = db.TransactionManager.StartTransaction())
                {
                    m_entity = ts.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (m_entity.GetType() == typeof(Polyline))
                    {
                        polyline = m_entity as Polyline;

                        // Every segment is checked, including the closing one when the polyline is
                        // closed, through the modulo. With 4 vertices and Closed true, i runs 0 to
                        // 3 and segment 3 ends at vertex 0; with the polyline open, i stops at 2.
                        // The point on the polyline closest to the pick is tested against each
                        // segment with tolerance 1.0, and the last match wins.
                        for (int i = 0; i < polyline.NumberOfVertices - (polyline.Closed ? 0 : 1); i++)
                        {
                            if (Point3dExtensions.IsOnLine(polyline.GetClosestPointTo(ptStart, false), new Line(polyline.GetPoint3dAt(i), polyline.GetPoint3dAt((i + 1) % polyline.NumberOfVertices)), 1.0))
                            {
                                index1 = i;
                                index2 = i + 1;
                            }
                        }
                        // Inserting at index2 = i + 1 places the new vertex between vertex i and i
                        // + 1. For the closing segment index2 equals NumberOfVertices, so the
                        // vertex is appended; for example, i = 3 with 4 vertices gives 4. A
                        // failing insert is reported, and the drag still runs.
                        try
                        {
                            polyline.AddVertexAt(index2, CadExtensions.ToPoint2d(ptStart), 0, 0, 0);
                        }
                        catch (System.Exception ex)
                        {
                            ed.WriteMessage("\n该段不能修改：" + ex);
                        }

                        // The drag result is not checked and the transaction commits afterwards in
                        // every case. The vertex therefore stays wherever the last sample put it,
                        // or at the pick point if no sample moved it.
                        ed.Drag(this);
                    }
                    ts.Commit();
                }
            }
            #endregion

            #region 绘图方法
            /// <summary>
            /// Draws the database polyline, which MovePoint edits in place during the drag.
            /// </summary>
            protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
            {
                if (m_entity.GetType() == typeof(Polyline))
                {
                    draw.Geometry.Draw(polyline);
                }

                return true;
            }
            #endregion

            #region 取样方法
            /// <summary>
            /// Accepts 3D coordinates. Samples within 10 units of the pick point return NoChange
            /// and leave the vertex where it is.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                JigPromptPointOptions jo3 = new JigPromptPointOptions("\n请输入新顶点或ESC确定:");
                jo3.UserInputControls = UserInputControls.Accept3dCoordinates;//接受三维坐标
                PromptPointResult ppr = prompts.AcquirePoint(jo3);
                ptEnd = ppr.Value;

                if (ppr.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else if (ptStart.DistanceTo(ptEnd) > 10)
                {
                    if (m_entity.GetType() == typeof(Polyline))
                    {
                        MovePoint();
                    }

                    return SamplerStatus.OK;
                }
                else
                {
                    return SamplerStatus.NoChange;
                }
            }
            #endregion

            #region 移动图元
            //移动点
            private void MovePoint()
            {
                // Replaces the inserted vertex's position with the cursor point converted by
                // ToPoint2d; the zero bulge and widths set at insertion stay.
                polyline.SetPointAt(index2, CadExtensions.ToPoint2d(ptEnd));
            }
            #endregion

            #endregion
        }

        #region 按直线重新生成长度
        /// <summary>
        /// 按选中直线重新生成长度并删除原直线
        /// </summary>
        [CommandMethod("EIXBDDX")]
        static public void RecreateSelectedLines()
        {
            #region 变量与选择

            // Reads the working database, while the editor for messages and selection comes from
            // the active document.
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }


            //选择
            PromptSelectionResult psr = ed.GetSelection();
            if (psr.Status != PromptStatus.OK)
            {
                ed.WriteMessage("无选择集");
                return;
            }

            SelectionSet ss = psr.Value;
            #endregion


            // Each selected entity of exact type Line is replaced by a polyline on the same layer
            // with the same end points, passing 0 and 0 as the last two arguments; other types are
            // skipped. The open call passes true for openErased, so ids of already-erased objects
            // still open.
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                ObjectId[] ids = ss.GetObjectIds();
                foreach (ObjectId id in ids)
                {
                    Entity ent = null;
                    //打开
                    ent = ts.GetObject(id, OpenMode.ForRead, true) as Entity;
                    if (ent.GetType() == typeof(Line))
                    {
                        Line ln = ent as Line;
                        try
                        {
                            // If adding the polyline or erasing the line throws, the message is
                            // printed and the loop moves on to the next id.
                            EntityHelpers.AddPolyline(db, ln.Layer, ln.StartPoint, ln.EndPoint, 0, 0);
                            //删除原图元
                            EntityExtensions.EraseEntity(id);
                        }
                        catch
                        {
                            ed.WriteMessage("出错！非轴侧墙体记录！");
                        }
                    }
                }
                ts.Commit();
            }
            // The closing message prints even when the selection contained no lines.
            ed.WriteMessage("标注移动完毕！");

        }
        #endregion

        #region 删除选中的临时点
        /// <summary>
        /// 删除选中多段线临时顶点
        /// </summary>
        [CommandMethod("EISHCHDD")]
        static public void RemoveNearestPolylineVertex()
        {
            // Reads the database and editor from the active document, as the other commands do.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // Both lock checks only print the message. The pick and the edit run only when
            // CommandsLocked is not 1.
            if (DrawingSettings.CommandsLocked == 1) ed.WriteMessage(DrawingSettings.UnlicensedMessage);
            else if (DrawingSettings.CommandsLocked == 1) ed.WriteMessage(DrawingSettings.UnlicensedMessage);
            else
            {
                PromptEntityOptions peo = new PromptEntityOptions("\n点取修改对象:");
                PromptEntityResult per = ed.GetEntity(peo);
                Point3d pt = per.PickedPoint;
                ObjectId id = per.ObjectId;
                if (per.Status != PromptStatus.OK) return;

                using (Transaction ts = db.TransactionManager.StartTransaction())
                {
                    Entity ent = ts.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (ent.GetType() == typeof(Polyline))
                    {
                        Polyline pl = ent as Polyline;
                        //获得最近顶点
                        int min = 0;
                        // A linear scan keeps the index of the vertex closest to the pick point.
                        // The starting distance of 1E7 means that if every vertex is farther away
                        // than that, min stays 0 and vertex 0 is removed.
                        double d = 1E7;
                        for (int i = 0; i < pl.NumberOfVertices; i++)
                        {
                            double dist = pl.GetPoint3dAt(i).DistanceTo(pt);
                            if (dist < d)
                            {
                                d = dist;
                                min = i;
                            }
                        }

                        //删除
                        try
                        {
                            // If RemoveVertexAt throws, the exception text is written and the
                            // transaction still commits, leaving the polyline unchanged.
                            pl.RemoveVertexAt(min);
                        }
                        catch (System.Exception ex)
                        {
                            ed.WriteMessage("\n该段不能修改：" + ex);
                        }
                    }
                    else
                    {
                        ed.WriteMessage("\n请选择多段线！");
                    }

                    ts.Commit();
                }
            }
        }
        #endregion

        #region 设置置顶点(单点）
        /// <summary>
        /// 设置闭合端点
        /// </summary>
        [CommandMethod("EIDDXBH")]
        static public void ClosePolyline()
        {
            // Reads the working database, while the editor for messages and selection comes from
            // the active document.
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            //设置闭合多段线闭合端点并删除其中一个点
            //选择图元
            PromptEntityOptions peo = new PromptEntityOptions("\n选择多段线图元：");
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK)
            {
                return;
            }
            ObjectId id = per.ObjectId;

            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                Entity ent = ts.GetObject(id, OpenMode.ForWrite) as Entity;
                // Matching on the runtime type name means only the lightweight Polyline class
                // passes; Polyline2d and Polyline3d have other names.
                if (ent.GetType().Name.ToUpper() == "POLYLINE")
                {
                    Polyline ply = ent as Polyline;
                    int count = ply.NumberOfVertices;
                    // If the first and last vertices coincide, closing makes the last one
                    // redundant, so it is removed: a square drawn A,B,C,D,A becomes closed
                    // A,B,C,D. Otherwise the first point is appended, Closed is set and that
                    // appended vertex is removed again, leaving the original vertices joined by
                    // the closing segment. A polyline that is already closed is left as it is.
                    if (ply.GetPoint2dAt(0) == ply.GetPoint2dAt(count - 1) && !ply.Closed)
                    {
                        ply.Closed = true;
                        ply.RemoveVertexAt(ply.NumberOfVertices - 1);
                    }
                    else if (ply.GetPoint2dAt(0) != ply.GetPoint2dAt(count - 1) && !ply.Closed)
                    {
                        ply.AddVertexAt(count, ply.GetPoint2dAt(0), 0, ply.ConstantWidth, ply.ConstantWidth);
                        ply.Closed = true;
                        ply.RemoveVertexAt(ply.NumberOfVertices - 1);
                    }
                }
                ts.Commit();
            }

            // The message prints even when the picked entity was not a Polyline.
            ed.WriteMessage("设置完毕！");
        }
        #endregion

        #region 设置置顶点(区间）
        /// <summary>
        /// 在两点处将闭合多段线拆分为两条多段线
        /// </summary>
        [CommandMethod("EIDDXQF")]
        static public void SplitPolylineBetweenPoints()
        {
            // Closes the picked polyline as ClosePolyline does, then cuts it at two picked points
            // into two new polylines and erases the original.
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            //设置闭合多段线闭合端点并删除其中一个点
            //选择图元
            PromptEntityOptions peo = new PromptEntityOptions("\n选择多段线：");
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK)
            {
                return;
            }
            ObjectId id = per.ObjectId;

            Point2d currentClosePt = new Point2d();
            Point2d currentClosePt2 = new Point2d();

            // The second prompt rubber-bands from the first point. Only the X and Y of both points
            // are kept.
            PromptPointOptions peo1 = new PromptPointOptions("鼠标指向原始顶点");
            PromptPointResult per1 = ed.GetPoint(peo1);
            if (per1.Status != PromptStatus.OK)
            {
                return;
            }

            peo1.UseBasePoint = true;
            peo1.BasePoint = per1.Value;
            currentClosePt = new Point2d(per1.Value.X, per1.Value.Y);
            peo1.Message = "鼠标指向新顶点";
            per1 = ed.GetPoint(peo1);
            if (per1.Status != PromptStatus.OK)
            {
                return;
            }
            currentClosePt2 = new Point2d(per1.Value.X, per1.Value.Y);


            // The first transaction closes the polyline exactly as ClosePolyline does and commits.
            // That change stays even if the split below does not happen.
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                Entity ent = ts.GetObject(id, OpenMode.ForWrite) as Entity;
                if (ent.GetType().Name.ToUpper() == "POLYLINE")
                {
                    Polyline ply = ent as Polyline;
                    int count = ply.NumberOfVertices;
                    if (ply.GetPoint2dAt(0) == ply.GetPoint2dAt(count - 1) && !ply.Closed)
                    {
                        ply.Closed = true;
                        ply.RemoveVertexAt(ply.NumberOfVertices - 1);
                    }
                    else if (ply.GetPoint2dAt(0) != ply.GetPoint2dAt(count - 1) && !ply.Closed)
                    {
                        ply.AddVertexAt(count, ply.GetPoint2dAt(0), 0, ply.ConstantWidth, ply.ConstantWidth);
                        ply.Closed = true;
                        ply.RemoveVertexAt(ply.NumberOfVertices - 1);
                    }
                }
                ts.Commit();
            }

            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                Entity ent = ts.GetObject(id, OpenMode.ForWrite) as Entity;
                if (ent.GetType().Name.ToUpper() == "POLYLINE")
                {
                    Polyline ply = ent as Polyline;
                    int count = ply.NumberOfVertices;
                    List<Point2d> plypts = new List<Point2d>();
                    // Both picked points are projected onto the polyline at its elevation, so each
                    // lies on one of its segments.
                    currentClosePt = CadExtensions.ToPoint2d(ply.GetClosestPointTo(new Point3d(currentClosePt.X, currentClosePt.Y, ply.Elevation), false));
                    currentClosePt2 = CadExtensions.ToPoint2d(ply.GetClosestPointTo(new Point3d(currentClosePt2.X, currentClosePt2.Y, ply.Elevation), false));

                    // The vertex list is closed explicitly by repeating vertex 0 at the end, so
                    // the closing segment can be searched too.
                    for (int i = 0; i < count; i++)
                    {
                        plypts.Add(ply.GetPoint2dAt(i));
                    }
                    plypts.Add(ply.GetPoint2dAt(0));

                    Point2dCollection cuttingPt = new Point2dCollection();//单元线段
                    Point2dCollection plyPts = new Point2dCollection();//新线段
                    SortedSet<int> vetesIndex = new SortedSet<int>();

                    int vertxIndex = 0;
                    int bef = 0, aft = 0;
                    // Each projected point is inserted after the last segment for which IsBetween
                    // holds. With no match, vertxIndex keeps its previous value, which is 0 for
                    // the first point.
                    for (int i = 0; i < plypts.Count - 1; i++)
                    {
                        if (ValueExtensions.IsBetween(currentClosePt, plypts[i], plypts[i + 1]))
                        {
                            vertxIndex = i;
                        }
                    }
                    plypts.Insert(vertxIndex + 1, currentClosePt);
                    for (int i = 0; i < plypts.Count - 1; i++)
                    {
                        if (ValueExtensions.IsBetween(currentClosePt2, plypts[i], plypts[i + 1]))
                        {
                            vertxIndex = i;
                        }
                    }
                    plypts.Insert(vertxIndex + 1, currentClosePt2);
                    // bef and aft are the list positions of the two inserted points, found by
                    // exact equality. Where a point equals several entries, the last one wins.
                    for (int i = 0; i < plypts.Count; i++)
                    {
                        if (plypts[i] == currentClosePt) bef = i;
                        if (plypts[i] == currentClosePt2) aft = i;
                    }
                    // The split happens only when the two positions are more than two apart.
                    // Example: a square v0..v3 gives [v0,v1,v2,v3,v0]; A on v0–v1 is inserted at 1
                    // and B on v2–v3 at 4, giving [v0,A,v1,v2,B,v3,v0] with bef 1 and aft 4.
                    // cuttingPt takes positions 1 to 4 (A,v1,v2,B), positions 2 and 3 are marked
                    // interior, and plyPts keeps v0,A,B,v3. Otherwise nothing is split.
                    if (Math.Abs(bef - aft) > 2)
                    {
                        int ma = Math.Min(bef, aft);
                        int bi = Math.Max(bef, aft);
                        for (int i = ma; i < bi + 1; i++)
                        {
                            cuttingPt.Add(plypts[i]);
                        }
                        for (int i = ma + 1; i < bi; i++)
                        {
                            vetesIndex.Add(i);
                        }
                        // This loop stops before the last entry, so the repeated vertex 0 is not
                        // added a second time.
                        for (int i = 0; i < plypts.Count - 1; i++)
                        {
                            if (!vetesIndex.Contains(i))
                            {
                                plyPts.Add(plypts[i]);
                            }
                        }
                        //两个点之间
                        EntityHelpers.AddPolyline(db, ply.Layer, cuttingPt, ply.ConstantWidth, true);
                        // Both new polylines take the source layer and constant width. The source
                        // is erased in the same transaction, so the split commits as a single
                        // change.
                        EntityHelpers.AddPolyline(db, ply.Layer, plyPts, ply.ConstantWidth, true);
                        ply.Erase();
                    }
                }
                ts.Commit();
            }
            // The message prints whether or not a split took place.
            ed.WriteMessage("设置完毕！");
        }
        #endregion

        #region 修改一个范围内所有图注的数值
        /// <summary>
        /// 批量修改文件中的图注数值
        /// </summary>
        [CommandMethod("EISHZJJ")]
        static public void IncrementTextValues()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            // The dialog is modal. The command then reads only the DrawingSettings values it
            // leaves behind, and goes on only when AddValueAccepted is 1.
            TextOptionsForm ctf = new TextOptionsForm();
            ctf.StartPosition = FormStartPosition.CenterScreen;
            ctf.ShowDialog();

            if (DrawingSettings.AddValueAccepted == 1)
            {
                PromptSelectionResult psr;
                // When the scope setting equals string-table entry 1960 the whole drawing is
                // selected; any other value prompts the user for a selection.
                if (DrawingSettings.AddValueScope == Config.StringTable.Get(1960))
                    psr = ed.SelectAll();
                else
                    psr = ed.GetSelection();

                SelectionSet ss = psr.Value;
                if (psr.Status == PromptStatus.OK)
                {
                    using (Transaction ts = db.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId tempId in ss.GetObjectIds())
                        {
                            Entity ent = ts.GetObject(tempId, OpenMode.ForRead) as Entity;
                            // Matching on the type name limits the edit to single-line text.
                            // UpgradeOpen makes the read-opened object writable before TextString
                            // is changed.
                            if (ent.GetType().Name.ToUpper() == "DBTEXT")
                            {
                                //先取消开放的对象无法被更改的问题
                                ent.UpgradeOpen();
                                DBText txt = ent as DBText;

                                // Only texts that IsNumeric accepts are touched. Each one is
                                // recolored and replaced by its parsed value plus AddValue, then
                                // raised to MinimumValue when ClampToMinimum is 1.
                                if (ValueExtensions.IsNumeric(txt.TextString))
                                {
                                    EntityExtensions.SetColorIndex(tempId, (short)DrawingSettings.AddValueColor);
                                    // AddValueDecimals picks the format. 0 truncates toward zero:
                                    // "12.5" plus 3 gives 15, and "-2.7" plus 0 gives -2. Values 1
                                    // to 4 print that many decimals, so "12.5" plus 3 with 2 gives
                                    // "15.50". Any other value uses the default float format.
                                    if (DrawingSettings.AddValueDecimals == 0)
                                    {
                                        int number = (int)(ValueExtensions.ParseFloatOrZero(txt.TextString) + DrawingSettings.AddValue);
                                        if (DrawingSettings.ClampToMinimum == 1) number = Math.Max(number, DrawingSettings.MinimumValue);
                                        txt.TextString = number.ToString();
                                    }
                                    else if (DrawingSettings.AddValueDecimals == 1)
                                    {
                                        float number = ValueExtensions.ParseFloatOrZero(txt.TextString) + DrawingSettings.AddValue;
                                        if (DrawingSettings.ClampToMinimum == 1) number = Math.Max(number, DrawingSettings.MinimumValue);
                                        txt.TextString = number.ToString("0.0");
                                    }
                                    else if (DrawingSettings.AddValueDecimals == 2)
                                    {
                                        float number = ValueExtensions.ParseFloatOrZero(txt.TextString) + DrawingSettings.AddValue;
                                        if (DrawingSettings.ClampToMinimum == 1) number = Math.Max(number, DrawingSettings.MinimumValue);
                                        txt.TextString = number.ToString("0.00");
                                    }
                                    else if (DrawingSettings.AddValueDecimals == 3)
                                    {
                                        float number = ValueExtensions.ParseFloatOrZero(txt.TextString) + DrawingSettings.AddValue;
                                        if (DrawingSettings.ClampToMinimum == 1) number = Math.Max(number, DrawingSettings.MinimumValue);
                                        txt.TextString = number.ToString("0.000");
                                    }
                                    else if (DrawingSettings.AddValueDecimals == 4)
                                    {
                                        float number = ValueExtensions.ParseFloatOrZero(txt.TextString) + DrawingSettings.AddValue;
                                        if (DrawingSettings.ClampToMinimum == 1) number = Math.Max(number, DrawingSettings.MinimumValue);
                                        txt.TextString = number.ToString("0.0000");
                                    }
                                    else
                                    {
                                        float number = ValueExtensions.ParseFloatOrZero(txt.TextString) + DrawingSettings.AddValue;
                                        if (DrawingSettings.ClampToMinimum == 1) number = Math.Max(number, DrawingSettings.MinimumValue);
                                        txt.TextString = number.ToString();
                                    }
                                }
                            }
                        }
                        ts.Commit();
                        ed.WriteMessage("修改完毕！");
                    }
                    // Reset after the selection step whether or not anything changed, so each
                    // later run needs a new confirmation from the dialog.
                    DrawingSettings.AddValueAccepted = 0;
                }
                else
                {
                    DrawingSettings.AddValueAccepted = 0;
                    ed.WriteMessage("未做任何修改！");
                }
            }
            else
                ed.WriteMessage("放弃修改！");
        }
        #endregion

        #region 合并一个范围内的直接多段线
        /// <summary>
        /// 合并选中的多段线和直线
        /// </summary>
        [CommandMethod("EIDXLJ")]
        static public void JoinPolylinesAndLines()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // A locked state stops the command before the selection prompt.
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            PromptSelectionResult psr = ed.GetSelection();
            if (psr.Status != PromptStatus.OK)
            {
                ed.WriteMessage("无选择集");
                return;
            }

            //两个集合，多段线图元集合，直线图元集合
            List<Polyline> plylines = new List<Polyline>();
            List<Line> lines = new List<Line>();

            Polyline ply = new Polyline();
            //取选择集内多段线加入poly集合，线加入line集合
            double width = 0.0;
            // width becomes the largest maximum width among the selected polylines. A polyline
            // always overwrites layer, but a line sets it only while it is still "0", so a later
            // polyline overrides a line's layer.
            string layer = "0";
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId tempId in psr.Value.GetObjectIds())
                {
                    // Opened for write, with true passed for openErased, because every selected
                    // polyline and line is erased at the end.
                    Entity ent = ts.GetObject(tempId, OpenMode.ForWrite, true) as Entity;
                    if (ent.GetType() == typeof(Polyline))
                    {
                        Polyline pcc = ent as Polyline;
                        width = Math.Max(width, CadExtensions.GetMaxWidth(pcc));
                        layer = pcc.Layer;
                        ply.Layer = pcc.Layer;
                        plylines.Add(pcc);
                    }
                    else if (ent.GetType() == typeof(Line))
                    {
                        Line ln = ent as Line;
                        if (layer == "0") layer = ln.Layer;
                        lines.Add(ln);
                    }
                }

                List<Polyline> plypt = new List<Polyline>();

                foreach (Polyline pl in plylines)
                {
                    plypt.Add(pl);
                }

                //直线转成多段线
                foreach (Line ln in lines)
                {
                    // Each line becomes a two-vertex polyline that is never added to the drawing;
                    // it only feeds the point chaining.
                    Polyline pl = new Polyline();
                    pl.AddVertexAt(0, CadExtensions.ToPoint2d(ln.StartPoint), 0, 0, 0);
                    pl.AddVertexAt(1, CadExtensions.ToPoint2d(ln.EndPoint), 0, 0, 0);
                    plypt.Add(pl);
                }

                // ChainPolylineVertices returns a single point list built from all input
                // polylines, both the selected ones and those made from lines.
                List<Point3d> ptCollection = ValueExtensions.ChainPolylineVertices(plypt);

                //坐标堆叠后生成图元
                foreach (Point3d pt in ptCollection) ply.AddVertexAt(0, CadExtensions.ToPoint2d(pt), 0, width, width);

                // Each point was inserted at index 0, so the new polyline's vertices run in the
                // reverse order of ptCollection: P1,P2,P3 give P3,P2,P1. Every vertex gets start
                // and end width equal to width. This assignment overrides the per-polyline layer
                // set in the loop with the final layer value.
                ply.Layer = layer;
                EntityHelpers.AddToModelSpace(db, ply);

                //删除原图元
                foreach (Polyline pl in plylines)
                {
                    // The originals are erased only after the joined polyline has been added, all
                    // within one transaction.
                    pl.Erase();
                }
                foreach (Line ln in lines)
                {
                    ln.Erase();
                }
                ts.Commit();
            }
        }
        #endregion
    }
}
