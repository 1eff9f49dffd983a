/*
 * Drags transformed copies of a set of entities from a base point, in the manner of a repeated
 * copy. Each sample rotates the copies about the base point by DrawingSettings.CopyRotation, then
 * scales them by CopyScale. It then mirrors them about the UCS vertical and/or horizontal axis
 * through the base point, and finally moves them by the cursor offset. Before each transform is
 * applied again, the inverse stored from the previous sample is applied so that changes do not
 * pile up. Keywords at the prompt only change the shared DrawingSettings flags and return without
 * moving anything. The copies are drawn by WorldDraw, and the originals are touched only by
 * ClearHighlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace App.Drawing
{
    /// <summary>
    /// DrawJig
    /// </summary>
    internal class EntityTransformJig : DrawJig
    {
        /// <summary>
        /// This is in UCS coordinates. Sampler converts it to world coordinates before using it as
        /// the transform centre.
        /// </summary>
        public Point3d StartPoint;//Base point
        /// <summary>
        /// This is the last sampled point. Sampler uses it to skip the transform when the cursor
        /// has not moved.
        /// </summary>
        public Point3d CurrentPoint;//Second point
        /// <summary>
        /// These entities are only unhighlighted, in ClearHighlight.
        /// </summary>
        public readonly Entity[] HighlightedEntities;//Original entities
        /// <summary>
        /// These entities are changed in place by every transform in Sampler and drawn by
        /// WorldDraw. Null entries are allowed and skipped.
        /// </summary>
        public readonly Entity[] MovingEntities;//Entities transformed
        Matrix3d displacementInverse = Matrix3d.Identity;//最后位置矩阵的逆
        /// <summary>
        /// These inverses are kept from the previous sample. They start as identity, so the first
        /// sample's undo steps do nothing.
        /// </summary>
        Matrix3d verticalMirrorInverse = Matrix3d.Identity;
        Matrix3d horizontalMirrorInverse = Matrix3d.Identity;
        Matrix3d rotationInverse = Matrix3d.Identity;
        Matrix3d scalingInverse = Matrix3d.Identity;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="basePoint">gbk:基点 zh:基点</param>
        /// <param name="originalEntities">gbk:原始对象 zh:初始目标</param>
        /// <param name="transformedEntities">gbk:要转换的对象 zh:要转换的对象</param>
        public EntityTransformJig(Point3d basePoint, Entity[] originalEntities, Entity[] transformedEntities)
        {
            // Starting CurrentPoint at the base point means a first sample exactly at the base
            // point applies no transform.
            this.CurrentPoint = this.StartPoint = basePoint;
            this.HighlightedEntities = originalEntities;
            this.MovingEntities = transformedEntities;
        }
        /// <summary>
        /// The lists are copied into arrays, so later changes to the lists do not affect the jig.
        /// </summary>
        public EntityTransformJig(Point3d basePoint, List<Entity> originalEntities, List<Entity> transformedEntities)
        {
            this.CurrentPoint = this.StartPoint = basePoint;
            this.HighlightedEntities = originalEntities.ToArray();
            this.MovingEntities = transformedEntities.ToArray();
        }
        /// <summary>
        /// A hook is installed at the start of each sample and uninstalled on every return path
        /// below.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            KeyboardHook keyboardHook = new KeyboardHook();
            keyboardHook.Install();
            //gbk: 获取用户坐标系　
            //zh: 获取用户坐标系　
            Matrix3d ucs = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            // The base point is converted from UCS to world. It is the centre for rotation and
            // scaling, the point the mirror axes pass through, and the origin of the displacement.
            Point3d cenPoint = StartPoint.TransformBy(ucs);
            //gbk: 提示输入
            //zh: 提示输入
            JigPromptPointOptions prompt = new JigPromptPointOptions(Config.StringTable.Get(3320))
            {
                Keywords = {
                    { Config.StringTable.Get(1960), Config.StringTable.Get(1960),  Config.StringTable.Get(3324) },
                    { Config.StringTable.Get(1980), Config.StringTable.Get(1980),  Config.StringTable.Get(3328) },
                    { Config.StringTable.Get(32), Config.StringTable.Get(32),  Config.StringTable.Get(3332) },
                    { Config.StringTable.Get(2116), Config.StringTable.Get(2116),  Config.StringTable.Get(3336) },
                    { Config.StringTable.Get(1972), Config.StringTable.Get(1972),  Config.StringTable.Get(3340) },
                    { Config.StringTable.Get(2132), Config.StringTable.Get(2132),  Config.StringTable.Get(3344) },
                    { Config.StringTable.Get(2140), Config.StringTable.Get(2140),  Config.StringTable.Get(3348) },
                    { "", "", "",false,true }
                },
                Cursor = CursorType.RectangleCursor,
                BasePoint = cenPoint,
                UseBasePoint = true
            };
            // The prompt shows a rubber band from the base point, and the keyword list ends with
            // an entry whose strings are empty.
            PromptPointResult presult = prompts.AcquirePoint(prompt);
            // The raw result is stored in shared settings so the calling command can read its
            // status or keyword after the drag ends.
            DrawingSettings.SecondPickResult = presult;
            Point3d inputPoint = presult.Value;
            // The keyword branches return OK without moving the entities. A changed setting takes
            // effect only on a later sample whose point differs from CurrentPoint.
            if (presult.StringResult == Config.StringTable.Get(1960))
            {
                // Each use turns the copy by a quarter turn, so using it twice gives a rotation of
                // -π, which is 180 degrees.
                DrawingSettings.CopyRotation -= Math.PI / 2;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == Config.StringTable.Get(1980))
            {
                DrawingSettings.CopyRotation += Math.PI / 2;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == Config.StringTable.Get(32))
            {
                // Each use toggles the flag, so entering the keyword twice restores the previous
                // state.
                DrawingSettings.MirrorAcrossVertical = !DrawingSettings.MirrorAcrossVertical;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == Config.StringTable.Get(2116))
            {
                DrawingSettings.MirrorAcrossHorizontal = !DrawingSettings.MirrorAcrossHorizontal;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == Config.StringTable.Get(2140))
            {
                // This keyword puts every copy option back to its default: no rotation, a scale of
                // 1.0, no mirroring, and no further rotation or scale prompts.
                DrawingSettings.AskNewBasePoint = true;
                DrawingSettings.EraseSources = false;
                DrawingSettings.IncludeHidden = false;
                DrawingSettings.MirrorAcrossVertical = false;
                DrawingSettings.MirrorAcrossHorizontal = false;
                DrawingSettings.AskCopyRotation = false;
                DrawingSettings.CopyRotation = 0;
                DrawingSettings.AskCopyScale = false;
                DrawingSettings.CopyScale = 1.0;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == Config.StringTable.Get(2132))
            {
                // Only the flag is set here. Asking for the value is left to whoever reads
                // DrawingSettings.
                DrawingSettings.AskCopyRotation = true;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == Config.StringTable.Get(1972))
            {
                DrawingSettings.AskCopyScale = true;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else if (presult.StringResult == "")
            {
                // An empty string result clears KeepCopying, which the caller can use to end its
                // copy loop.
                DrawingSettings.KeepCopying = false;
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }

            // Transforms run only when the point changes. The same cursor position sampled again
            // leaves the copies as they are.
            if (CurrentPoint != inputPoint)
            {
                //刷新点position位置点
                CurrentPoint = inputPoint;
                //围绕插入点转动
                Matrix3d rotation = Matrix3d.Rotation(DrawingSettings.CopyRotation, Vector3d.ZAxis, cenPoint);
                // For each entity, the last displacement and rotation are undone with their stored
                // inverses before the new rotation about cenPoint is applied.
                for (int i = 0; i < this.MovingEntities.Length; i++)
                {
                    if (this.MovingEntities[i] != null)
                    {
                        // The displacement is undone first because it was the last transform
                        // applied on the previous sample.
                        this.MovingEntities[i].TransformBy(displacementInverse);
                        this.MovingEntities[i].TransformBy(rotationInverse);
                        this.MovingEntities[i].TransformBy(rotation);
                    }
                }
                //更新变换矩阵
                rotationInverse = rotation.Inverse();
                //围绕插入点变换大小
                //对象缩放
                Matrix3d scaling = Matrix3d.Scaling(DrawingSettings.CopyScale, cenPoint);
                // The previous scale is undone before the new one is applied. For example,
                // changing CopyScale from 2 to 3 gives a net factor of 3, not 6.
                for (int i = 0; i < this.MovingEntities.Length; i++)
                {
                    if (this.MovingEntities[i] != null)
                    {
                        this.MovingEntities[i].TransformBy(scalingInverse);
                        this.MovingEntities[i].TransformBy(scaling);
                    }
                }
                //变换矩阵
                scalingInverse = scaling.Inverse();
                //镜像
                if (DrawingSettings.MirrorAcrossVertical)
                {
                    // The axis runs from cenPoint to a point 100 units along the UCS Y direction
                    // from the base point. This makes it a vertical line in the UCS that passes
                    // through the base point.
                    double xmir = StartPoint.X;
                    Point3d ymirPt = new Point3d(xmir, StartPoint.Y + 100, StartPoint.Z).TransformBy(ucs);
                    var mirror = Matrix3d.Mirroring(new Line3d(cenPoint, ymirPt));
                    for (int i = 0; i < this.MovingEntities.Length; i++)
                    {
                        if (this.MovingEntities[i] != null)
                        {
                            this.MovingEntities[i].TransformBy(verticalMirrorInverse);
                            this.MovingEntities[i].TransformBy(mirror);
                        }
                    }
                    //变换矩阵
                    verticalMirrorInverse = mirror.Inverse();
                }
                //镜像
                if (DrawingSettings.MirrorAcrossHorizontal)
                {
                    // This mirror uses a point 100 units along UCS X instead, so the axis is the
                    // horizontal line through the base point.
                    double ymir = StartPoint.Y;
                    Point3d xmirPt = new Point3d(StartPoint.X + 100, ymir, StartPoint.Z).TransformBy(ucs);
                    var mirror = Matrix3d.Mirroring(new Line3d(cenPoint, xmirPt));
                    for (int i = 0; i < this.MovingEntities.Length; i++)
                    {
                        if (this.MovingEntities[i] != null)
                        {
                            this.MovingEntities[i].TransformBy(horizontalMirrorInverse);
                            this.MovingEntities[i].TransformBy(mirror);
                        }
                    }
                    //变换矩阵
                    horizontalMirrorInverse = mirror.Inverse();
                }
                //通过以下方法转换插入点位置
                Matrix3d displacement = Matrix3d.Displacement(inputPoint - cenPoint);
                // The last step moves the copies from the base point to the cursor. For example, a
                // cenPoint of (10,10,0) and an inputPoint of (15,12,0) shift each copy by (5,2,0),
                // and the inverse of this shift is stored for the next sample.
                for (int i = 0; i < this.MovingEntities.Length; i++)
                {
                    if (this.MovingEntities[i] != null)
                    {
                        this.MovingEntities[i].TransformBy(displacement);
                    }
                }
                //变换矩阵
                displacementInverse = displacement.Inverse();
                // OK is returned on every path here, so the drag continues until the prompt itself
                // ends it.
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
            else
            {
                // If the point has not changed, the copies stay where they were placed on the
                // previous sample.
                keyboardHook.Uninstall();
                return SamplerStatus.OK;
            }
        }
        /// <summary>
        /// gbk:使它们不高亮选择实体
        /// zh:使它们不高亮选择实体
        /// </summary>
        public void ClearHighlight()
        {
            // Each original entity is unhighlighted in turn.
            for (int i = 0; i < this.HighlightedEntities.Length; i++)
            {
                this.HighlightedEntities[i].Unhighlight();
            }

        }
        /// <summary>
        /// Only the moving copies are drawn, each in its current transformed state.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            //draws the transient entities
            for (int i = 0; i < this.MovingEntities.Length; i++)
            {
                if (this.MovingEntities[i] != null)
                    draw.Geometry.Draw(MovingEntities[i]);
            }
            return true;
        }
    }
}
