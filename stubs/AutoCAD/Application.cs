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
    public partial class CommandEventArgs : EventArgs
    {
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public partial class DocumentLockModeChangedEventArgs : EventArgs
    {
        public string GlobalCommandName { get; internal set; }

        internal bool Vetoed { get; private set; }

        public void Veto() => Vetoed = true;
    }

    public delegate void DocumentLockModeChangedEventHandler(object sender, DocumentLockModeChangedEventArgs e);

    public partial class DocumentCollectionEventArgs : EventArgs
    {
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class BeginDoubleClickEventArgs : EventArgs
    {
        public Point3d Location { get; internal set; }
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

        public TransactionManager TransactionManager => Database.TransactionManager;

        public string CommandInProgress { get; internal set; } = "";

        public event CommandEventHandler CommandEnded;

        public event CommandEventHandler CommandCancelled;

        public event CommandEventHandler CommandFailed;

        // CommandFailed when the command ended with an error, else CommandEnded.
        internal void RaiseCommandEnded(bool failed) => (failed ? CommandFailed : CommandEnded)?.Invoke(this, new CommandEventArgs());

        // The text runs on the command line after the current command, as typed.
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => Host.Queue(command);
    }

    public partial class DocumentCollection : IEnumerable
    {
        internal DocumentCollection()
        {
            MdiActiveDocument = new Document();
        }

        // Null once the drawing is closed, as in AutoCAD with no drawing open.
        public Document MdiActiveDocument { get; internal set; }

        // The open documents: the one document while it is open.
        public IEnumerator GetEnumerator()
        {
            if (MdiActiveDocument != null)
            {
                yield return MdiActiveDocument;
            }
        }

        public event DocumentLockModeChangedEventHandler DocumentLockModeChanged;

        public event DocumentCollectionEventHandler DocumentActivated;

        // Returns false when a handler vetoed the change.
        internal bool RaiseLockModeChanged(string globalCommandName, bool locking)
        {
            var e = new DocumentLockModeChangedEventArgs { GlobalCommandName = locking ? globalCommandName : "#" + globalCommandName };
            DocumentLockModeChanged?.Invoke(this, e);
            return !e.Vetoed;
        }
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

        public static DialogResult ShowModalDialog(Form form) => Core.Application.ShowModalDialog(form);
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static event BeginDoubleClickEventHandler BeginDoubleClick;

        public static event EventHandler BeginQuit;

        internal static void RaiseBeginDoubleClick(Point3d location) => BeginDoubleClick?.Invoke(null, new BeginDoubleClickEventArgs { Location = location });

        internal static void RaiseBeginQuit() => BeginQuit?.Invoke(null, EventArgs.Empty);

        // The system variables the plug-in reads and writes, with AutoCAD's types and defaults.
        private static readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "CMDECHO", (short)1 },
            { "ACADPREFIX", AppDomain.CurrentDomain.BaseDirectory },
            { "HPNAME", "ANSI31" }
        };

        public static object GetSystemVariable(string name)
        {
            if (!Variables.TryGetValue(name, out object value))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput);
            }
            return value;
        }

        public static void SetSystemVariable(string name, object value)
        {
            if (!Variables.TryGetValue(name, out object old))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput);
            }
            Variables[name] = Convert.ChangeType(value, old.GetType());
        }

        public static DialogResult ShowModalDialog(Form form) => form.ShowDialog();

        public static void ShowAlertDialog(string message) => Host.Write("\n[alert] " + message);
    }
}
