/*
 * Static geometry helpers over Revit curves, points, planes and faces: tolerance comparisons,
 * angle wrapping, foot and mid points, bulge-to-arc conversion, overlap classification,
 * projection, rotation, and grouping loose curves into connected chains and closed loops. The
 * static methods keep no state; the only shared value is the distance tolerance distEpsl. IsEqual,
 * GreaterThan and LessThan use distEpsl, while AlmostEqual, almostZero and several others
 * hard-code the same 0.000001, and angle checks often use a coarser 0.01 radians. Higher-level
 * routines are built from the lower ones: MakeCurveChain links curves end to end and orients each
 * chain with GetSortedPoints and ReverseCurve, DivideCurveChain walks a chain by length through
 * FindDivideCurveBySplitPosition and GetTangentialAtPoint, and DrawCurvesInCanvas checks
 * coplanarity through HasCommonPlane, GetEnds and GetPlaneFromCurveLoop. GetOverlapType dispatches
 * on the curve kinds to the line, arc or ellipse checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Autodesk.Revit.DB;

namespace MelvoDex.Utility
{
    public partial class MathUtil
    {
        /// <summary>
        /// Classification returned by GetCurveType; eError covers every curve that is neither a
        /// Line nor an Arc, ellipses included, which is why GetOverlapType tests ellipses by type
        /// separately.
        /// </summary>
        public enum CurveType
        {
            eError, eLine, eArc
        };

        /// <summary>
        /// Pairs a point on a curve with the curve's first derivative there, as built by
        /// GetTangentialAtPoint; Tangential is the raw derivative from ComputeDerivatives and is
        /// not normalized by this code.
        /// </summary>
        public class InsertPoint
        {
            public XYZ Point { get; set; }
            public XYZ Tangential { get; set; }
            public InsertPoint(XYZ insert, XYZ tan)
            {
                Point = insert;
                Tangential = tan;
            }
        }
        /// <summary>
        /// Result of the overlap tests. Numbering starts at 1, so eNotOverlap is 1 and
        /// default(OverlapType), which is 0, matches no member. e1Cover2 means the first curve
        /// contains the second and e2Cover1 the reverse; eConnected comes from the arc and
        /// point-based line tests when the curves only touch.
        /// </summary>
        public enum OverlapType
        {
            eNotOverlap = 1, ePartOverlap, e1Cover2, e2Cover1, eOverlap, eConnected
        };

        /// <summary>
        /// 距离容差
        /// </summary>
        public const double distEpsl = 0.000001;

        public MathUtil()
        {
        }
        /// <summary>
        /// Inclusive comparison against a fixed 0.000001, unlike IsEqual, which is strict against
        /// distEpsl; a difference equal to the tolerance passes here but fails IsEqual.
        /// </summary>
        public static bool AlmostEqual(double d1, double d2)
        {
            double deps = 0.000001;
            return Math.Abs(d1 - d2) <= deps;
        }
        /// <summary>
        /// The sign of delta is dropped, so a negative tolerance acts like its absolute value, and
        /// a delta of zero demands exact equality.
        /// </summary>
        public static bool AlmostEqual(double d1, double d2, double delta)
        {
            return Math.Abs(d1 - d2) <= Math.Abs(delta);
        }
        /// <summary>
        /// Compares by Euclidean distance, so the tolerance bounds the whole offset rather than
        /// each coordinate separately.
        /// </summary>
        public static bool AlmostEqual(XYZ p1, XYZ p2)
        {
            double deps = 0.000001;
            return p1.DistanceTo(p2) <= deps;
        }
        public static bool almostZero(double dd)
        {
            double deps = 0.000001;
            return Math.Abs(dd) <= deps;
        }
        /// <summary>
        /// dirLine and src hold the line's start and end points. Both are projected onto the plane,
        /// and the line's direction is compared with the direction of its projection; with a zero
        /// normal, vecAngle returns the unsigned angle in [0, π], so a line lying in the plane
        /// gives 0.
        /// </summary>
        public static double AngleBetweenLineAndPlane(Line line, Plane plane)
        {
            XYZ dirLine = line.GetEndPoint(0);
            XYZ src = line.GetEndPoint(1);

            XYZ dirPrj = ProjectOnPlane(dirLine, plane);
            XYZ srcPrj = ProjectOnPlane(src, plane);

            XYZ dir = (src - dirLine).Normalize();
            XYZ dirNew = (srcPrj - dirPrj).Normalize();

            XYZ pt = XYZ.Zero;
            return vecAngle(dirNew, dir, pt);
        }
        /// <summary>
        /// Same unsigned measure between the two normals; since normals carry an orientation, two
        /// parallel planes with opposite normals give π rather than 0.
        /// </summary>
        public static double AngleBetweenPlanes(Plane plane1, Plane plane2)
        {
            XYZ dir1 = plane1.Normal;
            XYZ pt = XYZ.Zero;
            return vecAngle(dir1, plane2.Normal, pt);
        }
        /// <summary>
        /// Angle from the X axis measured anticlockwise about +Z and wrapped to [0, 2π) by
        /// vecAngle; for example a vector along -Y gives atan2(-1, 0) = -π/2, lifted to 3π/2.
        /// </summary>
        public static double AngleToBasisX(XYZ vector)
        {
            return vecAngle(XYZ.BasisX, vector, XYZ.BasisZ);
        }
        /// <summary>
        /// Both angles are first wrapped into [0, 2π), and a difference under 0.01 radians returns
        /// 0 whatever range2PI is. With range2PI the result is the anticlockwise sweep from start
        /// to end: start 3π/2 and end π/2 give π/2 + 2π - 3π/2 = π. Without it the plain difference
        /// is returned and can be negative.
        /// </summary>
        public static double BetweenTheAngles(double dSAngle, double dEAngle, bool range2PI)
        {
            double dDisAngle = 0;
            dSAngle = FormatAngle(dSAngle);
            dEAngle = FormatAngle(dEAngle);
            double dDeltaAngle = Math.Abs(dEAngle - dSAngle);
            if (dDeltaAngle < 0.01)
            {
                return 0;
            }
            if (range2PI && dEAngle < dSAngle)
            {
                dEAngle += 2 * Math.PI;
            }
            dDisAngle = dEAngle - dSAngle;
            return dDisAngle;
        }
        /// <summary>
        /// Only the centre, the radius taken from the start point, and the query point matter to
        /// the four-point overload, so the result lies on the full circle and can fall outside the
        /// arc's span.
        /// </summary>
        public static XYZ CalculateFootPoint(Arc arc, XYZ point)
        {
            XYZ ptCenter = arc.Center;
            XYZ ptS = arc.GetEndPoint(0);
            XYZ ptE = arc.GetEndPoint(1);
            return CalculateFootPoint(ptS, ptE, ptCenter, point);
        }
        public static XYZ CalculateFootPoint(Line line, XYZ point)
        {
            XYZ ptS = line.GetEndPoint(0);
            XYZ ptE = line.GetEndPoint(1);
            return CalculateFootPoint(ptS, ptE, point);
        }

        /// <summary>
        /// Orthogonal projection onto the infinite line through the two points: dMul is the dot
        /// product of the segment with the start-to-point vector over the squared length, and it is
        /// not clamped to [0, 1]. Example: start (0,0,0), end (2,0,0), point (3,1,0) gives dMul 6/4
        /// = 1.5 and foot (3,0,0), beyond the end. Coincident start and end give 0/0, so every
        /// coordinate comes out NaN.
        /// </summary>
        public static XYZ CalculateFootPoint(XYZ ptStart, XYZ ptEnd, XYZ point)
        {
            double dLen = Math.Sqrt((ptEnd.X - ptStart.X) * (ptEnd.X - ptStart.X) + (ptEnd.Y - ptStart.Y) * (ptEnd.Y - ptStart.Y) + (ptEnd.Z - ptStart.Z) * (ptEnd.Z - ptStart.Z));
            double dMul = (ptEnd.X - ptStart.X) * (point.X - ptStart.X) + (ptEnd.Y - ptStart.Y) * (point.Y - ptStart.Y) + (ptEnd.Z - ptStart.Z) * (point.Z - ptStart.Z);
            dMul = dMul / (dLen * dLen);
            double x = ptStart.X + (ptEnd.X - ptStart.X) * dMul;
            double y = ptStart.Y + (ptEnd.Y - ptStart.Y) * dMul;
            double z = ptStart.Z + (ptEnd.Z - ptStart.Z) * dMul;

            return new XYZ(x, y, z);
        }

        // 点到圆弧的垂足，最短直线
        public static XYZ CalculateFootPoint(XYZ ptStart, XYZ ptEnd, XYZ ptCenter, XYZ point)
        {
            double dRadius = ptCenter.DistanceTo(ptStart);
            // The query point is dropped to the centre's height before taking the direction, so
            // the arc is treated as horizontal; the point is then pushed out to the radius along
            // the centre-to-point direction.
            XYZ ptTest = new XYZ(point.X, point.Y, ptCenter.Z);
            XYZ vecCP = ptTest - ptCenter;
            vecCP = vecCP.Normalize() * dRadius;
            XYZ ptFoot = ptCenter + vecCP;
            return ptFoot;
        }
        /// <summary>
        /// Evaluates at the mean of the raw end parameters, which for an arc is the angular middle
        /// and for a line the point halfway along.
        /// </summary>
        public static XYZ CalculatMidPoint(Curve arc)
        {
            double dMid = (arc.GetEndParameter(0) + arc.GetEndParameter(1)) * 0.5;
            XYZ ptMid = arc.Evaluate(dMid, false);
            return ptMid;
        }
        public static XYZ CalculatMidPoint(XYZ ptStart, XYZ ptEnd)
        {
            XYZ ptMid = (ptStart + ptEnd) * 0.5;
            return ptMid;
        }
        /// <summary>
        /// Both distances are measured along the curve from its end 0. A line takes them directly
        /// as parameter offsets; an arc divides them by its radius to turn length into angle, so
        /// radius 2 and distances 1 and 3 give bounds tStart + 0.5 and tStart + 1.5. Any other
        /// curve type keeps its original bounds.
        /// </summary>
        public static Curve CloneCurveWithStartEndParameters(Curve curve, double end0ToStartDist, double end1ToStartDist)
        {
            double tStart = curve.GetEndParameter(0);
            double tEnd = curve.GetEndParameter(1);

            double tDistStart = tStart;
            double tDistEnd = tEnd;
            if (curve is Arc)
            {
                double dRad = (curve as Arc).Radius;
                tDistStart = tStart + end0ToStartDist / dRad;
                tDistEnd = tStart + end1ToStartDist / dRad;
            }
            else if (curve is Line)
            {
                tDistStart = tStart + end0ToStartDist;
                tDistEnd = tStart + end1ToStartDist;
            }

            // The new bounds are applied to the clone, so the caller's curve keeps its extent.
            Curve curve2 = curve.Clone();
            curve2.MakeBound(tDistStart, tDistEnd);
            return curve2;
        }

        /// <summary>
        /// The normal is taken where the first edge of the first edge loop reaches parameter 0.5 on
        /// the face; for a planar face this is the face's normal, for a curved face only the normal
        /// at that spot.
        /// </summary>
        public static XYZ ComputeFaceNormal(Face face)
        {
            EdgeArray edgeArray = face.EdgeLoops.get_Item(0);
            Edge edge = edgeArray.get_Item(0);

            XYZ xyzStart = edge.AsCurve().GetEndPoint(0);
            XYZ normal = face.ComputeNormal(edge.EvaluateOnFace(0.5, face));
            return normal;
        }

        /// <summary>
        /// Linear scan with IsAlmostEqualTo at 0.000001, so a nearly equal point counts as present;
        /// the cost grows with the list, which makes GetEnds quadratic in the number of curves.
        /// </summary>
        public static bool Contains(IList<XYZ> pnts, XYZ myPnt)
        {
            bool bContain = false;
            foreach (XYZ key in pnts)
            {
                if (key.IsAlmostEqualTo(myPnt, 0.000001))
                {
                    bContain = true;
                    break;
                }
            }

            return bContain;
        }
        public static Transform CreateTranslation(XYZ vector)
        {
            return Transform.CreateTranslation(vector);
        }
        public static double DistanceTwoXYZ(XYZ xyz1, XYZ xyz2)
        {
            return xyz1.DistanceTo(xyz2);
        }
        /// <summary>
        /// The vector from start1 to start2 is split against the first line's direction and the
        /// perpendicular part's length is returned, i.e. the distance from start2 to the infinite
        /// line through start1 and end1. Example: start1 (0,0,0), end1 (1,0,0), start2 (5,3,0)
        /// gives along (5,0,0), across (0,3,0), distance 3.
        /// </summary>
        public static double distBetween2ParallelLines(XYZ start1, XYZ end1, XYZ start2, XYZ end2)
        {
            XYZ h = start2 - start1;
            XYZ d = end1 - start1;

            XYZ dAlong, d2;
            vecDecompose(h, d, out dAlong, out d2);
            return d2.GetLength();
        }

        /// <summary>
        /// Returns the chain's start plus one point at each multiple of totalLen / divNum along the
        /// chain, so up to divNum + 1 points; divNum of 0 or 1 returns only the two outer ends, and
        /// a negative divNum skips the loop and returns only the start. Each point carries the
        /// curve's derivative at that spot.
        /// </summary>
        public static IList<MathUtil.InsertPoint> DivideCurveChain(IList<Curve> curveChain, int divNum)
        {
            IList<MathUtil.InsertPoint> arDivPoint = new List<MathUtil.InsertPoint>();
            // The outer ends are taken at the first curve's end 0 and the last curve's end 1, so
            // the chain must already run head to tail; an empty chain makes First() throw.
            if (divNum == 0 || divNum == 1)
            {
                Curve curve = curveChain.First();
                MathUtil.InsertPoint pt = GetTangentialAtPoint(curve, curve.GetEndParameter(0));
                arDivPoint.Add(pt);

                Curve curve1 = curveChain.Last();
                MathUtil.InsertPoint pt1 = GetTangentialAtPoint(curve1, curve1.GetEndParameter(1));
                arDivPoint.Add(pt1);

                return arDivPoint;
            }

            double totalLen = 0;
            foreach (Curve curve in curveChain)
            {
                totalLen += curve.Length;
            }

            double divLen = totalLen / divNum;// 等分的长度
            int iSize = curveChain.Count;
            MathUtil.InsertPoint ptTmp = GetTangentialAtPoint(curveChain.First(), curveChain.First().GetEndParameter(0));
            if (ptTmp != null)
            {
                arDivPoint.Add(ptTmp);
            }

            double dDivAtCurveSP = 0;
            // Example: curves of lengths 4, 4 and 2 with divNum 5 give divLen 2 and split
            // positions 2, 4, 6, 8 and 10, the last being the chain's end.
            for (int i = 0; i < divNum; i++)
            {
                // Rounding must not push the last position past the chain's end.
                double dSplitPos = Math.Min(divLen * (i + 1), totalLen);
                double distToDivCurveEnd0 = 0;
                // 得到第i个分割点的曲线在curveChain里面的索引以及这个分割点到该曲线起点的距离
                int divCrvIndex = FindDivideCurveBySplitPosition(curveChain, dSplitPos, out distToDivCurveEnd0);
                // A position that maps to no curve adds no point.
                if (divCrvIndex != -1)
                {
                    Curve divCurve = curveChain[divCrvIndex];
                    double endParam0 = divCurve.GetEndParameter(0);
                    double endParam1 = divCurve.GetEndParameter(1);

                    // For a line the local distance is added to the smaller end parameter; for an
                    // arc it is divided by the radius first, turning length into an angle. In the
                    // example above, position 6 falls on the second curve with local distance 6 -
                    // 4 = 2, so a line there is evaluated at its lower end parameter plus 2.
                    if (divCurve is Line)
                    {
                        dDivAtCurveSP = endParam0 >= endParam1 ? endParam1 + distToDivCurveEnd0 : endParam0 + distToDivCurveEnd0;
                    }
                    else if (divCurve is Arc)
                    {
                        double dRad = (divCurve as Arc).Radius;
                        dDivAtCurveSP = endParam0 >= endParam1 ? endParam1 + distToDivCurveEnd0 / dRad : endParam0 + distToDivCurveEnd0 / dRad;
                    }

                    // GetTangentialAtPoint returns null when the parameter lies outside the
                    // curve's range or evaluation throws, and that split is then dropped, so the
                    // list can hold fewer than divNum + 1 points.
                    MathUtil.InsertPoint pt = GetTangentialAtPoint(divCurve, dDivAtCurveSP);
                    if (pt != null)
                    {
                        arDivPoint.Add(pt);
                    }
                }
            }

            return arDivPoint;
        }

        /// <summary>
        /// When inTraction is true the method opens and commits its own transaction; when false the
        /// caller must already have one open, since Revit only creates model curves and text notes
        /// inside a transaction. Each curve becomes a model curve on a sketch plane through the
        /// first curve's start with the common normal, plus a text note showing its index in the
        /// active view.
        /// </summary>
        public static void DrawCurvesInCanvas(Document doc, IList<Curve> curveList, bool inTraction)
        {
            Transaction tx = null;
            if (inTraction)
            {
                tx = new Transaction(doc, "Draw Model Curves");
                tx.Start();
            }

            Plane thePlane = null;
            if (!MathUtil.HasCommonPlane(curveList, out thePlane)) //预设条件
            {
                // Curves that do not share a plane are not drawn at all, and a transaction this
                // method started is rolled back.
                if (tx != null)
                    tx.RollBack();
                return;
            }

            Curve head = curveList[0];
            XYZ norm = thePlane.Normal;
            Plane plane = new Plane(norm, head.GetEndPoint(0));
            for (int i = 0; i < curveList.Count; i++)
            {
                Curve curve = curveList[i];
                XYZ ptS = curve.GetEndPoint(0);
                XYZ ptE = curve.GetEndPoint(1);
                SketchPlane sketchPlane = SketchPlane.Create(doc, plane);
                XYZ mid = 0.5 * (ptS + ptE);
                XYZ v = (ptE - ptS).Normalize();
                XYZ norm2 = XYZ.BasisZ;
                doc.Create.NewModelCurve(curve, sketchPlane);
                // The index label sits at the chord midpoint, aligned with the chord, so for an
                // arc it is placed off the curve itself.
                doc.Create.NewTextNote(doc.ActiveView, mid, v, norm2, 2.0, TextAlignFlags.TEF_ALIGN_CENTER, i.ToString());
            }

            if (inTraction)
            {
                if (tx != null)
                    tx.Commit();
            }
        }

        /// <summary>
        /// Extends the curve in place to the nearest boundary intersection beyond each end; an end
        /// with no intersection beyond it keeps its parameter, and intersections inside the
        /// original range are ignored, so the curve never gets shorter.
        /// </summary>
        public static void ExtendCurveToBoundaries(Curve curve, IList<Curve> boundaries)
        {
            XYZ pnt;
            double mineEnd = curve.GetEndParameter(0);
            double maxEnd = curve.GetEndParameter(1);
            Curve myCurve = curve.Clone();
            // The clone is extended far both ways so intersections beyond the original ends are
            // found; an arc's parameters are angles, so it becomes the full circle. Parameters on
            // it stay comparable to the original curve's.
            if (myCurve is Arc)
                myCurve.MakeBound(0, 2 * Math.PI);
            else
                myCurve.MakeBound(-1000000000, 1000000000);
            // use simple iteration to find the nearest intersection beside the curve
            foreach (Curve targetCurve in boundaries)
            {
                // GetIntersection accepts only a single-point crossing, so boundaries that cross
                // twice or run along the curve are passed over.
                if (GetIntersection(myCurve, targetCurve, out pnt))
                {
                    // update the minE or maxE parameter
                    double intParam = myCurve.Project(pnt).Parameter;
                    // The range only grows, to the nearest intersection found beyond each end.
                    if (intParam < curve.GetEndParameter(0) && (mineEnd == curve.GetEndParameter(0) || intParam > mineEnd))
                        mineEnd = intParam;
                    if (intParam > curve.GetEndParameter(1) && (maxEnd == curve.GetEndParameter(1) || intParam < maxEnd))
                        maxEnd = intParam;
                }
            }
            // Example: a line bounded 0 to 10 with boundaries hit at parameters -7, -3 and 15 ends
            // up bounded -3 to 15, whatever order the boundaries come in; -7 loses to the nearer
            // -3.
            curve.MakeBound(mineEnd, maxEnd);
        }

        /// <summary>
        /// Walks the chain summing lengths and stops at the first curve whose running total reaches
        /// distFromStart. A position exactly at a joint goes to the earlier curve, at its far end:
        /// with a first curve of length 4, position 4 gives index 0 and distance 4. A position past
        /// the total length returns -1 with distance 0, and a negative one selects the first curve
        /// with a negative distance.
        /// </summary>
        private static int FindDivideCurveBySplitPosition(IList<Curve> curveChain, double distFromStart, out double distToDivCurveEnd0)
        {
            distToDivCurveEnd0 = 0;
            int divIndex = -1;
            int iSize = curveChain.Count;
            double crvLenSum = 0;
            for (int i = 0; i < iSize; i++)
            {
                Curve curve = curveChain[i];
                if (crvLenSum + curve.Length < distFromStart)
                {
                    crvLenSum += curve.Length;
                    continue;
                }

                divIndex = i;
                distToDivCurveEnd0 = distFromStart - crvLenSum;
                break;
            }

            return divIndex;
        }

        /// <summary>
        /// Strips whole turns by truncating toward zero and then lifts a negative remainder by one
        /// turn, giving [0, 2π) up to rounding. Example: -7π/2 is -1.75 turns, truncated to -1,
        /// leaving -3π/2, which becomes π/2; 5π leaves π.
        /// </summary>
        public static double FormatAngle(double angle)
        {
            int iNumber = (int)(angle / (2 * Math.PI));
            double dAngle = angle - iNumber * 2 * Math.PI;
            if (dAngle < 0)
            {
                dAngle += 2 * Math.PI;
            }
            return dAngle;
        }
        /// <summary>
        /// Angle of ptOut as seen from the centre, anticlockwise about +Z from the X axis and
        /// wrapped to [0, 2π); AngleOnPlaneTo works on the vectors projected to the XY plane, so
        /// height differences do not count.
        /// </summary>
        public static double GetAngle(XYZ ptCenter, XYZ ptOut)
        {
            XYZ vec = ptOut - ptCenter;
            double dAngle = XYZ.BasisX.AngleOnPlaneTo(vec, XYZ.BasisZ);
            return MathUtil.FormatAngle(dAngle);
        }
        /// <summary>
        /// A positive bulge keeps SP and EP as start and end angles and a negative bulge swaps
        /// them, so the arc can be read anticlockwise from dSAngle to dEAngle around the centre
        /// that GetCenterWithBulge finds.
        /// </summary>
        public static void GetArcInfoWithBulge(XYZ SP, XYZ EP, double dBulge, ref XYZ ptCenter, ref double dRadius, ref double dSAngle, ref double dEAngle)
        {
            MathUtil.GetCenterWithBulge(SP, EP, dBulge, ref ptCenter);
            dRadius = SP.DistanceTo(ptCenter);
            double dZhongJian = Math.Atan(1.0 / Math.Abs(dBulge)); // 两垂线的交角。
            if (dBulge > 0)
            {
                dSAngle = MathUtil.GetAngle(ptCenter, SP);
                dEAngle = MathUtil.GetAngle(ptCenter, EP);
            }
            else
            {
                dEAngle = MathUtil.GetAngle(ptCenter, SP);
                dSAngle = MathUtil.GetAngle(ptCenter, EP);
            }
        }

        public static XYZ GetArcMidPoint(Arc arc)
        {
            XYZ tmpVec = arc.GetEndPoint(0) - arc.Center;
            double deltaParam = arc.GetEndParameter(1) - arc.GetEndParameter(0);
            return arc.Evaluate(arc.GetEndParameter(0) + 0.5 * deltaParam, false);
        }

        public static XYZ GetArcNormalVector(Arc arc, XYZ ptOnArc)
        {
            XYZ v1 = ptOnArc - arc.Center;
            return v1.Normalize();
        }
        public static XYZ GetArcTangentVector(Arc arc, XYZ ptOnArc)
        {
            XYZ v1 = ptOnArc - arc.Center;
            XYZ v3 = v1.Normalize();
            XYZ v4 = XYZ.BasisZ.CrossProduct(v3);
            return v4.Normalize();
        }

        public static XYZ GetArcTangentVector(Arc arc, int end)
        {
            XYZ v1 = arc.GetEndPoint(0) - arc.Center;
            XYZ v2 = arc.GetEndPoint(1) - arc.Center;
            XYZ v3 = v1.CrossProduct(v2).Normalize();

            if (end == 1)
            {
                return v3.CrossProduct(v2).Normalize();
            }
            return v1.CrossProduct(v3).Normalize();
        }
        public static void GetBBox(List<XYZ> points, out XYZ minXYZ, out XYZ maxXYZ)
        {
            double dMinX = 1e9;
            double dMinY = 1E9; double dMinZ = 1e9;
            double dMaxX = -1e9;
            double dMaxY = -1e9;
            double dMaxZ = -1e9;

            foreach (XYZ pt in points)
            {
                if (pt.X < dMinX)
                {
                    dMinX = pt.X;
                }
                if (pt.Y < dMinY)
                {
                    dMinY = pt.Y;
                }
                if (pt.Z < dMinZ)
                {
                    dMinZ = pt.Z;
                }

                if (pt.X > dMaxX)
                {
                    dMaxX = pt.X;
                }
                if (pt.Y > dMaxY)
                {
                    dMaxY = pt.Y;
                }
                if (pt.Z > dMaxZ)
                {
                    dMaxZ = pt.Z;
                }
            }
            minXYZ = new XYZ(dMinX, dMinY, dMinZ);
            maxXYZ = new XYZ(dMaxX, dMaxY, dMaxZ);
        }
        /// <summary>
        /// 获得两点和圆心之后，求出凸度值;凸度值：矢高/一半弦长。
        /// </summary>
        public static double GetBulge(XYZ SP, XYZ EP, XYZ CenterPt, bool isAnticlockwise)
        {
            double dPointBulge = 0;
            // For clockwise input the endpoints are swapped so that the sweep is measured
            // anticlockwise, and the sign of the result is flipped at the end; a negative bulge
            // therefore marks a clockwise arc.
            XYZ sP = SP;
            XYZ eP = EP;
            if (isAnticlockwise == false)
            {
                sP = EP;
                eP = SP;
            }
            double xRadius = sP.DistanceTo(CenterPt); //圆的半径，设定半径的变量为xRadius。
            double hypotenuse = sP.DistanceTo(eP) / 2.0; //弦长的一半。
            // First the height of the minor arc over its chord: radius minus the centre's distance
            // to the chord. A sweep of π replaces it with half the chord, giving bulge 1, and a
            // sweep over π replaces it with the major arc's height, 2r minus the minor one.
            double arcHeight = xRadius - Math.Sqrt((xRadius * xRadius) - (hypotenuse * hypotenuse));
            double thetaStartPoint = GetAngle(CenterPt, sP);
            double thetaEndPoint = GetAngle(CenterPt, eP);
            double includedAngle = BetweenTheAngles(thetaStartPoint, thetaEndPoint, true);
            if (IsEqual(includedAngle, Math.PI))
            {
                arcHeight = hypotenuse;
            }
            else if (LessThan(Math.PI, includedAngle))
            {
                arcHeight = xRadius * 2 - arcHeight;
            }
            // Example: radius 1, anticlockwise from angle 0 to π/2: half chord ≈ 0.7071, height 1
            // - 0.7071 = 0.2929, bulge ≈ 0.4142, which equals tan(π/8), the tangent of a quarter
            // of the swept angle.
            dPointBulge = arcHeight / hypotenuse;
            if (!isAnticlockwise)
            {
                dPointBulge *= -1;
            }
            return dPointBulge;
        }

        /// <summary>
        /// A bulge of exactly +1 is a half circle, so the centre is the chord midpoint; -1 takes
        /// the general path below, where radius equals height and the centre lands on the same
        /// midpoint.
        /// </summary>
        public static void GetCenterWithBulge(XYZ SP, XYZ EP, double dBulge, ref XYZ ptCenter)
        {
            if (MathUtil.IsEqual(dBulge, 1))
            {
                ptCenter = MathUtil.GetMidPoint(SP, EP);
                return;
            }
            // The height is |bulge| times the half chord and the radius follows from r = (c² + h²)
            // / (2h); the centre lies r - h from the chord midpoint, to the left of the
            // start-to-end direction for a positive bulge and to the right for a negative one.
            // Example: SP (0,0,0), EP (2,0,0), bulge 0.5: c 1, h 0.5, r 1.25, centre (1, 0.75, 0).
            // A bulge above 1 makes r - h negative and puts the centre on the other side, as for a
            // major arc. A zero bulge divides by zero.
            double dChord = SP.DistanceTo(EP) / 2;
            double dHeight = Math.Abs(dBulge) * dChord;
            double dRadius = (dChord * dChord + dHeight * dHeight) / (dHeight * 2);
            XYZ ptMid = MathUtil.GetMidPoint(SP, EP);
            XYZ vec = (EP - SP).Normalize();
            if (dBulge > 0)
            {
                vec = MathUtil.RotatePointAboutOrigin(vec, Math.PI / 2, XYZ.BasisZ) * (dRadius - dHeight);
                ptCenter = ptMid + vec;
            }
            else
            {
                vec = MathUtil.RotatePointAboutOrigin(vec, -Math.PI / 2, XYZ.BasisZ) * (dRadius - dHeight);
                ptCenter = ptMid + vec;
            }
        }
        /// <summary>
        /// Finds the nearest point by intersecting a probe line instead of projecting. For a line,
        /// the probe passes through the point's XY position at the start's height, turned 90° about
        /// Z from the line's direction, and meets either the line or, with extend, a segment
        /// reaching dLen/2 beyond the start both ways. For an arc, the probe runs through the
        /// centre and the point's XY position and meets either the arc or, with extend, the full
        /// horizontal circle. Curves that are neither lines nor arcs give null.
        /// </summary>
        public static XYZ GetClosestPointTo(Curve curve, XYZ ptGive, bool extend)
        {
            double dLen = 30000;
            XYZ interPt = null;
            List<XYZ> arInter = new List<XYZ>();
            IntersectionResultArray arResArr = null;
            Line line = curve as Line;
            if (line != null)
            {
                XYZ ptLinkS1 = line.GetEndPoint(0);
                XYZ line_dir1 = (line.GetEndPoint(1) - ptLinkS1).Normalize() * dLen / 2;

                XYZ dir_test = MathUtil.RotateVectorAlongAxis(line_dir1, XYZ.BasisZ, ptLinkS1, Math.PI / 2);//垂直于line的方向，过ptS
                XYZ ptTestS1 = new XYZ(ptGive.X, ptGive.Y, ptLinkS1.Z);
                Line line_test = Line.CreateBound(ptTestS1 - dir_test, ptTestS1 + dir_test);
                if (!extend)//不延长
                {
                    line_test.Intersect(line, out arResArr);
                }
                else
                {
                    ptLinkS1 = ptLinkS1 + line_dir1;
                    XYZ ptLinkE1 = ptLinkS1 - 2 * line_dir1;
                    Line lineExt = Line.CreateBound(ptLinkS1, ptLinkE1);
                    line_test.Intersect(lineExt, out arResArr);
                }
            }

            Arc arc = curve as Arc;
            if (arc != null)
            {
                XYZ ptTestS1 = new XYZ(ptGive.X, ptGive.Y, arc.Center.Z);
                XYZ dir_test = ptTestS1 - arc.Center;
                Line line_test = Line.CreateBound(arc.Center - 2 * dir_test, arc.Center + 2 * dir_test);
                if (!extend)
                {
                    line_test.Intersect(arc, out arResArr);
                }
                else
                {
                    Arc arc1 = Arc.Create(arc.Center, arc.Radius, 0, 2 * Math.PI, XYZ.BasisX, XYZ.BasisY);
                    line_test.Intersect(arc1, out arResArr);
                }
            }


            // When Intersect finds nothing, no result array is produced and the search ends with
            // null.
            if (arResArr == null)
            {
                return null;
            }

            for (int i = 0; i < arResArr.Size; i++)
            {
                arInter.Add(arResArr.get_Item(i).XYZPoint);
            }

            // Starting the best distance at dLen means hits farther than that from the query point
            // are never chosen.
            double delta = dLen;
            foreach (XYZ pt in arInter)
            {
                double dis = (ptGive - pt).GetLength();
                if (dis < delta)
                {
                    delta = dis;
                    interPt = pt;
                }
            }
            return interPt;
        }

        /// <summary>
        /// Appends the curves to a CurveLoop in list order, flipping each so that it starts where
        /// the previous one ended. The first curve keeps its direction when its end meets either
        /// end of the second, otherwise it is reversed. A curve touching the current connection
        /// point at neither end is left out and the connection point stays put. A list of one curve
        /// gives an empty loop, since appending starts with the pair at index 1.
        /// </summary>
        public static CurveLoop GetConCurvesLoop(List<Curve> arCurves)
        {
            CurveLoop loop = new CurveLoop();
            XYZ ptCon = null;

            for (int i = 1; i < arCurves.Count; i++)
            {
                Curve c1 = arCurves.ElementAt(i - 1);
                XYZ ptS1 = c1.GetEndPoint(0);
                XYZ ptE1 = c1.GetEndPoint(1);

                Curve c2 = arCurves.ElementAt(i);
                XYZ ptS2 = c2.GetEndPoint(0);
                XYZ ptE2 = c2.GetEndPoint(1);
                if (i == 1)
                {
                    if (ptE1.IsAlmostEqualTo(ptS2) || ptE1.IsAlmostEqualTo(ptE2))
                    {
                        loop.Append(c1);
                        ptCon = ptE1;
                    }
                    else
                    {
                        loop.Append(c1.CreateReversed());
                        ptCon = ptS1;
                    }
                }

                if (ptCon.IsAlmostEqualTo(ptS2))
                {
                    loop.Append(c2);
                    ptCon = ptE2;
                }
                else if (ptCon.IsAlmostEqualTo(ptE2))
                {
                    loop.Append(c2.CreateReversed());
                    ptCon = ptS2;
                }
            }

            return loop;
        }

        /// <summary>
        /// Total number of curves across all chains; MakeCurveChain compares it with the input
        /// count to decide when placement is complete.
        /// </summary>
        private static int GetCount<T>(IList<IList<T>> container)
        {
            int count = 0;
            foreach (IList<T> listElem in container)
            {
                count += listElem.Count;
            }

            return count;
        }
        public static MathUtil.CurveType GetCurveType(Curve c)
        {
            if (c is Line)
            {
                return MathUtil.CurveType.eLine;
            }

            if (c is Arc)
            {
                return MathUtil.CurveType.eArc;
            }

            return MathUtil.CurveType.eError;
        }
        /// <summary>
        /// Solves for the point on line CD closest to line AB. With u = B - A and v = D - C, the
        /// vector (A, -B, C) equals u × (u × v), the normal of the plane that contains line AB and
        /// the common perpendicular direction; D places that plane through pA, and t is where C +
        /// t·v meets it. The denominator equals -|u × v|², so parallel lines fall under the
        /// threshold and return pC. Example: AB along the X axis and CD from (0,1,1) toward +Y give
        /// t = -1 and (0,0,1).
        /// </summary>
        public static XYZ GetDLineP(XYZ pA, XYZ pB, XYZ pC, XYZ pD)
        {
            double t;
            double aX = pA.X;
            double aY = pA.Y;
            double aZ = pA.Z;

            double bX = pB.X;
            double bY = pB.Y;
            double bZ = pB.Z;

            double cX = pC.X;
            double cY = pC.Y;
            double cZ = pC.Z;

            double dX = pD.X;
            double dY = pD.Y;
            double dZ = pD.Z;

            double x;
            double y;

            double ux = bX - aX;
            double uy = bY - aY;
            double uz = bZ - aZ;

            double vx = dX - cX;
            double vy = dY - cY;
            double vz = dZ - cZ;

            double A = ux * uy * vy - uy * uy * vx - uz * uz * vx + ux * uz * vz;
            double B = ux * ux * vy - ux * uy * vx - uy * uz * vz + uz * uz * vy;
            double C = ux * uz * vx - ux * ux * vz - uy * uy * vz + uy * uz * vy;
            double D = -aX * A + aY * B - aZ * C;

            double dValue = A * vx - B * vy + C * vz;
            if (Math.Abs(dValue) < 0.000001)
            {
                t = 0.0;
            }
            else
            {
                t = (B * cY - A * cX - C * cZ - D) / (A * vx - B * vy + C * vz);
            }
            x = vx * t + cX;
            y = vy * t + cY;

            return new XYZ(x, y, vz * t + cZ);
        }
        /// <summary>
        /// Collects distinct endpoints, and each arc's centre, in first-seen order, deduplicated
        /// with Contains; HasCommonPlane relies on the centres to reject an arc tilted out of the
        /// plane of the others.
        /// </summary>
        public static IList<XYZ> GetEnds(IList<Curve> curves)
        {
            IList<XYZ> arPoint = new List<XYZ>();
            Autodesk.Revit.DB.Arc arc;
            XYZ ptS;
            XYZ ptE;
            foreach (Curve curve in curves)
            {
                arc = curve as Autodesk.Revit.DB.Arc;
                if (arc != null && !Contains(arPoint, arc.Center))
                {
                    arPoint.Add(arc.Center);
                }

                ptS = curve.GetEndPoint(0);
                ptE = curve.GetEndPoint(1);
                if (!Contains(arPoint, ptS))
                {
                    arPoint.Add(ptS);
                }

                if (!Contains(arPoint, ptE))
                {
                    arPoint.Add(ptE);
                }
            }

            return arPoint;
        }

        /// <summary>
        /// Only a single-point crossing counts: Intersect must report Overlap with exactly one
        /// result. Coincident curves, which Revit reports as Subset, Superset or Equal, two
        /// crossings, and disjoint curves all return false with interPoint left at the origin.
        /// </summary>
        public static bool GetIntersection(Curve myCurve, Curve targetCurve, out XYZ interPoint)
        {
            interPoint = XYZ.Zero;
            IntersectionResultArray results;
            SetComparisonResult result = myCurve.Intersect(targetCurve, out results);
            if (result != SetComparisonResult.Overlap)
                return false;

            if (results == null || results.Size != 1)
                return false;

            interPoint = results.get_Item(0).XYZPoint;
            return true;
        }

        /// <summary>
        /// Unbound curves have no middle and give null. Both branches land on the same point, since
        /// normalized 0.5 maps halfway between the end parameters.
        /// </summary>
        public static XYZ GetMidPoint(Curve curve)
        {
            if (!curve.IsBound)
            {
                return null;
            }
            bool AtEnd = false;
            double p0 = curve.GetEndParameter(0);
            double p1 = curve.GetEndParameter(1);
            // Asks Evaluate for the normalized middle, 0.5, when either end parameter is 1,
            // otherwise for the raw middle parameter.
            if (p0 < 1 + 0.000001 && p0 > 1 - 0.000001 || p1 < 1 + 0.000001 && p1 > 1 - 0.000001)
            {
                AtEnd = true;
            }
            return curve.Evaluate(AtEnd ? 0.5 : 0.5 * (p0 + p1), AtEnd);
        }

        public static XYZ GetMidPoint(XYZ ptStart, XYZ ptEnd)
        {
            XYZ ptMid = ptStart + (ptEnd - ptStart) / 2;
            return ptMid;
        }
        /// <summary>
        /// Hands endpoints and centres to IsOverlapOfTwoArc and discards the overlap span it writes
        /// back.
        /// </summary>
        public static OverlapType GetOverlapType(Arc a1, Arc a2)
        {
            XYZ ptS1 = XYZ.Zero;
            XYZ ptE1 = XYZ.Zero;
            return IsOverlapOfTwoArc(a1.GetEndPoint(0), a1.GetEndPoint(1), a1.Center, a2.GetEndPoint(0), a2.GetEndPoint(1), a2.Center, ref ptS1, ref ptE1);
        }

        /// <summary>
        /// Lines and arcs are routed through GetCurveType; ellipses, which GetCurveType reports as
        /// eError, are tested by type directly. Mixed pairs, such as a line with an arc, return
        /// eNotOverlap.
        /// </summary>
        public static OverlapType GetOverlapType(Curve c1, Curve c2)
        {
            OverlapType result = OverlapType.eNotOverlap;
            CurveType ct1 = GetCurveType(c1);
            CurveType ct2 = GetCurveType(c2);

            if (ct1 == CurveType.eLine && ct2 == CurveType.eLine)
            {
                return MathUtil.GetOverlapType(c1 as Line, c2 as Line);
            }
            if (ct1 == CurveType.eArc && ct2 == CurveType.eArc)
            {
                return MathUtil.GetOverlapType(c1 as Arc, c2 as Arc);
            }
            if (c1 is Ellipse && c2 is Ellipse)
            {
                result = GetOverlapType(c1 as Ellipse, c2 as Ellipse);
            }
            return result;
        }
        /// <summary>
        /// Non-parallel lines are rejected first. Each endpoint is then tested for lying on the
        /// other segment by asking GetClosestPointTo for the foot on it without extension; null, or
        /// a foot farther than distEpsl, means off. The four flags decide the result: all on is
        /// eOverlap, both of line1's ends on line2 is e2Cover1, both of line2's ends on line1 is
        /// e1Cover2, one end of each is ePartOverlap, and anything else eNotOverlap.
        /// </summary>
        public static OverlapType GetOverlapType(Line line1, Line line2)
        {
            if (!line1.Direction.CrossProduct(line2.Direction).IsZeroLength())
                return OverlapType.eNotOverlap;

            XYZ ptS = line1.GetEndPoint(0);
            XYZ closePt;
            bool l11_l2s_eq, l11_l2e_eq;
            bool l12_l2s_eq, l12_l2e_eq;
            closePt = GetClosestPointTo(line2, ptS, false);
            l11_l2s_eq = (closePt != null) && (closePt.DistanceTo(line1.GetEndPoint(0)) < MathUtil.distEpsl);
            ptS = line1.GetEndPoint(1);
            closePt = GetClosestPointTo(line2, ptS, false);
            l11_l2e_eq = (closePt != null) && (closePt.DistanceTo(line1.GetEndPoint(1)) < MathUtil.distEpsl);

            ptS = line2.GetEndPoint(0);
            closePt = GetClosestPointTo(line1, ptS, false);
            l12_l2s_eq = (closePt != null) && (closePt.DistanceTo(line2.GetEndPoint(0)) < MathUtil.distEpsl);
            ptS = line2.GetEndPoint(1);
            closePt = GetClosestPointTo(line1, ptS, false);
            l12_l2e_eq = (closePt != null) && (closePt.DistanceTo(line2.GetEndPoint(1)) < MathUtil.distEpsl);

            OverlapType overlapType = MathUtil.OverlapType.eNotOverlap;

            if (l11_l2s_eq && l11_l2e_eq && l12_l2s_eq && l12_l2e_eq)
            {
                return MathUtil.OverlapType.eOverlap;
            }

            if (l11_l2s_eq && l11_l2e_eq && l12_l2s_eq && !l12_l2e_eq ||
                l11_l2s_eq && l11_l2e_eq && !l12_l2s_eq && l12_l2e_eq ||
                l11_l2s_eq && l11_l2e_eq && !l12_l2s_eq && !l12_l2e_eq)
            {
                return OverlapType.e2Cover1;
            }
            if (!l11_l2s_eq && l11_l2e_eq && l12_l2s_eq && l12_l2e_eq ||
                l11_l2s_eq && !l11_l2e_eq && l12_l2s_eq && l12_l2e_eq ||
                !l11_l2s_eq && !l11_l2e_eq && l12_l2s_eq && l12_l2e_eq)
            {
                return OverlapType.e1Cover2;
            }

            if (l11_l2s_eq && !l11_l2e_eq && l12_l2s_eq && !l12_l2e_eq ||
                l11_l2s_eq && !l11_l2e_eq && !l12_l2s_eq && l12_l2e_eq ||
                !l11_l2s_eq && l11_l2e_eq && l12_l2s_eq && !l12_l2e_eq ||
                !l11_l2s_eq && l11_l2e_eq && !l12_l2s_eq && l12_l2e_eq)
            {
                return OverlapType.ePartOverlap;
            }

            return overlapType;
        }

        /// <summary>
        /// Ellipses count as overlapping when the centres match within Revit's tolerance and both
        /// radii are exactly equal; orientation and bounds are not compared, so any two such
        /// ellipses or elliptical arcs give eOverlap.
        /// </summary>
        public static OverlapType GetOverlapType(Ellipse e1, Ellipse e2)
        {
            XYZ ptS = XYZ.Zero;
            XYZ ptE = XYZ.Zero;
            if (!e1.Center.IsAlmostEqualTo(e2.Center))
            {
                return OverlapType.eNotOverlap;
            }

            if (e1.RadiusX != e2.RadiusX)
            {
                return OverlapType.eNotOverlap;
            }
            if (e1.RadiusY != e2.RadiusY)
            {
                return OverlapType.eNotOverlap;
            }

            return OverlapType.eOverlap;
        }

        /// <summary>
        /// Measures the sweep from the start point to the given point about +Z, or about -Z when
        /// IsClockwise reports true. A sweep within 0.01 of a full turn counts as zero, so a point
        /// just behind the start maps to the start parameter. Example: an anticlockwise arc with
        /// parameters 0 to π and a point at angle π/2 gives π/2.
        /// </summary>
        public static double GetParamAtPoint(Arc arc, XYZ ptOnArc)
        {
            if (ptOnArc.IsAlmostEqualTo(arc.GetEndPoint(0)))
            {
                return arc.GetEndParameter(0);
            }

            if (ptOnArc.IsAlmostEqualTo(arc.GetEndPoint(1)))
            {
                return arc.GetEndParameter(1);
            }

            double dAngle = 0;
            double totalAngle = arc.GetEndParameter(1) - arc.GetEndParameter(0);

            XYZ vTest = ptOnArc - arc.Center;
            XYZ vSP = arc.GetEndPoint(0) - arc.Center;
            if (!MathUtil.IsClockwise(arc))
            {
                dAngle = vSP.AngleOnPlaneTo(vTest, XYZ.BasisZ);
            }
            else
            {
                dAngle = vSP.AngleOnPlaneTo(vTest, -XYZ.BasisZ);
            }
            if (Math.Abs(dAngle - 2 * Math.PI) < 0.01)
            {
                dAngle = 0;
            }

            // An arc's parameter is its angle, so the swept angle is added to the start parameter,
            // as at the two endpoints, where the actual end parameter is returned.
            return arc.GetEndParameter(0) + dAngle;
        }

        /// <summary>
        /// Scales the swept fraction onto the parameter span instead of adding the raw angle: sweep
        /// to the point over sweep to the end, times the span. Example: a sweep of π/4 out of π/2
        /// on an arc with parameters 1 to 2 gives 1 + 0.5 × 1 = 1.5.
        /// </summary>
        public static double GetParamAtPoint1(Arc arc, XYZ ptOnArc)
        {
            if (ptOnArc.IsAlmostEqualTo(arc.GetEndPoint(0)))
            {
                return arc.GetEndParameter(0);
            }

            if (ptOnArc.IsAlmostEqualTo(arc.GetEndPoint(1)))
            {
                return arc.GetEndParameter(1);
            }

            double dAngle = 0;
            double totalAngle = 0;

            XYZ vTest = ptOnArc - arc.Center;
            XYZ vSP = arc.GetEndPoint(0) - arc.Center;
            XYZ vEP = arc.GetEndPoint(1) - arc.Center;

            if (!MathUtil.IsClockwise(arc))
            {
                dAngle = vSP.AngleOnPlaneTo(vTest, XYZ.BasisZ);
                totalAngle = vSP.AngleOnPlaneTo(vEP, XYZ.BasisZ);
            }
            else
            {
                dAngle = vSP.AngleOnPlaneTo(vTest, -XYZ.BasisZ);
                totalAngle = vSP.AngleOnPlaneTo(vEP, -XYZ.BasisZ);
            }
            if (Math.Abs(dAngle - 2 * Math.PI) < 0.01)
            {
                dAngle = 0;
            }

            return arc.GetEndParameter(0) + (dAngle / totalAngle) * (arc.GetEndParameter(1) - arc.GetEndParameter(0));
        }
        /// <summary>
        /// Uses the first connected pair, in index order, whose chords are not parallel: the
        /// plane's normal is the cross product of their end-minus-start chords and its origin the
        /// first curve's start, so an arc contributes its chord, not its tangent. If no pair
        /// qualifies, for instance all curves collinear or none touching, the horizontal plane
        /// through the first curve's start is returned; an empty list makes First() throw.
        /// </summary>
        public static Plane GetPlaneFromCurveLoop(IList<Curve> curveLoop)
        {
            XYZ norm = null;
            XYZ pnt = null;
            int nCurves = curveLoop.Count;

            for (int i = 0; i < nCurves; i++)
            {
                Curve curvei = curveLoop[i];
                for (int j = i + 1; j < nCurves; j++)
                {
                    Curve curvej = curveLoop[j];
                    if (IsCurvesConnected(curvei, curvej))
                    {
                        XYZ vectori = curvei.GetEndPoint(1) - curvei.GetEndPoint(0);
                        XYZ vectorj = curvej.GetEndPoint(1) - curvej.GetEndPoint(0);
                        norm = vectori.CrossProduct(vectorj).Normalize();
                        pnt = curvei.GetEndPoint(0);
                        if (!norm.IsZeroLength())
                            return new Plane(norm, pnt);
                    }
                }
            }
            norm = XYZ.BasisZ;
            pnt = curveLoop.First().GetEndPoint(0);
            return new Plane(norm, pnt);
        }

        /// <summary>
        /// Distance from the point to the plane through the first edge's start, with the normal
        /// taken as in ComputeFaceNormal; it is the true distance only for a planar face.
        /// </summary>
        public static double GetPointDistaceToFace(Face face, XYZ point)
        {
            EdgeArray edgeArray = face.EdgeLoops.get_Item(0);
            Edge edge = edgeArray.get_Item(0);

            XYZ xyzStart = edge.AsCurve().GetEndPoint(0);
            XYZ normal = face.ComputeNormal(edge.EvaluateOnFace(0.5, face));
            XYZ pnt2start = point - xyzStart;
            double dist = Math.Abs(pnt2start.DotProduct(normal));
            return dist;
        }
        /// <summary>
        /// A zero rotDir returns the chord midpoint. Otherwise the start is stepped 1% of the
        /// radius along rotDir and that point is pushed out to the radius from the centre, giving a
        /// point on the circle just past the start in that direction.
        /// </summary>
        public static XYZ GetPointOnArc(XYZ ptStart, XYZ ptEnd, XYZ ptCenter, XYZ rotDir)
        {
            XYZ ptMid = (ptStart + ptEnd) * 0.5;
            double dlen = (ptStart - ptCenter).GetLength();

            if (!rotDir.IsZeroLength())
            {
                XYZ ptTest = ptStart + rotDir.Normalize() * dlen * 0.01;
                XYZ vec = (ptTest - ptCenter).Normalize();
                ptMid = ptCenter + vec * dlen;
            }
            return ptMid;
        }
        /// <summary>
        /// Classifies ptTest by the direction from the chord midpoint to it, measured anticlockwise
        /// about Z from the start-to-end direction: 1 for (0, π/2), then 2, 3 and 4 for the
        /// following quarters. Directions within 0.01 radians of a quarter boundary return 0.
        /// Example: start (0,0), end (2,0), test (2,1) gives π/4 and quadrant 1, while test (1,1)
        /// gives π/2 and 0.
        /// </summary>
        public static int GetPointQuadrant(XYZ ptStart, XYZ ptEnd, XYZ ptTest)
        {
            XYZ vec1 = (ptEnd - ptStart).Normalize();
            XYZ ptMid = (ptStart + ptEnd) * 0.5;
            XYZ vec2 = (ptTest - ptMid).Normalize();
            double dAngle = vecAngle(vec1, vec2, XYZ.BasisZ);
            if (dAngle > 0.01 && dAngle < Math.PI / 2 - 0.01)
            {
                return 1;
            }
            if (dAngle > Math.PI / 2 + 0.01 && dAngle < Math.PI - 0.01)
            {
                return 2;
            }
            if (dAngle > Math.PI + 0.01 && dAngle < Math.PI * 1.5 - 0.01)
            {
                return 3;
            }
            if (dAngle > Math.PI * 1.5 + 0.01 && dAngle < Math.PI * 2 - 0.01)
            {
                return 4;
            }
            return 0;
        }
        /// <summary>
        /// An unbound line along the reference plane's Direction through its bubble end flattened
        /// to Z = 0.
        /// </summary>
        public static Line GetReferencePlaneLine(ReferencePlane plane, Autodesk.Revit.Creation.Application appCreator)
        {
            XYZ ptEnd = new XYZ(plane.BubbleEnd.X, plane.BubbleEnd.Y, 0);
            return Line.CreateUnbound(ptEnd, plane.Direction);
        }
        /// <summary>
        /// Produces the chain's vertices in walking order, assuming the list already runs curve
        /// after curve as MakeCurveChain keeps it. The first curve is oriented by the second: if
        /// its start touches the second curve, its end is listed first. Each later curve adds
        /// whichever of its ends is not yet listed, so an open chain of n curves gives n + 1 points
        /// and a closed loop gives n. Example on the X axis: curves 0→1, 2→1 and 2→3 give 0, 1, 2,
        /// 3.
        /// </summary>
        private static IList<XYZ> GetSortedPoints(IList<Curve> curveChain)
        {
            IList<XYZ> arPoints = new List<XYZ>();
            if (curveChain.Count == 0)
            {
                return arPoints;
            }

            if (curveChain.Count != 1)
            {
                Curve curve0 = curveChain[0];
                Curve curve1 = curveChain[1];
                XYZ ptS0 = curve0.GetEndPoint(0);
                XYZ ptE0 = curve0.GetEndPoint(1);
                XYZ ptS1 = curve1.GetEndPoint(0);
                XYZ ptE1 = curve1.GetEndPoint(1);
                if (ptS0.IsAlmostEqualTo(ptS1) || ptS0.IsAlmostEqualTo(ptE1))
                {
                    arPoints.Add(ptE0);
                    arPoints.Add(ptS0);
                }
                else
                {
                    arPoints.Add(ptS0);
                    arPoints.Add(ptE0);
                }

                for (int i = 1; i < curveChain.Count; i++)
                {
                    Curve curve = curveChain[i];
                    for (int j = 0; j < 2; j++)
                    {
                        XYZ ptE = curve.GetEndPoint(j);
                        if (!Contains(arPoints, ptE))
                        {
                            arPoints.Add(ptE);
                        }
                    }
                }
            }
            else
            {
                arPoints.Add(curveChain[0].GetEndPoint(0));
                arPoints.Add(curveChain[0].GetEndPoint(1));
            }

            return arPoints;
        }

        /// <summary>
        /// Returns null for a parameter outside the end parameters, taken in either order, and also
        /// when ComputeDerivatives throws; otherwise Origin is the point and BasisX the first
        /// derivative at the raw parameter, since normalized is false.
        /// </summary>
        public static MathUtil.InsertPoint GetTangentialAtPoint(Curve curve, double param)
        {
            MathUtil.InsertPoint result = null;
            double start = curve.GetEndParameter(0);
            double end = curve.GetEndParameter(1);
            if (param < Math.Min(start, end) || param > Math.Max(start, end))
            {
                return null;
            }
            try
            {
                Transform transform = curve.ComputeDerivatives(param, false);
                XYZ tangential = transform.BasisX;
                XYZ insertPoint = transform.Origin;

                result = new MathUtil.InsertPoint(insertPoint, tangential);
            }
            catch
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Moves beyond endXYZ, not from startXYZ: the end is shifted distance further along the
        /// start-to-end direction. Example: start (0,0,0), end (1,0,0), distance 2 gives (3,0,0); a
        /// negative distance steps back toward the start.
        /// </summary>
        public static XYZ GetXYZByDistance(XYZ startXYZ, XYZ endXYZ, double distance)
        {
            XYZ direction = (endXYZ - startXYZ).Normalize();
            return endXYZ + distance * direction;
        }

        /// <summary>
        /// GreaterThan and LessThan demand a gap larger than the tolerance, so values within
        /// distEpsl compare as neither, and the _Or_Equal forms, being their negations, treat such
        /// values as equal. Example: 1.0000005 against 1 is not GreaterThan but is both
        /// Greaterthan_Or_Equal and Lessthan_Or_Equal.
        /// </summary>
        public static bool GreaterThan(double val1, double val2)
        {
            return (val1 - val2 > MathUtil.distEpsl);
        }

        public static bool GreaterThan(double val1, double val2, double eps)
        {
            return (val1 - val2 > eps);
        }

        public static bool Greaterthan_Or_Equal(double val1, double val2)
        {
            return (!MathUtil.LessThan(val1, val2));
        }

        public static bool Greaterthan_Or_Equal(double val1, double val2, double eps)
        {
            return (!MathUtil.LessThan(val1, val2, eps));
        }

        /// <summary>
        /// Fewer than three distinct points, such as a single line, always count as coplanar and
        /// get the horizontal plane through the first point; an empty list makes pnts[0] throw.
        /// Otherwise the plane from GetPlaneFromCurveLoop is tested against every endpoint and arc
        /// centre, each of which must lie within distEpsl.
        /// </summary>
        public static bool HasCommonPlane(IList<Curve> curveLoop, out Plane thePlane)
        {
            thePlane = null;
            IList<XYZ> pnts = GetEnds(curveLoop);
            if (pnts.Count < 3)
            {
                thePlane = new Plane(XYZ.BasisZ, pnts[0]);
                return true;
            }

            thePlane = GetPlaneFromCurveLoop(curveLoop);
            if (thePlane == null)
                return false;

            XYZ planeNorm = thePlane.Normal;
            XYZ planeOrigin = thePlane.Origin;
            foreach (XYZ pnt in pnts)
            {
                if (planePntDist(planeOrigin, planeNorm, pnt) > MathUtil.distEpsl)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A per-axis range test comes first: on each of X, Y and Z the point must lie between the
        /// two ends, in either order, within distEpsl, and failing any axis returns false.
        /// Is_Points_Collinear then checks the point is on the line through the ends. Example: ends
        /// (0,0,0) and (2,2,0) accept (1,1,0), while (3,3,0) fails the X range.
        /// </summary>
        public static bool Is_Point_OnSegment(XYZ ptSOfLine, XYZ ptEOfLine, XYZ pt)
        {
            double P1x = ptSOfLine.X;
            double P1y = ptSOfLine.Y;
            double P1z = ptSOfLine.Z;
            double P2x = ptEOfLine.X;
            double P2y = ptEOfLine.Y;
            double P2z = ptEOfLine.Z;
            if ((!MathUtil.Lessthan_Or_Equal(P1x, pt.X) || !MathUtil.Lessthan_Or_Equal(pt.X, P2x)) &&
                (!MathUtil.Lessthan_Or_Equal(P2x, pt.X) || !MathUtil.Lessthan_Or_Equal(pt.X, P1x)) ||
                (!MathUtil.Lessthan_Or_Equal(P1y, pt.Y) || !MathUtil.Lessthan_Or_Equal(pt.Y, P2y)) &&
                (!MathUtil.Lessthan_Or_Equal(P2y, pt.Y) || !MathUtil.Lessthan_Or_Equal(pt.Y, P1y)) ||
                (!MathUtil.Lessthan_Or_Equal(P1z, pt.Z) || !MathUtil.Lessthan_Or_Equal(pt.Z, P2z)) &&
                (!MathUtil.Lessthan_Or_Equal(P2z, pt.Z) || !MathUtil.Lessthan_Or_Equal(pt.Z, P1z))) return false;

            return MathUtil.Is_Points_Collinear(ptSOfLine, ptEOfLine, pt);
        }
        /// <summary>
        /// A normal with negative Z swaps the ends so the arc reads anticlockwise about +Z. Both
        /// ends and the point must be at one radius from the centre within distEpsl, and the point
        /// is on the arc when the sweeps start-to-point and point-to-end add up to start-to-end.
        /// Example: a quarter arc from 0 to π/2 accepts a point at π/4, as π/4 + π/4 = π/2, but
        /// rejects one at π, which gives π + 3π/2.
        /// </summary>
        public static bool Is_Point_OnSegment(XYZ ptSOfArc, XYZ ptEOfArc, XYZ ptCenterOfArc, XYZ normal, XYZ pt)
        {
            if (normal.Z < 0)
            {
                XYZ ptTmp = ptSOfArc;
                ptSOfArc = ptEOfArc;
                ptEOfArc = ptTmp;
            }

            double dRadius = ptSOfArc.DistanceTo(ptCenterOfArc);
            if (!MathUtil.IsEqual(dRadius, ptEOfArc.DistanceTo(ptCenterOfArc)))
            {
                return false;
            }

            if (!MathUtil.IsEqual(dRadius, pt.DistanceTo(ptCenterOfArc)))
            {
                return false;
            }

            double dSAngle = MathUtil.GetAngle(ptCenterOfArc, ptSOfArc);
            double dTestAngle = MathUtil.GetAngle(ptCenterOfArc, pt);
            double dEAngle = MathUtil.GetAngle(ptCenterOfArc, ptEOfArc);
            double dSTest = MathUtil.BetweenTheAngles(dSAngle, dTestAngle, true);
            double dTestE = MathUtil.BetweenTheAngles(dTestAngle, dEAngle, true);
            if (!MathUtil.IsEqual(MathUtil.BetweenTheAngles(dSAngle, dEAngle, true), dSTest + dTestE))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The squared length of the cross product of pt2 - pt1 and pt3 - pt1 must be under
        /// distEpsl. That length equals the first edge's length times pt3's distance from the line,
        /// so the allowed offset shrinks as the edge grows. Example: pt1 at the origin, pt2
        /// (1,0,0), pt3 (5, 0.0005, 0) give a squared cross of 2.5e-7, so collinear.
        /// </summary>
        public static bool Is_Points_Collinear(XYZ pt1, XYZ pt2, XYZ pt3)
        {
            double xa = pt2.X - pt1.X;
            double ya = pt2.Y - pt1.Y;
            double za = pt2.Z - pt1.Z;
            double xb = pt3.X - pt1.X;
            double yb = pt3.Y - pt1.Y;
            double zb = pt3.Z - pt1.Z;
            double Sx = ya * zb - yb * za;
            double Sy = xb * za - xa * zb;
            double Sz = xa * yb - xb * ya;
            return MathUtil.IsEqual(Sx * Sx + Sy * Sy + Sz * Sz, 0.0);
        }

        /// <summary>
        /// True for any arc whose unit normal differs from +Z beyond Revit's zero-length tolerance,
        /// so a horizontal arc with normal -Z counts as clockwise, and so does any tilted arc.
        /// </summary>
        public static bool IsClockwise(Arc arc)
        {
            XYZ vec = arc.Normal.Normalize() - XYZ.BasisZ;
            return !vec.IsZeroLength();
        }

        /// <summary>
        /// Chords must be parallel in either direction, and line2's start must lie within distEpsl
        /// of the infinite line through line1; the segments need not share any length.
        /// </summary>
        public static bool IsColinear(Curve line1, Curve line2)
        {
            XYZ pt11 = line1.GetEndPoint(0);
            XYZ pt12 = line1.GetEndPoint(1);
            XYZ pt21 = line2.GetEndPoint(0);
            XYZ pt22 = line2.GetEndPoint(1);

            if (!IsCurvesParallel(line1, line2))
                return false;

            return (MathUtil.distBetween2ParallelLines(pt11, pt12, pt21, pt22) < MathUtil.distEpsl);
        }

        /// <summary>
        /// Same sweep-sum test as the arc form of Is_Point_OnSegment, on angles: true when going
        /// anticlockwise from sAngle through testAngle to eAngle takes no extra turn.
        /// </summary>
        private static bool IsCoverAngle(double sAngle, double eAngle, double testAngle)
        {
            double bAngle = MathUtil.BetweenTheAngles(sAngle, eAngle, true);
            double b1Angle = MathUtil.BetweenTheAngles(sAngle, testAngle, true);
            double b2Angle = MathUtil.BetweenTheAngles(testAngle, eAngle, true);
            return MathUtil.IsEqual(bAngle, b1Angle + b2Angle);
        }

        /// <summary>
        /// Greedy walk from the first curve: each step takes the first unused curve, in index
        /// order, with an end at the current tail's end point, reversing it with ReverseCurve when
        /// it is joined by its own end. It returns false as soon as nothing continues the walk, so
        /// a branching set can fail even where another choice would close. newCurveList holds the
        /// reordered copy; a single curve returns false because the first pass finds no partner,
        /// and an empty input throws on oldCurveList[0].
        /// </summary>
        public static bool IsCurveLoopClosed(IList<Curve> oldCurveList, out IList<Curve> newCurveList)
        {
            IDictionary<int, bool> mapMark = new Dictionary<int, bool>();
            int iSize = oldCurveList.Count;
            int i = 0;
            int j;
            for (i = 0; i < iSize; i++)
            {
                mapMark[i] = false;
            }

            newCurveList = new List<Curve>() { oldCurveList[0] };
            mapMark[0] = true;
            int iMarkIndex = 0;
            do
            {
                // iMarkIndex is the position of the current tail in newCurveList; it grows with
                // each appended curve, so the loop ends after iSize - 1 curves have joined the
                // first.
                XYZ ptE = newCurveList[iMarkIndex].GetEndPoint(1);
                bool bFound = false;
                for (j = 1; j < iSize && !bFound; j++)
                {
                    if (mapMark[j])
                    {
                        continue;
                    }

                    Curve crv = oldCurveList[j];
                    for (int k = 0; k < 2; k++)
                    {
                        if (!ptE.IsAlmostEqualTo(crv.GetEndPoint(k)))
                        {
                            continue;
                        }
                        if (k == 1)
                        {
                            crv = MathUtil.ReverseCurve(crv);
                        }

                        iMarkIndex += 1;
                        newCurveList.Add(crv);
                        mapMark[j] = true;
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    return false;
                }
            } while (iMarkIndex < iSize - 1);

            // The last curve's end must meet the first curve's start, so an open chain is not a loop.
            return (newCurveList.Count == oldCurveList.Count) && newCurveList.Last().GetEndPoint(1).IsAlmostEqualTo(newCurveList[0].GetEndPoint(0));
        }

        /// <summary>
        /// True when any end of one curve meets any end of the other within Revit's tolerance, so
        /// relative direction does not matter; an unbound curve is never connected.
        /// </summary>
        public static bool IsCurvesConnected(Curve curve1, Curve curve2)
        {
            if (!curve1.IsBound || !curve2.IsBound)
                return false;

            XYZ ptS1 = curve1.GetEndPoint(0);
            XYZ ptE1 = curve1.GetEndPoint(1);
            XYZ ptS2 = curve2.GetEndPoint(0);
            XYZ ptE2 = curve2.GetEndPoint(1);
            if (!ptS1.IsAlmostEqualTo(ptS2) && !ptS1.IsAlmostEqualTo(ptE2) && !ptE1.IsAlmostEqualTo(ptS2) && !ptE1.IsAlmostEqualTo(ptE2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares end-to-end chords, so arcs are judged by their chord direction; vecsAreParallel
        /// accepts both same and opposite directions.
        /// </summary>
        public static bool IsCurvesParallel(Curve curve1, Curve curve2)
        {
            XYZ v1 = curve1.GetEndPoint(1) - curve1.GetEndPoint(0);
            v1 = v1.Normalize();
            XYZ v2 = curve2.GetEndPoint(1) - curve2.GetEndPoint(0);
            v2 = v2.Normalize();
            bool bExact = false;
            if (MathUtil.vecsAreParallel(v1, v2, out bExact) != 0) // 0, -1, +1
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strict comparison with distEpsl; it is used for distances and for angles alike in this
        /// class, so angles are matched to 0.000001 radians.
        /// </summary>
        public static bool IsEqual(double val1, double val2)
        {
            return Math.Abs(val1 - val2) < MathUtil.distEpsl;
        }

        public static bool IsEqual(double val1, double val2, double eqs)
        {
            return Math.Abs(val1 - val2) < eqs;
        }

        /// <summary>
        /// Horizontal means the normal is exactly parallel to Z in either direction, so arcs drawn
        /// either way round in plan both count.
        /// </summary>
        public static bool IsHorrizontal(Arc arc)
        {
            bool bHorizon = false;
            if (vecsAreParallelExact(arc.Normal, XYZ.BasisZ) != 0)
            {
                bHorizon = true;
            }
            return bHorizon;
        }

        /// <summary>
        /// Works in plan on X and Y only, with signed-area tests: the ends of each segment must lie
        /// on opposite sides of, or on, the other segment's line. Zero values are compared exactly,
        /// without a tolerance.
        /// </summary>
        public static bool IsLineSegmentCross(XYZ firstPoint1, XYZ endPoint1, XYZ firstPoint2, XYZ endPoint2)
        {
            double z1 = 0;
            double z2 = 0;

            z1 = firstPoint1.X * (firstPoint2.Y - endPoint1.Y) + endPoint1.X * (firstPoint1.Y - firstPoint2.Y) + firstPoint2.X * (endPoint1.Y - firstPoint1.Y);
            z2 = firstPoint1.X * (endPoint2.Y - endPoint1.Y) + endPoint1.X * (firstPoint1.Y - endPoint2.Y) + endPoint2.X * (endPoint1.Y - firstPoint1.Y);

            if (z1 * z2 >= 0 && (z1 != 0 || z2 != 0))
            {
                return false;
            }

            z1 = firstPoint2.X * (firstPoint1.Y - endPoint2.Y) + endPoint2.X * (firstPoint2.Y - firstPoint1.Y) + firstPoint1.X * (endPoint2.Y - firstPoint2.Y);
            z2 = firstPoint2.X * (endPoint1.Y - endPoint2.Y) + endPoint2.X * (firstPoint2.Y - endPoint1.Y) + endPoint1.X * (endPoint2.Y - firstPoint2.Y);

            if (z1 * z2 < 0) return true;//相交
            else if (z1 != 0) return false;//不相交
            else if (z2 != 0) return false;//不相交
            else return true;
        }

        /// <summary>
        /// The dot product of the unit vectors must be within distEpsl of -1; since 1 - cos θ ≈
        /// θ²/2 near opposition, this admits deviations up to about 0.0014 radians.
        /// </summary>
        public static bool IsOppositeDirection(XYZ firstVec, XYZ secondVec)
        {
            XYZ firstTmp = firstVec.Normalize();
            XYZ secondTmp = secondVec.Normalize();

            return MathUtil.IsEqual(firstTmp.DotProduct(secondTmp), -1.0); ;
        }

        /// <summary>
        /// Lines count as overlapping when colinear, whether or not the segments share any length.
        /// Arcs need the same centre and the same start and end parameters within 0.000001; radius
        /// and normal are not compared. Mixed or other curve types give false.
        /// </summary>
        public static bool IsOverlap(Curve curve1, Curve curve2)
        {
            bool bOverlap = false;
            if (curve1 is Line && curve2 is Line)
            {
                bOverlap = IsColinear(curve1, curve2);
            }
            else if (curve1 is Arc && curve2 is Arc)
            {
                Arc arc1 = (Arc)curve1;
                Arc arc2 = (Arc)curve2;
                if (!arc1.Center.IsAlmostEqualTo(arc2.Center))
                {
                    bOverlap = false;
                }
                else if (!MathUtil.AlmostEqual(arc1.GetEndParameter(0), arc2.GetEndParameter(0)))
                {
                    bOverlap = false;
                }
                else
                {
                    bOverlap = MathUtil.AlmostEqual(arc1.GetEndParameter(1), arc2.GetEndParameter(1));
                }
            }

            return bOverlap;
        }

        /// <summary>
        /// Compares arcs about a shared centre by their end angles from GetAngle, all in [0, 2π)
        /// and read anticlockwise from start to end; different centres or radii give eNotOverlap
        /// and leave ptS and ptE untouched. The checks run in order: identical ends, complementary
        /// arcs meeting at both ends, full containment either way, then partial overlap, with ptS
        /// and ptE receiving the shared span when there is one.
        /// </summary>
        public static OverlapType IsOverlapOfTwoArc(XYZ ptS1, XYZ ptE1, XYZ ptCenter1, XYZ ptS2, XYZ ptE2, XYZ ptCenter2, ref XYZ ptS, ref XYZ ptE)
        {
            if (ptCenter1.IsAlmostEqualTo(ptCenter2))
            {
                if (!IsEqual(ptS1.DistanceTo(ptCenter1), ptS2.DistanceTo(ptCenter2)))
                {
                    return OverlapType.eNotOverlap;
                }

                double dSAngle1 = GetAngle(ptCenter1, ptS1);
                double dEAngle1 = GetAngle(ptCenter1, ptE1);
                double dSAngle2 = GetAngle(ptCenter2, ptS2);
                double dEAngle2 = GetAngle(ptCenter2, ptE2);

                // 有重叠或者重合的部分
                if (IsEqual(dSAngle1, dSAngle2) || IsEqual(Math.Abs(dSAngle1 - dSAngle2), 2 * Math.PI))
                {
                    if (IsEqual(Math.Abs(dEAngle1 - dEAngle2), 2 * Math.PI) || IsEqual(dEAngle1, dEAngle2))
                    {
                        ptS = ptS1;
                        ptE = ptE1;
                        return OverlapType.eOverlap;
                    }
                }

                // Start meeting end and end meeting start: both arcs run anticlockwise, so the
                // second is the rest of the circle, joined to the first at both ends.
                if (IsEqual(dSAngle1, dEAngle2) || IsEqual(Math.Abs(dSAngle1 - dEAngle2), 2 * Math.PI))
                {
                    if (IsEqual(Math.Abs(dEAngle1 - dSAngle2), 2 * Math.PI) || IsEqual(dEAngle1, dSAngle2))
                    {
                        ptS = ptS1;
                        ptE = ptE1;
                        return OverlapType.eConnected;
                    }
                }

                if (IsEqual(dSAngle1, dEAngle2) && IsEqual(dEAngle1, dSAngle2))
                {
                    return OverlapType.eConnected;
                }

                // arc1完全覆盖arc2
                if (IsCoverAngle(dSAngle1, dEAngle1, dSAngle2) && IsCoverAngle(dSAngle1, dEAngle1, dEAngle2))
                {
                    ptS = ptS2;
                    ptE = ptE2;
                    return OverlapType.e1Cover2;
                }

                if (IsCoverAngle(dSAngle2, dEAngle2, dSAngle1) && IsCoverAngle(dSAngle2, dEAngle2, dEAngle1))
                {
                    ptS = ptS1;
                    ptE = ptE1;
                    return OverlapType.e2Cover1;
                }

                // 部分重合
                if (IsCoverAngle(dSAngle2, dEAngle2, dSAngle1))
                {
                    // arc1 starts inside arc2, so the shared span runs from arc1's start to arc2's
                    // end; if those two coincide the arcs only touch. Example: arc2 from 0 to π
                    // and arc1 from π/2 to 3π/2 share π/2 to π.
                    ptS = ptS1;
                    ptE = ptE2;
                    if (IsEqual(dSAngle1, dEAngle2))
                    {
                        return OverlapType.eConnected;
                    }

                    return OverlapType.ePartOverlap;
                }

                if (IsCoverAngle(dSAngle1, dEAngle1, dSAngle2))
                {
                    // Mirror case: arc2 starts inside arc1, so the span runs from arc2's start to
                    // arc1's end.
                    ptS = ptS2;
                    ptE = ptE1;
                    if (IsEqual(dSAngle2, dEAngle1))
                    {
                        return OverlapType.eConnected;
                    }

                    return OverlapType.ePartOverlap;
                }
            }

            return OverlapType.eNotOverlap;
        }

        /// <summary>
        /// Point-based check for segments: identical ends in either order give eOverlap, both ends
        /// of one inside the other give containment, and otherwise the span between the two ends
        /// that lie inside the other segment is returned, as ePartOverlap or as eConnected when
        /// those two ends coincide. Example on the X axis: 0→4 with 3→6 shares 3 to 4; 0→4 with 4→6
        /// is eConnected. Segments on different lines fail the collinearity test and give
        /// eNotOverlap.
        /// </summary>
        public static OverlapType IsOverlapOfTwoLine(XYZ ptS1, XYZ ptE1, XYZ ptS2, XYZ ptE2, ref XYZ ptS, ref XYZ ptE)
        {
            if (ptS1.IsAlmostEqualTo(ptS2) && ptE1.IsAlmostEqualTo(ptE2) || ptS1.IsAlmostEqualTo(ptE2) && ptE1.IsAlmostEqualTo(ptS2))
            {
                ptS = ptS1;
                ptE = ptE1;
                return OverlapType.eOverlap;
            }

            if (Is_Point_OnSegment(ptS1, ptE1, ptS2) && Is_Point_OnSegment(ptS1, ptE1, ptE2))
            {
                ptS = ptS2;
                ptE = ptE2;
                return OverlapType.e1Cover2;
            }
            if (Is_Point_OnSegment(ptS2, ptE2, ptS1) && Is_Point_OnSegment(ptS2, ptE2, ptE1))
            {
                ptS = ptS1;
                ptE = ptE1;
                return OverlapType.e2Cover1;
            }

            if (Is_Point_OnSegment(ptS1, ptE1, ptS2))
            {
                if (Is_Point_OnSegment(ptS2, ptE2, ptS1))
                {
                    ptS = ptS2;
                    ptE = ptS1;
                    if (!ptS2.IsAlmostEqualTo(ptS1))
                    {
                        return OverlapType.ePartOverlap;
                    }

                    return OverlapType.eConnected;
                }
                else if (Is_Point_OnSegment(ptS2, ptE2, ptE1))
                {
                    ptS = ptS2;
                    ptE = ptE1;
                    if (!ptS2.IsAlmostEqualTo(ptE1))
                    {
                        return OverlapType.ePartOverlap;
                    }

                    return OverlapType.eConnected;
                }
            }
            else if (Is_Point_OnSegment(ptS1, ptE1, ptE2))
            {
                if (Is_Point_OnSegment(ptS2, ptE2, ptS1))
                {
                    ptS = ptE2;
                    ptE = ptS1;

                    if (!ptE2.IsAlmostEqualTo(ptS1))
                    {
                        return OverlapType.ePartOverlap;
                    }

                    return OverlapType.eConnected;
                }
                else if (Is_Point_OnSegment(ptS2, ptE2, ptE1))
                {
                    ptS = ptE2;
                    ptE = ptE1;

                    if (!ptE2.IsAlmostEqualTo(ptE1))
                    {
                        return OverlapType.ePartOverlap;
                    }

                    return OverlapType.eConnected;
                }
            }

            return OverlapType.eNotOverlap;
        }

        /// <summary>
        /// Same or opposite direction: an angle under 0.01 radians, or equal to π within distEpsl.
        /// </summary>
        public static bool IsParallel(XYZ a, XYZ b)
        {
            double dAngle = a.AngleTo(b);
            if (dAngle < 0.01)
                return true;
            return IsEqual(dAngle, Math.PI);
        }

        /// <summary>
        /// planePntDist equals the true distance only for a unit normal, so the tolerance is scaled
        /// by the normal's length.
        /// </summary>
        public static bool IsPointInPlane(XYZ planeOrigin, XYZ planeNorm, XYZ pnt)
        {
            return (planePntDist(planeOrigin, planeNorm, pnt) < MathUtil.distEpsl);
        }

        public static bool IsPointInPlane(Plane plane, XYZ pnt)
        {
            double iret = planePntDist(plane.Origin, plane.Normal, pnt);
            return iret < MathUtil.distEpsl;
        }

        /// <summary>
        /// Uses GetClosestPointTo without extension, which works in plan at the curve's height,
        /// while the final check against distEpsl is in 3D, so a point directly above a horizontal
        /// curve fails.
        /// </summary>
        public static bool IsPointOnCurveSegment(Curve curve, XYZ point)
        {
            XYZ closestPt = MathUtil.GetClosestPointTo(curve, point, false);
            if (closestPt == null)
                return false;

            return (point.DistanceTo(closestPt) < MathUtil.distEpsl);
        }

        /// <summary>
        /// The scalar triple product must exceed distEpsl, so coplanar and left-handed triples are
        /// false; X, Y and Z in that order give 1 and true.
        /// </summary>
        public static bool isRightHanded(XYZ v1, XYZ v2, XYZ v3)
        {
            return (MathUtil.vecVolume(v1, v2, v3) > MathUtil.distEpsl);
        }

        /// <summary>
        /// Perpendicularity test: the angle between the vectors must equal π/2 within distEpsl.
        /// </summary>
        public static bool IsVertical(XYZ a, XYZ b)
        {
            double dAngle = a.AngleTo(b);
            return IsEqual(dAngle, Math.PI / 2); ;
        }

        public static bool LessThan(double val1, double val2)
        {
            return ((val1 - val2) < -MathUtil.distEpsl);
        }

        public static bool LessThan(double val1, double val2, double eps)
        {
            return ((val1 - val2) < -eps);
        }

        public static bool Lessthan_Or_Equal(double val1, double val2)
        {
            return (!MathUtil.GreaterThan(val1, val2));
        }

        public static bool Lessthan_Or_Equal(double val1, double val2, double eps)
        {
            return (!MathUtil.GreaterThan(val1, val2, eps));
        }

        /// <summary>
        /// Splits the curves into chains of end-to-end connected curves. mapMark records, for each
        /// curve and each of its ends, whether that end has been joined, so a junction is used once
        /// from each side. Each pass grows the current chain by one curve at its head or tail; when
        /// nothing attaches, a curve with neither end marked starts a new chain. Once the chains
        /// hold as many curves as the input, each chain of two or more curves is reoriented to run
        /// in walking order.
        /// </summary>
        public static void MakeCurveChain(IList<Curve> oldCurveList, out IList<IList<Curve>> curveChainList)
        {
            curveChainList = new List<IList<Curve>>();
            IDictionary<KeyValuePair<Curve, int>, bool> mapMark = new Dictionary<KeyValuePair<Curve, int>, bool>();
            int iSize = oldCurveList.Count;
            foreach (Curve curve in oldCurveList)
            {
                for (int j = 0; j < 2; j++)
                {
                    mapMark[new KeyValuePair<Curve, int>(curve, j)] = false;
                }
            }

            // The first input curve seeds the first chain; an empty input throws here.
            IList<Curve> secitonList = new List<Curve>() { oldCurveList[0] };
            curveChainList.Add(secitonList);
            int curveChainSize = 0;
            do
            {
                Curve curveEnd = null;
                bool bMark1 = false;
                bool bMark2 = false;
                // 0表示起点，1表示终点
                for (int end = 0; end < 2 && !bMark1 && !bMark2; end++)
                {
                    // The chain's head is tried before its tail, each from both of its end points,
                    // and the search stops at the first match so that one curve joins per pass.
                    curveEnd = end == 0 ? secitonList.First() : secitonList.Last();
                    for (int endIndex = 0; endIndex < 2 && !bMark1 && !bMark2; endIndex++)
                    {
                        XYZ ptEnd = curveEnd.GetEndPoint(endIndex);
                        foreach (Curve curve in oldCurveList)
                        {
                            // Curves already in the current chain are skipped.
                            if (curve == curveEnd || secitonList.Contains(curve))
                            {
                                continue;
                            }

                            for (int n = 0; n < 2; n++)
                            {
                                KeyValuePair<Curve, int> key = new KeyValuePair<Curve, int>(curve, n);
                                if (mapMark[key] || !ptEnd.IsAlmostEqualTo(curve.GetEndPoint(n)))
                                {
                                    continue;
                                }

                                // 对于新加入的curve,如果它的也是加入到头部的，就将它逆序，放到第一位;对于底部的加入顺序，都是正序的
                                if (!IsCurvesConnected(secitonList.First(), curve))
                                {
                                    // A curve not touching the head is appended to the tail;
                                    // otherwise reversing, appending and reversing again puts it
                                    // at the head. A curve that touches both head and tail, as
                                    // when a loop closes, therefore goes to the head.
                                    secitonList.Add(curve);
                                }
                                else
                                {
                                    MathUtil.ReverseList<Curve>(secitonList);
                                    secitonList.Add(curve);
                                    MathUtil.ReverseList<Curve>(secitonList);
                                }

                                // Both the new curve's matching end and the chain end it met are
                                // marked, so neither joint is used again.
                                mapMark[key] = true;
                                mapMark[new KeyValuePair<Curve, int>(curveEnd, endIndex)] = true;
                                if (endIndex != 0)
                                {
                                    bMark2 = true;
                                }
                                else
                                {
                                    bMark1 = true;
                                }

                                // Once the count reaches the input size, the chains are oriented
                                // here and the method returns early; the same pass after the loop
                                // covers exits by other routes.
                                curveChainSize = GetCount(curveChainList);
                                if (curveChainSize >= iSize)
                                {
                                    foreach (IList<Curve> curveSecList in curveChainList)
                                    {
                                        if (curveSecList.Count <= 1)
                                            continue;

                                        IList<XYZ> arPts = GetSortedPoints(curveSecList);
                                        int j;
                                        for (j = 0; j < curveSecList.Count; j++)
                                        {
                                            XYZ vSec = curveSecList[j].GetEndPoint(1) - curveSecList[j].GetEndPoint(0);
                                            // GetSortedPoints gives one more point than there are
                                            // curves for an open chain and as many for a closed
                                            // loop, whose last curve runs back to the first point.
                                            XYZ vRef = arPts[(j + 1) % arPts.Count] - arPts[j];
                                            // A curve opposing the walking step is replaced by its
                                            // reversal. Example: for vertices 0, 1, 2, 3 on the X
                                            // axis, a middle curve running from 2 to 1 has a chord
                                            // of -1 against a step of +1, so it is flipped.
                                            if (vSec.DotProduct(vRef) < 0)
                                            {
                                                curveSecList[j] = ReverseCurve(curveSecList[j]);
                                            }
                                        }
                                    }

                                    return;
                                }

                                break;
                            }

                            if (bMark1 || bMark2)
                            {
                                break;
                            }
                        }
                    }
                }

                // Nothing attached at either end, so the current chain is finished and the end
                // marks are searched for a fresh start.
                if (!bMark1 && !bMark2)
                {
                    // 找到一个没有标记过的数据
                    Curve crvNext = null;
                    foreach (Curve curve in oldCurveList)
                    {
                        KeyValuePair<Curve, int> keyS = new KeyValuePair<Curve, int>(curve, 0);
                        KeyValuePair<Curve, int> keyE = new KeyValuePair<Curve, int>(curve, 1);
                        if (!mapMark[keyS] && !mapMark[keyE])
                        {
                            crvNext = curve;
                            break;
                        }
                    }

                    // No curve has both ends free, so the outer loop ends even if the count has
                    // not been reached.
                    if (crvNext == null)
                    {
                        break;
                    }
                    secitonList = new List<Curve>() { crvNext };
                    curveChainList.Add(secitonList);
                    curveChainSize = GetCount(curveChainList);
                }
            } while (curveChainSize < iSize);

            // Same orientation pass as inside the loop, for chains left when the loop exits
            // without the early return.
            foreach (IList<Curve> curveSecList in curveChainList)
            {
                if (curveSecList.Count <= 1)
                {
                    continue;
                }

                IList<XYZ> arPts = GetSortedPoints(curveSecList);
                for (int j = 0; j < curveSecList.Count; j++)
                {
                    XYZ vSec = curveSecList[j].GetEndPoint(1) - curveSecList[j].GetEndPoint(0);
                    XYZ vRef = arPts[(j + 1) % arPts.Count] - arPts[j];
                    if (vSec.DotProduct(vRef) < 0)
                    {
                        curveSecList[j] = ReverseCurve(curveSecList[j]);
                    }
                }
            }
        }

        /// <summary>
        /// Tries to close the curves as given; failing that, projects them onto the plane from
        /// GetPlaneFromCurveLoop and tries again, which can close loops whose ends differ only
        /// across that plane. On the second path arcs that leave the plane become straight chords.
        /// Null means neither attempt closed.
        /// </summary>
        public static IList<Curve> MakeCurveLoop(IList<Curve> oldCurveList)
        {
            IList<Curve> newCurveList = null;
            if (IsCurveLoopClosed(oldCurveList, out newCurveList))
            {
                return newCurveList;
            }

            if (IsCurveLoopClosed(ProjectOnPlane(oldCurveList, GetPlaneFromCurveLoop(oldCurveList)), out newCurveList))
            {
                return newCurveList;
            }

            return null;
        }
        /// <summary>
        /// Splits the list into runs where each curve touches the one before it, keeping input
        /// order without reordering; a break starts a new group. The result always holds at least
        /// one group, which is empty for an empty input. With copy set the groups hold clones
        /// instead of the input curves.
        /// </summary>
        public static IList<IList<Curve>> MakeCurveLoops(IList<Curve> oldCurveList, bool copy)
        {
            IList<IList<Curve>> curveLoops = new List<IList<Curve>>();
            IList<Curve> subCurveList = new List<Curve>();  // 第一组曲线
            curveLoops.Add(subCurveList);
            for (int i = 0; i < oldCurveList.Count; i++)
            {
                Curve newCurve = oldCurveList[i];
                if (copy)
                {
                    newCurve = newCurve.Clone();
                }

                if (subCurveList.Count == 0)
                {
                    subCurveList.Add(newCurve);
                }
                else if (!IsCurvesConnected(subCurveList.Last(), newCurve))
                {
                    subCurveList = new List<Curve>() { newCurve };
                    curveLoops.Add(subCurveList);
                }
                else
                {
                    subCurveList.Add(newCurve);
                }
            }

            return curveLoops;
        }
        /// <summary>
        /// Sets Z to the given height at both ends, or at the origin of an unbound line, keeping X
        /// and Y; a sloped line becomes horizontal and shorter in 3D.
        /// </summary>
        public static Line MoveCurveToHeight(Line line, double height)
        {
            if (!line.IsBound)
            {
                XYZ origin = new XYZ(line.Origin.X, line.Origin.Y, height);
                return Line.CreateUnbound(origin, line.Direction);
            }

            XYZ ptS = new XYZ(line.GetEndPoint(0).X, line.GetEndPoint(0).Y, height);
            XYZ ptE = new XYZ(line.GetEndPoint(1).X, line.GetEndPoint(1).Y, height);
            return Line.CreateBound(ptS, ptE);
        }
        /// <summary>
        /// Clamps to [0, 1], snapping anything within 0.000001 below 1 up to exactly 1: 0.9999995
        /// becomes 1 and -0.2 becomes 0, and values above 1 also become 1.
        /// </summary>
        public static double Normalize(double dd)
        {
            if (dd > 1 - 0.000001)
            {
                dd = 1;
            }
            if (dd < 0)
            {
                dd = 0;
            }
            return dd;
        }
        /// <summary>
        /// Returns a translated copy; the input curve keeps its position.
        /// </summary>
        public static Curve OffsetCurve(Curve curve, XYZ offset)
        {
            return curve.CreateTransformed(Transform.CreateTranslation(offset));
        }

        /// <summary>
        /// Planes whose normals are not exactly parallel meet, so they give 0; otherwise the
        /// distance from plane2's origin to plane1.
        /// </summary>
        public static double planePlaneDist(XYZ planeOrigin1, XYZ planeNorm1,
            XYZ planeOrigin2, XYZ planeNorm2)
        {
            if (vecsAreParallelExact(planeNorm1, planeNorm2) == 0)
                return 0;

            return planePntDist(planeOrigin1, planeNorm1, planeOrigin2);
        }

        /// <summary>
        /// Absolute dot product of the offset with the normal: the point-plane distance when
        /// planeNorm is unit, otherwise that distance times the normal's length.
        /// </summary>
        public static double planePntDist(XYZ planeOrigin, XYZ planeNorm, XYZ pnt)
        {
            XYZ vec1 = pnt - planeOrigin;
            return Math.Abs(vec1.DotProduct(planeNorm));
        }

        /// <summary>
        /// Builds the vertical plane through the line's start with normal Z × direction, so the
        /// result depends only on the points' plan positions, not their heights.
        /// </summary>
        public static int pntsOnSameSideOfLineInZPlane(XYZ pnt1, XYZ pnt2, Line line)
        {
            XYZ org = line.GetEndPoint(0);
            XYZ norm = XYZ.BasisZ.CrossProduct(line.Direction);
            return pntsOnSameSideOfPlane(pnt1, pnt2, org, norm);
        }

        /// <summary>
        /// Signed distances decide the code: 0 when both are strictly on one side, 1 when only pnt1
        /// is on the plane, 2 when only pnt2 is, 3 when both are, and -1 for strictly opposite
        /// sides. A zero result means same side, the reverse of a boolean reading. Example: plane z
        /// = 0 with normal +Z, points at z = 2 and z = -1 give -1.
        /// </summary>
        public static int pntsOnSameSideOfPlane(XYZ pnt1, XYZ pnt2, XYZ planeOrigin, XYZ planeNorm)
        {
            double dDist1 = (pnt1 - planeOrigin).DotProduct(planeNorm);
            double dDist2 = (pnt2 - planeOrigin).DotProduct(planeNorm);
            if ((dDist1 > MathUtil.distEpsl && dDist2 > MathUtil.distEpsl) ||
                (dDist1 < -MathUtil.distEpsl && dDist2 < -MathUtil.distEpsl))
                return 0;

            if (Math.Abs(dDist1) < MathUtil.distEpsl &&
                Math.Abs(dDist2) > MathUtil.distEpsl)
                return 1;

            if (Math.Abs(dDist2) < MathUtil.distEpsl &&
                Math.Abs(dDist1) > MathUtil.distEpsl)
                return 2;

            if (Math.Abs(dDist1) < MathUtil.distEpsl &&
                Math.Abs(dDist2) < MathUtil.distEpsl)
                return 3;


            // nPnt1 != 0 && nPnt2 != 0
            return -1;
        }
        /// <summary>
        /// Shoelace formula in the XY plane, closing the polygon from the last point back to the
        /// first. Returns 1 without writing anything for fewer than three points, 2 after writing a
        /// zero area when the signed area is exactly zero, and 0 on success with the centroid, the
        /// absolute area and the perimeter. The centroid keeps the incoming Center's Z, or 0 when
        /// Center is null. Example: the unit square gives A 2, area 1, centroid (0.5, 0.5), length
        /// 4.
        /// </summary>
        public static int PolyCentriod(List<XYZ> p, ref XYZ Center, ref double area, ref double length)
        {
            int n;
            double Cx = 0, Cy = 0;
            double Cz = 0;
            double tmp;
            double A = 0;
            double tmp_len = 0;
            int i, j;
            n = p.Count;
            if (n < 3) return 1;
            j = n - 1;
            for (i = 0; i < n; j = i, i++)
            {
                tmp = p[j].X * p[i].Y - p[i].X * p[j].Y;
                A += tmp;
                Cx += (p[i].X + p[j].X) * tmp;
                Cy += (p[i].Y + p[j].Y) * tmp;
                tmp_len += Math.Sqrt((p[i].X - p[j].X) * (p[i].X - p[j].X) + (p[i].Y - p[j].Y) * (p[i].Y - p[j].Y));
            }
            area = A / (2.0);
            // 考虑零面积的情况
            if (A == 0) return 2;

            double z = (Center == null) ? 0 : Center.Z;
            XYZ center = new XYZ(Cx / (3 * A), Cy / (3 * A), z);
            Center = center;
            length = tmp_len;
            if (area < 0) area = -area;            // 去掉了负数，对循序的影响

            return 0;
        }

        /// <summary>
        /// Removes the part of the offset perpendicular to lineDirection, leaving the foot on the
        /// infinite line; the direction need not be unit, as vecDecompose divides by its squared
        /// length.
        /// </summary>
        public static void projectOnLine(XYZ linePnt, XYZ lineDirection, XYZ point, out XYZ projPnt)
        {
            XYZ along, across;
            XYZ diff = point - linePnt;
            vecDecompose(diff, lineDirection, out along, out across);
            projPnt = point - across;
        }

        /// <summary>
        /// Drops the normal component of the offset from the plane origin, giving the orthogonal
        /// projection onto the plane.
        /// </summary>
        public static XYZ ProjectOnPlane(XYZ pnt, Plane plane)
        {
            XYZ along, across;
            XYZ planeOrigin = plane.Origin;
            XYZ planeNormal = plane.Normal;
            XYZ diff = pnt - planeOrigin;
            vecDecompose(diff, planeNormal, out along, out across);
            return (planeOrigin + across);
        }

        /// <summary>
        /// Curves already in the plane are kept as they are, an arc also needing its centre in it;
        /// any other line or arc is replaced by the straight segment between its projected ends, so
        /// an arc off the plane loses its curvature. Curves of other types are left out of the
        /// result.
        /// </summary>
        public static IList<Curve> ProjectOnPlane(IList<Curve> curveLoop, Plane projPlane)
        {
            IList<Curve> newCurveLoop = new List<Curve>();
            int nCurves = curveLoop.Count;
            for (int i = 0; i < nCurves; i++)
            {
                Curve curve = curveLoop[i];
                XYZ ptS = curve.GetEndPoint(0);
                XYZ ptE = curve.GetEndPoint(1);
                if (curve is Arc)
                {
                    XYZ ptC = (curve as Arc).Center;
                    if (!IsPointInPlane(projPlane, ptS) ||
                        !IsPointInPlane(projPlane, ptE) ||
                        !IsPointInPlane(projPlane, ptC))
                    {
                        XYZ newS = ProjectOnPlane(ptS, projPlane);
                        XYZ newE = ProjectOnPlane(ptE, projPlane);
                        newCurveLoop.Add(Line.CreateBound(newS, newE) as Curve);
                        continue;
                    }
                    else
                    {
                        newCurveLoop.Add(curve);
                        continue;
                    }
                }
                else if (curve is Line)
                {
                    if (!IsPointInPlane(projPlane, ptS) ||
                         !IsPointInPlane(projPlane, ptE))
                    {
                        XYZ newS = ProjectOnPlane(ptS, projPlane);
                        XYZ newE = ProjectOnPlane(ptE, projPlane);

                        newCurveLoop.Add(Line.CreateBound(newS, newE) as Curve);
                        continue;
                    }
                    else
                    {
                        newCurveLoop.Add(curve);
                    }
                }
            }

            return newCurveLoop;
        }

        public static IList<Curve> ProjectOnPlane(IList<Curve> curveLoop, XYZ planeOrigin, XYZ planeNormal)
        {
            return MathUtil.ProjectOnPlane(curveLoop, new Plane(planeNormal, planeOrigin));
        }
        /// <summary>
        /// Reflects the curve in the plane through the chord midpoint perpendicular to the chord,
        /// which swaps the end points while keeping the shape in place; an arc maps onto itself,
        /// traversed the other way.
        /// </summary>
        public static Curve ReverseCurve(Curve curve)
        {
            XYZ ptS = curve.GetEndPoint(0);
            XYZ ptE = curve.GetEndPoint(1);
            XYZ norm = (ptE - ptS).Normalize();
            XYZ originp = (ptS + ptE) * 0.5;
            Plane plane = new Plane(norm, originp);
            return curve.CreateTransformed(Transform.CreateReflection(plane));
        }

        /// <summary>
        /// Reverses in place through a temporary copy, so holders of the same list reference, such
        /// as the chain lists in MakeCurveChain, see the new order.
        /// </summary>
        private static void ReverseList<T>(IList<T> oldList)
        {
            IList<T> tmpList = new List<T>();
            int iSize = oldList.Count;
            for (int i = iSize - 1; i >= 0; i--)
            {
                tmpList.Add(oldList[i]);
            }
            oldList.Clear();
            for (int i = 0; i < iSize; i++)
            {
                oldList.Add(tmpList[i]);
            }
        }
        /// <summary>
        /// Rotation about the axis through the origin, anticlockwise by the right-hand rule;
        /// GetCenterWithBulge passes a direction here, which a rotation about the origin turns just
        /// as it would a vector.
        /// </summary>
        public static XYZ RotatePointAboutOrigin(XYZ pt, double angle, XYZ axis)
        {
            Transform trans = Transform.CreateRotation(axis, angle);
            return trans.OfPoint(pt);
        }
        public static XYZ RotatePointAlongAxis(XYZ initialPt, XYZ axis, XYZ origin, double angle)
        {
            Transform rotate = Transform.CreateRotationAtPoint(axis, angle, origin);
            XYZ finalPt = rotate.OfPoint(initialPt);
            return finalPt;
        }

        public static XYZ RotatePointAlongZAxis(XYZ initialPt, double angle)
        {
            return MathUtil.RotatePointAboutOrigin(initialPt, angle, XYZ.BasisZ);
        }
        /// <summary>
        /// Splits the point into its foot on the axis and the perpendicular offset, then combines
        /// cos × offset with sin × (offset × axis). Using offset × axis turns a positive angle
        /// clockwise as seen from the axis tip, the opposite sense to RotatePointAlongAxis; the
        /// axis must be unit for the radius to be kept. Example: (1,0,0) about Z through the origin
        /// by π/2 gives (0,-1,0).
        /// </summary>
        public static void RotatePtAboutAxis(XYZ initialPt, XYZ axis,
            XYZ axisPt, double angle, out XYZ finalPt)
        {
            XYZ pAlong;
            double cosA, sinA;

            cosA = Math.Cos(angle);
            sinA = Math.Sin(angle);

            projectOnLine(axisPt, axis, initialPt, out pAlong);

            XYZ difference = initialPt - pAlong;
            XYZ crossVec = difference.CrossProduct(axis);

            XYZ tmp = vecLinCom(cosA, difference, sinA, crossVec);

            finalPt = pAlong + tmp;
        }

        public static XYZ RotateVectorAboutOrigin(XYZ vector, double angle, XYZ axis)
        {
            Transform trans = Transform.CreateRotation(axis, angle);
            return trans.OfVector(vector);
        }

        /// <summary>
        /// The origin has no effect on the result, because OfVector applies only the rotational
        /// part of the transform.
        /// </summary>
        public static XYZ RotateVectorAlongAxis(XYZ initialVector, XYZ axis, XYZ origin, double angle)
        {
            Transform rotate = Transform.CreateRotationAtPoint(axis, angle, origin);
            XYZ finalPt = rotate.OfVector(initialVector);
            return finalPt;
        }

        public static XYZ RotateVectorAlongAxis(XYZ initialVector, XYZ axis, double angle)
        {
            Transform rotate = Transform.CreateRotation(axis, angle);
            XYZ finalPt = rotate.OfVector(initialVector);
            return finalPt;
        }

        public static XYZ RotateVectorAlongZAxis(XYZ vector, double angle)
        {
            return MathUtil.RotateVectorAboutOrigin(vector, angle, XYZ.BasisZ);
        }
        /// <summary>
        /// A point paired with its sort key for SortPointByDirect.
        /// </summary>
        public class PointSort
        {
            public XYZ pt;
            public double param;
        }
        /// <summary>
        /// Ascending by param, with keys closer than distEpsl comparing equal; List.Sort is not
        /// stable, so such points can come out in either order.
        /// </summary>
        public class PointComparer : IComparer<PointSort>
        {
            int IComparer<PointSort>.Compare(PointSort first, PointSort second)
            {
                if (MathUtil.IsEqual(first.param, second.param))
                {
                    return 0;
                }
                else if (first.param < second.param)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Sorts in place by position along vtDir: each point is projected onto a long line through
        /// the first point along vtDir, and its key is the distance from that line's far negative
        /// end, so larger keys lie further along vtDir and sideways offsets are ignored. Example:
        /// first point at the origin, vtDir (1,0,0), points (5,1,0) and (-2,0,0) get keys 1e9 + 5
        /// and 1e9 - 2, so (-2,0,0) comes first.
        /// </summary>
        public static void SortPointByDirect(List<XYZ> arPts, XYZ vtDir)
        {
            if (arPts.Count < 2)
                return;

            XYZ ptS0 = arPts.First() - vtDir * 1e9;
            XYZ ptE0 = arPts.First() + vtDir * 1e9;
            Line line1 = Line.CreateBound(ptS0, ptE0);

            List<PointSort> arSortPt = new List<PointSort>();
            for (int i = 0; i < arPts.Count; i++)
            {
                PointSort pS = new PointSort();
                pS.pt = arPts[i];
                XYZ intPt = line1.Project(arPts[i]).XYZPoint;
                if (intPt != null)
                {
                    pS.param = intPt.DistanceTo(ptS0);
                }
                else
                {
                    pS.param = 0;
                }
                arSortPt.Add(pS);
            }

            arSortPt.Sort(new MathUtil.PointComparer());
            arPts.Clear();
            for (int i = 0; i < arSortPt.Count; i++)
            {
                arPts.Add(arSortPt.ElementAt(i).pt);
            }
        }

        /// <summary>
        /// Builds new transformed copies in the same order; the input array is left as it was.
        /// </summary>
        public static CurveArray TransformCurves(CurveArray curves, Transform trf)
        {
            CurveArray newCurveArray = new CurveArray();
            foreach (Curve crv in curves)
            {
                newCurveArray.Append(crv.CreateTransformed(trf));
            }

            return newCurveArray;
        }

        /// <summary>
        /// angle is in degrees and converted to radians. Y is mixed into X by cos(angle) and into
        /// the new Y by sin(angle), and Z is added to the new Y while Z itself is kept. Example:
        /// angle 90 maps (1, 2, 3) to about (1, 5, 3), and angle 0 maps it to (3, 3, 3).
        /// </summary>
        public static XYZ TransformPointToShaftSide(XYZ point, double angle)
        {
            double x = point.X + point.Y * Math.Cos(angle / 180 * Math.PI);//转化为弧度
            double y = point.Y * Math.Sin(angle / 180 * Math.PI) + point.Z;
            double z = point.Z;
            return new XYZ(x, y, z);
        }

        public static CurveArray TranslateCurves(CurveArray curves, XYZ vector)
        {
            return TransformCurves(curves, Transform.CreateTranslation(vector));
        }

        /// <summary>
        /// With a non-zero norm, the components along norm are removed from the dot product so only
        /// in-plane parts count, and the sign comes from the cross product's component along norm,
        /// giving an anticlockwise angle about norm in [0, 2π); this is exact for a unit norm. With
        /// a zero norm the cross product's length is used instead, giving the unsigned angle in [0,
        /// π].
        /// </summary>
        public static double vecAngle(XYZ vec1, XYZ vec2, XYZ norm)
        {
            double length = vec1.DotProduct(vec2);

            double tmp;
            if (!norm.IsZeroLength())
            {
                tmp = vec1.DotProduct(norm);
                length -= tmp * vec2.DotProduct(norm);
            }

            XYZ crossvec = vec1.CrossProduct(vec2);
            double dAngle = Math.Atan2((!norm.IsZeroLength()) ? crossvec.DotProduct(norm) : crossvec.GetLength(), length);
            if (dAngle < 0.0) { dAngle += 2 * Math.PI; }
            return dAngle;
        }
        /// <summary>
        /// Splits vec into the part along another and the remainder; when another's squared length
        /// is 0.000001 or less, the along part is zero and the whole vector is across. Example: vec
        /// (3,4,0) against (2,0,0) gives along 6/4 × (2,0,0) = (3,0,0) and across (0,4,0).
        /// </summary>
        public static void vecDecompose(XYZ vec, XYZ another, out XYZ along, out XYZ across)
        {
            XYZ ptOrign = XYZ.Zero;
            double dDotAnother = another.DotProduct(another);
            if (dDotAnother > 0.000001)
                ptOrign = vec.DotProduct(another) / dDotAnother * another;
            else
                ptOrign = new XYZ(0, 0, 0);

            across = vec - ptOrign;
            along = ptOrign;

        }
        public static XYZ vecLinCom(double sa, XYZ a, double sb, XYZ b)
        {
            return new XYZ(sa * a.X + sb * b.X, sa * a.Y + sb * b.Y, sa * a.Z + sb * b.Z);
        }
        /// <summary>
        /// Zero vectors count as orthogonal to anything. Otherwise the squared dot must be below
        /// 0.0001 times the product of the squared lengths, i.e. the cosine under 0.01 in size,
        /// within about 0.01 radians of a right angle.
        /// </summary>
        public static bool vecsAreOrthogonal(XYZ a, XYZ b)
        {
            if (a.IsZeroLength() || b.IsZeroLength())
            {
                return true;
            }
            double dDot = a.DotProduct(b);
            if (dDot * dDot >= a.DotProduct(a) * 0.01 * b.DotProduct(b) * 0.01)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same test with a factor of 1e-12, so the cosine must be under 0.000001 in size.
        /// </summary>
        public static bool vecsAreOrthogonalExact(XYZ a, XYZ b)
        {
            if (a.IsZeroLength() || b.IsZeroLength())
            {
                return true;
            }
            double dDot = a.DotProduct(b);
            if (dDot * dDot >= a.DotProduct(a) * 0.000001 * b.DotProduct(b) * 0.000001)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns 0 when either vector is shorter than 0.000001 or the squared cosine is under
        /// 0.9999, that is more than about 0.01 radians from parallel; otherwise 1 for the same
        /// direction and -1 for opposite. bExact reports a squared cosine within 1e-12 of 1.
        /// Example: (1,0,0) and (-1,0.005,0) give a squared cosine of about 0.999975, so -1.
        /// </summary>
        public static int vecsAreParallel(XYZ a, XYZ b, out bool bExact)
        {
            double dEpsSq = 1e-12;
            bExact = false;

            double aLenSq = a.DotProduct(a);
            double aLenCmp = aLenSq;

            if (aLenSq < dEpsSq) { return (0); } //vec a is parallel any vec xyz

            double bLenSq = b.DotProduct(b);
            double bLenCmp = bLenSq;

            if (bLenSq < dEpsSq) { return (0); } //vec b is parallel any vec xyz

            double dot = a.DotProduct(b);
            double temp = dot / aLenCmp * (dot / bLenCmp);
            if (temp < 0.9999)
                return (0);
            bExact = (temp >= 1.0 - dEpsSq);

            if (dot <= 0.0)
            {
                return -1;
            }

            return 1;
        }
        /// <summary>
        /// Uses the squared sine instead, |a × b|² over both squared lengths, which must not exceed
        /// 1e-12, so the angle must be within about 0.000001 radians; the sign of the dot product
        /// then picks 1 or -1.
        /// </summary>
        public static int vecsAreParallelExact(XYZ a, XYZ b)
        {
            double dEpsSq = 1e-12;

            double aLenSq = a.DotProduct(a);
            double aLenCmp = aLenSq;

            if (aLenSq < dEpsSq) { return (0); } //vec a is parallel any vec xyz

            double bLenSq = b.DotProduct(b);
            double bLenCmp = bLenSq;

            if (bLenSq < dEpsSq) { return (0); } //vec b is parallel any vec xyz

            XYZ cross = a.CrossProduct(b);
            if ((cross.DotProduct(cross) / aLenCmp / bLenCmp) > dEpsSq)
                return (0);

            double dot = a.DotProduct(b);
            if (dot <= 0.0)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Scalar triple product v1 · (v2 × v3), the signed volume spanned by the three vectors; it
        /// is positive for a right-handed set.
        /// </summary>
        public static double vecVolume(XYZ v1, XYZ v2, XYZ v3)
        {
            return (v1[0] * (v2[1] * v3[2] - v2[2] * v3[1]) +
                    v1[1] * (v2[2] * v3[0] - v2[0] * v3[2]) +
                    v1[2] * (v2[0] * v3[1] - v2[1] * v3[0]));
        }
    }
}
