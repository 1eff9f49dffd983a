// Stand-in additions for the text, label and dimension tools: the host commands a script uses to set up
// dimensions (DIMLINEAR, DIMALIGNED), REGEN, and the command line's AutoLISP ((setvar ...), (princ ...),
// (vl-cmdf ...)) that the plug-in sends with SendStringToExecute. Not Autodesk's code.
using System;
using System.Collections.Generic;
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
        private static bool Points(out Point3d first, out Point3d second, out Point3d line)
        {
            first = second = line = Point3d.Origin;
            PromptPointResult a = Ed.GetPoint(new PromptPointOptions("Specify first extension line origin:"));
            if (a.Status != PromptStatus.OK)
            {
                return false;
            }
            PromptPointResult b = Ed.GetPoint(new PromptPointOptions("Specify second extension line origin:"));
            if (b.Status != PromptStatus.OK)
            {
                return false;
            }
            PromptPointResult c = Ed.GetPoint(new PromptPointOptions("Specify dimension line location:"));
            if (c.Status != PromptStatus.OK)
            {
                return false;
            }
            first = a.Value;
            second = b.Value;
            line = c.Value;
            return true;
        }

        // Horizontal when the dimension line lies between the points' X, vertical when between their Y,
        // otherwise by the larger offset from their midpoint.
        [CommandMethod("DIMLINEAR")]
        public static void Linear()
        {
            if (Points(out Point3d a, out Point3d b, out Point3d c))
            {
                Point3d mid = new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, 0);
                bool betweenX = c.X >= Math.Min(a.X, b.X) && c.X <= Math.Max(a.X, b.X);
                bool betweenY = c.Y >= Math.Min(a.Y, b.Y) && c.Y <= Math.Max(a.Y, b.Y);
                bool horizontal = betweenX || (!betweenY && Math.Abs(c.Y - mid.Y) >= Math.Abs(c.X - mid.X));
                double rotation = horizontal ? 0 : Math.PI / 2;
                Add(new RotatedDimension(rotation, a, b, c, "", Db.Dimstyle));
            }
        }

        [CommandMethod("DIMALIGNED")]
        public static void Aligned()
        {
            if (Points(out Point3d a, out Point3d b, out Point3d c))
            {
                Add(new AlignedDimension(a, b, c, "", Db.Dimstyle));
            }
        }

        // The stand-in keeps no display, so there is nothing to regenerate.
        [CommandMethod("REGEN")]
        public static void Regen()
        {
        }
    }

    public static partial class Host
    {
        // Editor.SelectAll: every entity of model space on a thawed layer, hidden ones (Visible false) and
        // those on layers that are off included.
        internal static IEnumerable<Entity> SelectAllObjects(Database db)
        {
            var layers = (LayerTable)db.LayerTableId.Target;
            return ModelSpace(db).Where(e => layers.Records.Cast<LayerTableRecord>().Any(l => l.Name.Equals(e.Layer, StringComparison.OrdinalIgnoreCase) && !l.IsFrozen)).ToList();
        }

        // The command line's words: a space or a newline ends each, except inside a parenthesised expression.
        private static List<string> Tokens(string text)
        {
            var tokens = new List<string>();
            int depth = 0;
            foreach (string word in text.Split(' ', '\n'))
            {
                if (depth > 0)
                {
                    tokens[tokens.Count - 1] += " " + word;
                }
                else
                {
                    tokens.Add(word);
                }
                depth += word.Count(ch => ch == '(') - word.Count(ch => ch == ')');
            }
            return tokens;
        }

        // An AutoLISP expression typed at the command line; the stand-in knows (setvar "NAME" value), (vl-cmdf ...) and (princ ...).
        private static void Lisp(string expression)
        {
            Out.WriteLine("Command: " + expression);
            string[] parts = expression.Trim().TrimStart('(').TrimEnd(')').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 3 && parts[0].Equals("setvar", StringComparison.OrdinalIgnoreCase))
            {
                string value = parts[2].Trim('"');
                try
                {
                    Application.SetSystemVariable(parts[1].Trim('"'), value);
                    Out.WriteLine("\"" + value + "\"");
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    Out.WriteLine("; error: AutoCAD variable setting rejected: " + parts[1] + " " + parts[2]);
                }
                return;
            }
            if (parts.Length > 0 && parts[0].Equals("vl-cmdf", StringComparison.OrdinalIgnoreCase))
            {
                // The string arguments go to the command line next, as SendStringToExecute queues them.
                Queue(string.Join(" ", parts.Skip(1).Select(p => p.Trim('"'))));
                RunQueued();
                return;
            }
            if (parts.Length > 0 && parts[0].Equals("princ", StringComparison.OrdinalIgnoreCase))
            {
                // (princ) prints nothing (EISHCHDX ends with it); (princ "text") prints the text.
                Out.WriteLine(string.Join(" ", parts.Skip(1)).Trim('"'));
                return;
            }
            Out.WriteLine("; error: no function definition: " + (parts.Length > 0 ? parts[0].ToUpperInvariant() : ""));
        }
    }
}
