/*
 * Prepares the active AutoCAD drawing with a fixed set of layers, text styles and dimension
 * styles, and adds two commands that queue a string-table entry on the command line unless
 * commands are locked. Each setup method gets MdiActiveDocument and its Database on its own, then
 * passes that database to EntityHelpers along with literal numbers and string-table entries. In
 * this code the setup methods share no state with each other. Nearly every text is looked up in
 * Config.StringTable by integer index. The class carries a System.ComponentModel LicenseProvider
 * attribute that names TrialLicenseProvider, which LicenseManager consults when a license is
 * requested for this type. The two commands read the static DrawingSettings.CommandsLocked before
 * doing anything else.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System.ComponentModel;
using Autodesk.AutoCAD.Colors;
using App.Licensing;

namespace App.Drawing
{
    [LicenseProvider(typeof(TrialLicenseProvider))]
    static public partial class CadCommands
    {

        #region 处理方法
        /// <summary>
        /// Calls EnsureLayer once per line, in a fixed order, on the active drawing's database.
        /// Each call passes seven arguments: a name, a second string, a number, a LineWeight, a
        /// bool and a final string. The second string only ever comes from table entries 2528, 2564
        /// or 2612. The method takes no arguments, so it always works on whichever document is
        /// active when it runs. Its default access is private, so only code inside CadCommands can
        /// call it.
        /// </summary>
        static void CreateLayers()
        {
            #region 过程
            // When table flag 680 is set, the method returns before it even reads the active
            // document, so no layer in this list is touched. When the flag is clear, the calls run
            // top to bottom. If any call throws, the calls after it are not made.
            if (Config.StringTable.GetFlag(680))
            {
                return;
            }
            // MdiActiveDocument is the document that currently has focus. The layers go into that
            // drawing's Database only, not into any other open drawing.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            // Passes false as the sixth argument. The AnnotationLayer and KeyFifteen calls just
            // below also pass false; every other call in this list passes true.
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyEleven, Config.StringTable.Get(2528), 44, LineWeight.LineWeight025, false, Config.StringTable.Get(2532));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwelve, Config.StringTable.Get(2528), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(2536));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirteen, Config.StringTable.Get(2528), 6, LineWeight.LineWeight025, true, Config.StringTable.Get(2540));
            EntityHelpers.EnsureLayer(db, DrawingSettings.AnnotationLayer, Config.StringTable.Get(2528), 44, LineWeight.LineWeight025, false, Config.StringTable.Get(2544));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFifteen, Config.StringTable.Get(2528), 1, LineWeight.LineWeight025, false, Config.StringTable.Get(2548));
            EntityHelpers.EnsureLayer(db, DrawingSettings.TextLayer, Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2552));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventeen, Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2556));
            // This call and the next pass a literal empty string as the last argument. Every other
            // call here looks that argument up in the string table.
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyEighteen, Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, "");
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyNineteen, Config.StringTable.Get(2528), 2, LineWeight.LineWeight020, true, "");
            EntityHelpers.EnsureLayer(db, DrawingSettings.DimensionLayer, Config.StringTable.Get(2528), 3, LineWeight.LineWeight015, true, Config.StringTable.Get(2560));
            // CenterLineLayer is the only call whose second argument comes from entry 2564 rather
            // than 2528 or 2612.
            EntityHelpers.EnsureLayer(db, DrawingSettings.CenterLineLayer, Config.StringTable.Get(2564), 230, LineWeight.LineWeight015, true, Config.StringTable.Get(2568));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyTwo, Config.StringTable.Get(2528), 4, LineWeight.LineWeight020, true, Config.StringTable.Get(2572));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyThree, Config.StringTable.Get(2528), 3, LineWeight.LineWeight020, true, Config.StringTable.Get(2576));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyFour, Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2580));
            EntityHelpers.EnsureLayer(db, DrawingSettings.TitleLayer, Config.StringTable.Get(2528), 1, LineWeight.LineWeight050, true, Config.StringTable.Get(2584));
            EntityHelpers.EnsureLayer(db, DrawingSettings.PolylineLayer, Config.StringTable.Get(2528), 6, LineWeight.LineWeight025, true, Config.StringTable.Get(2588));
            EntityHelpers.EnsureLayer(db, DrawingSettings.SymbolLayer, Config.StringTable.Get(2528), 4, LineWeight.LineWeight015, true, Config.StringTable.Get(2592));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtyFour, Config.StringTable.Get(2528), 1, LineWeight.LineWeight015, true, Config.StringTable.Get(2596));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtyFive, Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2600));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtySix, Config.StringTable.Get(2528), 1, LineWeight.LineWeight015, true, Config.StringTable.Get(2604));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtySeven, Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2608));
            // This is the first call to use entry 2612 as the second argument. From here on, calls
            // use 2528 or 2612 one by one, so read each call itself rather than assuming it
            // matches its neighbours.
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyEight, Config.StringTable.Get(2612), 1, LineWeight.LineWeight050, true, Config.StringTable.Get(2616));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyTwentyNine, Config.StringTable.Get(2612), 53, LineWeight.LineWeight025, true, Config.StringTable.Get(2620));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirty, Config.StringTable.Get(2612), 200, LineWeight.LineWeight015, true, Config.StringTable.Get(2624));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyOne, Config.StringTable.Get(2528), 1, LineWeight.LineWeight050, true, Config.StringTable.Get(2628));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyTwo, Config.StringTable.Get(2528), 2, LineWeight.LineWeight050, true, Config.StringTable.Get(2632));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyThree, Config.StringTable.Get(2528), 252, LineWeight.LineWeight020, true, Config.StringTable.Get(2636));
            // LineWeight000 appears only here and in the KeyFortyEight call. All other calls use
            // LineWeight015, 020, 025 or 050.
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyFour, Config.StringTable.Get(2528), 55, LineWeight.LineWeight000, true, Config.StringTable.Get(2640));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyFive, Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2644));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtySix, Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2648));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtySeven, Config.StringTable.Get(2528), 210, LineWeight.LineWeight025, true, Config.StringTable.Get(2652));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyEight, Config.StringTable.Get(2528), 252, LineWeight.LineWeight020, true, Config.StringTable.Get(2656));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyThirtyNine, Config.StringTable.Get(2528), 2, LineWeight.LineWeight050, true, Config.StringTable.Get(2660));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyForty, Config.StringTable.Get(2528), 253, LineWeight.LineWeight025, true, Config.StringTable.Get(2664));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyOne, Config.StringTable.Get(2612), 3, LineWeight.LineWeight050, true, Config.StringTable.Get(2668));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyTwo, Config.StringTable.Get(2528), 7, LineWeight.LineWeight025, true, Config.StringTable.Get(2672));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyThree, Config.StringTable.Get(2528), 3, LineWeight.LineWeight050, true, Config.StringTable.Get(2676));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyFour, Config.StringTable.Get(2528), 253, LineWeight.LineWeight025, true, Config.StringTable.Get(2680));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyFive, Config.StringTable.Get(2612), 2, LineWeight.LineWeight050, true, Config.StringTable.Get(2684));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortySix, Config.StringTable.Get(2528), 253, LineWeight.LineWeight020, true, Config.StringTable.Get(2688));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortySeven, Config.StringTable.Get(2528), 1, LineWeight.LineWeight050, true, Config.StringTable.Get(2692));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyEight, Config.StringTable.Get(2528), 6, LineWeight.LineWeight000, true, Config.StringTable.Get(2696));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFortyNine, Config.StringTable.Get(2612), 5, LineWeight.LineWeight020, true, Config.StringTable.Get(2700));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventyNine, Config.StringTable.Get(2612), 4, LineWeight.LineWeight020, true, Config.StringTable.Get(2704));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFifty, Config.StringTable.Get(2528), 4, LineWeight.LineWeight020, true, Config.StringTable.Get(2708));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyEighty, Config.StringTable.Get(2612), 144, LineWeight.LineWeight020, true, Config.StringTable.Get(2712));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyOne, Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2716));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyTwo, Config.StringTable.Get(2528), 140, LineWeight.LineWeight050, true, Config.StringTable.Get(2720));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyThree, Config.StringTable.Get(2528), 4, LineWeight.LineWeight050, true, Config.StringTable.Get(2724));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyFour, Config.StringTable.Get(2528), 110, LineWeight.LineWeight050, true, Config.StringTable.Get(2728));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyFive, Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2732));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftySix, Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2736));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftySeven, Config.StringTable.Get(2528), 4, LineWeight.LineWeight050, true, Config.StringTable.Get(2740));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventySeven, Config.StringTable.Get(2528), 4, LineWeight.LineWeight020, true, Config.StringTable.Get(2744));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventySix, Config.StringTable.Get(2528), 2, LineWeight.LineWeight050, true, Config.StringTable.Get(2748));
            EntityHelpers.EnsureLayer(db, DrawingSettings.FixedTextLayer, Config.StringTable.Get(2528), 3, LineWeight.LineWeight020, true, Config.StringTable.Get(2752));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventyFive, Config.StringTable.Get(2528), 3, LineWeight.LineWeight020, true, Config.StringTable.Get(2756));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventyFour, Config.StringTable.Get(2528), 1, LineWeight.LineWeight050, true, Config.StringTable.Get(2760));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtyEight, Config.StringTable.Get(2528), 50, LineWeight.LineWeight020, true, Config.StringTable.Get(2764));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventy, Config.StringTable.Get(2528), 142, LineWeight.LineWeight020, true, Config.StringTable.Get(2768));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventyTwo, Config.StringTable.Get(2528), 7, LineWeight.LineWeight015, true, Config.StringTable.Get(2772));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtyNine, Config.StringTable.Get(2528), 152, LineWeight.LineWeight020, true, Config.StringTable.Get(2776));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventyOne, Config.StringTable.Get(2528), 212, LineWeight.LineWeight020, true, Config.StringTable.Get(2780));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySeventyThree, Config.StringTable.Get(2528), 2, LineWeight.LineWeight015, true, Config.StringTable.Get(2784));
            // This is the first layer whose name comes straight from the string table rather than
            // from a DrawingSettings field. Renaming such a layer means editing table entry 2788,
            // not DrawingSettings.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2788), Config.StringTable.Get(2528), 7, LineWeight.LineWeight020, true, Config.StringTable.Get(2792));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyEight, Config.StringTable.Get(2528), 3, LineWeight.LineWeight020, true, Config.StringTable.Get(2796));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeyFiftyNine, Config.StringTable.Get(2528), 183, LineWeight.LineWeight015, true, Config.StringTable.Get(2800));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixty, Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2804));
            EntityHelpers.EnsureLayer(db, DrawingSettings.KeySixtyOne, Config.StringTable.Get(2528), 4, LineWeight.LineWeight015, true, Config.StringTable.Get(2808));
            // From this call to the end of the list, every layer name is a string-table entry. The
            // name indices and the last-argument indices mostly climb by 4 from one call to the
            // next.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2812), Config.StringTable.Get(2528), 4, LineWeight.LineWeight050, true, Config.StringTable.Get(2816));
            // The name index 288 falls outside the 2788–3124 run used by the other table-named
            // layers, while its last argument, 2820, stays in sequence.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(288), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2820));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2824), Config.StringTable.Get(2528), 254, LineWeight.LineWeight015, true, Config.StringTable.Get(2828));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2832), Config.StringTable.Get(2528), 212, LineWeight.LineWeight015, true, Config.StringTable.Get(2836));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2840), Config.StringTable.Get(2528), 5, LineWeight.LineWeight020, true, Config.StringTable.Get(2844));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2848), Config.StringTable.Get(2528), 23, LineWeight.LineWeight015, true, Config.StringTable.Get(2852));
            // This call and the next three form two pairs. The same number and LineWeight (3 with
            // LineWeight025, then 7 with LineWeight050) are used once with entry 2528 and once
            // with entry 2612 as the second argument.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2856), Config.StringTable.Get(2528), 3, LineWeight.LineWeight025, true, Config.StringTable.Get(2860));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2864), Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2868));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2872), Config.StringTable.Get(2612), 3, LineWeight.LineWeight025, true, Config.StringTable.Get(2876));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2880), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2884));
            // Starts a six-call group: 6 with LineWeight020 and 11 with LineWeight015, both with
            // entry 2528; then 4 with LineWeight025 and 7 with LineWeight050, first with 2528 and
            // then with 2612. The next three groups repeat those numbers, LineWeights and second
            // arguments exactly. Only the name and last-argument indices change.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2888), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2892));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2896), Config.StringTable.Get(2528), 11, LineWeight.LineWeight015, true, Config.StringTable.Get(2900));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2904), Config.StringTable.Get(2528), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(2908));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2912), Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2916));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2920), Config.StringTable.Get(2612), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(2924));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2928), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2932));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2936), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2940));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2944), Config.StringTable.Get(2528), 11, LineWeight.LineWeight015, true, Config.StringTable.Get(2948));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2952), Config.StringTable.Get(2528), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(2956));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2960), Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2964));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2968), Config.StringTable.Get(2612), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(2972));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2976), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(2980));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2984), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(2988));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(2992), Config.StringTable.Get(2528), 11, LineWeight.LineWeight015, true, Config.StringTable.Get(2996));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3000), Config.StringTable.Get(2528), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(3004));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3008), Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(3012));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3016), Config.StringTable.Get(2612), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(3020));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3024), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(3028));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3032), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(3036));
            // The last argument here reuses entry 2948, the same one passed with the name from
            // entry 2944 one group earlier, instead of taking the next index in sequence.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3040), Config.StringTable.Get(2528), 11, LineWeight.LineWeight015, true, Config.StringTable.Get(2948));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3044), Config.StringTable.Get(2528), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(3048));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3052), Config.StringTable.Get(2528), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(3056));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3060), Config.StringTable.Get(2612), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(3064));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3068), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(3072));
            // The final group changes shape. After the 6 and 11 calls it has no 2528 pair. Instead
            // it uses entry 2612 for two pairs: 4 with LineWeight025 then 7 with LineWeight050,
            // and 5 with LineWeight025 then 7 with LineWeight050.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3076), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(3080));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3084), Config.StringTable.Get(2528), 11, LineWeight.LineWeight015, true, Config.StringTable.Get(3088));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3092), Config.StringTable.Get(2612), 4, LineWeight.LineWeight025, true, Config.StringTable.Get(3096));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3100), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(3104));
            // This call and the next reuse last-argument entries 3096 and 3104 from the two calls
            // just above. Each pair therefore shares that string while keeping distinct names.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3108), Config.StringTable.Get(2612), 5, LineWeight.LineWeight025, true, Config.StringTable.Get(3096));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3112), Config.StringTable.Get(2612), 7, LineWeight.LineWeight050, true, Config.StringTable.Get(3104));
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3116), Config.StringTable.Get(2528), 6, LineWeight.LineWeight020, true, Config.StringTable.Get(3120));
            // This is the last call. Because each layer gets its own call, adding a layer means
            // adding a line with all seven arguments in this same order.
            EntityHelpers.EnsureLayer(db, Config.StringTable.Get(3124), Config.StringTable.Get(2528), 2, LineWeight.LineWeight020, true, Config.StringTable.Get(3128));
            #endregion
        }
        /// <summary>
        /// Sets up six text styles on the active drawing through two EnsureTextStyle overloads.
        /// Four calls pass two ColorIndex values and a double; two pass a string-table entry and a
        /// double. Unlike CreateLayers, it has no early flag check, so every call is attempted
        /// whenever the method runs.
        /// </summary>
        static void CreateTextStyles()
        {
            #region 过程
            Document doc = Application.DocumentManager.MdiActiveDocument;  //AutoCAD中的图形文件文档
            // The database handle comes from the same active document, so styles land in the
            // drawing that has focus at call time.
            Database db = doc.Database;
            // The HZ, FS and SZ styles get identical arguments (ByBlock, Red, 0.7), so only the
            // name tells them apart.
            EntityHelpers.EnsureTextStyle(db, DrawingSettings.TextStyleHZ, ColorIndex.ByBlock, ColorIndex.Red, 0.7);
            EntityHelpers.EnsureTextStyle(db, DrawingSettings.TextStyleFS, ColorIndex.ByBlock, ColorIndex.Red, 0.7);
            EntityHelpers.EnsureTextStyle(db, DrawingSettings.TextStyleSZ, ColorIndex.ByBlock, ColorIndex.Red, 0.7);
            // TextStyleZM differs from the three calls above only in its first ColorIndex: White
            // instead of ByBlock.
            EntityHelpers.EnsureTextStyle(db, DrawingSettings.TextStyleZM, ColorIndex.White, ColorIndex.Red, 0.7);
            // This call and the next use the other overload, with a string from entry 3132 or 3136
            // in place of the two ColorIndex values. TextStyleST is the only style in this method
            // given 1.0 rather than 0.7.
            EntityHelpers.EnsureTextStyle(db, DrawingSettings.TextStyleST, Config.StringTable.Get(3132), 1.0);
            EntityHelpers.EnsureTextStyle(db, DrawingSettings.TextStyleHT, Config.StringTable.Get(3136), 0.7);
            #endregion
        }

        /// <summary>
        /// Sets up four dimension styles on the active drawing, each passing a single double after
        /// the style's name. Like CreateTextStyles, it runs without any flag check.
        /// </summary>
        static void CreateDimStyles()
        {
            #region 过程
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            // For the first three calls, the double is three times the number in the field name:
            // 25→75, 50→150, 100→300. DimStyle150 gets 375, which is 2.5 times 150.
            EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle25, 75.0);
            EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle50, 150.0);
            EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle100, 300.0);
            EntityHelpers.EnsureDimStyle(db, DrawingSettings.DimStyle150, 375.0);
            #endregion
        }
        #endregion
        #region 单试命令
        /// <summary>
        /// CommandMethod registers EISHK1 as an AutoCAD command that runs this static method. Users
        /// type the attribute's string, not the method name.
        /// </summary>
        [CommandMethod("EISHK1")]
        static public void ShortcutCommandOne()
        {
            #region 子命令环境
            // The command context is taken from the active document when the command starts. The
            // lock message and the queued string both go to this same document.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            // The editor comes from the same document, so the lock message appears on that
            // document's command line.
            Editor ed = doc.Editor;
            #endregion

            // Only the exact value 1 blocks the command; 0 or any other value lets it through.
            // CommandsLocked is a shared static, so setting it anywhere affects both commands
            // here.
            if (DrawingSettings.CommandsLocked == 1)
            {
                // Editor.WriteMessage adds no line break of its own, so line spacing depends on
                // the text stored in UnlicensedMessage.
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                // Returning here means nothing is queued for the command line.
                return;
            }

            // SendStringToExecute queues entry 3140 to run after this command returns; it does not
            // run it now. The three false flags mean the document is not activated, a pending
            // command in an inactive document is not wrapped up first, and the string is not
            // echoed.
            doc.SendStringToExecute(Config.StringTable.Get(3140), false, false, false);
        }


        /// <summary>
        /// Same structure as EISHK1. The only differences are the registered command name and the
        /// queued string, entry 3144.
        /// </summary>
        [CommandMethod("EISHK2")]
        static public void ShortcutCommandTwo()
        {
            #region 子命令环境
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            #endregion


            // Same lock test as in EISHK1. A value of 1 writes the message and stops before
            // anything is sent.
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            // The string is sent exactly as stored in entry 3144, with nothing appended. Any space
            // or newline the command line needs to finish the input must already be in the table
            // text.
            doc.SendStringToExecute(Config.StringTable.Get(3144), false, false, false);
        }
        #endregion


    }


}
