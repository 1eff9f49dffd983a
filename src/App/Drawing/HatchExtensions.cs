/*
 * Reads and writes the hatch pattern system variable and sets up Hatch entities with a pattern or
 * a two-color predefined gradient before adding them to model space. Neither apply method adds
 * boundary loops to the hatch. ApplyHatchPattern writes to the active document's database, whereas
 * ApplyGradient writes to the working database.
 */
using System;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;

namespace App.Drawing
{
    [System.ComponentModel.LicenseProviderAttribute(typeof(App.Licensing.TrialLicenseProvider))]
    public static class HatchExtensions
    {
        public static string GetHatchPatternName()
        {
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(Config.StringTable.Get(4580)).ToString();
        }

        public static void SetHatchPatternName(string value)
        {
            // The value is written only when it has at most 34 characters, excludes the configured
            // text, is not blank and differs from the current setting. Length is read first, so
            // the value must not be null.
            if (value.Length <= 34 && !value.Contains(Config.StringTable.Get(4584)) && !ValueExtensions.IsBlank(value) && value != GetHatchPatternName()) Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable(Config.StringTable.Get(4580), value);
        }

        public static void ApplyHatchPattern(this Hatch hatch, HatchPatternType patternType, string patternName, bool associative)
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
   
            Database database = document.Database;
            hatch.SetDatabaseDefaults();
            // The pattern is set after SetDatabaseDefaults, so these defaults do not override it.
            hatch.SetHatchPattern(patternType, patternName);
            EntityHelpers.AddToModelSpace(database, hatch);
            // Associative is set only after the hatch has been added to model space.
            hatch.Associative = associative;
        }

        public static void ApplyGradient(this Hatch hatch, PredefinedGradient gradientType, Color firstColor, Color secondColor, bool associative)
        {
            string[] gradientNames = new string[] { Config.StringTable.Get(4588), Config.StringTable.Get(4592), Config.StringTable.Get(4596), Config.StringTable.Get(4600), Config.StringTable.Get(4604), Config.StringTable.Get(4608), Config.StringTable.Get(4612), Config.StringTable.Get(4616), Config.StringTable.Get(4620) }; 
            Database database = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            hatch.SetDatabaseDefaults();
            hatch.HatchObjectType = HatchObjectType.GradientObject;
            // The enum value is the index into gradientNames, so the nine members must stay in
            // step with the nine names. A cast value outside 0–8 throws IndexOutOfRangeException.
            hatch.SetGradient(GradientPatternType.PreDefinedGradient, gradientNames[(int)gradientType]);
            GradientColor startColor = new GradientColor(firstColor, 0f);
            // The first color sits at position 0 and the second at position 1, which are the two
            // ends of the gradient.
            GradientColor endColor = new GradientColor(secondColor, 1f);
            hatch.SetGradientColors(new GradientColor[] { startColor, endColor });
            EntityHelpers.AddToModelSpace(database, hatch);
            hatch.Associative = associative;
        }

        static HatchExtensions() => System.ComponentModel.LicenseManager.Validate(typeof(HatchExtensions));
    }

    /// <summary>
    /// AutoCAD's predefined gradients, in the order of their names in <see cref="HatchExtensions.ApplyGradient"/>.
    /// </summary>
    public enum PredefinedGradient
    {
        /// <summary>
        /// Linear is 0 and selects the first name, so inserting or reordering members shifts every
        /// later gradient.
        /// </summary>
        Linear,
        Cylinder,
        InvCylinder,
        Spherical,
        InvSpherical,
        Hemispherical,
        InvHemispherical,
        Curved,
        InvCurved
    }
}
