using System;
using System.IO;
using System.Windows.Forms;
using App.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.EditorInput;
using Xunit;

namespace BELTENIA.Tests
{
    // The editing commands (EditCommands) and the other commands of CadCommands, run from scripts.
    public class EditingCommandTests
    {
        private static readonly string[] Square = { "PLINE", "0,0", "1000,0", "1000,500", "0,500", "C" };

        // Copies placed from the base point, the next round from the copies; F rotates the copies +90°.
        [Fact]
        public void EichjfzhPlacesChainedCopiesAndRotatesByKeyword()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "", "EICHJFZH", "W -10,-10 110,10", "0,0", "200,0", "F", "300,0", "");
            Assert.Contains("(0,0,0)-(100,0,0)", output);
            Assert.Contains("(200,0,0)-(300,0,0)", output);
            Assert.Contains("(300,0,0)-(300,100,0)", output);
            Assert.Contains("Command: ESC", output);
        }

        // Esc at the scale (D) or angle (R) prompt leaves the copy as it is.
        [Theory]
        [InlineData("D")]
        [InlineData("R")]
        public void EichjfzhEscAtTheScaleOrAnglePromptSkipsThatStep(string keyword)
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "", "EICHJFZH", "W -10,-10 110,10", "0,0", keyword, "ESC", "200,0", "");
            Assert.Contains("(200,0,0)-(300,0,0)", output);
        }

        // Keywords answered while dragging leave no keyboard hook of the jig installed: two new hooks take the same handles
        // after the command as before it.
        [Fact]
        public void EichjfzhKeywordsLeaveNoKeyboardHookInstalled()
        {
            HostRun.Load();
            KeyboardHookProcedure procedure = (code, wParam, lParam) => 0;
            Func<string> twoHooks = () =>
            {
                int first = KeyboardHook.SetWindowsHookEx(2, procedure, IntPtr.Zero, 0);
                int second = KeyboardHook.SetWindowsHookEx(2, procedure, IntPtr.Zero, 0);
                KeyboardHook.UnhookWindowsHookEx(first);
                KeyboardHook.UnhookWindowsHookEx(second);
                return first + " " + second;
            };
            string before = twoHooks();
            HostRun.RunOpen("LINE", "0,0", "100,0", "", "EICHJFZH", "W -10,-10 110,10", "0,0", "Z", "S", "200,0", "");
            Assert.Equal(before, twoHooks());
        }

        // A key named by a jig keyword is typed as that keyword and Enter; other keys pass on.
        [Fact]
        public void KeyboardHookTypesTheKeywordOfItsKey()
        {
            HostRun.Load();
            Assert.Equal(1, new KeyboardHook().KeyboardHookProc(0, (int)Keys.F, IntPtr.Zero));
            Assert.Equal(0, new KeyboardHook().KeyboardHookProc(0, (int)Keys.Q, IntPtr.Zero));
            PromptResult typed = Application.DocumentManager.MdiActiveDocument.Editor.GetString("?");
            Assert.Equal("f", typed.StringResult);
        }

        [Theory]
        [InlineData(new[] { "PLINE", "0,0", "1000,0", "1000,500", "0,500", "C" }, "1000,250", "1110,260", "closed (0,0) (1100,0) (1100,500) (0,500)")]
        [InlineData(new[] { "LINE", "0,0", "1000,0", "" }, "500,0", "510,60", "(0,50,0)-(1000,50,0)")]
        [InlineData(new[] { "TEXT", "0,0", "100", "0", "ABC" }, "0,0", "300,100", "\"ABC\" at (300,100,0)")]
        [InlineData(new[] { "DIMLINEAR", "0,0", "1000,0", "500,300" }, "500,300", "520,400", "(0,0,0)-(1000,0,0) line=(500,400,0)")]
        public void EichlshDragsEachKindOfEntity(string[] drawing, string pick, string to, string expected)
        {
            Assert.Contains(expected, HostRun.RunOpen(drawing, "EICHJLSH", pick, to));
        }

        [Fact]
        public void EizjddInsertsAVertexAndDragsIt()
        {
            Assert.Contains("closed (0,0) (500,-200) (1000,0) (1000,500) (0,500)", HostRun.RunOpen(Square, "EIZJDD", "500,0", "500,-200"));
        }

        // A pick on the closing segment after a pick on another segment inserts the vertex in the closing segment.
        [Fact]
        public void EizjddInsertsInTheClosingSegmentOfAClosedPolyline()
        {
            Assert.Contains("closed (0,0) (500,-200) (1000,0) (1000,500) (0,500) (-200,250)", HostRun.RunOpen(Square, "EIZJDD", "500,0", "500,-200", "EIZJDD", "0,250", "-200,250"));
        }

        [Fact]
        public void EixbddxRebuildsLinesAsPolylines()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "100,50", "", "EIXBDDX", "W -10,-10 110,60");
            Assert.Contains("LWPOLYLINE  layer=0  color=BYLAYER  (0,0) (100,0)", output);
            Assert.Contains("LWPOLYLINE  layer=0  color=BYLAYER  (100,0) (100,50)", output);
            Assert.DoesNotContain(" LINE ", output);
        }

        [Fact]
        public void EishchddRemovesTheVertexNearestThePick()
        {
            Assert.Contains("closed (0,0) (1000,500) (0,500)", HostRun.RunOpen(Square, "EISHCHDD", "1000,100"));
        }

        [Theory]
        [InlineData("0,0")]
        [InlineData("")]
        public void EiddxbhClosesAPolyline(string end)
        {
            Assert.Contains("closed (0,0) (1000,0) (1000,500) (0,500)", HostRun.RunOpen("PLINE", "0,0", "1000,0", "1000,500", "0,500", end, "", "EIDDXBH", "500,0"));
        }

        [Fact]
        public void EiddxqfSplitsAClosedPolylineInTwo()
        {
            string output = HostRun.RunOpen(Square, "EIDDXQF", "500,0", "500,0", "500,500");
            Assert.Contains("closed (500,0) (1000,0) (1000,500) (500,500)", output);
            Assert.Contains("closed (0,0) (500,0) (500,500) (0,500)", output);
        }

        // Points picked a little off the outline are taken at the nearest point of it.
        [Fact]
        public void EiddxqfSplitsAtPointsPickedBesideTheOutline()
        {
            string output = HostRun.RunOpen(Square, "EIDDXQF", "500,0", "50,4", "50,496");
            Assert.Contains("closed (50,0) (1000,0) (1000,500) (50,500)", output);
            Assert.Contains("closed (0,0) (50,0) (50,500) (0,500)", output);
        }

        // All texts, or a selection of them, clamped to a minimum and coloured.
        [Theory]
        [InlineData("allRadioButton=1", "", "\"15.0\"", "\"17.5\"")]
        [InlineData("skipCheckBox=1", "W -10,-10 100,50", "\"0.0\"", "\"7.5\"")]
        public void EishzjjAddsTheValueToNumericTexts(string mode, string selection, string first, string second)
        {
            string output = HostRun.RunOpen("TEXT", "0,0", "10", "0", "5", "TEXT", "0,100", "10", "0", "7.5", "TEXT", "0,200", "10", "0", "abc",
                "EISHZJJ", "DIALOG textBox1=" + (mode.StartsWith("all") ? "10" : "-20"), "DIALOG " + mode, "DIALOG perRowTextBox=1", "DIALOG click button1", selection);
            Assert.Contains(first + " at (0,0,0)", output);
            Assert.Contains(second + " at (0,100,0)", output);
            Assert.Contains("\"abc\" at (0,200,0)", output);
        }

        [Fact]
        public void EishzjjCancelledChangesNothing()
        {
            Assert.Contains("放弃修改！", HostRun.RunOpen("TEXT", "0,0", "10", "0", "5", "EISHZJJ", "DIALOG click button2"));
        }

        [Fact]
        public void EidxljJoinsPolylinesAndLinesIntoOneWidePolyline()
        {
            string output = HostRun.RunOpen("PLINE", "0,0", "100,0", "100,100", "", "PEDIT", "50,0", "W", "5", "LINE", "100,100", "0,100", "0,5", "", "EIDXLJ", "W -10,-10 110,110");
            Assert.Contains("LWPOLYLINE  layer=0  color=BYLAYER  (100,0) w=5/5 (0,0) w=5/5 (0,100) w=5/5 (100,100) w=5/5 (100,0) w=5/5", output);
            Assert.DoesNotContain(" LINE ", output);
        }

        // Lines alone are joined on their layer, not the current one.
        [Fact]
        public void EidxljJoinsLinesOnTheirLayer()
        {
            string output = HostRun.RunOpen("-LAYER", "线", "LINE", "0,0", "100,0", "100,100", "", "-LAYER", "0", "EIDXLJ", "W -10,-10 110,110");
            Assert.Contains("LWPOLYLINE  layer=线", output);
        }
        [Fact]
        public void EishchdxErasesShortLinesAndTwoVertexPolylines()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "5,0", "", "LINE", "0,100", "100,100", "", "PLINE", "0,200", "3,200", "", "EISHCHDX", "");
            Assert.Contains("共删除2条长度小于10的短线。", output);
            Assert.Contains("(0,100,0)-(100,100,0)", output);
            Assert.DoesNotContain("(0,0,0)-(5,0,0)", output);
            Assert.DoesNotContain("LWPOLYLINE", output);
        }

        // A short line on a locked layer is erased too.
        [Fact]
        public void EishchdxErasesOnALockedLayer()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "5,0", "", "SELECT 2,0", "EIXCSD", "EISHCHDX", "");
            Assert.Contains("共删除1条", output);
            Assert.DoesNotContain("(0,0,0)-(5,0,0)", output);
        }

        [Fact]
        public void EishzfzSortsNumericTextsOntoRangeLayers()
        {
            string output = HostRun.RunOpen("TEXT", "0,0", "10", "0", "5", "TEXT", "0,100", "10", "0", "15", "TEXT", "0,200", "10", "0", "30", "EISHZFZ", "10,20");
            Assert.Contains("TEXT  layer=0[5-10]  color=BYLAYER  \"5\"", output);
            Assert.Contains("TEXT  layer=0[10-20]  color=BYLAYER  \"15\"", output);
            Assert.Contains("TEXT  layer=0[20-30]  color=BYLAYER  \"30\"", output);
            Assert.Contains("  0[10-20]  color=1  linetype=Continuous  lineweight=LineWeight015", output);
        }

        [Fact]
        public void EidxlkOutlinesAWidePolyline()
        {
            string output = HostRun.RunOpen("PLINE", "0,0", "1000,0", "", "PEDIT", "500,0", "W", "100", "EIDXLK", "W -10,-100 1010,100");
            Assert.Contains("layer=注释  color=BYLAYER  closed (0,-50) (1000,-50) (1000,50) (0,50)", output);
        }

        // Two segments in a line: the outline's corner there is the offset vertex.
        [Fact]
        public void EidxlkOutlinesAWidePolylineWithSegmentsInALine()
        {
            string output = HostRun.RunOpen("PLINE", "0,0", "500,0", "1000,0", "", "PEDIT", "500,0", "W", "100", "EIDXLK", "W -10,-100 1010,100");
            Assert.Contains("layer=注释  color=BYLAYER  closed (0,-50) (500,-50) (1000,-50) (1000,50) (500,50) (0,50)", output);
        }

        // EIHTBL, EIXZCHX, t12 and t11 run with the gate shut; the gated commands do not.
        [Fact]
        public void UngatedCommandsRunWithTheGateShut()
        {
            string output = HostRun.RunShut("EIHTBL", "50", "LINE", "0,0", "5,0", "", "EISHCHDX");
            double scale = DrawingSettings.DrawingScale;
            DrawingSettings.DrawingScale = 100;
            Assert.Equal(50, scale);
            Assert.Contains("绘图比例已设置为:50", output);
            Assert.Contains("(0,0,0)-(5,0,0)", output);
        }

        [Fact]
        public void EihtblEscKeepsTheScale()
        {
            HostRun.Load();
            DrawingSettings.DrawingScale = 100;
            string output = HostRun.Run("EIHTBL", "ESC");
            double scale = DrawingSettings.DrawingScale;
            DrawingSettings.DrawingScale = 100;
            Assert.Equal(100, scale);
            Assert.Contains("绘图比例已设置为:100", output);
        }

        [Fact]
        public void EixzchxRemovesTheRegistryKeyAndPrintsTheVersion()
        {
            HostRun.Load();
            ToolkitHelpers.RegisterAppKeys();
            string key = ToolkitHelpers.GetAutoCadRegistryPath() + @"\ToolVendor.example\ZD_SRF_Account";
            string output = HostRun.Run("EIXZCHX");
            Assert.Null(Registry.CurrentUser.OpenSubKey(key));
            Assert.Contains("程序注册信息已清除。日期:" + DrawingSettings.LicenseStartStamp + " 版本:" + DrawingSettings.BuildId, output);
        }

        [Fact]
        public void EiddddddReportsModifiedObjects()
        {
            string output = HostRun.RunOpen("LINE", "0,0", "100,0", "", "EIdddddd", "EICHJLSH", "50,0", "60,100");
            Assert.Contains("数据库事件已注册", output);
            Assert.Contains("对象已修改", output.Substring(output.IndexOf("EICHJLSH")));
        }

        [Fact]
        public void T12PrintsTheHostAndItsSupportPath()
        {
            string output = HostRun.Run("t12");
            Assert.Contains("HostApplicationServices", output);
            Assert.Contains(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), output);
        }

        // A font file found on the support path is given with its folder; one not found is marked.
        [Fact]
        public void T11ListsTextStylesAndTheirFontFiles()
        {
            string font = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hztxt.shx");
            File.WriteAllText(font, "");
            HostRun.Run();
            using (Transaction t = HostRun.Db.TransactionManager.StartTransaction())
            {
                var styles = (TextStyleTable)t.GetObject(HostRun.Db.TextStyleTableId, OpenMode.ForWrite);
                styles.Add(new TextStyleTableRecord { Name = "HZ", FileName = "hztxt.shx" });
                t.Commit();
            }
            string output = HostRun.Continue("t11");
            File.Delete(font);
            Assert.Contains("Standard: txt.shx (未找到) ;", output);
            Assert.Contains("HZ: " + font + " ;", output);
        }
    }
}
