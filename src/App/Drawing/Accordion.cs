/*
 * Builds a collapsible accordion out of WinForms controls: AccordionSection is a panel whose
 * children after the first two are stacked items, separators and nested sections, and
 * AccordionItem is a custom-painted clickable row. Adding a child measures the current content
 * height, adds the control and re-runs LayoutItems, which sets every child's Top and the section's
 * own Height. Changing a section's state relayouts it, may collapse its siblings, and then asks a
 * parent section to relayout so heights propagate upward. Items track hover, press and checked
 * flags from mouse events and use them to choose fills, bevel colours, image and offsets when
 * painting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Licensing;

namespace App.Drawing
{
	[LicenseProvider(typeof(TrialLicenseProvider))]
	public partial class AccordionSection : Panel
	{
		public enum SectionState
		{
			Expanded,
			Collapsed
		}

		/// <summary>
		/// Container whose Controls list is scanned for sibling sections and which is relaid out
		/// when it is itself an AccordionSection; null means a top-level section with no
		/// propagation.
		/// </summary>
		private Control parentControl;

		private AccordionItem header;

		private Label headerLine;

		private int headerHeight;

		private int itemHeight;

		private SectionState state;

		private bool singleOpen;

		private Color normalBackColor;

		private Color hoverBackColor;

		private Color pressedBackColor;

		private Color selectedBackColor;

		public event MouseEventHandler SectionClicked;

		/// <summary>
		/// LicenseManager validates each type once, before its first use; if validation throws, the
		/// type cannot be initialised.
		/// </summary>
		static AccordionSection()
		{
			LicenseManager.Validate(typeof(AccordionSection));
		}

		public Control GetParentControl() => parentControl;

		public AccordionItem GetHeader() => header;

		public void SetHeader(AccordionItem value)
		{
			header = value;
		}

		public int GetHeaderHeight() => headerHeight;

		public void SetHeaderHeight(int value)
		{
			headerHeight = value;
		}

		public int GetItemHeight() => itemHeight;

		public void SetItemHeight(int value)
		{
			itemHeight = value;
		}

		public SectionState GetState() => state;

		/// <summary>
		/// Unless the flag check returns early, stores the state, relays out this section and then
		/// updates the parent. With single-open on, expanding collapses every other sibling section
		/// by unchecking its header first, so the header matches the new state. Each collapsed
		/// sibling also relays out the parent, and the final call reapplies the parent's own state
		/// only so that its height is recomputed.
		/// </summary>
		public void SetState(SectionState value)
		{
			if (Config.StringTable.GetFlag(1100))
			{
				return;
			}
			state = value;
			LayoutItems();
			if (parentControl != null)
			{
				if (singleOpen && value == SectionState.Expanded)
				{
					foreach (Control control in parentControl.Controls)
					{
						if (control is AccordionSection sibling && sibling != this)
						{
							sibling.header.SetIsChecked(false);
							sibling.SetState(SectionState.Collapsed);
						}
					}
				}
				if (parentControl is AccordionSection parentSection)
				{
					parentSection.SetState(parentSection.GetState());
				}
			}
		}

		public bool GetSingleOpen() => singleOpen;

		public void SetSingleOpen(bool value)
		{
			singleOpen = value;
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// The header must already be assigned, or forwarding the text to it fails.
				base.Text = value;
				header.SetText(value);
			}
		}

		public Color GetNormalBackColor() => normalBackColor;

		public void SetNormalBackColor(Color value)
		{
			normalBackColor = value;
		}

		public Color GetHoverBackColor() => hoverBackColor;

		public void SetHoverBackColor(Color value)
		{
			hoverBackColor = value;
		}

		public Color GetPressedBackColor() => pressedBackColor;

		public void SetPressedBackColor(Color value)
		{
			pressedBackColor = value;
		}

		public Color GetSelectedBackColor() => selectedBackColor;

		public void SetSelectedBackColor(Color value)
		{
			selectedBackColor = value;
		}

		public Color GetBackColor() => BackColor;

		/// <summary>
		/// Header and header line are recoloured together so the section's top strip shows no
		/// seams.
		/// </summary>
		public void SetBackColor(Color value)
		{
			BackColor = value;
			header.BackColor = value;
			headerLine.BackColor = value;
		}

		public Color GetForeColor() => ForeColor;

		public void SetForeColor(Color value)
		{
			ForeColor = value;
			header.ForeColor = value;
		}

		public AccordionSection()
			: this(Config.StringTable.Get(4816), null, null, null, true)
		{
		}

		/// <summary>
		/// Maps the header's checked flag, read after the click has toggled it, onto the section
		/// state.
		/// </summary>
		private void OnHeaderMouseClick(object sender, MouseEventArgs e)
		{
			if (header.GetIsChecked())
			{
				SetState(SectionState.Expanded);
			}
			else
			{
				SetState(SectionState.Collapsed);
			}
		}

		public AccordionSection AddSection(string text, Image normalImage, Image checkedImage)
		{
			// Measured before the new child is added, so it is the offset where the child begins;
			// LayoutItems later resets Top anyway.
			int height = GetContentHeight(true);
			AccordionSection section = new AccordionSection(text, normalImage, checkedImage, this, true);
			section.Location = new Point(0, height - headerLine.Height);
			section.Size = new Size(Width, headerHeight);
			AddControl(section, height);
			return section;
		}

		public AccordionItem AddItem(string text, string caption, Image image)
		{
			int height = 0;
			AccordionItem item = null;
			if (!Config.StringTable.GetFlag(1108))
			{
				if (text == Config.StringTable.Get(492))
				{
					AddSeparator();
					return null;
				}
				height = GetContentHeight(true);
				item = new AccordionItem(this, text, caption, image, null);
				// Clicks on items bubble up with the item as sender through SectionClicked.
				item.MouseClick += RaiseSectionClicked;
				item.Location = new Point(0, height - headerLine.Height);
			}
			item.Size = new Size(Width, itemHeight);
			// Content items never toggle; only the headers keep a checked state.
			item.Toggleable = false;
			item.SetNormalFill(Color.FromArgb(30, Color.FromKnownColor(KnownColor.Yellow)));
			item.SetCheckedFill(Color.FromArgb(60, Color.FromKnownColor(KnownColor.Yellow)));
			AddControl(item, height);
			return item;
		}

		public Control AddSeparator()
		{
			int height = GetContentHeight(true);
			Label label = new Label();
			label.AutoSize = false;
			// Five pixels below the current bottom; LayoutItems applies the same 5 + 7 split,
			// which adds up to the 12 pixels GetContentHeight counts.
			label.Location = new Point(0, height + 5);
			label.Size = new Size(Width, 2);
			label.Text = Config.StringTable.Get(492);
			label.BorderStyle = BorderStyle.Fixed3D;
			AddControl(label, height);
			return label;
		}

		public void ClearItems()
		{
			// Removes from the end down, keeping the first two children that layout skips; every
			// removed child is disposed by OnControlRemoved.
			for (int index = Controls.Count - 1; index >= 2; index--)
			{
				Controls.RemoveAt(index);
			}
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			// Any control taken out of a section is disposed, so removed children must not be
			// reused.
			e.Control.Dispose();
		}

		private void AddControl(Control control, int height)
		{
			// Anchoring to both sides keeps children as wide as the section when it resizes.
			control.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			if (GetState() == SectionState.Expanded)
			{
				// Grows the section before the add so the new child lies inside it; LayoutItems
				// then sets the exact height.
				Height = height + headerHeight;
			}
			Controls.Add(control);
			LayoutItems();
		}

		private int GetContentHeight(bool includeCollapsed = false)
		{
			int height = 0;
			int index = 1;
			// When this flag is set, counting starts at zero from child index 1 and no header is
			// counted.
			if (!Config.StringTable.GetFlag(1112))
			{
				height = headerHeight;
				if (GetState() != SectionState.Expanded && !(GetState() == SectionState.Collapsed && includeCollapsed))
				{
					return height;
				}
				height += headerLine.Height;
				index = 2;
			}
			while (index < Controls.Count)
			{
				if (Controls[index] is AccordionItem)
				{
					height += itemHeight;
				}
				else if (Controls[index] is AccordionSection section)
				{
					// Nested sections are measured without includeCollapsed, so a collapsed child
					// contributes just its header height.
					height += section.GetContentHeight();
				}
				else if (Controls[index] is Label label && label.Text != string.Empty)
				{
					height += 12;
				}
				index++;
			}
			return height;
		}

		/// <summary>
		/// Must agree with GetContentHeight step for step, or AddControl and parent sections will
		/// size things wrongly. Collapsed sections shrink to headerHeight, and their children stay
		/// in place but are cut off by the smaller height.
		/// </summary>
		public void LayoutItems()
		{
			if (Config.StringTable.GetFlag(1116))
			{
				return;
			}
			int height = headerHeight;
			header.Top = 0;
			if (GetState() == SectionState.Expanded)
			{
				height += headerLine.Height;
				headerLine.Top = headerHeight;
				for (int i = 2; i < Controls.Count; i++)
				{
					if (Controls[i] is AccordionItem item)
					{
						item.Top = height;
						height += itemHeight;
					}
					else if (Controls[i] is AccordionSection section)
					{
						section.Top = height;
						// The child is laid out before being measured, so its Height is current
						// when the parent reads it.
						section.LayoutItems();
						height += section.GetContentHeight();
					}
					else if (Controls[i] is Label label && label.Text != string.Empty)
					{
						height += 5;
						label.Top = height;
						height += 7;
					}
				}
			}
			Height = height;
		}

		public void RaiseSectionClicked(object sender, MouseEventArgs e)
		{
			if (SectionClicked != null)
			{
				SectionClicked(sender, e);
			}
		}
	}

	[LicenseProvider(typeof(TrialLicenseProvider))]
	public partial class AccordionItem : Control
	{
		/// <summary>
		/// Secondary text held for callers; OnPaint draws only Text and never reads it.
		/// </summary>
		private string caption;

		private bool isHovered;

		private bool isPressed;

		private Color normalFill;

		private Color checkedFill;

		private Image normalImage;

		private Image checkedImage;

		private Rectangle imageBounds;

		/// <summary>
		/// Copies of imageBounds and textBounds moved by ShiftContent for hover and press effects;
		/// paint uses these, not the originals.
		/// </summary>
		private Rectangle drawImageBounds;

		private RectangleF textBounds;

		private RectangleF drawTextBounds;

		private StringFormat textFormat;

		private int imagePadding;

		private int imageGap;

		private bool isChecked;

		private bool toggleable;

		static AccordionItem()
		{
			LicenseManager.Validate(typeof(AccordionItem));
		}

		public string GetCaption() => caption;

		public void SetCaption(string value)
		{
			caption = value;
		}

		public Color GetNormalFill() => normalFill;

		public void SetNormalFill(Color value)
		{
			normalFill = value;
		}

		public Color GetCheckedFill() => checkedFill;

		public void SetCheckedFill(Color value)
		{
			checkedFill = value;
		}

		public Image GetNormalImage() => normalImage;

		public void SetNormalImage(Image value)
		{
			normalImage = value;
			CalculateContentBounds();
		}

		public Image GetCheckedImage() => checkedImage;

		public void SetCheckedImage(Image value)
		{
			checkedImage = value;
			CalculateContentBounds();
		}

		public int GetImagePadding() => imagePadding;

		public void SetImagePadding(int value)
		{
			imagePadding = value;
			CalculateContentBounds();
		}

		public int GetImageGap() => imageGap;

		public void SetImageGap(int value)
		{
			imageGap = value;
			CalculateContentBounds();
		}

		public bool GetIsChecked() => isChecked;

		/// <summary>
		/// Clearing the check also clears hover, so an unchecked item loses its highlight even
		/// while the pointer is still over it.
		/// </summary>
		public void SetIsChecked(bool value)
		{
			isChecked = value;
			if (!value)
			{
				isHovered = false;
				Invalidate();
			}
		}

		[System.ComponentModel.DefaultValue(false)]
		public bool Toggleable
		{
			get
			{
				return toggleable;
			}
			set
			{
				toggleable = value;
			}
		}

		public string GetText() => base.Text;

		public void SetText(string value)
		{
			base.Text = value;
			Invalidate(invalidateChildren: false);
		}

		public AccordionItem()
			: this(null, null, 0, 0, 100, 24, null, null)
		{
		}

		public AccordionItem(string text, string caption, Image normalImage, Image checkedImage)
			: this(null, text, caption, 0, 0, 100, 24, normalImage, checkedImage)
		{
		}

		public AccordionItem(Control owner, string text, string caption, Image normalImage, Image checkedImage)
			: this(null, text, caption, 0, 0, 100, 24, normalImage, checkedImage)
		{
		}

		public AccordionItem(string text, string caption, int left, int top, int width, int height, Image normalImage, Image checkedImage)
			: this(null, text, caption, left, top, width, height, normalImage, checkedImage)
		{
		}

		/// <summary>
		/// Only acts when the flag check passes. 1 grows the image one pixel on each side for
		/// hover, -1 moves image and text one pixel up-left for press, and any other value restores
		/// the computed bounds. Example: image (2,4,16,16) becomes (1,3,18,18) on hover and
		/// (1,2,17,17) on press.
		/// </summary>
		private void ShiftContent(int direction)
		{
			if (Config.StringTable.GetFlag(1124))
			{
				if (direction == 1)
				{
					drawImageBounds.X = imageBounds.X - 1;
					drawImageBounds.Y = imageBounds.Y - 1;
					drawImageBounds.Width = imageBounds.Width + 2;
					drawImageBounds.Height = imageBounds.Height + 2;
					drawTextBounds = textBounds;
				}
				else if (direction == -1)
				{
					drawImageBounds.X = imageBounds.X - 1;
					drawImageBounds.Y = imageBounds.Y - 2;
					drawImageBounds.Width = imageBounds.Width + 1;
					drawImageBounds.Height = imageBounds.Height + 1;
					drawTextBounds.X = textBounds.X - 1f;
					drawTextBounds.Y = textBounds.Y - 1f;
					drawTextBounds.Width = textBounds.Width;
					drawTextBounds.Height = textBounds.Height;
				}
				else
				{
					drawImageBounds = imageBounds;
					drawTextBounds = textBounds;
				}
				Invalidate(invalidateChildren: false);
			}
		}

		/// <summary>
		/// Image rectangle and text rectangle are recomputed from Height, padding and gap; paint
		/// offsets are reset as well. Example: Height 24, padding 2, a 16×16 image gives
		/// (2,4,16,16); a 32-pixel image gives (2,2,20,20). With no image, a square of Height minus
		/// twice the padding is still reserved, so text is indented the same.
		/// </summary>
		private void CalculateContentBounds()
		{
			if (Config.StringTable.GetFlag(1128))
			{
				return;
			}
			if (normalImage != null)
			{
				if (normalImage.Height + imagePadding * 2 > Height)
				{
					imageBounds.X = imagePadding;
					imageBounds.Y = imagePadding;
					imageBounds.Height = Height - imagePadding * 2;
					imageBounds.Width = imageBounds.Height;
				}
				else if (normalImage.Height + imagePadding * 2 <= Height)
				{
					imageBounds.X = imagePadding;
					imageBounds.Y = (Height - normalImage.Height) / 2;
					imageBounds.Width = normalImage.Width;
					imageBounds.Height = normalImage.Height;
				}
			}
			else
			{
				imageBounds = new Rectangle(0, 0, Height - imagePadding * 2, Height - imagePadding * 2);
			}
			// With padding 2, a 16-wide image and gap 4, text starts at x 22 and takes the rest of
			// the width.
			textBounds.X = imagePadding + imageBounds.Width + imageGap;
			textBounds.Y = 0f;
			textBounds.Width = Width - textBounds.X;
			textBounds.Height = Height;
			drawImageBounds = imageBounds;
			drawTextBounds = textBounds;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Nothing, base painting included, is drawn unless this flag check returns true.
			if (Config.StringTable.GetFlag(1132))
			{
				base.OnPaint(e);
				if (isHovered || isChecked)
				{
					if (isChecked)
					{
						SolidBrush solidBrush = new SolidBrush(checkedFill);
						e.Graphics.FillRectangle(solidBrush, e.ClipRectangle);
						solidBrush.Dispose();
					}
					else if (!isChecked)
					{
						SolidBrush solidBrush = new SolidBrush(normalFill);
						e.Graphics.FillRectangle(solidBrush, e.ClipRectangle);
						solidBrush.Dispose();
					}
					Pen pen;
					Pen pen2;
					// Swapping the light and dark pens turns the raised bevel into a sunken one
					// while the button is held.
					if (isPressed)
					{
						pen = new Pen(Color.FromKnownColor(KnownColor.ControlDark));
						pen2 = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight));
					}
					else
					{
						pen = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight));
						pen2 = new Pen(Color.FromKnownColor(KnownColor.ControlDark));
					}
					e.Graphics.DrawLine(pen, 0, 0, 0, Height);
					e.Graphics.DrawLine(pen, 0, 0, Width, 0);
					e.Graphics.DrawLine(pen2, Width - 1, Height - 1, Width - 1, 1);
					e.Graphics.DrawLine(pen2, Width - 1, Height - 1, 1, Height - 1);
					pen.Dispose();
					pen2.Dispose();
				}
				// The normal image is used when unchecked or when no checked image exists; the
				// checked image only when checked.
				if (normalImage != null && (!isChecked || (checkedImage == null && isChecked)))
				{
					e.Graphics.DrawImage(normalImage, drawImageBounds);
				}
				else if (checkedImage != null && isChecked)
				{
					e.Graphics.DrawImage(checkedImage, drawImageBounds);
				}
				if (base.Text != null)
				{
					using (SolidBrush brush = new SolidBrush(ForeColor))
					{
						e.Graphics.DrawString(base.Text, base.Font, brush, drawTextBounds, textFormat);
					}
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			isHovered = true;
			ShiftContent(1);
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// A checked item keeps its hover flag, so its fill stays after the pointer leaves.
			if (!isChecked)
			{
				isHovered = false;
			}
			isPressed = false;
			ShiftContent(0);
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				isPressed = true;
				ShiftContent(-1);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				isPressed = false;
				// Returns to the hover offset rather than the resting one, since the pointer is
				// still over the item.
				ShiftContent(1);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (toggleable)
				{
					if (isChecked)
					{
						isChecked = false;
					}
					else
					{
						isChecked = true;
					}
				}
				isPressed = false;
				Invalidate(invalidateChildren: false);
			}
			base.OnMouseClick(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Handles the second press of a double-click as a click, so it toggles again and
				// raises MouseClick.
				OnMouseClick(e);
			}
			base.OnMouseDoubleClick(e);
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			// Bounds depend on Height and Width, so each resize has to recompute them before the
			// next paint.
			CalculateContentBounds();
			base.OnClientSizeChanged(e);
		}
	}
}
