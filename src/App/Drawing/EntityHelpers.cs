using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace App.Drawing
{
    /// <summary>
    /// Names of the text styles the commands pass as <c>((TextUnit)n).ToString()</c>.
    /// </summary>
    public enum TextUnit
    {
        Standard = 0,
        HZ = 1
    }

    /// <summary>
    /// AutoCAD colour indices used as arguments of <see cref="EntityHelpers.EnsureTextStyle(Database, string, ColorIndex, ColorIndex, double)"/>.
    /// </summary>
    public enum ColorIndex
    {
        ByBlock = 0,
        Red = 1,
        White = 7
    }

    /// <summary>
    /// Drawing-database helpers the commands call: layers, styles, and entities added to model space.
    /// </summary>
    public static class EntityHelpers
    {
        #region Layers

        /// <summary>
        /// Returns the id of layer <paramref name="name"/>, creating it with the given properties when it does not exist;
        /// with <paramref name="update"/> an existing layer is given them too.
        /// </summary>
        public static ObjectId EnsureLayer(Database db, string name, string linetype, short colorIndex, LineWeight lineWeight, bool plottable, string description, bool update = false)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                ObjectId id = lt.Has(name) ? lt[name] : ObjectId.Null;
                if (id.IsNull || update)
                {
                    LayerTableRecord ltr = id.IsNull ? new LayerTableRecord { Name = name } : (LayerTableRecord)tr.GetObject(id, OpenMode.ForWrite);
                    ltr.Color = Color.FromColorIndex(ColorMethod.ByAci, colorIndex);
                    ltr.LinetypeObjectId = GetLinetypeId(db, tr, linetype);
                    ltr.LineWeight = lineWeight;
                    ltr.IsPlottable = plottable;
                    ltr.Description = description;
                    if (id.IsNull)
                    {
                        tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                        id = lt.Add(ltr);
                        tr.AddNewlyCreatedDBObject(ltr, true);
                    }
                }
                tr.Commit();
                return id;
            }
        }

        public static ObjectId EnsureLayer(Database db, string name)
        {
            return EnsureLayer(db, name, "Continuous", 7, LineWeight.ByLineWeightDefault, true, "");
        }

        /// <summary>
        /// Id of linetype <paramref name="name"/>, loaded from acad.lin when the drawing does not have it yet.
        /// </summary>
        static ObjectId GetLinetypeId(Database db, Transaction tr, string name)
        {
            LinetypeTable ltt = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
            if (!ltt.Has(name))
            {
                db.LoadLineTypeFile(name, "acad.lin");
            }
            return ltt[name];
        }

        public static bool IsLayerLocked(Database db, string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(lt[name], OpenMode.ForRead);
                bool locked = ltr.IsLocked;
                tr.Commit();
                return locked;
            }
        }

        /// <summary>
        /// Unlocks layer <paramref name="name"/> when <paramref name="unlock"/> is true, locks it otherwise
        /// (the callers unlock a locked layer before erasing what stands on it).
        /// </summary>
        public static void SetLayerLock(Database db, string name, bool unlock)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(lt[name], OpenMode.ForWrite);
                ltr.IsLocked = !unlock;
                tr.Commit();
            }
        }

        /// <summary>
        /// Makes layer <paramref name="name"/> the current layer.
        /// </summary>
        public static void SetCurrentLayer(Database db, string name)
        {
            db.Clayer = EnsureLayer(db, name);
        }

        /// <summary>
        /// Name of the current layer.
        /// </summary>
        public static string GetCurrentLayerName(Database db)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
                string name = ltr.Name;
                tr.Commit();
                return name;
            }
        }

        /// <summary>
        /// Renames layer <paramref name="oldName"/> to <paramref name="newName"/>; when a layer of the new name
        /// already exists, merges the old layer into it instead.
        /// </summary>
        public static void RenameLayer(Database db, string oldName, string newName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (lt.Has(newName))
                {
                    MoveEntitiesToLayer(db, newName, oldName, true, true, true, true);
                }
                else
                {
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(lt[oldName], OpenMode.ForWrite);
                    ltr.Name = newName;
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Moves every entity on layer <paramref name="source"/> onto layer <paramref name="target"/> (created if missing):
        /// those of model space, of the paper-space layouts and of the block definitions as the flags say;
        /// then erases the emptied source layer when <paramref name="eraseSource"/> is true.
        /// </summary>
        public static void MoveEntitiesToLayer(Database db, string target, string source, bool modelSpace, bool paperSpace, bool blocks, bool eraseSource)
        {
            if (target == source)
            {
                return;
            }
            ObjectId targetId = EnsureLayer(db, target);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId btrId in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                    bool wanted = btr.Name == BlockTableRecord.ModelSpace ? modelSpace : btr.IsLayout ? paperSpace : blocks;
                    if (!wanted)
                    {
                        continue;
                    }
                    foreach (ObjectId id in btr)
                    {
                        Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                        if (ent.Layer == source)
                        {
                            ent.UpgradeOpen();
                            ent.LayerId = targetId;
                        }
                    }
                }
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (eraseSource && lt.Has(source) && lt[source] != db.Clayer)
                {
                    tr.GetObject(lt[source], OpenMode.ForWrite).Erase();
                }
                tr.Commit();
            }
        }

        #endregion

        #region Styles

        /// <summary>
        /// Id of text style <paramref name="name"/>; the current text style when the drawing has no such style.
        /// </summary>
        public static ObjectId GetTextStyleId(Database db, string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                TextStyleTable tst = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead);
                ObjectId id = tst.Has(name) ? tst[name] : db.Textstyle;
                tr.Commit();
                return id;
            }
        }

        /// <summary>
        /// Record <paramref name="name"/> of the symbol table <paramref name="tableId"/>, opened for write; added to the table when missing.
        /// </summary>
        static T OpenOrAddRecord<T>(Transaction tr, ObjectId tableId, string name) where T : SymbolTableRecord, new()
        {
            SymbolTable table = (SymbolTable)tr.GetObject(tableId, OpenMode.ForRead);
            if (table.Has(name))
            {
                return (T)tr.GetObject(table[name], OpenMode.ForWrite);
            }
            T record = new T();
            record.Name = name;
            tr.GetObject(tableId, OpenMode.ForWrite);
            table.Add(record);
            tr.AddNewlyCreatedDBObject(record, true);
            return record;
        }

        /// <summary>
        /// Creates text style <paramref name="style"/> if missing and gives it the font file and width factor.
        /// </summary>
        public static ObjectId EnsureTextStyle(Database db, string style, string font, double widthFactor)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                TextStyleTableRecord tstr = OpenOrAddRecord<TextStyleTableRecord>(tr, db.TextStyleTableId, style);
                tstr.FileName = font;
                tstr.XScale = widthFactor;
                tr.Commit();
                return tstr.ObjectId;
            }
        }

        /// <summary>
        /// Text style with AutoCAD's own shape font; the two colour arguments of the callers select nothing a text style holds.
        /// </summary>
        public static ObjectId EnsureTextStyle(Database db, string style, ColorIndex first, ColorIndex second, double widthFactor)
        {
            return EnsureTextStyle(db, style, "txt.shx", widthFactor);
        }

        /// <summary>
        /// Id of dimension style <paramref name="name"/>, created if missing, with its overall scale set to <paramref name="size"/>.
        /// </summary>
        public static ObjectId EnsureDimStyle(Database db, string name, double size)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DimStyleTableRecord dstr = OpenOrAddRecord<DimStyleTableRecord>(tr, db.DimStyleTableId, name);
                dstr.Dimscale = size;
                tr.Commit();
                return dstr.ObjectId;
            }
        }

        #endregion

        #region Entities

        /// <summary>
        /// Appends the entity to block table record <paramref name="spaceId"/> in a transaction of its own
        /// (nested in the caller's one when there is one).
        /// </summary>
        static ObjectId AddToSpace(Database db, ObjectId spaceId, Entity ent)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(spaceId, OpenMode.ForWrite);
                ObjectId id = btr.AppendEntity(ent);
                tr.AddNewlyCreatedDBObject(ent, true);
                tr.Commit();
                return id;
            }
        }

        public static ObjectId AddToModelSpace(Database db, Entity ent)
        {
            ObjectId modelSpaceId;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                modelSpaceId = bt[BlockTableRecord.ModelSpace];
                tr.Commit();
            }
            return AddToSpace(db, modelSpaceId, ent);
        }

        public static ObjectIdCollection AddToModelSpace(Database db, params Entity[] ents)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            foreach (Entity ent in ents)
            {
                ids.Add(AddToModelSpace(db, ent));
            }
            return ids;
        }

        public static ObjectId AddToCurrentSpace(Database db, Entity ent)
        {
            return AddToSpace(db, db.CurrentSpaceId, ent);
        }

        /// <summary>
        /// Puts the entity on layer <paramref name="layer"/> (created if missing) and adds it to model space.
        /// </summary>
        static ObjectId AddOnLayer(Database db, string layer, Entity ent)
        {
            EnsureLayer(db, layer);
            ent.Layer = layer;
            return AddToModelSpace(db, ent);
        }

        /// <summary>
        /// Line from <paramref name="p1"/> to <paramref name="p2"/> moved sideways by <paramref name="offset"/>.
        /// </summary>
        public static ObjectId AddOffsetLine(Database db, Point3d p1, Point3d p2, string layer, double offset)
        {
            Line line = new Line(p1, p2);
            Entity ent = offset == 0 ? line : (Entity)line.GetOffsetCurves(offset)[0];
            return AddOnLayer(db, layer, ent);
        }

        public static ObjectId AddLine(Database db, Point3d p1, Point3d p2, string layer, int thickness)
        {
            Line line = new Line(p1, p2);
            line.Thickness = thickness;
            return AddOnLayer(db, layer, line);
        }

        public static ObjectId AddCircle(Database db, string layer, Point3d center, double radius, double thickness)
        {
            Circle circle = new Circle(center, Vector3d.ZAxis, radius);
            circle.Thickness = thickness;
            return AddOnLayer(db, layer, circle);
        }

        /// <summary>
        /// Closed rectangle of <paramref name="width"/> by <paramref name="height"/> centred on <paramref name="center"/>.
        /// </summary>
        public static ObjectId AddRectangle(Database db, string layer, Point3d center, double width, double height, double thickness)
        {
            Polyline pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(center.X - width / 2, center.Y - height / 2), 0, 0, 0);
            pl.AddVertexAt(1, new Point2d(center.X + width / 2, center.Y - height / 2), 0, 0, 0);
            pl.AddVertexAt(2, new Point2d(center.X + width / 2, center.Y + height / 2), 0, 0, 0);
            pl.AddVertexAt(3, new Point2d(center.X - width / 2, center.Y + height / 2), 0, 0, 0);
            pl.Closed = true;
            pl.Thickness = thickness;
            return AddOnLayer(db, layer, pl);
        }

        public static ObjectId AddEllipse(Database db, string layer, Point3d center, Vector3d majorAxis, double radiusRatio, double startAngle, double endAngle)
        {
            Ellipse ellipse = new Ellipse(center, Vector3d.ZAxis, majorAxis, radiusRatio, startAngle, endAngle);
            return AddOnLayer(db, layer, ellipse);
        }

        /// <summary>
        /// Two-vertex polyline from <paramref name="start"/> to <paramref name="end"/>, <paramref name="startWidth"/> wide at the start
        /// and <paramref name="endWidth"/> at the end.
        /// </summary>
        public static ObjectId AddPolyline(Database db, string layer, Point3d start, Point3d end, double startWidth, double endWidth)
        {
            Polyline pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(start.X, start.Y), 0, startWidth, endWidth);
            pl.AddVertexAt(1, new Point2d(end.X, end.Y), 0, 0, 0);
            return AddOnLayer(db, layer, pl);
        }

        /// <summary>
        /// Polyline through <paramref name="points"/>, <paramref name="width"/> wide, closed when <paramref name="closed"/>
        /// (EIDDXQF splits a closed polyline into two closed ones with it).
        /// </summary>
        public static ObjectId AddPolyline(Database db, string layer, Point2dCollection points, double width, bool closed)
        {
            Polyline pl = new Polyline();
            for (int i = 0; i < points.Count; i++)
            {
                pl.AddVertexAt(i, points[i], 0, width, width);
            }
            pl.Closed = closed;
            return AddOnLayer(db, layer, pl);
        }

        /// <summary>
        /// Single-line text; for any justification but BaseLeft the text is aligned on <paramref name="position"/>.
        /// </summary>
        public static ObjectId AddText(Database db, string text, string layer, double height, AttachmentPoint justify, double oblique, double rotation, Point3d position, string styleName, double widthFactor)
        {
            DBText dbText = new DBText();
            dbText.TextString = text;
            dbText.Height = height;
            dbText.Oblique = oblique;
            dbText.Rotation = rotation;
            dbText.Position = position;
            dbText.TextStyleId = GetTextStyleId(db, styleName);
            dbText.WidthFactor = widthFactor;
            dbText.Justify = justify;
            if (justify != AttachmentPoint.BaseLeft)
            {
                dbText.AlignmentPoint = position;
            }
            return AddOnLayer(db, layer, dbText);
        }

        /// <summary>
        /// One legend item below everything in model space: a sample line in the colour (an ACI number) and linetype, and its label.
        /// </summary>
        public static ObjectId DrawLegend(Database db, string colour, string linetype)
        {
            double y = 0;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    y = ent.Bounds.HasValue ? System.Math.Min(y, ent.Bounds.Value.MinPoint.Y - 500) : y;
                }
                Line sample = new Line(new Point3d(0, y, 0), new Point3d(2000, y, 0));
                sample.ColorIndex = (short)ValueExtensions.ParseIntOrZero(colour);
                GetLinetypeId(db, tr, linetype);
                sample.Linetype = linetype;
                tr.Commit();
                DBText label = new DBText();
                label.TextString = colour + " " + linetype;
                label.Height = 250;
                label.Position = new Point3d(2200, y, 0);
                AddToModelSpace(db, label);
                return AddToModelSpace(db, sample);
            }
        }

        /// <summary>
        /// Every <typeparamref name="T"/> of model space, opened in the caller's transaction so that the caller may change it.
        /// </summary>
        public static List<T> GetEntities<T>(Database db, OpenMode mode, bool openErased) where T : Entity
        {
            Transaction tr = db.TransactionManager.TopTransaction;
            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            List<T> list = new List<T>();
            foreach (ObjectId id in ms)
            {
                T ent = tr.GetObject(id, mode, openErased) as T;
                if (ent != null)
                {
                    list.Add(ent);
                }
            }
            return list;
        }

        #endregion
    }
}
