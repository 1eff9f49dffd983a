/*
 * Defines five AutoCAD commands that act on the active document's database. Each first checks
 * DrawingSettings.CommandsLocked and, when it is 1, only writes DrawingSettings.UnlicensedMessage.
 * One command copies layer, color and type-specific settings from a picked entity onto every
 * entity returned by EntityHelpers.GetEntities. Two more hide the preselected entities and reveal
 * hidden ones. Another passes every entity to EntityExtensions.SetLinetypeScale, and the last
 * creates layers, text and dimension styles, then queues command-line input; the first four run
 * their edits inside one transaction committed at the end.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace App.Drawing
{
    public static partial class CadCommands
    {
        /// <summary>
        /// Picks one text, polyline, arc, dimension or hatch and pushes its layer and color onto
        /// every entity from EntityHelpers.GetEntities. Entities of the same kind also receive that
        /// kind's extra settings: text height, width factor and rotation; polyline constant width;
        /// dimension style and text; hatch style, scale, double, angle and pattern.
        /// </summary>
        [CommandMethod("EISHGSH")]


        public static void MatchEntityProperties()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The flag is checked before any prompt, so a locked session writes the message and
            // touches nothing.
            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
            }
            else
            {
                // Prompt and reject texts are produced by Encryption.Decrypt at run time.
                PromptEntityOptions peo = new PromptEntityOptions(Encryption.Decrypt("eEpLRQ0HXQ=="));
                peo.SetRejectMessage(Encryption.Decrypt("eEJNSg9cWw5LCA=="));
                // The second argument is exactMatch: true admits only that exact class and rejects
                // subclasses. Dimension uses false because real dimensions are derived types such
                // as rotated or aligned dimensions.
                peo.AddAllowedClass(typeof(DBText), true);
                peo.AddAllowedClass(typeof(Polyline), true);
                peo.AddAllowedClass(typeof(Arc), true);
                peo.AddAllowedClass(typeof(Dimension), false);
                peo.AddAllowedClass(typeof(Hatch), true);

                PromptEntityResult per = ed.GetEntity(peo);
                // A cancelled or failed pick ends the command before any transaction starts.
                if (per.Status != PromptStatus.OK)
                    return;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The source stays open for read because its values are only read.
                    Entity ent = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;
                    // Branches compare exact runtime types, which agrees with the exact-class
                    // filter above.
                    if (ent.GetType() == typeof(DBText))
                    {
                        DBText text = ent as DBText;

                        // If this list contains the picked entity, it is reassigned its own values
                        // and so stays the same; entities of other kinds get only layer and color,
                        // taken from ent.
                        List<Entity> entities = EntityHelpers.GetEntities<Entity>(db, OpenMode.ForRead, false);
                        foreach (Entity entity in entities)
                        {
                            if (entity.GetType() == typeof(DBText))
                            {
                                DBText otherText = entity as DBText;
                                // UpgradeOpen switches the read-opened object to write for the
                                // edits, and DowngradeOpen returns it to read within the same
                                // transaction.
                                otherText.UpgradeOpen();
                                otherText.Layer = text.Layer;
                                // The source's Color object is copied as is, so a ByLayer source
                                // makes the target ByLayer too.
                                otherText.Color = text.Color;
                                otherText.Height = text.Height;
                                otherText.WidthFactor = text.WidthFactor;
                                otherText.Rotation = text.Rotation;
                                otherText.DowngradeOpen();
                            }
                            else
                            {
                                entity.UpgradeOpen();
                                entity.Layer = ent.Layer;
                                entity.Color = ent.Color;

                                entity.DowngradeOpen();
                            }

                        }
                    }

                    else if (ent.GetType() == typeof(Arc))
                    {
                        // An arc has no extra settings to copy, so every returned entity, other
                        // arcs included, gets only layer and color.
                        List<Entity> entities = EntityHelpers.GetEntities<Entity>(db, OpenMode.ForRead, false);
                        foreach (Entity entity in entities)
                        {
                            entity.UpgradeOpen();
                            entity.Layer = ent.Layer;
                            entity.Color = ent.Color;


                            entity.DowngradeOpen();

                        }
                    }
                    else if (ent.GetType() == typeof(Polyline))
                    {

                        Polyline polyline = ent as Polyline;
                        List<Entity> entities = EntityHelpers.GetEntities<Entity>(db, OpenMode.ForRead, false);
                        foreach (Entity entity in entities)
                        {
                            // The exact type check means only lightweight Polyline entities get
                            // ConstantWidth; Polyline2d and Polyline3d are separate classes and
                            // fall to the layer-and-color branch.
                            if (entity.GetType() == typeof(Polyline))
                            {
                                Polyline otherPolyline = entity as Polyline;
                                otherPolyline.UpgradeOpen();
                                otherPolyline.Layer = polyline.Layer;
                                otherPolyline.Color = polyline.Color;
                                otherPolyline.ConstantWidth = polyline.ConstantWidth;
                                otherPolyline.DowngradeOpen();

                            }
                            else
                            {
                                entity.UpgradeOpen();
                                entity.Layer = ent.Layer;
                                entity.Color = ent.Color;

                                entity.DowngradeOpen();
                            }

                        }

                    }
                    else if (ent is Dimension)
                    {
                        // Uses is rather than an exact type check, so every dimension subtype
                        // matches and receives the style and text.
                        Dimension dimension = ent as Dimension;
                        List<Entity> entities = EntityHelpers.GetEntities<Entity>(db, OpenMode.ForRead, false);
                        foreach (Entity entity in entities)
                        {
                            if (entity is Dimension)
                            {
                                Dimension otherDimension = entity as Dimension;
                                otherDimension.UpgradeOpen();
                                otherDimension.Layer = dimension.Layer;
                                otherDimension.Color = dimension.Color;
                                otherDimension.DimensionStyle = dimension.DimensionStyle;
                                // Copies the source's text override string onto each target
                                // dimension.
                                otherDimension.DimensionText = dimension.DimensionText;
                                otherDimension.DowngradeOpen();
                            }
                            else
                            {
                                entity.UpgradeOpen();
                                entity.Layer = ent.Layer;
                                entity.Color = ent.Color;

                                entity.DowngradeOpen();
                            }

                        }
                    }
                    else if (ent.GetType() == typeof(Hatch))
                    {
                        Hatch hatch = ent as Hatch;
                        List<Entity> entities = EntityHelpers.GetEntities<Entity>(db, OpenMode.ForRead, false);
                        foreach (Entity entity in entities)
                        {
                            if (entity.GetType() == typeof(Hatch))
                            {
                                Hatch otherHatch = entity as Hatch;
                                otherHatch.UpgradeOpen();
                                otherHatch.Layer = hatch.Layer;
                                otherHatch.Color = hatch.Color;
                                otherHatch.HatchStyle = hatch.HatchStyle;
                                otherHatch.PatternScale = hatch.PatternScale;
                                otherHatch.PatternDouble = hatch.PatternDouble;
                                otherHatch.PatternAngle = hatch.PatternAngle;
                                // SetHatchPattern is called after scale, double and angle are set,
                                // so the pattern is regenerated with those values.
                                otherHatch.SetHatchPattern(hatch.PatternType, hatch.PatternName);

                                otherHatch.DowngradeOpen();
                            }
                            else
                            {
                                entity.UpgradeOpen();
                                entity.Layer = ent.Layer;
                                entity.Color = ent.Color;

                                entity.DowngradeOpen();
                            }

                        }
                    }
                    // Commit saves all edits at once; leaving the using block without it discards
                    // them.
                    tr.Commit();
                }

            }
        }

        /// <summary>
        /// UsePickSet lets SelectImplied return the objects already selected when the command
        /// starts.
        /// </summary>
        [CommandMethod("EISHTYC", CommandFlags.UsePickSet)]
        public static void HideSelectedEntities()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
            }
            else
            {
                // Without a preselection the status is not OK, and the else branch writes a
                // decrypted message instead of prompting.
                PromptSelectionResult PSR = ed.SelectImplied();
                if (PSR.Status == PromptStatus.OK)

                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet sSet = PSR.Value;
                        foreach (ObjectId Id in sSet.GetObjectIds())
                        {
                            Entity entity = (Entity)tr.GetObject(Id, OpenMode.ForRead);

                            LayerTable acLyrTbl;
                            // For each selected entity the layer table and every layer record are
                            // opened for write, but only the entity's own layer can change.
                            acLyrTbl = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                            foreach (ObjectId acObjId in acLyrTbl)

                            {
                                LayerTableRecord acLyrTblRec;
                                acLyrTblRec = (LayerTableRecord)acObjId.GetObject(OpenMode.ForWrite);
                                // The layer is unlocked first because opening an entity on a
                                // locked layer for write fails; the layer stays unlocked after the
                                // command.
                                if (acObjId == entity.LayerId && acLyrTblRec.IsLocked)
                                {
                                    acLyrTblRec.IsLocked = false;
                                }

                            }
                            // Visible = false hides the entity without erasing it, which lets
                            // ShowAllEntities bring it back.
                            entity.UpgradeOpen();
                            entity.Visible = false;
                        }
                        tr.Commit();
                    }

                }
                else
                {
                    ed.WriteMessage(Encryption.Decrypt("eDdbH0FAVEVZQABWTQ=="));
                }
            }
        }


        [CommandMethod("EISHTQX")]
        public static void ShowAllEntities()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
            }
            else
            {
                // SelectAll asks for no input; if it returns nothing, the command ends silently.
                PromptSelectionResult PSR = ed.SelectAll();
                if (PSR.Status == PromptStatus.OK)
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet sSet = PSR.Value;
                        foreach (ObjectId Id in sSet.GetObjectIds())
                        {
                            Entity entity = (Entity)tr.GetObject(Id, OpenMode.ForRead);
                            // Only hidden entities are upgraded to write, so visible ones are
                            // never modified.
                            if (entity.Visible == false)
                            {
                                entity.UpgradeOpen();
                                entity.Visible = true;
                            }
                        }
                        tr.Commit();
                    }
                }
            }
        }

        [CommandMethod("EIXXBL")]
        public static void ApplyUnitScale()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
            }
            else
            {
                PromptSelectionResult res;
                PromptSelectionOptions options = new PromptSelectionOptions();
                options.SingleOnly = true;

                // The whole drawing is selected without a prompt.
                res = ed.SelectAll();
                if (res.Status != PromptStatus.OK)
                    return;

                // Making the result the implied selection leaves the same entities as the current
                // selection after the command.
                ed.SetImpliedSelection(res.Value.GetObjectIds());
                SelectionSet skSet = res.Value;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId Id in skSet.GetObjectIds())
                    {
                        // Each id is passed to EntityExtensions.SetLinetypeScale with the value 1.
                        EntityExtensions.SetLinetypeScale(Id, 1);
                    }
                    tr.Commit();
                }
                // The decrypted confirmation is written only after the commit.
                ed.WriteMessage(Encryption.Decrypt("eFpQJA0ZWFIZA1ReEw5PAFUeFwsZGk1CFRdGRUZQXAcaDVNWG0ZGWgFWTUA="));
            }
        }

        [CommandMethod("EIBZHH")]
        public static void InitializeDrawingSession()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            if (DrawingSettings.CommandsLocked == 1)
            {
                ed.WriteMessage(DrawingSettings.UnlicensedMessage);
                return;
            }
            else
            {
                // The three helpers run synchronously, in this order, before anything is queued.
                // Their work is therefore done before any queued string executes, because
                // SendStringToExecute only runs its text after this command returns.
                CreateLayers();
                CreateTextStyles();
                CreateDimStyles();

                // The three false flags mean the document is not activated, an inactive document
                // is not wrapped up, and the string is not echoed on the command line.
                doc.SendStringToExecute(Encryption.Decrypt("BxU8fy8sJRsgIQcBJj0kMxJ2Wkk="), false, false, false);
                // Builds an AutoLISP setvar expression whose variable name and value are both
                // decrypted; it is queued behind the previous string and runs after it.
                doc.SendStringToExecute("(setvar \"" + Encryption.Decrypt("SkwaDQU=") + "\" \"" + Encryption.Decrypt("HRJGQ") + "\") ", false, false, false);

                // This message is written immediately, so it appears before either queued string
                // executes.
                ed.WriteMessage(Encryption.Decrypt("GUUVTw5WEFsUPT4hJCFWDVIKBhEDABsUEQoEHmxvb1QRExUGRFNQWWsVExNbUxcVcURvVFhIRU9TFRchCQo9Is4pzenGz9TYVltHHBNESxcwFQQcDQFSXw=="));
            }
        }

    }


}
