// Stand-in for AutoCAD: the jig cursor, the selection and block members the editing
// commands call, and the host's keyboard, where keys sent by the Windows Script Host stand-in
// (WshShell.SendKeys) are typed at the command line. Not Autodesk's code.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum CursorType
    {
        RectangleCursor = 2,
        RubberBand = 3
    }

    public partial class JigPromptPointOptions
    {
        public CursorType Cursor { get; set; }
    }

    public partial class PromptSelectionOptions
    {
        // The host's drawing has one space, model space, so no object is ever outside it.
        public bool RejectObjectsFromNonCurrentSpace { get; set; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class BlockTableRecord
    {
        // The file an external reference is read from; "" for a block defined in the drawing.
        public string PathName { get; set; } = "";
    }
}

namespace AcadHost
{
    public static partial class Host
    {
        private static string typing = "";
        private static LinkedListNode<string> lastTyped;

        // SendKeys syntax: ~ or {ENTER} ends the typed answer, {ESC} cancels, other keys are typed.
        // Typed answers go to the next prompts ahead of the script's lines, in the order typed.
        public static void TypeKeys(string keys)
        {
            int i = 0;
            while (i < keys.Length)
            {
                int close = keys.IndexOf('}', i + 1);
                string code = keys[i] == '{' && close > i ? keys.Substring(i + 1, close - i - 1).ToUpperInvariant() : null;
                if (keys[i] == '~' || code == "ENTER")
                {
                    Typed(typing);
                }
                else if (code == "ESC")
                {
                    Typed("ESC");
                }
                else
                {
                    typing += code != null ? keys.Substring(i, close - i + 1) : keys[i].ToString();
                }
                i = code != null ? close + 1 : i + 1;
            }
        }

        private static void Typed(string answer)
        {
            typing = "";
            lastTyped = lastTyped != null && lastTyped.List == Pending ? Pending.AddAfter(lastTyped, answer) : Pending.AddFirst(answer);
        }
    }

    // PEDIT with its Width option, so that a script can make the wide polylines the editing commands take.
    public static partial class Builtins
    {
        [CommandMethod("PEDIT")]
        public static void Pedit()
        {
            var pick = new PromptEntityOptions("Select polyline:");
            pick.AddAllowedClass(typeof(Polyline), true);
            PromptEntityResult picked = Ed.GetEntity(pick);
            if (picked.Status != PromptStatus.OK)
            {
                return;
            }
            PromptResult option = Ed.GetKeywords(new PromptKeywordOptions("Enter an option [Width]:", "Width"));
            if (option.Status != PromptStatus.OK)
            {
                return;
            }
            PromptDoubleResult width = Ed.GetDouble(new PromptDoubleOptions("Specify new width for all segments:") { AllowNegative = false });
            if (width.Status != PromptStatus.OK)
            {
                return;
            }
            using (Transaction t = Db.TransactionManager.StartTransaction())
            {
                var pl = (Polyline)t.GetObject(picked.ObjectId, OpenMode.ForWrite);
                pl.ConstantWidth = width.Value;
                t.Commit();
            }
        }
    }
}
