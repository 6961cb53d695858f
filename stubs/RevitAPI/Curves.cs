// Stand-in for Revit's API (RevitAPI.dll): not Revit. Curves and faces, declared for the geometry helpers that no job reaches;
// a line computes what is plain, the rest is not supported.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Declares Revit's curve, face and intersection types. Line, IntersectionResult and the two
    /// curve lists hold data. Every other member that returns a value throws NotSupportedException,
    /// where Revit would compute a result.
    /// </summary>
    public enum SetComparisonResult { Overlap = 8, Disjoint = 4, Subset = 16, Superset = 32, Equal = 64 }

    public enum TextAlignFlags { TEF_ALIGN_LEFT = 64, TEF_ALIGN_CENTER = 128, TEF_ALIGN_RIGHT = 256 }

    public abstract class GeometryObject
    {
    }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point, double parameter) { XYZPoint = point; Parameter = parameter; }
        public XYZ XYZPoint { get; }
        public double Parameter { get; }
    }

    public class IntersectionResultArray
    {
        private IntersectionResultArray() { }
        public int Size => throw new NotSupportedException();
        public IntersectionResult get_Item(int index) => throw new NotSupportedException();
    }

    public abstract class Curve : GeometryObject
    {
        public virtual bool IsBound => throw new NotSupportedException();
        public virtual double Length => throw new NotSupportedException();
        public virtual XYZ GetEndPoint(int index) => throw new NotSupportedException();
        public virtual double GetEndParameter(int index) => throw new NotSupportedException();
        public virtual XYZ Evaluate(double parameter, bool normalized) => throw new NotSupportedException();
        public virtual IntersectionResult Project(XYZ point) => throw new NotSupportedException();
        public virtual Curve CreateTransformed(Transform transform) => throw new NotSupportedException();
        public virtual Curve CreateReversed() => throw new NotSupportedException();
        public virtual Curve Clone() => throw new NotSupportedException();
        public virtual void MakeBound(double startParameter, double endParameter) => throw new NotSupportedException();
        public Transform ComputeDerivatives(double parameter, bool normalized) => throw new NotSupportedException();
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray) => throw new NotSupportedException();
    }

    /// <summary>A segment from Origin along Direction; parameters are distances from Origin.</summary>
    public class Line : Curve
    {
        private double start, end;
        private bool bound;

        private Line(XYZ origin, XYZ direction, double start, double end, bool bound)
        {
            Origin = origin; Direction = direction.Normalize(); this.start = start; this.end = end; this.bound = bound;
        }

        public XYZ Origin { get; }
        public XYZ Direction { get; }
        public override bool IsBound => bound;
        public override double Length => bound ? end - start : double.PositiveInfinity;

        /// <summary>
        /// No minimum length is checked here, while Revit's CreateBound throws for end points
        /// closer than its short-curve tolerance.
        /// </summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2 - endpoint1, 0, endpoint1.DistanceTo(endpoint2), true);
        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line(origin, direction, 0, 0, false);

        /// <summary>
        /// On an unbound line both parameters are 0, so either index gives Origin here, where Revit
        /// throws because an unbound curve has no end points.
        /// </summary>
        public override XYZ GetEndPoint(int index) => Origin + Direction * GetEndParameter(index);
        /// <summary>
        /// Any index other than 0 gives the end parameter here, while Revit accepts only 0 or 1 and
        /// throws otherwise.
        /// </summary>
        public override double GetEndParameter(int index) => index == 0 ? start : end;
        public override XYZ Evaluate(double parameter, bool normalized) => Origin + Direction * (normalized ? start + parameter * (end - start) : parameter);
        public override IntersectionResult Project(XYZ point)
        {
            double t = (point - Origin).DotProduct(Direction);
            if (bound) t = Math.Max(start, Math.Min(end, t));
            return new IntersectionResult(Origin + Direction * t, t);
        }
        public override Curve CreateTransformed(Transform transform) => new Line(transform.OfPoint(Origin), transform.OfVector(Direction), start, end, bound);
        public override Curve CreateReversed() => CreateBound(GetEndPoint(1), GetEndPoint(0));
        public override Curve Clone() => new Line(Origin, Direction, start, end, bound);
        public override void MakeBound(double startParameter, double endParameter) { start = startParameter; end = endParameter; bound = true; }
    }

    public class Arc : Curve
    {
        private Arc() { }
        public XYZ Center => throw new NotSupportedException();
        public double Radius => throw new NotSupportedException();
        public XYZ Normal => throw new NotSupportedException();
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) => throw new NotSupportedException();
    }

    public class Ellipse : Curve
    {
        private Ellipse() { }
        public XYZ Center => throw new NotSupportedException();
        public double RadiusX => throw new NotSupportedException();
        public double RadiusY => throw new NotSupportedException();
    }

    public class CurveArray : IEnumerable
    {
        private readonly List<Curve> curves = new List<Curve>();
        public int Size => curves.Count;
        public void Append(Curve curve) => curves.Add(curve);
        public Curve get_Item(int index) => curves[index];
        public IEnumerator GetEnumerator() => curves.GetEnumerator();
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();
        /// <summary>
        /// Curves are appended without a continuity check, while Revit's CurveLoop.Append throws
        /// when the new curve does not start where the last one ends. A loop built here may
        /// therefore be open or broken.
        /// </summary>
        public void Append(Curve curve) => curves.Add(curve);
        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Edge : GeometryObject
    {
        private Edge() { }
        public Curve AsCurve() => throw new NotSupportedException();
        public UV EvaluateOnFace(double param, Face face) => throw new NotSupportedException();
    }

    public class EdgeArray
    {
        private EdgeArray() { }
        public Edge get_Item(int index) => throw new NotSupportedException();
    }

    public class EdgeArrayArray
    {
        private EdgeArrayArray() { }
        public EdgeArray get_Item(int index) => throw new NotSupportedException();
    }

    public abstract class Face : GeometryObject
    {
        public EdgeArrayArray EdgeLoops => throw new NotSupportedException();
        public XYZ ComputeNormal(UV point) => throw new NotSupportedException();
    }

    public class ModelCurve : Element
    {
        private ModelCurve(Document document) : base(document) { }
    }

    public class TextNote : Element
    {
        private TextNote(Document document) : base(document) { }
    }
}
