using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using App.Drawing;
using Xunit;

namespace BELTENIA.Tests
{
    // The drawing jigs, each run from a script through the host (one script line per jig sample).
    public class JigTests
    {
        private static string Run(double pageWidth, params string[] script)
        {
            HostRun.Load();
            double before = DrawingSettings.DrawingScale;
            DrawingSettings.DrawingScale = pageWidth;
            string output = HostRun.RunOpen(script);
            DrawingSettings.DrawingScale = before;
            return output;
        }

        private static void Listed(string output, params string[] lines)
        {
            foreach (string line in lines)
            {
                Assert.Contains(line, output);
            }
        }

        [Fact]
        public void EiyxDrawsAClosedCloudOutwardAroundTheCorners()
        {
            Listed(Run(100, "EIYX", "0,0", "1000,600"),
                "LWPOLYLINE  layer=注释  color=BYLAYER  closed ",
                "(1000,600) b=-0.6 w=0/45",
                "(1000,0) b=-0.6 w=",
                "(0,0) b=-0.6 w=",
                "(0,600) b=-0.6 w=");
        }

        [Fact]
        public void EiyxWithCornersCloserThan50DrawsNothing()
        {
            Assert.DoesNotContain("LWPOLYLINE", Run(100, "EIYX", "0,0", "30,20"));
        }

        [Fact]
        public void EiychbjPlacesOneSlashPerClickUntilEnter()
        {
            Listed(Run(100, "EIYCHBJ", "100,100", "200,200", ""),
                "  标注  color=3  linetype=Continuous  lineweight=LineWeight015  on",
                "LWPOLYLINE  layer=标注  color=BYLAYER  (32,32) w=32/32 (168,168) w=32/32",
                "LWPOLYLINE  layer=标注  color=BYLAYER  (132,132) w=32/32 (268,268) w=32/32");
        }

        [Fact]
        public void EidhDrawsACheckMarkAtThePoint()
        {
            Listed(Run(100, "EIDH", "1000,1000"), "LWPOLYLINE  layer=注释  color=BYLAYER  (750,1250) w=25/25 (1000,1000) w=25/25 (1500,1600) w=25/25");
        }

        [Fact]
        public void EijtDrawsALeaderWithAnArrowheadAtTheLastPoint()
        {
            Listed(Run(100, "EIJT", "0,0", "1000,0", "1000,1000", ""),
                "  符号  color=4  linetype=Continuous  lineweight=LineWeight015  on",
                "LWPOLYLINE  layer=符号  color=BYLAYER  (0,0) (1000,0) (1000,700) w=80/0 (1000,1000)");
        }

        [Fact]
        public void EidchxDrawsTheLineWithTwoTicksNearEachEnd()
        {
            Listed(Run(100, "EIDCHX", "0,0", "2000,0", ""),
                "LINE  layer=中心线  color=BYLAYER  (0,0,0)-(2000,0,0)",
                "LINE  layer=符号  color=BYLAYER  (200,150,0)-(200,-150,0)",
                "LINE  layer=符号  color=BYLAYER  (300,150,0)-(300,-150,0)",
                "LINE  layer=符号  color=BYLAYER  (1800,-150,0)-(1800,150,0)",
                "LINE  layer=符号  color=BYLAYER  (1700,-150,0)-(1700,150,0)");
        }

        [Fact]
        public void EipdxDrawsABreakLine()
        {
            Listed(Run(100, "EIPDX", "0,5000", "2000,5000", ""), "LWPOLYLINE  layer=符号  color=BYLAYER  (-70,5000) (966,5000) (983,5055) (1017,4945) (1034,5000) (2070,5000)");
        }

        [Fact]
        public void EipqxDrawsTheSectionMarksAndTheirLabels()
        {
            string output = Run(100, "EIPQX", "0,8000", "3000,8000", "");
            Listed(output,
                "  图名  color=1  linetype=Continuous  lineweight=LineWeight050  on",
                "LWPOLYLINE  layer=图名  color=BYLAYER  (-200,8000) w=30/30 (200,8000) w=30/30",
                "LWPOLYLINE  layer=图名  color=BYLAYER  (3200,8000) w=30/30 (2800,8000) w=30/30",
                "TEXT  layer=图名  color=BYLAYER  \"##.#\" at (-100,8100,0) align=(-100,8100,0) BottomLeft h=450 rot=0 wf=0.7",
                "TEXT  layer=图名  color=BYLAYER  \"##.#\" at (2900,8100,0) align=(2900,8100,0) BottomLeft h=450 rot=0 wf=0.7");
            Assert.DoesNotContain("] LINE  ", output);
        }

        [Fact]
        public void EidqbzhDrawsAnAlignedDimension()
        {
            Listed(Run(100, "EIDQBZH", "0,0", "1000,0", "500,300"), "DIMENSION  layer=标注  color=BYLAYER  aligned (0,0,0)-(1000,0,0) line=(500,300,0) text=1000");
        }

        // The cursor between the two points' heights gives a vertical dimension, else a horizontal one.
        [Theory]
        [InlineData("500,1000", "rotated 0 (0,0,0)-(1000,500,0) line=(500,1000,0) text=1000")]
        [InlineData("2000,200", "rotated 90 (0,0,0)-(1000,500,0) line=(2000,200,0) text=500")]
        public void EixxbzhDrawsAHorizontalOrVerticalDimensionByTheCursor(string cursor, string dimension)
        {
            Listed(Run(100, "EIXXBZH", "0,0", "1000,500", cursor), "DIMENSION  layer=标注  color=BYLAYER  " + dimension);
        }

