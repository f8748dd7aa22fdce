/*
 * Merges nearby openings on the same host into single rectangular composite openings, editing the
 * caller's linked list in place. Openings are grouped by host unique id. Within each group, every
 * opening's centre and half size are projected onto two axes taken from the group's first opening.
 * Any pair whose gaps along both axes are within the tolerance is joined by union-find, so each
 * connected cluster becomes one bounding rectangle. Each composite is inserted before its first
 * member's node, the members' previews and nodes are removed, and CreatePreview builds the
 * composite's preview in m_uiDoc's document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Assist;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using ModelHelper;

namespace BraleTec.Composite
{
    /// <summary>
    /// 合成开口
    /// </summary>
    public class CompositeHandle
    {
        /// <summary>
        /// 当前文档
        /// </summary>
        private UIDocument m_uiDoc;

        /// <summary>
        /// Only the Document of this UIDocument is used, both for deleting member previews and for
        /// building composite previews.
        /// </summary>
        public CompositeHandle(UIDocument uiDoc)
        {
            m_uiDoc = uiDoc;
        }

        /// <summary>
        /// 把同一宿主（m_strHostUniqueId 相同）上彼此边缘间距不大于 combineTolerance（mm）的未创建开口合成一个
        /// DbCompositeOpening，其矩形轮廓覆盖这些开口（含外扩）。间距在宿主平面内沿洞口宽、高两个方向量，可以传递
        /// （A 近 B、B 近 C 则三者合成）。合成记录放在第一个被合成开口的位置，被合成的开口移出链表并删除其预览，
        /// 合成记录生成新预览。有合成时 bAddOpening 为 true。
        /// </summary>
        public void CompositeDbOpening(ref LinkedList<DbOpeningBase> dbOpenings, ref bool bAddOpening)
        {
            // TryParse leaves 0 when the tolerance is not a number.
            double tolerance;
            // The value is typed in millimetres and converted so it can be compared with positions
            // in model units. Zero merges only touching or overlapping openings, and a negative
            // value requires overlap.
            if (double.TryParse(OpeningProfileBase.PublicPageData.combineTolerance, out tolerance))
            {
                tolerance = AssistFunc.mmToFeet(tolerance);
            }
            // Null entries, entries missing a profile, position or host id, and entries in any
            // state other than Exist are never merged and stay in the list untouched.
            List<DbOpeningBase> candidates = dbOpenings.Where(opening => opening != null && opening.m_profile != null && opening.m_profile.m_position != null
                && !string.IsNullOrEmpty(opening.m_strHostUniqueId) && opening.m_eOpeningState == EOpeningState.Exist).ToList();
            foreach (IGrouping<string, DbOpeningBase> group in candidates.GroupBy(opening => opening.m_strHostUniqueId))
            {
                List<DbOpeningBase> items = group.ToList();
                if (items.Count < 2)
                {
                    continue;
                }
                // The host plane's axes come from the first opening: the width axis along its
                // width, the height axis across it in a floor, or vertical in a wall or beam.
                XYZ widthAxis = items[0].m_profile.m_directionProfile;
                // The first opening's direction is flattened onto the XY plane. If it is null or
                // vertical, meaning its horizontal length is below 1e-6, the X axis is used
                // instead.
                if (widthAxis == null || new XYZ(widthAxis.X, widthAxis.Y, 0).GetLength() < 1e-6)
                {
                    widthAxis = XYZ.BasisX;
                }
                else
                {
                    widthAxis = new XYZ(widthAxis.X, widthAxis.Y, 0).Normalize();
                }
                XYZ heightAxis = XYZ.BasisZ;
                // In floors the height axis is horizontal and perpendicular to the width axis; for
                // example, width axis X gives Z × X = Y. In all other hosts it stays vertical.
                if (items[0].m_eHostObject == EHostObject.eFloorOpening || items[0].m_eHostObject == EHostObject.eCFloorOpening)
                {
                    heightAxis = XYZ.BasisZ.CrossProduct(widthAxis).Normalize();
                }
                // Each opening's centre and half size along the two axes.
                int count = items.Count;
                double[] widthCenters = new double[count], heightCenters = new double[count], halfWidths = new double[count], halfHeights = new double[count];
                // This is the union-find forest, where every opening starts as its own root.
                int[] parent = Enumerable.Range(0, count).ToArray();
                for (int i = 0; i < count; i++)
                {
                    double width, height;
                    GeometryHelper.GetOpeningExtent(items[i], out width, out height);
                    XYZ profileDirection = items[i].m_profile.m_directionProfile;
                    // An opening turned across the width axis lays its height along it.
                    if (profileDirection != null && profileDirection.GetLength() > 1e-6 && Math.Abs(profileDirection.Normalize().DotProduct(widthAxis)) < Math.Sqrt(0.5))
                    {
                        halfWidths[i] = height / 2;
                        halfHeights[i] = width / 2;
                    }
                    else
                    {
                        halfWidths[i] = width / 2;
                        halfHeights[i] = height / 2;
                    }
                    // Centres are projections onto the axes, so only their differences matter.
                    widthCenters[i] = items[i].m_profile.m_position.DotProduct(widthAxis);
                    heightCenters[i] = items[i].m_profile.m_position.DotProduct(heightAxis);
                    // Each pair is tested once, against earlier indices only. Example: width
                    // centres 0 and 1.0 with half widths 0.3 and 0.4 give a gap of 1.0 − 0.7 =
                    // 0.3, so the pair merges if the tolerance is at least 0.3 and the height gap
                    // also passes.
                    for (int j = 0; j < i; j++)
                    {
                        if (Math.Abs(widthCenters[i] - widthCenters[j]) - halfWidths[i] - halfWidths[j] <= tolerance
                            && Math.Abs(heightCenters[i] - heightCenters[j]) - halfHeights[i] - halfHeights[j] <= tolerance)
                        {
                            // Attaches i's root under j's root. This chaining is what makes
                            // closeness transitive.
                            parent[Find(parent, i)] = Find(parent, j);
                        }
                    }
                }
                // Indices are grouped by root and single-member groups are dropped. Indices stay
                // ascending and GroupBy keeps list order, so cluster[0] is the member found first
                // in dbOpenings.
                foreach (List<int> cluster in Enumerable.Range(0, count).GroupBy(i => Find(parent, i)).Select(members => members.ToList()).Where(members => members.Count > 1))
                {
                    double widthMin = cluster.Min(i => widthCenters[i] - halfWidths[i]), widthMax = cluster.Max(i => widthCenters[i] + halfWidths[i]);
                    double heightMin = cluster.Min(i => heightCenters[i] - halfHeights[i]), heightMax = cluster.Max(i => heightCenters[i] + halfHeights[i]);
                    DbOpeningBase first = items[cluster[0]];
                    OpeningProfileRect profile = new OpeningProfileRect();
                    DbCompositeOpening composite = new DbCompositeOpening();
                    GeometryHelper.CopyRecord(first, composite, profile);
                    // Moves the first member's position by the offset from its centre to the box
                    // centre along each axis, keeping its component along the third axis. Example:
                    // first centre 0 with half width 0.5 and another at 2 with half width 0.5 give
                    // a box from −0.5 to 2.5, so the shift is +1.0 along the width axis.
                    profile.m_position = first.m_profile.m_position + widthAxis * ((widthMin + widthMax) / 2 - widthCenters[cluster[0]])
                        + heightAxis * ((heightMin + heightMax) / 2 - heightCenters[cluster[0]]);
                    profile.m_directionProfile = widthAxis;
                    // The deepest member's penetration thickness is taken, so the composite spans
                    // every member's depth.
                    profile.m_dPenetrationThickness = cluster.Max(i => items[i].m_profile.m_dPenetrationThickness);
                    profile.m_cutWidth = widthMax - widthMin;
                    profile.m_cutHeight = heightMax - heightMin;
                    // Angle in the XY plane from the X axis to the width axis; for example, width
                    // axis Y gives π/2.
                    profile.m_angle = XYZ.BasisX.AngleOnPlaneTo(widthAxis, XYZ.BasisZ);
                    // The size text is built from the same model-unit values as the cut sizes.
                    profile.m_dPoleSize = profile.m_cutWidth + "X" + profile.m_cutHeight;
                    // CopyRecord took the first opening's host kind; a composite is rectangular.
                    if (first.m_eHostObject == EHostObject.eCWallOpening)
                    {
                        composite.m_eHostObject = EHostObject.eWallOpening;
                    }
                    else if (first.m_eHostObject == EHostObject.eCFloorOpening)
                    {
                        composite.m_eHostObject = EHostObject.eFloorOpening;
                    }
                    // Cut element ids of all members are comma-joined, with duplicates dropped.
                    composite.m_strCutElementId = string.Join(",", cluster.Select(i => items[i].m_strCutElementId).Distinct());
                    composite.m_strCutUniqueId = string.Join(",", cluster.Select(i => items[i].m_strCutUniqueId).Distinct());
                    // Cleared so that the first member's preview id is not kept; CreatePreview
                    // sets the new one.
                    composite.m_idModelGroup = null;
                    // The composite must be inserted while the first member's node still exists,
                    // because Find locates that node by equality and would return null once it is
                    // removed.
                    dbOpenings.AddBefore(dbOpenings.Find(first), composite);
                    foreach (int i in cluster)
                    {
                        // Each member's preview is deleted before its node leaves the list.
                        GeometryHelper.DeleteModelGroup(m_uiDoc.Document, items[i].m_idModelGroup);
                        dbOpenings.Remove(items[i]);
                    }
                    CreatePreview(composite);
                    bAddOpening = true;
                }
            }
        }

        /// <summary>
        /// 并查集的根
        /// </summary>
        private static int Find(int[] parent, int i)
        {
            // Follows parent links to the root. There is no path compression, so chains can grow
            // with repeated unions.
            while (parent[i] != i)
            {
                i = parent[i];
            }
            return i;
        }

        /// <summary>
        /// 为合成开口生成预览（预览线样式取不到时不生成）
        /// </summary>
        private void CreatePreview(DbOpeningBase composite)
        {
            Document doc = m_uiDoc.Document;
            GraphicsStyle style = null;
            CommonInterface.GetPreViewStyle(ref style, doc);
            // Without a preview style, no preview is made and m_idModelGroup stays null.
            if (style == null)
            {
                return;
            }
            Element element = null;
            // 0.32808398950131235 ft is 100 mm, the preview size the command uses.
            composite.CreateOpeningPreviewInstance(ref element, new PreViewScene(doc, style.Id, 0.32808398950131235));
            if (element != null)
            {
                // The new preview's id is stored so that a later merge can delete it.
                composite.m_idModelGroup = element.Id;
            }
        }
    }
}
