/*
 * Extension helpers that classify and parse drawing text, chain line geometry into ordered point
 * paths, and do small numeric and point calculations. The text classifiers look for marker strings
 * fetched from the shared string table through Get. They then split the text on fixed separator
 * characters and accept it only if every non-empty piece passes IsInteger. For chaining,
 * ChainPolylineVertices breaks polylines into temporary Line segments, and ChainLinesToPoints
 * grows one point list from them through AppendChainedLine. The static constructor runs a license
 * check before any member can be used.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using App.Licensing;
using static Config.StringTable;
namespace App.Drawing
{
    /// <summary>
    /// The attribute names the provider that LicenseManager.Validate consults in the static
    /// constructor.
    /// </summary>
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class ValueExtensions
    {
        /// <summary>
        /// Both sides are upper-cased, and the loop does not stop at the first hit. An empty list
        /// yields false, while an empty string in the list matches any input.
        /// </summary>
        public static bool ContainsAnyIgnoreCase(this string str1, List<string> strList) { bool containsAny = false; foreach (string s in strList) { if (str1.ToUpper().Contains(s.ToUpper())) { containsAny = true; } } return containsAny; }

        /// <summary>
        /// The pattern comes from the string table, and the input is trimmed before matching.
        /// IsNumeric performs the same test.
        /// </summary>
        public static bool IsNumericPattern(this string str) { var pattern = Get(1652); var regex = new Regex(pattern); return regex.IsMatch(str.Trim()); }

        /// <summary>
        /// Parsing uses NumberStyles.Any with the current culture. Any failure, including null
        /// input, is caught and turned into 0.
        /// </summary>
        public static double ParseDoubleOrZero(this string str) { try { return double.Parse(str, NumberStyles.Any); } catch (System.Exception ex) { ex.GetType(); return 0; } }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 2.5 gives 2
        /// and 3.5 gives 4. Values outside the int range throw OverflowException.
        /// </summary>
        public static int ToInt(this double d) { return System.Convert.ToInt32(d); }

        /// <summary>
        /// The trim call sits inside the try, so null input returns false instead of throwing.
        /// Decimals such as "12.0" fail the parse and return false.
        /// </summary>
        public static bool IsInteger(this string str) { try { System.Convert.ToInt32(str.Trim()); return true; } catch { return false; } }

        /// <summary>
        /// A string that fails IsInteger maps to 0, so callers cannot tell a literal "0" apart from
        /// invalid text.
        /// </summary>
        public static int ParseIntOrZero(this string str) { if (str.IsInteger()) return System.Convert.ToInt32(str.Trim()); else return 0; }

        /// <summary>
        /// The separator goes after every item except the last, so ["a","b","c"] with "," gives
        /// "a,b,c". An empty list gives "".
        /// </summary>
        public static string JoinWithSeparator(this List<string> strList, string c) { string s = ""; for (int i = 0; i < strList.Count; i++) { if (i != strList.Count - 1) s = s + strList[i] + c; else s += strList[i]; } return s; }

        public static string JoinWithSeparator(this List<int> strList, string c) { string s = ""; for (int i = 0; i < strList.Count; i++) { if (i != strList.Count - 1) s = s + strList[i].ToString() + c; else s += strList[i].ToString(); } return s; }

        /// <summary>
        /// Each piece that is not an integer becomes 0, so "1,x,3" gives [1,0,3]. An empty string
        /// still yields [0], because splitting "" returns one empty piece.
        /// </summary>
        public static List<int> SplitToInts(this string str, char c) { List<int> i1List = new List<int>(); string[] str2 = str.Trim().Split(c); for (int i = 0; i < str2.Length; i++) i1List.Add((str2[i]).ParseIntOrZero()); return i1List; }

        /// <summary>
        /// Blank input gives an empty list. Only the whole string is trimmed, not the pieces, so
        /// "a, b" gives ["a"," b"].
        /// </summary>
        public static List<string> SplitToStrings(this string str, char c) { List<string> sList = new List<string>(); string[] str2 = str.Trim() == "" ? new string[0] : str.Trim().Split(c); for (int i = 0; i < str2.Length; i++) sList.Add(str2[i]); return sList; }

        /// <summary>
        /// Each polyline becomes straight segments between consecutive vertices, so bulges are
        /// ignored and polylines with fewer than two vertices add nothing. The temporary Lines are
        /// disposed only after chaining has read their points.
        /// </summary>
        public static List<Point3d> ChainPolylineVertices(this List<Polyline> polys) { List<Autodesk.AutoCAD.DatabaseServices.Line> lines = new List<Autodesk.AutoCAD.DatabaseServices.Line>(); foreach (Polyline poly in polys) { int count = poly.NumberOfVertices; if (count == 2) { var pt1 = poly.GetPoint3dAt(0); var pt2 = poly.GetPoint3dAt(1); lines.Add(new Autodesk.AutoCAD.DatabaseServices.Line(pt1, pt2)); } else if (count > 2) { for (int j = 0; j < count - 1; j++) { var start = poly.GetPoint3dAt(j); var end = poly.GetPoint3dAt(j + 1); lines.Add(new Autodesk.AutoCAD.DatabaseServices.Line(start, end)); } } } var lines2 = ChainLinesToPoints(lines); foreach (var line in lines) line.Dispose(); return lines2; }

        /// <summary>
        /// The path starts with the first line, and the dictionary records the lines already used.
        /// There are Count-1 passes, and each pass picks the last unused line with an endpoint
        /// within tor of any collected point. For example, with (0,0)-(100,0) followed by
        /// (100,0)-(100,50), the result is [(0,0),(100,0),(100,50)]. AppendChainedLine is called
        /// with its own default tolerance, not tor.
        /// </summary>
        public static List<Point3d> ChainLinesToPoints(this List<Autodesk.AutoCAD.DatabaseServices.Line> lines, double tor = 10) { List<Point3d> newPts = new List<Point3d>(); Dictionary<Autodesk.AutoCAD.DatabaseServices.Line, Autodesk.AutoCAD.DatabaseServices.Line> dict = new Dictionary<Autodesk.AutoCAD.DatabaseServices.Line, Autodesk.AutoCAD.DatabaseServices.Line>(); if (lines.Count == 0) return newPts; else { newPts.Add(lines[0].StartPoint); newPts.Add(lines[0].EndPoint); dict.Add(lines[0], lines[0]); int len = lines.Count; for (int k = 0; k < len - 1; k++) { bool flag2 = false; int p = 0; for (int j = 0; j < lines.Count; j++) { foreach (var pt in newPts) { var ds = lines[j].StartPoint.DistanceTo(pt); var de = lines[j].EndPoint.DistanceTo(pt); if ((ds < tor || de < tor) && !dict.ContainsKey(lines[j])) { flag2 = true; p = j; } } } if (flag2) { newPts = newPts.AppendChainedLine(lines[p]); dict.Add(lines[p], lines[p]); } } return newPts; } }

        /// <summary>
        /// The list is changed in place and returned. The new point is prepended with a reverse,
        /// add, reverse sequence. The checks run in order: front against start, front against end,
        /// back against start, back against end. If no endpoint is within tol, the list is left
        /// unchanged.
        /// </summary>
        public static List<Point3d> AppendChainedLine(this List<Point3d> pts, Autodesk.AutoCAD.DatabaseServices.Line line, double tol = 10) { int len = pts.Count; if (len == 0) { pts.Add(line.StartPoint); pts.Add(line.EndPoint); return pts; } var pt1 = pts[0]; var pt2 = pts[len - 1]; if (pt1.DistanceTo(line.StartPoint) < tol) { pts.Reverse(); pts.Add(line.EndPoint); pts.Reverse(); } else if (pt1.DistanceTo(line.EndPoint) < tol) { pts.Reverse(); pts.Add(line.StartPoint); pts.Reverse(); } else if (pt2.DistanceTo(line.StartPoint) < tol) { pts.Add(line.EndPoint); } else if (pt2.DistanceTo(line.EndPoint) < tol) { pts.Add(line.StartPoint); } return pts; }

        /// <summary>
        /// Each item is trimmed before joining, and the comma is the default separator.
        /// </summary>
        public static string JoinTrimmed(this List<string> list, char c = ',') { string s = ""; int len = list.Count; for (int i = 0; i < len - 1; i++) { s = s + list[i].Trim() + c; } if (len > 0) s += list[len - 1].Trim(); return s; }

        public static string JoinWithSeparator(this int[] a, char c) { string s = ""; for (int i = 0; i < a.Length; i++) { if (i == 0) s += a[i].ToString(); else s = s + c + a[i].ToString(); } return s; }

        /// <summary>
        /// Whitespace-only text counts as blank, but null returns false.
        /// </summary>
        public static bool IsBlank(this string s) { if (s == null) return false; return string.IsNullOrEmpty(s.Trim()); }

        /// <summary>
        /// This is the population standard deviation, because it divides by Count. For [2,4] the
        /// mean is 3, so the result is sqrt(2/2) = 1. An empty list gives NaN from 0/0.
        /// </summary>
        public static double StandardDeviation(this List<double> list) { double sum = 0; foreach (var item in list) { sum += (item - list.Average()) * (item - list.Average()); } return Math.Sqrt(sum / list.Count); }

        /// <summary>
        /// The formula is 1 + n × deviation / mean, so [2,4] gives 1 + 3.5 × 1 / 3 ≈ 2.167. An
        /// empty list throws from Average.
        /// </summary>
        public static double ScaledDeviationRatio(this List<double> list, double n = 3.5) { return 1 + n * list.StandardDeviation() / list.Average(); }

        /// <summary>
        /// Counts UTF-16 code units above 255, which are characters outside Latin-1. A surrogate
        /// pair counts twice.
        /// </summary>
        public static int CountWideChars(this string str) { int count = 0; foreach (var item in str) { if (System.Convert.ToInt32(item) > 255) { count++; } } return count; }

        /// <summary>
        /// The comparison is strict, so a value exactly equal to the tolerance is not near zero.
        /// </summary>
        public static bool IsNearZero(this double d1, double d2 = 0.001) { if (Math.Abs(d1) < d2) return true; else return false; }

        public static bool IsWithin(this double d1, double d2, double d3 = 0.001) { if (Math.Abs(d1 - d2) < d3) return true; else return false; }

        /// <summary>
        /// Both lines are treated as unbounded in the XY plane, and the computed point has Z = 0.
        /// For example, (0,0)-(10,10) and (0,10)-(10,0) give slopes 1 and -1, so x = 10/2 = 5 and y
        /// = 5. Nearly parallel lines, with |sin| below 0.01, return the origin.
        /// </summary>
        public static Point3d IntersectionPoint(this Autodesk.AutoCAD.DatabaseServices.Line l1, Autodesk.AutoCAD.DatabaseServices.Line l2)
        {
            Point3d pt;
            var sp1 = l1.StartPoint; var ep1 = l1.EndPoint; var sp2 = l2.StartPoint; var ep2 = l2.EndPoint;
            // Slopes are computed before any branch is chosen, and a vertical line gives an
            // infinite or NaN slope. That is why the vertical cases are handled before the general
            // formula.
            var k1 = (ep1.Y - sp1.Y) / (ep1.X - sp1.X); var k2 = (ep2.Y - sp2.Y) / (ep2.X - sp2.X);
            // A shared endpoint is returned as is, keeping its Z, before any slope arithmetic
            // runs.
            if (Math.Abs(Math.Sin(l1.Angle - l2.Angle)) < 0.01) { pt = new Point3d(0, 0, 0); }
            else if (sp1 == sp2 || sp1 == ep2) { pt = sp1; }
            else if (ep1 == sp2 || ep1 == ep2) { pt = ep1; }
            else if (Math.Abs(sp1.X - ep1.X) < 1) { var rx7 = sp1.X; var ry7 = k2 * rx7 - k2 * sp2.X + sp2.Y; pt = new Point3d(rx7, ry7, 0); }
            else if (Math.Abs(sp2.X - ep2.X) < 1) { var rx8 = sp2.X; var ry8 = k1 * rx8 - k1 * sp1.X + sp1.Y; pt = new Point3d(rx8, ry8, 0); }
            else { var rx = (k1 * sp1.X - k2 * sp2.X - sp1.Y + sp2.Y) / (k1 - k2); var ry = k1 * rx - k1 * sp1.X + sp1.Y; pt = new Point3d(rx, ry, 0); }
            return pt;
        }

        /// <summary>
        /// The trimmed text must contain one of three stored markers. The original text is then
        /// split on '*', 'x' and 'X' into exactly two pieces, both integers.
        /// </summary>
        public static bool IsDimensionText(this string str) { string s = str.Trim(); if (!s.Contains(Get(1656)) && !s.Contains(Get(1660)) && !s.Contains(Get(1664))) return false; string[] strs = str.Split(new char[] { '*', 'x', 'X' }); if (strs.Length != 2) return false; if (strs[0].IsInteger() && strs[1].IsInteger()) return true; return false; }

        /// <summary>
        /// Compares the text before the first '=' with the stored key. Text without '=' is compared
        /// whole.
        /// </summary>
        public static bool IsKeyAssignment(this string str) { if (str.Trim().Split('=')[0] == Get(1668)) return true; else return false; }

        /// <summary>
        /// Exact, case-sensitive comparison of the trimmed text against eight stored strings.
        /// </summary>
        public static bool IsAffirmativeAnswer(this string str) { if (str.Trim() == Get(1672) || str.Trim() == Get(1676) || str.Trim() == Get(1680) || str.Trim() == Get(1684) || str.Trim() == Get(372) || str.Trim() == Get(1688)) return true; if (str.Trim() == Get(1692) || str.Trim() == Get(1696)) return true; return false; }

        public static bool IsBooleanAnswer(this string str) { var s = str.Trim(); if (s == Get(1700) || s == Get(1704) || s == Get(1708) || s == Get(1712)) return true; if (s == Get(1716) || s == Get(1720) || s == Get(1724)) return true; else return false; }

        /// <summary>
        /// Requires one stored marker and forbids another. Consecutive separators produce empty
        /// pieces, which are allowed, but any other non-integer piece rejects the text.
        /// </summary>
        public static bool IsNumericSequence(this string str) { bool isTrue = true; if (!str.Contains(Get(1728))) return false; if (str.Contains(Get(1732))) { return false; } string[] sArray = str.Trim().Split(new char[] { '\uE532', '(', ')', '（', '）', 'T', 'N', 'G', '/', '+', ';', '；', ' ' }); for (int i = 0; i < sArray.Length; i++) { if (!sArray[i].IsInteger() && sArray[i] != "") { isTrue = false; } } if (isTrue) return true; return false; }

        /// <summary>
        /// Without any of the four stored markers, every split piece must be an integer. Otherwise
        /// the bracket content must match the stored pattern and is exempt from the integer test.
        /// The bracket positions come from the larger of the first ASCII and full-width indices, so
        /// "a(bc)d" gives start 1, end 4 and content "bc".
        /// </summary>
        public static bool IsPairedDimension(this string str) { bool isTrue; string newStr; int start, end; isTrue = true; if (!str.Contains(Get(1728)) || !str.Contains(Get(1732))) return false; if (!str.Contains(Get(1736)) && !str.Contains(Get(1740)) && !str.Contains(Get(1744)) && !str.Contains(Get(1748))) { string[] sArray1 = str.Split(new char[] { '\uE532', '@', '(', ')', '（', '）', '+', ' ' }); foreach (var item in sArray1) { if (!item.IsInteger() && item != "") isTrue = false; } if (isTrue) return true; return false; } newStr = ""; start = Math.Max(str.IndexOf('('), str.IndexOf('（')); end = Math.Max(str.IndexOf(')'), str.IndexOf('）')); if (end <= start) return false; newStr = str.Substring(start + 1).Substring(0, end - start - 1); if (!newStr.MatchesStoredPattern()) { return false; } string[] sArray = str.Split(new char[] { '\uE532', '@', '(', ')', '（', '）', '+', ' ' }); for (int i = 0; i < sArray.Length; i++) { if (sArray[i] != newStr) { if (!sArray[i].IsInteger() && sArray[i] != "") { isTrue = false; } } } if (isTrue) return true; return false; }

        /// <summary>
        /// Applies the same three markers as IsDimensionText, but places no limit on the number of
        /// pieces.
        /// </summary>
        public static bool IsDimensionProduct(this string str)
        { bool isTrue = true; var s = str.Trim(); bool hasMark = (s.Contains(Get(1728)) || s.Contains(Get(1752))) && s.Contains(Get(1732)) && (s.Contains(Get(1660)) || s.Contains(Get(1664)) || s.Contains(Get(1656))); if (!hasMark) return false; string[] sArray = str.Trim().Split(new char[] { '\uE532', '\uE530', '@', 'X', 'x', '*' }); for (int i = 0; i < sArray.Length; i++) { if (!sArray[i].IsInteger() && sArray[i] != "") isTrue = false; } return isTrue; }

        public static string EmptyText(this string str)
        { return ""; }

        /// <summary>
        /// Requires two stored markers plus one of two others. The untrimmed text is then split
        /// with '/' added to the separators.
        /// </summary>
        public static bool IsSlashDimension(this string str)
        { bool isTrue = true; if (!str.Contains(Get(1728)) || !str.Contains(Get(1732)) || (!str.Contains(Get(1736)) && !str.Contains(Get(1744)))) return false; string[] sArray = str.Split(new char[] { '\uE532', '@', '(', ')', '（', '）', '/', ' ' }); for (int i = 0; i < sArray.Length; i++) { if (!sArray[i].IsInteger() && sArray[i] != "") isTrue = false; } if (isTrue) return true; return false; }

        /// <summary>
        /// Returns the second-to-last piece. Text ending in ')' leaves an empty last piece, so a
        /// tail like "/200)" splits to […,"200",""] and 200 is returned.
        /// </summary>
        public static int GetSlashDimensionValue(this string str)
        { if (str.IsSlashDimension()) { string[] sArray = str.Trim().Split(new char[] { '\uE532', '@', '(', ')', '（', '）', '/', ' ' }); return sArray[sArray.Length - 2].ParseIntOrZero(); } else return 0; }

        public static bool IsNumeric(this string str)
        { var pattern = Get(1652); var regex = new Regex(pattern); return regex.IsMatch(str.Trim()); }

        /// <summary>
        /// float.Parse uses the current culture, while IsNumeric checks only the stored pattern.
        /// </summary>
        public static float ParseFloatOrZero(this string str)
        { if (str.IsNumeric()) return float.Parse(str); else return 0; }

        /// <summary>
        /// 180 maps to π. The int overloads below give the same results, because Math.PI makes the
        /// arithmetic double.
        /// </summary>
        public static double DegreesToRadians(this double d)
        {
            return Math.PI * d / 180;
        }
        public static double RadiansToDegrees(this double d)
        {
            return 180 * d / Math.PI;
        }
        public static double DegreesToRadians(this int d)
        {
            return Math.PI * d / 180;
        }

        public static double RadiansToDegrees(this int d)
        {
            return 180 * d / Math.PI;
        }
        /// <summary>
        /// 判断点是否在直线内
        /// </summary>
        public static bool IsBetween(this Point2d pt, Point2d pt1, Point2d pt2)
        {
            // A point on the segment, endpoints included, has distance sums equal to the segment
            // length, e.g. 5 + 5 = 10 for (5,0) between (0,0) and (10,0).
            double d = pt.GetDistanceTo(pt1) + pt.GetDistanceTo(pt2);
            double d2 = pt1.GetDistanceTo(pt2);
            // The absolute 0.1 tolerance also accepts points slightly off the segment.
            if (Math.Abs(d - d2) < 0.1) return true;
            else return false;
        }

        public static double LineDistance(this Autodesk.AutoCAD.DatabaseServices.Line l, Autodesk.AutoCAD.DatabaseServices.Line line)
        { return 0; }

        /// <summary>
        /// 坐标偏移
        /// </summary>
        /// <param name="angle">角度值</param>
        /// <param name="dist">偏移量</param>
        public static Point3d OffsetByAngleAndDistance(this Point3d pt, double angle, double dist)
        {
            double[] arr;
            //点的移动；
            arr = new double[3];
            // The angle is counterclockwise from +X, so (0,0,z) offset at 90 by 5 gives about
            // (0,5,z).
            angle = angle * Math.PI / 180.0;//角度转成弧度；
            arr[0] = (pt[0]) + (dist * Math.Cos(angle));
            arr[1] = (pt[1]) + (dist * Math.Sin(angle));
            //图层z方向不变；
            arr[2] = pt[2];
            //返回
            return new Point3d(arr[0], arr[1], arr[2]);

        }
        /// <summary>
        /// 取中点
        /// </summary>
        public static Point3d Midpoint(Point3d pt, Point3d pt2)
        {
            return new Point3d(0.5 * (pt.X + pt2.X), 0.5 * (pt.Y + pt2.Y), 0.5 * (pt.Z + pt2.Z));
        }
        /// <summary>
        /// 取中点
        /// </summary>
        public static Point2d Midpoint(Point2d pt, Point2d pt2)
        {
            return new Point2d(0.5 * (pt.X + pt2.X), 0.5 * (pt.Y + pt2.Y));
        }
        /// <summary>
        /// 直线上的点,偏移距离n
        /// </summary>
        public static Point3d PointAlongLine(Point3d p1, Point3d p2, double n)
        {
            // Positive n measures from p1 and can extrapolate past p2. Zero or negative n measures
            // |n| back from p2. With p1 (0,0,0) and p2 (10,0,0), n = 3 gives (3,0,0), n = -3 gives
            // (7,0,0), and n = 0 gives p2.
            double dist, percent, length2;
            dist = Distance3d(p1, p2);
            if (n > 0) { length2 = n; }
            else
            {
                length2 = dist - Math.Abs(n);
            }
            // If p1 equals p2, dist is 0 and every coordinate comes out NaN.
            percent = length2 / dist;
            var dx = p2.X - p1.X;
            var dy = p2.Y - p1.Y;
            var dz = p2.Z - p1.Z;
            return new Point3d(p1.X + percent * dx, p1.Y + percent * dy, p1.Z + percent * dz);
        }
        /// <summary>
        /// 计算两点之间的距离
        /// </summary>
        public static double Distance3d(Point3d p1, Point3d p2)
        {
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y) + (p2.Z - p1.Z) * (p2.Z - p1.Z));
        }

        public static bool MatchesStoredPattern(this string str)
        {
            return Regex.IsMatch(str, Get(1756));
        }

        /// <summary>
        /// Runs once before the first use of any member. If Validate throws, the type stays
        /// unusable, and every later call fails with TypeInitializationException.
        /// </summary>
        static ValueExtensions()
        {
            LicenseManager.Validate(typeof(ValueExtensions));
        }
    }
}
