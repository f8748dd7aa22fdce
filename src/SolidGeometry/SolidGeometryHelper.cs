/*
 * Builds an extruded solid from the plan rectangle of a bounding box. Such solids are used to
 * filter elements that intersect them, either on a given collector or on a new collector limited
 * to one category.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SolidGeometry
{
    /// <summary>
    /// 实体几何辅助方法
    /// </summary>
    internal class SolidGeometryHelper
    {
        /// <summary>
        /// 根据包围盒创建拉伸实体
        /// </summary>
        /// <param name="doc">文档</param>
        /// <param name="box">包围盒</param>
        /// <param name="height">拉伸高度</param>
        /// <param name="levelZ">底面标高</param>
        /// <returns>拉伸实体</returns>
        public static Solid CreateOpeningSolid(Document doc, BoundingBoxXYZ box, double height, double levelZ)
        {
            Solid solid = null;
            // Only the box's X and Y extents are used, and Z becomes levelZ. For a box from
            // (0,0,5) to (2,3,9) with levelZ 1 and height 4, the solid spans z 1 to 5.
            XYZ point1 = new XYZ(box.Min.X, box.Min.Y, levelZ);
            XYZ point2 = new XYZ(box.Min.X, box.Max.Y, levelZ);
            XYZ point3 = new XYZ(box.Max.X, box.Max.Y, levelZ);
            XYZ point4 = new XYZ(box.Max.X, box.Min.Y, levelZ);
            CurveLoop curveLoop = new CurveLoop();
            curveLoop.Append(Line.CreateBound(point1, point2));
            curveLoop.Append(Line.CreateBound(point2, point3));
            curveLoop.Append(Line.CreateBound(point3, point4));
            curveLoop.Append(Line.CreateBound(point4, point1));
            List<CurveLoop> curveLoops = new List<CurveLoop>();
            curveLoops.Add(curveLoop);
            // The returned solid is transient geometry and is not added to the document.
            using (Transaction trans = new Transaction(doc, StringLookup.GetString(684)))
            {
                trans.Start();
                solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, XYZ.BasisZ, height);
                trans.Commit();
            }
            return solid;
        }

        /// <summary>
        /// 用实体过滤收集器
        /// </summary>
        public static FilteredElementCollector FilterBySolid(Document doc, Solid solid, FilteredElementCollector collector)
        {
            // The false flag means intersecting elements pass. The given collector itself is
            // narrowed and returned, and doc is not used.
            ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(solid, false);
            collector.WherePasses(filter);
            return collector;
        }

        /// <summary>
        /// 收集与实体相交的指定类别构件
        /// </summary>
        public static FilteredElementCollector CollectBySolidAndCategory(Document doc, Solid solid, BuiltInCategory category)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(solid, false);
            // Nothing is evaluated until the collector is enumerated.
            collector.OfCategory(category).WhereElementIsNotElementType().WherePasses(filter);
            return collector;
        }
    }
}
