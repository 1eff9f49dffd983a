/*
 * Defines AutoCAD commands that work on layers. They can make a selected object's layer current,
 * erase what lies on the layers of the selected objects, or rename a layer chosen by picking an
 * entity. They can also move selected objects onto a picked layer, strip a prefix or suffix from
 * layer names, put block references on block-named layers, and merge layers whose names contain
 * "B|" or "D|". Every command reads the active document, database and editor, then stops with
 * DrawingSettings.UnlicensedMessage when DrawingSettings.CommandsLocked equals 1. Each command
 * opens and commits its own transactions, so no drawing state is held between commands. The erase
 * command runs four transactions in a fixed order (collect, unlock, erase, erase inside referenced
 * blocks) and then queues follow-up command strings.
 */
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
            // The lock check comes before any selection or transaction, so a locked command leaves
            // the drawing and the pickfirst set untouched.
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            // SelectImplied returns only the pickfirst set made before the command started;
            // CommandFlags.UsePickSet keeps that set available. Without one, the status is not OK
            // and layer "0", which every drawing has, is made current instead.
            PromptSelectionResult ssPrompt = ed.SelectImplied();
            if (ssPrompt.Status != PromptStatus.OK)
            {
                EntityHelpers.SetCurrentLayer(db, "0");
                return;
            }
            SelectionSet ss = ssPrompt.Value;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // SetCurrentLayer is called once per selected object, in selection order; three
                // objects on the same layer give three calls with the same name.
                foreach (ObjectId id in ss.GetObjectIds())
                {
                    // ForRead is enough because only the entity's layer name is read.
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
        public static void EraseObjectsOnSelectedLayers()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }

            // Names and ids are gathered in parallel, one entry per selected object, so duplicates
            // remain. For example, three objects on layer "W" put "W" in layerNames three times,
            // and each later match on "W" then calls TryEraseOnLayer three times.
            PromptSelectionResult ssPrompt = ed.SelectImplied();
            List<string> layerNames = new List<string>();
            List<ObjectId> layerIds = new List<ObjectId>();
            if (ssPrompt.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet ss = ssPrompt.Value;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                        layerNames.Add(ent.Layer);
                        layerIds.Add(ent.LayerId);
                    }
                    trans.Commit();
                }
            }
            else
            {
                // With no pickfirst set both lists stay empty. The following transactions still
                // open and match nothing, and the queued command strings at the end still run.
                ed.WriteMessage("\n未選取任何物件~");
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Erasing entities on a locked layer fails in AutoCAD, so the selected objects'
                // layers are unlocked and committed before the erase passes. Ids are compared
                // rather than names because the collected layer ids point directly at the table
                // records.
                LayerTable LyrTbl = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                foreach (ObjectId ltrid in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)ltrid.GetObject(OpenMode.ForWrite);
                    foreach (ObjectId id in layerIds)
                    {
                        if (id == ltrid && ltr.IsLocked)
                        {
                            ltr.IsLocked = false;
                        }
                    }
                }
                // Committing here makes the unlocked state visible to the next transaction, which
                // opens the entities on those layers.
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Every block table record is walked, including model space, each layout's paper
                // space and every block definition, and each entity's layer name is compared with
                // the collected names.
                BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable;
                foreach (ObjectId Bid in Btbl)
                {
                    BlockTableRecord Btr = trans.GetObject(Bid, OpenMode.ForWrite) as BlockTableRecord;
                    foreach (ObjectId id in Btr)
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                        // The comparison uses exact string equality, so a different letter case
                        // does not match even though AutoCAD treats layer names without regard to
                        // case.
                        foreach (string layer in layerNames)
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
                // A second pass goes from model space into the definition of each block reference
                // placed there and hands entities on a collected layer to TryEraseOnLayer.
                BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord Btr = trans.GetObject(Btbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in Btr)
                {
                    // GetType() is compared exactly, so subclasses of BlockReference, such as
                    // tables and MInsertBlocks, are skipped.
                    if (id.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                    {
                        BlockReference br = id.GetObject(OpenMode.ForRead) as BlockReference;
                        BlockTableRecord btrr = (BlockTableRecord)trans.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                        foreach (ObjectId Bid in btrr)
                        {
                            Entity ent = trans.GetObject(Bid, OpenMode.ForRead) as Entity;
                            foreach (string layer in layerNames)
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
            // The strings are queued and run after this command returns. "-layer u *" unlocks
            // every layer, and "zoom e" zooms to the drawing extents. Only the second string has
            // its command echoed.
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

            // The layer is taken from an entity the user picks, not from the current-layer
            // setting. A Null id, returned when nothing is picked, ends the command.
            ObjectId pickedEntityId = PromptInput.PromptEntity("目前圖層:");

            if (pickedEntityId == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(pickedEntityId);

            // The entered text replaces the whole layer name. An empty answer is caught by the
            // check below, which leaves the layer as it is.
            string newName = PromptInput.PromptString("圖層名稱開頭增加:", "\n圖層名稱開頭增加:", false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                // The loop walks every layer record instead of indexing the table. Because the
                // searched name comes from the picked entity's own layer, it matches the record's
                // exact spelling, and layer names are unique, so at most one record is renamed.
                foreach (ObjectId id in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                    if (ltr.Name == currentLay && newName != "")
                    {
                        // If the new name is already used by another layer or holds characters
                        // AutoCAD rejects, the assignment throws, and the transaction is disposed
                        // without Commit, so the rename is rolled back.
                        ltr.Name = newName;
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

            ObjectId pickedEntityId = PromptInput.PromptEntity("目前圖層:");

            if (pickedEntityId == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(pickedEntityId);

            // The entered text is placed before the old name. For example, layer "WALL" with input
            // "A-" becomes "A-WALL". Empty input sets the name to its current value.
            string prefix = PromptInput.PromptString("圖層名稱結尾增加:", "\n圖層名稱結尾增加:", false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId id in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                    // Unlike RenameLayer, this command does not check for empty input, so every
                    // matching record is reassigned.
                    if (ltr.Name == currentLay)
                    {
                        ltr.Name = prefix + currentLay;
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

            ObjectId pickedEntityId = PromptInput.PromptEntity("目前圖層:");

            if (pickedEntityId == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(pickedEntityId);

            // The entered text is appended to the old name. For example, layer "WALL" with input
            // "-01" becomes "WALL-01".
            string suffix = PromptInput.PromptString("目前圖層名後增加:", "\n目前圖層名後增加:", false);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable LyrTbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                foreach (ObjectId id in LyrTbl)
                {
                    LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(id, OpenMode.ForWrite);
                    if (ltr.Name == currentLay)
                    {
                        // As with the other renames, a result that duplicates an existing layer
                        // name throws before Commit and leaves the layer unchanged.
                        ltr.Name = currentLay + suffix;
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

            // The target layer is the layer of the picked entity, not the layer that is current in
            // the drawing.
            ObjectId pickedEntityId = PromptInput.PromptEntity("請選取目標圖層:");

            if (pickedEntityId == ObjectId.Null)
            {
                ed.WriteMessage("\n未找到現行圖層...");
                return;
            }

            currentLay = EntityExtensions.GetLayer(pickedEntityId);

            // GetSelection prompts the user interactively, unlike the pickfirst-based commands
            // above.
            PromptSelectionResult ssPrompt = ed.GetSelection();//選取物件

            if (ssPrompt.Status == PromptStatus.OK)
            {
                SelectionSet ss = ssPrompt.Value;
                //開始變更圖層
                using (Transaction tran = doc.TransactionManager.StartTransaction())
                {
                    // Only objects whose layer name differs from the target are passed to
                    // SetLayer; objects already on the target layer are left alone.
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
            // The keyword options use the form (global name, local name, display text, visible,
            // enabled). Choosing 取消 leaves the separator empty, and the command returns at the
            // check below.
            PromptKeywordOptions ops = new PromptKeywordOptions("刪除字尾或字首:");
            ops.Keywords.Add("字尾", "字尾", "字尾(B)", true, true);
            ops.Keywords.Add("字首", "字首", "字首(A)", true, true);
            ops.Keywords.Add("取消", "取消", "取消(D)", true, true);
            PromptResult keywordResult = ed.GetKeywords(ops);
            if (keywordResult.Status == PromptStatus.OK)
            {
                string separator = "";
                string keyword = keywordResult.StringResult;
                // Suffix removal (字尾) splits on "。" and prefix removal (字首) splits on "^".
                if (keyword == "字尾") { separator = "。"; }
                else if (keyword == "字首") { separator = "^"; }
                if (separator == "") return;
                Dictionary<string, string> newNames = new Dictionary<string, string>();
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable lyrtbl = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    foreach (ObjectId oid in lyrtbl)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(oid, OpenMode.ForRead);
                        string lyrname = ltr.Name;
                        if (lyrname.Contains(separator))
                        {
                            // For prefix removal the last piece is kept: "XX^WALL" gives
                            // ["XX","WALL"] and the new name "WALL", and "A^B^C" gives "C". For
                            // suffix removal the pieces are reversed first, so the first piece is
                            // kept: "WALL。XX" becomes "WALL", and "A。B。C" becomes "A". A name
                            // ending in the separator, such as "WALL^", yields the empty last
                            // piece "".
                            string[] parts = lyrname.Trim().Split(separator.ToCharArray());
                            if (separator == "。") Array.Reverse(parts);
                            // Keys are trimmed names. The check stops Add from throwing when two
                            // names trim to the same key, and in that case the first layer seen
                            // wins.
                            if (!newNames.Keys.Contains(lyrname.Trim()))
                            {
                                ed.WriteMessage("\n" + lyrname.Trim() + " ---> " + parts[parts.Length - 1]);
                                newNames.Add(lyrname.Trim(), parts[parts.Length - 1]);
                            }
                        }
                    }
                    trans.Commit();
                }
                // Renaming happens after the read transaction has committed, so the layer table is
                // not changed while it is being enumerated.
                foreach (KeyValuePair<string, string> rename in newNames)
                {
                    EntityHelpers.RenameLayer(db, rename.Key, rename.Value);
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
            // The returned keyword is compared with the exact display strings. If neither matches,
            // no branch runs and the transaction commits with no changes.
            string bykey = PromptInput.PromptKeywordWithDefault("開啟所有圖層或所有不被凍結圖層:", "所有圖層(A)", "所有不被凍結圖層(P)", true);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                if (bykey == "所有圖層(A)")
                {
                    BlockTable Btbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord Btr = trans.GetObject(Btbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (ObjectId id in Btr)
                    {
                        // Only objects whose exact type is BlockReference are moved; subclasses of
                        // BlockReference are skipped.
                        if (id.GetObject(OpenMode.ForRead).GetType() == typeof(BlockReference))
                        {
                            // The reference is reopened for write because its layer is changed.
                            // id.GetObject opens it through the running top transaction.
                            BlockReference br = id.GetObject(OpenMode.ForWrite) as BlockReference;
                            BlockTableRecord btrr = (BlockTableRecord)trans.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                            // The target layer is "B|" followed by the block definition's name.
                            // For example, block "DOOR" goes to "B|DOOR", and an xref-dependent
                            // block "XR|DOOR" goes to "B|XR|DOOR".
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
                            // The other keyword sends every model-space block reference to layer
                            // "0".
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
                    // Contains matches "B|" anywhere in the name, not only at the start. The piece
                    // after the first '|' becomes the first name argument: "B|DOOR" gives "DOOR",
                    // "XB|DOOR" also gives "DOOR", and "B|XR|DOOR" gives "XR". The meaning of the
                    // four true flags lies inside MoveEntitiesToLayer.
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
            // Runs the same steps as EIXFCZHTC under a second command name.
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
                        // The same split is used here: "B|DOOR" passes "DOOR" together with the
                        // full name "B|DOOR".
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
                    // Layers are selected by "D|" but split on '$', and the last piece is used.
                    // For example, "D|DIM$TEXT" gives "TEXT". A name with no '$', such as "D|DIM",
                    // splits to itself, so the source name is passed as the target name too.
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
            // The message is printed after Commit regardless of how many layers contained "D|",
            // including when none did.
            ed.WriteMessage("\n已合併標註圖層... ");
        }
        #endregion

    }
}
