// Stand-in for the part of AutoCAD's DatabaseServices that the layer commands call for external references:
// the drawing's xref graph (the host drawing and one node per xref block) and resolving xrefs.
// The stand-in reads no DWG files, so a drawing holds no external references and there is nothing to resolve.
// Entities follow their layer when it is renamed. Also the host commands BLOCK and -INSERT, with which a script makes block references for the layer commands,
// and -XREF Bind, which the plug-in sends.
// Not Autodesk's code.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class XrefGraphNode
    {
        internal XrefGraphNode(string name, ObjectId blockTableRecordId)
        {
            Name = name;
            BlockTableRecordId = blockTableRecordId;
        }

        public string Name { get; }

        public ObjectId BlockTableRecordId { get; }
    }

    public partial class XrefGraph
    {
        private readonly List<XrefGraphNode> nodes = new List<XrefGraphNode>();

        internal XrefGraph(IEnumerable<XrefGraphNode> nodes)
        {
            this.nodes.AddRange(nodes);
        }

        public int NumNodes => nodes.Count;

        public XrefGraphNode GetXrefNode(int index) => nodes[index];
    }

    public abstract partial class Entity
    {
        // A layer keeps its entities when it is renamed: they refer to the layer, not to its old name.
        internal static void RenameLayer(Database db, string oldName, string newName)
        {
            foreach (Entity e in db.Objects.Values.OfType<Entity>())
            {
                if (string.Equals(e.layer, oldName, System.StringComparison.OrdinalIgnoreCase))
                {
                    e.layer = newName;
                }
            }
        }
    }

    public partial class Database
    {
        // Node 0 is the host drawing (no block); then every block that refers to an external drawing.
        public XrefGraph GetHostDwgXrefGraph(bool includeGhosts)
        {
            var nodes = new List<XrefGraphNode> { new XrefGraphNode(Path.GetFileNameWithoutExtension(Filename), ObjectId.Null) };
            foreach (ObjectId id in (BlockTable)BlockTableId.Target)
            {
                var btr = (BlockTableRecord)id.Target;
                if (btr.IsFromExternalReference)
                {
                    nodes.Add(new XrefGraphNode(btr.Name, id));
                }
            }
            return new XrefGraph(nodes);
        }

        // Loads the drawings the xref blocks name; every block of the stand-in drawing is local.
        public void ResolveXrefs(bool useThreadEngine, bool doNewOnly)
        {
        }
    }
}

namespace AcadHost
{
    public static partial class Builtins
    {
        // BLOCK: name, base point, objects; the objects move into the new block definition, relative to the base point.
        [CommandMethod("BLOCK")]
        public static void Block()
        {
            PromptResult name = Ed.GetString(new PromptStringOptions("Enter block name:"));
            if (name.Status != PromptStatus.OK || name.StringResult.Length == 0)
            {
                return;
            }
            PromptPointResult basePoint = Ed.GetPoint(new PromptPointOptions("Specify insertion base point:"));
            if (basePoint.Status != PromptStatus.OK)
            {
                return;
            }
            PromptSelectionResult objects = Ed.GetSelection();
            if (objects.Status != PromptStatus.OK)
            {
                return;
            }
            using (Transaction t = Db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)t.GetObject(Db.BlockTableId, OpenMode.ForWrite);
                var definition = new BlockTableRecord { Name = name.StringResult, Origin = basePoint.Value };
                blocks.Add(definition);
                Matrix3d toOrigin = Matrix3d.Displacement(Point3d.Origin - basePoint.Value);
                foreach (ObjectId id in objects.Value.GetObjectIds())
                {
                    var e = (Entity)t.GetObject(id, OpenMode.ForWrite);
                    definition.AppendEntity(e.GetTransformedCopy(toOrigin));
                    e.Erase();
                }
                t.Commit();
            }
        }

        // -XREF Bind: the xrefs of the drawing whose names match the pattern; the stand-in reads no DWG, so it finds none.
        [CommandMethod("-XREF")]
        public static void Xref()
        {
            PromptResult option = Ed.GetKeywords(new PromptKeywordOptions("Enter an option [Bind]:", "Bind"));
            if (option.Status != PromptStatus.OK)
            {
                return;
            }
            PromptResult names = Ed.GetString(new PromptStringOptions("Enter xref name(s) to bind:"));
            if (names.Status != PromptStatus.OK)
            {
                return;
            }
            XrefGraph graph = Db.GetHostDwgXrefGraph(true);
            int found = Enumerable.Range(1, graph.NumNodes - 1).Count(i => SelectionFilter.Wild(names.StringResult, graph.GetXrefNode(i).Name));
            Ed.WriteMessage("\nXrefs matching \"" + names.StringResult + "\": " + found);
        }

        // -INSERT: block name and insertion point; the reference goes on the current layer.
        [CommandMethod("-INSERT")]
        public static void Insert()
        {
            PromptResult name = Ed.GetString(new PromptStringOptions("Enter block name:"));
            if (name.Status != PromptStatus.OK || name.StringResult.Length == 0)
            {
                return;
            }
            PromptPointResult point = Ed.GetPoint(new PromptPointOptions("Specify insertion point:"));
            if (point.Status != PromptStatus.OK)
            {
                return;
            }
            var blocks = (BlockTable)Db.BlockTableId.Target;
            if (!blocks.Has(name.StringResult))
            {
                Ed.WriteMessage("\nBlock \"" + name.StringResult + "\" not found.");
                return;
            }
            Add(new BlockReference(point.Value, blocks[name.StringResult]));
        }
    }
}
