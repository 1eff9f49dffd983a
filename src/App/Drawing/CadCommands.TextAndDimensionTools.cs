/*
 * Provides drawing commands that act on dimensions and single-line text. Each command first checks
 * a string-table flag and the CommandsLocked setting. It then prompts the user through the active
 * document's Editor and does its edits inside a Transaction that it commits at the end. The
 * dimension commands gather AlignedDimension and RotatedDimension objects and pass them to
 * CadExtensions.MergeDimensions or SplitNearestDimension with a tolerance of 10.0. Most text
 * commands load DBText entities through EntityHelpers.GetEntities and then move, rotate, erase,
 * frame or rewrite them.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Linq;//To enable .OrderBy()

namespace App.Drawing
{
   #region Commands
   public static partial class CadCommands
    {

        [CommandMethod("EIBZHHB")]
        public static void StackDimensions()
        {
            // The command does nothing when this flag is true; some later commands use the
            // opposite test and run only when their flag is true.
            if (Config.StringTable.GetFlag(628)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            // A value of exactly 1 prints the unlicensed message and stops; any other value lets
            // the command continue.
            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            List<AlignedDimension> aLst = new List<AlignedDimension>();
            List<RotatedDimension> rLst = new List<RotatedDimension>();

            PromptSelectionOptions selectionOptions = new PromptSelectionOptions();
            selectionOptions.MessageForAdding = Config.StringTable.Get(2416);
            PromptSelectionResult selectionResult = ed.GetSelection(selectionOptions);
            // Cancelling the selection prints a message and ends the command before any
            // transaction starts.
            if (selectionResult.Status != PromptStatus.OK) { ed.WriteMessage(Config.StringTable.Get(2420)); return; }
            SelectionSet selection = selectionResult.Value;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId Id in selection.GetObjectIds())
                {
                    // The third argument opens erased objects too, so every selected id yields an
                    // object.
                    Entity entity = tr.GetObject(Id, OpenMode.ForRead, true) as Entity;
                    // The comparison is on the exact runtime type, so subclasses of either
                    // dimension type are skipped, as are all other selected entities.
                    if (entity.GetType() == typeof(AlignedDimension))
                    {
                        AlignedDimension aDim = entity as AlignedDimension;
                        aLst.Add(aDim);
                    }
                    else if (entity.GetType() == typeof(RotatedDimension))
                    {
                        RotatedDimension rDim = entity as RotatedDimension;
                        rLst.Add(rDim);
                    }
                }

                List<RotatedDimension> rLstSorted = new List<RotatedDimension>();
                // With zero or one rotated dimension, rLstSorted stays empty and the merge step
                // below is skipped.
                if (rLst.Count > 1)//Sortuje RotatedDimensions.
                {
                    // The sort axis follows only the first dimension's rotation in degrees, tested
                    // against 0.0 and 2.0 with IsWithin. For example, a rotation of 0 rad gives 0
                    // degrees and X order, while a rotation of π/2 gives 90 degrees and Y order.
                    if (ValueExtensions.IsWithin(ValueExtensions.RadiansToDegrees(rLst[0].Rotation), 0.0, 2.0))//Względem X
                    {
                        rLstSorted = rLst.OrderByDescending(x => x.XLine1Point.X).ToList();
                    }
                    else//Względem Y
                    {
                        rLstSorted = rLst.OrderByDescending(x => x.XLine1Point.Y).ToList();
                    }
                }

                if (rLstSorted.Count > 1)
                {
                    // The sorted list is folded from the first item onward, and each step's result
                    // is fed into the next. For three dimensions A, B and C, the result is
                    // Merge(Merge(A, B), C), with a tolerance of 10.0 at each step.
                    RotatedDimension rotatedMerged = rLstSorted[0];

                    for (int i = 1; i < rLstSorted.Count; i++)
                    {
                        rotatedMerged = CadExtensions.MergeDimensions(rotatedMerged, rLstSorted[i], 10.0);

                    }
                }

                // Aligned dimensions are always ordered by decreasing X of their first
                // extension-line point, whatever their direction.
                List<AlignedDimension> aLstSorted = aLst.OrderByDescending(x => x.XLine1Point.X).ToList();
                if (aLstSorted.Count > 1)
                {
                    AlignedDimension alignedMerged = aLstSorted[0];

                    for (int i = 1; i < aLstSorted.Count; i++)
                    {
                        alignedMerged = CadExtensions.MergeDimensions(alignedMerged, aLstSorted[i], 10.0);

                    }

                }

                // A single commit keeps whatever MergeDimensions changed in this transaction; an
                // exception before this line leaves nothing committed.
                tr.Commit();
            }
                  

        }
        [CommandMethod("EIBZHDK")]
        public static void PlaceDimensionsAtPoints()
        {
            // The empty branch lets the command run only when flag 632 is true.
            if (Config.StringTable.GetFlag(632)) { }
            else { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            List<AlignedDimension> aLst = new List<AlignedDimension>();
            List<RotatedDimension> rLst = new List<RotatedDimension>();

            bool loop = true;

            PromptEntityOptions entityOptions = new PromptEntityOptions(Config.StringTable.Get(2424));

            entityOptions.SetRejectMessage(Config.StringTable.Get(2428));
            // The false argument allows subclasses at the pick, but the later branches compare
            // exact types, so only the two exact classes get split.
            entityOptions.AddAllowedClass(typeof(RotatedDimension), false);
            entityOptions.AddAllowedClass(typeof(AlignedDimension), false);
            //Promt reference dimension
            PromptEntityResult entityResult = ed.GetEntity(entityOptions);
            // Cancelling either prompt prints the same message and ends the command before the
            // transaction opens.
            if (entityResult.Status != PromptStatus.OK) { ed.WriteMessage(Config.StringTable.Get(2432)); return; };

            ObjectId Id = entityResult.ObjectId;
            //Promt reference point
            PromptPointOptions pointOptions = new PromptPointOptions(Config.StringTable.Get(2436));
            PromptPointResult pointResult = ed.GetPoint(pointOptions);
            if (pointResult.Status != PromptStatus.OK) { ed.WriteMessage(Config.StringTable.Get(2432)); return; };

            Point3d pickedPoint = pointResult.Value;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {

                Entity entity = tr.GetObject(Id, OpenMode.ForRead, true) as Entity;

                if (entity.GetType() == typeof(AlignedDimension))
                {
                    AlignedDimension aDim = entity as AlignedDimension;
                    aLst.Add(aDim);
                    // The list starts with the picked dimension. Each SplitNearestDimension call
                    // returns a new list that replaces the old one, so each later point works on
                    // the result of the previous split.
                    aLst = CadExtensions.SplitNearestDimension(aLst, pickedPoint, 10.0);

                    // Queuing a graphics flush shows the uncommitted split on screen before the
                    // user is asked for the next point.
                    tr.TransactionManager.QueueForGraphicsFlush();
                    while (loop)
                    {
                        //Promt reference point
                        PromptPointOptions nextPointOptions = new PromptPointOptions(Config.StringTable.Get(2436));
                        // AllowNone lets an empty Enter end the loop. Any status other than OK
                        // clears the loop flag, prints the finish message, and continue then
                        // leaves the while.
                        nextPointOptions.AllowNone = true;
                        PromptPointResult nextPointResult = ed.GetPoint(nextPointOptions);
                        if (nextPointResult.Status != PromptStatus.OK) { loop = false; ed.WriteMessage(Config.StringTable.Get(2440)); continue; };
                      

                        aLst = CadExtensions.SplitNearestDimension(aLst, nextPointResult.Value, 10.0);
                        //Update the graphics on every iteration
                        tr.TransactionManager.QueueForGraphicsFlush();

                    }


                }
                else if (entity.GetType() == typeof(RotatedDimension))
                {

                    RotatedDimension rDim = entity as RotatedDimension;
                    rLst.Add(rDim);
                    rLst = CadExtensions.SplitNearestDimension(rLst, pickedPoint, 10.0);

                    tr.TransactionManager.QueueForGraphicsFlush();
                    while (loop)
                    {
                        //Promt reference point
                        PromptPointOptions nextPointOptions = new PromptPointOptions(Config.StringTable.Get(2436));
                        nextPointOptions.AllowNone = true;
                        PromptPointResult nextPointResult = ed.GetPoint(nextPointOptions);


                        // This branch follows the same loop as the aligned branch, written as
                        // if/else: an OK status splits, and any other status ends the loop.
                        if (nextPointResult.Status == PromptStatus.OK)
                        {
                            rLst = CadExtensions.SplitNearestDimension(rLst, nextPointResult.Value, 10.0);
                            //Update the graphics on every iteration
                            tr.TransactionManager.QueueForGraphicsFlush();
                        }
                        else { loop = false; ed.WriteMessage(Config.StringTable.Get(2440)); continue; };
                    }

                }

                // All splits from every loop pass are committed together once the user stops
                // picking points.
                tr.Commit();

            }
        }


        [CommandMethod("EIWZDQ")]
        public static void AlignTextToPick()
        {
            // Runs only when flag 636 is true.
            if (Config.StringTable.GetFlag(636)) { }
            else { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            PromptEntityOptions peo = new PromptEntityOptions(Config.StringTable.Get(2444));
            peo.SetRejectMessage(Config.StringTable.Get(2448));
            // An exact match on DBText excludes types derived from it, such as attribute
            // definitions.
            peo.AddAllowedClass(typeof(DBText), true);

            PromptEntityResult entRes = ed.GetEntity(peo);
            if (entRes.Status != PromptStatus.OK)
                return;

            DBText referenceText = new DBText();
            Point3d referencePoint = new Point3d();
            // A short transaction reads the reference position. Only this Point3d value is used
            // after the transaction closes.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                referenceText = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as DBText;
                referencePoint = referenceText.Position;
                tr.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                List<DBText> dbTextColl = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);

                foreach (DBText text in dbTextColl)
                {
                    Point3d position = text.Position;
                    // Texts within 10 units of the reference are left alone, and this includes the
                    // reference text itself at distance 0.
                    if (position.DistanceTo(referencePoint) > 10)
                    {
                        text.UpgradeOpen();
                        // Each text snaps along the axis where it is already closer. If its X gap
                        // is smaller than its Y gap, it takes the reference X; otherwise it takes
                        // the reference Y, and Z is kept. For example, with the reference at
                        // (0,0), a text at (3,50) has an X gap of 3, which is less than its Y gap
                        // of 50, so it moves to (0,50).
                        if (Math.Abs(referencePoint.X - position.X) < Math.Abs(referencePoint.Y - position.Y))
                        {
                            text.TransformBy(Matrix3d.Displacement(position.GetVectorTo(new Point3d(referencePoint.X, position.Y, position.Z))));
                        }
                        else
                        {
                            text.TransformBy(Matrix3d.Displacement(position.GetVectorTo(new Point3d(position.X, referencePoint.Y, position.Z))));
                        }
                    }
                }

                trans.Commit();
            }

        }
        [CommandMethod("EIWZYZH")]
        public static void MatchTextRotation()
        {
            // The command does nothing when flag 640 is true.
            if (Config.StringTable.GetFlag(640)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            PromptEntityOptions peo = new PromptEntityOptions(Config.StringTable.Get(2444));
            peo.SetRejectMessage(Config.StringTable.Get(2452));
            peo.AddAllowedClass(typeof(DBText), true);

            PromptEntityResult entRes = ed.GetEntity(peo);
            if (entRes.Status != PromptStatus.OK)
                return;

            DBText referenceText = new DBText();
            double angle;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                referenceText = tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as DBText;
                // The rotation is in radians and is kept after the first transaction closes.
                angle = referenceText.Rotation;
                tr.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                List<DBText> dbTextColl = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);

                foreach (DBText text in dbTextColl)
                {
                    // Every text, the reference included, is opened for write.
                    text.UpgradeOpen();
                    double textAngle = text.Rotation;
                    Extents3d ext = text.GeometricExtents;
                    // The pivot is the centre of the text's axis-aligned extents in X and Y, taken
                    // at the lowest Z.
                    double X = 0.5 * (ext.MaxPoint.X + ext.MinPoint.X); double Y = 0.5 * (ext.MaxPoint.Y + ext.MinPoint.Y); double Z = ext.MinPoint.Z;
                    // RotateInPlace receives the difference between the reference angle and the
                    // text's own angle. For example, a reference at 0.5 rad and a text at 0.2 rad
                    // give a delta of 0.3 rad, while the reference text itself gets 0.
                    CadExtensions.RotateInPlace(text, new Point3d(X, Y, Z), angle - textAngle);
                }
                trans.Commit();
            }
        }
        [CommandMethod("EIWZXCH")]
        public static void EraseOverlappingTexts()
        {
            if (Config.StringTable.GetFlag(644)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            // Holds only the texts that survived, in collection order, so the first of any group
            // of similar texts is the one kept.
            List<DBText> keptTexts = new List<DBText>();

            int counter = 0;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {

                List<DBText> coll = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);

                foreach (DBText ent in coll)
                {
                    // Each text is compared only against texts already kept, with a value of 15
                    // passed to ContainsSimilarText. An erased text is never added, so later texts
                    // are not checked against it.
                    if (CadExtensions.ContainsSimilarText(keptTexts, ent, 15))
                    {
                        counter++;
                        // Erasing needs write access. The object is downgraded afterwards so it
                        // goes back to its read state before the loop moves on.
                        ent.UpgradeOpen();
                        ent.Erase();
                        ent.DowngradeOpen();
                        continue;
                    }
                    keptTexts.Add(ent);
                }
                trans.Commit();
            }

            // The count of erased texts is formatted into the message after the commit.
            ed.WriteMessage(string.Format(Config.StringTable.Get(2456), counter));

        }
        [CommandMethod("EIWZHJ")]
        public static void StackTextsVertically()
        {
            if (Config.StringTable.GetFlag(648)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            // A default of 300 is offered, and a result of -1111 ends the command before any
            // transaction starts.
            double spacing = PromptInput.PromptDouble(Config.StringTable.Get(2460), 300, false, false);
            if (spacing == -1111) { return; }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                List<DBText> coll = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);

                // Texts are sorted top to bottom, so their vertical order is kept after
                // restacking.
                IOrderedEnumerable<DBText> collSorted = from x in coll orderby x.Position.Y descending select x;//Sorts from the highest Y value to the smallest

                int row = 0;
                double startY = 0;
                foreach (DBText text in collSorted)
                {
                    // The highest text stays where it is and sets startY. The text at row n moves
                    // to startY minus n times spacing and keeps its X and Z. For example, with
                    // startY 1000 and spacing 300, the second text moves to Y 700 and the third to
                    // Y 400.
                    if (row == 0) { startY = text.Position.Y; row++; continue; }
                    text.UpgradeOpen();
                    Point3d old = text.Position;
                    Point3d newPosition = new Point3d(old.X, startY - row * spacing, old.Z);
                    row++;
                    text.TransformBy(Matrix3d.Displacement(old.GetVectorTo(newPosition)));
                    text.DowngradeOpen();

                }
                trans.Commit();
            }
        }
        [CommandMethod("EIWZJK")]
        public static void AddTextFrames()
        {
            if (Config.StringTable.GetFlag(652)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            // The same three strings serve as the keyword list and as the values compared below to
            // pick the frame shape.
            string[] keywords = { Config.StringTable.Get(2464), Config.StringTable.Get(2468), Config.StringTable.Get(2472) };

            // If the result matches none of the three strings, the loop still runs but no frame is
            // added.
            string resultPos = PromptInput.PromptKeywordFromArray(Config.StringTable.Get(2476), keywords, false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                List<DBText> texts = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);

                foreach (DBText text in texts)
                {
                    Extents3d ext = text.GeometricExtents;
                    Point3d tmin = ext.MinPoint; Point3d tmax = ext.MaxPoint;
                    // The centre of the axis-aligned extents is used, so frames stay horizontal
                    // whatever the text rotation is.
                    Point3d textCentre = new Point3d(0.5 * (tmax.X + tmin.X), 0.5 * (tmax.Y + tmin.Y), 0.5 * (tmax.Z + tmin.Z));

                    if (resultPos == Config.StringTable.Get(2464))
                    {
                        // The radius is 0.55 times the extents diagonal, which puts the box
                        // corners inside the circle. For example, a 10 by 4 text has a diagonal of
                        // about 10.77, so the radius is about 5.92.
                        EntityHelpers.AddCircle(db, Config.StringTable.Get(148), textCentre, 0.55 * tmin.DistanceTo(tmax), 0.0);
                    }
                    else if (resultPos == Config.StringTable.Get(2468))
                    {
                        // The rectangle is the extents scaled by 1.2 about the centre; a 10 by 4
                        // text gets a 12 by 4.8 rectangle.
                        EntityHelpers.AddRectangle(db, Config.StringTable.Get(148), textCentre, 1.2 * (tmax.X - tmin.X), 1.2 * (tmax.Y - tmin.Y), 0.0);
                    }
                    else if (resultPos == Config.StringTable.Get(2472))
                    {
                        // The major-axis vector lies along X with a length of 0.7 times the
                        // diagonal, the ratio is 0.44, and the sweep runs from 0 to 2π. For a
                        // diagonal of 10.77, the major vector is about 7.54 and the minor is about
                        // 3.32.
                        EntityHelpers.AddEllipse(db, Config.StringTable.Get(148), textCentre, new Vector3d(0.7 * tmin.DistanceTo(tmax), 0, 0), 0.44, 0.0, 2 * Math.PI);
                    }
                }
                trans.Commit();
            }

        }
        [CommandMethod("EIWZQX")]
        public static void AlignTextToLineAngle()
        {
            // The command does nothing when flag 656 is true.
            if (Config.StringTable.GetFlag(656)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            Point3d pickedPoint;
            ObjectId textId, curveId;

            PromptEntityOptions peoText = new PromptEntityOptions(Config.StringTable.Get(2480));
            peoText.SetRejectMessage(Config.StringTable.Get(2484));
            peoText.AddAllowedClass(typeof(DBText), true);

            PromptEntityResult perText = ed.GetEntity(peoText);
            if (perText.Status != PromptStatus.OK) { ed.WriteMessage(Config.StringTable.Get(2488)); return; }

            textId = perText.ObjectId;

            PromptEntityOptions peoSymbol = new PromptEntityOptions(Config.StringTable.Get(2492));
            peoSymbol.SetRejectMessage(Config.StringTable.Get(2496));
            // DBText is removed from the allowed list, and only exact Line and Polyline entities
            // are accepted for the second pick.
            peoSymbol.RemoveAllowedClass(typeof(DBText));
            peoSymbol.AddAllowedClass(typeof(Polyline), true);
            peoSymbol.AddAllowedClass(typeof(Line), true);

            PromptEntityResult perSymbol = ed.GetEntity(peoSymbol);
            if (perSymbol.Status != PromptStatus.OK) { ed.WriteMessage(Config.StringTable.Get(2500)); return; }

            //Let's get pickedpoint
            curveId = perSymbol.ObjectId;
            // The pick point on the curve becomes both the text's target location and, for a
            // polyline, the point that chooses the segment used for the angle.
            pickedPoint = perSymbol.PickedPoint;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {

                Entity entity = trans.GetObject(curveId, OpenMode.ForRead) as Entity;

                double angle;
                if (entity.GetType() == typeof(Line))
                {
                    Line line = entity as Line;

                    angle = line.Angle;
                    // Line.Angle lies in [0, 2π). Angles strictly between 90 and 270 degrees are
                    // turned by π so the text does not read upside down; for example, a line at π
                    // becomes 2π.
                    if (angle > 0.5 * Math.PI && angle < 1.5 * Math.PI) { angle += Math.PI; }

                }
                else
                {
                    Polyline pl = entity as Polyline;
                    // The index stays at vertex 0 when no vertex lies closer than this starting
                    // distance.
                    double min = 1000000;
                    int index = 0;

                    for (int i = 0; i < pl.NumberOfVertices; i++)
                    {
                        Point3d p = pl.GetPoint3dAt(i);

                        if (p.DistanceTo(pickedPoint) < min) { min = p.DistanceTo(pickedPoint); index = i; }
                    }
                    // The angle runs from the vertex nearest the pick to the closest point on the
                    // polyline to the pick. That direction is then flipped by the same π rule used
                    // for lines.
                    Point3d closestPoint = pl.GetClosestPointTo(pickedPoint, false);
                    Line crLine = new Line(pl.GetPoint3dAt(index), closestPoint);
                    angle = crLine.Angle;
                    if (angle > 0.5 * Math.PI && angle < 1.5 * Math.PI) { angle += Math.PI; }
                }


                DBText text = trans.GetObject(textId, OpenMode.ForWrite) as DBText;

                // Moving the text by the vector from this lowered point to the pick puts the
                // insertion point 0.3 times the height above the pick. For example, a height of
                // 2.5 and a pick at (10,10) give an insertion point of (10,10.75).
                Point3d position = text.Position; Point3d newPosition = new Point3d(position.X, position.Y - text.Height * 0.3, position.Z);
                text.TransformBy(Matrix3d.Displacement(newPosition.GetVectorTo(pickedPoint)));
                // The rotation is set after the move, so the vertical offset is applied in world Y
                // before the text turns.
                text.Rotation = angle;
                trans.Commit();
            }

        }
        [CommandMethod("EISHWZ")]
        public static void CopyTextToAll()
        {
            // The command does nothing when flag 660 is true.
            if (Config.StringTable.GetFlag(660)) { return; }

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1) { ed.WriteMessage(DrawingSettings.UnlicensedMessage); return; }

            PromptEntityOptions peo = new PromptEntityOptions(Config.StringTable.Get(2504));
            peo.SetRejectMessage(Config.StringTable.Get(2508));
            peo.AddAllowedClass(typeof(DBText), true);

            PromptEntityResult entRes = ed.GetEntity(peo);
            if (entRes.Status != PromptStatus.OK)
                return;

            // This DBText lives only in memory and carries the source string. It is never added to
            // the database.
            DBText sourceText = new DBText();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                sourceText.TextString = (tr.GetObject(entRes.ObjectId, OpenMode.ForRead) as DBText).TextString;
                tr.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {

                List<DBText> dbTexts = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);
                // Every text returned by GetEntities, the source included, is opened for write and
                // given the source string, then downgraded back to read.
                foreach (DBText text in dbTexts)
                {

                    text.UpgradeOpen();
                    text.TextString = sourceText.TextString;
                    text.DowngradeOpen();
                }
                trans.Commit();
            }
        }
    }
    #endregion  

}
