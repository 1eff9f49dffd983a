// Stand-in for AutoCAD's Autodesk.AutoCAD.EditorInput and GraphicsInterface namespaces: prompts, results,
// selection sets and filters, and jigs. Every prompt takes its answer from the host's script (see Host.cs).
// Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AcadHost;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        Cancel = -5002,
        None = 5000,
        Error = -5001,
        Keyword = -5005,
        OK = 5100
    }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80,
        NullResponseAccepted = 0x1,
        NoNegativeResponseAccepted = 0x4
    }

    public partial class Keyword
    {
        internal Keyword(string globalName, string localName, string displayName)
        {
            GlobalName = globalName;
            LocalName = localName;
            DisplayName = displayName;
        }

        public string GlobalName { get; }

        public string LocalName { get; }

        public string DisplayName { get; }

        public bool Visible { get; set; } = true;

        public bool Enabled { get; set; } = true;
    }

    public partial class KeywordCollection : IEnumerable<Keyword>
    {
        private readonly List<Keyword> items = new List<Keyword>();

        public string Default { get; set; }

        public int Count => items.Count;

        public void Add(string globalName) => Add(globalName, globalName, globalName);

        public void Add(string globalName, string localName, string displayName) => items.Add(new Keyword(globalName, localName, displayName));

        public void Add(string globalName, string localName, string displayName, bool visible, bool enabled)
        {
            Add(globalName, localName, displayName);
            items[items.Count - 1].Visible = visible;
            items[items.Count - 1].Enabled = enabled;
        }

        public void Clear() => items.Clear();

        public string GetDisplayString(bool showNoDefault) => items.Count == 0 ? "" : "[" + string.Join("/", items.Where(k => k.Visible).Select(k => k.DisplayName)) + "]";

        // A typed answer matches a keyword by its local or global name, or by an unambiguous start of one;
        // with "_" before it, by the global name or its start alone.
        internal string Match(string answer)
        {
            bool global = answer.StartsWith("_");
            answer = global ? answer.Substring(1) : answer;
            foreach (Keyword k in items)
            {
                if (k.Enabled && ((!global && string.Equals(k.LocalName, answer, StringComparison.OrdinalIgnoreCase)) || string.Equals(k.GlobalName, answer, StringComparison.OrdinalIgnoreCase)))
                {
                    return k.GlobalName;
                }
            }
            List<string> starts = items.Where(k => k.Enabled && answer.Length > 0 && (global ? k.GlobalName : k.LocalName).StartsWith(answer, StringComparison.OrdinalIgnoreCase)).Select(k => k.GlobalName).Distinct().ToList();
            return starts.Count == 1 ? starts[0] : null;
        }

        public IEnumerator<Keyword> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public abstract partial class PromptOptions
    {
        protected PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();

        public bool AppendKeywordsToMessage { get; set; } = true;

        // "Message [A/B]" with the global names: the names become keywords.
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            AppendKeywordsToMessage = false;
            Keywords.Clear();
            Match bracket = Regex.Match(messageAndKeywords, @"\[([^\]]*)\]");
            string[] locals = bracket.Success ? bracket.Groups[1].Value.Split('/') : new string[0];
            string[] globals = globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < globals.Length; i++)
            {
                string display = i < locals.Length ? locals[i] : globals[i];
                string local = Regex.Match(display, @"[A-Za-z0-9]+").Success && display.Any(char.IsUpper) ? new string(display.Where(c => char.IsUpper(c) || char.IsDigit(c)).ToArray()) : display;
                Keywords.Add(globals[i], globals[i], display);
                if (local.Length > 0 && !string.Equals(local, globals[i], StringComparison.OrdinalIgnoreCase))
                {
                    Keywords.Add(globals[i], local, display, false, true);
                }
            }
        }

        internal string FullMessage => AppendKeywordsToMessage && Keywords.Count > 0 ? Message + " " + Keywords.GetDisplayString(false) + ":" : Message;
    }

    public partial class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message)
        {
        }

        public PromptPointOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords)
        {
            SetMessageAndKeywords(messageAndKeywords, globalKeywords);
        }

        public bool AllowNone { get; set; }

        public bool UseBasePoint { get; set; }

        public Point3d BasePoint { get; set; }
    }

    public partial class PromptEntityOptions : PromptOptions
    {
        private readonly List<(Type type, bool exact)> allowed = new List<(Type, bool)>();

        public PromptEntityOptions(string message) : base(message)
        {
        }

        public bool AllowObjectOnLockedLayer { get; set; }

        internal string RejectMessage { get; private set; } = "";

        public void SetRejectMessage(string message) => RejectMessage = message;

        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add((type, exactMatch));

        public void RemoveAllowedClass(Type type) => allowed.RemoveAll(a => a.type == type);

        // An exact match takes only that class; otherwise the class and those derived from it.
        internal bool Allows(Entity e) => allowed.Count == 0 || allowed.Any(a => a.exact ? e.GetType() == a.type : a.type.IsInstanceOfType(e));
    }

    public partial class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; } = "Select objects:";

        public bool SingleOnly { get; set; }

        public bool RejectObjectsOnLockedLayers { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public partial class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message)
        {
        }

        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords)
        {
            SetMessageAndKeywords(messageAndKeywords, globalKeywords);
        }

        public bool AllowNone { get; set; }
    }

    public partial class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message)
        {
        }

        public bool AllowSpaces { get; set; }

        public string DefaultValue { get; set; } = "";
    }

    public abstract partial class PromptNumericalOptions : PromptOptions
    {
        protected PromptNumericalOptions(string message) : base(message)
        {
        }

        public bool AllowZero { get; set; } = true;

        public bool AllowNegative { get; set; } = true;

        public bool UseDefaultValue { get; set; }
    }

    public partial class PromptIntegerOptions : PromptNumericalOptions
    {
        public PromptIntegerOptions(string message) : base(message)
        {
        }

        private int defaultValue;

        public int DefaultValue
        {
            get => defaultValue;
            set
            {
                defaultValue = value;
                UseDefaultValue = true;
            }
        }
    }

    public partial class PromptDoubleOptions : PromptNumericalOptions
    {
        public PromptDoubleOptions(string message) : base(message)
        {
        }

        private double defaultValue;

        public double DefaultValue
        {
            get => defaultValue;
            set
            {
                defaultValue = value;
                UseDefaultValue = true;
            }
        }
    }

    public partial class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }

        public string StringResult { get; }
    }

    public partial class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string stringResult, Point3d value) : base(status, stringResult)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }

    public partial class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string stringResult, ObjectId id, Point3d picked) : base(status, stringResult)
        {
            ObjectId = id;
            PickedPoint = picked;
        }

        public ObjectId ObjectId { get; }

        public Point3d PickedPoint { get; }
    }

    public partial class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status, "")
        {
            Value = value;
        }

        public SelectionSet Value { get; }
    }

    public partial class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string stringResult, double value) : base(status, stringResult)
        {
            Value = value;
        }

        public double Value { get; }
    }

    public partial class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus status, string stringResult, int value) : base(status, stringResult)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public partial class SelectionSet
    {
        private ObjectId[] ids;

        private SelectionSet(ObjectId[] ids)
        {
            this.ids = ids;
        }

        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids);

        public ObjectId[] GetObjectIds() => (ObjectId[])ids.Clone();
    }

    // A DXF filter: type names (code 0, comma lists and * wildcards), layer (8), block name (2), text (1),
    // colour (62), text size (40), grouped with the -4 operators <or or> <and and> <not not>.
    public partial class SelectionFilter
    {
        private readonly TypedValue[] values;

        public SelectionFilter(TypedValue[] values)
        {
            this.values = values;
        }

        // The whole filter is one group whose parts must all hold.
        internal bool Accepts(Entity e)
        {
            int i = 0;
            return Group(e, ref i, null).All(p => p);
        }

        private List<bool> Group(Entity e, ref int i, string closing)
        {
            var parts = new List<bool>();
            while (i < values.Length)
            {
                TypedValue v = values[i];
                if (v.TypeCode == -4 && v.Value.ToString().ToLowerInvariant() == closing)
                {
                    i++;
                    return parts;
                }
                if (v.TypeCode == -4)
                {
                    i++;
                    string op = v.Value.ToString().ToLowerInvariant();
                    List<bool> sub = Group(e, ref i, op.Substring(1) + ">");
                    parts.Add(op == "<or" ? sub.Any(p => p) : op == "<and" ? sub.All(p => p) : op == "<not" ? !sub.All(p => p) : sub.Count(p => p) == 1);
                }
                else
                {
                    parts.Add(Test(e, v));
                    i++;
                }
            }
            return parts;
        }

        private static bool Test(Entity e, TypedValue v)
        {
            switch (v.TypeCode)
            {
                case 0:
                    return Wild(v.Value.ToString(), e.DxfName) || (e.DxfName == "LWPOLYLINE" && Wild(v.Value.ToString(), "POLYLINE"));
                case 8:
                    return Wild(v.Value.ToString(), e.Layer);
                case 2:
                    return e is BlockReference b && Wild(v.Value.ToString(), b.Name);
                case 1:
                    return (e is DBText t && Wild(v.Value.ToString(), t.TextString)) || (e is MText m && Wild(v.Value.ToString(), m.Contents));
                case 62:
                    return e.ColorIndex == Convert.ToInt32(v.Value);
                case 40:
                    return e is DBText h && Math.Abs(h.Height - Convert.ToDouble(v.Value)) < 1e-9;
                default:
                    return true;
            }
        }

        internal static bool Wild(string pattern, string value)
        {
            foreach (string p in pattern.Split(','))
            {
                string rx = "^" + Regex.Escape(p.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                if (Regex.IsMatch(value ?? "", rx, RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public partial class Editor
    {
        private readonly Document document;

        internal ObjectId[] PickFirst = new ObjectId[0];

        internal Editor(Document document)
        {
            this.document = document;
        }

        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message) => Host.Write(message);

        public void WriteMessage(string format, params object[] args) => Host.Write(string.Format(format, args));

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string answer = Host.Ask(options.FullMessage);
                PromptPointResult r = Host.ParsePointAnswer(answer, options.Keywords);
                if (r != null)
                {
                    return r;
                }
                Host.Write("\nInvalid point.");
            }
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string answer = Host.Ask(options.FullMessage);
                PromptStatus? s = Host.Status(answer, options.Keywords, out string keyword);
                if (s.HasValue)
                {
                    return new PromptEntityResult(s.Value, keyword, ObjectId.Null, Point3d.Origin);
                }
                if (!Host.TryParsePoint(answer, out Point3d p))
                {
                    Host.Write("\nInvalid selection.");
                    continue;
                }
                Entity e = Host.Nearest(document.Database, p);
                if (e == null)
                {
                    Host.Write("\nNothing selected.");
                    continue;
                }
                if (!options.Allows(e))
                {
                    Host.Write(options.RejectMessage);
                    continue;
                }
                return new PromptEntityResult(PromptStatus.OK, "", e.ObjectId, p);
            }
        }

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);

        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        // "ALL", "W x1,y1 x2,y2" (inside the window) or "C x1,y1 x2,y2" (crossing it); a command that uses
        // the pick-first set takes it first, as AutoCAD does.
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            if (Host.CommandUsesPickSet && PickFirst.Length > 0)
            {
                ObjectId[] picked = Filter(PickFirst.Where(i => !i.IsErased).Select(i => (Entity)i.Target), filter);
                if (picked.Length > 0)
                {
                    return Selected(picked);
                }
            }
            while (true)
            {
                string answer = Host.Ask(options.MessageForAdding);
                PromptStatus? s = Host.Status(answer, options.Keywords, out string keyword);
                if (s == PromptStatus.None)
                {
                    return new PromptSelectionResult(PromptStatus.Error, null);
                }
                if (s.HasValue)
                {
                    return new PromptSelectionResult(s.Value, null);
                }
                IEnumerable<Entity> found = Host.Select(document.Database, answer);
                if (found == null)
                {
                    Host.Write("\n*Invalid selection*");
                    continue;
                }
                ObjectId[] ids = Filter(found, filter);
                Host.Write("\n" + ids.Length + " found");
                return Selected(ids);
            }
        }

        // The objects as a selection set; none found is an error.
        private static PromptSelectionResult Selected(ObjectId[] ids) => new PromptSelectionResult(ids.Length > 0 ? PromptStatus.OK : PromptStatus.Error, ids.Length > 0 ? SelectionSet.FromObjectIds(ids) : null);

        private static ObjectId[] Filter(IEnumerable<Entity> entities, SelectionFilter filter) => entities.Where(e => filter == null || filter.Accepts(e)).Select(e => e.ObjectId).ToArray();

        public PromptSelectionResult SelectAll() => SelectAll(null);

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            return Selected(Filter(Host.SelectAllObjects(document.Database), filter));
        }

        public PromptSelectionResult SelectImplied() => Selected(PickFirst.Where(i => !i.IsErased).ToArray());

        public PromptSelectionResult SelectLast() => Selected(Host.Select(document.Database, "ALL").Select(e => e.ObjectId).Reverse().Take(1).ToArray());

        public void SetImpliedSelection(ObjectId[] ids) => PickFirst = ids ?? new ObjectId[0];

        public void SetImpliedSelection(SelectionSet set) => PickFirst = set == null ? new ObjectId[0] : set.GetObjectIds();

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                string answer = Host.Ask(options.FullMessage);
                if (answer == "" && options.Keywords.Default != null)
                {
                    return new PromptResult(PromptStatus.OK, options.Keywords.Default);
                }
                PromptStatus? s = Host.Status(answer, options.Keywords, out string keyword);
                if (s == PromptStatus.Keyword)
                {
                    return new PromptResult(PromptStatus.OK, keyword);
                }
                if (s.HasValue)
                {
                    return new PromptResult(s.Value, "");
                }
                Host.Write("\nInvalid option keyword.");
            }
        }

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));

        public PromptResult GetString(PromptStringOptions options)
        {
            string answer = Host.Ask(options.FullMessage);
            return Host.Status(answer, options.Keywords, out _) == PromptStatus.Cancel ? new PromptResult(PromptStatus.Cancel, "") : new PromptResult(PromptStatus.OK, answer);
        }

        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            PromptStatus s = GetNumber(options, options.DefaultValue, a => int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : (double?)null, "\nRequires an integer value.", out double value, out string keyword);
            return new PromptIntegerResult(s, keyword, (int)value);
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            PromptStatus s = GetNumber(options, options.DefaultValue, a => double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : (double?)null, "\nRequires a number" + (options.AllowNegative ? "" : " greater than zero") + ".", out double value, out string keyword);
            return new PromptDoubleResult(s, keyword, value);
        }

        // Enter takes the default, if any; a keyword or ESC ends the prompt; else the answer must parse as a
        // number the options allow, or the prompt asks again.
        private static PromptStatus GetNumber(PromptNumericalOptions options, double defaultValue, Func<string, double?> parse, string invalid, out double value, out string keyword)
        {
            while (true)
            {
                string answer = Host.Ask(options.FullMessage);
                value = 0;
                keyword = "";
                if (answer == "" && options.UseDefaultValue)
                {
                    value = defaultValue;
                    return PromptStatus.OK;
                }
                PromptStatus? s = Host.Status(answer, options.Keywords, out keyword);
                if (s.HasValue)
                {
                    return s.Value;
                }
                double? parsed = parse(answer);
                if (parsed.HasValue && Host.NumberAllowed(parsed.Value, options))
                {
                    value = parsed.Value;
                    return PromptStatus.OK;
                }
                Host.Write(invalid);
            }
        }

        // One script line per sample: the Sampler acquires it, WorldDraw previews, and the answer's
        // status ends the drag.
        public PromptResult Drag(DrawJig jig)
        {
            string answer = Host.Ask(null);
            var prompts = new JigPrompts(answer);
            SamplerStatus sampled = jig.CallSampler(prompts);
            PromptResult result = prompts.Result ?? Host.ParsePointAnswer(answer, new KeywordCollection()) ?? new PromptPointResult(PromptStatus.Error, answer, Point3d.Origin);
            if (sampled != SamplerStatus.Cancel && result.Status != PromptStatus.Cancel)
            {
                jig.CallUpdate();
            }
            return result;
        }
    }

    public enum SamplerStatus
    {
        OK = 0,
        NoChange = 1,
        Cancel = 2
    }

    public partial class JigPromptPointOptions
    {
        public JigPromptPointOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();

        public UserInputControls UserInputControls { get; set; }

        public bool UseBasePoint { get; set; }

        public Point3d BasePoint { get; set; }
    }

    public partial class JigPrompts
    {
        private readonly string answer;

        internal JigPrompts(string answer)
        {
            this.answer = answer;
        }

        internal PromptResult Result { get; private set; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            Host.Echo(options.Message, answer);
            PromptPointResult r = Host.ParsePointAnswer(answer, options.Keywords) ?? new PromptPointResult(PromptStatus.Error, answer, Point3d.Origin);
            Result = r;
            return r;
        }
    }

    public abstract partial class DrawJig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);

        protected abstract bool WorldDraw(WorldDraw draw);

        internal SamplerStatus CallSampler(JigPrompts prompts) => Sampler(prompts);

        internal void CallUpdate() => WorldDraw(new WorldDraw());
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract partial class Drawable
    {
    }

    public partial class WorldGeometry
    {
        // What the last preview drew (entities, or polylines given as points).
        internal readonly List<object> Drawn = new List<object>();

        public bool Draw(Drawable drawable)
        {
            Drawn.Add(drawable);
            return true;
        }

        public bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker)
        {
            Drawn.Add(points);
            return true;
        }
    }

    public partial class WorldDraw
    {
        public WorldGeometry Geometry { get; } = new WorldGeometry();
    }
}