        [Fact]
        public void EijdbzhMeasuresTheAngleBetweenTwoLines()
        {
            Listed(Run(100, "LINE", "0,0", "1000,0", "", "LINE", "0,0", "0,1000", "", "EIJDBZH", "500,0", "0,500", "300,300"), "angular (0,0,0)-(500,0,0) / (0,0,0)-(0,500,0) arc=(300,300,0) angle=90");
        }

        // Parallel lines drawn in opposite directions are parallel too: no infinite or NaN vertex.
        [Fact]
        public void EijdbzhOnParallelLinesOfOppositeDirections()
        {
            string output = Run(100, "LINE", "0,0", "1000,0", "", "LINE", "1000,500", "0,500", "", "EIJDBZH", "500,0", "500,500", "300,300");
            Assert.Contains("angular", output);
            Assert.DoesNotContain("NaN", output);
            Assert.DoesNotContain("Infinity", output);
        }

        // A polyline counts with the segment under the pick.
        [Fact]
        public void EijdbzhTakesThePickedPolylineSegment()
        {
            Listed(Run(100, "PLINE", "2000,0", "3000,0", "3000,1000", "", "LINE", "2500,200", "4500,200", "", "EIJDBZH", "3000,700", "4000,200", "3200,400"), "angular (3000,200,0)-(3000,700,0) / (3000,200,0)-(3500,200,0) arc=(3200,400,0) angle=90");
        }

        // A side only a little longer than the cloud's step is not overshot: no vertex lies outside the corners.
        [Fact]
        public void EiyxPlacesNoVertexBeyondTheCorners()
        {
            string output = Run(100, Enumerable.Repeat(new[] { "EIYX", "0,0", "404,404" }, 20).SelectMany(a => a).ToArray());
            foreach (Match m in Regex.Matches(output, @"\((-?[\d.]+),(-?[\d.]+)\) b="))
            {
                Assert.InRange(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 0, 404);
                Assert.InRange(double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), 0, 404);
            }
        }

        // The closing segment of a closed polyline counts as a line too.
        [Fact]
        public void EijdbzhTakesTheClosingSegmentOfAClosedPolyline()
        {
            Listed(Run(100, "PLINE", "0,0", "1000,0", "1000,1000", "0,1000", "C", "LINE", "100,200", "900,200", "", "EIJDBZH", "0,700", "500,200", "200,400"), "angular (0,200,0)-(0,700,0) / (0,200,0)-(500,200,0) arc=(200,400,0) angle=90");
        }

        // Enter at the selection prompt (nothing selected) ends the command cleanly.
        [Fact]
        public void EibzhqqWithNothingSelectedEndsCleanly()
        {
            string output = Run(100, "EIBZHQQ", "");
            Assert.DoesNotContain("; error", output);
            Assert.EndsWith("Model space:", output.TrimEnd());
        }

        [Fact]
        public void EibzhqqMovesTheSelectedDimensionLinesThroughThePoint()
        {
            Listed(Run(100, "EIDQBZH", "0,0", "1000,0", "500,300", "EIXXBZH", "0,0", "1000,500", "500,1000", "EIBZHQQ", "ALL", "5000,5000"),
                "aligned (0,0,0)-(1000,0,0) line=(5000,5000,0) text=1000",
                "rotated 0 (0,0,0)-(1000,500,0) line=(5000,5000,0) text=1000");
        }

        // The typed text is placed at the picked point and scaled by the drawing scale.
        [Fact]
        public void EiwzPlacesTheTypedTextScaledByTheDrawingScale()
        {
            Listed(Run(50, "EIWZ", "DIALOG textBox1=你好", "DIALOG click button1", "1000,2000"),
                "[dialog MultilineTextForm \"文字 ",
                "  文字  color=7  linetype=Continuous  lineweight=LineWeight020  on",
                "TEXT  layer=文字  color=BYLAYER  \"你好\" at (1000,2000,0) align=(1000,2000,0) BottomLeft h=150 rot=0 wf=0.7");
        }

        [Fact]
        public void EizhshwzPlacesTheTypedTextOnTheAnnotationLayer()
        {
            Listed(Run(100, "EIZHSHWZ", "DIALOG textBox1=注释X", "DIALOG click button1", "3000,2000"),
                "[dialog MultilineTextForm \"注释文字 ",
                "  注释  color=44  linetype=Continuous  lineweight=LineWeight025  on",
                "TEXT  layer=注释  color=BYLAYER  \"注释X\" at (3000,2000,0) align=(3000,2000,0) BottomLeft h=300 rot=0 wf=0.7");
        }

        // ESC at the first prompt (for the text jigs, at the jig after the dialog) ends the command and draws nothing.
        [Theory]
        [InlineData("EIYX")]
        [InlineData("EIYCHBJ")]
        [InlineData("EIDH")]
        [InlineData("EIJT")]
        [InlineData("EIDCHX")]
        [InlineData("EIPDX")]
        [InlineData("EIPQX")]
        [InlineData("EIDQBZH")]
        [InlineData("EIXXBZH")]
        [InlineData("EIJDBZH")]
        [InlineData("EIBZHQQ")]
        [InlineData("EIWZ")]
        [InlineData("EIZHSHWZ")]
        public void EscAtTheFirstPromptEndsTheCommandCleanly(string command)
        {
            string output = Run(100, command, "ESC");
            Assert.DoesNotContain("; error", output);
            Assert.EndsWith("Model space:", output.TrimEnd());
        }
    }
}
