// Stand-in for AutoCAD's hatch entity: pattern or gradient settings and boundary loops. Not Autodesk's code.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum HatchPatternType
    {
        UserDefined = 0,
        PreDefined = 1,
        CustomDefined = 2
    }

    public enum HatchObjectType
    {
        HatchObject = 0,
        GradientObject = 1
    }

    public enum GradientPatternType
    {
        PreDefinedGradient = 0,
        UserDefinedGradient = 1
    }

    public enum HatchStyle
    {
        Normal = 0,
        Outer = 1,
        Ignore = 2
    }

    public enum HatchLoopTypes
    {
        Default = 0,
        External = 1,
        Outermost = 16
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
        private readonly List<ObjectId> loops = new List<ObjectId>();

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

        public int NumberOfLoops => loops.Count;

        public void SetHatchPattern(HatchPatternType type, string name)
        {
            PatternType = type;
            PatternName = name;
        }

        public void SetGradient(GradientPatternType type, string name) => GradientName = name;

        public void SetGradientColors(GradientColor[] colors) => GradientColors = colors;

        public void AppendLoop(HatchLoopTypes type, ObjectIdCollection ids) => loops.AddRange(ids);

        public void EvaluateHatch(bool underEstimateNumLines)
        {
        }

        public override void TransformBy(Matrix3d m)
        {
            PatternScale *= m.ScaleFactor;
        }

        internal override IEnumerable<Point3d> Outline() => loops.Where(l => l.IsValid).SelectMany(l => ((Entity)l.Target).Outline()).ToList();

        internal override string Describe() => (HatchObjectType == HatchObjectType.GradientObject ? "gradient " + GradientName : PatternName + " scale=" + F(PatternScale) + " angle=" + Deg(PatternAngle)) + " loops=" + loops.Count;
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
