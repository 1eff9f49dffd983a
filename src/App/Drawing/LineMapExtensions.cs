/*
 * Turns a line-to-line pairing into a map. Each key is the ObjectId of a key line, and its value
 * is a new ObjectIdCollection holding the ObjectId of the paired line.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace App.Drawing
{
    [LicenseProvider(typeof(App.Licensing.TrialLicenseProvider))]
    public static class LineMapExtensions
    {
        public static Dictionary<ObjectId, ObjectIdCollection> BuildObjectIdMap(this Dictionary<Line, Line> lines)
        {
            // Works against the active drawing, whose database supplies the transaction.
            Document doc = AcadApplication.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Dictionary<ObjectId, ObjectIdCollection> result = new Dictionary<ObjectId, ObjectIdCollection>();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (var pair in lines)
                {
                    ObjectIdCollection ids = new ObjectIdCollection();
                    ids.Add(pair.Value.ObjectId);
                    // Dictionary.Add throws ArgumentException if two key lines carry the same
                    // ObjectId.
                    result.Add(pair.Key.ObjectId, ids);
                }
                tr.Commit();
            }
            return result;
        }

        static LineMapExtensions()
        {
            LicenseManager.Validate(typeof(LineMapExtensions));
        }
    }
}
