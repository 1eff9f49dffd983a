// Stand-in for the parts of AutoCAD's API that the settings dialog, the palette and the document event
// handlers use: PaletteSet (a real WinForms window hosting the plug-in's control, whose buttons the host's
// PALETTE line clicks), AutoCAD's colour and linetype dialogs (small real modal forms the host's DIALOG lines
// drive), the database's object events and the event argument types. Not Autodesk's code.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AcadHost;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcColor = Autodesk.AutoCAD.Colors.Color;
using CoreApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class DocumentActivationChangedEventArgs : EventArgs
    {
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class ObjectEventArgs : EventArgs
    {
        public DBObject DBObject { get; internal set; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public partial class WblockNoticeEventArgs : EventArgs
    {
    }

    public delegate void WblockNoticeEventHandler(object sender, WblockNoticeEventArgs e);

    public partial class Database
    {
        public event ObjectEventHandler ObjectOpenedForModify;

        public event ObjectEventHandler ObjectModified;

        public event WblockNoticeEventHandler WblockNotice;

        internal void RaiseObjectOpenedForModify(DBObject o) => ObjectOpenedForModify?.Invoke(this, new ObjectEventArgs { DBObject = o });

        internal void RaiseObjectModified(DBObject o) => ObjectModified?.Invoke(this, new ObjectEventArgs { DBObject = o });
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    // Disposing releases the set, as AutoCAD frees its native selection set: it holds nothing afterwards.
    public partial class SelectionSet : IDisposable
    {
        public void Dispose()
        {
            ids = new ObjectId[0];
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides
    {
        Left = 1,
        Right = 2
    }

    [Flags]
    public enum PaletteSetStyles
    {
        ShowCloseButton = 8
    }

    public partial class PaletteSetStateEventArgs : EventArgs
    {
    }

    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    // A tool window beside the drawing: the palettes added to it fill it; closing it hides it, as in AutoCAD.
    public partial class PaletteSet
    {
        private readonly Form window;
        private PaletteSetStyles style;
        private DockSides dock;

        public PaletteSet(string name, Guid toolId)
        {
            window = new Form();
            window.Name = "PaletteSet";
            window.Text = name;
            window.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            window.ShowInTaskbar = false;
            window.StartPosition = FormStartPosition.Manual;
            window.FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Visible = false;
                }
            };
        }

        public event PaletteSetStateEventHandler StateChanged;

        public bool IsDisposed => window.IsDisposed;

        public Size Size
        {
            get => window.Size;
            set => window.Size = value;
        }

        public void Add(string name, Control control)
        {
            control.Dock = DockStyle.Fill;
            window.Controls.Add(control);
        }

        public bool Visible
        {
            get => window.Visible;
            set
            {
                if (value == window.Visible)
                {
                    return;
                }
                if (value)
                {
                    window.Show();
                    Host.PaletteClick = Click;
                }
                else
                {
                    window.Hide();
                }
                StateChanged?.Invoke(this, new PaletteSetStateEventArgs());
            }
        }

        public DockSides DockEnabled { get; set; }

        public PaletteSetStyles Style
        {
            get => style;
            set
            {
                style = value;
                window.ControlBox = (value & PaletteSetStyles.ShowCloseButton) != 0;
            }
        }

        // Docked: the full height of the screen's working area, at its left or right edge.
        public DockSides Dock
        {
            get => dock;
            set
            {
                dock = value;
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                window.Height = area.Height;
                window.Location = value == DockSides.Right ? new Point(area.Right - window.Width, area.Top) : new Point(area.Left, area.Top);
            }
        }

        // A left click on the shown button with this caption; what it sends to the command line runs at once.
        private bool Click(string caption)
        {
            Control button = window.Visible ? Descendants(window).FirstOrDefault(c => c.Text == caption) : null;
            if (button == null)
            {
                return false;
            }
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
            Host.RunQueued();
            return true;
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c))
                {
                    yield return d;
                }
            }
        }
    }

    // AutoCAD's colour picker: an ACI number typed in the box "color".
    public partial class ColorDialog
    {
        public AcColor Color { get; private set; } = AcColor.FromColorIndex(Colors.ColorMethod.ByAci, 7);

        public DialogResult ShowDialog()
        {
            using (Form form = PickerForm("ColorDialog", "Select Color", "color"))
            {
                TextBox box = (TextBox)form.Controls["color"];
                box.Text = Color.ColorIndex.ToString();
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK && short.TryParse(box.Text.Trim(), out short index) && index >= 0 && index <= 256)
                {
                    Color = AcColor.FromColorIndex(Colors.ColorMethod.ByAci, index);
                    return DialogResult.OK;
                }
                return DialogResult.Cancel;
            }
        }

        internal static Form PickerForm(string name, string caption, string boxName)
        {
            var form = new Form { Name = name, Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(260, 80), StartPosition = FormStartPosition.CenterScreen };
            var box = new TextBox { Name = boxName, Location = new Point(10, 10), Width = 240 };
            var ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 45) };
            var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(175, 45) };
            ok.Click += (s, e) => form.Close();
            cancel.Click += (s, e) => form.Close();
            form.Controls.AddRange(new Control[] { box, ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return form;
        }
    }

    // AutoCAD's linetype picker: the name of a linetype of the drawing typed in the box "linetype".
    public partial class LinetypeDialog
    {
        public ObjectId Linetype { get; private set; }

        public DialogResult ShowDialog()
        {
            Database db = CoreApp.DocumentManager.MdiActiveDocument.Database;
            var table = (LinetypeTable)db.LinetypeTableId.GetObject(OpenMode.ForRead);
            using (Form form = ColorDialog.PickerForm("LinetypeDialog", "Select Linetype", "linetype"))
            {
                TextBox box = (TextBox)form.Controls["linetype"];
                box.Text = Linetype.IsNull ? "" : ((LinetypeTableRecord)Linetype.GetObject(OpenMode.ForRead)).Name;
                if (form.ShowDialog() == DialogResult.OK && table.Has(box.Text.Trim()))
                {
                    Linetype = table[box.Text.Trim()];
                    return DialogResult.OK;
                }
                return DialogResult.Cancel;
            }
        }
    }
}

namespace AcadHost
{
    public static partial class Host
    {
        // A dialog's menu item (of its context menus) with this name: clicked as the user clicks it.
        private static bool ClickMenuItem(Form form, string name)
        {
            ToolStripItem item = form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Select(f => f.GetValue(form)).OfType<ToolStripItem>().FirstOrDefault(i => i.Name == name);
            item?.PerformClick();
            return item != null;
        }
    }
}
