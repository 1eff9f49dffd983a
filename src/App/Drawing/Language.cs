namespace App.Drawing
{
    /// <summary>
    /// 标注命令的提示文字
    /// </summary>
    internal static class Language
    {
        internal const string Specify_first_origin = "\n指定第一条尺寸界线原点:";
        internal const string Specify_second_origin = "\n指定第二条尺寸界线原点:";
        internal const string Dimension_position = "\n指定尺寸线位置:";
        internal const string Select_first_line = "\n选择第一条直线:";
        internal const string Must_select_line = "\n必须选择直线或多段线。";
        internal const string Select_second_line = "\n选择第二条直线:";
        internal const string Select_aligned_dimensions = "\n选择要对齐的标注:";
    }
}
