/*
 * Registers AutoCAD commands for cleaning up and annotating drawings: erasing short lines and
 * two-vertex polylines, moving numeric text onto layers named by number ranges, outlining wide
 * polylines, setting a text scale percentage, showing settings and palettes, and placing
 * single-line text with drag jigs. Most drawing commands check DrawingSettings.CommandsLocked
 * first and stop with a message when it is 1. DrawingSettings holds the shared state. The
 * percentage stored by SetTextHeight is read by both jigs when they scale placed text, and the
 * install methods keep the mouse, keyboard and message hook objects there. Several methods without
 * command attributes subscribe DocumentEventHandlers methods to application, document and database
 * events and must be called by other code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;

using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;



namespace App.Drawing
{
    static public partial class CadCommands
    {


        /// <summary>
        /// Erases short geometry in two passes, each in its own committed transaction. The first
        /// pass walks every block table record, which covers model space, layouts and block
        /// definitions. The second pass walks the definitions of block references found directly in
        /// model space. A Line qualifies when its length is strictly below the threshold. A
        /// Polyline qualifies only with exactly two vertices and the same length test. With a
        /// threshold of 10, a line of 9.99 is erased and one of exactly 10 is kept. The total count
        /// is reported, then two string-table strings are queued for the command line.
        /// </summary>
        [CommandMethod("EISHCHDX")]
        ///<summary>
        /// 删除长度小于指定值的短直线及两点多段线
        ///</summary> 
        public static void EraseShortEntities()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The command stops here when CommandsLocked is 1, before any prompt or transaction is
            // opened.
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            // The prompt rejects zero and negative entries and offers 10 as the default.
            PromptDoubleOptions pdo = new PromptDoubleOptions(Config.StringTable.Get(3232));
            pdo.AllowNegative = false;
            pdo.AllowZero = false;
            pdo.DefaultValue = 10;                  //默认值设置为10
            PromptDoubleResult dres = ed.GetDouble(pdo);

            // The threshold is compared as an int. A positive entry that ValueExtensions.ToInt
            // turns into 0 is caught by the check below, which prints a message and erases
            // nothing.
            int maxLength = ValueExtensions.ToInt(dres.Value);

            if (maxLength == 0)
            {
                ed.WriteMessage(Config.StringTable.Get(2268));
                return;
            }

            int erasedCount = 0;
            // The first pass opens every block table record, so entities in model space, paper
            // space layouts and block definitions are all tested.
            using (Transaction Trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = Trans.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                foreach (ObjectId item in bt)
                {
                    BlockTableRecord blockRecord = Trans.GetObject(item, OpenMode.ForRead, false) as BlockTableRecord;
                    foreach (ObjectId subItem in blockRecord)
                    {
                        Entity ent = Trans.GetObject(subItem, OpenMode.ForRead, false) as Entity;
                        // This is an exact type comparison, so only Line itself matches and a
                        // derived type does not.
                        if (ent.GetType() == typeof(Line))
                        {
                            Line line = ent as Line;
                            if (line.Length < maxLength)
                            {
                                // Entities are opened ForRead, so UpgradeOpen is needed before
                                // Erase. On a layer that IsLayerLocked reports, SetLayerLock is
                                // called with true before the erase. The count rises in both
                                // branches.
                                if (EntityHelpers.IsLayerLocked(db, ent.Layer))
                                {
                                    EntityHelpers.SetLayerLock(db, ent.Layer, true);
                                    ent.UpgradeOpen();
                                    ent.Erase();
                                }
                                else
                                {
                                    ent.UpgradeOpen();
                                    ent.Erase();
                                }
                                erasedCount++;
                            }
                        }
                        else if (ent.GetType() == typeof(Polyline))
                        {
                            Polyline polyline = ent as Polyline;
                            // NumberOfVertices == 2 limits this to single-segment polylines.
                            // Polylines with more segments are kept whatever their length.
                            if (polyline.NumberOfVertices == 2 && polyline.Length < maxLength)
                            {
                                if (EntityHelpers.IsLayerLocked(db, ent.Layer))
                                {
                                    EntityHelpers.SetLayerLock(db, ent.Layer, true);
                                    ent.UpgradeOpen();
                                    ent.Erase();
                                }
                                else
                                {
                                    ent.UpgradeOpen();
                                    ent.Erase();
                                }
                                erasedCount++;
                            }
                        }
                    }
                }
                // Committing here makes the first pass's erasures final before the block-reference
                // pass opens its own transaction.
                Trans.Commit();
            }


            // 块内
            using (Transaction Trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = Trans.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                BlockTableRecord btR = Trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead, false) as BlockTableRecord;
                // The second pass looks only at model space. For each BlockReference it walks the
                // referenced definition with the same tests. A definition used by several
                // references is walked once per reference.
                foreach (ObjectId item in btR)
                {
                    // item.GetObject opens through the top transaction, which is Trans here. The
                    // object is opened once to test its type and again to cast it.
                    if (item.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                    {
                        BlockReference br = item.GetObject(OpenMode.ForRead) as BlockReference;
                        BlockTableRecord blockRecord = (BlockTableRecord)Trans.GetObject(br.BlockTableRecord, OpenMode.ForRead);

                        foreach (ObjectId subItem in blockRecord)
                        {
                            Entity ent = Trans.GetObject(subItem, OpenMode.ForRead, false) as Entity;
                            if (ent.GetType() == typeof(Line))
                            {
                                Line line = ent as Line;
                                if (line.Length < maxLength)
                                {
                                    if (EntityHelpers.IsLayerLocked(db, ent.Layer))
                                    {
                                        EntityHelpers.SetLayerLock(db, ent.Layer, true);
                                        ent.UpgradeOpen();
                                        ent.Erase();
                                    }
                                    else
                                    {
                                        ent.UpgradeOpen();
                                        ent.Erase();
                                    }
                                    erasedCount++;
                                }
                            }
                            else if (ent.GetType() == typeof(Polyline))
                            {
                                Polyline polyline = ent as Polyline;
                                if (polyline.NumberOfVertices == 2 && polyline.Length < maxLength)
                                {
                                    if (EntityHelpers.IsLayerLocked(db, ent.Layer))
                                    {
                                        EntityHelpers.SetLayerLock(db, ent.Layer, true);
                                        ent.UpgradeOpen();
                                        ent.Erase();
                                    }
                                    else
                                    {
                                        ent.UpgradeOpen();
                                        ent.Erase();
                                    }
                                    erasedCount++;
                                }
                            }
                        }
                    }
                }
                Trans.Commit();
            }


            // The message holds the erased count, then the threshold formatted with a string-table
            // format string, with string-table text between the parts.
            ed.WriteMessage(Config.StringTable.Get(3236) + erasedCount.ToString() + Config.StringTable.Get(3240) + maxLength.ToString(Config.StringTable.Get(3244))
                + Config.StringTable.Get(3248));
            // SendStringToExecute queues both strings to run after this command returns. Only the
            // second call echoes to the command line.
            doc.SendStringToExecute(Config.StringTable.Get(1800), false, false, false);
            doc.SendStringToExecute(Config.StringTable.Get(2284), false, false, true);
        }


        /// <summary>
        /// Moves numeric DBText onto layers by number range. The user enters comma-separated
        /// integers, and entries that are not integers are dropped. The smallest and largest
        /// numeric text values are added and the list is sorted. Each neighbouring pair forms a
        /// range that excludes its upper end, except the last, which includes it. Example: entering
        /// 10,20 with texts numbered 1 to 30 gives 1,10,20,30 and the ranges [1,10), [10,20) and
        /// [20,30]. Text 10 goes to the second range and 30 to the third.
        /// </summary>
        [CommandMethodAttribute("EISHZFZ")]
        ///<summary>
        /// 按编号区间将数字文字分到各自图层
        ///</summary>   
        public static void LabelSegmentsByText()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            string evstr = PromptInput.PromptString(Config.StringTable.Get(3252), Config.StringTable.Get(3256), false);
            // Full-width commas are turned into ASCII commas so that both separators split the
            // entry.
            evstr = evstr.Replace('，', ',');
            string[] strs = evstr.Trim().Split(',');
            List<int> intList = new List<int>();
            for (int ii = 0; ii < strs.Length; ii++)
            {
                if (ValueExtensions.IsInteger(strs[ii]))
                {
                    intList.Add(ValueExtensions.ParseIntOrZero(strs[ii]));
                }
            }

            using (Transaction Trans = db.TransactionManager.StartTransaction())
            {
                // 全图文字队列
                List<DBText> dbtexts = EntityHelpers.GetEntities<DBText>(db, OpenMode.ForRead, false);
                // 编号范围
                int idmin = 100000;
                // The start values 100000 and -10000 are replaced by the first numeric text. If
                // the drawing has no numeric text they stay as they are and are still added as
                // range ends below.
                int idmax = -10000;
                foreach (DBText dbtext in dbtexts)
                {
                    if (ValueExtensions.IsNumeric(dbtext.TextString))
                    {
                        idmax = Math.Max(idmax, ValueExtensions.ParseIntOrZero(dbtext.TextString));
                        idmin = Math.Min(idmin, ValueExtensions.ParseIntOrZero(dbtext.TextString));
                    }
                }

                // Adding the text extremes guarantees at least two values, so the range loop runs
                // at least once and every numeric text lies between the first and last bound. A
                // duplicate value, such as an entry equal to the smallest text number, yields an
                // empty range like [1,1) that matches nothing.
                intList.Add(idmin);
                intList.Add(idmax);
                intList.Sort();

                // Each sorted bound is printed so the user can see the ranges that will be used.
                foreach (int ii in intList) ed.WriteMessage(Config.StringTable.Get(3260) + ii.ToString());

                Dictionary<string, string> dict = new Dictionary<string, string>();
                for (int ii = 0; ii < intList.Count - 1; ii++)
                {
                    int min = intList[ii];
                    int max = intList[ii + 1];

                    foreach (DBText dbtext in dbtexts)
                    {
                        string text = dbtext.TextString;
                        if (ValueExtensions.IsNumeric(text))
                        {
                            int num = ValueExtensions.ParseIntOrZero(text);
                            // num < max excludes the upper end of each range. For the last pair
                            // (ii == Count - 2) only num >= min applies, so the top value lands in
                            // the last range.
                            if ((num < max || ii == intList.Count - 2) && num >= min)
                            {
                                // The new layer name is the text's current layer plus the range
                                // bounds joined with string-table text. Texts from different
                                // source layers in the same range therefore get different layers.
                                string nlayer = (dbtext.Layer) + Config.StringTable.Get(3264)
                                    + min.ToString() + Config.StringTable.Get(492) + max.ToString() + Config.StringTable.Get(2080);
                                // GetEntities opened the texts ForRead, so UpgradeOpen and
                                // DowngradeOpen bracket the write.
                                dbtext.UpgradeOpen();
                                CadExtensions.SetLayer(dbtext, nlayer);
                                // ColorIndex 256 is ByLayer, so the text takes the colour of its
                                // new layer.
                                dbtext.ColorIndex = 256;
                                dbtext.DowngradeOpen();

                                // dict serves as a set of the distinct layer names that are
                                // created below.
                                if (!dict.Keys.Contains(nlayer))
                                {
                                    dict.Add(nlayer, nlayer);
                                }
                            }
                        }
                    }
                }

                // n supplies the numeric argument to EnsureLayer for each new layer in dictionary
                // order: 0, 1, 2, 3, 4, then 6, 7 and so on, because the check before each call
                // skips 5.
                UInt16 n = 0;
                foreach (var lyrname in dict.Keys)
                {
                    if (n == 5) n++;
                    EntityHelpers.EnsureLayer(db, lyrname, Config.StringTable.Get(2528), (short)(n++), LineWeight.LineWeight015, true, Config.StringTable.Get(3268), update: true);
                }
                // The layers are ensured in the same transaction as the SetLayer calls, and
                // everything commits together.
                Trans.Commit();
            }

        }




        /// <summary>
        /// Handles each selected object whose exact type is Polyline and whose GetMaxWidth is above
        /// 0. BuildWidthOutline makes an outline polyline, which is put on the annotation layer and
        /// added to model space. The source polyline is not changed here. CreateLayers runs only
        /// when the selection succeeds, before the transaction opens. A cancelled selection and any
        /// other failed status print different messages.
        /// </summary>
        [CommandMethodAttribute("EIDXLK")]
        ///<summary>
        /// 为选中的带宽度多段线生成轮廓线
        ///</summary> 
        public static void ProcessSelectedPolylines()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = Config.StringTable.Get(3272);
            PromptSelectionResult psr = ed.GetSelection(pso);

            if (psr.Status == PromptStatus.OK)
            {
                CreateLayers();
                SelectionSet ss = psr.Value;
                using (Transaction Trans = doc.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId entid in ss.GetObjectIds())
                    {
                        Entity ent = Trans.GetObject(entid, OpenMode.ForRead, false) as Entity;
                        // Other entity types and polylines with zero width are skipped without a
                        // message.
                        if (ent.GetType() == typeof(Polyline))
                        {
                            Polyline polyline = ent as Polyline;
                            if (CadExtensions.GetMaxWidth(polyline) > 0)
                            {
                                Polyline pline = CadExtensions.BuildWidthOutline(polyline);
                                CadExtensions.SetLayer(pline, DrawingSettings.AnnotationLayer);
                                EntityHelpers.AddToModelSpace(db, pline);
                            }
                        }
                    }

                    Trans.Commit();
                }
            }
            else if (psr.Status == PromptStatus.Cancel)
            {
                ed.WriteMessage(Config.StringTable.Get(2348));
            }
            else
            {
                ed.WriteMessage(Config.StringTable.Get(2352));
            }
        }





        /// <summary>
        /// Stores a percentage in DrawingSettings.DrawingScale. The prompt shows the current value
        /// and offers 100. A PromptInt result of -1111 leaves the scale unchanged, and any other
        /// value is stored. The jig commands later scale placed text by DrawingScale / 100.0, so
        /// 150 enlarges it by 1.5 about the insertion point.
        /// </summary>
        [CommandMethodAttribute("EIHTBL")]
        ///<summary>
        /// 设置文字缩放比例(百分比)
        ///</summary> 
        public static void SetTextHeight()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            int dh = PromptInput.PromptInt(Config.StringTable.Get(3276) + DrawingSettings.DrawingScale.ToString()
                 + Config.StringTable.Get(2228), 100, false, false);
            if (dh != -1111) DrawingSettings.DrawingScale = dh;

            ed.WriteMessage(Config.StringTable.Get(3280) + DrawingSettings.DrawingScale.ToString());
        }


        /// <summary>
        /// Calls ToolkitHelpers.RemoveRegistryKeys first, then prints the license start stamp and
        /// the build id.
        /// </summary>
        [CommandMethodAttribute("EIXZCHX")]
        ///<summary>
        /// 清理注册表项并显示版本信息
        ///</summary> 
        public static void ShowStatus()
        {
            ToolkitHelpers.RemoveRegistryKeys();

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            ed.WriteMessage(Config.StringTable.Get(3284) + DrawingSettings.LicenseStartStamp.ToString() + Config.StringTable.Get(3288) + DrawingSettings.BuildId.ToString()
                + Config.StringTable.Get(1760));
        }



        /// <summary>
        /// Opens PaletteSettingsForm modally, centred on screen, with the license start stamp
        /// appended to its title. ShowModalDialog blocks until the form closes.
        /// </summary>
        [CommandMethodAttribute("EISHZH")]
        ///<summary>
        /// 显示设置对话框
        ///</summary> 
        public static void ShowSettingsDialog()
        {
            PaletteSettingsForm interactform = new PaletteSettingsForm();
            interactform.Text = Config.StringTable.Get(3292) + DrawingSettings.LicenseStartStamp.ToString();
            interactform.StartPosition = FormStartPosition.CenterScreen;
            Application.ShowModalDialog(interactform);
        }


        /// <summary>
        /// Runs the same steps as ShowSettingsDialog under a second command name.
        /// </summary>
        [CommandMethodAttribute("EIJBSHZH")]
        ///<summary>
        /// 显示设置对话框
        ///</summary> 
        public static void ShowSettingsDialogAlt()
        {
            PaletteSettingsForm interactform = new PaletteSettingsForm();
            interactform.Text = Config.StringTable.Get(3292) + DrawingSettings.LicenseStartStamp.ToString();
            interactform.StartPosition = FormStartPosition.CenterScreen;
            Application.ShowModalDialog(interactform);
        }


        /// <summary>
        /// Only calls PalettePanelHost.ShowPalette. BELTENIA below does the same.
        /// </summary>
        [CommandMethodAttribute("EIJZCD")]
        ///<summary>
        /// 显示面板
        ///</summary> 
        public static void RunPrimaryCommand()
        {
            PalettePanelHost.ShowPalette();
        }

        [CommandMethodAttribute("BELTENIA")]
        public static void RunSecondaryCommand()
        {
            PalettePanelHost.ShowPalette();
        }


        /// <summary>
        /// Command ended, cancelled and failed all route to HandleCommandEnded, and
        /// DocumentActivated goes to HandleDocumentCollectionCreated. The doc events attach only to
        /// the document active at call time. Each call adds another subscription, so calling this
        /// twice makes every handler run twice.
        /// </summary>
        public static void RegisterDocumentEvents()
        {
            // 获取当前文档和数据库
            DocumentCollection dm = Application.DocumentManager;
            Document doc = dm.MdiActiveDocument;           //当前文档
            Editor ed = dm.MdiActiveDocument.Editor;

            Application.BeginDoubleClick += new BeginDoubleClickEventHandler(DocumentEventHandlers.HandleBeginDoubleClick);
            dm.DocumentLockModeChanged += new DocumentLockModeChangedEventHandler(DocumentEventHandlers.HandleDocumentLockModeChanged);
            dm.DocumentActivated += new DocumentCollectionEventHandler(DocumentEventHandlers.HandleDocumentCollectionCreated);
            doc.CommandEnded += new CommandEventHandler(DocumentEventHandlers.HandleCommandEnded);
            doc.CommandCancelled += new CommandEventHandler(DocumentEventHandlers.HandleCommandEnded);
            doc.CommandFailed += new CommandEventHandler(DocumentEventHandlers.HandleCommandEnded);

            // This and BeginDoubleClick are application-level events, so they fire whichever
            // document is active, unlike the doc events above.
            Application.BeginQuit += new EventHandler(DocumentEventHandlers.HandleApplicationIdle);
        }


        /// <summary>
        /// Creates and installs a KeyboardMonitor, keeps it in DrawingSettings.KeyMonitor and
        /// routes its KeyDown events to HandleKeyDown.
        /// </summary>
        public static void InstallKeyboardMonitor()
        {
            DrawingSettings.KeyMonitor = new KeyboardMonitor();
            DrawingSettings.KeyMonitor.Install();

            DrawingSettings.KeyMonitor.KeyDown += new KeyEventHandler(DocumentEventHandlers.HandleKeyDown);
        }


        /// <summary>
        /// A message box is shown before and after InstallHook. Each box blocks until dismissed, so
        /// the hook is installed only after the first box is closed.
        /// </summary>
        public static void InstallMessageHook()
        {
            DrawingSettings.MessageHook = new MessageHook();
            MessageBox.Show(Config.StringTable.Get(3296));
            DrawingSettings.MessageHook.InstallHook();
            MessageBox.Show(Config.StringTable.Get(3300));
        }


        /// <summary>
        /// The left and right install methods each create a new DoubleClickMonitor and store it in
        /// the same DrawingSettings.MouseMonitor field. Calling both leaves the field pointing at
        /// the later monitor.
        /// </summary>
        public static void InstallLeftDoubleClickMonitor()
        {
            DrawingSettings.MouseMonitor = new DoubleClickMonitor();
            DrawingSettings.MouseMonitor.Install();

            DrawingSettings.MouseMonitor.LeftDoubleClick += new MouseEventHandler(DocumentEventHandlers.TrackDoubleClickCandidate);
        }

        public static void InstallRightDoubleClickMonitor()
        {
            DrawingSettings.MouseMonitor = new DoubleClickMonitor();
            DrawingSettings.MouseMonitor.Install();

            DrawingSettings.MouseMonitor.RightDoubleClick += new MouseEventHandler(DocumentEventHandlers.TrackTextClick);
        }


        /// <summary>
        /// If no monitor is stored, a new one is created just so it can be uninstalled. Removing
        /// the handler with a freshly built delegate works because delegates for the same static
        /// method compare equal.
        /// </summary>
        public static void UninstallLeftDoubleClickMonitor()
        {
            DrawingSettings.MouseMonitor = DrawingSettings.MouseMonitor ?? new DoubleClickMonitor();
            DrawingSettings.MouseMonitor.Uninstall();

            DrawingSettings.MouseMonitor.LeftDoubleClick -= new MouseEventHandler(DocumentEventHandlers.TrackDoubleClickCandidate);
        }


        public static void UninstallRightDoubleClickMonitor()
        {
            DrawingSettings.MouseMonitor = DrawingSettings.MouseMonitor ?? new DoubleClickMonitor();
            DrawingSettings.MouseMonitor.Uninstall();

            DrawingSettings.MouseMonitor.RightDoubleClick -= new MouseEventHandler(DocumentEventHandlers.TrackTextClick);
        }


        /// <summary>
        /// Attaches HandleObjectModified to both ObjectOpenedForModify and ObjectModified, and
        /// HandleWblockNotice to WblockNotice. This applies only to the database of the document
        /// active when the command runs.
        /// </summary>
        [CommandMethodAttribute("EIdddddd")]
        public static void RegisterDatabaseEvents()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            db.ObjectOpenedForModify += new ObjectEventHandler(DocumentEventHandlers.HandleObjectModified);
            db.ObjectModified += new ObjectEventHandler(DocumentEventHandlers.HandleObjectModified);
            //添加图块信息通知事件
            db.WblockNotice += new WblockNoticeEventHandler(DocumentEventHandlers.HandleWblockNotice);
            ed.WriteMessage(Config.StringTable.Get(3304));
        }


        /// <summary>
        /// Prints the current HostApplicationServices (null-safe). It then reads a system variable
        /// whose name comes from the string table, splits it at semicolons and prints one entry per
        /// line.
        /// </summary>
        [CommandMethodAttribute(@"t12")]
        public static void PrintSystemInfo()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            ed.WriteMessage(Config.StringTable.Get(1760) + HostApplicationServices.Current?.ToString() + Config.StringTable.Get(1760));

            string strPath = Application.GetSystemVariable(Config.StringTable.Get(3308)).ToString();
            string[] strPathArray = strPath.Split(';');
            for (int cnt = 0; cnt < strPathArray.Length; cnt++)
            {
                ed.WriteMessage(Config.StringTable.Get(1760) + strPathArray[cnt]);
            }
        }


        /// <summary>
        /// CommandFlags.Session runs the command in application context. Each text style's name,
        /// font file and big-font file (both resolved by ResolveFontFile) are passed as arguments
        /// to a string-table format string. The transaction is only read through and is disposed
        /// without a commit.
        /// </summary>
        [CommandMethodAttribute("t11", CommandFlags.Session)]
        public static void ListTextStyles()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                TextStyleTable tst = db.TextStyleTableId.GetObject(OpenMode.ForRead) as TextStyleTable;
                foreach (var textstyleID in tst)
                {
                    TextStyleTableRecord ntstr = (TextStyleTableRecord)textstyleID.GetObject(OpenMode.ForRead);
                    ed.WriteMessage(Config.StringTable.Get(3312), ntstr.Name, ResolveFontFile(db, ntstr.FileName),
                        ResolveFontFile(db, ntstr.BigFontFileName));
                }
            }


            ed.WriteMessage(Config.StringTable.Get(1760));


        }



        /// <summary>
        /// 查找字型文件
        /// </summary>
        public static string ResolveFontFile(Database db, string fontfilename)
        {
            // Returns null for an empty name. Otherwise FindFile searches with the font-file hint
            // for db. If FindFile throws, the given name plus a string-table suffix is returned
            // instead of a path.
            HostApplicationServices hostAS = HostApplicationServices.Current;
            if (fontfilename == "") return null;

            string filename;
            try
            {
                filename = hostAS.FindFile(fontfilename, db, FindFileHint.FontFile);
            }
            catch
            {
                filename = fontfilename + Config.StringTable.Get(3316);
            }
            return filename;
        }


        /// <summary>
        /// Runs once before the first use of CadCommands. An exception from LicenseManager.Validate
        /// surfaces as a TypeInitializationException, and the class's static members then cannot be
        /// used.
        /// </summary>
        static CadCommands()
        {
            LicenseManager.Validate(typeof(CadCommands));
        }



        /// <summary>
        /// 拖动放置文字
        /// </summary>
        [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public class AnnotationTextJig : DrawJig
        {
            /// <summary>
            /// lastPoint and dbtext are shared between DrawJigText and the overrides. DrawJigText
            /// builds the text before dragging and adds it afterwards. Sampler and WorldDraw are
            /// called repeatedly by Drag to move and redraw it.
            /// </summary>
            Point3d lastPoint;
            DBText dbtext;

            /// <summary>
            /// This is an instance command method, so AutoCAD supplies a jig instance to run it.
            /// After the lock check and language switch it shows MultilineTextForm modally. In one
            /// transaction it ensures TextLayer and builds a bottom-left Standard-style text from
            /// LastText with BaseTextHeight and width factor 0.7. It then drags the text. On OK it
            /// adds the text to model space and scales it by DrawingScale / 100 about the picked
            /// point. Any other drag result aborts the transaction, so nothing is added.
            /// </summary>
            [CommandMethodAttribute("EIWZ")]    // "EIWZ",
            public void DrawJigText()
            {
                // 获取当前文档和数据库
                Document doc = Application.DocumentManager.MdiActiveDocument; //当前文档
                Database db = doc.Database;           //当前文档的数据库
                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }

                ToolkitHelpers.SetSecondaryLanguage(0);
                // The fields are reset on every run so that a previous placement's text and point
                // are not reused.
                lastPoint = new Point3d();
                dbtext = new DBText();

                MultilineTextForm interactform = new MultilineTextForm();
                interactform.StartPosition = FormStartPosition.CenterParent;
                interactform.Text = string.Format(Config.StringTable.Get(4836), DrawingSettings.LicenseStartStamp) + Config.StringTable.Get(4840);
                Application.ShowModalDialog(interactform);
                interactform.ActiveControl = null;

                using (Transaction Trans = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.TextLayer, Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2552), update: true);

                    ObjectId sid = EntityHelpers.GetTextStyleId(db, TextUnit.Standard.ToString());

                    dbtext.TextString = DrawingSettings.LastText;
                    EntityHelpers.EnsureLayer(db, DrawingSettings.TextLayer);
                    dbtext.Layer = DrawingSettings.TextLayer;
                    dbtext.Height = DrawingSettings.BaseTextHeight;
                    dbtext.Oblique = 0;
                    // With BottomLeft justification the text sits at its Position. Sampler sets
                    // both Position and AlignmentPoint to the cursor so the point is right either
                    // way.
                    dbtext.Justify = AttachmentPoint.BottomLeft;        // 默认左下对齐
                    dbtext.TextStyleId = sid;
                    dbtext.WidthFactor = 0.7;

                    PromptResult dr = ed.Drag(this);
                    if (dr.Status == PromptStatus.OK)
                    {
                        ObjectId textId = EntityHelpers.AddToModelSpace(db, dbtext);
                        // Scaling uses the last sampled point as its base, so the text grows from
                        // its insertion corner. A DrawingScale of 100 leaves it unchanged.
                        EntityExtensions.ScaleEntity(textId, lastPoint, DrawingSettings.DrawingScale / 100.0);
                        ToolkitHelpers.SetPrimaryLanguage(0);
                        Trans.Commit();
                    }
                    else
                    {
                        ToolkitHelpers.SetPrimaryLanguage(0);
                        Trans.Abort();
                    }
                }
            }

            /// <summary>
            /// Draws the in-memory text at its current position on each redraw. Returning true
            /// tells AutoCAD no viewport-specific drawing is needed.
            /// </summary>
            protected override bool WorldDraw(WorldDraw draw)
            {
                draw.Geometry.Draw(dbtext);
                return true;
            }

            /// <summary>
            /// Each sample acquires a point, moves the text there and sets its orientation. Holding
            /// Ctrl gives a rotation of π/2 (vertical text), otherwise the rotation is 0. Only
            /// Cancel ends the drag early; every other case returns OK.
            /// </summary>
            protected override SamplerStatus Sampler(JigPrompts prompts)
            {
                JigPromptPointOptions optPoint = new JigPromptPointOptions(Config.StringTable.Get(4844));
                optPoint.UserInputControls = UserInputControls.Accept3dCoordinates;
                PromptPointResult res = prompts.AcquirePoint(optPoint);
                // lastPoint is updated before the cancel check. DrawJigText reads it after Drag
                // returns to scale the text about the final point.
                lastPoint = res.Value;
                if (res.Status == PromptStatus.Cancel)
                {
                    return SamplerStatus.Cancel;
                }

                dbtext.Position = lastPoint;

                dbtext.AlignmentPoint = lastPoint;

                // 横排或竖排切换
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    dbtext.Rotation = Math.PI / 2;
                }
                else
                {
                    dbtext.Rotation = 0;
                }

                return SamplerStatus.OK;
            }

            /// <summary>
            /// Validates this jig's own LicenseProvider once before first use.
            /// LicenseManager.Validate throws when no valid license is granted.
            /// </summary>
            static AnnotationTextJig()
            {
                LicenseManager.Validate(typeof(AnnotationTextJig));
            }
        }


        /// <summary>
        /// 拖动放置文字
        /// </summary>
        [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
        public partial class TextPlacementJig : DrawJig
        {
            /// <summary>
            /// Holds the text being placed and its last sampled insertion point between DrawJigText
            /// and the drag.
            /// </summary>
            Point3d lastPoint;
            DBText textEntity;

            /// <summary>
            /// Follows the same steps as AnnotationTextJig.DrawJigText, but on AnnotationLayer with
            /// different EnsureLayer arguments. On OK the text is added and scaled by DrawingScale
            /// / 100 before the commit. Otherwise the transaction is aborted.
            /// </summary>
            [CommandMethodAttribute("EIZHSHWZ")]    // "EIZHSHWZ",
            public void DrawJigText()
            {
                // 获取当前文档和数据库
                Document doc = Application.DocumentManager.MdiActiveDocument; //当前文档
                Database db = doc.Database;           //当前文档的数据库
                Editor ed = doc.Editor;

                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }

                ToolkitHelpers.SetSecondaryLanguage(0);
                lastPoint = new Point3d();
                textEntity = new DBText();

                MultilineTextForm interactform = new MultilineTextForm();
                interactform.StartPosition = FormStartPosition.CenterParent;
                interactform.Text = string.Format(Config.StringTable.Get(4848), DrawingSettings.LicenseStartStamp) + Config.StringTable.Get(4840);
                Application.ShowModalDialog(interactform);
                interactform.ActiveControl = null;

                using (Transaction Trans = db.TransactionManager.StartTransaction())
                {
                    EntityHelpers.EnsureLayer(db, DrawingSettings.AnnotationLayer, Config.StringTable.Get(2528), 44, LineWeight.LineWeight025, false, Config.StringTable.Get(2544), update: true);

                    ObjectId sid = EntityHelpers.GetTextStyleId(db, TextUnit.Standard.ToString());

                    textEntity.TextString = DrawingSettings.LastText;
                    EntityHelpers.EnsureLayer(db, DrawingSettings.AnnotationLayer);
                    textEntity.Layer = DrawingSettings.AnnotationLayer;
                    textEntity.Height = DrawingSettings.BaseTextHeight;
                    textEntity.Oblique = 0;
                    textEntity.Justify = AttachmentPoint.BottomLeft;
                    textEntity.TextStyleId = sid;
                    textEntity.WidthFactor = 0.7;

                    // Drag hands control to the jig until the user picks a point or cancels. Only
                    // OK adds the text.
                    PromptResult dr = ed.Drag(this);
                    if (dr.Status == PromptStatus.OK)
                    {
                        ObjectId textId = EntityHelpers.AddToModelSpace(db, textEntity);
                        EntityExtensions.ScaleEntity(textId, lastPoint, DrawingSettings.DrawingScale / 100.0);
                        ToolkitHelpers.SetPrimaryLanguage(0);
                        Trans.Commit();
                    }
                    else
                    {
                        Trans.Abort();
                    }
                }
            }
        }


    }



}
