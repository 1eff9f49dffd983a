// Stand-in for AutoCAD's Autodesk.AutoCAD.DatabaseServices core: an in-memory drawing database with
// object ids, handles, symbol tables (blocks, layers, text styles, linetypes, dimension styles) and
// transactions that roll back what they changed when aborted. Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1
    }

    public enum DwgVersion
    {
        AC1024 = 29
    }

    public enum FindFileHint
    {
        Default = 0,
        FontFile = 1
    }

    public enum LineWeight
    {
        LineWeight000 = 0,
        LineWeight005 = 5,
        LineWeight009 = 9,
        LineWeight013 = 13,
        LineWeight015 = 15,
        LineWeight018 = 18,
        LineWeight020 = 20,
        LineWeight025 = 25,
        LineWeight030 = 30,
        LineWeight035 = 35,
        LineWeight040 = 40,
        LineWeight050 = 50,
        LineWeight053 = 53,
        LineWeight060 = 60,
        LineWeight070 = 70,
        LineWeight080 = 80,
        LineWeight090 = 90,
        ByLineWeightDefault = -3
    }

    public partial struct Handle
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public override string ToString() => Value.ToString("X");
    }

    public partial struct ObjectId
    {
        private readonly Database database;
        private readonly long handle;

        internal ObjectId(Database database, long handle)
        {
            this.database = database;
            this.handle = handle;
        }

        public static ObjectId Null => default(ObjectId);

        public bool IsNull => database == null;

        public bool IsValid => database != null && database.Objects.ContainsKey(handle);

        public bool IsErased => IsValid && database.Objects[handle].IsErased;

        public Handle Handle => new Handle(handle);

        public Database Database => database;

        internal DBObject Target
        {
            get
            {
                if (!IsValid)
                {
                    throw new AcException(ErrorStatus.NullObjectId);
                }
                return database.Objects[handle];
            }
        }

        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);

        public DBObject GetObject(OpenMode mode, bool openErased)
        {
            DBObject o = Target;
            if (o.IsErased && !openErased)
            {
                throw new AcException(ErrorStatus.WasErased);
            }
            o.Open(mode);
            return o;
        }

        public static bool operator ==(ObjectId a, ObjectId b) => a.database == b.database && a.handle == b.handle;

        public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);

        public override bool Equals(object o) => o is ObjectId id && id == this;

        public override int GetHashCode() => handle.GetHashCode();

        public override string ToString() => "(" + handle + ")";
    }

    public partial class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> items = new List<ObjectId>();

        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] ids)
        {
            items.AddRange(ids);
        }

        public int Count => items.Count;

        public ObjectId this[int i] => items[i];

        public int Add(ObjectId id)
        {
            items.Add(id);
            return items.Count - 1;
        }

        public void Clear() => items.Clear();

        public IEnumerator<ObjectId> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public partial class DBObjectCollection : IEnumerable<DBObject>
    {
        private readonly List<DBObject> items = new List<DBObject>();

        public int Count => items.Count;

        public DBObject this[int i] => items[i];

        public int Add(DBObject o)
        {
            items.Add(o);
            return items.Count - 1;
        }

        public void CopyTo(DBObject[] array, int index) => items.CopyTo(array, index);

        public IEnumerator<DBObject> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public abstract partial class DBObject : Autodesk.AutoCAD.GraphicsInterface.Drawable, IDisposable
    {
        public ObjectId ObjectId { get; internal set; }

        public ObjectId OwnerId { get; internal set; }

        public Database Database => ObjectId.Database;

        public Handle Handle => ObjectId.Handle;

        public bool IsErased { get; private set; }

        public bool IsNewObject => ObjectId.IsNull;

        public ResultBuffer XData { get; set; }

        // Open for write by a transaction, until DowngradeOpen or the transaction's end.
        internal bool WriteEnabled { get; set; }

        internal void Open(OpenMode mode)
        {
            if (mode == OpenMode.ForWrite)
            {
                OpenForWrite();
            }
        }

        // As AutoCAD does, an object already open for write is not upgraded again (eWasOpenForWrite).
        public void UpgradeOpen()
        {
            if (WriteEnabled)
            {
                throw new AcException(ErrorStatus.WasOpenForWrite);
            }
            OpenForWrite();
        }

        internal void OpenForWrite()
        {
            if (!ObjectId.IsNull)
            {
                // As AutoCAD does, an entity on a locked layer is not opened for write.
                if (this is Entity e && ((LayerTableRecord)e.LayerId.Target).IsLocked)
                {
                    throw new AcException(ErrorStatus.OnLockedLayer);
                }
                Transaction top = Database.TransactionManager.TopTransaction;
                top?.Record(this);
                WriteEnabled = top != null;
                Database.RaiseObjectOpenedForModify(this);
            }
        }

        public void DowngradeOpen()
        {
            WriteEnabled = false;
        }

        public void Erase() => Erase(true);

        public virtual void Erase(bool erasing)
        {
            OpenForWrite();
            IsErased = erasing;
        }

        public virtual object Clone()
        {
            DBObject copy = (DBObject)MemberwiseClone();
            copy.ObjectId = ObjectId.Null;
            copy.OwnerId = ObjectId.Null;
            copy.IsErased = false;
            copy.WriteEnabled = false;
            return copy;
        }

        public void Dispose()
        {
        }

        internal object Snapshot() => MemberwiseClone();

        // Copies every field of a snapshot back: the abort of a transaction.
        internal void Restore(object snapshot)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(this, f.GetValue(snapshot));
                }
            }
        }
    }

    public partial class Transaction : IDisposable
    {
        private readonly TransactionManager manager;
        private readonly Dictionary<DBObject, object> snapshots = new Dictionary<DBObject, object>();
        private readonly List<DBObject> added = new List<DBObject>();
        private bool ended;

        internal Transaction(TransactionManager manager)
        {
            this.manager = manager;
        }

        public TransactionManager TransactionManager => manager;

        internal void Record(DBObject o)
        {
            if (!snapshots.ContainsKey(o) && !added.Contains(o))
            {
                snapshots[o] = o.Snapshot();
            }
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            DBObject o = id.GetObject(OpenMode.ForRead, openErased);
            if (mode == OpenMode.ForWrite)
            {
                Record(o);
                o.OpenForWrite();
            }
            return o;
        }

        public void AddNewlyCreatedDBObject(DBObject o, bool add)
        {
            if (add)
            {
                added.Add(o);
            }
        }

        public void Commit()
        {
            Finish();
            foreach (DBObject o in snapshots.Keys)
            {
                o.Database?.RaiseObjectModified(o);
            }
        }

        public void Abort()
        {
            foreach (KeyValuePair<DBObject, object> s in snapshots)
            {
                s.Key.Restore(s.Value);
            }
            foreach (DBObject o in added)
            {
                o.Database?.Remove(o);
            }
            Finish();
        }

        private void Finish()
        {
            if (!ended)
            {
                ended = true;
                manager.Pop(this);
                foreach (DBObject o in snapshots.Keys.Concat(added))
                {
                    o.WriteEnabled = false;
                }
                // An outer transaction now owns what this one changed.
                Transaction outer = manager.TopTransaction;
                if (outer != null)
                {
                    foreach (KeyValuePair<DBObject, object> s in snapshots)
                    {
                        if (!outer.snapshots.ContainsKey(s.Key))
                        {
                            outer.snapshots[s.Key] = s.Value;
                        }
                    }
                    outer.added.AddRange(added);
                }
            }
        }

        public void Dispose()
        {
            if (!ended)
            {
                Abort();
            }
        }
    }

    public partial class TransactionManager
    {
        private readonly List<Transaction> stack = new List<Transaction>();

        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];

        public Transaction StartTransaction()
        {
            var t = new Transaction(this);
            stack.Add(t);
            return t;
        }

        internal void Pop(Transaction t) => stack.Remove(t);

        public void AddNewlyCreatedDBObject(DBObject o, bool add) => TopTransaction?.AddNewlyCreatedDBObject(o, add);

        public void QueueForGraphicsFlush()
        {
        }
    }

    public partial class Database : IDisposable
    {
        private long nextHandle = 0x20;

        internal readonly Dictionary<long, DBObject> Objects = new Dictionary<long, DBObject>();

        public Database() : this(true, true)
        {
        }

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager();
            BlockTableId = Add(new BlockTable());
            LayerTableId = Add(new LayerTable());
            TextStyleTableId = Add(new TextStyleTable());
            LinetypeTableId = Add(new LinetypeTable());
            DimStyleTableId = Add(new DimStyleTable());
            if (buildDefaultDrawing)
            {
                var blocks = (BlockTable)BlockTableId.Target;
                blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
                blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
                var linetypes = (LinetypeTable)LinetypeTableId.Target;
                linetypes.Add(new LinetypeTableRecord { Name = "ByBlock" });
                linetypes.Add(new LinetypeTableRecord { Name = "ByLayer" });
                linetypes.Add(new LinetypeTableRecord { Name = "Continuous" });
                var layers = (LayerTable)LayerTableId.Target;
                Clayer = layers.Add(new LayerTableRecord { Name = "0" });
                Textstyle = ((TextStyleTable)TextStyleTableId.Target).Add(new TextStyleTableRecord { Name = "Standard", FileName = "txt.shx" });
                Dimstyle = ((DimStyleTable)DimStyleTableId.Target).Add(new DimStyleTableRecord { Name = "Standard" });
            }
        }

        public TransactionManager TransactionManager { get; }

        public ObjectId BlockTableId { get; }

        public ObjectId LayerTableId { get; }

        public ObjectId TextStyleTableId { get; }

        public ObjectId LinetypeTableId { get; }

        public ObjectId DimStyleTableId { get; }

        public ObjectId Clayer { get; set; }

        public ObjectId Textstyle { get; set; }

        public ObjectId Dimstyle { get; set; }

        public string Filename { get; private set; } = "";

        public ObjectId CurrentSpaceId => ModelSpaceId;

        internal ObjectId ModelSpaceId => ((BlockTable)BlockTableId.Target)[BlockTableRecord.ModelSpace];

        internal ObjectId Add(DBObject o)
        {
            long h = nextHandle++;
            o.ObjectId = new ObjectId(this, h);
            Objects[h] = o;
            TransactionManager.AddNewlyCreatedDBObject(o, true);
            return o.ObjectId;
        }

        internal void Remove(DBObject o)
        {
            if (!o.ObjectId.IsNull && o.ObjectId.Database == this)
            {
                Objects.Remove(o.ObjectId.Handle.Value);
                if (!o.OwnerId.IsNull && o.OwnerId.IsValid && o.OwnerId.Target is IOwner owner)
                {
                    owner.Forget(o.ObjectId);
                }
            }
        }

        public void ReadDwgFile(string fileName, FileShare share, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName))
            {
                throw new AcException(ErrorStatus.FileNotFound);
            }
            // The stand-in has no DWG reader: any file is read as an empty drawing of that name.
            Filename = fileName;
        }

        public void SaveAs(string fileName, DwgVersion version)
        {
            File.WriteAllLines(fileName, Listing.Of(this));
            Filename = fileName;
        }

        public void Dispose()
        {
        }
    }

    internal interface IOwner
    {
        void Forget(ObjectId id);
    }

    public abstract partial class SymbolTableRecord : DBObject
    {
        private string name = "";

        public string Name
        {
            get => name;
            set
            {
                if (!OwnerId.IsNull && OwnerId.Target is SymbolTable table && !string.Equals(name, value, StringComparison.OrdinalIgnoreCase) && table.Has(value))
                {
                    throw new AcException(ErrorStatus.DuplicateKey);
                }
                if (this is LayerTableRecord && !ObjectId.IsNull)
                {
                    Entity.RenameLayer(Database, name, value);
                }
                name = value;
            }
        }
    }

    public abstract partial class SymbolTable : DBObject, IEnumerable<ObjectId>, IOwner
    {
        private readonly List<ObjectId> records = new List<ObjectId>();

        internal IEnumerable<SymbolTableRecord> Records => records.Select(r => (SymbolTableRecord)r.Target).Where(r => !r.IsErased);

        public bool Has(string name) => Records.Any(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord r = Records.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (r == null)
                {
                    throw new AcException(ErrorStatus.KeyNotFound);
                }
                return r.ObjectId;
            }
        }

        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name))
            {
                throw new AcException(ErrorStatus.DuplicateKey);
            }
            ObjectId id = Database.Add(record);
            record.OwnerId = ObjectId;
            records.Add(id);
            return id;
        }

        void IOwner.Forget(ObjectId id) => records.Remove(id);

        public IEnumerator<ObjectId> GetEnumerator() => Records.Select(r => r.ObjectId).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BlockTable : SymbolTable
    {
    }

    public partial class LayerTable : SymbolTable
    {
    }

    public partial class TextStyleTable : SymbolTable
    {
    }

    public partial class LinetypeTable : SymbolTable
    {
    }

    public partial class DimStyleTable : SymbolTable
    {
    }

    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>, IOwner
    {
        public const string ModelSpace = "*Model_Space";

        public const string PaperSpace = "*Paper_Space";

        private readonly List<ObjectId> entities = new List<ObjectId>();

        public Point3d Origin { get; set; }

        public bool IsLayout => Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);

        public bool IsFromExternalReference => false;

        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.Add(entity);
            entity.OwnerId = ObjectId;
            entity.SetDefaultsFrom(Database);
            entities.Add(id);
            return id;
        }

        internal IEnumerable<Entity> Entities => entities.Select(e => (Entity)e.Target).Where(e => !e.IsErased).ToList();

        void IOwner.Forget(ObjectId id) => entities.Remove(id);

        public IEnumerator<ObjectId> GetEnumerator() => Entities.Select(e => e.ObjectId).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);

        public ObjectId LinetypeObjectId { get; set; }

        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;

        public bool IsOff { get; set; }

        private bool isFrozen;

        // As AutoCAD does, the current layer is not frozen.
        public bool IsFrozen
        {
            get => isFrozen;
            set
            {
                if (value && !ObjectId.IsNull && Database.Clayer == ObjectId)
                {
                    throw new AcException(ErrorStatus.InvalidLayer);
                }
                isFrozen = value;
            }
        }

        public bool IsLocked { get; set; }

        public bool IsPlottable { get; set; } = true;

        public string Description { get; set; } = "";

        public override void Erase(bool erasing)
        {
            if (erasing && (Name == "0" || Database.Clayer == ObjectId))
            {
                throw new AcException(ErrorStatus.CannotBeErasedByCaller);
            }
            base.Erase(erasing);
        }

        internal string LinetypeName => LinetypeObjectId.IsValid ? ((LinetypeTableRecord)LinetypeObjectId.Target).Name : "Continuous";
    }

    public partial class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; } = "";

        public string BigFontFileName { get; set; } = "";

        public double XScale { get; set; } = 1.0;
    }

    public partial class LinetypeTableRecord : SymbolTableRecord
    {
    }

    public partial class DimStyleTableRecord : SymbolTableRecord
    {
        public double Dimscale { get; set; } = 1.0;

    }

    // The drawing listing the host prints at the end and SaveAs writes: layers, then model space.
    public static class Listing
    {
        public static IEnumerable<string> Of(Database db)
        {
            yield return "Layers:";
            foreach (LayerTableRecord l in ((LayerTable)db.LayerTableId.Target).Records)
            {
                yield return "  " + l.Name + "  color=" + l.Color + "  linetype=" + l.LinetypeName + "  lineweight=" + l.LineWeight
                    + (l.IsOff ? "  off" : "  on") + (l.IsFrozen ? "  frozen" : "") + (l.IsLocked ? "  locked" : "")
                    + (db.Clayer == l.ObjectId ? "  (current)" : "");
            }
            yield return "Model space:";
            var ms = (BlockTableRecord)db.ModelSpaceId.Target;
            foreach (Entity e in ms.Entities)
            {
                yield return "  [" + e.Handle + "] " + e.DxfName + "  layer=" + e.Layer + "  color=" + e.Color + (e.Visible ? "" : "  hidden") + (e.LinetypeScale != 1.0 ? "  ltscale=" + Num.F(e.LinetypeScale) : "") + "  " + e.Describe();
            }
        }
    }
}
