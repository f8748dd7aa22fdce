/*
 * Supplies the geometry and record work behind opening generation. GetTransform underlies most of
 * it: GetBox, GetCurveLine and GetHostCurve use it to bring an element of the host or of a link
 * into the given document's coordinates, and GetOverlap, GetCrossPoints and
 * FindIntersectingElements build on those. FillOpeningParameters turns one crossing point into an
 * OpeningParameters set, and ApplyExtension and BuildOpening then move those values into a profile
 * and an opening record. The remaining methods maintain existing records, several of them reading
 * the static OpeningProfileBase.PublicPageData settings: refreshing host data, completing sizes,
 * converting round and square openings through CopyRecord, and recomputing axis and level text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Assist;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using HYRGeometry;

namespace ModelHelper
{
    /// <summary>
    /// 开洞几何辅助方法。Points, lines and boxes handed out are in the coordinates of the document
    /// passed in (the host model); elements of linked documents are mapped through their link
    /// instance. Lengths are in feet.
    /// </summary>
    internal static class GeometryHelper
    {
        /// <summary>
        /// 高度比较的容差（英尺）
        /// </summary>
        private const double Tolerance = 1e-3;

        #region 构件与坐标
        /// <summary>
        /// 文档中指定类别、包围盒与被剪切体包围盒相交的构件（被剪切体可在链接中）
        /// </summary>
        public static List<T> FindIntersectingElements<T>(Element cutElement, Document doc, BuiltInCategory category) where T : Element
        {
            List<T> result = new List<T>();
            XYZ min, max;
            // The cut element's box is taken into doc's coordinates; a document with no link tie
            // to the cut element's document (two different links) gives no hosts.
            if (!GetBox(cutElement, doc, out min, out max))
            {
                return result;
            }
            // The filter works on element bounding boxes only, so hosts are candidates by box;
            // FinalCollector.CreateOpenings then requires a real overlap through GetOverlap.
            BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(new Outline(min, max));
            foreach (Element element in new FilteredElementCollector(doc).OfCategory(category).WhereElementIsNotElementType().WherePasses(filter))
            {
                T t = element as T;
                // The cut element is dropped only when it is the same Id in the same document; an
                // element with that Id in another document stays. Elements not of type T are
                // skipped.
                if (t != null && !(element.Document == cutElement.Document && element.Id == cutElement.Id))
                {
                    result.Add(t);
                }
            }
            return result;
        }

        /// <summary>
        /// 被剪切体的中心线（主文档坐标）；没有定位线时为 null
        /// </summary>
        public static Line GetCurveLine(Element element, Document doc)
        {
            LocationCurve locationCurve = element.Location as LocationCurve;
            // A null transform means the element's document has no link tie to doc.
            Transform transform = GetTransform(element.Document, doc);
            if (locationCurve == null || locationCurve.Curve == null || transform == null)
            {
                return null;
            }
            // Only the two end points are mapped, so a curved location becomes its straight chord;
            // for example, a half circle from (0,0,0) to (10,0,0) gives the line between those
            // points.
            XYZ start = transform.OfPoint(locationCurve.Curve.GetEndPoint(0));
            XYZ end = transform.OfPoint(locationCurve.Curve.GetEndPoint(1));
            // Coincident end points can make no bound line, so null is returned instead.
            if (start.DistanceTo(end) < 1e-6)
            {
                return null;
            }
            return Line.CreateBound(start, end);
        }

        /// <summary>
        /// 构件包围盒（主文档坐标）；构件文档与 doc 无链接关系时返回 false
        /// </summary>
        public static bool GetBox(Element element, Document doc, out XYZ min, out XYZ max)
        {
            min = max = null;
            if (element == null)
            {
                return false;
            }
            // A null view asks for the element's model box.
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            Transform transform = GetTransform(element.Document, doc);
            if (box == null || transform == null)
            {
                return false;
            }
            double[] lower = { double.MaxValue, double.MaxValue, double.MaxValue };
            double[] upper = { double.MinValue, double.MinValue, double.MinValue };
            // Corner i takes Min or Max by its bits: bit 0 for X, bit 1 for Y, bit 2 for Z.
            XYZ[] bounds = { box.Min, box.Max };
            // All eight corners are mapped because, under a rotated link, the mapped Min and Max
            // are not the extremes. For example, i = 5 (binary 101) takes X from Max, Y from Min
            // and Z from Max.
            for (int i = 0; i < 8; i++)
            {
                XYZ corner = transform.OfPoint(new XYZ(bounds[i & 1].X, bounds[(i >> 1) & 1].Y, bounds[(i >> 2) & 1].Z));
                double[] coordinates = { corner.X, corner.Y, corner.Z };
                for (int k = 0; k < 3; k++)
                {
                    lower[k] = Math.Min(lower[k], coordinates[k]);
                    upper[k] = Math.Max(upper[k], coordinates[k]);
                }
            }
            // The result is the axis-aligned box in doc around the mapped corners, so it can be
            // larger than the element when the link is rotated.
            min = new XYZ(lower[0], lower[1], lower[2]);
            max = new XYZ(upper[0], upper[1], upper[2]);
            return true;
        }

        /// <summary>
        /// 两构件包围盒的重叠部分（主文档坐标）；不重叠或只是相接时返回 false
        /// </summary>
        public static bool GetOverlap(Element first, Element second, Document doc, out XYZ min, out XYZ max)
        {
            XYZ min1, max1, min2, max2;
            min = max = null;
            if (!GetBox(first, doc, out min1, out max1) || !GetBox(second, doc, out min2, out max2))
            {
                return false;
            }
            // On each axis the overlap runs from the larger minimum to the smaller maximum; min
            // and max are set even when the result is false.
            min = new XYZ(Math.Max(min1.X, min2.X), Math.Max(min1.Y, min2.Y), Math.Max(min1.Z, min2.Z));
            max = new XYZ(Math.Min(max1.X, max2.X), Math.Min(max1.Y, max2.Y), Math.Min(max1.Z, max2.Z));
            // Each extent must exceed the 1e-3 ft tolerance. Boxes spanning X 0 to 2 and 2 to 4
            // give extent 0 and false, and disjoint boxes give a negative extent.
            return max.X - min.X > Tolerance && max.Y - min.Y > Tolerance && max.Z - min.Z > Tolerance;
        }

        /// <summary>
        /// 墙、梁的定位线（主文档坐标）；没有定位线时为 null
        /// </summary>
        public static Curve GetHostCurve(Element host, Document doc)
        {
            // Floors are excluded up front, so a floor host has no curve and therefore no
            // direction in GetHostDirection.
            if (host == null || host is Floor)
            {
                return null;
            }
            LocationCurve locationCurve = host.Location as LocationCurve;
            Transform transform = GetTransform(host.Document, doc);
            if (locationCurve == null || locationCurve.Curve == null || transform == null)
            {
                return null;
            }
            // CreateTransformed returns a new curve and leaves the element's own location
            // untouched.
            return locationCurve.Curve.CreateTransformed(transform);
        }

        /// <summary>
        /// 墙、梁在点处的平面走向（单位向量）；楼板等没有定位线的宿主为 null
        /// </summary>
        public static XYZ GetHostDirection(Element host, Document doc, XYZ point)
        {
            Curve curve = GetHostCurve(host, doc);
            XYZ direction = null;
            // Only lines and arcs give a direction; any other curve type yields null.
            if (curve is Line)
            {
                direction = (curve as Line).Direction;
            }
            else if (curve is Arc)
            {
                // An arc wall runs along the tangent: square to the radius in plan.
                direction = XYZ.BasisZ.CrossProduct(point - (curve as Arc).Center);
            }
            if (direction == null)
            {
                return null;
            }
            // The vertical part is dropped, so a sloped beam gets its plan direction. For an arc
            // centred at the origin and the point (5,0,0), BasisZ × (5,0,0) = (0,5,0), which
            // normalises to (0,1,0).
            direction = new XYZ(direction.X, direction.Y, 0);
            // A host running straight up has no plan direction and is then treated like a floor.
            if (direction.GetLength() < 1e-9)
            {
                return null;
            }
            return direction.Normalize();
        }

        /// <summary>
        /// 被剪切体中心线穿过墙、梁的点，求法同套管命令（CmdCasingPipeAdd）：中心线压到宿主定位线的
        /// 高度，与定位线在平面上求交，再用过交点的竖直线回到中心线上取真实标高；不在宿主高度范围内的点舍去。
        /// </summary>
        public static List<XYZ> GetCrossPoints(Line cutLine, Element host, Document doc)
        {
            List<XYZ> points = new List<XYZ>();
            Curve hostCurve = GetHostCurve(host, doc);
            XYZ min, max;
            if (cutLine == null || hostCurve == null || !GetBox(host, doc, out min, out max))
            {
                return points;
            }
            // The height of the host curve's start point is the one plane used for the plan
            // intersection.
            double z = hostCurve.GetEndPoint(0).Z;
            XYZ p0 = cutLine.GetEndPoint(0);
            XYZ p1 = cutLine.GetEndPoint(1);
            XYZ q0 = new XYZ(p0.X, p0.Y, z);
            XYZ q1 = new XYZ(p1.X, p1.Y, z);
            // A vertical centre line has no length in plan: it crosses floors, not walls or beams.
            if (q0.DistanceTo(q1) < 1e-6)
            {
                return points;
            }
            // Only the end point is moved, since the start point already lies at z; arc hosts are
            // used as they are.
            if (hostCurve is Line)
            {
                // A sloped beam is laid flat too, so the plan crossing is found at one height.
                XYZ h0 = hostCurve.GetEndPoint(0);
                XYZ h1 = hostCurve.GetEndPoint(1);
                hostCurve = Line.CreateBound(h0, new XYZ(h1.X, h1.Y, z));
            }
            IntersectionResultArray results;
            // Any result other than Overlap means the two plan curves do not cross, so no point is
            // returned.
            if (Line.CreateBound(q0, q1).Intersect(hostCurve, out results) != SetComparisonResult.Overlap || results == null)
            {
                return points;
            }
            for (int i = 0; i < results.Size; i++)
            {
                IntersectionResultArray lifted;
                // The vertical line through each plan hit meets the original sloped centre line at
                // its true height. A cut from (0,0,0) to (10,0,10) across a wall on x = 5 hits the
                // plan at (5,0,z) and is lifted to (5,0,5); only the first lifted point is used.
                if (Line.CreateUnbound(results[i].XYZPoint, XYZ.BasisZ).Intersect(cutLine, out lifted) == SetComparisonResult.Overlap && lifted != null && lifted.Size > 0)
                {
                    XYZ point = lifted[0].XYZPoint;
                    // The lifted point is kept only when it lies within the host box's height,
                    // widened by the tolerance on both sides.
                    if (point.Z >= min.Z - Tolerance && point.Z <= max.Z + Tolerance)
                    {
                        points.Add(point);
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// 从 from 文档坐标到 to 文档坐标的变换（经链接实例）；两文档无链接关系时为 null
        /// </summary>
        public static Transform GetTransform(Document from, Document to)
        {
            // This is a reference comparison: the same document object gives the identity
            // transform.
            if (from == to)
            {
                return Transform.Identity;
            }
            // A link placed inside to maps that link's coordinates to to's coordinates directly;
            // with several instances of the same link, the first one found is used.
            foreach (RevitLinkInstance link in new FilteredElementCollector(to).OfClass(typeof(RevitLinkInstance)))
            {
                if (link.GetLinkDocument() == from)
                {
                    return link.GetTotalTransform();
                }
            }
            // Otherwise to may itself be a link placed in from, and the inverse of that placement
            // maps the other way. Two documents linked only through a third model give null.
            foreach (RevitLinkInstance link in new FilteredElementCollector(from).OfClass(typeof(RevitLinkInstance)))
            {
                if (link.GetLinkDocument() == to)
                {
                    return link.GetTotalTransform().Inverse;
                }
            }
            return null;
        }

        /// <summary>
        /// 在文档及其链接中按 UniqueId 查找构件
        /// </summary>
        private static Element FindElement(Document doc, string uniqueId)
        {
            if (doc == null || string.IsNullOrEmpty(uniqueId))
            {
                return null;
            }
            // The document itself is searched first; links are searched only while nothing has
            // been found, so the first link holding the UniqueId wins.
            Element element = doc.GetElement(uniqueId);
            foreach (RevitLinkInstance link in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)))
            {
                if (element == null && link.GetLinkDocument() != null)
                {
                    element = link.GetLinkDocument().GetElement(uniqueId);
                }
            }
            return element;
        }
        #endregion

        #region 开洞参数
        /// <summary>
        /// 楼板开洞参数，见 Element 宿主的重载
        /// </summary>
        public static bool FillOpeningParameters(ref DbOpeningBase dbOpening, ref OpeningData.OpeningParameters parameters, XYZ point, Floor floor, Element cutElement, List<PointSort> pointSorts, FloorPageSettings floorPageData, Document doc)
        {
            // The cast to Element selects the general overload; without it the call would resolve
            // to this method again.
            return FillOpeningParameters(ref dbOpening, ref parameters, point, (Element)floor, cutElement, pointSorts, floorPageData, doc);
        }

        /// <summary>
        /// 填写一个穿越点的开洞参数（墙、梁、楼板宿主）：被剪切体尺寸、平面转角、宿主厚度、被剪切体与宿主的 Id，
        /// X/Y 向轴网定位，所在楼层（PointSort 中不高于该点的最高标高名），位置、穿越方向与洞口宽度方向。
        /// 点无法定位（没有点、宿主或标高）时返回 false。
        /// </summary>
        public static bool FillOpeningParameters(ref DbOpeningBase dbOpening, ref OpeningData.OpeningParameters parameters, XYZ point, Element host, Element cutElement, List<PointSort> pointSorts, FloorPageSettings floorPageData, Document doc)
        {
            // pointSorts must be non-empty because GetLevelName reads from it at the end.
            if (dbOpening == null || parameters == null || point == null || host == null || cutElement == null || pointSorts == null || pointSorts.Count == 0)
            {
                return false;
            }
            // Reset clears values left from an earlier point. Fields not filled below, such as the
            // cut size when nothing overlaps, keep their reset values.
            parameters.Reset();
            parameters.Origin = point;
            parameters.CutObjectType = GetCutObject(cutElement);
            parameters.HostObjectType = GetHostObject(dbOpening);
            parameters.Speciality = GetSpeciality(cutElement);

            // Directions: the cut runs along its centre line (a body without one runs across the
            // host); the opening's width runs along a wall or beam, or at the plan angle in a floor.
            XYZ hostDirection = GetHostDirection(host, doc, point);
            Line line = GetCurveLine(cutElement, doc);
            if (line != null)
            {
                parameters.Direction = line.Direction.Normalize();
            }
            else if (hostDirection == null)
            {
                parameters.Direction = XYZ.BasisZ;
            }
            else
            {
                // Crossing a straight wall along X, hostDirection (1,0,0) gives BasisZ × (1,0,0) =
                // (0,1,0), square to the wall in plan.
                parameters.Direction = XYZ.BasisZ.CrossProduct(hostDirection).Normalize();
            }
            XYZ flat = new XYZ(parameters.Direction.X, parameters.Direction.Y, 0);
            parameters.PlanAngle = 0;
            if (flat.GetLength() >= 1e-6)
            {
                // AngleOnPlaneTo measures counter-clockwise about Z from the X axis, in the range
                // 0 to 2π; a vertical direction has no plan part and keeps angle 0.
                parameters.PlanAngle = XYZ.BasisX.AngleOnPlaneTo(flat, XYZ.BasisZ);
            }
            // In a floor the width follows the plan angle; for example, a vertical pipe gives
            // angle 0 and a width along (1,0,0).
            parameters.ProfileDirection = hostDirection ?? new XYZ(Math.Cos(parameters.PlanAngle), Math.Sin(parameters.PlanAngle), 0);

            // Cut size: a round section gives its diameter; rectangles their height and width;
            // other bodies the size, in the opening's plane, of the part of their box inside the
            // host's box.
            MEPCurve mepCurve = cutElement as MEPCurve;
            XYZ min, max;
            if (mepCurve != null && IsRoundSection(cutElement))
            {
                // A round section stores its diameter as height and width too, so later checks for
                // a square see equal sides.
                parameters.CutDiameter = parameters.CutHeight = parameters.CutWidth = mepCurve.Diameter;
            }
            else if (mepCurve != null)
            {
                parameters.CutHeight = mepCurve.Height;
                parameters.CutWidth = mepCurve.Width;
            }
            else if (GetOverlap(cutElement, host, doc, out min, out max))
            {
                XYZ size = max - min;
                XYZ widthDirection = parameters.ProfileDirection;
                // The overlap size is projected onto the width direction. An overlap of (2,0.5,3)
                // in a wall along X gives width 2 and height 3; in a floor with width along X,
                // width is the X size and height the Y size.
                parameters.CutWidth = Math.Abs(size.X * widthDirection.X) + Math.Abs(size.Y * widthDirection.Y);
                if (hostDirection != null)
                {
                    parameters.CutHeight = size.Z;
                }
                else
                {
                    parameters.CutHeight = Math.Abs(size.X * widthDirection.Y) + Math.Abs(size.Y * widthDirection.X);
                }
            }

            // IntegerValue is the element's Id within its own document, which may be a link.
            parameters.CutElementId = cutElement.Id.IntegerValue.ToString();
            parameters.CutUniqueId = cutElement.UniqueId;
            parameters.HostUniqueId = host.UniqueId;
            // HostWidth and Thickness both receive the same host thickness.
            parameters.HostWidth = parameters.Thickness = GetHostThickness(host, doc);
            string axisX, axisY;
            // With no matching grids, both axis texts stay empty.
            GetAxisText(point, doc, out axisX, out axisY);
            parameters.AxisX = axisX;
            parameters.AxisY = axisY;
            // A floor opening belongs to the level at the floor's top.
            double z = point.Z;
            if (host is Floor && GetBox(host, doc, out min, out max))
            {
                // For example, a floor box from 9.5 to 10 with the point at 9.7 and levels at 0
                // and 10 gives z = 10, so the opening takes the level at 10 rather than 0.
                z = Math.Max(z, max.Z);
            }
            parameters.FloorPlan = GetLevelName(z, pointSorts);
            return true;
        }

        /// <summary>
        /// 写入位置、方向、穿越厚度和洞口尺寸（被剪切体尺寸两侧各加外扩 parameters.ExtendDist，英尺，"宽X高" 或 "直径"）
        /// </summary>
        public static void ApplyExtension(ref OpeningProfileBase profile, OpeningData.OpeningParameters parameters)
        {
            profile.m_position = parameters.Origin;
            profile.m_directionCutObj = parameters.Direction;
            profile.m_directionProfile = parameters.ProfileDirection;
            profile.m_dPenetrationThickness = parameters.Thickness;
            // The extension applies on both sides; a cut of 1 by 0.5 with ExtendDist 0.1 gives
            // "1.2X0.7".
            double extend = 2 * parameters.ExtendDist;
            if (profile is OpeningProfileRect)
            {
                OpeningProfileRect rect = profile as OpeningProfileRect;
                // The "X" separator is the one TryParsePoleSize splits on.
                profile.m_dPoleSize = (rect.m_cutWidth + extend) + "X" + (rect.m_cutHeight + extend);
            }
            else if (profile is OpeningProfileCircle)
            {
                // Round-trip "R" formatting keeps the full double, so the text parses back to the
                // same value.
                profile.m_dPoleSize = ((profile as OpeningProfileCircle).m_dCutDiameter + extend).ToString("R");
            }
        }

        /// <summary>
        /// 由开洞参数和轮廓生成开洞记录（新 GUID，专业名取设置中的 strPoleType）
        /// </summary>
        public static void BuildOpening(OpeningData.OpeningParameters parameters, ref DbOpeningBase dbOpening, OpeningProfileBase profile)
        {
            // The profile is stored by reference and each call sets a fresh GUID, so building the
            // same record twice gives two different identities.
            dbOpening.m_profile = profile;
            // The specialty text comes from the shared settings, not from parameters.
            dbOpening.m_strSpecialty = OpeningProfileBase.PublicPageData.strPoleType;
            dbOpening.m_dHostWidth = parameters.HostWidth;
            dbOpening.m_eCutObject = parameters.CutObjectType;
            dbOpening.m_eHostObject = parameters.HostObjectType;
            dbOpening.m_eSpeciality = parameters.Speciality;
            dbOpening.m_strAxisX = parameters.AxisX;
            dbOpening.m_strAxisY = parameters.AxisY;
            dbOpening.m_strCutElementId = parameters.CutElementId;
            dbOpening.m_strCutUniqueId = parameters.CutUniqueId;
            dbOpening.m_strFloorPlan = parameters.FloorPlan;
            dbOpening.m_strGuid = Guid.NewGuid().ToString();
            dbOpening.m_strHostUniqueId = parameters.HostUniqueId;
        }

        /// <summary>
        /// 按记录中的被剪切体（m_strCutUniqueId）与宿主（m_strHostUniqueId）刷新被剪切体类型、专业、载体类型和宿主厚度
        /// </summary>
        public static void UpdateHostInfo(ref DbOpeningBase dbOpening, Document doc)
        {
            // When the cut element or host no longer exists in doc or its links, the stored type,
            // specialty or host width stays as it was.
            Element cutElement = FindElement(doc, dbOpening.m_strCutUniqueId);
            if (cutElement != null)
            {
                dbOpening.m_eCutObject = GetCutObject(cutElement);
                dbOpening.m_eSpeciality = GetSpeciality(cutElement);
            }
            Element host = FindElement(doc, dbOpening.m_strHostUniqueId);
            if (host != null)
            {
                dbOpening.m_dHostWidth = GetHostThickness(host, doc);
            }
            // The host object kind depends only on the record's class and is refreshed in every
            // case.
            dbOpening.m_eHostObject = GetHostObject(dbOpening);
        }

        /// <summary>
        /// 矩形洞口生成前补齐轮廓的长度参数：洞口宽、高（m_dPoleSize）与穿越厚度
        /// </summary>
        public static void AddProfileLengthPara(DbOpeningBase source, ref DbOpeningBase result, Document doc)
        {
            // result is the same object as source, so the changes below also show in source.
            result = source;
            OpeningProfileRect rect = source.m_profile as OpeningProfileRect;
            if (rect == null)
            {
                return;
            }
            double width, height;
            // An unparsable size is replaced by the plain cut size, without any extension.
            if (!TryParsePoleSize(rect.m_dPoleSize, out width, out height))
            {
                rect.m_dPoleSize = rect.m_cutWidth + "X" + rect.m_cutHeight;
            }
            if (rect.m_dPenetrationThickness <= 0)
            {
                Element host = FindElement(doc, source.m_strHostUniqueId);
                // A stored positive host width is preferred; if the host cannot be found, the
                // stored width is used even when it is 0.
                if (source.m_dHostWidth > 0 || host == null)
                {
                    rect.m_dPenetrationThickness = source.m_dHostWidth;
                }
                else
                {
                    rect.m_dPenetrationThickness = GetHostThickness(host, doc);
                }
            }
        }

        /// <summary>
        /// 洞口的宽、高（英尺）：取 m_dPoleSize，无法解析时取被剪切体尺寸
        /// </summary>
        public static void GetOpeningExtent(DbOpeningBase dbOpening, out double width, out double height)
        {
            // The profile must be non-null here. A parsed size wins, and a single number gives
            // equal width and height.
            if (TryParsePoleSize(dbOpening.m_profile.m_dPoleSize, out width, out height))
            {
                return;
            }
            OpeningProfileRect rect = dbOpening.m_profile as OpeningProfileRect;
            OpeningProfileCircle circle = dbOpening.m_profile as OpeningProfileCircle;
            // A profile that is neither a rectangle nor a circle leaves both values at the 0 set
            // by TryParsePoleSize.
            if (rect != null)
            {
                width = rect.m_cutWidth;
                height = rect.m_cutHeight;
            }
            else if (circle != null)
            {
                width = height = circle.m_dCutDiameter;
            }
        }

        /// <summary>
        /// 解析 "宽X高" 或 "直径"（英尺）
        /// </summary>
        private static bool TryParsePoleSize(string poleSize, out double width, out double height)
        {
            width = height = 0;
            if (string.IsNullOrEmpty(poleSize))
            {
                return false;
            }
            // Only an upper-case X splits. "1.2X0.7" gives 1.2 and 0.7, "0.5" gives 0.5 for both,
            // and "1X2X3" fails.
            string[] parts = poleSize.Split('X');
            return (parts.Length == 1 || parts.Length == 2) && double.TryParse(parts[0], out width) && double.TryParse(parts[parts.Length - 1], out height);
        }
        #endregion

        #region 定位、转换、预览
        /// <summary>
        /// 按开洞位置重算 X/Y 向轴网定位（最近的轴网名及偏移 mm）；文档没有相应轴网时保留原值
        /// </summary>
        public static void SetDimension(ref DbOpeningBase dbOpening, Document doc)
        {
            if (dbOpening == null || dbOpening.m_profile == null || dbOpening.m_profile.m_position == null)
            {
                return;
            }
            string axisX, axisY;
            GetAxisText(dbOpening.m_profile.m_position, doc, out axisX, out axisY);
            // Only a non-empty text replaces the stored one, so a document without grids in one
            // direction keeps that direction's old text.
            if (axisX.Length > 0)
            {
                dbOpening.m_strAxisX = axisX;
            }
            if (axisY.Length > 0)
            {
                dbOpening.m_strAxisY = axisY;
            }
        }

        /// <summary>
        /// 圆洞与方洞互转。checkTrans 为 1 时直径不小于 transValue（mm）的圆洞转为边长等于直径的方洞；
        /// checkTrans 为 0 时由圆转来的方洞（圆截面被剪切体、宽高相等）转回圆洞。
        /// 转换时 copy 为新记录并返回 true；不需转换时 copy 即 source，返回 false。
        /// </summary>
        public static bool copyDbo(DbOpeningBase source, ref DbOpeningBase copy, Document doc)
        {
            // copy starts as source, so a false result leaves the caller holding the unchanged
            // record.
            copy = source;
            if (source == null || source.m_profile == null)
            {
                return false;
            }
            OpeningProfileCircle circle = source.m_profile as OpeningProfileCircle;
            OpeningProfileRect rect = source.m_profile as OpeningProfileRect;
            double width, height, limit;
            GetOpeningExtent(source, out width, out height);
            OpeningProfileBase profile;
            if (OpeningProfileBase.PublicPageData.checkTrans == 1 && circle != null)
            {
                // transValue is in mm and is converted to feet before comparing; "300" is about
                // 0.984 ft, so a diameter of 1 ft converts and 0.8 ft does not. A text that does
                // not parse stops the conversion.
                if (!double.TryParse(OpeningProfileBase.PublicPageData.transValue, out limit) || !Geometry.Lessthan_Or_Equal(AssistFunc.mmToFeet(limit), circle.m_dCutDiameter))
                {
                    return false;
                }
                OpeningProfileRect square = new OpeningProfileRect();
                // The square's cut size is the diameter, while its pole size uses the opening
                // width from GetOpeningExtent, which may include an extension.
                square.m_cutWidth = square.m_cutHeight = circle.m_dCutDiameter;
                square.m_cutElement = circle.m_cutElement;
                XYZ profileDirection = source.m_profile.m_directionProfile;
                // A profile direction pointing straight up has no plan angle, so the square keeps
                // its default angle.
                if (profileDirection != null && Math.Abs(profileDirection.Z) <= 1 - 1e-9)
                {
                    square.m_angle = XYZ.BasisX.AngleOnPlaneTo(new XYZ(profileDirection.X, profileDirection.Y, 0), XYZ.BasisZ);
                }
                square.m_dPoleSize = width.ToString("R") + "X" + width.ToString("R");
                profile = square;
            }
            // Ducts through floors are rectangular from the start (MepFloorOpeningCreator), so a
            // square floor opening is taken as converted only when a pipe cuts it.
            else if (OpeningProfileBase.PublicPageData.checkTrans == 0 && rect != null && IsRoundSection(rect.m_cutElement)
                && (rect.m_cutElement is Pipe || !(source is DbRectFloorOpening)) && Math.Abs(rect.m_cutWidth - rect.m_cutHeight) < 1e-6)
            {
                OpeningProfileCircle round = new OpeningProfileCircle();
                // Equal sides were checked above within 1e-6, so the height serves as the
                // diameter.
                round.m_dCutDiameter = rect.m_cutHeight;
                round.m_cutElement = rect.m_cutElement;
                round.m_dPoleSize = width.ToString("R");
                profile = round;
            }
            else
            {
                return false;
            }
            DbOpeningBase result;
            // Each record kind maps to the opposite shape on the same host kind; any other kind
            // stays unconverted.
            if (source is DbCircleWallOpening)
            {
                result = new DbRectWallOpening();
            }
            else if (source is DbRectWallOpening)
            {
                result = new DbCircleWallOpening();
            }
            else if (source is DbCircleFloorOpening)
            {
                result = new DbRectFloorOpening();
            }
            else if (source is DbRectFloorOpening)
            {
                result = new DbCircleFloorOpening();
            }
            else if (source is DbCircleBeamOpening)
            {
                result = new DbRectBeamOpening();
            }
            else if (source is DbRectBeamOpening)
            {
                result = new DbCircleBeamOpening();
            }
            else
            {
                return false;
            }
            // CopyRecord carries over the old host kind, so it is recomputed from the new record's
            // class right after.
            CopyRecord(source, result, profile);
            result.m_eHostObject = GetHostObject(result);
            copy = result;
            return true;
        }

        /// <summary>
        /// 把记录的数据和轮廓的位置、方向、厚度复制到另一记录（新 GUID，新轮廓 profile）
        /// </summary>
        public static void CopyRecord(DbOpeningBase source, DbOpeningBase target, OpeningProfileBase profile)
        {
            // The new profile takes the source profile's position, directions and thickness; the
            // size fields it already holds are kept.
            profile.m_position = source.m_profile.m_position;
            profile.m_directionCutObj = source.m_profile.m_directionCutObj;
            profile.m_directionProfile = source.m_profile.m_directionProfile;
            profile.m_dPenetrationThickness = source.m_profile.m_dPenetrationThickness;
            target.m_profile = profile;
            target.m_eCutObject = source.m_eCutObject;
            target.m_eHostObject = source.m_eHostObject;
            target.m_eSpeciality = source.m_eSpeciality;
            target.m_eOpeningState = source.m_eOpeningState;
            target.m_idModelGroup = source.m_idModelGroup;
            target.m_dHostWidth = source.m_dHostWidth;
            // The target gets its own GUID, while cut and host ids, texts, state and preview group
            // are carried over.
            target.m_strGuid = Guid.NewGuid().ToString();
            target.m_strCutElementId = source.m_strCutElementId;
            target.m_strCutUniqueId = source.m_strCutUniqueId;
            target.m_strHostUniqueId = source.m_strHostUniqueId;
            target.m_strSpecialty = source.m_strSpecialty;
            target.m_strAxisX = source.m_strAxisX;
            target.m_strAxisY = source.m_strAxisY;
            target.m_strFloorPlan = source.m_strFloorPlan;
            target.m_strRemark = source.m_strRemark;
            target.m_strDesignDate = source.m_strDesignDate;
            target.m_strDesignUser = source.m_strDesignUser;
            target.m_strOpeningNumber = source.m_strOpeningNumber;
            target.m_strOpeningName = source.m_strOpeningName;
        }

        /// <summary>
        /// 删除开洞的预览构件（若仍存在）
        /// </summary>
        public static void DeleteModelGroup(Document doc, ElementId modelGroupId)
        {
            // InvalidElementId means the record has no preview.
            if (doc == null || modelGroupId == null || modelGroupId == ElementId.InvalidElementId)
            {
                return;
            }
            Element element = doc.GetElement(modelGroupId);
            // An element that is already deleted leaves nothing to remove.
            if (element == null || !element.IsValidObject)
            {
                return;
            }
            // The method starts its own transaction, so it must be called while no transaction is
            // open on doc.
            using (Transaction transaction = new Transaction(doc, "删除预览"))
            {
                transaction.Start();
                doc.Delete(modelGroupId);
                transaction.Commit();
            }
        }

        /// <summary>
        /// 构件所在楼层名：构件的标高，没有时取不高于构件底部的最高标高；构件为 null 时不变
        /// </summary>
        public static void GetFloorPlanFromElement(Element element, ref string floorPlan)
        {
            if (element == null)
            {
                return;
            }
            Level level = null;
            if (element.LevelId != null && element.LevelId != ElementId.InvalidElementId)
            {
                // The element's own level comes first and is read from the element's document,
                // which may be a link.
                level = element.Document.GetElement(element.LevelId) as Level;
            }
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (level == null && box != null)
            {
                List<Level> levels = new FilteredElementCollector(element.Document).OfClass(typeof(Level)).Cast<Level>().OrderBy(candidate => candidate.Elevation).ToList();
                // Levels at 0, 10 and 20 with the box bottom at 12 give the level at 10; a bottom
                // at -3 falls back to the lowest level, 0.
                level = levels.LastOrDefault(candidate => candidate.Elevation <= box.Min.Z + Tolerance) ?? levels.FirstOrDefault();
            }
            // With neither a level nor a box, floorPlan is left unchanged.
            if (level != null)
            {
                floorPlan = level.Name;
            }
        }
        #endregion

        #region 分类
        /// <summary>
        /// 圆截面：水管，及端部连接件为圆形的风管、线管
        /// </summary>
        public static bool IsRoundSection(Element element)
        {
            MEPCurve mepCurve = element as MEPCurve;
            // Pipes count as round without looking at their connectors.
            if (element is Pipe)
            {
                return true;
            }
            // Cable trays and elements without a connector manager are never round.
            if (mepCurve == null || element is CableTray || mepCurve.ConnectorManager == null)
            {
                return false;
            }
            foreach (Connector connector in mepCurve.ConnectorManager.Connectors)
            {
                // The first End connector decides; a curve with no End connector is not round.
                if (connector.ConnectorType == ConnectorType.End)
                {
                    return connector.Shape == ConnectorProfileType.Round;
                }
            }
            return false;
        }

        /// <summary>
        /// 被剪切体类型：风管、水管、桥架、线管，其余为异形矩形
        /// </summary>
        private static ECutObject GetCutObject(Element cutElement)
        {
            if (cutElement is Duct)
            {
                return ECutObject.Duct;
            }
            if (cutElement is Pipe)
            {
                return ECutObject.Pipe;
            }
            if (cutElement is CableTray)
            {
                return ECutObject.CableTray;
            }
            if (cutElement is Conduit)
            {
                return ECutObject.Conduit;
            }
            // Masses and equipment, which are not MEP curves, fall to 异形矩形.
            return ECutObject.异形矩形;
        }

        /// <summary>
        /// 提资专业：风管、机械设备为暖通，水管为给排水，桥架、线管为电气，其余（体量）为建筑
        /// </summary>
        private static ESpeciality GetSpeciality(Element cutElement)
        {
            // Mechanical equipment is grouped with ducts; masses and any other element become
            // Building.
            if (cutElement is Duct || (cutElement is FamilyInstance && cutElement.Category != null && cutElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_MechanicalEquipment))
            {
                return ESpeciality.Duct;
            }
            if (cutElement is Pipe)
            {
                return ESpeciality.Water;
            }
            if (cutElement is CableTray || cutElement is Conduit)
            {
                return ESpeciality.Elec;
            }
            return ESpeciality.Building;
        }

        /// <summary>
        /// 载体类型：按记录的类别（墙、楼板、梁上的方洞或圆洞）；其他记录保留原值，未设时为其他物体
        /// </summary>
        private static EHostObject GetHostObject(DbOpeningBase dbOpening)
        {
            if (dbOpening is DbRectWallOpening)
            {
                return EHostObject.eWallOpening;
            }
            if (dbOpening is DbCircleWallOpening)
            {
                return EHostObject.eCWallOpening;
            }
            if (dbOpening is DbRectFloorOpening)
            {
                return EHostObject.eFloorOpening;
            }
            if (dbOpening is DbCircleFloorOpening)
            {
                return EHostObject.eCFloorOpening;
            }
            if (dbOpening is DbRectBeamOpening || dbOpening is DbCircleBeamOpening)
            {
                // Beam records of both shapes share ePFloorOpening.
                return EHostObject.ePFloorOpening;
            }
            // Other classes keep their stored kind, with None replaced by 其他物体.
            if (dbOpening.m_eHostObject == EHostObject.None)
            {
                return EHostObject.其他物体;
            }
            return dbOpening.m_eHostObject;
        }

        /// <summary>
        /// 宿主厚度：墙类型宽度；楼板厚度参数；梁类型的 "厚度" 参数；否则取包围盒横向尺寸
        /// </summary>
        private static double GetHostThickness(Element host, Document doc)
        {
            Wall wall = host as Wall;
            if (wall != null && wall.WallType != null)
            {
                return wall.WallType.Width;
            }
            FamilyInstance instance = host as FamilyInstance;
            Parameter parameter = null;
            if (host is Floor)
            {
                parameter = host.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
            }
            else if (instance != null && instance.Symbol != null)
            {
                // Family instances other than walls and floors read the type's "厚度" parameter.
                parameter = instance.Symbol.LookupParameter("厚度");
            }
            // A parameter that is missing, not a double or not positive falls back to the box.
            if (parameter != null && parameter.StorageType == StorageType.Double && parameter.AsDouble() > 0)
            {
                return parameter.AsDouble();
            }
            XYZ min, max;
            if (!GetBox(host, doc, out min, out max))
            {
                // No box, for example when there is no link tie to doc, gives 0.
                return 0;
            }
            XYZ size = max - min;
            XYZ hostDirection = GetHostDirection(host, doc, (min + max) / 2);
            if (hostDirection == null)
            {
                // Without a plan direction, as for a floor, the box height is the thickness.
                return size.Z;
            }
            // The box size is projected on the plan normal; a wall along X with box size
            // (10,0.8,3) gives 0.8.
            return Math.Abs(size.X * hostDirection.Y) + Math.Abs(size.Y * hostDirection.X);
        }

        /// <summary>
        /// 不高于 z 的最高标高名；z 低于所有标高时取最低标高
        /// </summary>
        private static string GetLevelName(double z, List<PointSort> pointSorts)
        {
            PointSort below = null;
            PointSort lowest = null;
            foreach (PointSort pointSort in pointSorts)
            {
                // The tolerance lets a point just under a level count as on it; with levels 0, 10
                // and 20, z = 9.9995 gives the level at 10.
                if (pointSort.Elevation <= z + Tolerance && (below == null || pointSort.Elevation > below.Elevation))
                {
                    below = pointSort;
                }
                if (lowest == null || pointSort.Elevation < lowest.Elevation)
                {
                    lowest = pointSort;
                }
            }
            // A point below every level takes the lowest one; pointSorts must be non-empty, as
            // FillOpeningParameters ensures.
            return (below ?? lowest).Name;
        }

        /// <summary>
        /// 轴网定位：沿 Y 的轴网给 X 向定位，沿 X 的轴网给 Y 向定位，取最近的轴网，文字为 "轴网名+偏移mm"（偏移向 +X/+Y 为正）
        /// </summary>
        private static void GetAxisText(XYZ point, Document doc, out string axisX, out string axisY)
        {
            axisX = axisY = string.Empty;
            double bestX = double.MaxValue;
            double bestY = double.MaxValue;
            foreach (Grid grid in new FilteredElementCollector(doc).OfClass(typeof(Grid)))
            {
                // Only straight grids are used; arc grids are skipped.
                Line line = grid.Curve as Line;
                if (line == null)
                {
                    continue;
                }
                XYZ direction = line.Direction;
                // A grid at exactly 45° counts as running along Y.
                bool alongY = Math.Abs(direction.Y) >= Math.Abs(direction.X);
                // The normal is the direction turned clockwise in plan, then flipped to point
                // toward +X for grids along Y and toward +Y for grids along X, so offsets are
                // positive on those sides.
                XYZ normal = new XYZ(direction.Y, -direction.X, 0).Normalize();
                if ((alongY && normal.X < 0) || (!alongY && normal.Y < 0))
                {
                    normal = -normal;
                }
                // This is the signed distance in feet from the grid line to the point.
                double offset = (point - line.GetEndPoint(0)).DotProduct(normal);
                string sign = "+";
                if (offset < 0)
                {
                    sign = "-";
                }
                // Grid A along Y through x = 0 and a point at x = 1 ft give an offset of 304.8 mm,
                // rounded to "A+305".
                string text = grid.Name + sign + Math.Round(AssistFunc.feetToMM(Math.Abs(offset)));
                // The nearest grid of each group wins; a grid tied with the current best does not
                // replace it.
                if (alongY && Math.Abs(offset) < bestX)
                {
                    bestX = Math.Abs(offset);
                    axisX = text;
                }
                else if (!alongY && Math.Abs(offset) < bestY)
                {
                    bestY = Math.Abs(offset);
                    axisY = text;
                }
            }
        }
        #endregion
    }
}
