using System;
using System.Collections.Generic;
using System.ComponentModel;
using App.Licensing;
using adDb = Autodesk.AutoCAD.DatabaseServices;
using adEd = Autodesk.AutoCAD.EditorInput;
using adGe = Autodesk.AutoCAD.Geometry;

namespace App.Drawing
{
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class DrawingSettings
    {
        public static int BuildId;

        public static string ProductCode;

        public static string DonglePath;

        public static double ScaleFactor;

        public static int LicenseStartStamp;

        public static int LicenseEndStamp;

        public static string ServerUrl;

        public static string TrialEndDate;

        public static string ContactName;

        public static LicenseStatus CheckStatus;

        public static int CommandsLocked;

        public static int TrialEnded;

        public static string SettingsFolder;

        public static string ConfigFileName;

        public static string UnlicensedMessage;

        public static double DrawingScale;

        public static bool ShowBorders;

        public static int BaseTextHeight;

        public static double LineSpacing;

        public static string DimensionText;

        public static int OffsetX;

        public static int OffsetY;

        public static int OffsetZ;

        public static string LineCategory;

        public static string PolylineCategory;

        public static int PolylineWidth;

        public static List<string> LayerEntries;

        public static List<string> LayerFileLines;

        public static List<LayerInfo> Layers;

        public static List<TextStyleInfo> TextStyles;

        public static string LastText;

        public static bool TextAccepted;

        public static int SecondaryLanguageIndex;

        public static int PrimaryLanguageIndex;

        public static int DoubleClickMode;

        public static bool IsLocked;

        public static int EnterSwitchesBack;

        public static int EscSwitchesBack;

        public static int DoubleClickEdit;

        public static List<string> DrawingCommands;

        public static List<string> BlockCommands;

        public static List<string> StyleNames;

        public static List<string> TextCommands;

        public static List<string> AttributeCommands;

        public static List<string> SecondaryLanguageCommands;

        public static List<string> ColumnNames;

        public static DateTime TextDoubleClickedAt;

        public static DateTime TextRightDoubleClickedAt;

        public static bool TextDoubleClicked;

        public static bool TextRightDoubleClicked;

        public static int FormatEnabled;

        public static adGe.Point3d AnchorPoint;

        public static KeyboardMonitor KeyMonitor;

        public static DoubleClickMonitor MouseMonitor;

        public static MessageHook MessageHook;

        public static int MessageCount;

        public static IntPtr ModuleHandle;

        public static bool IsPointPicked;

        public static adEd.PromptPointResult FirstPickResult;

        public static adEd.PromptPointResult SecondPickResult;

        public static bool AskNewBasePoint;

        public static bool EraseSources;

        public static bool KeepCopying;

        public static bool MirrorAcrossVertical;

        public static bool MirrorAcrossHorizontal;

        public static bool IncludeHidden;

        public static bool AskCopyRotation;

        public static double CopyRotation;

        public static bool AskCopyScale;

        public static double CopyScale;

        public static float AddValue;

        public static string AddValueScope;

        public static int AddValueAccepted;

        public static int AddValueDecimals;

        public static int AddValueColorSet;

        public static int AddValueColor;

        public static int ClampToMinimum;

        public static int MinimumValue;

        public static int MergedCount;

        public static int FailedCount;

        public static string SourcePath;

        public static string TargetPath;

        public static SelectionFilterList FilterValues;

        public static string FilterText;

        public static double MinX;

        public static double MinY;

        public static double MinZ;

        public static string ExtraText;

        public static bool HasExtra;

        public static string NoteText;

        public static double NoteScale;

        public static bool HasNote;

        public static string CaptionText;

        public static int CaptionIndex;

        public static bool HasCaption;

        public static string SubtitleText;

        public static bool HasSubtitle;

        public static double TextHeight;

        public static string PrefixText;

        public static string SuffixText;

        public static int BufferSize;

        public static string DimStyle25;

        public static string DimStyle50;

        public static string DimStyle100;

        public static string DimStyle150;

        public static string TextStyleHZ;

        public static string TextStyleFS;

        public static string TextStyleSZ;

        public static string TextStyleZM;

        public static string TextStyleST;

        public static string TextStyleHT;

        public static string KeyEleven;

        public static string KeyTwelve;

        public static string KeyThirteen;

        public static string AnnotationLayer;

        public static string KeyFifteen;

        public static string TextLayer;

        public static string KeySeventeen;

        public static string KeyEighteen;

        public static string KeyNineteen;

        public static string DimensionLayer;

        public static string CenterLineLayer;

        public static string KeyTwentyTwo;

        public static string KeyTwentyThree;

        public static string KeyTwentyFour;

        public static string TitleLayer;

        public static string PolylineLayer;

        public static string SymbolLayer;

        public static string KeyTwentyEight;

        public static string KeyTwentyNine;

        public static string KeyThirty;

        public static string KeyThirtyOne;

        public static string KeyThirtyTwo;

        public static string KeyThirtyThree;

        public static string KeyThirtyFour;

        public static string KeyThirtyFive;

        public static string KeyThirtySix;

        public static string KeyThirtySeven;

        public static string KeyThirtyEight;

        public static string KeyThirtyNine;

        public static string KeyForty;

        public static string KeyFortyOne;

        public static string KeyFortyTwo;

        public static string KeyFortyThree;

        public static string KeyFortyFour;

        public static string KeyFortyFive;

        public static string KeyFortySix;

        public static string KeyFortySeven;

        public static string KeyFortyEight;

        public static string KeyFortyNine;

        public static string KeyFifty;

        public static string KeyFiftyOne;

        public static string KeyFiftyTwo;

        public static string KeyFiftyThree;

        public static string KeyFiftyFour;

        public static string KeyFiftyFive;

        public static string KeyFiftySix;

        public static string KeyFiftySeven;

        public static string KeyFiftyEight;

        public static string KeyFiftyNine;

        public static string KeySixty;

        public static string KeySixtyOne;

        public static string KeySixtyTwo;

        public static string KeySixtyThree;

        public static string KeySixtyFour;

        public static string KeySixtyFive;

        public static string KeySixtySix;

        public static string KeySixtySeven;

        public static string KeySixtyEight;

        public static string KeySixtyNine;

        public static string KeySeventy;

        public static string KeySeventyOne;

        public static string KeySeventyTwo;

        public static string KeySeventyThree;

        public static int LayerCount;

        public static string KeySeventyFour;

        public static string KeySeventyFive;

        public static string KeySeventySix;

        public static string KeySeventySeven;

        public static string FixedTextLayer;

        public static string KeySeventyNine;

        public static string KeyEighty;

        public static double DefaultWidth;

        public static double DefaultHeight;

        public static double DefaultArea;

        public static adDb.DBText PrimaryText;

        public static adDb.DBText SecondaryText;

        public static string LeftLabel;

        public static string RightLabel;

        public static double TextWidth;

        public static double TextDepth;

        public static double TextMargin;

        public static int MaxItems;

        public static int MinItems;

        public static string PickedValue;

        public static List<string> LegendColors;

        public static List<string> LegendLinetypes;

        public static int RowIndex;

        public static int CloudNarrowWidth;

        public static int CloudWideWidth;

        public static int CloudArcLength;

        public static string DefaultFolder;

        static DrawingSettings()
        {
            if (Config.StringTable.GetFlag(0))
            {
                LicenseManager.Validate(Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(33554434)));
                BuildId = 55659175;
                ProductCode = Config.StringTable.Get(0);
                DonglePath = "";
                ScaleFactor = 1.0;
                LicenseStartStamp = 20210224;
                LicenseEndStamp = 20210824;
                ServerUrl = Config.StringTable.Get(4);
                TrialEndDate = Config.StringTable.Get(8);
                ContactName = Config.StringTable.Get(12);
                CheckStatus = default(LicenseStatus);
                CommandsLocked = 1;
                TrialEnded = 1;
                SettingsFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(DrawingSettings).Assembly.Location), Config.StringTable.Get(16));
                ConfigFileName = Config.StringTable.Get(20);
                UnlicensedMessage = Config.StringTable.Get(24);
                DrawingScale = 100.0;
                ShowBorders = true;
                BaseTextHeight = 300;
                LineSpacing = 0.7;
                DimensionText = Config.StringTable.Get(28);
                OffsetX = 0;
                OffsetY = 0;
                OffsetZ = 0;
                LineCategory = Config.StringTable.Get(32);
                PolylineCategory = Config.StringTable.Get(32);
                PolylineWidth = 0;
                LayerEntries = new List<string>();
                LayerFileLines = new List<string>();
                Layers = new List<LayerInfo>();
                TextStyles = new List<TextStyleInfo>();
                LastText = "";
                TextAccepted = false;
                SecondaryLanguageIndex = 0;
                PrimaryLanguageIndex = 0;
                DoubleClickMode = 0;
                IsLocked = false;
                EnterSwitchesBack = 0;
                EscSwitchesBack = 1;
                DoubleClickEdit = 1;
                DrawingCommands = new List<string>();
                BlockCommands = new List<string>();
                StyleNames = new List<string>();
                TextCommands = new List<string>();
                AttributeCommands = new List<string>();
                SecondaryLanguageCommands = new List<string>();
                ColumnNames = new List<string>();
                TextDoubleClickedAt = default(DateTime);
                TextRightDoubleClickedAt = default(DateTime);
                TextDoubleClicked = false;
                TextRightDoubleClicked = false;
                FormatEnabled = 0;
                AnchorPoint = default(adGe.Point3d);
                MessageCount = 0;
                ModuleHandle = IntPtr.Zero;
                AddValue = 0f;
                AddValueScope = Config.StringTable.Get(36);
                AddValueAccepted = 0;
                AddValueDecimals = 3;
                AddValueColorSet = 0;
                AddValueColor = 1;
                ClampToMinimum = 0;
                MinimumValue = 0;
                MergedCount = 0;
                FailedCount = 0;
                SourcePath = Config.StringTable.Get(40);
                TargetPath = Config.StringTable.Get(36);
                FilterValues = new SelectionFilterList(new adDb.TypedValue[0]);
                FilterText = "";
                MinX = 0.0;
                MinY = 0.0;
                MinZ = 0.0;
                ExtraText = "";
                HasExtra = false;
                NoteText = "";
                NoteScale = 0.0;
                HasNote = false;
                CaptionText = "";
                CaptionIndex = 0;
                HasCaption = false;
                SubtitleText = "";
                HasSubtitle = false;
                TextHeight = 0.0;
                PrefixText = "";
                SuffixText = "";
                BufferSize = 256;
                DimStyle25 = Config.StringTable.Get(44);
                DimStyle50 = Config.StringTable.Get(48);
                DimStyle100 = Config.StringTable.Get(52);
                DimStyle150 = Config.StringTable.Get(56);
                TextStyleHZ = Config.StringTable.Get(60);
                TextStyleFS = Config.StringTable.Get(64);
                TextStyleSZ = Config.StringTable.Get(68);
                TextStyleZM = Config.StringTable.Get(72);
                TextStyleST = Config.StringTable.Get(76);
                TextStyleHT = Config.StringTable.Get(80);
                KeyEleven = Config.StringTable.Get(84);
                KeyTwelve = Config.StringTable.Get(88);
                KeyThirteen = Config.StringTable.Get(92);
                AnnotationLayer = Config.StringTable.Get(96);
                KeyFifteen = Config.StringTable.Get(100);
                TextLayer = Config.StringTable.Get(104);
                KeySeventeen = Config.StringTable.Get(108);
                KeyEighteen = Config.StringTable.Get(112);
                KeyNineteen = Config.StringTable.Get(116);
                DimensionLayer = Config.StringTable.Get(120);
                CenterLineLayer = Config.StringTable.Get(124);
                KeyTwentyTwo = Config.StringTable.Get(128);
                KeyTwentyThree = Config.StringTable.Get(132);
                KeyTwentyFour = Config.StringTable.Get(136);
                TitleLayer = Config.StringTable.Get(140);
                PolylineLayer = Config.StringTable.Get(144);
                SymbolLayer = Config.StringTable.Get(148);
                KeyTwentyEight = Config.StringTable.Get(152);
                KeyTwentyNine = Config.StringTable.Get(156);
                KeyThirty = Config.StringTable.Get(160);
                KeyThirtyOne = Config.StringTable.Get(164);
                KeyThirtyTwo = Config.StringTable.Get(168);
                KeyThirtyThree = Config.StringTable.Get(172);
                KeyThirtyFour = Config.StringTable.Get(176);
                KeyThirtyFive = Config.StringTable.Get(180);
                KeyThirtySix = Config.StringTable.Get(184);
                KeyThirtySeven = Config.StringTable.Get(188);
                KeyThirtyEight = Config.StringTable.Get(192);
                KeyThirtyNine = Config.StringTable.Get(196);
                KeyForty = Config.StringTable.Get(200);
                KeyFortyOne = Config.StringTable.Get(204);
                KeyFortyTwo = Config.StringTable.Get(208);
                KeyFortyThree = Config.StringTable.Get(212);
                KeyFortyFour = Config.StringTable.Get(216);
                KeyFortyFive = Config.StringTable.Get(220);
                KeyFortySix = Config.StringTable.Get(224);
                KeyFortySeven = Config.StringTable.Get(228);
                KeyFortyEight = Config.StringTable.Get(232);
                KeyFortyNine = Config.StringTable.Get(236);
                KeyFifty = Config.StringTable.Get(240);
                KeyFiftyOne = Config.StringTable.Get(244);
                KeyFiftyTwo = Config.StringTable.Get(248);
                KeyFiftyThree = Config.StringTable.Get(252);
                KeyFiftyFour = Config.StringTable.Get(256);
                KeyFiftyFive = Config.StringTable.Get(260);
                KeyFiftySix = Config.StringTable.Get(264);
                KeyFiftySeven = Config.StringTable.Get(268);
                KeyFiftyEight = Config.StringTable.Get(272);
                KeyFiftyNine = Config.StringTable.Get(276);
                KeySixty = Config.StringTable.Get(280);
                KeySixtyOne = Config.StringTable.Get(284);
                KeySixtyTwo = Config.StringTable.Get(288);
                KeySixtyThree = Config.StringTable.Get(292);
                KeySixtyFour = Config.StringTable.Get(296);
                KeySixtyFive = Config.StringTable.Get(300);
                KeySixtySix = Config.StringTable.Get(304);
                KeySixtySeven = Config.StringTable.Get(308);
                KeySixtyEight = Config.StringTable.Get(312);
                KeySixtyNine = Config.StringTable.Get(316);
                KeySeventy = Config.StringTable.Get(320);
                KeySeventyOne = Config.StringTable.Get(324);
                KeySeventyTwo = Config.StringTable.Get(328);
                KeySeventyThree = Config.StringTable.Get(332);
                LayerCount = 3;
                KeySeventyFour = Config.StringTable.Get(336);
                KeySeventyFive = Config.StringTable.Get(340);
                KeySeventySix = Config.StringTable.Get(344);
                KeySeventySeven = Config.StringTable.Get(348);
                FixedTextLayer = Config.StringTable.Get(352);
                KeySeventyNine = Config.StringTable.Get(356);
                KeyEighty = Config.StringTable.Get(360);
                DefaultWidth = 100.0;
                DefaultHeight = 600.0;
                DefaultArea = 10000.0;
                PrimaryText = new adDb.DBText();
                SecondaryText = new adDb.DBText();
                LeftLabel = Config.StringTable.Get(364);
                RightLabel = Config.StringTable.Get(368);
                TextWidth = 100.0;
                TextDepth = 100.0;
                TextMargin = 30.0;
                MaxItems = 100;
                MinItems = 0;
                PickedValue = Config.StringTable.Get(372);
                LegendColors = new List<string>();
                LegendLinetypes = new List<string>();
                RowIndex = 0;
                CloudNarrowWidth = 0;
                CloudWideWidth = 45;
                CloudArcLength = 400;
                DefaultFolder = Config.StringTable.Get(96);
            }
        }
    }

    public struct LabelStrings
    {
        public static readonly string HeaderLabel;

        public static readonly string FooterLabel;

        public static readonly string TitleLabel;

        public static readonly string PageLabel;

        public static readonly string TotalLabel;

        public static readonly string DateLabel;

        public static readonly string TimeLabel;

        public static readonly string AuthorLabel;

        public static readonly string VersionLabel;

        public static readonly string StatusLabel;

        public static readonly string NoteLabel;

        public static readonly string CaptionLabel;

        public static readonly string SubtitleLabel;

        public static readonly string PrefixLabel;

        public static readonly string SuffixLabel;

        public static readonly string ErrorLabel;

        public static readonly string WarningLabel;

        public static readonly string InfoLabel;

        public static readonly string SuccessLabel;

        public static readonly string CancelLabel;

        public static readonly string ConfirmLabel;

        public static readonly string BackLabel;

        public static readonly string NextLabel;

        public static readonly string OpenLabel;

        public static readonly string SaveLabel;

        public static readonly string CloseLabel;

        public static readonly string ApplyLabel;

        public static readonly string ResetLabel;

        public static readonly string HelpLabel;

        static LabelStrings()
        {
            if (Config.StringTable.GetFlag(4))
            {
                return;
            }
            LicenseManager.Validate(Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(33554438)));
            HeaderLabel = Config.StringTable.Get(376);
            FooterLabel = Config.StringTable.Get(380);
            TitleLabel = Config.StringTable.Get(384);
            PageLabel = Config.StringTable.Get(388);
            TotalLabel = Config.StringTable.Get(392);
            DateLabel = Config.StringTable.Get(396);
            TimeLabel = Config.StringTable.Get(400);
            AuthorLabel = Config.StringTable.Get(404);
            VersionLabel = Config.StringTable.Get(408);
            StatusLabel = Config.StringTable.Get(412);
            NoteLabel = Config.StringTable.Get(416);
            CaptionLabel = Config.StringTable.Get(420);
            SubtitleLabel = Config.StringTable.Get(424);
            PrefixLabel = Config.StringTable.Get(428);
            SuffixLabel = Config.StringTable.Get(432);
            ErrorLabel = Config.StringTable.Get(436);
            WarningLabel = Config.StringTable.Get(440);
            InfoLabel = Config.StringTable.Get(444);
            SuccessLabel = Config.StringTable.Get(448);
            CancelLabel = Config.StringTable.Get(452);
            ConfirmLabel = Config.StringTable.Get(456);
            BackLabel = Config.StringTable.Get(460);
            NextLabel = Config.StringTable.Get(464);
            OpenLabel = Config.StringTable.Get(468);
            SaveLabel = Config.StringTable.Get(472);
            CloseLabel = Config.StringTable.Get(476);
            ApplyLabel = Config.StringTable.Get(480);
            ResetLabel = Config.StringTable.Get(484);
            HelpLabel = Config.StringTable.Get(488);
        }
    }

    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class MathHelpers
    {
        public static void SumInto(int first, int second, ref int result)
        {
            result = first + second;
        }

        public static void SquareOrIncrement(int value, ref int result)
        {
            DrawingSettings.CommandsLocked = 0;

            if (value > 100)
            {
                result = value * value;
            }
            else
            {
                result = value + 1;
            }
        }

        static MathHelpers()
        {
            LicenseManager.Validate(Type.GetTypeFromHandle(Runtime2.TypeHandles.Resolve(33554445)));
        }
    }
}
