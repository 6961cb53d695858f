// Stand-in for Revit's API (RevitAPI.dll): not Revit. Geometry the add-in's jobs rest on, computed for real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Vectors here carry their own arithmetic, lengths and angles, with fixed tolerances: 1e-9 for
    /// equality and length tests, and 1e-12, below which Normalize gives the zero vector. Transform
    /// stores an origin and three basis columns. OfPoint applies the origin and the basis, while
    /// OfVector applies the basis alone. Multiply applies the right transform first and then the
    /// left, and Inverse inverts the basis by dividing cross products by the determinant. Rotations
    /// use Rodrigues' formula about a normalized axis, and reflections mirror each basis across the
    /// plane's normal. Plane normalizes the two axes it is given and takes their cross product as
    /// the normal; when given only a normal, it picks an axis perpendicular to it.
    /// </summary>
    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double d) => new XYZ(a.X * d, a.Y * d, a.Z * d);
        public static XYZ operator *(double d, XYZ a) => a * d;
        public static XYZ operator /(XYZ a, double d) => new XYZ(a.X / d, a.Y / d, a.Z / d);

        public XYZ Add(XYZ source) => this + source;
        public XYZ Subtract(XYZ source) => this - source;
        public XYZ Multiply(double value) => this * value;
        public XYZ Divide(double value) => this / value;
        public XYZ Negate() => -this;
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public XYZ Normalize() { double l = GetLength(); return l < 1e-12 ? Zero : this / l; }
        public double DistanceTo(XYZ source) => (this - source).GetLength();
        public bool IsZeroLength() => GetLength() < 1e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1) < 1e-9;
        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);
        public bool IsAlmostEqualTo(XYZ source, double tolerance) => DistanceTo(source) <= tolerance;
        public double TripleProduct(XYZ middle, XYZ right) => DotProduct(middle.CrossProduct(right));

        /// <summary>The unsigned angle in [0, π].</summary>
        public double AngleTo(XYZ source)
        {
            double d = DotProduct(source) / (GetLength() * source.GetLength());
            return Math.Acos(Math.Max(-1, Math.Min(1, d)));
        }

        /// <summary>The angle in [0, 2π) from this vector to the other, both projected onto the plane of the normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = this - n * DotProduct(n);
            XYZ b = right - n * right.DotProduct(n);
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    /// <summary>An affine map: a point p goes to Origin + BasisX * p.X + BasisY * p.Y + BasisZ * p.Z.</summary>
    public class Transform
    {
        public Transform(Transform source)
        {
            Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ;
        }

        private Transform(XYZ origin, XYZ x, XYZ y, XYZ z) { Origin = origin; BasisX = x; BasisY = y; BasisZ = z; }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public double Scale => BasisX.GetLength();
        public bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public bool HasReflection => BasisX.TripleProduct(BasisY, BasisZ) < 0;

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>Rotation by angle (right hand) about an axis through the origin.</summary>
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            Func<XYZ, XYZ> rotate = v => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            return new Transform(origin - rotate(origin), rotate(XYZ.BasisX), rotate(XYZ.BasisY), rotate(XYZ.BasisZ));
        }

        public static Transform CreateReflection(Plane plane)
        {
            XYZ n = plane.Normal.Normalize();
            Func<XYZ, XYZ> reflect = v => v - n * (2 * v.DotProduct(n));
            return new Transform(n * (2 * plane.Origin.DotProduct(n)), reflect(XYZ.BasisX), reflect(XYZ.BasisY), reflect(XYZ.BasisZ));
        }

        public XYZ OfVector(XYZ vec) => BasisX * vec.X + BasisY * vec.Y + BasisZ * vec.Z;
        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);

        public Transform Multiply(Transform right) => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

        public Transform Inverse
        {
            get
            {
                // The rows of the inverse of the basis matrix are the cross products of its columns over the determinant.
                double det = BasisX.TripleProduct(BasisY, BasisZ);
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det, r1 = BasisZ.CrossProduct(BasisX) / det, r2 = BasisX.CrossProduct(BasisY) / det;
                XYZ x = new XYZ(r0.X, r1.X, r2.X), y = new XYZ(r0.Y, r1.Y, r2.Y), z = new XYZ(r0.Z, r1.Z, r2.Z);
                var inverse = new Transform(XYZ.Zero, x, y, z);
                inverse.Origin = -inverse.OfVector(Origin);
                return inverse;
            }
        }
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public class Plane
    {
        public Plane(XYZ normal, XYZ origin) : this(Perpendicular(normal), normal.Normalize().CrossProduct(Perpendicular(normal)), origin) { }

        public Plane(XYZ xVec, XYZ yVec, XYZ origin)
        {
            XVec = xVec.Normalize(); YVec = yVec.Normalize(); Origin = origin; Normal = XVec.CrossProduct(YVec).Normalize();
        }

        public XYZ Origin { get; }
        public XYZ Normal { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);
        public static Plane CreateByThreePoints(XYZ a, XYZ b, XYZ c) => new Plane(b - a, (b - a).CrossProduct(c - a).CrossProduct(b - a), a);

        private static XYZ Perpendicular(XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ other = Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
            return other.CrossProduct(n).Normalize();
        }
    }
}
