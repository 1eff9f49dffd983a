using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace BELTENIA.Tests
{
    // Text, label and dimension tools and the clean-up commands, run from scripts.
    public class TextAndDimensionTests
    {
        private static readonly string[] ThreeTexts = { "TEXT", "0,0", "10", "0", "AAA", "TEXT", "3,100", "10", "30", "BBB", "TEXT", "200,4", "10", "0", "CCC" };

        // Adjoining dimensions fold into one, whichever the axis of the rotated dimensions.
        [Theory]
        [InlineData("DIMLINEAR", "0,0", "100,0", "50,-20", "100,0", "250,0", "150,-20", "rotated 0 (0,0,0)-(250,0,0)")]
        [InlineData("DIMLINEAR", "0,0", "0,100", "-20,50", "0,100", "0,180", "-20,150", "rotated 90 (0,0,0)-(0,180,0)")]
        [InlineData("DIMALIGNED", "0,0", "100,100", "40,70", "100,100", "200,200", "140,170", "aligned (0,0,0)-(200,200,0)")]
        public void EibzhhbMergesAdjoiningDimensions(string command, string a1, string a2, string a3, string b1, string b2, string b3, string merged)
        {
            string output = HostRun.RunOpen(command, a1, a2, a3, command, b1, b2, b3, "EIBZHHB", "ALL");
            Assert.Contains(merged, output);
            Assert.Single(output.Split('\n'), l => l.Contains("DIMENSION"));
        }

        // A dimension that does not adjoin the merged one is kept.
        [Fact]
        public void EibzhhbKeepsADimensionThatDoesNotAdjoin()
        {
            string output = HostRun.RunOpen("DIMLINEAR", "0,0", "100,0", "50,-20", "DIMLINEAR", "500,0", "600,0", "550,-20", "EIBZHHB", "ALL");
            Assert.Contains("rotated 0 (0,0,0)-(100,0,0)", output);
            Assert.Contains("rotated 0 (500,0,0)-(600,0,0)", output);
        }

        // A pick on anything but a linear or aligned dimension is refused.
        [Fact]
        public void EibzhdkSplitsADimensionAtEachPoint()
        {
            string output = HostRun.RunOpen("LINE", "0,100", "300,100", "", "DIMLINEAR", "0,0", "300,0", "150,-20", "EIBZHDK", "150,100", "150,0", "100,-20", "200,-20", "");
            Assert.Contains("选择要打断的标注: 150,100\n只能选择线性/对齐标注!", output);
            Assert.Contains("(200,0,0)-(100,0,0)", output);
            Assert.Contains("(100,0,0)-(0,0,0)", output);
            Assert.Contains("(300,0,0)-(200,0,0)", output);
            Assert.Contains("完成。", output);
        }

        // A horizontal aligned dimension is split at a point between its ends, not extended.
        [Fact]
        public void EibzhdkSplitsAHorizontalAlignedDimension()
        {
            string output = HostRun.RunOpen("DIMALIGNED", "0,0", "1000,0", "500,300", "EIBZHDK", "500,300", "400,0", "");
            Assert.Contains("aligned (0,0,0)-(400,0,0) line=(500,300,0) text=400", output);
            Assert.Contains("aligned (400,0,0)-(1000,0,0) line=(500,300,0) text=600", output);
        }

        [Fact]
        public void EiwzdqSnapsTextsToTheReferenceOnTheNearerAxis()
        {
            string output = HostRun.RunOpen(ThreeTexts, "EIWZDQ", "1,1");
            Assert.Contains("\"BBB\" at (0,100,0)", output);
            Assert.Contains("\"CCC\" at (200,0,0)", output);
        }

        [Fact]
        public void EiwzyzhGivesTextsThePickedRotation()
        {
            string output = HostRun.RunOpen(ThreeTexts, "EIWZYZH", "4,102");
            Assert.Equal(3, output.Split('\n').Count(l => l.Contains("h=10 rot=30")));
        }

        // A line on a locked layer does not stop the texts being aligned or turned.
        [Fact]
        public void EiwzdqAndEiwzyzhWithALineOnALockedLayer()
        {
            string[] locked = { "-LAYER", "A", "LINE", "0,-50", "100,-50", "", "-LAYER", "0", "SELECT 50,-50", "EIXCSD" };
            Assert.Contains("\"BBB\" at (0,100,0)", HostRun.RunOpen(locked.Concat(ThreeTexts).ToArray(), "EIWZDQ", "1,1"));
            Assert.Equal(3, HostRun.RunOpen(locked.Concat(ThreeTexts).ToArray(), "EIWZYZH", "4,102").Split('\n').Count(l => l.Contains("h=10 rot=30")));
        }

        [Fact]
        public void EiwzxchErasesDuplicateTexts()
        {
            string output = HostRun.RunOpen(ThreeTexts, "TEXT", "210,8", "10", "0", "CCC", "TEXT", "230,8", "10", "0", "CCC", "EIWZXCH");
            Assert.Contains("已删除1个重复文字。", output);
            Assert.DoesNotContain("at (210,8,0)", output);
            Assert.Contains("at (230,8,0)", output);
        }

        [Fact]
        public void EiwzhjRespacesTextsDownFromTheTopOne()
        {
            string output = HostRun.RunOpen(ThreeTexts, "EIWZHJ", "40");
            Assert.Contains("\"BBB\" at (3,100,0)", output);
            Assert.Contains("\"CCC\" at (200,60,0)", output);
            Assert.Contains("\"AAA\" at (0,20,0)", output);
        }

        [Theory]
        [InlineData("Circle", "CIRCLE  layer=符号  color=BYLAYER  center=(10.5,5,0) r=")]
        [InlineData("Rectangle", "LWPOLYLINE  layer=符号  color=BYLAYER  closed (-2.1,-1) (23.1,-1) (23.1,11) (-2.1,11)")]
        [InlineData("Ellipse", "ELLIPSE  layer=符号  color=BYLAYER  center=(10.5,5,0)")]
        public void EiwzjkFramesEveryText(string shape, string frame)
        {
            string output = HostRun.RunOpen("TEXT", "0,0", "10", "0", "AAA", "EIWZJK", shape);
            Assert.Contains(frame, output);
        }

        // On a line the text takes its angle turned upright; on a polyline that of the segment picked.
        [Theory]
        [InlineData("LINE", "100,100", "0,200", "", "50,150", "\"AAA\" at (50,153,0) h=10 rot=315")]
        [InlineData("PLINE", "300,0", "400,0", "400,100", "350,0", "\"AAA\" at (350,3,0) h=10 rot=0")]
        public void EiwzqxLaysTheTextAlongTheLine(string command, string p1, string p2, string p3, string pick, string placed)
        {
            string output = HostRun.RunOpen("TEXT", "0,0", "10", "0", "AAA", command, p1, p2, p3, "", "EIWZQX", "1,1", pick);
            Assert.Contains(placed, output);
        }

        [Fact]
        public void EishwzCopiesThePickedString()
        {
            string output = HostRun.RunOpen(ThreeTexts, "EISHWZ", "201,5");
            Assert.Equal(3, output.Split('\n').Count(l => l.Contains("\"CCC\"")));
        }

        // OK in the dialog leads to the insert; a dialog cancelled inserts nothing.
        [Theory]
        [InlineData(true, "TEXT  layer=文字  color=BYLAYER  \"你好\" at (100,100,0)")]
        [InlineData(false, "")]
        public void WenZiTcInsertsTheTextOfTheDialog(bool ok, string text)
        {
            string[] script = ok ? new[] { "WenZi_Tc", "DIALOG textBox1=你好", "DIALOG click button1", "100,100" } : new[] { "WenZi_Tc" };
            string output = HostRun.RunOpen(script);
            Assert.Contains("文字插入完成。", output);
            Assert.Equal(ok, output.Contains(" TEXT "));
            Assert.Contains(text, output);
        }

        [Fact]
        public void EiychwzDrawsALeaderWithTextAboveIt()
        {
            string output = HostRun.RunOpen("EIYCHWZ", "0,0", "100,0", "D", "DIALOG textBox1=引出", "DIALOG click button1");
            Assert.Contains("LWPOLYLINE  layer=符号  color=BYLAYER  (0,0) (100,0)", output);
            Assert.Contains("TEXT  layer=文字  color=BYLAYER  \"引出\"", output);
        }

        [Fact]
        public void EiychzhshLabelsThePolylineAtItsEnd()
        {
            string output = HostRun.RunOpen("EIYCHZHSH", "0,500", "100,600", "200,600", "", "DIALOG textBox1=标签", "DIALOG click button1");
            Assert.Contains("LWPOLYLINE  layer=注释  color=BYLAYER  (0,500) (100,600) (200,600)", output);
            Assert.Contains("\"标签\" at (200,600,0) align=(200,600,0) BottomRight", output);
        }

        [Fact]
        public void EitmDrawsTitleUnderlineCaptionAndScale()
        {
            string output = HostRun.RunOpen("EITM", "DIALOG textBox1=一层平面图", "DIALOG click button1", "1000,1000");
            Assert.Contains("TEXT  layer=图名  color=BYLAYER  \"一层平面图\" at (1000,1000,0)", output);
            Assert.Contains("LWPOLYLINE  layer=图名  color=BYLAYER  (990,960) w=30/30", output);
            Assert.Contains("\"平面图\" at (1000,620,0)", output);
            Assert.Contains("\"1:100\"", output);
        }

        // Enter at EIYCHZHSH's second point, Esc at EITM's insertion point: the command ends, drawing nothing.
        [Theory]
        [InlineData("EIYCHZHSH", "0,500", "")]
        [InlineData("EITM", "DIALOG click button1", "ESC")]
        public void UnansweredPointEndsTheCommand(string command, string first, string point)
        {
            string output = HostRun.RunOpen(command, first, point);
            Assert.DoesNotContain("; error", output);
            Assert.EndsWith("Model space:", output.TrimEnd());
        }

        // A keyword switches the category; at the end every line drawn goes to the last category's layer.
        [Fact]
        public void EizhxDrawsLinesOnTheLayerOfTheLastCategory()
        {
            string output = HostRun.RunOpen("EIZHX", "0,0", "100,0", "X", "200,0", "C", "300,0", "");
            Assert.Contains("[D/X/Z/C/G/H/K/L/P/A/B/Q/J]", output);
            Assert.Equal(3, output.Split('\n').Count(l => l.Contains("LINE  layer=图名")));
        }

        // Layer and colour go to every entity; the rest only to entities of the picked one's kind.
        [Theory]
        [InlineData("1,101", "\"AAA\" at (0,0,0) h=20 rot=45", "rotated 0 (0,300,0)-(100,300,0) line=(50,280,0) text=100")]
        [InlineData("50,300", "\"AAA\" at (0,0,0) h=10 rot=0", "aligned (0,400,0)-(100,500,0) line=(40,470,0) text=141.4214")]
        public void EishgshCopiesThePickedObjectsProperties(string pick, string text, string dimension)
        {
            string output = HostRun.RunOpen("TEXT", "0,0", "10", "0", "AAA", "-LAYER", "B", "TEXT", "0,100", "20", "45", "BBB",
                "DIMLINEAR", "0,300", "100,300", "50,280", "DIMALIGNED", "0,400", "100,500", "40,470", "-LAYER", "0", "EISHGSH", pick);
            Assert.Equal(4, output.Split('\n').Count(l => l.Contains("layer=B ")));
            Assert.Contains(text, output);
            Assert.Contains(dimension, output);
        }

        // With a pick-first set its entities are hidden; without one nothing is.
        [Fact]
        public void EishtycHidesThePickFirstSelection()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "", "LINE", "0,50", "100,50", "", "SELECT 50,0", "EISHTYC", "EISHTYC");
            Assert.Contains("hidden  (0,0,0)-(100,0,0)", output);
            Assert.Contains("BYLAYER  (0,50,0)-(100,50,0)", output);
        }

        // An entity on a locked layer is hidden too (its layer is unlocked), and another locked layer does not stop EISHTQX.
        [Fact]
        public void EishtycAndEishtqxOnLockedLayers()
        {
            string output = HostRun.RunOpen("-LAYER", "A", "LINE", "0,0", "100,0", "", "-LAYER", "B", "LINE", "0,50", "100,50", "", "-LAYER", "0",
                "SELECT 50,0", "EIXCSD", "SELECT 50,0", "EISHTYC");
            Assert.Contains("hidden  (0,0,0)-(100,0,0)", output);
            output = HostRun.Continue("SELECT 50,50", "EIXCSD", "EISHTQX");
            Assert.Contains("B  color=7  linetype=Continuous  lineweight=ByLineWeightDefault  on  locked", output);
            Assert.DoesNotContain("hidden", output);
        }

        [Fact]
        public void EishtqxShowsHiddenEntities()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "", "SELECT 50,0", "EISHTYC", "EISHTQX");
            Assert.DoesNotContain("hidden", output);
        }

        [Fact]
        public void EixxblSetsLinetypeScaleOne()
        {
            HostRun.RunOpen("LINE", "0,0", "100,0", "");
            using (Transaction t = HostRun.Db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)t.GetObject(HostRun.Db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)t.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                ((Entity)t.GetObject(ms.Cast<ObjectId>().First(), OpenMode.ForWrite)).LinetypeScale = 5;
                t.Commit();
            }
            Assert.Contains("ltscale=5", HostRun.Continue());
            Assert.DoesNotContain("ltscale", HostRun.Continue("EIXXBL"));
        }

        // Standard layers, text styles and dimension styles.
        [Fact]
        public void EibzhhStandardisesTheDrawing()
        {
            Assert.Contains("  标注  color=3", HostRun.RunOpen("EIBZHH"));
            using (Transaction t = HostRun.Db.TransactionManager.StartTransaction())
            {
                var styles = (TextStyleTable)t.GetObject(HostRun.Db.TextStyleTableId, OpenMode.ForRead);
                Assert.Equal("simsun.ttc", ((TextStyleTableRecord)t.GetObject(styles["ST"], OpenMode.ForRead)).FileName);
                var dimensions = (DimStyleTable)t.GetObject(HostRun.Db.DimStyleTableId, OpenMode.ForRead);
                Assert.Equal(75.0, ((DimStyleTableRecord)t.GetObject(dimensions["DIM-25"], OpenMode.ForRead)).Dimscale);
            }
        }
    }
}
