// Stand-in for AutoCAD's Autodesk.AutoCAD.ApplicationServices namespace: the application, its one
// document and their events, system variables and modal dialogs. Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode
    {
        NotLocked = 0,
        Read = 1,
        ProtectedAutoWrite = 2,
        AutoWrite = 8,
        Write = 4,
        ExclusiveWrite = 12
    }

    public partial class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public partial class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string globalCommandName)
        {
            GlobalCommandName = globalCommandName;
        }

        public string GlobalCommandName { get; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public partial class DocumentLockModeChangedEventArgs : EventArgs
    {
        internal DocumentLockModeChangedEventArgs(Document document, DocumentLockMode currentMode, DocumentLockMode myNewMode, DocumentLockMode myCurrentMode, string globalCommandName)
        {
            Document = document;
            CurrentMode = currentMode;
            MyNewMode = myNewMode;
            MyCurrentMode = myCurrentMode;
            GlobalCommandName = globalCommandName;
        }

        public Document Document { get; }

        public DocumentLockMode CurrentMode { get; }

        public DocumentLockMode MyNewMode { get; }

        public DocumentLockMode MyCurrentMode { get; }

        public string GlobalCommandName { get; }

        internal bool Vetoed { get; private set; }

        public void Veto() => Vetoed = true;
    }

    public delegate void DocumentLockModeChangedEventHandler(object sender, DocumentLockModeChangedEventArgs e);

    public partial class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class BeginDoubleClickEventArgs : EventArgs
    {
        internal BeginDoubleClickEventArgs(Point3d location)
        {
            Location = location;
        }

        public Point3d Location { get; }
    }

    public delegate void BeginDoubleClickEventHandler(object sender, BeginDoubleClickEventArgs e);

    public partial class Document
    {
        internal Document()
        {
            Database = new Database();
            Editor = new Editor(this);
        }

        public Database Database { get; internal set; }

        public Editor Editor { get; }

        public string Name => "Drawing1.dwg";

        public TransactionManager TransactionManager => Database.TransactionManager;

        public string CommandInProgress { get; internal set; } = "";

        public Hashtable UserData { get; } = new Hashtable();

        public event CommandEventHandler CommandWillStart;

        public event CommandEventHandler CommandEnded;

        public event CommandEventHandler CommandCancelled;

        public event CommandEventHandler CommandFailed;

        internal void RaiseCommandWillStart(string name) => CommandWillStart?.Invoke(this, new CommandEventArgs(name));

        internal void RaiseCommandEnded(string name) => CommandEnded?.Invoke(this, new CommandEventArgs(name));

        internal void RaiseCommandCancelled(string name) => CommandCancelled?.Invoke(this, new CommandEventArgs(name));

        internal void RaiseCommandFailed(string name) => CommandFailed?.Invoke(this, new CommandEventArgs(name));

        public DocumentLock LockDocument() => new DocumentLock();

        public DocumentLock LockDocument(DocumentLockMode mode, string globalCommandName, string localCommandName, bool promptIfFails) => new DocumentLock();

        // The text runs on the command line after the current command, as typed.
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => Host.Queue(command);
    }

    public partial class DocumentCollection : IEnumerable
    {
        internal DocumentCollection()
        {
            MdiActiveDocument = new Document();
        }

        public Document MdiActiveDocument { get; }

        public int Count => 1;

        public bool IsApplicationContext => false;

        public event DocumentLockModeChangedEventHandler DocumentLockModeChanged;

        public event DocumentCollectionEventHandler DocumentActivated;

        public event DocumentCollectionEventHandler DocumentCreated;

        public event DocumentCollectionEventHandler DocumentToBeDestroyed;

        // Returns false when a handler vetoed the change.
        internal bool RaiseLockModeChanged(string globalCommandName, bool locking)
        {
            var e = new DocumentLockModeChangedEventArgs(MdiActiveDocument, locking ? DocumentLockMode.NotLocked : DocumentLockMode.Write, locking ? DocumentLockMode.Write : DocumentLockMode.NotLocked, locking ? DocumentLockMode.NotLocked : DocumentLockMode.Write, locking ? globalCommandName : "#" + globalCommandName);
            DocumentLockModeChanged?.Invoke(this, e);
            return !e.Vetoed;
        }

        internal void RaiseDocumentActivated() => DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(MdiActiveDocument));

        public IEnumerator GetEnumerator() => new[] { MdiActiveDocument }.GetEnumerator();
    }

    public static partial class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;

        public static event BeginDoubleClickEventHandler BeginDoubleClick
        {
            add => Core.Application.BeginDoubleClick += value;
            remove => Core.Application.BeginDoubleClick -= value;
        }

        public static event EventHandler BeginQuit
        {
            add => Core.Application.BeginQuit += value;
            remove => Core.Application.BeginQuit -= value;
        }

        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);

        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);

        public static DialogResult ShowModalDialog(Form form) => Core.Application.ShowModalDialog(form);

        public static DialogResult ShowModalDialog(IWin32Window owner, Form form) => Core.Application.ShowModalDialog(form);

        public static DialogResult ShowModalDialog(IWin32Window owner, Form form, bool persist) => Core.Application.ShowModalDialog(form);

        public static void ShowModelessDialog(Form form) => Core.Application.ShowModelessDialog(form);

        public static void ShowAlertDialog(string message) => Core.Application.ShowAlertDialog(message);
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static event BeginDoubleClickEventHandler BeginDoubleClick;

        public static event EventHandler BeginQuit;

        internal static void RaiseBeginDoubleClick(Point3d location) => BeginDoubleClick?.Invoke(null, new BeginDoubleClickEventArgs(location));

        internal static void RaiseBeginQuit() => BeginQuit?.Invoke(null, EventArgs.Empty);

        // The system variables the plug-in reads and writes, with AutoCAD's types and defaults.
        private static readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "CMDECHO", (short)1 },
            { "FILEDIA", (short)1 },
            { "ACADPREFIX", AppDomain.CurrentDomain.BaseDirectory },
            { "HPNAME", "ANSI31" },
            { "LTSCALE", 1.0 },
            { "PICKFIRST", (short)1 }
        };

        public static object GetSystemVariable(string name)
        {
            if (name.Equals("CLAYER", StringComparison.OrdinalIgnoreCase))
            {
                return CurrentLayer;
            }
            if (!Variables.TryGetValue(name, out object value))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput);
            }
            return name.Equals("LTSCALE", StringComparison.OrdinalIgnoreCase) ? DocumentManager.MdiActiveDocument.Database.Ltscale : value;
        }

        public static void SetSystemVariable(string name, object value)
        {
            if (name.Equals("CLAYER", StringComparison.OrdinalIgnoreCase))
            {
                CurrentLayer = (string)value;
                return;
            }
            if (!Variables.TryGetValue(name, out object old))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput);
            }
            Variables[name] = Convert.ChangeType(value, old.GetType());
            if (name.Equals("LTSCALE", StringComparison.OrdinalIgnoreCase))
            {
                DocumentManager.MdiActiveDocument.Database.Ltscale = (double)Variables[name];
            }
        }

        public static DialogResult ShowModalDialog(Form form) => form.ShowDialog();

        public static void ShowModelessDialog(Form form) => form.Show();

        public static void ShowAlertDialog(string message) => Host.Write("\n[alert] " + message);
    }
}
