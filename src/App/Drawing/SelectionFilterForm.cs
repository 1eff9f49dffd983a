/*
 * A dialog that turns the user's choices into selection settings held in the shared static
 * DrawingSettings. The constructor builds the controls, then LoadSettings copies current
 * DrawingSettings values into the text boxes and shows the group of controls that matches
 * DrawingSettings.SourcePath. OK clears DrawingSettings.FilterValues, then adds a DxfCode
 * condition for each ticked row and sets some other DrawingSettings fields. It closes with
 * MergedCount set to 1. Cancel and Escape both clear the filter, reset SourcePath and the two
 * counts to 0, and close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using App.Licensing;

namespace App.Drawing
{
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public partial class SelectionFilterForm : Form
    {
        /// <summary>
        /// Runs once, before the first instance is built. LicenseManager.Validate throws a
        /// LicenseException if the TrialLicenseProvider named in the attribute grants no license,
        /// so the form can't be created.
        /// </summary>
        static SelectionFilterForm()
        {
            LicenseManager.Validate(typeof(SelectionFilterForm));
        }

        public SelectionFilterForm()
        {
            // Must run before LoadSettings, which writes into the controls this call creates.
            InitializeComponent();
            LoadSettings();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // While this table flag is set, the click does nothing and the form stays open.
            if (Config.StringTable.GetFlag(832)) return;
            // The list is cleared first, so pressing OK a second time rebuilds the conditions
            // rather than adding to the earlier ones.
            DrawingSettings.FilterValues.Clear();
            // The radio buttons share modeGroup, and firstModeRadio starts checked. If neither is
            // checked, TargetPath keeps its old value.
            if (secondModeRadio.Checked) DrawingSettings.TargetPath = Config.StringTable.Get(1960);
            else if (firstModeRadio.Checked) DrawingSettings.TargetPath = Config.StringTable.Get(36);
            // The designer makes typeCheck checked and disabled, so this block runs unless code
            // elsewhere unticks it.
            if (typeCheck.Checked)
            {
                // Index 0 adds a plain type condition, index 1 the same condition between two
                // operator entries, and any other index adds nothing. In both cases the text must
                // equal one of three table entries exactly; otherwise no type condition is added.
                if (typeOperator.SelectedIndex == 0)
                {
                    if (typeText.Text == Config.StringTable.Get(40))
                        DrawingSettings.FilterValues.AddTypeFilter(typeof(LayerTableRecord));
                    else if (typeText.Text == Config.StringTable.Get(3156))
                        DrawingSettings.FilterValues.AddTypeFilter(typeof(BlockTableRecord));
                    else if (typeText.Text == Config.StringTable.Get(3160))
                        DrawingSettings.FilterValues.AddTypeFilter(typeof(TextStyleTableRecord));
                }
                else if (typeOperator.SelectedIndex == 1)
                {
                    if (typeText.Text == Config.StringTable.Get(40))
                    {
                        // The opening operator entry (4124) and the closing one (4128) must stay
                        // paired around the single condition. The same bracket is used for the
                        // layer, color and content rows.
                        DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4124));
                        DrawingSettings.FilterValues.AddTypeFilter(typeof(LayerTableRecord));
                        DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4128));
                    }
                    else if (typeText.Text == Config.StringTable.Get(3156))
                    {
                        DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4124));
                        DrawingSettings.FilterValues.AddTypeFilter(typeof(BlockTableRecord));
                        DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4128));
                    }
                    else if (typeText.Text == Config.StringTable.Get(3160))
                    {
                        DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4124));
                        DrawingSettings.FilterValues.AddTypeFilter(typeof(TextStyleTableRecord));
                        DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4128));
                    }
                }
            }

            if (layerCheck.Checked)
            {
                if (layerOperator.SelectedIndex == 0)
                {
                    // The layer text is passed as typed, with no trimming or check that the layer
                    // exists.
                    DrawingSettings.FilterValues.AddFilter(DxfCode.LayerName, layerText.Text);
                }
                else if (layerOperator.SelectedIndex == 1)
                {
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4124));
                    DrawingSettings.FilterValues.AddFilter(DxfCode.LayerName, layerText.Text);
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4128));
                }
            }

            if (colorCheck.Checked)
            {
                if (colorOperator.SelectedIndex == 0)
                {
                    // The color is added as the raw text string, so a value like "1" goes in as
                    // text and is not parsed to a number.
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Color, colorText.Text);
                }
                else if (colorOperator.SelectedIndex == 1)
                {
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4124));
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Color, colorText.Text);
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4128));
                }
            }

            // contentOperator and heightOperator get an index only in the LoadSettings branch for
            // table entry 40. For any other SourcePath their index stays -1, so a ticked row adds
            // nothing.
            if (contentCheck.Checked)
            {
                if (contentOperator.SelectedIndex == 0)
                {
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Text, contentText.Text);
                }
                else if (contentOperator.SelectedIndex == 1)
                {
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4124));
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Text, contentText.Text);
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4128));
                }
            }

            if (heightCheck.Checked)
            {
                if (heightOperator.SelectedIndex == 0)
                {
                    DrawingSettings.FilterValues.AddFilter(DxfCode.TxtSize, heightText.Text);
                }
                else if (heightOperator.SelectedIndex == 1)
                {
                    // Unlike the rows above, index 1 here adds a single operator entry (4132)
                    // before the size condition.
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4132));
                    DrawingSettings.FilterValues.AddFilter(DxfCode.TxtSize, heightText.Text);
                }
            }


            if (valueCheck.Checked)
            {
                // The value, caption, scale and subtitle rows each set FailedCount to 1 rather
                // than adding DxfCode entries.
                DrawingSettings.FailedCount = 1;
                // The operator index picks which table entry goes into ExtraText. Index 2 also
                // reads value2Text, so it carries two numbers. For example, "2" and "5" set MinY
                // from 2 and MinZ from 5.
                if (valueOperator.SelectedIndex == 0)
                {
                    DrawingSettings.ExtraText = Config.StringTable.Get(1964);
                    DrawingSettings.MinY = ValueExtensions.ParseFloatOrZero(valueText.Text);
                }
                else if (valueOperator.SelectedIndex == 1)
                {
                    DrawingSettings.ExtraText = Config.StringTable.Get(2116);
                    DrawingSettings.MinY = ValueExtensions.ParseFloatOrZero(valueText.Text);
                }
                else if (valueOperator.SelectedIndex == 2)
                {
                    DrawingSettings.ExtraText = Config.StringTable.Get(36);
                    DrawingSettings.MinY = ValueExtensions.ParseFloatOrZero(valueText.Text);
                    DrawingSettings.MinZ = ValueExtensions.ParseFloatOrZero(value2Text.Text);
                }
            }

            if (styleNameCheck.Checked)
            {
                if (styleNameOperator.SelectedIndex == 0)
                {
                    // For style names, index 0 places one operator entry (4136) before the
                    // BlockName condition. Index 1 adds nothing.
                    DrawingSettings.FilterValues.AddFilter(DxfCode.Operator, Config.StringTable.Get(4136));
                    DrawingSettings.FilterValues.AddFilter(DxfCode.BlockName, styleNameText.Text);
                }
            }

            if (captionCheck.Checked)
            {
                DrawingSettings.FailedCount = 1;
                DrawingSettings.HasNote = true;
                // The four operator indexes map one-to-one to four table entries for CaptionText.
                // An index of -1 leaves CaptionText unchanged, but HasNote is still set.
                if (captionOperator.SelectedIndex == 0)
                {
                    DrawingSettings.CaptionText = Config.StringTable.Get(1976);
                }
                else if (captionOperator.SelectedIndex == 1)
                {
                    DrawingSettings.CaptionText = Config.StringTable.Get(2316);
                }
                else if (captionOperator.SelectedIndex == 2)
                {
                    DrawingSettings.CaptionText = Config.StringTable.Get(1964);
                }
                else if (captionOperator.SelectedIndex == 3)
                {
                    DrawingSettings.CaptionText = Config.StringTable.Get(2116);
                }
            }

            if (scaleCheck.Checked)
            {
                DrawingSettings.FailedCount = 1;
            }

            if (subtitleCheck.Checked)
            {
                DrawingSettings.FailedCount = 1;
                DrawingSettings.HasCaption = true;
                // Every index other than 0 falls to the else branch, including -1 when nothing is
                // selected.
                if (subtitleOperator.SelectedIndex == 0)
                {
                    DrawingSettings.SubtitleText = Config.StringTable.Get(3176);
                }
                else
                {
                    DrawingSettings.SubtitleText = Config.StringTable.Get(2316);
                }
            }
            // Set to 1 only on this path; Cancel and Escape set it to 0.
            DrawingSettings.MergedCount = 1;
            Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Same reset as the Escape handler below; a change to one should be made to the other.
            DrawingSettings.SourcePath = "";
            DrawingSettings.FailedCount = 0;
            DrawingSettings.FilterValues.Clear();
            DrawingSettings.MergedCount = 0;
            Close();
        }

        private void LoadSettings()
        {
            // While this table flag is set, no fields are filled and every combo box keeps index
            // -1.
            if (Config.StringTable.GetFlag(836)) return;
            typeText.Text = DrawingSettings.SourcePath;
            colorText.Text = DrawingSettings.BufferSize.ToString();
            layerText.Text = DrawingSettings.SuffixText;
            // Index 0 is preselected so an OK with no combo change still takes the first operator.
            typeOperator.SelectedIndex = 0;
            layerOperator.SelectedIndex = 0;
            colorOperator.SelectedIndex = 0;

            // Each branch compares SourcePath with a table entry and shows one group. textGroup
            // and blockGroup sit almost on the same spot, so each branch hides one when it shows
            // the other. Every matching branch also disables the type text box and its operator,
            // so the user can't change the type that picked the group.
            if (DrawingSettings.SourcePath == Config.StringTable.Get(40))
            {
                textGroup.Show();
                blockGroup.Hide();
                otherGroup.Hide();
                styleGroup.Hide();
                typeText.Enabled = false;
                typeOperator.Enabled = false;
                contentText.Text = DrawingSettings.FilterText;
                heightText.Text = DrawingSettings.MinX.ToString();
                contentOperator.SelectedIndex = 0;
                heightOperator.SelectedIndex = 0;
                // Value controls are enabled only when the content text is numeric. For example,
                // FilterText "12.5" enables them, puts "12.5" in valueText and selects operator 1.
                // FilterText "ABC" disables them and blanks both value boxes.
                if (ValueExtensions.IsNumeric(contentText.Text))
                {
                    valueCheck.Enabled = true;
                    valueOperator.Enabled = true;
                    valueText.Enabled = true;
                    value2Text.Enabled = true;
                    valueText.Text = DrawingSettings.FilterText;
                    valueOperator.SelectedIndex = 1;
                }
                else
                {
                    valueCheck.Enabled = false;
                    valueOperator.Enabled = false;
                    valueText.Enabled = false;
                    value2Text.Enabled = false;
                    valueText.Text = "";
                    value2Text.Text = "";
                }
            }
            else if (DrawingSettings.SourcePath == Config.StringTable.Get(3156))
            {
                textGroup.Hide();
                otherGroup.Hide();
                styleGroup.Hide();
                blockGroup.Show();
                captionIndexText.Text = DrawingSettings.CaptionIndex.ToString();
                scaleText.Text = DrawingSettings.NoteScale.ToString();

                // HasSubtitle picks operator 0 when true and 1 when false. In both cases the
                // subtitle text box is disabled, so only the operator can be changed.
                if (DrawingSettings.HasSubtitle)
                {
                    subtitleOperator.SelectedIndex = 0;
                    subtitleText.Enabled = false;
                }
                else
                {
                    subtitleOperator.SelectedIndex = 1;
                    subtitleText.Enabled = false;
                }
                captionOperator.SelectedIndex = 0;
                scaleOperator.SelectedIndex = 0;
                typeText.Enabled = false;
                typeOperator.Enabled = false;
            }
            else if (DrawingSettings.SourcePath == Config.StringTable.Get(3152))
            {
                otherGroup.Show();
                textGroup.Hide();
                blockGroup.Hide();
                styleGroup.Hide();
                typeText.Enabled = false;
                typeOperator.Enabled = false;
            }
            else if (DrawingSettings.SourcePath == Config.StringTable.Get(3160))
            {
                styleGroup.Show();
                otherGroup.Hide();
                textGroup.Hide();
                blockGroup.Hide();
                styleNameText.Text = DrawingSettings.PrefixText;
                styleHeightText.Text = DrawingSettings.TextHeight.ToString();
                styleNameOperator.SelectedIndex = 0;
                styleHeightOperator.SelectedIndex = 0;
                typeText.Enabled = false;
                typeOperator.Enabled = false;
            }
            else
            {
                // An unmatched SourcePath hides three of the groups and leaves the type controls
                // editable.
                otherGroup.Hide();
                blockGroup.Hide();
                textGroup.Hide();
            }
        }

        private void SelectionFilterForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 27 is the Escape key. It runs the same reset as Cancel.
            if (e.KeyChar == 27)
            {
                DrawingSettings.SourcePath = "";
                DrawingSettings.FailedCount = 0;
                DrawingSettings.FilterValues.Clear();
                DrawingSettings.MergedCount = 0;
                Close();
            }
        }
    }
}
