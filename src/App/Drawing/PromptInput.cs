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
        public static int PromptInt(string message, int defaultValue, bool allowZero, bool allowNegative)
        { var doc = Application.DocumentManager.MdiActiveDocument; var options = new PromptIntegerOptions(""); options.Message = Get(1760) + message; options.AllowZero = allowZero; options.AllowNegative = allowNegative; options.DefaultValue = defaultValue; var result = doc.Editor.GetInteger(options); if (result.Status == PromptStatus.OK) return result.Value; else return -1111; }
        public static double PromptDouble(string message, double defaultValue, bool allowZero, bool allowNegative)
        { var doc = Application.DocumentManager.MdiActiveDocument; var options = new PromptDoubleOptions(""); options.Message = Get(1760) + message; options.AllowZero = allowZero; options.AllowNegative = allowNegative; options.DefaultValue = defaultValue; var result = doc.Editor.GetDouble(options); if (result.Status == PromptStatus.OK) return result.Value; else return -1111; }
        public static Point3d PromptPoint(string message)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            PromptPointResult ppr;
            var PointOption = new PromptPointOptions(message);
            ppr = doc.Editor.GetPoint(PointOption);
            if (ppr.Status == PromptStatus.Cancel) return new Point3d(12345.6789, 12345, 12345); else
                return ppr.Value;
        }
        public static string PromptKeywordFromArray(string message, string[] keywords, bool allowNone = false)
        {
            var doc = Application.DocumentManager.MdiActiveDocument; var options = new PromptKeywordOptions(""); options.Message = Get(1760) + message;
            var i = 0;
            while (i < keywords.Length) //keywords为关键字列表，能输入多个关键字
            { options.Keywords.Add(keywords[i]); i++; }
            options.Keywords.Default = keywords[0]; //默认关键字设为第一个关键字，options.Keywords.Default应在options.Keywords.Add后
            options.AllowNone = allowNone;
            var result = doc.Editor.GetKeywords(options); return result.StringResult;
        }
        public static string PromptTwoKeywords(string message, string firstKeyword, string secondKeyword, bool allowNone = false)
        { var doc = Application.DocumentManager.MdiActiveDocument;var options = new PromptKeywordOptions(""); //新建一个KeyWord提示选项
            options.Message = Get(1760) + message; //设置KeyWord提示选项的Message属性，也就是当用户输入时所看到的提示
            options.Keywords.Add(firstKeyword); //添加第一个Keyword选项
            options.Keywords.Add(secondKeyword); //添加第二个Keyword选项
            options.Keywords.Default = firstKeyword; //设置默认的Keyword
            options.AllowNone = allowNone; //如果设置为假，则用户必须选择一个Keyword，用户不能直接按回车键，如果设置为真，则用户可以不选择Keyword即可退出Get方法，然后返回这个默认的Keyword。
            var result = doc.Editor.GetKeywords(options); return result.StringResult; }
        public static string PromptKeywordWithDefault(string message, string firstKeyword, string defaultKeyword, bool allowNone = false)
        { var doc = Application.DocumentManager.MdiActiveDocument;var options = new PromptKeywordOptions(message);options.Keywords.Add(firstKeyword);options.Keywords.Add(defaultKeyword);options.Keywords.Default = defaultKeyword;options.AllowNone = allowNone;var result = doc.Editor.GetKeywords(options); return result.StringResult; }
        public static string PromptString(string message, string defaultValue, bool allowSpaces = false)
        { var doc = Application.DocumentManager.MdiActiveDocument; var options = new PromptStringOptions(Get(1760) + message); options.DefaultValue = defaultValue; options.AllowSpaces = allowSpaces; var result = doc.Editor.GetString(options); if (result.Status == PromptStatus.OK) return result.StringResult; return Get(1764); }
        public static ObjectId PromptEntity(string message)
        { var doc = Application.DocumentManager.MdiActiveDocument; var selOption=new PromptEntityOptions(message); selOption.AllowObjectOnLockedLayer = true; var selResult = doc.Editor.GetEntity(selOption); if (selResult.Status == PromptStatus.OK) return selResult.ObjectId; else return ObjectId.Null; }

        static PromptInput()
        {
            LicenseManager.Validate(typeof(PromptInput));
        }
    }
}
