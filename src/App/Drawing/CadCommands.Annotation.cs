/*
 * Provides AutoCAD commands that place text annotations and draw polylines or chains of lines in
 * the active drawing. Points come from editor prompts and text comes from a modal
 * MultilineTextForm. Each command first tests a flag from Config.StringTable, and every command
 * except WenZi_Tc also stops with DrawingSettings.UnlicensedMessage when
 * DrawingSettings.CommandsLocked is 1. Text typed in the dialog reaches the commands through
 * DrawingSettings.LastText, so the dialog must close before that value is read. Entities are
 * created through EntityHelpers, CadExtensions and EntityExtensions, with names looked up by
 * number in Config.StringTable and sizes scaled from DrawingSettings.DrawingScale, mostly divided
 * by 100.
 */
namespace App.Drawing
{

    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using System.Collections.Generic;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.ComponentModel;

    public static partial class CadCommands
    {
        /// <summary>
        /// Win32 import that returns the handle of the window currently in the foreground, as a
        /// native-sized integer.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern nint GetForegroundWindow();
        /// <summary>
        /// Win32 import that asks the system to bring the window with the given handle to the
        /// foreground and returns whether that succeeded; here the handle is declared as int.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(int hwnd);

        /// <summary>
        /// Registers the method below as the AutoCAD command WenZi_Tc.
        /// </summary>
        [CommandMethod("WenZi_Tc")]
        public static void InsertLabelAtPoint()
        {
            // This command exits when its flag is set, while the polyline and title commands below
            // run only when their flags are set.
            if (Config.StringTable.GetFlag(528)) return;
            // Paired with the SetPrimaryLanguage call at the end of the method, so the dialog and
            // prompts run with the secondary language selected.
            ToolkitHelpers.SetSecondaryLanguage(0);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            Database db = doc.Database;
            Point3d insertionPoint;

            // The transaction is only committed after the dialog and the optional text insertion;
            // returning early on a cancelled point prompt disposes it without a commit, which
            // aborts it.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {

                MultilineTextForm dlg = new MultilineTextForm();
                dlg.StartPosition = FormStartPosition.CenterScreen;

                dlg.Text = Config.StringTable.Get(2156);
                // Cleared before the dialog opens so that a true value left by an earlier run
                // cannot cause text to be placed; only a value set while the dialog is open leads
                // to the point prompt.
                DrawingSettings.TextAccepted = false;
                dlg.ShowDialog();
                // A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
                // released explicitly here.
                dlg.Dispose();

                if (DrawingSettings.TextAccepted)
                {
                    PromptPointOptions pPtOpts = new PromptPointOptions(Config.StringTable.Get(2160));
                    PromptPointResult pPtRes = doc.Editor.GetPoint(pPtOpts);
                    if (pPtRes.Status == PromptStatus.Cancel) return;
                    insertionPoint = pPtRes.Value;

                    // Places DrawingSettings.LastText at the picked point with bottom-left
                    // attachment, no rotation and width factor 0.7; the height argument is the
                    // fixed value 300, whereas the other commands scale their heights by
                    // DrawingScale.
                    EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(104), 300, AttachmentPoint.BottomLeft, 0, 0, insertionPoint, TextUnit.HZ.ToString(), 0.7);


                }

                tr.Commit();
            }
            // Reset again after the work is done so the flag does not carry over to the next
            // command run.
            DrawingSettings.TextAccepted = false;

