// The AutoCAD stand-in program acad.exe: loads a plug-in DLL as NETLOAD does (creates and initialises
// its IExtensionApplication, registers its [CommandMethod]s), then runs a script one line a step, printing
// the command line as AutoCAD would, and at the end lists the drawing's layers and model-space entities.
// Script lines: a command name runs it; while it runs each prompt takes the next line (x,y[,z] point,
// number, keyword or string, empty line = Enter, ESC = cancel, a point on an entity picks it, ALL /
// W x1,y1 x2,y2 / C x1,y1 x2,y2 select); DIALOG name=value and DIALOG click name drive a modal dialog
// (name=a,b on a grid adds the row a, b);
// SELECT <selection> sets the pick-first set; DBLCLICK x,y double-clicks there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using CoreApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcadHost
{
    public static partial class Host
    {
        private sealed class Command
        {
            internal string Name;
            internal MethodInfo Method;
            internal CommandFlags Flags;
        }

        private static readonly Dictionary<string, Command> Commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        private static readonly LinkedList<string> Pending = new LinkedList<string>();
        private static readonly List<string> Queued = new List<string>();
        private static readonly HashSet<Form> Handled = new HashSet<Form>();
        private static readonly List<IExtensionApplication> Applications = new List<IExtensionApplication>();
        private static bool idleHooked;

        public static TextWriter Out { get; set; } = Console.Out;

        internal static bool CommandUsesPickSet { get; private set; }

        private static Document Doc => CoreApp.DocumentManager.MdiActiveDocument;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: acad.exe <plug-in.dll> [script.txt]");
                return 2;
            }
            Load(Path.GetFullPath(args[0]));
            IEnumerable<string> script = args.Length > 1 ? File.ReadAllLines(args[1]) : ReadAll(Console.In);
            Run(script);
            Quit();
            if (Doc == null)
            {
                Out.WriteLine("No drawing is open.");
            }
            else
            {
                foreach (string line in Listing.Of(Doc.Database))
                {
                    Out.WriteLine(line);
                }
            }
            Out.Flush();
            return 0;
        }

        private static IEnumerable<string> ReadAll(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                yield return line;
            }
        }

        // NETLOAD: what AutoCAD's installer and loader provide, then the plug-in's start and commands.
        public static void Load(string path)
        {
            Load(Assembly.LoadFrom(path));
        }

        public static void Load(Assembly plugin)
        {
            ProvideRegistry();
            HostApplicationServices.WorkingDatabase = Doc.Database;
            RegisterCommands(typeof(Host).Assembly);
            HostApplicationServices.SupportPath.Add(Path.GetDirectoryName(plugin.Location));
            Out.WriteLine("Command: NETLOAD " + Path.GetFileName(plugin.Location));
            RegisterCommands(plugin);
            // The dialogs and message boxes of the start are answered too.
            HookDialogs();
            var start = plugin.GetCustomAttribute<ExtensionApplicationAttribute>();
            if (start != null)
            {
                try
                {
                    var app = (IExtensionApplication)Activator.CreateInstance(start.Type);
                    Applications.Add(app);
                    app.Initialize();
                }
                catch (System.Exception e)
                {
                    Out.WriteLine("\nInitialize failed: " + Inner(e).Message);
                }
            }
            Out.WriteLine();
        }

        public static void Quit()
        {
            CoreApp.RaiseBeginQuit();
            foreach (IExtensionApplication app in Applications)
            {
                app.Terminate();
            }
            Applications.Clear();
        }

        // The keys AutoCAD's installer writes: HKCU\Software\Autodesk\<product>\<release>\<profile>.
        private static void ProvideRegistry()
        {
            using (RegistryKey autodesk = Registry.CurrentUser.CreateSubKey(@"Software\Autodesk"))
            using (RegistryKey product = autodesk.CreateSubKey("AutoCAD"))
            using (RegistryKey release = product.CreateSubKey("R19.1"))
            using (release.CreateSubKey("ACAD-D001:804"))
            {
                autodesk.SetValue("CurrentVersion", "AutoCAD");
                product.SetValue("CurrentVersion", "R19.1");
                release.SetValue("CurrentVersion", "ACAD-D001:804");
            }
        }

        private static void RegisterCommands(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    foreach (CommandMethodAttribute a in m.GetCustomAttributes<CommandMethodAttribute>())
                    {
                        Commands[a.GlobalName] = new Command { Name = a.GlobalName, Method = m, Flags = a.Flags };
                    }
                }
            }
        }

        // A new, empty drawing in the one document (the plug-in's document events stay attached).
        public static void NewDrawing()
        {
            Doc.Database = new Database();
            HostApplicationServices.WorkingDatabase = Doc.Database;
            Doc.Editor.PickFirst = new ObjectId[0];
        }

        public static void Run(IEnumerable<string> script)
        {
            foreach (string line in script)
            {
                Pending.AddLast(line);
            }
            while (Pending.Count > 0)
            {
                string line = Take().Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                Step(line);
            }
        }

        // The command line: a command, a double-click, a pick-first selection, a palette click or ESC.
        private static void Step(string line)
        {
            string word = line.Split(' ')[0];
            string rest = line.Substring(word.Length).Trim();
            switch (word.ToUpperInvariant())
            {
                case "SELECT":
                    Out.WriteLine("Command: SELECT " + rest);
                    Doc.Editor.PickFirst = (Select(Doc.Database, rest) ?? Enumerable.Empty<Entity>()).Select(e => e.ObjectId).ToArray();
                    Out.WriteLine(Doc.Editor.PickFirst.Length + " found");
                    return;
                case "DBLCLICK":
                    DoubleClick(rest);
                    return;
                case "PALETTE":
                    Out.WriteLine("Command: PALETTE " + rest);
                    if (PaletteClick == null || !PaletteClick(rest.StartsWith("click ", StringComparison.OrdinalIgnoreCase) ? rest.Substring(6).Trim() : rest))
                    {
                        Out.WriteLine("No palette button \"" + rest + "\".");
                    }
                    return;
                case "DIALOG":
                    Out.WriteLine("(no dialog is open: " + line + ")");
                    return;
                case "ESC":
                    // ESC at the command prompt (as WshShell.SendKeys types it) cancels nothing but the pick-first set.
                    Out.WriteLine("Command: ESC");
                    Out.WriteLine("*Cancel*");
                    Doc.Editor.PickFirst = new ObjectId[0];
                    return;
            }
            if (line.StartsWith("("))
            {
                Lisp(line);
                return;
            }
            if (line.StartsWith("_.") || line.StartsWith("._"))
            {
                line = line.Substring(2);
            }
            else if (line.StartsWith("_") || line.StartsWith("."))
            {
                line = line.Substring(1);
            }
            if (line.StartsWith("'"))
            {
                line = line.Substring(1);
            }
            RunCommand(line);
        }

        // Clicks the palette button with this caption (set by the palette stand-in when one is shown).
        public static Func<string, bool> PaletteClick { get; set; }

        private static void DoubleClick(string rest)
        {
            Out.WriteLine("Command: DBLCLICK " + rest);
            if (!TryParsePoint(rest, out Point3d p))
            {
                Out.WriteLine("Invalid point.");
                return;
            }
            CoreApp.RaiseBeginDoubleClick(p);
            Entity e = Nearest(Doc.Database, p);
            if (e == null)
            {
                return;
            }
            Doc.Editor.PickFirst = new[] { e.ObjectId };
            string edit = e is DBText || e is MText || e is Dimension ? "TEXTEDIT" : "PROPERTIES";
            RunCommand(edit);
        }

        public static void RunCommand(string name)
        {
            Out.WriteLine("Command: " + name);
            Commands.TryGetValue(name, out Command c);
            if (!CoreApp.DocumentManager.RaiseLockModeChanged(name.ToUpperInvariant(), true))
            {
                Out.WriteLine("(" + name + " vetoed)");
                return;
            }
            if (c == null)
            {
                Out.WriteLine("Unknown command \"" + name.ToUpperInvariant() + "\".  Press F1 for help.");
                CoreApp.DocumentManager.RaiseLockModeChanged(name.ToUpperInvariant(), false);
                return;
            }
            Document doc = Doc;
            doc.CommandInProgress = c.Name.ToUpperInvariant();
            CommandUsesPickSet = (c.Flags & CommandFlags.UsePickSet) != 0;
            bool failed = false;
            try
            {
                object target = null;
                if (!c.Method.IsStatic)
                {
                    if (!Instances.TryGetValue(c.Method.DeclaringType, out target))
                    {
                        target = Activator.CreateInstance(c.Method.DeclaringType, true);
                        Instances[c.Method.DeclaringType] = target;
                    }
                }
                c.Method.Invoke(target, null);
            }
            catch (System.Exception e)
            {
                failed = true;
                System.Exception inner = Inner(e);
                Out.WriteLine("\n; error: " + inner.GetType().Name + ": " + inner.Message);
            }
            doc.CommandInProgress = "";
            CommandUsesPickSet = false;
            doc.Editor.PickFirst = new ObjectId[0];
            doc.RaiseCommandEnded(failed);
            CoreApp.DocumentManager.RaiseLockModeChanged(c.Name.ToUpperInvariant(), false);
            Out.WriteLine();
            RunQueued();
        }

        private static System.Exception Inner(System.Exception e)
        {
            while ((e is TargetInvocationException || e is TypeInitializationException) && e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e;
        }

        // SendStringToExecute: a space or a newline ends each token as Enter does; ESC (\x1B) or ^C cancels.
        internal static void Queue(string text)
        {
            text = text.Replace("\x1B", " ESC ").Replace("\x03", " ESC ").Replace("\r", "");
            if (text.EndsWith(" ") || text.EndsWith("\n"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            Queued.AddRange(Tokens(text));
        }

        // What SendStringToExecute queued runs next, as AutoCAD runs it when idle.
        internal static void RunQueued()
        {
            for (int i = Queued.Count - 1; i >= 0; i--)
            {
                Pending.AddFirst(Queued[i]);
            }
            Queued.Clear();
        }

        private static string Take()
        {
            string line = Pending.First.Value;
            Pending.RemoveFirst();
            return line;
        }

        internal static void Write(string text)
        {
            Out.Write(text);
        }

        internal static void Echo(string message, string answer)
        {
            Out.WriteLine();
            Out.Write((message ?? "").TrimStart('\n') + " " + (answer ?? "*Cancel*"));
        }

        // The next script line as the answer to a prompt; the end of the script cancels.
        internal static string Ask(string message)
        {
            HookDialogs();
            string answer = Pending.Count > 0 ? Take() : null;
            if (message != null)
            {
                Echo(message, answer);
            }
            return answer;
        }

        // ESC or the end of the script cancels; Enter answers None; a keyword answers Keyword.
        internal static PromptStatus? Status(string answer, KeywordCollection keywords, out string keyword)
        {
            keyword = "";
            if (answer == null || answer.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase))
            {
                return PromptStatus.Cancel;
            }
            if (answer.Trim().Length == 0)
            {
                return PromptStatus.None;
            }
            string k = keywords.Match(answer.Trim());
            if (k != null)
            {
                keyword = k;
                return PromptStatus.Keyword;
            }
            return null;
        }

        // A status, a keyword or a point; null for an answer that is none of these.
        internal static PromptPointResult ParsePointAnswer(string answer, KeywordCollection keywords)
        {
            PromptStatus? s = Status(answer, keywords, out string keyword);
            if (s.HasValue)
            {
                return new PromptPointResult(s.Value, keyword, Point3d.Origin);
            }
            if (TryParsePoint(answer, out Point3d p))
            {
                // A picked point carries no string (the result of an empty keyword is "").
                return new PromptPointResult(PromptStatus.OK, null, p);
            }
            return null;
        }

        internal static bool TryParsePoint(string text, out Point3d p)
        {
            p = Point3d.Origin;
            string[] parts = (text ?? "").Trim().Split(',');
            if (parts.Length < 2 || parts.Length > 3)
            {
                return false;
            }
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
                {
                    return false;
                }
            }
            p = new Point3d(v[0], v[1], v[2]);
            return true;
        }

        internal static bool NumberAllowed(double v, PromptNumericalOptions o) => (o.AllowZero || v != 0) && (o.AllowNegative || v >= 0);

        private static IEnumerable<Entity> ModelSpace(Database db) => ((BlockTableRecord)db.ModelSpaceId.Target).Entities;

        // The visible entity nearest the point (within 5 units), on a layer that is on and thawed.
        internal static Entity Nearest(Database db, Point3d p)
        {
            return Visible(db).Select(e => (e, d: e.DistanceTo(p))).Where(x => x.d <= 5).OrderBy(x => x.d).Select(x => x.e).FirstOrDefault();
        }

        private static IEnumerable<Entity> Visible(Database db)
        {
            var layers = (LayerTable)db.LayerTableId.Target;
            return ModelSpace(db).Where(e => e.Visible && layers.Records.Cast<LayerTableRecord>().Any(l => l.Name.Equals(e.Layer, StringComparison.OrdinalIgnoreCase) && !l.IsOff && !l.IsFrozen));
        }

        internal static IEnumerable<Entity> Select(Database db, string answer)
        {
            string[] parts = answer.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1 && parts[0].Equals("ALL", StringComparison.OrdinalIgnoreCase))
            {
                return Visible(db).ToList();
            }
            if (parts.Length == 3 && (parts[0].Equals("W", StringComparison.OrdinalIgnoreCase) || parts[0].Equals("C", StringComparison.OrdinalIgnoreCase))
                && TryParsePoint(parts[1], out Point3d a) && TryParsePoint(parts[2], out Point3d b))
            {
                double x1 = Math.Min(a.X, b.X), x2 = Math.Max(a.X, b.X), y1 = Math.Min(a.Y, b.Y), y2 = Math.Max(a.Y, b.Y);
                bool window = parts[0].Equals("W", StringComparison.OrdinalIgnoreCase);
                return Visible(db).Where(e => e.Bounds.HasValue).Where(e =>
                {
                    Extents3d x = e.GeometricExtents;
                    bool inside = x.MinPoint.X >= x1 && x.MaxPoint.X <= x2 && x.MinPoint.Y >= y1 && x.MaxPoint.Y <= y2;
                    bool overlaps = x.MaxPoint.X >= x1 && x.MinPoint.X <= x2 && x.MaxPoint.Y >= y1 && x.MinPoint.Y <= y2;
                    return window ? inside : overlaps && (inside || Crosses(e, x1, y1, x2, y2));
                }).ToList();
            }
            if (TryParsePoint(answer, out Point3d p))
            {
                Entity e = Nearest(db, p);
                return e == null ? new List<Entity>() : new List<Entity> { e };
            }
            return null;
        }

        // Whether a part of the entity's outline lies in the rectangle or crosses its edges.
        private static bool Crosses(Entity e, double x1, double y1, double x2, double y2)
        {
            List<Point3d> pts = e.Outline().ToList();
            if (pts.Any(q => q.X >= x1 && q.X <= x2 && q.Y >= y1 && q.Y <= y2))
            {
                return true;
            }
            var corners = new[] { new Point3d(x1, y1, 0), new Point3d(x2, y1, 0), new Point3d(x2, y2, 0), new Point3d(x1, y2, 0) };
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                for (int k = 0; k < 4; k++)
                {
                    if (LineSegment3d.Intersect(pts[i], pts[i + 1], corners[k], corners[(k + 1) % 4], false).HasValue)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Modal dialogs: when one is shown, the DIALOG lines that follow set its controls and click its
        // buttons; a dialog with no lines left for it is cancelled, so that no script hangs.
        internal static void HookDialogs()
        {
            // WinForms needs a display: without one no dialog can be shown, so none is driven.
            if (!idleHooked && Environment.GetEnvironmentVariable("DISPLAY") != null)
            {
                idleHooked = true;
                System.Windows.Forms.Application.Idle += (s, e) =>
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (f.Modal && f.Visible && Handled.Add(f))
                        {
                            f.BeginInvoke(new Action(() => Drive(f)));
                        }
                    }
                };
            }
        }

        private static void Drive(Form form)
        {
            Out.WriteLine();
            Out.Write("[dialog " + form.Name + " \"" + form.Text + "\"]");
            while (!form.IsDisposed && form.Visible && Pending.Count > 0 && Pending.First.Value.TrimStart().StartsWith("DIALOG ", StringComparison.OrdinalIgnoreCase))
            {
                string line = Take().Trim().Substring(7).Trim();
                Out.WriteLine();
                Out.Write("  " + line);
                if (line.StartsWith("click ", StringComparison.OrdinalIgnoreCase))
                {
                    if (ClickMenuItem(form, line.Substring(6).Trim()))
                    {
                        continue;
                    }
                    Control c = Find(form, line.Substring(6).Trim());
                    if (c is Button b)
                    {
                        b.PerformClick();
                    }
                    else if (c != null)
                    {
                        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
                    }
                    continue;
                }
                int eq = line.IndexOf('=');
                Control target = eq > 0 ? Find(form, line.Substring(0, eq).Trim()) : null;
                string value = eq > 0 ? line.Substring(eq + 1) : "";
                if (target is CheckBox cb)
                {
                    cb.Checked = value.Trim() == "1" || value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                else if (target is RadioButton rb)
                {
                    rb.Checked = value.Trim() == "1" || value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                else if (target is NumericUpDown n)
                {
                    n.Value = decimal.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (target is DataGridView grid)
                {
                    grid.Rows.Add(value.Split(','));
                }
                else if (target != null)
                {
                    target.Text = value;
                }
            }
            if (!form.IsDisposed && form.Visible)
            {
                Out.WriteLine();
                Out.Write("  (no script lines left for the dialog: cancelled)");
                form.DialogResult = DialogResult.Cancel;
            }
            Out.WriteLine();
        }

        private static Control Find(Form form, string name)
        {
            Control[] found = form.Controls.Find(name, true);
            if (found.Length == 0)
            {
                Out.Write("  (no control " + name + ")");
                return null;
            }
            return found[0];
        }
    }
}
