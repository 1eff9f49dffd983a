/*
 * Static handlers for AutoCAD document, command, mouse, keyboard and idle events. They call
 * ToolkitHelpers.SetPrimaryLanguage or SetSecondaryLanguage and share state through
 * DrawingSettings. HandleDocumentLockModeChanged is the main dispatcher: it matches the uppercased
 * global command name against StringTable entries. For some commands it vetoes the lock and edits
 * the one preselected dimension or text through a modal form inside a single transaction. The
 * mouse handlers stamp TextDoubleClickedAt, the lock handler measures elapsed time from that
 * stamp, and the key handler pushes it three seconds back.
 */
using System;
using System.ComponentModel;
using System.Linq;
using App.Licensing;

//Thư viện Acad (AutoCad)
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using StringTable = Config.StringTable;

namespace App.Drawing
{
    /// <summary>
    /// The attribute names the provider that LicenseManager.Validate in the static constructor
    /// consults. If validation throws, the type initializer fails, and every later access to any
    /// handler in this class fails with it.
    /// </summary>
    [LicenseProvider(typeof(TrialLicenseProvider))]
    public static class DocumentEventHandlers
    {
        #region _Main_

        /// <summary>
        /// Runs on each document activation. Any exception from SetPrimaryLanguage is swallowed, so
        /// it never propagates back into the DocumentManager event that raised it.
        /// </summary>
        public static void HandleDocumentActivated(object sender, DocumentActivationChangedEventArgs e)
        {
            try
            {
                ToolkitHelpers.SetPrimaryLanguage(0);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs when a command changes the document lock. The command name is uppercased once, so
        /// every comparison below is effectively case-insensitive against the StringTable entries.
        /// Calling e.Veto() cancels the command that asked for the lock, so the handler's own
        /// dialog replaces the host's editing for that object.
        /// </summary>
        public static void HandleDocumentLockModeChanged(object sender, DocumentLockModeChangedEventArgs e)
        {
            // When this StringTable flag is true the whole handler does nothing. Several handlers
            // in these files start with the same early-return gate, each with its own flag id.
            if (StringTable.GetFlag(1060)) return;

            string commandName = e.GlobalCommandName.ToUpper();
            if (commandName == StringTable.Get(4660))
            {
                Document document = Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                Editor editor = document.Editor;

                // SelectImplied returns the pickfirst set, meaning the objects already selected
                // when the command started. Its Value is kept so the same set can be handed back
                // through SetImpliedSelection afterwards and stay selected.
                PromptSelectionResult selectionResult = editor.SelectImplied();
                SelectionSet selectionSet = selectionResult.Value;

                if (selectionResult.Status == PromptStatus.OK)
                {
                    // Only the first preselected id is used; when several objects are preselected,
                    // the rest are ignored.
                    ObjectId objectId = selectionResult.Value.GetObjectIds()[0];
                    Transaction transaction = database.TransactionManager.StartTransaction();
                    // Disposing the transaction without committing would roll back anything opened
                    // for write, so Commit has to run before the using block ends.
                    using (transaction)
                    {
                        Entity entity = transaction.GetObject(objectId, OpenMode.ForWrite) as Entity;
                        transaction.Commit();
                    }
                }
                editor.SetImpliedSelection(selectionSet);
            }
            else if (commandName == StringTable.Get(4664) || commandName == StringTable.Get(4668))
            {
                Document document = Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                Editor editor = document.Editor;

                // The secondary call is made before the selection is even checked, so it happens
                // for these two commands whether or not anything is preselected.
                ToolkitHelpers.SetSecondaryLanguage(0);

                PromptSelectionResult selectionResult = editor.SelectImplied();
                SelectionSet selectionSet = selectionResult.Value;

                if (selectionResult.Status == PromptStatus.OK)
                {
                    // DoubleClickEdit equal to 1 enables the in-place edit path. Any other value
                    // only calls SetSecondaryLanguage(0) in the else branch below.
                    if (DrawingSettings.DoubleClickEdit == 1)
                    {
                        ObjectId objectId = selectionResult.Value.GetObjectIds()[0];
                        Transaction transaction = database.TransactionManager.StartTransaction();
                        using (transaction)
                        {
                            // The entity is opened for write because both the dimension branch and
                            // the text branch assign to it. Their changes are saved by the single
                            // Commit after the branches.
                            Entity entity = transaction.GetObject(objectId, OpenMode.ForWrite) as Entity;

                            // Dimensions are matched by a substring of the uppercased runtime
                            // class name, so every class whose name contains the entry qualifies.
                            // This branch also requires ShowBorders to be true.
                            if (entity.GetType().Name.ToUpper().Contains(StringTable.Get(4672)) && DrawingSettings.ShowBorders)
                            {
                                e.Veto();
                                ToolkitHelpers.SetSecondaryLanguage(0);

                                Dimension dimension = entity as Dimension;

                                //Main text value
                                string measuredText = dimension.Measurement.ToString(StringTable.Get(3244));
                                // An empty DimensionText means the dimension shows its live
                                // measurement, while a non-empty one is an override. Either value
                                // seeds DrawingSettings.DimensionText, which is read back after
                                // the dialog closes.
                                string dimensionText = dimension.DimensionText;
                                if (dimensionText != "")
                                {
                                    DrawingSettings.DimensionText = dimensionText;
                                    SuffixPickerForm suffixForm = new SuffixPickerForm();
                                    suffixForm.HighlightEntry();
                                    suffixForm.StartPosition = FormStartPosition.CenterScreen;
                                    suffixForm.ShowDialog();
                                    // A form shown with ShowDialog is not disposed when it closes,
                                    // so it is disposed explicitly here.
                                    suffixForm.Dispose();
                                }
                                else
                                {
                                    DrawingSettings.DimensionText = measuredText;
                                    SuffixPickerForm suffixForm = new SuffixPickerForm();
                                    suffixForm.StartPosition = FormStartPosition.CenterScreen;
                                    suffixForm.ShowDialog();
                                    suffixForm.Dispose();
                                }
                                // Example: if measuredText is "X" and the dialog leaves "X" or "",
                                // the override is cleared to "", so the dimension follows its
                                // measurement again. A result such as "X suffix" is stored as the
                                // override.
                                if (DrawingSettings.DimensionText != "" && DrawingSettings.DimensionText != measuredText)
                                {
                                    dimension.DimensionText = DrawingSettings.DimensionText;
                                }
                                else
                                {
                                    dimension.DimensionText = "";
                                }
                                ToolkitHelpers.SetPrimaryLanguage(12);

                            }
                            //2. TH - Lựa chọn là Text -> Thay đổi giá trị
                            else if (entity.GetType().Name.ToUpper() == StringTable.Get(3420))
                            {
                                // Unlike the substring test for dimensions, this branch needs an
                                // exact name match, and the entity is then cast to DBText.
                                e.Veto();
                                ToolkitHelpers.SetSecondaryLanguage(0);

                                //Xu ly Text
                                DBText text = entity as DBText;
                                // Both substitutions are written into the entity before the text
                                // is classified, so IsAffirmativeAnswer and the forms see the
                                // replaced string. The replacement is also committed even if the
                                // dialog returns the text unchanged.
                                if (text.TextString.Contains(StringTable.Get(4676)))
                                {
                                    text.TextString = text.TextString.Replace(StringTable.Get(4676), StringTable.Get(1728));
                                }

                                if (text.TextString.Contains(StringTable.Get(4680)))
                                {
                                    text.TextString = text.TextString.Replace(StringTable.Get(4680), StringTable.Get(1752));
                                }

                                // The IsAffirmativeAnswer result chooses between two editors:
                                // ValuePickerForm, which goes through PickedValue, or
                                // MultilineTextForm, which goes through LastText. In both cases
                                // the entity takes the DrawingSettings value once the modal dialog
                                // returns.
                                if (ValueExtensions.IsAffirmativeAnswer(text.TextString))
                                {
                                    DrawingSettings.PickedValue = text.TextString;
                                    ValuePickerForm valueForm = new ValuePickerForm() { StartPosition = FormStartPosition.CenterScreen };
                                    // The window title joins the text height and DrawingScale,
                                    // both formatted with the same StringTable format string used
                                    // for the dimension measurement.
                                    valueForm.Text = StringTable.Get(4684) + text.Height.ToString(StringTable.Get(3244)) + StringTable.Get(4688) + DrawingSettings.DrawingScale.ToString(StringTable.Get(3244)) + StringTable.Get(4692);
                                    Application.ShowModalDialog(valueForm);

                                    text.TextString = DrawingSettings.PickedValue;
                                    ToolkitHelpers.SetPrimaryLanguage(14);
                                }
                                else
                                {
                                    // Height and drawing scale are joined with different
                                    // StringTable separators here, and the resulting string is
                                    // passed to the form's constructor.
                                    string sizeText = text.Height.ToString(StringTable.Get(3244)) + StringTable.Get(4696) + DrawingSettings.DrawingScale.ToString(StringTable.Get(3244)) + StringTable.Get(4700);

                                    DrawingSettings.LastText = text.TextString;
                                    MultilineTextForm textForm = new MultilineTextForm(sizeText) { StartPosition = FormStartPosition.CenterScreen };
                                    Application.ShowModalDialog(textForm);

                                    text.TextString = DrawingSettings.LastText;
                                    ToolkitHelpers.SetPrimaryLanguage(0);
                                }
                            }
                            else
                            {
                                //Xu ly khi chon sai
                                editor.WriteMessage(StringTable.Get(4704));
                            }

                            // Commit runs after all three branches, including the one that only
                            // prints a message, so the dimension and text edits made after the
                            // dialogs are saved here.
                            transaction.Commit();
                        }

                        // This restores the pickfirst set captured before the edit. The set is
                        // then disposed, because it is not used again.
                        editor.SetImpliedSelection(selectionSet);
                        selectionSet.Dispose();
                    }
                    else
                    {
                        ToolkitHelpers.SetSecondaryLanguage(0);
                    }
                }
            }
            else if (commandName == StringTable.Get(4708))
            {
                // For this command the preselected ids are collected. When SelectImplied does not
                // return OK, an empty array is used in place of reading Value.
                Document document = Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                Editor editor = document.Editor;

                ToolkitHelpers.SetSecondaryLanguage(0);

                //Object in db
                PromptSelectionResult selectionResult = editor.SelectImplied();
                ObjectId[] objectIds = selectionResult.Status == PromptStatus.OK ? selectionResult.Value.GetObjectIds() : new ObjectId[0];
            }
            else
            {
                #region _If_

                // These three command names return immediately, so they never reach the
                // DrawingSettings list lookups below.
                if (commandName == StringTable.Get(4712))
                {
                    return;
                }
                else if (commandName == StringTable.Get(4716))
                {
                    return;
                }
                else if (commandName == StringTable.Get(4720))
                {
                    return;
                }
                else if (DrawingSettings.TextCommands.Contains(commandName) && commandName != "" && DrawingSettings.DoubleClickMode == 1)
                {
                    // The remaining branches are tried in order and the first match wins.
                    // TextCommands and AttributeCommands apply only when DoubleClickMode is 1, and
                    // BlockCommands and DrawingCommands only when it is 2.
                    ToolkitHelpers.SetSecondaryLanguage(0);
                }
                else if (commandName == StringTable.Get(1088) && DrawingSettings.DoubleClickMode == 1 && DrawingSettings.TextDoubleClicked)
                {
                    // Elapsed time since TrackDoubleClickCandidate stamped TextDoubleClickedAt is
                    // compared, in milliseconds, with 1.2 times
                    // MouseNativeMethods.GetDoubleClickTime(). Example: with a value of 500 the
                    // window is 600 ms, so a lock 400 ms after the click takes the first branch. A
                    // lock 800 ms after the click calls SetPrimaryLanguage(0) and clears
                    // TextDoubleClicked.
                    if ((DateTime.Now - DrawingSettings.TextDoubleClickedAt).TotalMilliseconds < 1.2 * MouseNativeMethods.GetDoubleClickTime())
                    {
                        Editor waitingEditor = Application.DocumentManager.MdiActiveDocument.Editor;
                    }
                    else
                    {
                        ToolkitHelpers.SetPrimaryLanguage(0);
                        DrawingSettings.TextDoubleClicked = false;
                        Editor activeEditor = Application.DocumentManager.MdiActiveDocument.Editor;
                    }
                }
                else if (DrawingSettings.AttributeCommands.Contains(commandName) && DrawingSettings.DoubleClickMode == 1)
                {
                    ToolkitHelpers.SetPrimaryLanguage(0);
                }
                else if (DrawingSettings.BlockCommands.Contains(commandName) && DrawingSettings.DoubleClickMode == 2)
                {
                    ToolkitHelpers.SetSecondaryLanguage(0);
                }
                else if (DrawingSettings.DrawingCommands.Contains(commandName) && DrawingSettings.DoubleClickMode == 2)
                {
                    ToolkitHelpers.SetPrimaryLanguage(0);
                }
                else
                {
                    // When the name contains the StringTable marker, it is split on ')' and ':'
                    // and the second piece becomes the name. Example: "(LOAD)NAME" splits into
                    // "(LOAD" and "NAME", giving "NAME".
                    if (commandName.Trim().Contains(StringTable.Get(4724)))
                    {
                        string[] commandParts = commandName.Trim().Split(new char[2] { ')', ':' });
                        commandName = commandParts[1].Trim().ToUpper();
                    }

                    // The lookup uses the possibly shortened name, and an empty name is excluded
                    // even if the list contains one.
                    if (DrawingSettings.SecondaryLanguageCommands.Contains(commandName) && commandName != "")
                    {
                        ToolkitHelpers.SetSecondaryLanguage(0);
                    }
                }

                #endregion _If_
            }
        }

        /// <summary>
        /// Attaches HandleCommandEnded to the current MdiActiveDocument, not to the document
        /// carried in e. That way a finished, cancelled or failed command all lead to
        /// SetPrimaryLanguage(0).
        /// </summary>
        public static void HandleDocumentCollectionCreated(object sender, DocumentCollectionEventArgs e)
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            //Subscribe
            document.CommandEnded += HandleCommandEnded;
            // CommandCancelled and CommandFailed use the same CommandEventHandler signature as
            // CommandEnded, so one method serves all three.
            document.CommandCancelled += HandleCommandEnded;
            document.CommandFailed += HandleCommandEnded;

            try
            {
                ToolkitHelpers.SetPrimaryLanguage(0);
            }
            catch (System.Exception)
            {
            }
        }

        public static void HandleCommandEnded(object sender, CommandEventArgs e)
        {
            ToolkitHelpers.SetPrimaryLanguage(0);
        }

        /// <summary>
        /// Prints how many objects are preselected. Nothing is printed when SelectImplied does not
        /// return OK, for example when there is no pickfirst set.
        /// </summary>
        public static void ReportSelectionCount(object sender, System.EventArgs e)
        {
            if (StringTable.GetFlag(1064)) return;

            Document document = Application.DocumentManager.MdiActiveDocument;
            Editor editor = document.Editor;

            PromptSelectionResult selectionResult = editor.SelectImplied();
            if (!(selectionResult.Status == PromptStatus.OK)) return;

            ObjectId[] objectIds = selectionResult.Value.GetObjectIds();
            string handles = "";

            foreach (ObjectId objectId in objectIds) handles = handles + StringTable.Get(4728) + objectId.ToString();

            editor.WriteMessage(StringTable.Get(4732) + objectIds.Length.ToString() + StringTable.Get(1760));
        }

        /// <summary>
        /// Writes one fixed StringTable message each time a subscribed object is modified. The
        /// database is not touched.
        /// </summary>
        public static void HandleObjectModified(object sender, ObjectEventArgs e)
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            Database database = document.Database;
            Editor editor = document.Editor;
            editor.WriteMessage(StringTable.Get(4736));
        }

