/*
 * Extension methods on AutoCAD object ids and point collections that read, edit, copy, erase and
 * tag drawing entities, and compute offset outlines of point chains. Some methods start and commit
 * their own transaction on the id's database; others call ObjectId.GetObject or
 * AddNewlyCreatedDBObject directly, so they must run inside a transaction the caller has already
 * started. A license check in the static constructor runs before any member can be used.
 * OffsetWithIntersections builds on OffsetSegments. The XData helpers share one record layout in
 * which the registered-application name is the first entry.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using App.Licensing;
using AutoCADApp = Autodesk.AutoCAD.ApplicationServices.Application;



namespace App.Drawing
{
    /// <summary>
    /// The attribute names the provider that LicenseManager.Validate consults for this type.
    /// </summary>
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class EntityExtensions
    {
        /// <summary>
        /// Runs once, before the first call to any extension here; if validation throws, the type
        /// initializer fails and every later call on this class fails with a
        /// TypeInitializationException.
        /// </summary>
        static EntityExtensions()
        {
            LicenseManager.Validate(typeof(EntityExtensions));
        }

        #region ES_ObjectIDExt

        /// <summary>
        /// Checks run left to right with short-circuiting, so a null id is rejected before its
        /// other state is read; an id must also be loaded in memory (resident) and neither erased
        /// nor effectively erased to count as usable.
        /// </summary>
        public static bool IsObjectUsable(this ObjectId id)
        {
            return
                !id.IsNull &&
                id.IsValid &&
                !id.IsErased &&
                !id.IsEffectivelyErased &&
                id.IsResident;
        }

        #endregion

        #region Koła
        /// <summary>
        /// Returns a clone, so the caller gets a Circle that is not part of the database and stays
        /// readable after the transaction ends; a non-circle id yields null.
        /// </summary>
        public static Circle GetCircle(this ObjectId id)
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
            {
                // The null-conditional Clone means a non-circle id produces null instead of
                // throwing.
                var ent = (tr.GetObject(id, OpenMode.ForRead) as Circle)?.Clone() as Circle;
                tr.Commit();

                return ent;
            }
        }
        /// <summary>
        /// Przesuwa każdy odcinek łamanej o zadaną odległość
        /// i zwraca po dwa punkty na odcinek
        /// </summary>
        /// <param name="P3dCol"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public static Point3dCollection OffsetSegments(this Point3dCollection P3dCol, double pag)
        {
            // Each segment contributes two points, so n input points give 2*(n-1) output points,
            // and fewer than two give an empty collection.
            Point3dCollection outP3dCollection = new Point3dCollection();

            for (int i = 0; i < P3dCol.Count - 1; i++)
            {
                Line line = new Line(P3dCol[i], P3dCol[i + 1]);

                double d = line.Angle;

                // The shift (-sin d, cos d)*pag moves a point to the left of the segment's
                // direction; e.g. segment (0,0)-(10,0) has angle 0, so with pag 2 it becomes
                // (0,2)-(10,2). Z is forced to 0.
                outP3dCollection.Add(new Point3d(P3dCol[i].X - System.Math.Sin(d) * pag, P3dCol[i].Y + System.Math.Cos(d) * pag, 0));

                outP3dCollection.Add(new Point3d(P3dCol[i + 1].X - System.Math.Sin(d) * pag, P3dCol[i + 1].Y + System.Math.Cos(d) * pag, 0));
            }
            return outP3dCollection;
        }

        /// <summary>
        /// Przesuwa łamaną o zadaną odległość,
        /// wierzchołki wyznaczane są z przecięcia przesuniętych odcinków
        /// </summary>
        /// <param name="P3dCol"></param>
        /// <param name="pag"></param>
        /// <returns></returns>
        public static Point3dCollection OffsetWithIntersections(this Point3dCollection P3dCol, double pag)
        {
            Point3dCollection outP3dCollection = new Point3dCollection();

            // Expects at least two input points, since the else branch reads p3dOuter[0].
            Point3dCollection p3dOuter = P3dCol.OffsetSegments(pag);

            Line line1;
            Line line2;

            // A single segment has no corners to join, so its two offset points are returned
            // unchanged.
            if (p3dOuter.Count == 2)
            {
                outP3dCollection = p3dOuter;
                return outP3dCollection;

            }
            else
            {
                outP3dCollection.Add(p3dOuter[0]);

                // Steps two at a time through pairs of neighbouring offset segments, adding one
                // corner per pair; n input points therefore give n output points.
                for (int i = 0; i < p3dOuter.Count - 3; i += 2)
                {
                    line1 = new Line(p3dOuter[i], p3dOuter[i + 1]);
                    line2 = new Line(p3dOuter[i + 2], p3dOuter[i + 3]);
                    Point3dCollection intersectP3d = new Point3dCollection();

                    // ExtendBoth treats both segments as infinite lines, so the corner is found
                    // even when the offset segments no longer overlap. Example: input
                    // (0,0),(10,0),(10,10) with pag 1 gives offset segments y=1 and x=9, which
                    // meet at (9,1), so the result is (0,1),(9,1),(9,10).
                    line1.IntersectWith(line2, Autodesk.AutoCAD.DatabaseServices.Intersect.ExtendBoth, intersectP3d,
                          System.IntPtr.Zero, System.IntPtr.Zero);
                    // Parallel segments have no intersection, so the end of the first offset
                    // segment is used as the corner.
                    outP3dCollection.Add(intersectP3d.Count > 0 ? intersectP3d[0] : p3dOuter[i + 1]);
                }
                outP3dCollection.Add(p3dOuter[(p3dOuter.Count - 1)]);
            }

            return outP3dCollection;
        }


        /// <summary>
        /// Usuwanie obiektu
        /// </summary>
        public static void EraseEntity(this ObjectId id)
        {
            using (Transaction tr = id.Database.TransactionManager.StartTransaction())
            {

                // Opening for write is required before Erase; the change is kept only if Commit
                // runs.
                var obj = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                obj.Erase();
                tr.Commit();
            }
        }

        #endregion
        #region Lini

        /// <summary>
        /// Zwróć pierwszy wierzchołek lini
        /// </summary>
        /// <param name="LineRefId"></param>
        /// <returns>
        /// 2d point koncowki 1
        /// </returns>
        public static Point2d GetLineStart(this ObjectId LineRefId)
        {
            using (Transaction tr = LineRefId.Database.TransactionManager.StartTransaction())
            {
                var ent = tr.GetObject(LineRefId, OpenMode.ForRead) as Line;
                tr.Commit();
                // Z is dropped; only the XY of the start point is returned.
                return new Point2d(ent.StartPoint.X, ent.StartPoint.Y);
            }
        }
        /// <summary>
        /// Zwróć Drugi wierzchołek lini
        /// </summary>
        /// <param name="LineRefId"></param>
        /// <returns>2d point koncówki 2</returns>
        public static Point2d GetLineEnd(this ObjectId LineRefId)
        {
            using (Transaction tr = LineRefId.Database.TransactionManager.StartTransaction())
            {
                var ent = tr.GetObject(LineRefId, OpenMode.ForRead) as Line;
                tr.Commit();
                // Z is dropped, as in GetLineStart.
                return new Point2d(ent.EndPoint.X, ent.EndPoint.Y);
            }
        }



        #endregion

        #region Manipulacje obiektem, bez obsługi 

        public static void SetColorIndex(this ObjectId IdEntity, short colour)
        {
            using (Transaction tr = IdEntity.Database.TransactionManager.StartTransaction())
            {
                // ObjectId.GetObject opens through the top transaction, which here is the one just
                // started, so Commit applies the colour change.
                var entity = IdEntity.GetObject(OpenMode.ForWrite) as Entity;
                entity.ColorIndex = colour;
                tr.Commit();
            }
        }

        public static void SetLinetypeScale(this ObjectId IdEntity, double scale = 1)
        {
            using (var transaction = IdEntity.Database.TransactionManager.StartTransaction())
            {
                // Opened through the transaction started above.
                var ent = IdEntity.GetObject(OpenMode.ForWrite) as Entity;
                ent.LinetypeScale = scale;
                transaction.Commit();
            }
        }

        /// <summary>
        /// Najczęściej stosowane przemieszczanie obrane dwa wierzchołki i przenosi 
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        public static void MoveEntity(this ObjectId IdEntity, Point3d P1, Point3d P2)
        {
            // translation code
            Vector3d xLine = P2.GetVectorTo(P1);
            Matrix3d matXlate = Matrix3d.Displacement(xLine);

            Entity entity = (Entity)IdEntity.GetObject(OpenMode.ForWrite);
            entity.TransformBy(matXlate);
            // Returns the object to read mode once the transform has been applied.
            entity.DowngradeOpen();
        }

        /// <summary>
        /// Dodawanie bloku
        /// </summary>
        /// <param name="IdEntity"></param>
        /// <param name="layerName"></param>
        /// <param name="BlockName"></param>
        /// <param name="InblockLocation"></param>
        /// <param name="Scales"></param>
        /// <param name="BlockRotation"></param>
        public static ObjectId InsertBlock(this ObjectId IdEntity, string layerName, string BlockName, Point3d InblockLocation, Scale3d Scales, double BlockRotation)
        {
            // IdEntity must be the id of the block table record that receives the reference (for
            // example model space); the caller must have a transaction open.
            ObjectId IdOut;

            Autodesk.AutoCAD.DatabaseServices.Database db = IdEntity.Database;
            Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl = (Autodesk.AutoCAD.DatabaseServices.BlockTable)db.BlockTableId.GetObject(OpenMode.ForRead);
            // A block name missing from the block table produces ObjectId.Null and no insertion.
            if (!(acBlkTbl.Has(BlockName)))
            {
                return ObjectId.Null;
            }

            // Open the Block table record Model space for write
            BlockTableRecord btrModelSpace = (BlockTableRecord)IdEntity.GetObject(OpenMode.ForWrite);

            // Create a block reference that has a reference to the block table record
            BlockReference acBlkRef = new BlockReference(InblockLocation, acBlkTbl[BlockName]);

            acBlkRef.Layer = layerName;
            acBlkRef.ScaleFactors = Scales;
            acBlkRef.Rotation = BlockRotation;
            // Now to add code to append the new block references to the current space

            ObjectId btrBlock = acBlkTbl[BlockName];
            BlockTableRecord btrInsertBlock = (BlockTableRecord)btrBlock.GetObject(OpenMode.ForRead);

            // The reference is appended to the target record and then registered with the top
            // transaction, so it is kept only if the caller commits.
            IdOut = btrModelSpace.AppendEntity(acBlkRef);
            db.TransactionManager.AddNewlyCreatedDBObject(acBlkRef, true);

            btrModelSpace.DowngradeOpen();

            return IdOut;
        }

        /// <summary>
        /// Ustawianie warstwy
        /// </summary>
        /// <param name="IdEntity"></param>
        /// <param name="layerName"></param>
        public static void SetLayer(this ObjectId IdEntity, string layerName)
        {
            // The active document's database is passed to EnsureLayer, while the entity is opened
            // through its own database's transaction.
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = IdEntity.Database.TransactionManager.StartTransaction())
            {
                EntityHelpers.EnsureLayer(db, layerName);
                var entity = tr.GetObject(IdEntity, OpenMode.ForWrite) as Entity;

                // The exception is rethrown, so the transaction is disposed without Commit and the
                // entity keeps its old layer.
                try
                {
                    entity.Layer = layerName;
                }
                catch (System.Exception)
                {
                    throw;
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Pobieranie warstwy
        /// </summary>
        /// <param name="IdEntity"></param>
        public static string GetLayer(this ObjectId IdEntity)
        {
            using (Transaction tr = IdEntity.Database.TransactionManager.StartTransaction())
            {
                // The layer name is read after Commit while the object is still open within the
                // using block.
                var entity = tr.GetObject(IdEntity, OpenMode.ForRead) as Entity;
                tr.Commit();

                return entity.Layer;
            }
        }

        /// <summary>
        /// Szerokość początkowa i końcowa segmentu Polyline
        /// </summary>
        /// <param name="IdEntity"></param>
        /// <param name="width1"></param>
        /// <param name="width2"></param>
        public static void SetPolylineWidths(this ObjectId IdEntity, double width1, double width2)
        {
            using (Transaction tr = IdEntity.Database.TransactionManager.StartTransaction())
            {
                // Index 1 selects the vertex at position 1, so the widths apply to the segment
                // that starts there, the second segment; the polyline needs a vertex at that
                // index.
                var polyline = tr.GetObject(IdEntity, OpenMode.ForWrite) as Polyline;
                // Tłuszczenie polyline //
                polyline.SetStartWidthAt(1, width1);
                polyline.SetEndWidthAt(1, width2);

                tr.Commit();
            }
        }

        /// <summary>
        /// Konstanna szerokość Polyline
        /// </summary>
        /// <param name="IdEntity"></param>
        /// <param name="width"></param>
        public static void SetConstantWidth(this ObjectId IdEntity, double width)
        {
            using (Transaction tr = IdEntity.Database.TransactionManager.StartTransaction())
            {
                // ConstantWidth applies one width to every segment.
                var polyline = tr.GetObject(IdEntity, OpenMode.ForWrite) as Polyline;

                // Ustalenie szerokości Plinii
                polyline.ConstantWidth = width;
                tr.Commit();
            }
        }

        #endregion

        #region Poba Objektu
        /// <summary>
        /// Tworzenie kopi nowego obiektu
        /// To kopiuje !
        /// </summary>
        /// <param name="IdEntity"></param>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <returns></returns>
        public static ObjectId CopyMoved(this ObjectId IdEntity, Point3d P1, Point3d P2)
        {
            // Uses the same P2-to-P1 displacement as MoveEntity, but the original is only read and
            // stays where it is.
            Vector3d xLine = P2.GetVectorTo(P1);

            Matrix3d matXlate = Matrix3d.Displacement(xLine);

            Entity entity = (Entity)IdEntity.GetObject(OpenMode.ForRead);

            // Tworzenie kopi nowego obiektu  //
            Entity copy = entity.GetTransformedCopy(matXlate);
            // The transformed copy is handed to EntityHelpers.AddToModelSpace on the source
            // entity's database, and the new id is returned.
            return EntityHelpers.AddToModelSpace(IdEntity.Database, copy);

        }



        /// <summary>
        /// Kopiuj obiekt z offsetem Lini
        /// </summary>
        /// <param name="LineRefId"></param>
        /// <param name="acOffsetOuterDistance"></param>
        /// <returns></returns>
        public static ObjectIdCollection OffsetLine(this ObjectId LineRefId, double acOffsetOuterDistance)
        {
            ObjectIdCollection ColGeneratedId = new ObjectIdCollection();

            // Opens through the caller's transaction; an id that is not a Line gives null and
            // leads to the alert in the else branch.
            Autodesk.AutoCAD.DatabaseServices.Line ent = LineRefId.GetObject(OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Line;

            if (ent != null)
            {
                try
                {
                    // Get the offset curves at the specified offset distances
                    var dbColl = ent.GetOffsetCurves(acOffsetOuterDistance);

                    //1. Deklaracja płatu
                    Autodesk.AutoCAD.DatabaseServices.Line[] col2 = new Autodesk.AutoCAD.DatabaseServices.Line[dbColl.Count];

                    //2. Aktualizowanie płat z poziomu kolekcji
                    dbColl.CopyTo(col2, 0);

                    ColGeneratedId = EntityHelpers.AddToModelSpace(LineRefId.Database, col2);

                    System.Windows.Forms.MessageBox.Show("Kopia  obiekt stworzony");

                }
                catch
                {
                    Application.ShowAlertDialog("Bład obiekt nie powstał");
                }
            }
            else
            {
                Application.ShowAlertDialog("Bład - zaznaczono obiekt niezgony ");
            }

            // Empty when the id was not a line or the offset failed.
            return ColGeneratedId;
        }


        /// <summary>
        /// Przeskalowywanie bloku
        /// </summary>
        /// <param name="IdEntity"></param>
        /// <param name="PointToScale"></param>
        /// <param name="ScaleFactor"></param>
        public static void ScaleEntity(this ObjectId IdEntity, Point3d PointToScale, double ScaleFactor)
        {
            // A null id shows a message and returns without scaling.
            if (IdEntity == ObjectId.Null)
            {
                System.Windows.Forms.MessageBox.Show("ERR_ 643 Niezaznaczony blok ");
                return;
            }


            using (Transaction tr = IdEntity.Database.TransactionManager.StartTransaction())
            {
                // Scaling is about PointToScale; e.g. factor 2 about (0,0) moves a point at (1,1)
                // to (2,2).
                Matrix3d scaling = Matrix3d.Scaling(ScaleFactor, PointToScale);
                var entity = IdEntity.GetObject(OpenMode.ForWrite) as Entity;
                entity.TransformBy(scaling);
                entity.DowngradeOpen();

                tr.Commit();
            }

        }
        #endregion

        #region ES_KOmendy

        /// <summary>
        /// layerId is a layer's ObjectId, compared against each entity's LayerId; the active
        /// document's database is searched, not layerId.Database.
        /// </summary>
        public static void DeleteEntitiesOnLayer(this ObjectId layerId)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = AutoCADApp.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable;

                // The first pass visits every block table record (model space, paper layouts and
                // block definitions) and erases every entity on the layer.
                foreach (ObjectId btrId in blockTable)
                {
                    var block = tr.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;

                    foreach (ObjectId entId in block)
                    {
                        var entity = tr.GetObject(entId, OpenMode.ForRead) as Entity;
                        if (entity != null)
                            if (entity.LayerId == layerId)
                            {
                                // Entities are opened for read and upgraded only when they match,
                                // so non-matching entities are never opened for write.
                                entity.UpgradeOpen();
                                entity.Erase();
                            }
                    }
                }
                tr.Commit();
            }


            // The second pass walks model space block references and checks the entities inside
            // each referenced definition.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var block = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                foreach (ObjectId btrId in block)
                {
                    // The exact-type comparison means types derived from BlockReference, such as
                    // Table, are not entered.
                    if (btrId.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                    {
                        var blockRef = btrId.GetObject(OpenMode.ForRead) as BlockReference;
                        var modelSpaceInBlock = (BlockTableRecord)tr.GetObject(blockRef.BlockTableRecord, OpenMode.ForRead);

                        foreach (ObjectId blockEntity in modelSpaceInBlock)
                        {
                            var entityToCheckLayer = tr.GetObject(blockEntity, OpenMode.ForRead) as Entity;
                            if (entityToCheckLayer != null)
                                if (entityToCheckLayer.LayerId == layerId)
                                {
                                    entityToCheckLayer.UpgradeOpen();
                                    entityToCheckLayer.Erase();
                                }
                        }
                    }
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// The caller must have a transaction open, since the reg-app table and the entity are
        /// opened with GetObject and the new record is registered with the top transaction.
        /// </summary>
        public static void SetXData(this ObjectId entity, string regAppName, SelectionFilterList rb)
        {
            Autodesk.AutoCAD.DatabaseServices.Database db = entity.Database;

            var regTable = (RegAppTable)db.RegAppTableId.GetObject(OpenMode.ForWrite);


            // An application name must be registered before XData can carry it, so it is added on
            // first use.
            if (!regTable.Has(regAppName))
            {
                var regApp = new RegAppTableRecord();
                regApp.Name = regAppName;

                regTable.Add(regApp);
                db.TransactionManager.AddNewlyCreatedDBObject(regApp, true);
            }

            var obj = entity.GetObject(OpenMode.ForWrite);


            // The application-name entry is inserted at the front of rb itself, so the list passed
            // in gains that entry.
            rb.Insert(0, new TypedValue((int)DxfCode.ExtendedDataRegAppName, regAppName));

            obj.XData = rb;

            regTable.DowngradeOpen();
        }

        /// <summary>
        /// Returns only the entries belonging to regAppName; the other XData methods treat a null
        /// result as no data for that application.
        /// </summary>
        public static SelectionFilterList GetXData(this ObjectId entity, string regAppName)
        {
            var obj = entity.GetObject(OpenMode.ForRead);
            return obj.GetXDataForApplication(regAppName);
        }

        /// <summary>
        /// Only the first entry whose type code matches and whose value equals oldValue is
        /// replaced, keeping its type code. Equals compares boxed values including their type, so
        /// an int 5 does not match a short 5.
        /// </summary>
        public static void ReplaceXDataValue(this ObjectId entity, string regAppName, DxfCode code, object oldValue, object replaceTo)
        {
            var obj = entity.GetObject(OpenMode.ForWrite);

            SelectionFilterList values = obj.GetXDataForApplication(regAppName);
            if (values == null)
            {
                return;
            }

            for (int i = 0; i < values.Count; i++)
            {
                TypedValue typedValue = values[i];
                if (typedValue.TypeCode == (int)code && typedValue.Value.Equals(oldValue))
                {
                    values[i] = new TypedValue(typedValue.TypeCode, replaceTo);
                    break;
                }
            }


            // The list is written back even when no entry matched.
            obj.XData = values;

            obj.DowngradeOpen();
        }

        public static void ClearXData(this ObjectId entity, string regAppName)
        {
            var obj = entity.GetObject(OpenMode.ForWrite);
            SelectionFilterList values = obj.GetXDataForApplication(regAppName);

            if (values != null)
            {
                // A list holding only the application name is the usual way to remove that
                // application's XData while other applications' data stays.
                SelectionFilterList cleared = new SelectionFilterList(new TypedValue[0]);
                cleared.AddFilter(DxfCode.ExtendedDataRegAppName, regAppName);
                obj.XData = cleared;
            }

            obj.DowngradeOpen();
        }

        #endregion
    }
}
