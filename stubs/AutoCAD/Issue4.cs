// Stand-in for the part of AutoCAD's DatabaseServices that the layer commands call for external references:
// the drawing's xref graph (the host drawing and one node per xref block) and resolving xrefs.
// The stand-in reads no DWG files, so a drawing holds no external references and there is nothing to resolve.
// Not Autodesk's code.
using System.Collections.Generic;
using System.IO;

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