        /// <summary>
        /// Reacts only to DBText objects; anything else gives null from the as-cast and is ignored.
        /// The layer test is exact, case-sensitive string equality with
        /// DrawingSettings.FixedTextLayer.
        /// </summary>
        private static void HandleFixedTextModified(object sender, ObjectEventArgs e)
        {
            if (StringTable.GetFlag(1068)) return;

            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            Database database = Application.DocumentManager.MdiActiveDocument.Database;
            DBText text = e.DBObject as DBText;

            if (text != null)
            {
                if (text.Layer == DrawingSettings.FixedTextLayer)
                {
                    editor.WriteMessage(StringTable.Get(4740) + text.TextString);

                    Transaction transaction = database.TransactionManager.StartTransaction();
                    using (transaction)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one fixed StringTable message to the active editor for each wblock notice.
        /// </summary>
        public static void HandleWblockNotice(object sender, WblockNoticeEventArgs e)
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            Database database = document.Database;
            Editor editor = document.Editor;
            editor.WriteMessage(StringTable.Get(4744));
        }

        #endregion _Main_

        #region _Others_

        /// <summary>
        /// Forwards every idle tick to the mouse monitor and then the key monitor. An exception
        /// from the mouse monitor also skips the key monitor for that tick, and nothing escapes
        /// into the Idle event.
        /// </summary>
        public static void HandleApplicationIdle(object sender, EventArgs e)
        {
            try
            {
                DrawingSettings.MouseMonitor.OnIdle();
                DrawingSettings.KeyMonitor.OnIdle();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the location where the double-click began, for use through
        /// DrawingSettings.AnchorPoint.
        /// </summary>
        public static void HandleBeginDoubleClick(object sender, BeginDoubleClickEventArgs e)
        {
            DrawingSettings.AnchorPoint = e.Location;
        }

        #endregion _Others_

        #region _EndActions_

        /// <summary>
        /// KeyData includes modifier keys, so Shift+Escape or Ctrl+Enter does not match. Each key
        /// is honoured only when its own setting equals 1.
        /// </summary>
        public static void HandleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (StringTable.GetFlag(1072)) return;

            if (e.KeyData == System.Windows.Forms.Keys.Escape && DrawingSettings.EscSwitchesBack == 1)
            {
                try
                {
                    Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
                    ToolkitHelpers.SetPrimaryLanguage(0);
                    // Moving both stamps three seconds into the past makes the lock handler's
                    // elapsed-time test fail. Example: 3000 ms is above 600 ms, so the click
                    // counts as expired unless the double-click time exceeds 2500.
                    DrawingSettings.TextDoubleClickedAt = System.DateTime.Now.AddSeconds(-3);
                    DrawingSettings.TextRightDoubleClickedAt = System.DateTime.Now.AddSeconds(-3);
                }
                catch (System.Exception)
                {
                }
            }
            else if (e.KeyData == System.Windows.Forms.Keys.Return && DrawingSettings.EnterSwitchesBack == 1)
            {
                try
                {
                    Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
                    ToolkitHelpers.SetPrimaryLanguage(0);
                    DrawingSettings.TextDoubleClickedAt = System.DateTime.Now.AddSeconds(-3);
                    DrawingSettings.TextRightDoubleClickedAt = System.DateTime.Now.AddSeconds(-3);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Acts only when exactly one object is preselected. That object is opened read-only, and
        /// when its class name equals either StringTable entry, TextDoubleClicked is set with a
        /// fresh timestamp. Every exception is swallowed.
        /// </summary>
        public static void TrackDoubleClickCandidate(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (StringTable.GetFlag(1076)) return;

            try
            {
                Document document = Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                Editor editor = document.Editor;

                PromptSelectionResult selectionResult = editor.SelectImplied();
                SelectionSet selectionSet = selectionResult.Value;
                if (selectionResult.Status == PromptStatus.OK)
                {
                    int count = selectionResult.Value.GetObjectIds().Count();
                    if (count == 1)
                    {
                        ObjectId objectId = selectionResult.Value.GetObjectIds()[0];
                        Transaction transaction = database.TransactionManager.StartTransaction();
                        using (transaction)
                        {
                            Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Entity;
                            if (entity.GetType().Name.ToUpper() == StringTable.Get(4748) || entity.GetType().Name.ToUpper() == StringTable.Get(4752))
                            {
                                ToolkitHelpers.SetSecondaryLanguage(0);
                                DrawingSettings.TextDoubleClicked = true;
                                DrawingSettings.TextDoubleClickedAt = System.DateTime.Now;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Same shape as TrackDoubleClickCandidate, but it matches the single name entry also used
        /// by the lock handler's DBText branch. It writes the separate TextRightDoubleClicked pair
        /// instead.
        /// </summary>
        public static void TrackTextClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (StringTable.GetFlag(1080)) return;

            try
            {
                Document document = Application.DocumentManager.MdiActiveDocument;
                Database database = document.Database;
                Editor editor = document.Editor;

                PromptSelectionResult selectionResult = editor.SelectImplied();
                SelectionSet selectionSet = selectionResult.Value;
                if (selectionResult.Status == PromptStatus.OK)
                {
                    int count = selectionResult.Value.GetObjectIds().Count();
                    if (count == 1)
                    {
                        ObjectId objectId = selectionResult.Value.GetObjectIds()[0];
                        Transaction transaction = database.TransactionManager.StartTransaction();
                        using (transaction)
                        {
                            Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Entity;
                            if (entity.GetType().Name.ToUpper() == StringTable.Get(3420))
                            {
                                ToolkitHelpers.SetSecondaryLanguage(0);
                                DrawingSettings.TextRightDoubleClicked = true;
                                DrawingSettings.TextRightDoubleClickedAt = System.DateTime.Now;
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion _EndActions_

        /// <summary>
        /// Runs before the first use of any member, so an invalid license surfaces there rather
        /// than when the class loads.
        /// </summary>
        static DocumentEventHandlers() => LicenseManager.Validate(typeof(DocumentEventHandlers));
    }
}