            ed.WriteMessage(Config.StringTable.Get(2164));
            ToolkitHelpers.SetPrimaryLanguage(0);

        }
        /// <summary>
        /// Registers EIYCHWZ: the user picks a chain of points drawn as one polyline, and choosing
        /// the keyword ends the chain by placing text at its last point, aligned with the last
        /// segment.
        /// </summary>
        [CommandMethod("EIYCHWZ")]
        public static void DrawLeaderPolyline()
        {
            // Runs only when flag 532 is set.
            if (Config.StringTable.GetFlag(532))
            {
                ToolkitHelpers.SetSecondaryLanguage(0);
                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                }
                else
                {
                    ObjectId lyrLineId;
                    lyrLineId = ObjectId.Null;
                    Polyline pl = new Polyline();
                    // Invariant at the top of each loop pass: pts holds i + 1 points, pts[i] is
                    // the newest point, and the polyline in lyrLineId has that many vertices.
                    int i = 0;
                    List<Point3d> pts = new List<Point3d>();

                    PromptPointOptions pPtOpts = new PromptPointOptions(Config.StringTable.Get(2168));
                    // With AllowNone, pressing Enter returns a None status instead of
                    // re-prompting; None fails the loop condition below, so Enter ends the command
                    // without placing text.
                    pPtOpts.AllowNone = true;
                    PromptPointResult pPtRes = doc.Editor.GetPoint(pPtOpts);
                    if (pPtRes.Status == PromptStatus.Cancel) return;

                    pts.Add(pPtRes.Value);
                    // Rubber-bands each later prompt from BasePoint, which is advanced to the
                    // newest point after each pick.
                    pPtOpts.UseBasePoint = true;

                    pPtOpts.BasePoint = pts[i];
                    pPtRes = doc.Editor.GetPoint(pPtOpts);
                    // The second prompt has no keywords yet; keywords are added only after the
                    // first segment exists, so the text branch can always read pts[i - 1].
                    if (pPtRes.Status == PromptStatus.Cancel) return;

                    while (pPtRes.Status == PromptStatus.OK || (pPtRes.Status == PromptStatus.Keyword))
                    {
                        // The keyword set below starts the text step, which ends the command after
                        // placing one text.
                        if (pPtRes.Status == PromptStatus.Keyword)
                        {
                            MultilineTextForm dlg = new MultilineTextForm();
                            dlg.StartPosition = FormStartPosition.CenterScreen;
                            dlg.ShowDialog();
                            // A last segment whose end points differ in Y by less than 1 unit
                            // counts as horizontal and gets unrotated text above it; any other
                            // segment gets text rotated by PI / 2 to its left.
                            if (Math.Abs(pts[i].Y - pts[i - 1].Y) < 1)
                            {
                                // For a segment that runs to the right, the text is shifted left
                                // by its measured width so it ends at the last point. At
                                // DrawingScale 100 the height argument is 300 and the text sits 30
                                // units above the point.
                                if (pts[i].X > pts[i - 1].X)
                                {
                                    // Measured with the same height and width factor, 0.7, that
                                    // AddText receives, so the shift matches the placed text.
                                    double textWidth = CadExtensions.MeasureTextWidth(DrawingSettings.LastText, DrawingSettings.DrawingScale * 3, 0.7);
                                    EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(104), (DrawingSettings.DrawingScale * 3), AttachmentPoint.BottomLeft, 0, 0, new Point3d(pts[i].X - (textWidth * DrawingSettings.DrawingScale / 100), pts[i].Y + (30 * DrawingSettings.DrawingScale / 100), 0), Config.StringTable.Get(2172), 0.7);
                                }
                                else
                                {
                                    EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(104), (DrawingSettings.DrawingScale * 3), AttachmentPoint.BottomLeft, 0, 0, new Point3d(pts[i].X, pts[i].Y + (30 * DrawingSettings.DrawingScale / 100), 0), Config.StringTable.Get(2172), 0.7);
                                }
                                // Ends the whole command; the polyline keeps the vertices picked
                                // so far.
                                return;

                            }
                            else
                            {
                                // Rotated text reads upward, so for an upward segment it is moved
                                // down by its width to end at the last point; both vertical cases
                                // sit 30 * DrawingScale / 100 to the left of the line.
                                if (pts[i].Y > pts[i - 1].Y)
                                {

                                    double textWidth = CadExtensions.MeasureTextWidth(DrawingSettings.LastText, DrawingSettings.DrawingScale * 3, 0.7);
                                    EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(104), (DrawingSettings.DrawingScale * 3), AttachmentPoint.BottomLeft, 0, Math.PI / 2, new Point3d(pts[i].X - (30 * DrawingSettings.DrawingScale / 100), pts[i].Y - (textWidth * DrawingSettings.DrawingScale / 100), 0), Config.StringTable.Get(2172), 0.7);
                                }
                                else
                                {
                                    EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(104), (DrawingSettings.DrawingScale * 3), AttachmentPoint.BottomLeft, 0, Math.PI / 2, new Point3d(pts[i].X - (30 * DrawingSettings.DrawingScale / 100), pts[i].Y, 0), Config.StringTable.Get(2172), 0.7);
                                }
                                return;
                            }

                        }
                        // Every accepted point is stored, including one whose vertex cannot be
                        // added because the stored id does not open as a Polyline.
                        pts.Add(pPtRes.Value);
                        // The first segment creates a new two-vertex polyline in model space and
                        // keeps its ObjectId; each later point reopens it by that id. Only X and Y
                        // are used, so the Z values of picked points are dropped.
                        if (pts.Count == 2)
                        {
                            Polyline plUnico = new Polyline();
                            plUnico.AddVertexAt(0, new Point2d(pts[0].X, pts[0].Y), 0, 0, 0);
                            plUnico.AddVertexAt(1, new Point2d(pts[1].X, pts[1].Y), 0, 0, 0);

                            CadExtensions.SetLayer(plUnico, Config.StringTable.Get(148));
                            lyrLineId = EntityHelpers.AddToModelSpace(db, plUnico);

                        }
                        else
                        {
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                // Uses a fresh transaction for each point so every vertex is
                                // committed as soon as it is picked.
                                pl = tr.GetObject(lyrLineId, OpenMode.ForWrite) as Polyline;
                                if (pl != null)
                                {
                                    // Index i + 1 is one past the current last vertex, so the new
                                    // vertex is appended at the end.
                                    pl.AddVertexAt(i + 1, new Point2d(pts[i + 1].X, pts[i + 1].Y), 0, 0, 0);

                                    CadExtensions.SetLayer(pl, Config.StringTable.Get(148));
                                    // Sets every segment to zero width after each vertex is added.
                                    pl.ConstantWidth = 0;
                                }
                                tr.Commit();
                            }
                        }

                        // Advances i so the invariant holds again and the next prompt rubber-bands
                        // from the point just added.
                        i++;

                        pPtOpts.BasePoint = pts[i];
                        // From now on the prompt offers table entry 1972 as its keyword and
                        // default; choosing it triggers the text branch.
                        pPtOpts.SetMessageAndKeywords(Config.StringTable.Get(2176), Config.StringTable.Get(1972));
                        pPtOpts.Keywords.Default = Config.StringTable.Get(1972);
                        pPtRes = doc.Editor.GetPoint(pPtOpts);
                        // Cancel stops the command; Enter gives None, which ends the loop through
                        // its condition.
                        if (pPtRes.Status == PromptStatus.Cancel) return;
                    }
                }
            }
        }

        /// <summary>
        /// Registers EIYCHZHSH: the user picks a chain of points drawn as one polyline, and
        /// pressing Enter places a label at the last point.
        /// </summary>
        [CommandMethod("EIYCHZHSH")]
        public static void DrawLabeledPolyline()
        {
            // Runs only when flag 536 is set; the secondary language is selected only when the
            // label step is reached.
            if (Config.StringTable.GetFlag(536))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                }
                else
                {
                    ObjectId lyrLineId;
                    lyrLineId = ObjectId.Null;
                    Polyline pl = new Polyline();
                    int i = 0;
                    List<Point3d> pts = new List<Point3d>();

                    PromptPointOptions pPtOpts = new PromptPointOptions(Config.StringTable.Get(2180));
                    // Enter returns None instead of re-prompting; on the later prompts the loop
                    // treats None as the signal to place the label.
                    pPtOpts.AllowNone = true;
                    PromptPointResult pPtRes = doc.Editor.GetPoint(pPtOpts);
                    if (pPtRes.Status == PromptStatus.Cancel) return;

                    pts.Add(pPtRes.Value);
                    pPtOpts.UseBasePoint = true;

                    pPtOpts.BasePoint = pts[i];
                    pPtRes = doc.Editor.GetPoint(pPtOpts);
                    // Any result other than a point stops here, so by the time Enter triggers the
                    // label at least two points exist and pts[i - 1] is valid.
                    if (pPtRes.Status != PromptStatus.OK) return;

                    while (pPtRes.Status == PromptStatus.OK || pPtRes.Status == PromptStatus.None || (pPtRes.Status == PromptStatus.Keyword))
                    {
                        // Enter ends point entry: the dialog collects the text and the label is
                        // placed, after which the command returns.
                        if (pPtRes.Status == PromptStatus.None)
                        {
                            ToolkitHelpers.SetSecondaryLanguage(0);
                            MultilineTextForm dlg = new MultilineTextForm();
                            dlg.StartPosition = FormStartPosition.CenterScreen;
                            dlg.ShowDialog();
                            // A segment running right uses bottom-right attachment so the text
                            // ends at the last point; otherwise bottom-left makes it start there.
                            // The height is DrawingScale / 100 * BaseTextHeight, so scale 200 with
                            // a base height of 3 gives 6.
                            if (pts[i].X > pts[i - 1].X) EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(96), ((DrawingSettings.DrawingScale / 100) * DrawingSettings.BaseTextHeight), AttachmentPoint.BottomRight, 0, 0, pts[i], Config.StringTable.Get(2172), 0.7);
                            else EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(96), ((DrawingSettings.DrawingScale / 100) * DrawingSettings.BaseTextHeight), AttachmentPoint.BottomLeft, 0, 0, pts[i], Config.StringTable.Get(2172), 0.7);
                            return;
                        }
                        // Same point-to-polyline steps as in EIYCHWZ: the first segment creates
                        // the polyline, later points append a vertex at the end.
                        pts.Add(pPtRes.Value);
                        if (pts.Count == 2)
                        {
                            Polyline plUnico = new Polyline();
                            plUnico.AddVertexAt(0, new Point2d(pts[0].X, pts[0].Y), 0, 0, 0);
                            plUnico.AddVertexAt(1, new Point2d(pts[1].X, pts[1].Y), 0, 0, 0);

                            // Uses table entry 96, the same entry that is passed to AddText for
                            // the label.
                            CadExtensions.SetLayer(plUnico, Config.StringTable.Get(96));
                            lyrLineId = EntityHelpers.AddToModelSpace(db, plUnico);

                        }
                        else
                        {
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                pl = tr.GetObject(lyrLineId, OpenMode.ForWrite) as Polyline;
                                if (pl != null)
                                {
                                    pl.AddVertexAt(i + 1, new Point2d(pts[i + 1].X, pts[i + 1].Y), 0, 0, 0);

                                    CadExtensions.SetLayer(pl, Config.StringTable.Get(96));
                                    pl.ConstantWidth = 0;
                                }
                                tr.Commit();
                            }
                        }

                        i++;

                        pPtOpts.BasePoint = pts[i];
                        // Only the message changes; no keywords are set for these prompts.
                        pPtOpts.Message = Config.StringTable.Get(2184);
                        pPtRes = doc.Editor.GetPoint(pPtOpts);
                        if (pPtRes.Status == PromptStatus.Cancel) return;
                    }
                }
            }
        }
        /// <summary>
        /// Registers EITM: the user places a title text, and the command adds a polyline below it
        /// sized from the measured text width, a second text under that, and a scale text to the
        /// right.
        /// </summary>
        [CommandMethod("EITM")]
        public static void DrawTitleBlock()
        {
            // Runs only when flag 540 is set.
            if (Config.StringTable.GetFlag(540))
            {
                ToolkitHelpers.SetSecondaryLanguage(0);
                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                }
                else
                {
                    MultilineTextForm dlg = new MultilineTextForm();
                    dlg.StartPosition = FormStartPosition.CenterScreen;
                    // The dialog result is not checked; the title placed is whatever
                    // DrawingSettings.LastText holds after the dialog closes.
                    dlg.ShowDialog();
                    PromptPointOptions pPtOpts = new PromptPointOptions(Config.StringTable.Get(2160));
                    PromptPointResult pPtRes = doc.Editor.GetPoint(pPtOpts);
                    // Anything other than a picked point stops the command before anything is
                    // drawn.
                    if (pPtRes.Status != PromptStatus.OK) return;
                    var insertionPoint = pPtRes.Value;

                    // The title height is DrawingScale / 100 * 600, so 600 units at scale 100; its
                    // id is kept to measure the placed text.
                    ObjectId txtId = EntityHelpers.AddText(db, DrawingSettings.LastText, Config.StringTable.Get(140), ((DrawingSettings.DrawingScale / 100) * 600), AttachmentPoint.BottomLeft, 0, 0, insertionPoint, Config.StringTable.Get(64), 0.7);
                    // 1000 is only the starting value; it is replaced by the measured width below.
                    double txtWdh = 1000;
                    // GetObject on the id needs an open top transaction, so one is started on the
                    // text's database just to read its extents.
                    using (Transaction txttr = txtId.Database.TransactionManager.StartTransaction())
                    {
                        DBText text = txtId.GetObject(OpenMode.ForRead) as DBText;
                        // The width is the X span of the text's geometric extents. For example,
                        // extents from X 0 to 2000 give 2000.
                        txtWdh = text.GeometricExtents.MaxPoint.X - text.GeometricExtents.MinPoint.X;
                        txttr.Commit();
                    }


                    // All offsets below grow with DrawingScale / 100; at scale 100 the polyline
                    // sits 40 units below the insertion point, starts 10 to its left, runs 100
                    // past the text and is 30 wide, the second text sits 80 plus one text height
                    // lower, and the scale text starts 200 past the title.
                    double quoteblockLength = (DrawingSettings.DrawingScale / 100) * 40;
                    double quoteblockHeight = (DrawingSettings.DrawingScale / 100) * 80;
                    double quotetxtlhd = (DrawingSettings.DrawingScale / 100) * 10;
                    double quoteLengthExt = (DrawingSettings.DrawingScale / 100) * 100;
                    double quoteblockAxis = (DrawingSettings.DrawingScale / 100) * 200;
                    double quotetxtAxis = (DrawingSettings.DrawingScale / 100) * 30;
                    // Text that matches the stored pattern gets the full extension past its end;
                    // other text gets 70 percent of it. At scale 100 with a 2000-unit title, the
                    // polyline ends 2100 or 2070 units right of the insertion point.
                    if (ValueExtensions.MatchesStoredPattern(DrawingSettings.LastText))
                    {
                        // Passes quotetxtAxis twice, once for each of the last two width arguments
                        // of AddPolyline.
                        EntityHelpers.AddPolyline(db, Config.StringTable.Get(140), new Point3d(insertionPoint.X - quotetxtlhd, insertionPoint.Y - quoteblockLength, 0), new Point3d(insertionPoint.X + txtWdh + quoteLengthExt, insertionPoint.Y - quoteblockLength, 0), quotetxtAxis, quotetxtAxis);
                    }
                    else
                    {
                        EntityHelpers.AddPolyline(db, Config.StringTable.Get(140), new Point3d(insertionPoint.X - quotetxtlhd, insertionPoint.Y - quoteblockLength, 0), new Point3d(insertionPoint.X + txtWdh + (quoteLengthExt * 0.7), insertionPoint.Y - quoteblockLength, 0), quotetxtAxis, quotetxtAxis);

                    }
                    // Places table entry 2188 below the polyline; its baseline Y is the insertion
                    // Y minus quoteblockHeight minus one scaled text height.
                    EntityHelpers.AddText(db, Config.StringTable.Get(2188), Config.StringTable.Get(96), ((DrawingSettings.DrawingScale / 100) * DrawingSettings.BaseTextHeight), AttachmentPoint.BottomLeft, 0, 0, new Point3d(insertionPoint.X, insertionPoint.Y - quoteblockHeight - (DrawingSettings.DrawingScale / 100) * DrawingSettings.BaseTextHeight, 0), Config.StringTable.Get(64), 0.7);
                    // Appends DrawingScale, truncated to an integer, to table entry 2192 and
                    // places it on the title's baseline, quoteblockAxis past the end of the title
                    // text.
                    EntityHelpers.AddText(db, Config.StringTable.Get(2192) + ((int)DrawingSettings.DrawingScale).ToString(), Config.StringTable.Get(96), ((DrawingSettings.DrawingScale / 100) * DrawingSettings.BaseTextHeight), AttachmentPoint.BottomLeft, 0, 0, new Point3d(insertionPoint.X + txtWdh + quoteblockAxis, insertionPoint.Y, 0), Config.StringTable.Get(64), 0.7);
                }
            }
        }
        /// <summary>
        /// Registers EIZHX: the user picks a chain of points, each pair joined by a separate line;
        /// a keyword changes the line category and layer, and on exit every line drawn in this run
        /// is moved to the final layer.
        /// </summary>
        [CommandMethod("EIZHX")]
        public static void DrawPointSequence()
        {
            // Unlike the other polyline and title commands, this one runs only when flag 544 is
            // not set.
            if (!Config.StringTable.GetFlag(544))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                }
                else
                {
                    PromptPointResult pPtRes;
                    int i = 0;
                    // Default layer used when DrawingSettings.LineCategory matches none of the
                    // cases below.
                    string strLayer = Config.StringTable.Get(144);
                    // The cases compare against table values read at run time, which is why they
                    // use var patterns with when guards rather than constant labels. The value
                    // from entry 1972 means the database's current layer.
                    switch (DrawingSettings.LineCategory)
                    {
                        case var p1 when p1 == Config.StringTable.Get(1972):
                            strLayer = EntityHelpers.GetCurrentLayerName(db);
                            break;
                        case var p2 when p2 == Config.StringTable.Get(1660):
                            strLayer = Config.StringTable.Get(148);
                            break;
                        case var p3 when p3 == Config.StringTable.Get(32):
                            strLayer = Config.StringTable.Get(144);
                            break;
                        case var p4 when p4 == Config.StringTable.Get(1968):
                            strLayer = Config.StringTable.Get(140);
                            break;
                        case var p5 when p5 == Config.StringTable.Get(2196):
                            strLayer = Config.StringTable.Get(2200);
                            break;
                        case var p6 when p6 == Config.StringTable.Get(2204):
                            strLayer = Config.StringTable.Get(156);
                            break;
                        case var p7 when p7 == Config.StringTable.Get(2208):
                            strLayer = Config.StringTable.Get(152);
                            break;
                        case var p8 when p8 == Config.StringTable.Get(2212):
                            strLayer = Config.StringTable.Get(356);
                            break;
                        case var p9 when p9 == Config.StringTable.Get(2216):
                            strLayer = Config.StringTable.Get(360);
                            break;
                        case var p10 when p10 == Config.StringTable.Get(1960):
                            strLayer = Config.StringTable.Get(124);
                            break;
                        case var p11 when p11 == Config.StringTable.Get(1964):
                            strLayer = Config.StringTable.Get(132);
                            break;
                        case var p12 when p12 == Config.StringTable.Get(2220):
                            strLayer = Config.StringTable.Get(136);
                            break;
                        case var p13 when p13 == Config.StringTable.Get(2140):
                            strLayer = Config.StringTable.Get(96);
                            break;
                    }
                    List<Point3d> pts = new List<Point3d>();
                    List<ObjectId> lineIds = new List<ObjectId>();

                    // The prompt text includes the current category name between two table
                    // entries.
                    PromptPointOptions pPtOpts = new PromptPointOptions(Config.StringTable.Get(2224) + DrawingSettings.LineCategory + Config.StringTable.Get(2228));
                    pPtOpts.AllowNone = true;
                    // Enter at this first prompt returns None, which fails the loop condition, so
                    // the command ends with nothing drawn.
                    pPtRes = doc.Editor.GetPoint(pPtOpts);
                    pts.Add(pPtRes.Value);
                    if (pPtRes.Status == PromptStatus.Cancel) return;

                    pPtOpts.UseBasePoint = true;
                    // Invariant at each pass: pts holds i + 1 points and pts[i] is the newest;
                    // each line joins pts[i - 1] and pts[i].
                    while (pPtRes.Status == PromptStatus.OK || (pPtRes.Status == PromptStatus.Keyword))
                    {
                        pPtOpts.BasePoint = pts[i];
                        // Message and keywords are set again on every pass because the keyword
                        // branch clears them.
                        pPtOpts.SetMessageAndKeywords(Config.StringTable.Get(2232) + DrawingSettings.LineCategory + Config.StringTable.Get(2236), Config.StringTable.Get(2240));
                        pPtRes = doc.Editor.GetPoint(pPtOpts);
                        // A keyword changes the category for the rest of this run and stores it in
                        // DrawingSettings.LineCategory, so the next run of the command starts with
                        // it. A keyword matching no branch keeps the previous layer.
                        if (pPtRes.Status == PromptStatus.Keyword)
                        {
                            pPtOpts.Message = Config.StringTable.Get(2244);
                            // The follow-up prompt after a category change offers no keywords, so
                            // it can only return a point, Enter or cancel.
                            pPtOpts.Keywords.Clear();

                            if (pPtRes.StringResult == Config.StringTable.Get(1972))
                            {
                                strLayer = EntityHelpers.GetCurrentLayerName(db);
                                DrawingSettings.LineCategory = Config.StringTable.Get(1972);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(1660))
                            {
                                strLayer = Config.StringTable.Get(148);
                                DrawingSettings.LineCategory = Config.StringTable.Get(1660);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(32))
                            {
                                strLayer = Config.StringTable.Get(144);
                                DrawingSettings.LineCategory = Config.StringTable.Get(32);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(1968))
                            {
                                strLayer = Config.StringTable.Get(140);
                                DrawingSettings.LineCategory = Config.StringTable.Get(1968);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2196))
                            {
                                strLayer = Config.StringTable.Get(2200);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2196);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2204))
                            {
                                strLayer = Config.StringTable.Get(156);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2204);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2208))
                            {
                                strLayer = Config.StringTable.Get(152);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2208);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2216))
                            {
                                strLayer = Config.StringTable.Get(360);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2216);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2212))
                            {
                                strLayer = Config.StringTable.Get(356);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2212);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(1960))
                            {
                                strLayer = Config.StringTable.Get(124);
                                DrawingSettings.LineCategory = Config.StringTable.Get(1960);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(1964))
                            {
                                strLayer = Config.StringTable.Get(132);
                                DrawingSettings.LineCategory = Config.StringTable.Get(1964);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2220))
                            {
                                strLayer = Config.StringTable.Get(136);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2220);
                            }
                            else if (pPtRes.StringResult == Config.StringTable.Get(2140))
                            {
                                strLayer = Config.StringTable.Get(96);
                                DrawingSettings.LineCategory = Config.StringTable.Get(2140);
                            }



                            pPtRes = doc.Editor.GetPoint(pPtOpts);
                            // Cancel or Enter ends the command, and every line drawn in this run
                            // is moved to the last chosen layer; a category change therefore
                            // applies to earlier segments too, not just later ones.
                            if (pPtRes.Status == PromptStatus.Cancel || (pPtRes.Status == PromptStatus.None))
                            {
                                foreach (ObjectId lineId in lineIds)
                                {
                                    EntityExtensions.SetLayer(lineId, strLayer);
                                }
                                return;
                            }
                            pts.Add(pPtRes.Value);
                            // Arguments are evaluated left to right, so pts[i] is read before ++i;
                            // with i = 0 and two points this draws pts[0] to pts[1] and leaves i =
                            // 1, restoring the invariant.
                            lineIds.Add(EntityHelpers.AddLine(db, pts[i], pts[++i], strLayer, 0));
                        }
                        else
                        {
                            // Same exit as the keyword branch: Cancel or Enter moves all lines
                            // drawn so far to strLayer and returns.
                            if (pPtRes.Status == PromptStatus.Cancel || (pPtRes.Status == PromptStatus.None))
                            {
                                foreach (ObjectId lineId in lineIds)
                                {
                                    EntityExtensions.SetLayer(lineId, strLayer);

                                }
                                return;
                            }
                            pts.Add(pPtRes.Value);
                            // Same left-to-right indexing as in the keyword branch: draws from the
                            // previous point to the new one and advances i.
                            lineIds.Add(EntityHelpers.AddLine(db, pts[i], pts[++i], strLayer, 0));
                        }
                    }
                }
            }
        }

    }
}
