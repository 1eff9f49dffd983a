// Stand-in for AutoCAD's hatch entity: pattern or gradient settings. Not Autodesk's code.
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum HatchPatternType
    {
        PreDefined = 1
    }

    public enum HatchObjectType
    {
        GradientObject = 1
    }

    public enum GradientPatternType
    {
        PreDefinedGradient = 0
    }

    public enum HatchStyle
    {
    }

    public partial struct GradientColor
    {
        public GradientColor(Color color, float value)
        {
            Color = color;
            Value = value;
        }

        public Color Color { get; }

        public float Value { get; }
    }

    public partial class Hatch : Entity
    {
        public override string DxfName => "HATCH";

        public HatchPatternType PatternType { get; private set; } = HatchPatternType.PreDefined;

        public string PatternName { get; private set; } = "SOLID";

        public HatchObjectType HatchObjectType { get; set; }

        public string GradientName { get; private set; } = "";

        public GradientColor[] GradientColors { get; private set; } = new GradientColor[0];

        public HatchStyle HatchStyle { get; set; }

        public double PatternScale { get; set; } = 1.0;

        public double PatternAngle { get; set; }

        public bool PatternDouble { get; set; }

        public bool Associative { get; set; }

        public void SetHatchPattern(HatchPatternType type, string name)
        {
            PatternType = type;
            PatternName = name;
        }

        public void SetGradient(GradientPatternType type, string name) => GradientName = name;

        public void SetGradientColors(GradientColor[] colors) => GradientColors = colors;

        public override void TransformBy(Matrix3d m)
        {
            PatternScale *= m.ScaleFactor;
        }

        internal override IEnumerable<Point3d> Outline() => new Point3d[0];

        internal override string Describe() => HatchObjectType == HatchObjectType.GradientObject ? "gradient " + GradientName : PatternName + " scale=" + F(PatternScale) + " angle=" + Deg(PatternAngle);
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.LinkedData
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    internal static class NamespaceMarker
    {
    }
}
