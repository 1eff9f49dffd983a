using System.Linq;
using App.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace BELTENIA.Tests
{
    // Layer commands: each job runs through the host on a drawing its script builds.
    public class LayerCommandTests
    {
        // Layers A (a line at y=0), B (a circle at 50,50) and C (a line at y=100); layer 0 current.
        private static readonly string[] Drawing =
        {
            "-LAYER", "A", "LINE", "0,0", "100,0", "",
            "-LAYER", "B", "CIRCLE", "50,50", "10",
            "-LAYER", "C", "LINE", "0,100", "100,100", "",
            "-LAYER", "0"
        };

        private static string Run(params string[] script) => HostRun.RunOpen(Drawing, script);

        private static string Layer(string name, string state) => "  " + name + "  color=7  linetype=Continuous  lineweight=ByLineWeightDefault  " + state;

        // The later of two keywords in a row gives the layer; Enter after a keyword ends the polyline.
        [Fact]
        public void EiddxDrawsAChainedPolylineOnTheLayerOfTheKeyword()
        {
            string output = Run("EIDDX", "0,0", "100,0", "fddk", "ddgd", "100,100", "200,100", "C", "EIDDX", "0,500", "100,500", "fddk", "");
            Assert.Contains("LWPOLYLINE  layer=图层31  color=BYLAYER  closed (0,0) w=16/16 (100,0) w=16/16 (100,100) w=16/16 (200,100) w=16/16", output);
            Assert.EndsWith("(100,500)", output.Split('\n').Single(l => l.Contains("(0,500)")).Replace(" w=16/16", "").Trim());
        }

        [Fact]
        public void EiddxEndsOnEnterAtTheFirstPoint()
        {
            string output = Run("EIDDX", "", "LINE", "0,0", "5,5", "");
            Assert.DoesNotContain("LWPOLYLINE", output);
            Assert.Contains("LINE  layer=0  color=BYLAYER  (0,0,0)-(5,5,0)", output);
        }

        [Fact]
        public void EitczhhDrawsTheLegendEnteredInTheDialog()
        {
            string output = Run("EITCZHH", "DIALOG groupsGrid=1,DASHED", "DIALOG saveConfigCheckBox=0", "DIALOG click button1");
            Assert.Contains("插入图例成功：颜色：1 线型：DASHED", output);
            Assert.Contains("TEXT  layer=0  color=BYLAYER  \"1 DASHED\" at (2200,-500,0)", output);
            Assert.Contains("LINE  layer=0  color=1  (0,-500,0)-(2000,-500,0)", output);
            Assert.Contains("图层28  color=1  linetype=DASHED", output);
        }

        // An empty text (EIWZ with nothing typed) has no extents: the legend is drawn below the rest.
        [Fact]
        public void EitczhhDrawsTheLegendBesideAnEmptyText()
        {
            string output = HostRun.RunOpen("EIWZ", "DIALOG textBox1=", "DIALOG click button1", "1000,-2000",
                "EITCZHH", "DIALOG groupsGrid=1,DASHED", "DIALOG saveConfigCheckBox=0", "DIALOG click button1");
            Assert.Contains("插入图例成功：颜色：1 线型：DASHED", output);
            Assert.Contains("LINE  layer=0  color=1  (0,0,0)-(2000,0,0)", output);
        }

        [Fact]
        public void EitczhhCancelledInsertsNothing()
        {
            string output = Run("EITCZHH", "DIALOG groupsGrid=1,DASHED", "DIALOG click button2");
            Assert.Contains("消息:插入取消！", output);
            Assert.DoesNotContain("插入图例成功", output);
        }

        [Fact]
        public void EitcqkTurnsOnThawsAndUnlocksEveryLayer()
        {
            string output = Run("SELECT 50,0", "EIXCGB", "SELECT 40,50", "EIXCSD", "EITCQK");
            Assert.Contains("消息:图层状态还原成功！", output);
            Assert.Contains(Layer("A", "on\n"), output.Replace("\r", ""));
            Assert.Contains(Layer("B", "on\n"), output.Replace("\r", ""));
        }

        [Fact]
        public void EixcgbTurnsOffAndFreezesTheSelectedObjectsLayers()
        {
            string output = Run("-LAYER", "A", "SELECT 50,0", "EIXCGB");
            Assert.Contains(Layer("A", "off  frozen"), output);
            Assert.Contains(Layer("0", "on  (current)"), output);
        }

        // An object on layer 0 while 0 is current: the layer is turned off; the current layer cannot be frozen.
        [Fact]
        public void EixcgbOnTheCurrentLayer0TurnsItOff()
        {
            string output = Run("LINE", "0,200", "100,200", "", "SELECT 50,200", "EIXCGB");
            Assert.DoesNotContain("; error", output);
            Assert.Contains(Layer("0", "off  (current)"), output);
        }

        [Fact]
        public void PickFirstCommandsAskForASelectionWhenThereIsNone()
        {
            string output = Run("EIXCGB", "EIXCSD", "EIXCJS", "EIXCFS");
            Assert.Equal(4, output.Split(new[] { "消息:请选择实体！" }, System.StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain("locked", output);
        }

        [Fact]
        public void EixcxshIsolatesTheSelectedObjectsLayers()
        {
            string output = Run("SELECT 50,0", "EIXCXSH");
            Assert.Contains(Layer("A", "on\n"), output.Replace("\r", ""));
            Assert.Contains(Layer("B", "off"), output);
            Assert.Contains(Layer("C", "off"), output);
        }

        [Fact]
        public void EixcxshWithoutSelectionTurnsLayersBackOn()
        {
            string output = Run("SELECT 50,0", "EIXCXSH", "EIXCXSH");
            Assert.DoesNotContain("; error:", output);
            Assert.Contains("底图已转换静态", output);
            Assert.Contains(Layer("B", "on\n"), output.Replace("\r", ""));
            Assert.Contains(Layer("0", "on  (current)"), output);
        }

        [Fact]
        public void EixcsdAndEixcjsLockAndUnlockTheSelectedObjectsLayers()
        {
            string output = Run("SELECT 50,0", "EIXCSD", "SELECT 40,50", "EIXCSD", "SELECT 50,0", "EIXCJS");
            Assert.Contains(Layer("A", "on\n"), output.Replace("\r", ""));
            Assert.Contains(Layer("B", "on  locked"), output);
        }

        [Fact]
        public void EixcfsLocksEveryOtherLayer()
        {
            string output = Run("SELECT 40,50", "EIXCFS");
            Assert.Contains(Layer("A", "on  locked"), output);
            Assert.Contains(Layer("B", "on\n"), output.Replace("\r", ""));
            Assert.Contains(Layer("0", "on  locked  (current)"), output);
        }

        [Fact]
        public void EixcdqMakesTheSelectedObjectsLayerCurrent()
        {
            Assert.Contains(Layer("B", "on  (current)"), Run("SELECT 40,50", "EIXCDQ"));
            Assert.Contains(Layer("0", "on  (current)"), Run("-LAYER", "A", "EIXCDQ"));
        }

        [Fact]
        public void EixcshchUnlocksTheLayersAndErasesWhatStandsOnThem()
        {
            string output = Run("SELECT 50,0", "EIXCSD", "SELECT 50,0", "EIXCSHCH");
            Assert.DoesNotContain("layer=A", output);
            Assert.Contains("CIRCLE  layer=B", output);
            Assert.Contains(Layer("A", "on\n"), output.Replace("\r", ""));
        }

        [Fact]
        public void EixcshchErasesOnTheLayersInsideBlocksToo()
        {
            Run("BLOCK", "BLK", "0,100", "C 0,90 100,110", "-LAYER", "C", "LINE", "0,200", "9,200", "", "SELECT 0,200", "EIXCSHCH");
            using (Transaction tr = HostRun.Db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)tr.GetObject(HostRun.Db.BlockTableId, OpenMode.ForRead);
                Assert.Empty((BlockTableRecord)tr.GetObject(blocks["BLK"], OpenMode.ForRead));
                tr.Commit();
            }
        }

        // Another layer being locked does not stop the erase on the selected objects' layers.
        [Fact]
        public void EixcshchErasesWhileAnotherLayerIsLocked()
        {
            string output = Run("SELECT 40,50", "EIXCSD", "SELECT 50,0", "EIXCSHCH");
            Assert.DoesNotContain("layer=A", output);
            Assert.Contains("CIRCLE  layer=B", output);
        }

        [Fact]
        public void EixcshchWithoutSelectionErasesNothing()
        {
            string output = Run("EIXCSHCH");
            Assert.Contains("未選取任何物件~", output);
            Assert.Contains("CIRCLE  layer=B", output);
        }

        [Fact]
        public void EitcgmRenamesThePickedObjectsLayer()
        {
            string output = Run("EITCGM", "50,0", "WALL");
            Assert.Contains("圖層:A 已更改為:WALL...", output);
            Assert.Contains("LINE  layer=WALL  color=BYLAYER  (0,0,0)-(100,0,0)", output);
        }

        [Fact]
        public void EitcgmEndsCleanlyOnEscOrEnter()
        {
            string output = Run("EITCGM", "ESC", "EITCGM", "50,0", "");
            Assert.Contains("未找到現行圖層...", output);
            Assert.Contains("LINE  layer=A  color=BYLAYER  (0,0,0)-(100,0,0)", output);
        }

        [Fact]
        public void EitcqzhAndEitchzhAddAPrefixAndASuffix()
        {
            string output = Run("EITCQZH", "50,0", "X-", "EITCHZH", "40,50", "-Z");
            Assert.Contains("LINE  layer=X-A", output);
            Assert.Contains("CIRCLE  layer=B-Z", output);
        }

        [Fact]
        public void EitchbMovesTheSelectionToThePickedObjectsLayer()
        {
            string output = Run("EITCHB", "50,0", "C 0,40 100,110");
            Assert.Contains("CIRCLE  layer=A", output);
            Assert.Contains("LINE  layer=A  color=BYLAYER  (0,100,0)-(100,100,0)", output);
        }

        [Fact]
        public void Eixftc1RemovesASuffixOrAPrefixAndMergesIntoAnExistingLayer()
        {
            string output = Run("-LAYER", "墙。旧", "LINE", "0,10", "9,10", "", "-LAYER", "X^A", "LINE", "0,20", "9,20", "", "-LAYER", "0",
                "EIXFTC1", "字尾", "EIXFTC1", "字首");
            Assert.Contains("墙。旧 ---> 墙", output);
            Assert.Contains("LINE  layer=墙  color=BYLAYER  (0,10,0)", output);
            Assert.Contains("LINE  layer=A  color=BYLAYER  (0,20,0)", output);
            Assert.DoesNotContain("X^A  color", output);
        }

        [Fact]
        public void EiczhtcMovesBlockReferencesToLayersNamedAfterTheBlockOrTo0()
        {
            string[] blocks = Drawing.Concat(new[] { "BLOCK", "BLK", "0,100", "C 0,90 100,110", "-LAYER", "C", "-INSERT", "BLK", "300,300", "-LAYER", "0" }).ToArray();
            Assert.Contains("INSERT  layer=B|BLK", HostRun.RunOpen(blocks, "EICZHTC", "所有圖層(A)"));
            Assert.Contains("INSERT  layer=0", HostRun.RunOpen(blocks, "EICZHTC", ""));
        }

        [Fact]
        public void EixfczhtcMergesBlockLayersAfterCreatingTheStandardLayers()
        {
            string output = Run("-LAYER", "B|窗", "LINE", "0,10", "9,10", "", "-LAYER", "0", "EIXFCZHTC", "-LAYER", "B|门", "LINE", "0,20", "9,20", "", "-LAYER", "0", "EIXFCZHTC2");
            Assert.Contains("LINE  layer=窗  color=BYLAYER  (0,10,0)", output);
            Assert.Contains("LINE  layer=门  color=BYLAYER  (0,20,0)", output);
            Assert.DoesNotContain("B|", output.Substring(output.IndexOf("Layers:")));
            Assert.Contains("  图层34  color=55  linetype=Continuous  lineweight=LineWeight000", output);
            Assert.Contains("  中心线  color=230  linetype=CENTER", output);
        }

        [Fact]
        public void EixfbdtcMergesDimensionLayersIntoTheirLastName()
        {
            string output = Run("-LAYER", "D|A$标注", "LINE", "0,10", "9,10", "", "-LAYER", "标注", "EIXFBDTC");
            Assert.Contains("LINE  layer=标注  color=BYLAYER  (0,10,0)", output);
            Assert.Contains("  标注  color=7  linetype=Continuous  lineweight=ByLineWeightDefault  on  (current)", output);
        }

        [Fact]
        public void Eishk1ZoomsToTheExtentsOfTheDrawing()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "", "CIRCLE", "50,50", "10", "EISHK1");
            Assert.Contains("Extents: (0,0,0)-(100,60,0)", output);
        }

        [Fact]
        public void Eishk2SavesTheDrawing()
        {
            string file = System.IO.Path.GetFullPath("Drawing1.dwg");
            System.IO.File.Delete(file);
            string output = Run("EISHK2");
            Assert.Contains("Saved " + file, output);
            Assert.Contains("CIRCLE  layer=B", System.IO.File.ReadAllText(file));
            System.IO.File.Delete(file);
        }

        // Another layer locked: what stands on the given layer is erased, the locked layer's objects stay.
        [Fact]
        public void DeleteEntitiesOnLayerErasesWhileAnotherLayerIsLocked()
        {
            Run("SELECT 40,50", "EIXCSD");
            ObjectId layerA;
            using (Transaction tr = HostRun.Db.TransactionManager.StartTransaction())
            {
                layerA = ((LayerTable)tr.GetObject(HostRun.Db.LayerTableId, OpenMode.ForRead))["A"];
                tr.Commit();
            }
            EntityExtensions.DeleteEntitiesOnLayer(layerA);
            string output = HostRun.Continue();
            Assert.DoesNotContain("LINE  layer=A", output);
            Assert.Contains("CIRCLE  layer=B", output);
        }

        [Fact]
        public void LayerCommandsStayClosedBehindTheGate()
        {
            string output = HostRun.RunShut("EITCGM", "EIXCDQ");
            Assert.DoesNotContain("目前圖層", output);
            Assert.Equal(2, output.Split(new[] { DrawingSettings.UnlicensedMessage }, System.StringSplitOptions.None).Length - 1);
        }
    }
}
