using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.ComponentModel;
using App.Licensing;
using static Config.StringTable;
namespace App.Drawing
{
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class PromptInput
    {
        public static int PromptInt(string str, int x, bool b1, bool b2)
        { var doc = Application.DocumentManager.MdiActiveDocument; var ir2 = new PromptIntegerOptions(""); ir2.Message = Get(1760) + str; ir2.AllowZero = b1; ir2.AllowNegative = b2; ir2.DefaultValue = x; var rInt = doc.Editor.GetInteger(ir2); if (rInt.Status == PromptStatus.OK) return rInt.Value; else return -1111; }
        public static double PromptDouble(string str, double n, bool b1, bool b2)
        { var doc = Application.DocumentManager.MdiActiveDocument; var ir2 = new PromptDoubleOptions(""); ir2.Message = Get(1760) + str; ir2.AllowZero = b1; ir2.AllowNegative = b2; ir2.DefaultValue = n; var rInt = doc.Editor.GetDouble(ir2); if (rInt.Status == PromptStatus.OK) return rInt.Value; else return -1111; }
        public static Point3d PromptPoint(string str)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            PromptPointResult ppr;
            var PointOption = new PromptPointOptions(str);
            ppr = doc.Editor.GetPoint(PointOption);
            if (ppr.Status == PromptStatus.Cancel) return new Point3d(12345.6789, 12345, 12345); else
                return ppr.Value;
        }
        public static string PromptKeywordFromArray(string str, string[] strArr, bool b = false)
        {
            var doc = Application.DocumentManager.MdiActiveDocument; var opt1 = new PromptKeywordOptions(""); opt1.Message = Get(1760) + str;
            var i = 0;
            while (i < strArr.Length) //strArr为关键字列表，能输入多个关键字
            { opt1.Keywords.Add(strArr[i]); i++; }
            opt1.Keywords.Default = strArr[0]; //默认关键字设为第一个关键字，opt1.Keywords.Default应在opt.Keywords.Add后
            opt1.AllowNone = b;
            var result1 = doc.Editor.GetKeywords(opt1); return result1.StringResult;
        }
        public static string PromptTwoKeywords(string str, string str1, string str2, bool b = false)
        { var doc = Application.DocumentManager.MdiActiveDocument;var opt1 = new PromptKeywordOptions(""); //新建一个KeyWord提示选项
            opt1.Message = Get(1760) + str; //设置KeyWord提示选项的Message属性，也就是当用户输入时所看到的提示
            opt1.Keywords.Add(str1); //添加第一个Keyword选项
            opt1.Keywords.Add(str2); //添加第二个Keyword选项
            opt1.Keywords.Default = str1; //设置默认的Keyword
            opt1.AllowNone = b; //如果设置为假，则用户必须选择一个Keyword，用户不能直接按回车键，如果设置为真，则用户可以不选择Keyword即可退出Get方法，然后返回这个默认的Keyword。
            var result = doc.Editor.GetKeywords(opt1); return result.StringResult; }
        public static string PromptKeywordWithDefault(string str, string str1, string str2, bool b = false)
        { var doc = Application.DocumentManager.MdiActiveDocument;var opt1 = new PromptKeywordOptions(str);opt1.Keywords.Add(str1);opt1.Keywords.Add(str2);opt1.Keywords.Default = str2;opt1.AllowNone = b;var result = doc.Editor.GetKeywords(opt1); return result.StringResult; }
        public static string PromptString(string str, string str1, bool b = false)
        { var doc = Application.DocumentManager.MdiActiveDocument; var opt1 = new PromptStringOptions(Get(1760) + str); opt1.DefaultValue = str1; opt1.AllowSpaces = b; var result = doc.Editor.GetString(opt1); if (result.Status == PromptStatus.OK) return result.StringResult; return Get(1764); }
        public static ObjectId PromptEntity(string str)
        { var doc = Application.DocumentManager.MdiActiveDocument; var selOption=new PromptEntityOptions(str); selOption.AllowObjectOnLockedLayer = true; var selResult = doc.Editor.GetEntity(selOption); if (selResult.Status == PromptStatus.OK) return selResult.ObjectId; else return ObjectId.Null; }

        static PromptInput()
        {
            LicenseManager.Validate(typeof(PromptInput));
        }
    }
}
