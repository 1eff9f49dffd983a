/*
 * Extension methods on an AutoCAD Document prompt the user for two points and add line geometry
 * based on them to model space. DrawOffsetLine hands the points to EntityHelpers.AddOffsetLine and
 * then moves the created entity to the given layer. DrawOffsetBand builds a temporary line,
 * offsets it twice and appends the resulting curves in its own transaction. When closed is set, it
 * also adds a closed four-vertex polyline that joins the two offset lines. Before first use, a
 * static constructor runs a license check through LicenseManager.
 */
using Config;
using App.Licensing;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.DatabaseServices.LinkedData;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
namespace App.Drawing
{
    [System.ComponentModel.LicenseProvider(typeof(TrialLicenseProvider))]
    public static class DocumentExtensions
    {
        /// <summary>
        /// Runs once, before any member of the class is used. LicenseManager.Validate throws
        /// LicenseException when the provider grants no license, so the class then cannot be used.
        /// </summary>
        static DocumentExtensions()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(DocumentExtensions));
        }

        ///This method is used to draw an offset line between two picked points.
        public static bool DrawOffsetLine(this Document document, string layerName, double offset)
        {
            // When this flag is set, nothing is drawn and control falls to the final return false.
            if (StringTable.GetFlag(992))
            {
            }
            else
            {
                Database database = document.Database;
                Point3d FirstPoint;
                Point3d SecondPoint;
                ObjectId CreatedID = ObjectId.Null;

                PromptPointOptions FirstPointOption = new PromptPointOptions("");
                FirstPointOption.Message = StringTable.Get(4560);

                PromptPointResult result;
                result = document.Editor.GetPoint(FirstPointOption);
                FirstPoint = result.Value;
                // Only Cancel stops the command here; any other status goes on to the second
                // prompt.
                if (result.Status == PromptStatus.Cancel)
                {
                    return false;
                }
                else
                {
                    // This copies the reference, not the options. The message and base-point
                    // changes below apply to the same object used for the first prompt.
                    PromptPointOptions SecondPointOption = FirstPointOption;
                    SecondPointOption.Message = StringTable.Get(4564);
                    // With a base point set, the editor draws a rubber-band line from the first
                    // point while the user picks the second.
                    SecondPointOption.UseBasePoint = true;
                    SecondPointOption.BasePoint = FirstPoint;

                    result = document.Editor.GetPoint(SecondPointOption);
                    SecondPoint = result.Value;
                    if (result.Status == PromptStatus.Cancel)
                    {
                        return false;
                    }
                    else
                    {
                        // The offset line is created by the helper, which returns its ObjectId so
                        // the layer can be set afterwards.
                        CreatedID = EntityHelpers.AddOffsetLine(database, FirstPoint, SecondPoint, StringTable.Get(716), offset);
                        EntityExtensions.SetLayer(CreatedID, layerName);
                        return true;
                    }
                }
            }
            return false;
        }
        ///This method is used to draw two offset lines, or a closed rectangle between them.
        public static bool DrawOffsetBand(this Document document, string layerName, double firstOffset, double secondOffset, bool closed)
        {
            Database database = document.Database;
            Point3d FirstPoint = new Point3d();
            Point3d SecondPoint = new Point3d();
            ObjectId CreatedID = ObjectId.Null;
            ObjectId CreatedID1 = ObjectId.Null;

            PromptPointOptions FirstPointOption = new PromptPointOptions(StringTable.Get(4560));
            // AllowNone lets Enter end the prompt with status None, which is treated like Cancel
            // below.
            FirstPointOption.AllowNone = true;
            PromptPointResult result;
            result = document.Editor.GetPoint(FirstPointOption);
            FirstPoint = result.Value;
            if (result.Status == PromptStatus.Cancel || result.Status == PromptStatus.None)
            {
                return false;
            }
            else
            {
                PromptPointOptions SecondPointOption = FirstPointOption;
                SecondPointOption.Message = StringTable.Get(4564);
                SecondPointOption.UseBasePoint = true;
                SecondPointOption.BasePoint = FirstPoint;

                result = document.Editor.GetPoint(SecondPointOption);
                SecondPoint = result.Value;
                if (result.Status == PromptStatus.Cancel || result.Status == PromptStatus.None)
                {
                    return false;
                }
                else
                {
                    // All curves appended in this block are kept only if Commit is reached.
                    using (Transaction trans = database.TransactionManager.StartTransaction())
                    {
                        BlockTable blktable = trans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord blkrcd = trans.GetObject(blktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(FirstPoint, SecondPoint);
                        line.SetDatabaseDefaults();
                        // Each call returns new curves that are independent of the template line.
                        // For example, a line from (0,0) to (10,0) with offsets 2 and -2 gives two
                        // parallel lines, one on each side, at distance 2.
                        DBObjectCollection firstCurves = line.GetOffsetCurves(firstOffset);
                        DBObjectCollection secondCurves = line.GetOffsetCurves(secondOffset);
                        // The template line was never added to the database, so it is disposed
                        // here instead of being owned by a transaction.
                        line.Dispose();
                        // In closed mode the offset curves keep their default layer, and only the
                        // polyline gets layerName.
                        if (closed)
                        {
                            foreach (var item in firstCurves)
                            {
                                // CreatedID ends up holding the last curve from the first offset;
                                // CreatedID1 does the same for the second offset.
                                CreatedID = blkrcd.AppendEntity((Autodesk.AutoCAD.DatabaseServices.Curve)item);
                                trans.AddNewlyCreatedDBObject((Autodesk.AutoCAD.DatabaseServices.Curve)item, true);
                            }
                            foreach (var item in secondCurves)
                            {
                                CreatedID1 = blkrcd.AppendEntity((Autodesk.AutoCAD.DatabaseServices.Curve)item);
                                trans.AddNewlyCreatedDBObject((Autodesk.AutoCAD.DatabaseServices.Curve)item, true);
                            }

                            Autodesk.AutoCAD.DatabaseServices.Polyline poly = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                            // Vertices go start, end, end, start, so the outline follows the
                            // corners in order. For the example above: (0,2), (10,2), (10,-2),
                            // (0,-2). Using start, end, start, end would make the edges cross.
                            poly.AddVertexAt(0, EntityExtensions.GetLineStart(CreatedID), 0, 0, 0);
                            poly.AddVertexAt(1, EntityExtensions.GetLineEnd(CreatedID), 0, 0, 0);
                            poly.AddVertexAt(2, EntityExtensions.GetLineEnd(CreatedID1), 0, 0, 0);
                            poly.AddVertexAt(3, EntityExtensions.GetLineStart(CreatedID1), 0, 0, 0);
                            // Closing adds the fourth edge, from the second line's start back to
                            // the first line's start.
                            poly.Closed = true;
                            CadExtensions.SetLayer(poly, layerName);
                            // The polyline is added by the helper rather than through blkrcd and
                            // this transaction.
                            EntityHelpers.AddToModelSpace(database, poly);
                        }
                        else
                        {
                            // In open mode each curve gets its layer right after it is appended,
                            // since it needs a valid ObjectId for SetLayer.
                            foreach (var item in firstCurves)
                            {
                                CreatedID = blkrcd.AppendEntity((Autodesk.AutoCAD.DatabaseServices.Curve)item);
                                EntityExtensions.SetLayer(CreatedID, layerName);
                                trans.AddNewlyCreatedDBObject((Autodesk.AutoCAD.DatabaseServices.Curve)item, true);
                            }
                            foreach (var item in secondCurves)
                            {
                                CreatedID = blkrcd.AppendEntity((Autodesk.AutoCAD.DatabaseServices.Curve)item);
                                EntityExtensions.SetLayer(CreatedID, layerName);
                                trans.AddNewlyCreatedDBObject((Autodesk.AutoCAD.DatabaseServices.Curve)item, true);
                            }
                        }
                        trans.Commit();
                    }
                    // Returns true once both points were picked and the transaction committed.
                    return true;
                }
            }
        }
    }
}
