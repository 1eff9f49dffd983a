// The few AutoCAD commands the stand-in host provides so that a script can set up a drawing:
// LINE, PLINE, TEXT, CIRCLE and -LAYER (make a layer and set it current, or unlock layers);
// and ZOOM Extents and QSAVE, which the plug-in sends; CLOSE closes the drawing. Not Autodesk's code.
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace AcadHost
{
    public static partial class Builtins
    {
        private static Editor Ed => Application.DocumentManager.MdiActiveDocument.Editor;

        private static Database Db => Application.DocumentManager.MdiActiveDocument.Database;

        internal static void Add(Entity e)
        {
            using (Transaction t = Db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)t.GetObject(Db.ModelSpaceId, OpenMode.ForWrite);
                ms.AppendEntity(e);
                t.AddNewlyCreatedDBObject(e, true);
                t.Commit();
            }
        }

        [CommandMethod("LINE")]
        public static void Line()
        {
            PromptPointResult first = Ed.GetPoint(new PromptPointOptions("Specify first point:"));
            if (first.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d last = first.Value;
            while (true)
            {
                PromptPointResult next = Ed.GetPoint(new PromptPointOptions("Specify next point or [Undo]:") { AllowNone = true });
                if (next.Status != PromptStatus.OK)
                {
                    return;
                }
                Add(new Line(last, next.Value));
                last = next.Value;
            }
        }

        [CommandMethod("PLINE")]
        public static void Pline()
        {
            var pl = new Polyline();
            PromptPointResult first = Ed.GetPoint(new PromptPointOptions("Specify start point:"));
            if (first.Status != PromptStatus.OK)
            {
                return;
            }
            pl.AddVertexAt(0, new Point2d(first.Value.X, first.Value.Y), 0, 0, 0);
            while (true)
            {
                var o = new PromptPointOptions("Specify next point or [Close]:", "Close") { AllowNone = true };
                PromptPointResult next = Ed.GetPoint(o);
                if (next.Status == PromptStatus.Keyword)
                {
                    pl.Closed = true;
                    break;
                }
                if (next.Status != PromptStatus.OK)
                {
                    break;
                }
                pl.AddVertexAt(pl.NumberOfVertices, new Point2d(next.Value.X, next.Value.Y), 0, 0, 0);
            }
            if (pl.NumberOfVertices > 1)
            {
                Add(pl);
            }
        }

        [CommandMethod("CIRCLE")]
        public static void Circle()
        {
            PromptPointResult c = Ed.GetPoint(new PromptPointOptions("Specify center point for circle:"));
            if (c.Status != PromptStatus.OK)
            {
                return;
            }
            PromptDoubleResult r = Ed.GetDouble(new PromptDoubleOptions("Specify radius of circle:") { AllowNegative = false, AllowZero = false });
            if (r.Status == PromptStatus.OK)
            {
                Add(new Circle(c.Value, Vector3d.ZAxis, r.Value));
            }
        }

        [CommandMethod("TEXT")]
        public static void Text()
        {
            PromptPointResult p = Ed.GetPoint(new PromptPointOptions("Specify start point of text:"));
            if (p.Status != PromptStatus.OK)
            {
                return;
            }
            PromptDoubleResult h = Ed.GetDouble(new PromptDoubleOptions("Specify height <2.5>:") { DefaultValue = 2.5, AllowNegative = false, AllowZero = false });
            if (h.Status != PromptStatus.OK)
            {
                return;
            }
            PromptDoubleResult r = Ed.GetDouble(new PromptDoubleOptions("Specify rotation angle of text <0>:") { DefaultValue = 0 });
            if (r.Status != PromptStatus.OK)
            {
                return;
            }
            PromptResult s = Ed.GetString(new PromptStringOptions("Enter text:") { AllowSpaces = true });
            if (s.Status == PromptStatus.OK && s.StringResult.Length > 0)
            {
                Add(new DBText { Position = p.Value, Height = h.Value, Rotation = r.Value * System.Math.PI / 180, TextString = s.StringResult, TextStyleId = Db.Textstyle });
            }
        }

        [CommandMethod("-LAYER")]
        public static void Layer()
        {
            PromptResult name = Ed.GetString(new PromptStringOptions("Enter layer name to make current:"));
            if (name.Status != PromptStatus.OK || name.StringResult.Length == 0)
            {
                return;
            }
            // The Unlock option: a name list (wildcards allowed) of layers to unlock.
            if (name.StringResult.Equals("U", System.StringComparison.OrdinalIgnoreCase) || name.StringResult.Equals("Unlock", System.StringComparison.OrdinalIgnoreCase))
            {
                PromptResult list = Ed.GetString(new PromptStringOptions("Enter name list of layer(s) to unlock:"));
                foreach (ObjectId id in (LayerTable)Db.LayerTableId.Target)
                {
                    var layer = (LayerTableRecord)id.Target;
                    if (list.Status == PromptStatus.OK && list.StringResult.Split(',').Any(n => SelectionFilter.Wild(n, layer.Name)))
                    {
                        layer.IsLocked = false;
                    }
                }
                return;
            }
            using (Transaction t = Db.TransactionManager.StartTransaction())
            {
                var layers = (LayerTable)t.GetObject(Db.LayerTableId, OpenMode.ForWrite);
                Db.Clayer = layers.Has(name.StringResult) ? layers[name.StringResult] : layers.Add(new LayerTableRecord { Name = name.StringResult });
                t.Commit();
            }
        }

        // The stand-in has no view: Extents reports the extents of the drawing's model space.
        [CommandMethod("ZOOM")]
        public static void Zoom()
        {
            PromptResult option = Ed.GetKeywords(new PromptKeywordOptions("Enter an option [Extents]:", "Extents"));
            if (option.Status != PromptStatus.OK)
            {
                return;
            }
            var entities = ((BlockTableRecord)Db.ModelSpaceId.Target).Entities.ToList();
            if (entities.Count == 0)
            {
                Ed.WriteMessage("\nThe drawing is empty.");
                return;
            }
            Extents3d extents = Extents3d.Of(entities.Where(e => e.Bounds.HasValue).SelectMany(e => new[] { e.GeometricExtents.MinPoint, e.GeometricExtents.MaxPoint }));
            Ed.WriteMessage("\nExtents: " + extents.MinPoint + "-" + extents.MaxPoint);
        }

        // Saves the drawing under its file name; a drawing that has none is Drawing1.dwg in the current folder.
        [CommandMethod("QSAVE")]
        public static void Qsave()
        {
            string file = Path.GetFullPath(Db.Filename.Length > 0 ? Db.Filename : "Drawing1.dwg");
            Db.SaveAs(file, DwgVersion.AC1024);
            Ed.WriteMessage("\nSaved " + file);
        }

        // Closes the drawing without saving; AutoCAD is then left with no drawing open.
        [CommandMethod("CLOSE")]
        public static void Close()
        {
            Application.DocumentManager.MdiActiveDocument = null;
        }
    }
}
