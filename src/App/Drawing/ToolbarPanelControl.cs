/*
 * A user control that holds one root AccordionSection filling its area and builds nested sections,
 * items and separators from an XML file. LoadPanelsFromXml hands each child of the selected root
 * node to AddPanelNode, which recurses through the tree. Each item's MouseClick is relayed through
 * the MouseClicked event, which PalettePanelHost subscribes to. Item images come from an image
 * file, or from an icon extracted by index through PrivateExtractIcons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using BELTENIA.Properties;
using App.Licensing;
using StringTable = Config.StringTable;

namespace App.Drawing
{
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public class ToolbarPanelControl : UserControl
    {
        //khao bao autocad icon:
        [DllImport("user32.dll", EntryPoint = "PrivateExtractIcons")]
        public static extern int PrivateExtractIcons(string lpszFile, int nIconIndex, int cxIcon, int cyIcon, IntPtr[] phicon, int[] piconid, int nIcons, int flags);

        //Color
        public Color GetPanelColor()
        {
            return BackColor;
        }

        /// <summary>
        /// Colours both the control and the root section, so the area the root section covers
        /// matches the control's back colour.
        /// </summary>
        public void SetPanelColor(Color value)
        {
            BackColor = value;
            RootGroup.SetBackColor(value);
        }

        /// <summary>
        /// These folders are tried in order by FindFile when a file name does not exist as given.
        /// The list starts empty.
        /// </summary>
        public List<string> SearchPaths;
        public AccordionSection RootGroup;

        private IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first, so RootGroup is sized to the 120×224 it sets. From then
        /// on, HandleSizeChanged keeps the two sizes matched.
        /// </summary>
        public ToolbarPanelControl()
        {
            InitializeComponent();

            //Phan Group button
            RootGroup = new AccordionSection("", null, null, null, false);
            RootGroup.Size = new System.Drawing.Size(Width, Height);

            Controls.Add(RootGroup);

            SearchPaths = new List<string>();
        }

        //Thay doi size cua user control
        private void HandleSizeChanged(object sender, EventArgs e)
        {
            // Guards resizes that happen before the constructor assigns RootGroup, since
            // SizeChanged is hooked in InitializeComponent.
            if ((RootGroup != null))
            {
                RootGroup.Location = new Point(0, 0);
                RootGroup.Size = new System.Drawing.Size(Width, Height);
            }
        }

        /// <summary>
        /// A missing file loads nothing and raises no error. Parse errors are rethrown unchanged,
        /// so the caller decides how to report them.
        /// </summary>
        public void LoadPanelsFromXml(string fileName)
        {
            if (StringTable.GetFlag(1092)) return;

            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    //Documnet, node
                    XmlDocument document = new XmlDocument();
                    // With no resolver, external resources such as DTDs and external entities are
                    // not fetched while the file loads.
                    document.XmlResolver = null;
                    document.Load(fileName);
                    XmlNode rootNode = document.SelectSingleNode(StringTable.Get(4772));
                    XmlNodeList childNodes = rootNode.ChildNodes;

                    foreach (XmlNode childNode in childNodes)
                    {
                        //Từng Item button trong panel
                        AddPanelNode(childNode, null);
                    }
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
        }

        //Đệ quy xử lý Node trong Xml
        private void AddPanelNode(XmlNode node, AccordionSection section)
        {
            // Does anything only when the flag is true and both the node name and its first
            // attribute name match the StringTable entries, compared lowercased. The first
            // attribute's value becomes the caption. A null section means top level, so the new
            // section goes under RootGroup; otherwise it nests under the given section.
            if (StringTable.GetFlag(1096))
            {
                if (node.Name.ToLower() == StringTable.Get(4776) && node.Attributes.Count >= 1 && node.Attributes[0].Name.ToLower() == StringTable.Get(4780))
                {
                    if (section == null)
                    {
                        section = RootGroup.AddSection(node.Attributes[0].Value, Resources.PanelDefaultIcon.ToBitmap(), Resources.PanelClickedIcon.ToBitmap());
                    }
                    else
                    {
                        section = section.AddSection(node.Attributes[0].Value, Resources.PanelDefaultIcon.ToBitmap(), Resources.PanelClickedIcon.ToBitmap());
                    }

                    // Every attribute is scanned, so a repeated colour attribute overrides an
                    // earlier one. Color.FromName gives a colour with zero ARGB for a name it does
                    // not know.
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        //Duyet xem la co panel color
                        if (attribute.Name.ToLower() == StringTable.Get(4784))
                        {
                            section.SetForeColor(Color.FromName(attribute.Value));
                        }
                        if (attribute.Name.ToLower() == StringTable.Get(4788))
                        {
                            section.SetBackColor(Color.FromName(attribute.Value));
                        }
                    }

                    //Kiem tra node duoi
                    if (node.HasChildNodes)
                    {
                        foreach (XmlNode childNode in node)
                        {
                            // A child becomes an item only if it has the item name and non-empty
                            // InnerText. Every other child is passed back into AddPanelNode with
                            // the current section as parent, where only section-shaped nodes have
                            // any effect.
                            if (childNode.InnerText != string.Empty && childNode.Name.ToLower() == StringTable.Get(4792))
                            {
                                //Cac thuoc tinh cua node
                                string
                                    caption = childNode.InnerText,
                                    command = string.Empty,
                                    iconFile = string.Empty,
                                    iconIndex = string.Empty,
                                    foreColor = string.Empty,
                                    backColor = string.Empty;
                                // Each attribute is taken only while its variable is still empty,
                                // so the first non-empty occurrence wins. Example: with command
                                // "A" then command "B", "A" is kept; with an empty command
                                // followed by "B", "B" is kept.
                                foreach (XmlAttribute attribute in childNode.Attributes)
                                {
                                    if (attribute.Name.ToLower() == StringTable.Get(4796) && command == string.Empty)
                                    {
                                        command = attribute.Value;
                                    }
                                    else if (attribute.Name.ToLower() == StringTable.Get(4800) && iconFile == string.Empty)
                                    {
                                        iconFile = attribute.Value;
                                    }
                                    else if (attribute.Name.ToLower() == StringTable.Get(4804) && iconIndex == string.Empty)
                                    {
                                        iconIndex = attribute.Value;
                                    }
                                    else if (attribute.Name.ToLower() == StringTable.Get(4784) && foreColor == string.Empty)
                                    {
                                        foreColor = attribute.Value;
                                    }
                                    else if (attribute.Name.ToLower() == StringTable.Get(4788) && backColor == string.Empty)
                                    {
                                        backColor = attribute.Value;
                                    }
                                }

                                // A caption equal to this StringTable entry produces a separator
                                // instead of an item. Only backColor is applied to separators.
                                if (caption == StringTable.Get(492))
                                {
                                    Control separator = section.AddSeparator();
                                    if (backColor != string.Empty)
                                    {
                                        separator.BackColor = Color.FromName(backColor);
                                    }
                                }
                                else
                                {
                                    // LoadIconImage can return null, in which case the item is
                                    // added without an image.
                                    AccordionItem item = section.AddItem(caption, command, LoadIconImage(iconFile, iconIndex));
                                    // The relay passes the item itself as sender, which
                                    // HandlePanelItemClick depends on to read its caption.
                                    item.MouseClick += new MouseEventHandler(OnPanelItemMouseClick);
                                    if (foreColor != string.Empty)
                                    {
                                        item.ForeColor = Color.FromName(foreColor);
                                    }
                                    if (backColor != string.Empty)
                                    {
                                        item.BackColor = Color.FromName(backColor);
                                    }
                                }
                            }
                            else
                            {
                                //Node con khong text, lap lai
                                AddPanelNode(childNode, section);
                            }
                        }
                    }
                }
            }
        }

        public event System.Windows.Forms.MouseEventHandler MouseClicked;

        protected virtual void OnPanelItemMouseClick(object sender, MouseEventArgs e)
        {
            MouseClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns the name unchanged when it exists as given. Otherwise it tries each search path
        /// joined by the StringTable separator and returns the first that exists, or null. An empty
        /// name never matches, because every candidate is then a folder path.
        /// </summary>
        private string FindFile(string fileName)
        {
            if (System.IO.File.Exists(fileName)) return fileName;
            else
            {
                string candidate;
                foreach (string searchPath in SearchPaths)
                {
                    candidate = searchPath + StringTable.Get(612) + fileName;
                    if (System.IO.File.Exists(candidate)) return candidate;
                    System.Windows.Forms.MessageBox.Show(StringTable.Get(4808));
                }

                return null;
            }
        }

        /// <summary>
        /// An empty iconIndex loads the file as an image. Otherwise the index is parsed and a 24×24
        /// icon is extracted. Any failure, including a non-numeric index or no icon being returned,
        /// leaves the result null.
        /// </summary>
        public Image LoadIconImage(string fileName, string iconIndex)
        {
            Image image = null;
            string path = FindFile(fileName);
            if (path != null)
            {
                try
                {
                    //Bitmap
                    if (iconIndex == string.Empty)
                    {
                        image = Image.FromFile(path);
                    }
                    else
                    {
                        image = LoadIconFromLibrary(path, Convert.ToInt32(iconIndex), new System.Drawing.Size(24, 24)).ToBitmap();
                    }
                }
                catch
                {
                }
            }

            return image;
        }

        /// <summary>
        /// Size is a struct, so the adjustments below change only this local copy. A non-square
        /// size becomes a square of the larger side, for example 24×32 becomes 32×32, and anything
        /// under 16 becomes 16×16, for example 8×8. Exactly one icon is requested.
        /// </summary>
        public Icon LoadIconFromLibrary(string fileName, int iconIndex, Size size)
        {
            try
            {
                int iconCount = PrivateExtractIcons(fileName, 0, 0, 0, null, null, 0, 0);

                if (iconCount > 0 && iconIndex <= iconCount)
                {
                    IntPtr[] iconHandles = new IntPtr[1];
                    int[] iconIds = new int[1];
                    if (size.Width != size.Height)
                    {
                        size.Width = Math.Max(size.Width, size.Height);
                        size.Height = size.Width;
                    }

                    if (size.Width < 16)
                    {
                        size.Width = 16;
                        size.Height = 16;
                    }

                    int extracted = PrivateExtractIcons(fileName, iconIndex, size.Width, size.Height, iconHandles, iconIds, 1, 0);
                    if (extracted > 0 && iconHandles[0] != IntPtr.Zero)
                    {
                        Icon icon = Icon.FromHandle(iconHandles[0]);
                        //Không làm Dispose hoặc DestroyIcon ở đây phải kiểm tra ngoài control nó sẽ bị lỗi
                        //"Parameter is not valid."
                        return icon;
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Disposes the designer component container, if any, before the base UserControl cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoScaleMode None turns off automatic font or DPI scaling, so the 120×224 size stays as
        /// set. SizeChanged is hooked after that size is assigned, so the initial sizing does not
        /// run HandleSizeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(4F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = StringTable.Get(4812);
            this.Size = new System.Drawing.Size(120, 224);
            this.SizeChanged += new System.EventHandler(HandleSizeChanged);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs LicenseManager.Validate before any member of the control is first used.
        /// </summary>
        static ToolbarPanelControl() => LicenseManager.Validate(typeof(ToolbarPanelControl));
    }
}
