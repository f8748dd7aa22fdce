// Stand-in for the Autodesk Revit API: geometry (XYZ, Transform, curves, solids, boxes) with real math.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        internal double this[int index] => index == 0 ? X : index == 1 ? Y : Z;
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ left, XYZ right) => new XYZ(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        public static XYZ operator -(XYZ left, XYZ right) => new XYZ(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        public static XYZ operator -(XYZ source) => new XYZ(-source.X, -source.Y, -source.Z);
        public static XYZ operator *(XYZ left, double value) => new XYZ(left.X * value, left.Y * value, left.Z * value);
        public static XYZ operator /(XYZ left, double value) => new XYZ(left.X / value, left.Y / value, left.Z / value);

        public XYZ Subtract(XYZ source) => this - source;
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DistanceTo(XYZ source) => (this - source).GetLength();
        public bool IsZeroLength() => X == 0 && Y == 0 && Z == 0;
        public XYZ Normalize() { double l = GetLength(); return l == 0 ? new XYZ(0, 0, 0) : this / l; }
        public bool IsAlmostEqualTo(XYZ source) => IsAlmostEqualTo(source, 1e-9);
        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;

        /// <summary>Angle in [0, pi].</summary>
        public double AngleTo(XYZ source)
        {
            double l = GetLength() * source.GetLength();
            if (l == 0) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(source) / l)));
        }

        /// <summary>Counterclockwise angle about normal from this to right, both projected on the plane, in [0, 2pi).</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = this - n * DotProduct(n), b = right - n * right.DotProduct(n);
            double ang = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return ang < 0 ? ang + 2 * Math.PI : ang;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }

    public partial class Transform
    {
        internal Transform(XYZ origin, XYZ bx, XYZ by, XYZ bz) { Origin = origin; BasisX = bx; BasisY = by; BasisZ = bz; }
        internal Transform(Transform source) : this(source.Origin, source.BasisX, source.BasisY, source.BasisZ) { }
        public XYZ Origin { get; }
        public XYZ BasisX { get; }
        public XYZ BasisY { get; }
        public XYZ BasisZ { get; }
        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle);
            Func<XYZ, XYZ> rot = v => v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
            return new Transform(origin - rot(origin), rot(XYZ.BasisX), rot(XYZ.BasisY), rot(XYZ.BasisZ));
        }

        public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;
        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
        public Transform Multiply(Transform right) => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        public Transform Inverse
        {
            get
            {
                XYZ r0 = BasisY.CrossProduct(BasisZ), r1 = BasisZ.CrossProduct(BasisX), r2 = BasisX.CrossProduct(BasisY);
                double det = BasisX.DotProduct(r0);
                Func<XYZ, XYZ> inv = v => new XYZ(r0.DotProduct(v), r1.DotProduct(v), r2.DotProduct(v)) / det;
                return new Transform(-inv(Origin), inv(XYZ.BasisX), inv(XYZ.BasisY), inv(XYZ.BasisZ));
            }
        }
    }

    public partial class GeometryObject
    {
        internal virtual IEnumerable<XYZ> BoxPoints() { yield break; }
    }

    /// <summary>A prism (profile loops swept along a direction); its box is what the filters test.</summary>
    public partial class Solid : GeometryObject
    {
        /// <summary>
        /// Only the two box corners are kept. A Revit Solid also exposes faces, edges, surface area
        /// and volume, none of which exist here, so anything reading a solid in this stub sees just
        /// its axis-aligned box.
        /// </summary>
        internal XYZ m_min, m_max;
        internal Solid() { }
        internal override IEnumerable<XYZ> BoxPoints() { yield return m_min; yield return m_max; }
    }

    public enum SetComparisonResult { Overlap, Disjoint, Subset, Superset, Equal }

    public partial class IntersectionResult
    {
        /// <summary>
        /// Only the point is recorded. Revit's IntersectionResult also reports Parameter and
        /// Distance, which this stub does not have.
        /// </summary>
        internal IntersectionResult(XYZ point) { XYZPoint = point; }
        public XYZ XYZPoint { get; }
    }

    public partial class IntersectionResultArray
    {
        internal readonly List<IntersectionResult> m_items = new List<IntersectionResult>();
        public int Size => m_items.Count;
        public IntersectionResult this[int index] => m_items[index];
    }

    public abstract partial class Curve : GeometryObject
    {
        internal const double Tol = 1e-6;
        public abstract XYZ GetEndPoint(int index);
        public abstract IntersectionResult Project(XYZ point);
        public abstract Curve CreateTransformed(Transform transform);
        internal abstract IList<XYZ> Tessellate();
        internal override IEnumerable<XYZ> BoxPoints() => Tessellate();

        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            var hits = new List<IntersectionResult>();
            SetComparisonResult r;
            // Only line–line and line–arc pairs are handled, and any other pair of curves throws
            // here. Revit's Curve.Intersect also accepts other curve types, such as two arcs.
            if (this is Line a && curve is Line b) r = LineLine(a, b, hits);
            else if (this is Line l1 && curve is Arc c1) r = LineArc(l1, c1, hits);
            else if (this is Arc c2 && curve is Line l2) r = LineArc(l2, c2, hits);
            else throw new Autodesk.Revit.Exceptions.InvalidOperationException("Intersect is supported for lines and arcs only.");
            if (r == SetComparisonResult.Overlap)
            {
                resultArray = new IntersectionResultArray();
                resultArray.m_items.AddRange(hits);
            }
            return r;
        }

        static bool InRange(Line l, double s) => !l.IsBound || (s >= -Tol && s <= l.Length + Tol);

        static SetComparisonResult LineLine(Line a, Line b, List<IntersectionResult> hits)
        {
            XYZ u = a.Direction, v = b.Direction, w0 = a.Origin - b.Origin;
            double bb = u.DotProduct(v), d = u.DotProduct(w0), e = v.DotProduct(w0), den = 1 - bb * bb;
            if (den < 1e-12)
            {
                // Parallel: disjoint unless collinear and overlapping.
                XYZ off = w0 - v * e;
                if (off.GetLength() > Tol) return SetComparisonResult.Disjoint;
                double a0 = a.IsBound ? 0 : double.NegativeInfinity, a1 = a.IsBound ? a.Length : double.PositiveInfinity;
                double p = b.Origin.Subtract(a.Origin).DotProduct(u), q = b.IsBound ? p + b.Length * bb : 0;
                double b0 = b.IsBound ? Math.Min(p, q) : double.NegativeInfinity, b1 = b.IsBound ? Math.Max(p, q) : double.PositiveInfinity;
                if (b0 > a1 + Tol || a0 > b1 + Tol) return SetComparisonResult.Disjoint;
                bool aInB = a0 >= b0 - Tol && a1 <= b1 + Tol, bInA = b0 >= a0 - Tol && b1 <= a1 + Tol;
                if (aInB && bInA) return SetComparisonResult.Equal;
                if (aInB) return SetComparisonResult.Subset;
                if (bInA) return SetComparisonResult.Superset;
                if (Math.Abs(b0 - a1) <= Tol || Math.Abs(a0 - b1) <= Tol)
                {
                    double s = Math.Abs(b0 - a1) <= Tol ? a1 : a0;
                    hits.Add(new IntersectionResult(a.Origin + u * s));
                }
                return SetComparisonResult.Overlap;
            }
            double sA = (bb * e - d) / den, tB = (e - bb * d) / den;
            XYZ pa = a.Origin + u * sA, pb = b.Origin + v * tB;
            if (pa.DistanceTo(pb) > Tol || !InRange(a, sA) || !InRange(b, tB)) return SetComparisonResult.Disjoint;
            hits.Add(new IntersectionResult(pa));
            return SetComparisonResult.Overlap;
        }

        static SetComparisonResult LineArc(Line l, Arc c, List<IntersectionResult> hits)
        {
            XYZ u = l.Direction, n = c.Normal, w = l.Origin - c.Center;
            var cands = new List<double>();
            double den = u.DotProduct(n);
            if (Math.Abs(den) > 1e-9) cands.Add(-w.DotProduct(n) / den);
            else if (Math.Abs(w.DotProduct(n)) <= Tol)
            {
                double bq = u.DotProduct(w), cq = w.DotProduct(w) - c.Radius * c.Radius, disc = bq * bq - cq;
                if (disc >= -Tol * Tol)
                {
                    double sq = Math.Sqrt(Math.Max(0, disc));
                    cands.Add(-bq - sq);
                    if (sq > 1e-12) cands.Add(-bq + sq);
                }
            }
            foreach (double s in cands)
            {
                if (!InRange(l, s)) continue;
                XYZ p = l.Origin + u * s;
                if (Math.Abs(p.DistanceTo(c.Center) - c.Radius) > Tol) continue;
                double ang = c.AngleOf(p);
                if (!c.ContainsAngle(ang)) continue;
                hits.Add(new IntersectionResult(p));
            }
            return hits.Count > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }
    }

    public partial class Line : Curve
    {
        XYZ m_origin, m_dir;
        double m_length;
        bool m_bound;
        Line() { }
        public XYZ Origin => m_origin;
        public XYZ Direction => m_dir;
        public bool IsBound => m_bound;
        public double Length => m_bound ? m_length : double.PositiveInfinity;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double len = endpoint1.DistanceTo(endpoint2);
            if (len < Tol) throw new Autodesk.Revit.Exceptions.ArgumentException("The curve is too short.");
            return new Line { m_origin = endpoint1, m_dir = (endpoint2 - endpoint1) / len, m_length = len, m_bound = true };
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction) =>
            new Line { m_origin = origin, m_dir = direction.Normalize(), m_bound = false };

        public override XYZ GetEndPoint(int index)
        {
            if (!m_bound) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve is unbound.");
            return index == 0 ? m_origin : m_origin + m_dir * m_length;
        }

        public override IntersectionResult Project(XYZ point)
        {
            double s = (point - m_origin).DotProduct(m_dir);
            if (m_bound) s = Math.Max(0, Math.Min(m_length, s));
            XYZ p = m_origin + m_dir * s;
            return new IntersectionResult(p);
        }

        public override Curve CreateTransformed(Transform transform) => m_bound
            ? CreateBound(transform.OfPoint(GetEndPoint(0)), transform.OfPoint(GetEndPoint(1)))
            : CreateUnbound(transform.OfPoint(m_origin), transform.OfVector(m_dir));

        internal override IList<XYZ> Tessellate() => m_bound ? new List<XYZ> { GetEndPoint(0), GetEndPoint(1) } : new List<XYZ> { m_origin };
    }

    /// <summary>A bound circular arc: centre, radius, plane (Normal, XDirection, YDirection), angles 0..m_end.</summary>
    public partial class Arc : Curve
    {
        XYZ m_center, m_x, m_y, m_normal;
        double m_radius, m_end;
        Arc() { }
        public XYZ Center => m_center;
        public double Radius => m_radius;
        internal XYZ Normal => m_normal;

        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = pointOnArc - end0, b = end1 - pointOnArc, n = a.CrossProduct(b);
            if (n.GetLength() < 1e-12) throw new Autodesk.Revit.Exceptions.ArgumentException("The points are collinear.");
            n = n.Normalize();
            // Circumcentre of end0, pointOnArc, end1.
            XYZ ac = pointOnArc - end0, ab = end1 - end0, abXac = ab.CrossProduct(ac);
            XYZ center = end0 + (abXac.CrossProduct(ab) * ac.DotProduct(ac) + ac.CrossProduct(abXac) * ab.DotProduct(ab)) / (2 * abXac.DotProduct(abXac));
            var arc = new Arc { m_center = center, m_normal = n, m_radius = center.DistanceTo(end0) };
            arc.m_x = (end0 - center).Normalize();
            arc.m_y = n.CrossProduct(arc.m_x);
            arc.m_end = arc.AngleOf(end1);
            if (arc.m_end < 1e-12) arc.m_end = 2 * Math.PI;
            return arc;
        }

        internal double AngleOf(XYZ p)
        {
            XYZ d = p - m_center;
            double a = Math.Atan2(d.DotProduct(m_y), d.DotProduct(m_x));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        internal bool ContainsAngle(double a)
        {
            double tolA = Tol / m_radius;
            return a <= m_end + tolA || a >= 2 * Math.PI - tolA;
        }

        public override XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0 : m_end, false);
        public XYZ Evaluate(double parameter, bool normalized)
        {
            double t = normalized ? parameter * m_end : parameter;
            return m_center + m_x * (m_radius * Math.Cos(t)) + m_y * (m_radius * Math.Sin(t));
        }

        public override IntersectionResult Project(XYZ point)
        {
            XYZ d = point - m_center;
            d = d - m_normal * d.DotProduct(m_normal);
            double t = d.IsZeroLength() ? 0 : AngleOf(m_center + d);
            if (!ContainsAngle(t))
                t = point.DistanceTo(GetEndPoint(0)) <= point.DistanceTo(GetEndPoint(1)) ? 0 : m_end;
            else if (t > m_end) t = 0;
            XYZ p = Evaluate(t, false);
            return new IntersectionResult(p);
        }

        public override Curve CreateTransformed(Transform transform) =>
            Create(transform.OfPoint(GetEndPoint(0)), transform.OfPoint(GetEndPoint(1)), transform.OfPoint(Evaluate(0.5, true)));

        internal override IList<XYZ> Tessellate()
        {
            var pts = new List<XYZ>();
            for (int i = 0; i <= 32; i++) pts.Add(Evaluate(i / 32.0, true));
            return pts;
        }
    }

    public partial class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> m_curves = new List<Curve>();
        public CurveLoop() { }
        /// <summary>
        /// Curves are appended with no check. Revit's CurveLoop.Append throws when a curve does not
        /// start where the loop's last curve ends, whereas this stub accepts gaps, reversed curves
        /// and duplicates.
        /// </summary>
        public void Append(Curve curve) => m_curves.Add(curve);
        public IEnumerator<Curve> GetEnumerator() => m_curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_curves.GetEnumerator();
        internal IEnumerable<XYZ> Points() => m_curves.SelectMany(c => c.Tessellate());
    }

    public static partial class GeometryCreationUtilities
    {
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            // Unlike Revit, which rejects open or non-planar profiles, this stub never checks that
            // loops are closed or planar. It only boxes the tessellated profile points together
            // with copies moved by the extrusion vector. An empty profile list makes Box.Min throw
            // from LINQ's Min.
            XYZ step = extrusionDir.Normalize() * extrusionDist;
            var pts = profileLoops.SelectMany(l => l.Points()).ToList();
            var all = pts.Concat(pts.Select(p => p + step)).ToList();
            return new Solid { m_min = Box.Min(all), m_max = Box.Max(all) };
        }
    }

    public partial class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    public partial class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public XYZ MinimumPoint { get; }
        public XYZ MaximumPoint { get; }

        public bool Intersects(Outline outline, double tolerance)
        {
            for (int i = 0; i < 3; i++)
                if (MinimumPoint[i] > outline.MaximumPoint[i] + tolerance || outline.MinimumPoint[i] > MaximumPoint[i] + tolerance) return false;
            return true;
        }
    }

    public partial class Color
    {
        /// <summary>
        /// The channel values are discarded. Revit's Color keeps them and returns them as Red,
        /// Green and Blue.
        /// </summary>
        public Color(byte red, byte green, byte blue) { }
    }

    /// <summary>Box helpers (internal).</summary>
    internal static class Box
    {
        internal static XYZ Min(IEnumerable<XYZ> pts) => new XYZ(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z));
        internal static XYZ Max(IEnumerable<XYZ> pts) => new XYZ(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z));
        internal static BoundingBoxXYZ Of(IEnumerable<XYZ> points)
        {
            var pts = points.ToList();
            return pts.Count == 0 ? null : new BoundingBoxXYZ { Min = Min(pts), Max = Max(pts) };
        }
        internal static IEnumerable<XYZ> Corners(BoundingBoxXYZ b)
        {
            for (int i = 0; i < 8; i++)
                yield return new XYZ((i & 1) == 0 ? b.Min.X : b.Max.X, (i & 2) == 0 ? b.Min.Y : b.Max.Y, (i & 4) == 0 ? b.Min.Z : b.Max.Z);
        }
    }
}
