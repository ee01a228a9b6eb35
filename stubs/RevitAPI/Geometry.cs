// Stand-in for the Revit API (RevitAPI.dll): points, transforms, lines and box solids, only what
// ToolBox calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ();
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double value) => new XYZ(a.X * value, a.Y * value, a.Z * value);
        public static XYZ operator /(XYZ a, double value) => a * (1 / value);

        public XYZ Negate() => this * -1;
        public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;
        public XYZ CrossProduct(XYZ other) => new XYZ(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() => this / GetLength();

        public override string ToString() => FormattableString.Invariant($"({X:0.###}, {Y:0.###}, {Z:0.###})");
    }

    /// <summary>
    /// Stand-in: only rigid transforms (orthonormal bases) are used, so the inverse is the transpose.
    /// </summary>
    public class Transform
    {
        private Transform() { }

        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;

        /// <summary>
        /// A new instance each time, since callers change the one they get.
        /// </summary>
        public static Transform Identity => new Transform();

        public static Transform CreateTranslation(XYZ vector) => new Transform { Origin = vector };

        public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;
        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);

        public Transform Inverse
        {
            get
            {
                Transform inverse = new Transform
                {
                    BasisX = new XYZ(BasisX.X, BasisY.X, BasisZ.X),
                    BasisY = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y),
                    BasisZ = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z)
                };
                inverse.Origin = inverse.OfVector(Origin).Negate();
                return inverse;
            }
        }

        public Transform Multiply(Transform right) => new Transform
        {
            Origin = OfPoint(right.Origin),
            BasisX = OfVector(right.BasisX),
            BasisY = OfVector(right.BasisY),
            BasisZ = OfVector(right.BasisZ)
        };
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;

        internal BoundingBoxXYZ Copy() => new BoundingBoxXYZ { Min = Min, Max = Max, Transform = Transform.Multiply(Transform.Identity) };
    }

    public abstract class Curve
    {
        private readonly XYZ[] endPoints;

        internal Curve(XYZ endpoint1, XYZ endpoint2) { endPoints = new[] { endpoint1, endpoint2 }; }

        public XYZ GetEndPoint(int index) => endPoints[index];
        public double Length => (endPoints[1] - endPoints[0]).GetLength();

        public Curve CreateTransformed(Transform transform) => Line.CreateBound(transform.OfPoint(endPoints[0]), transform.OfPoint(endPoints[1]));

        public override string ToString() => endPoints[0] + " -> " + endPoints[1];
    }

    public class Line : Curve
    {
        private Line(XYZ endpoint1, XYZ endpoint2) : base(endpoint1, endpoint2) { }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2);

        public XYZ Direction => (GetEndPoint(1) - GetEndPoint(0)).Normalize();
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves;

        private CurveLoop(IEnumerable<Curve> curves) { this.curves = curves.ToList(); }

        public static CurveLoop Create(IList<Curve> curves) => new CurveLoop(curves);

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Stand-in: every solid is a box, Min and Max in its own frame, placed by its transform.
    /// </summary>
    public class Solid
    {
        private const double Tolerance = 1e-9;
        private readonly XYZ min, max;
        private readonly Transform transform;

        internal Solid(XYZ min, XYZ max, Transform transform) { this.min = min; this.max = max; this.transform = transform; }

        internal Solid CreateTransformed(Transform other) => new Solid(min, max, other.Multiply(transform));

        /// <summary>
        /// Clips the line to the box: no segment or one.
        /// </summary>
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            Transform inverse = transform.Inverse;
            XYZ start = inverse.OfPoint(curve.GetEndPoint(0));
            XYZ step = inverse.OfPoint(curve.GetEndPoint(1)) - start;
            double[] from = { start.X, start.Y, start.Z }, along = { step.X, step.Y, step.Z };
            double[] low = { min.X, min.Y, min.Z }, high = { max.X, max.Y, max.Z };
            double enter = 0, leave = 1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(along[i]) < Tolerance)
                {
                    if (from[i] < low[i] - Tolerance || from[i] > high[i] + Tolerance) enter = 1;
                    continue;
                }
                double a = (low[i] - from[i]) / along[i], b = (high[i] - from[i]) / along[i];
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            List<Curve> segments = new List<Curve>();
            if (leave - enter > Tolerance)
            {
                segments.Add(Line.CreateBound(transform.OfPoint(start + step * enter), transform.OfPoint(start + step * leave)));
            }
            return new SolidCurveIntersection(segments);
        }
    }

    public class SolidCurveIntersectionOptions { }

    public class SolidCurveIntersection
    {
        private readonly List<Curve> segments;

        internal SolidCurveIntersection(List<Curve> segments) { this.segments = segments; }

        public int SegmentCount => segments.Count;
        public Curve GetCurveSegment(int index) => segments[index];
    }

    public static class GeometryCreationUtilities
    {
        /// <summary>
        /// Stand-in: the box around the profile's corners and the same corners moved by the extrusion.
        /// </summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            List<XYZ> corners = profileLoops.SelectMany(loop => loop).Select(curve => curve.GetEndPoint(0)).ToList();
            corners.AddRange(corners.Select(corner => corner + extrusionDir * extrusionDist).ToList());
            return new Solid(
                new XYZ(corners.Min(p => p.X), corners.Min(p => p.Y), corners.Min(p => p.Z)),
                new XYZ(corners.Max(p => p.X), corners.Max(p => p.Y), corners.Max(p => p.Z)),
                Transform.Identity);
        }
    }

    public static class SolidUtils
    {
        public static Solid CreateTransformed(Solid solid, Transform transform) => solid.CreateTransformed(transform);
    }

    public class ForgeTypeId
    {
        internal ForgeTypeId(string typeId) { TypeId = typeId; }

        public string TypeId { get; }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Centimeters { get; } = new ForgeTypeId("centimeters");
    }

    public static class UnitUtils
    {
        /// <summary>
        /// Internal units are feet; only centimetres are known to the stand-in.
        /// </summary>
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            if (unitTypeId != UnitTypeId.Centimeters) throw new ArgumentException("Unidade desconhecida.", nameof(unitTypeId));
            return value / 30.48;
        }
    }
}
