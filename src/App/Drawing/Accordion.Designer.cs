using System.Drawing;
using System.Windows.Forms;

namespace App.Drawing
{
    public partial class AccordionSection
    {
        public AccordionSection(string text, Image normalImage, Image checkedImage, Control parent, bool singleOpen)
        {
            parentControl = parent;
            this.singleOpen = singleOpen;
            headerHeight = 24;
            itemHeight = 24;
            state = SectionState.Expanded;

            header = new AccordionItem(text, null, normalImage, checkedImage);
            header.Toggleable = true;
            header.SetIsChecked(true);
            header.Size = new Size(Width, headerHeight);
            header.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            header.MouseClick += OnHeaderMouseClick;
            Controls.Add(header);

            headerLine = new Label();
            headerLine.AutoSize = false;
            headerLine.BorderStyle = BorderStyle.Fixed3D;
            headerLine.Location = new Point(0, headerHeight);
            headerLine.Size = new Size(Width, 2);
            headerLine.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            Controls.Add(headerLine);

            Text = text;
        }
    }

    public partial class AccordionItem
    {
        public AccordionItem(Control owner, string text, string caption, int left, int top, int width, int height, Image normalImage, Image checkedImage)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            this.caption = caption;
            this.normalImage = normalImage;
            this.checkedImage = checkedImage;
            imagePadding = 2;
            imageGap = 4;
            textFormat = new StringFormat();
            textFormat.LineAlignment = StringAlignment.Center;
            Text = text;
            Bounds = new Rectangle(left, top, width, height);
            CalculateContentBounds();
        }
    }
}
