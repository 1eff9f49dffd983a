using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Linq;

namespace App.Drawing
{
    public static partial class CadCommands
    {
        #region 圖層開關
        //圖層開關
        /// <summary>
        /// 選定物件之圖層設定為作用中圖層
        /// </summary>
        [CommandMethod("EIXCDQ", CommandFlags.UsePickSet)]
        public static void ProcessSelectedLayers()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            PromptSelectionResult ssPrompt = ed.SelectImplied();
            if (ssPrompt.Status != PromptStatus.OK)
            {
                EntityHelpers.SetCurrentLayer(db, "0");
                return;
            }
            SelectionSet ss = ssPrompt.Value;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ss.GetObjectIds())
                {
                    Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    EntityHelpers.SetCurrentLayer(db, ent.Layer);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 圖層開關
        /// </summary>
        [CommandMethod("EIXCSHCH", CommandFlags.UsePickSet)]
        public static void UnlockSelectedLayers2()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            PromptSelectionResult ssPrompt = ed.SelectImplied();
            List<string> lyrlst = new List<string>();
            List<ObjectId> lyrid = new List<ObjectId>();
            if (ssPrompt.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet ss = ssPrompt.Value;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                        lyrlst.Add(ent.Layer);
                        lyrid.Add(ent.LayerId);
                    }
                    trans.Commit();
                }
            }
            else
            {
                ed.WriteMessage("\n未選取任何物件~");
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                foreach (ObjectId ltrid in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)ltrid.GetObject(OpenMode.ForWrite);
                    foreach (ObjectId id in lyrid)
                    {
                        if (id == ltrid && ltr.IsLocked)
                        {
                            ltr.IsLocked = false;
                        }
                    }
                }
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable;
                foreach (ObjectId Bid in Btbl)
                {
                    BlockTableRecord Btr = trans.GetObject(Bid, OpenMode.ForWrite) as BlockTableRecord;
                    foreach (ObjectId id in Btr)
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                        foreach (string layer in lyrlst)
                        {
                            if (ent.Layer == layer)
                            {
                                CadExtensions.TryEraseOnLayer(ent, layer);
                            }
                        }
                    }
                }
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord Btr = trans.GetObject(Btbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in Btr)
                {
                    if (id.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                    {
                        BlockReference br = id.GetObject(OpenMode.ForRead) as BlockReference;
                        BlockTableRecord btrr = (BlockTableRecord)trans.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                        foreach (ObjectId Bid in btrr)
                        {
                            Entity ent = trans.GetObject(Bid, OpenMode.ForRead) as Entity;
                            foreach (string layer in lyrlst)
                            {
                                if (ent.Layer == layer)
                                {
                                    CadExtensions.TryEraseOnLayer(ent, layer);
                                }
                            }
                        }
                    }
                }
                trans.Commit();
            }
            doc.SendStringToExecute("-layer u * ", false, false, false);
            doc.SendStringToExecute("zoom e ", false, false, true);

        }
        #endregion

        #region 圖層解控
        //圖層解控
        /// <summary>
        /// 重新命名目前圖層
        /// </summary>
        [CommandMethod("EITCGM")]
        public static void RenameLayer()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            string currentLay = "";//目前圖層名

            ObjectId conlyr_Id = PromptInput.PromptEntity("目前圖層:");

            if (conlyr_Id == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(conlyr_Id);

            string prename = PromptInput.PromptString("圖層名稱開頭增加:", "\n圖層名稱開頭增加:", false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId id in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                    if (ltr.Name == currentLay && prename != "")
                    {
                        ltr.Name = prename;
                        ed.WriteMessage("\n圖層:" + currentLay + " 已更改為:" + ltr.Name + "...");
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 依目前圖層名增加開頭字母
        /// </summary>
        [CommandMethod("EITCQZH")]
        public static void PrefixLayerName()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }


            string currentLay = "";//目前圖層名

            ObjectId conlyr_Id = PromptInput.PromptEntity("目前圖層:");

            if (conlyr_Id == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(conlyr_Id);

            string endname = PromptInput.PromptString("圖層名稱結尾增加:", "\n圖層名稱結尾增加:", false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId id in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                    if (ltr.Name == currentLay)
                    {
                        ltr.Name = endname + currentLay;
                        ed.WriteMessage("\n圖層:" + currentLay + " 已更改為:" + ltr.Name + "...");
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 在目前圖層名後面增加文字
        /// </summary>
        [CommandMethod("EITCHZH")]
        public static void SuffixLayerName()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            string currentLay = "";//目前圖層名

            ObjectId conlyr_Id = PromptInput.PromptEntity("目前圖層:");

            if (conlyr_Id == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(conlyr_Id);

            string endname = PromptInput.PromptString("目前圖層名後增加:", "\n目前圖層名後增加:", false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId id in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                    if (ltr.Name == currentLay)
                    {
                        ltr.Name = currentLay + endname;
                        ed.WriteMessage("\n圖層:" + currentLay + " 已更改為:" + ltr.Name + "...");
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 設定圖面指定物件圖層為放置目前圖層
        /// </summary>
        [CommandMethod("EITCHB")]
        public static void AssignSelectionToLayer()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            string currentLay = "";//目前圖層名

            ObjectId conlyr_Id = PromptInput.PromptEntity("請選取目標圖層:");

            if (conlyr_Id == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(conlyr_Id);

            PromptSelectionResult ssPrompt = ed.GetSelection();//選取物件

            if (ssPrompt.Status == PromptStatus.OK)
            {
                SelectionSet ss = ssPrompt.Value;
                //開始變更圖層
                using (Autodesk.AutoCAD.DatabaseServices.Transaction tran = doc.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        string objLyrName = EntityExtensions.GetLayer(id);
                        if (objLyrName != currentLay)
                        {
                            EntityExtensions.SetLayer(id, currentLay);
                        }
                    }
                    tran.Commit();
                }
            }
            else if (ssPrompt.Status == PromptStatus.Cancel)
            {
                ed.WriteMessage("\n指令無效...");
            }
            else
            {
                ed.WriteMessage("\n未選取任何物件...");
            }
        }

        /// <summary>
        /// 刪除圖層名稱的字尾或字首
        /// </summary>
        [CommandMethod("EIXFTC1")]
        public static void RemoveLayerAffixes()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            PromptKeywordOptions ops = new PromptKeywordOptions("刪除字尾或字首:");
            ops.Keywords.Add("字尾", "字尾", "字尾(B)", true, true);
            ops.Keywords.Add("字首", "字首", "字首(A)", true, true);
            ops.Keywords.Add("取消", "取消", "取消(D)", true, true);
            PromptResult ss = ed.GetKeywords(ops);
            if (ss.Status == PromptStatus.OK)
            {
                string type = "";
                string fstr = ss.StringResult;
                if (fstr == "字尾") { type = "。"; }
                else if (fstr == "字首") { type = "^"; }
                if (type == "") return;
                Dictionary<string, string> lst_dic = new Dictionary<string, string>();
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable lyrtbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    foreach (ObjectId oid in lyrtbl)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(oid, OpenMode.ForRead);
                        string lyrname = ltr.Name;
                        if (lyrname.Contains(type))
                        {
                            string[] spstr = lyrname.Trim().Split(type.ToCharArray());
                            if (type == "。") Array.Reverse(spstr);
                            if (!lst_dic.Keys.Contains(lyrname.Trim()))
                            {
                                ed.WriteMessage("\n" + lyrname.Trim() + " ---> " + spstr[spstr.Length - 1]);
                                lst_dic.Add(lyrname.Trim(), spstr[spstr.Length - 1]);
                            }
                        }
                    }
                    trans.Commit();
                }
                foreach (KeyValuePair<string, string> str in lst_dic)
                {
                    EntityHelpers.RenameLayer(db, str.Key, str.Value);
                }
            }
        }

        /// <summary>
        /// 將模型空間的圖塊參照移至依圖塊名稱命名的圖層或0圖層
        /// </summary>
        [CommandMethod("EICZHTC")]
        public static void TagBlockReferences()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            string bykey = PromptInput.PromptKeywordWithDefault("開啟所有圖層或所有不被凍結圖層:", "所有圖層(A)", "所有不被凍結圖層(P)", true);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                if (bykey == "所有圖層(A)")
                {
                    BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord Btr = trans.GetObject(Btbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (ObjectId id in Btr)
                    {
                        if (id.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                        {
                            BlockReference br = id.GetObject(OpenMode.ForWrite) as BlockReference;
                            BlockTableRecord btrr = (BlockTableRecord)trans.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                            CadExtensions.SetLayer(br, "B|" + btrr.Name);
                        }
                    }
                }
                else if (bykey == "所有不被凍結圖層(P)")
                {
                    BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord Btr = trans.GetObject(Btbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (ObjectId id in Btr)
                    {
                        if (id.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                        {
                            BlockReference br = id.GetObject(OpenMode.ForWrite) as BlockReference;
                            CadExtensions.SetLayer(br, "0");
                        }
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 合併名稱含分隔符號的物件圖層
        /// </summary>
        [CommandMethod("EIXFCZHTC")]
        public static void CleanLayerSeparators()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            CreateLayers();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable lyrtbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId oid in lyrtbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(oid, OpenMode.ForWrite);
                    string lyrname = ltr.Name, str;
                    if (lyrname.Contains("B|"))
                    {
                        str = lyrname.Split("|".ToCharArray())[1];
                        EntityHelpers.MoveEntitiesToLayer(db, str, lyrname, true, true, true, true);
                    }
                }
                trans.Commit();
            }
            ed.WriteMessage("\n已合併物件圖層... ");
        }

        /// <summary>
        /// 合併名稱含分隔符號的物件圖層
        /// </summary>
        [CommandMethod("EIXFCZHTC2")]
        public static void CleanLayerSeparatorsSecond()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            CreateLayers();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable lyrtbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId oid in lyrtbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(oid, OpenMode.ForWrite);
                    string lyrname = ltr.Name, str;
                    if (lyrname.Contains("B|"))
                    {
                        str = lyrname.Split("|".ToCharArray())[1];
                        EntityHelpers.MoveEntitiesToLayer(db, str, lyrname, true, true, true, true);
                    }
                }
                trans.Commit();
            }
            ed.WriteMessage("\n已合併物件圖層... ");
        }

        /// <summary>
        /// 合併名稱含$分隔的標註圖層
        /// </summary>
        [CommandMethod("EIXFBDTC")]
        public static void CleanDollarLayerNames()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            CreateLayers();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable lyrtbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId oid in lyrtbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(oid, OpenMode.ForWrite);
                    string lyrname = ltr.Name;
                    if (lyrname.Contains("D|"))
                    {
                        string[] lyr_split = lyrname.Split('$');
                        int lyr_len = lyr_split.Length;
                        string name = lyr_split[lyr_len - 1];
                        EntityHelpers.MoveEntitiesToLayer(db, name, lyrname, true, true, true, true);
                    }
                }
                trans.Commit();
            }
            ed.WriteMessage("\n已合併標註圖層... ");
        }
        #endregion

    }
}
