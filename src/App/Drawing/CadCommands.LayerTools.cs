/*
 * Provides AutoCAD commands that draw a chained polyline on a layer picked by category keyword,
 * insert legend entries chosen in a dialog, bind external references, and switch layers on, off,
 * frozen, thawed, locked or unlocked. Each command first checks a Config.StringTable flag with its
 * own number, then stops with DrawingSettings.UnlicensedMessage when
 * DrawingSettings.CommandsLocked is 1. The layer commands read the pickfirst selection through
 * SelectImplied, collect the layer ids of the selected entities, then walk the whole layer table
 * in one transaction and change only the matching records (or all others). DrawingSettings static
 * fields hold state shared between commands and runs, such as the polyline category and width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal;
using System.ComponentModel;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
namespace App.Drawing
{
    public static partial class CadCommands
    {
        
        /// <summary>
        /// Draws one polyline point by point, with a rubber band from the last point, until Enter
        /// or Esc. Keywords typed between points switch the target layer and width, or close the
        /// polyline. The first two points create the polyline. Each later point reopens it by
        /// ObjectId and appends a vertex.
        /// </summary>
        [CommandMethod("EIDDX")]
        public static void DrawChainedLines()
        {
            // The whole command runs only when flag 548 is set; otherwise it does nothing and
            // prints nothing.
            if (Config.StringTable.GetFlag(548))
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // Starting layer; it stays Get(144) when the saved category matches none of the
                // names below.
                string layer = Config.StringTable.Get(144);
                #region 主流程
                // Picks the starting layer from the category kept from the previous run. Unlike
                // the keyword handling in the loop, this chain leaves
                // DrawingSettings.PolylineWidth as it was.
                if (DrawingSettings.PolylineCategory == "00")
                {
                    // Category "00" draws on whatever layer is current in the drawing.
                    layer = EntityHelpers.GetCurrentLayerName(db);
                }
                else if (DrawingSettings.PolylineCategory == "fddk")
                {
                    layer = Config.StringTable.Get(148);
                }
                else if (DrawingSettings.PolylineCategory == "hsxfhch")
                {
                    layer = Config.StringTable.Get(144);
                }
                else if (DrawingSettings.PolylineCategory == "zqwlxd")
                {
                    layer = Config.StringTable.Get(140);
                }
                else if (DrawingSettings.PolylineCategory == "fwfg")
                {
                    layer = Config.StringTable.Get(2200);
                }
                else if (DrawingSettings.PolylineCategory == "fddk2")
                {
                    layer = Config.StringTable.Get(156);
                }
                else if (DrawingSettings.PolylineCategory == "hsxgc")
                {
                    layer = Config.StringTable.Get(152);
                }
                else if (DrawingSettings.PolylineCategory == "ddgd")
                {
                    layer = Config.StringTable.Get(164);
                }
                else if (DrawingSettings.PolylineCategory == "hsgdjsl")
                {
                    layer = Config.StringTable.Get(132);
                }
                else if (DrawingSettings.PolylineCategory == "fddddd")
                {
                    layer = Config.StringTable.Get(136);
                }
                else if (DrawingSettings.PolylineCategory == "sdjzj")
                {
                    layer = Config.StringTable.Get(96);
                }
                #endregion
                // id stays ObjectId.Null until the first segment exists. index is the vertex count
                // the polyline will reach after the next accepted point. It starts at 2 because
                // the first two picks together create the polyline.
                ObjectId id = ObjectId.Null;
                Polyline p = new Polyline();
                int index = 2;
                #region 创建多段线
                //创建点击点
                PromptPointOptions PPO = new PromptPointOptions("\n请指定一个" + DrawingSettings.PolylineCategory + "点:"); 
                // Enter returns PromptStatus.None, which fails the OK check below and ends the
                // command with nothing drawn.
                PPO.AllowNone = true; //允许Enter
                PromptPointResult PPR = ed.GetPoint(PPO); //获取第一个点
                if (PPR.Status != PromptStatus.OK) return;
                
                Point3d startPoint = PPR.Value;
                /// 设置第一个点的橡皮筋线的基点 ///   
              
                PPO.SetMessageAndKeywords("\n请指定下一" + DrawingSettings.PolylineCategory + "点或[00/fddk/hsxfhch/zqwlxd/fwfg/fddk2/hsxgc/ddgd/hsgdjsl/fddddd/sdjzj/闭合(C)]:" ,
                "00 fddk hsxfhch zqwlxd fwfg fddk2 hsxgc ddgd hsgdjsl fddddd sdjzj " + Config.StringTable.Get(1668));
                // With UseBasePoint set, the prompt shows a rubber band line from BasePoint.
                // BasePoint is moved to each new point further down.
                PPO.UseBasePoint = true;
                PPO.BasePoint = startPoint;
                PPR = ed.GetPoint(PPO); //获取第二个点
                // Esc ends here. Enter (None) skips the loop, so a single picked point leaves
                // nothing behind.
                if (PPR.Status == PromptStatus.Cancel) return; //Esc终止执行 
                // Runs while the user keeps giving points or keywords. Enter on any later prompt
                // yields None, which ends the loop and keeps the polyline as drawn.
                while (PPR.Status == PromptStatus.OK || PPR.Status == PromptStatus.Keyword)
                {
                    //第二点开始，循环绘制多段线
                    Autodesk.AutoCAD.Geometry.Point3d sPoint = new Point3d();
                    // A keyword updates the local layer and also the shared DrawingSettings
                    // category and width, so the choice carries over into later segments and into
                    // the next run of this command.
                    if (PPR.Status == PromptStatus.Keyword) //输入关键字时
                    {
                        if (PPR.StringResult == "00")
                        {
                            layer = EntityHelpers.GetCurrentLayerName(db);
                            DrawingSettings.PolylineCategory = "00";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "fddk")
                        {
                            layer = Config.StringTable.Get(148);
                            DrawingSettings.PolylineCategory = "fddk";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "hsxfhch")
                        {
                            layer = Config.StringTable.Get(144);
                            DrawingSettings.PolylineCategory = "hsxfhch";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "zqwlxd")
                        {
                            layer = Config.StringTable.Get(140);
                            DrawingSettings.PolylineCategory = "zqwlxd";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "fwfg")
                        {
                            layer = Config.StringTable.Get(2200);
                            DrawingSettings.PolylineCategory = "fwfg";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "fddk2")
                        {
                            layer = Config.StringTable.Get(156);
                            DrawingSettings.PolylineCategory = "fddk2";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "hsxgc")
                        {
                            layer = Config.StringTable.Get(152);
                            DrawingSettings.PolylineCategory = "hsxgc";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "ddgd")
                        {
                            layer = Config.StringTable.Get(164);
                            DrawingSettings.PolylineCategory = "ddgd";
                            // "ddgd" is one of only two categories with a non-zero width (16);
                            // every other keyword resets the width to 0.
                            DrawingSettings.PolylineWidth = 16;
                        }
                        else if (PPR.StringResult == "hsgdjsl")
                        {
                            layer = Config.StringTable.Get(132);
                            DrawingSettings.PolylineCategory = "hsgdjsl";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == "fddddd")
                        {
                            layer = Config.StringTable.Get(136);
                            DrawingSettings.PolylineCategory = "fddddd";
                            // "fddddd" sets width 30.
                            DrawingSettings.PolylineWidth = 30;
                        }
                        else if (PPR.StringResult == "sdjzj")
                        {
                            layer = Config.StringTable.Get(96);
                            DrawingSettings.PolylineCategory = "sdjzj";
                            DrawingSettings.PolylineWidth = 0;
                        }
                        else if (PPR.StringResult == Config.StringTable.Get(1668))
                        {
                            // The close keyword, whose text comes from Get(1668), ends the command
                            // at once, with or without a polyline.
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                // Before the first segment exists id is still null, so there is
                                // nothing to close and the transaction commits unchanged.
                                if (!id.IsNull)
                                {
                                    p =
                                    trans.GetObject(id, OpenMode.ForWrite) as Polyline; //打开闭合要素
                                    p.Closed = true; //让polyline闭合
                                }
                                trans.Commit();
                                return;
                            }
                        }
                        // After a keyword the point is requested again at once, with the same base
                        // point.
                        PPR = ed.GetPoint(PPO);
                        if (PPR.Status == PromptStatus.Cancel)
                        {
                            return;
                        }
                        // Another keyword or Enter goes back to the loop test without moving index
                        // or startPoint. A keyword re-enters this branch; None ends the loop.
                        if (PPR.Status != PromptStatus.OK) continue;
                        sPoint = PPR.Value;
                        // No polyline exists yet, so one is built from startPoint and this point,
                        // with both vertices at the current width.
                        if (index == 2)
                        {
                            Point2d sp1 = new Point2d(startPoint.X, startPoint.Y);
                            Point2d tp1 = new Point2d(sPoint.X, sPoint.Y);
                            Polyline p1 = new Polyline();
                            p1.AddVertexAt(0, sp1, 0, DrawingSettings.PolylineWidth, DrawingSettings.PolylineWidth); //添加多段线起始点
                            p1.AddVertexAt(1, tp1, 0, DrawingSettings.PolylineWidth, DrawingSettings.PolylineWidth); //添加多段线终止点
                            // The layer is set before the entity is added to model space.
                            CadExtensions.SetLayer(p1, layer); //设置polyline的图层
                            // Only the returned ObjectId is kept. Every later vertex reopens the
                            // polyline through it in a fresh transaction.
                            id = EntityHelpers.AddToModelSpace(db, p1); //添加polyline到ModelSpace
                        }
                        else
                        //大于第二点时
                        {
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                // The cast gives null if id no longer refers to a Polyline. In
                                // that case the point is skipped, but index still advances.
                                p = trans.GetObject(id, OpenMode.ForWrite) as Polyline;
                                //如果ID存在
                                if (p != null)
                                {
                                    Point2d tp1 = new Point2d(sPoint.X, sPoint.Y);
                                    // index - 1 equals the current vertex count, so the vertex is
                                    // appended. Example: after the first segment index is 3, the
                                    // polyline has vertices 0 and 1, and the new one goes to 2.
                                    p.AddVertexAt(index - 1, tp1, 0, 0, 0); //增加下一个端点
                                    // SetLayer acts on the whole polyline, so switching category
                                    // mid-drawing moves every existing segment to the new layer.
                                    CadExtensions.SetLayer(p, layer);   // 设置图层;
                                    // ConstantWidth applies one width to every segment. It
                                    // replaces the zero widths just passed to AddVertexAt and any
                                    // earlier width, so the whole polyline takes the latest
                                    // category's width.
                                    p.ConstantWidth = DrawingSettings.PolylineWidth;
                                }
                                trans.Commit(); //关闭更新对象
                            } //end using
                        }
                        // Counted only when a point was actually accepted after the keyword.
                        index = index + 1;
                    }
                    else //PromptStatus.OK表示，输入的是点，而不是关键字
                    {
                        //1.读取第二点
                        sPoint = PPR.Value;
                        // Same create-or-append logic as the keyword branch, reached when a point
                        // is picked directly.
                        if (index == 2)
                        {
                            Point2d sp1 = new Point2d(startPoint.X, startPoint.Y);
                            Point2d tp1 = new Point2d(sPoint.X, sPoint.Y);
                            Polyline p1 = new Polyline();
                            p1.AddVertexAt(0, sp1, 0, DrawingSettings.PolylineWidth, DrawingSettings.PolylineWidth);  
                            p1.AddVertexAt(1, tp1, 0, DrawingSettings.PolylineWidth, DrawingSettings.PolylineWidth); 
                            CadExtensions.SetLayer(p1, layer); 
                            id = EntityHelpers.AddToModelSpace(db, p1); 
                        }
                        else
                        {
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                p =
                                    trans.GetObject(id, OpenMode.ForWrite) as Polyline;
                                if (p != null)
                                {
                                    Point2d tp1 = new Point2d(sPoint.X, sPoint.Y);
                                    // Per-vertex widths are passed here, but ConstantWidth below
                                    // sets every segment to the same value anyway.
                                    p.AddVertexAt(index - 1, tp1, 0, DrawingSettings.PolylineWidth, DrawingSettings.PolylineWidth); 
                                    CadExtensions.SetLayer(p, layer);
                                    p.ConstantWidth = DrawingSettings.PolylineWidth;
                                }
                                trans.Commit();
                            } //end using
                        }
                        index = index + 1;  //点的递增
                    }
                    // The accepted point becomes the start of the next rubber band segment.
                    startPoint = sPoint;
                    //设置基点
                    PPO.BasePoint = startPoint;
                    // Esc here returns, and the vertices already added stay in the drawing.
                    PPR = ed.GetPoint(PPO);
                    if (PPR.Status == PromptStatus.Cancel)
                    {
                        return;
                    }
                } //循环的终点
                #endregion
                }
        }
        /// <summary>
        /// 插入对话框图例
        /// </summary>
        [CommandMethod("EITCZHH")]
        public static void InsertLegend()
        {
            // Runs only when flag 552 is set.
            if (Config.StringTable.GetFlag(552))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // The modal list editor is expected to fill DrawingSettings.LegendColors and
                // LegendLinetypes; only its DataSaved flag is checked here.
                ListEditorForm editor = new ListEditorForm();
                // The dialog title shows DrawingSettings.LicenseStartStamp and BuildId after the
                // two labels; "\r" separates the two parts.
                editor.Text = "最佳颜色=" + DrawingSettings.LicenseStartStamp.ToString() + "\r" + "最佳线型号=" + DrawingSettings.BuildId.ToString();
                editor.StartPosition = FormStartPosition.CenterParent;
                // ShowModalDialog blocks until the form closes, so the settings read below reflect
                // the user's edits.
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(editor);
                editor.ActiveControl = null;
                // Closing without saving cancels with a message and draws nothing.
                if (editor.DataSaved == false)
                {
                    ed.WriteMessage("消息:插入取消！");  
                    return;
                }
                // Colors and linetypes are paired by index, and entries beyond the shorter list
                // are ignored. Example: 3 colors and 2 linetypes insert 2 legends.
                int len1 = Math.Min(DrawingSettings.LegendColors.Count, DrawingSettings.LegendLinetypes.Count);
                if (len1 == 0)
                {
                    ed.WriteMessage("消息:请设置图例！");
                    return; 
                }
                else
                {
                    // CreateLayers runs once before any legend is drawn.
                    CreateLayers();   
                    for (int i = 0; i < len1; i++)
                    {
                        // One DrawLegend call and one confirmation message for each color/linetype
                        // pair.
                        EntityHelpers.DrawLegend(db, DrawingSettings.LegendColors[i], DrawingSettings.LegendLinetypes[i]);
                        ed.WriteMessage("插入图例成功：颜色：" + DrawingSettings.LegendColors[i] + " 线型：" + DrawingSettings.LegendLinetypes[i] + "\r"); 
                    }
                }
            }
        }

        /// <summary>
        /// Queues a bind of all external references when the host drawing has at least one usable
        /// xref block record. Runs only when flag 556 is set.
        /// </summary>
        public static void BindXrefs()
        {
            if (Config.StringTable.GetFlag(556))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // With RefNames null, the name filter below is bypassed and every usable node is
                // collected.
                IEnumerable<string> RefNames = null;
                // Resolves xrefs first so the graph built next reflects their current state. The
                // second argument limits resolving to new references.
                db.ResolveXrefs(false, true);
                ObjectIdCollection xrefIds = new ObjectIdCollection();
                // Builds the xref graph of the host drawing; each node carries the block table
                // record id of one reference.
                XrefGraph xg = db.GetHostDwgXrefGraph(true);
                for (int i = 0; i < xg.NumNodes; ++i)
                {
                    XrefGraphNode node = xg.GetXrefNode(i);
                    if (EntityExtensions.IsObjectUsable(node.BlockTableRecordId))
                    {
                        // When a name list is given, names are compared case-insensitively through
                        // ToUpper.
                        if (RefNames != null)
                        {
                            foreach (string name in RefNames)
                            {
                                if (name.ToUpper().Equals(node.Name.ToUpper()))
                                {
                                    xrefIds.Add(node.BlockTableRecordId);
                                }
                            }
                        }
                        else
                        {
                            xrefIds.Add(node.BlockTableRecordId);
                        }
                    }
                }
                // The collected ids serve only as a count. With none, nothing is sent.
                if (xrefIds.Count == 0)
                {
                    return;
                }
                // Queued strings run after this method returns. The "-xref" command binds "*",
                // i.e. every reference, not just the collected ids.
                doc.SendStringToExecute("(vl-cmdf \"-xref\" \"bind\" \"*\" \"n\") ", false, false, false);
                // Final argument true echoes the princ expression; it prints the completion
                // message once the bind has run.
                doc.SendStringToExecute("(princ \"消息:底图已转换静态！\")", false, false, true);    
            }
        }

        /// <summary>
        /// 全部图层开关状态、冻结、锁定状态解冻
        /// </summary>
        [CommandMethod("EITCQK")]
        public static void TurnAllLayersOn()
        {  
            // Turns every layer on, unlocks it and thaws it. Runs only when flag 560 is set.
            if (Config.StringTable.GetFlag(560))
                {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            using (Transaction tr = db.TransactionManager.StartTransaction())
            { 
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                foreach (ObjectId ltrId in lt)
                {
                    // ObjectId.GetObject opens the record through the top transaction started
                    // above.
                    LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);
                    ltr.IsOff = false;
                    ltr.IsLocked = false;
                    // The current layer is skipped for the frozen flag, since the current layer
                    // cannot be frozen.
                    if (ltrId != db.Clayer) ltr.IsFrozen = false;
                }
                tr.Commit();
            }
            // The message prints after the commit.
            ed.WriteMessage("消息:图层状态还原成功！");
            }
        }
        /// <summary>
        /// 图层开关控制-关
        /// </summary>
        [CommandMethod("EIXCGB", CommandFlags.UsePickSet)]
        public static void TurnOffSelectedLayers()
        {
            // Turns off and freezes the layers of the preselected entities. Runs only when flag
            // 564 is set.
            if (Config.StringTable.GetFlag(564))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                // SelectImplied reads the pickfirst set; CommandFlags.UsePickSet keeps it
                // available to the command. With nothing preselected the status is not OK.
                PromptSelectionResult psr = ed.SelectImplied();
                if (psr.Status == PromptStatus.OK)
                {
                    /// 创建一个图层ObjectId的数组 ///
                    List<ObjectId> ids = new List<ObjectId>();
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet ss = psr.Value;
                        // One layer id per selected entity, so duplicates are possible; they only
                        // repeat the same changes below.
                        foreach (ObjectId id in ss.GetObjectIds())
                        {
                            Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                            /// 将实体所在图层的ID添加到图层ID的数组中 ///
                            ids.Add(ent.LayerId);
                        }
                        LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        foreach (ObjectId ltrId in lt)
                        {  
                                LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);
                                // Each layer record is compared against every collected layer id.
                                foreach (ObjectId id1 in ids) 
                                {
                                    if (id1 == ltrId)
                                    {
                                        // The layer is unlocked before being switched off.
                                        if (ltr.IsLocked) ltr.IsLocked = false;
                                        // A current layer cannot be frozen, so the current layer
                                        // is first moved to "0". If "0" is itself selected and
                                        // current, it stays current: it is turned off but not
                                        // frozen.
                                        if (ltrId == db.Clayer)
                                        {
                                            EntityHelpers.SetCurrentLayer(db, "0");
                                        }
                                        ltr.IsOff = true;
                                        // Re-read after the possible change of current layer, so a
                                        // layer that was current a moment ago can now be frozen.
                                        if (ltrId != db.Clayer) ltr.IsFrozen = true;
                                    }
                                }   
                            
            }
                        trans.Commit();
                    }
                }
                else
                {
                    // Without a preselection the command only prints this message.
                    ed.WriteMessage("消息:请选择实体！");
                }
            }
        }

        /// <summary>
        /// 图层开关控制--开
        /// </summary>
        [CommandMethod("EIXCXSH", CommandFlags.UsePickSet)]
        public static void IsolateSelectedLayers()
        {
            // Returns at once when flag 568 is set.
            if (Config.StringTable.GetFlag(568)) { return; }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            // With a preselection, only the selected entities' layers stay visible. Without one,
            // every layer is turned back on.
            PromptSelectionResult psr = ed.SelectImplied();
            if (psr.Status == PromptStatus.OK)
            {
                #region
                List<ObjectId> ids = new List<ObjectId>();
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet ss = psr.Value;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                        ids.Add(ent.LayerId);
                    }
                    LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                    foreach (ObjectId ltrId in lt)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);

                        try
                        {
                            // Every layer is first turned off, including the current one.
                            ltr.IsOff = true;
                        }
                        catch (System.Exception)
                        {

                            throw;
                        }
                        // Layers holding a selected entity are then turned back on and thawed, so
                        // the net result is that only those layers show.
                        foreach (ObjectId id1 in ids)
                        {
                            if (id1 == ltrId)
                            {
                                try
                                {
                                    ltr.IsOff = false;
                                    ltr.IsFrozen = false;
                                }
                                catch (System.Exception)
                                {

                                    throw;
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
            }
            #endregion
            else
            {
                // No preselection: restores visibility of every layer.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                    foreach (ObjectId ltrId in lt)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);
                        // Failures are reported per layer in a message box and the loop moves on,
                        // so one bad layer does not stop the rest.
                        try
                        {
                            ltr.IsOff = false;
                        }
                        catch (System.Exception e)
                        {
                            System.Windows.Forms.MessageBox.Show(e.Message + "(消息:图层开关状态打开时出现问题：" + ltr.Name);
                        }
                        try
                        {
                            // The current layer is skipped for the frozen flag, as in
                            // TurnAllLayersOn.
                            if(ltrId != db.Clayer) ltr.IsFrozen = false;
                        }
                        catch (System.Exception e)
                        {
                            System.Windows.Forms.MessageBox.Show(e.Message + "(消息:图层开关冻结打开时出现问题：" + ltr.Name);
                        }
                    }
                    tr.Commit();
                }
            }
            // Reached on both paths: after the layer changes, the same xref bind and message as
            // BindXrefs are queued.
            doc.SendStringToExecute("(vl-cmdf \"-xref\" \"bind\" \"*\" \"n\") ", false, false, false);
            doc.SendStringToExecute("(princ \"消息:底图已转换静态！\")", false, false, true);
        }
        /// <summary>
        /// 图层加锁命令
        /// </summary>
        [CommandMethod("EIXCSD", CommandFlags.UsePickSet)]
        public static void LockSelectedLayers()
        {
            // Locks the layers of the preselected entities. Returns at once when flag 572 is set.
            if (Config.StringTable.GetFlag(572)) { return; }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            PromptSelectionResult psr = ed.SelectImplied();
            if (psr.Status == PromptStatus.OK)
            {
                #region 加锁
                /// 创建一个ID数组 ///
                List<ObjectId> ids = new List<ObjectId>();
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet ss = psr.Value;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                        ids.Add(ent.LayerId);
                    }
                    LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                    foreach (ObjectId ltrId in lt)
                    {
                        LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);
                        foreach (ObjectId id1 in ids)
                        {
                            if (id1 == ltrId)
                            {
                                // Only the lock flag changes; visibility and freeze state are
                                // untouched.
                                ltr.IsLocked = true;

                            }
                        }

                    }
                    trans.Commit();
                }
                #endregion
            }
            else
            {
                // Without a preselection nothing is locked.
                ed.WriteMessage("消息:请选择实体！");
            }
        }
        /// <summary>
        /// 图层解锁命令
        /// </summary> 
        [CommandMethod("EIXCJS", CommandFlags.UsePickSet)]
        public static void UnlockSelectedLayers()
        {
            // Unlocks the layers of the preselected entities. Runs only when flag 576 is set.
            if (Config.StringTable.GetFlag(576))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                PromptSelectionResult psr = ed.SelectImplied();
                if (psr.Status == PromptStatus.OK)
                {
                    #region 解锁
                    /// 创建一个ID数组 ///
                    List<ObjectId> ids = new List<ObjectId>();
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet ss = psr.Value;
                        foreach (ObjectId id in ss.GetObjectIds())
                        {
                            Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                            ids.Add(ent.LayerId);
                        }
                        LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        foreach (ObjectId ltrId in lt)
                        {
                            LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);
                            foreach (ObjectId id1 in ids)
                            {
                                if (id1 == ltrId)
                                {
                                    // Layers that hold no selected entity keep their lock state.
                                    ltr.IsLocked = false;
                                }
                            }
                        }
                        trans.Commit();
                    }
                    #endregion
                }
                else
                {
                    ed.WriteMessage("消息:请选择实体！");
                }
            }
        }

        /// <summary>
        /// 锁定未选实体所在的图层
        /// </summary>
        [CommandMethod("EIXCFS", CommandFlags.UsePickSet)]
        public static void LockUnselectedLayers()
        {
            // Locks every layer except those holding a preselected entity. Runs only when flag 580
            // is set.
            if (Config.StringTable.GetFlag(580))
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                Editor ed = doc.Editor;
                if (DrawingSettings.CommandsLocked == 1)
                {
                    ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                    return;
                }
                PromptSelectionResult psr = ed.SelectImplied();
                if (psr.Status == PromptStatus.OK)
                {
                    #region 加锁
                    /// 创建一个ID数组 ///
                    List<ObjectId> ids = new List<ObjectId>();
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet ss = psr.Value;
                        foreach (ObjectId id in ss.GetObjectIds())
                        {
                            Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                            ids.Add(ent.LayerId);
                        }
                        LayerTable lt = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        foreach (ObjectId ltrId in lt)
                        {
                            LayerTableRecord ltr = (LayerTableRecord)ltrId.GetObject(OpenMode.ForWrite);
                            // Each layer is locked first, then unlocked below if it matches a
                            // selected entity's layer. Example: entities on layers A and B
                            // selected from A, B, C leaves only C locked.
                            ltr.IsLocked = true;
                            foreach (ObjectId id1 in ids)
                            {
                                if (id1 == ltrId)
                                {
                                    // This runs after the blanket lock, so the selected layers end
                                    // up unlocked even if they were locked before.
                                    ltr.IsLocked = false;
                                }
                            }
                        }
                        trans.Commit();
                    }
                    #endregion
                }
                else
                {
                    ed.WriteMessage("消息:请选择实体！");
                }
            }
        }
    }
}
