/*
 * Previews copies of selected aligned and rotated dimensions while the user drags a point, without
 * changing the original dimensions. WorldDraw draws the cloned lists each refresh, and Sampler
 * rewrites the clones from the cursor position. Without Ctrl held, the clones keep the originals'
 * extension-line points and their dimension line follows the cursor. With Ctrl held, the clones
 * keep the originals' dimension-line points and their measured points are shifted onto the cursor
 * instead. Each clone list is read index for index against its original list, so the two must stay
 * the same length and order.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace App.Drawing
{
    public static partial class CadCommands
    {
        public partial class DimensionMirrorJig : DrawJig
        {
            /// <summary>
            /// Only the clone lists are drawn, so what the user sees is whatever the latest Sampler
            /// call wrote into them.
            /// </summary>
            protected override bool WorldDraw(WorldDraw draw)
            {
                foreach (AlignedDimension dim in ClonedAlignedDimensions) draw.Geometry.Draw(dim);
                foreach (RotatedDimension dim in ClonedRotatedDimensions) draw.Geometry.Draw(dim);
                return true;
            }
            /// <summary>
            /// Every sample first copies back from the original dimensions the values it is not
            /// about to set. The preview therefore always starts from the original geometry, and
            /// switching Ctrl on or off between samples leaves nothing behind from the other mode.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                JigPromptPointOptions pointOptions = new JigPromptPointOptions(Config.StringTable.Get(2160))
                {
                    UserInputControls = UserInputControls.Accept3dCoordinates
                };
                PromptPointResult pointResult = prompts.AcquirePoint(pointOptions);
                // CurrentPoint is stored before the status check, so it also takes the returned
                // value when the prompt is cancelled.
                CurrentPoint = pointResult.Value;
                if (pointResult.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }
                else
                {
                    // The Ctrl key is read from the Windows Forms keyboard state on every sample,
                    // so pressing or releasing it switches mode while the cursor is moving.
                    if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                    {
                        for (int i = 0; i < ClonedAlignedDimensions.Count; i++)
                        {
                            ClonedAlignedDimensions[i].DimLinePoint = AlignedDimensions[i].DimLinePoint;
                            // Colour index 256 is ByLayer in AutoCAD, and it is set on every
                            // Ctrl-mode sample.
                            CadExtensions.SetColorIndex(ClonedAlignedDimensions[i], 256);
                        }
                        for (int i = 0; i < ClonedRotatedDimensions.Count; i++)
                        {
                            ClonedRotatedDimensions[i].DimLinePoint = RotatedDimensions[i].DimLinePoint;
                            CadExtensions.SetColorIndex(ClonedRotatedDimensions[i], 256);
                        }
                        if (ClonedRotatedDimensions.Count > 0)
                        {
                            // Only the first rotated dimension's angle picks the axis for all of
                            // them. For example, a rotation of 0 radians is 0 degrees and lies
                            // within the 0 to 2 check, so every measured point takes the cursor's
                            // Y coordinate. A rotation of 90 degrees fails the check, so the
                            // cursor's X coordinate is used instead.
                            if (ValueExtensions.IsWithin(ValueExtensions.RadiansToDegrees(ClonedRotatedDimensions[0].Rotation), 0.0, 2.0))
                            {
                                foreach (var dim in ClonedRotatedDimensions)
                                {
                                    dim.XLine1Point = new Point3d(dim.XLine1Point.X, CurrentPoint.Y, dim.XLine1Point.Z);
                                    dim.XLine2Point = new Point3d(dim.XLine2Point.X, CurrentPoint.Y, dim.XLine2Point.Z);
                                }
                            }
                            else
                            {
                                foreach (var dim in ClonedRotatedDimensions)
                                {
                                    dim.XLine1Point = new Point3d(CurrentPoint.X, dim.XLine1Point.Y, dim.XLine1Point.Z);
                                    dim.XLine2Point = new Point3d(CurrentPoint.X, dim.XLine2Point.Y, dim.XLine2Point.Z);
                                }
                            }
                        }
                        if (ClonedAlignedDimensions.Count > 0)
                        {
                            // The first original's measured points give the reference line, and
                            // the cursor is projected onto its infinite extension. The offset from
                            // the cursor to that projection is then subtracted from every original
                            // point. Example: points (0,0,0) and (10,0,0) with the cursor at
                            // (4,5,0) project to (4,0,0), so the offset is (0,-5,0). The new
                            // points are (0,5,0) and (10,5,0), which lie on a parallel line
                            // through the cursor.
                            var line = new Line(AlignedDimensions[0].XLine1Point, AlignedDimensions[0].XLine2Point);
                            var pl = line.GetClosestPointTo(CurrentPoint, true);
                            line.Dispose();
                            var ptx = pl.X - CurrentPoint.X;
                            var pty = pl.Y - CurrentPoint.Y;
                            var ptz = pl.Z - CurrentPoint.Z;
                            for (int i = 0; i < ClonedAlignedDimensions.Count; i++)
                            {
                                ClonedAlignedDimensions[i].XLine1Point = new Point3d(AlignedDimensions[i].XLine1Point.X - ptx, AlignedDimensions[i].XLine1Point.Y - pty, AlignedDimensions[i].XLine1Point.Z - ptz);
                                ClonedAlignedDimensions[i].XLine2Point = new Point3d(AlignedDimensions[i].XLine2Point.X - ptx, AlignedDimensions[i].XLine2Point.Y - pty, AlignedDimensions[i].XLine2Point.Z - ptz);
                            }
                        }
                    }
                    else
                    {
                        // This is the mode without Ctrl. Restoring the measured points undoes any
                        // Ctrl-mode shift from an earlier sample.
                        for (int i = 0; i < ClonedRotatedDimensions.Count; i++)
                        {
                            ClonedRotatedDimensions[i].XLine1Point = RotatedDimensions[i].XLine1Point;
                            ClonedRotatedDimensions[i].XLine2Point = RotatedDimensions[i].XLine2Point;
                        }
                        for (int i = 0; i < ClonedAlignedDimensions.Count; i++)
                        {
                            ClonedAlignedDimensions[i].XLine1Point = AlignedDimensions[i].XLine1Point;
                            ClonedAlignedDimensions[i].XLine2Point = AlignedDimensions[i].XLine2Point;
                        }
                        // Both kinds of clone take the raw cursor point as their dimension-line
                        // location.
                        foreach (var dim in ClonedAlignedDimensions) dim.DimLinePoint = CurrentPoint;
                        foreach (var dim in ClonedRotatedDimensions) dim.DimLinePoint = CurrentPoint;
                    }
                    // Any status other than Cancel, including an OK status after a repeated point,
                    // reports OK and keeps the jig running.
                    return SamplerStatus.OK;
                }
            }
        }
    }
}
