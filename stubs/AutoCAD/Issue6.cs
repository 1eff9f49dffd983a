// Stand-in for AutoCAD (issue 6 part): the jig cursor, the selection and block members the editing
// commands call, and the host's keyboard, where keys sent by the Windows Script Host stand-in
// (WshShell.SendKeys) are typed at the command line. Not Autodesk's code.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum CursorType
    {
        NoSpecialCursor = 0,
        Crosshair = 1,
        RectangleCursor = 2,
        RubberBand = 3
    }

    public abstract partial class JigPromptOptions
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
}

namespace AcadHost
{
    // PEDIT with its Width option, so that a script can make the wide polylines the editing commands take;
    // ESC typed at the command prompt (as WshShell.SendKeys types it) cancels nothing.
    public static class EditBuiltins
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("ESC")]
        public static void Escape()
        {
            Host.Write("*Cancel*");
        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("PEDIT")]
        public static void Pedit()
        {
            var ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            var pick = new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("Select polyline:");
            pick.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
            var picked = ed.GetEntity(pick);
            if (picked.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return;
            }
            var option = ed.GetKeywords(new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions("Enter an option [Width]:", "Width"));
            if (option.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return;
            }
            var width = ed.GetDouble(new Autodesk.AutoCAD.EditorInput.PromptDoubleOptions("Specify new width for all segments:") { AllowNegative = false });
            if (width.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return;
            }
            using (var t = db.TransactionManager.StartTransaction())
            {
                var pl = (Autodesk.AutoCAD.DatabaseServices.Polyline)t.GetObject(picked.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                pl.ConstantWidth = width.Value;
                t.Commit();
            }
        }
    }
}
