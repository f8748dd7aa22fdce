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
            double tolerance;
            tolerance = double.TryParse(OpeningProfileBase.PublicPageData.combineTolerance, out tolerance) ? AssistFunc.mmToFeet(tolerance) : 0;
            List<DbOpeningBase> candidates = dbOpenings.Where(o => o != null && o.m_profile != null && o.m_profile.m_position != null
                && !string.IsNullOrEmpty(o.m_strHostUniqueId) && o.m_eOpeningState == EOpeningState.Exist).ToList();
            foreach (IGrouping<string, DbOpeningBase> group in candidates.GroupBy(o => o.m_strHostUniqueId))
            {
                List<DbOpeningBase> items = group.ToList();
                if (items.Count < 2)
                {
                    continue;
                }
                // The host plane's axes come from the first opening: u along its width, v across
                // it in a floor, or vertical in a wall or beam.
                XYZ u = items[0].m_profile.m_directionProfile;
                u = u == null || new XYZ(u.X, u.Y, 0).GetLength() < 1e-6 ? XYZ.BasisX : new XYZ(u.X, u.Y, 0).Normalize();
                bool floor = items[0].m_eHostObject == EHostObject.eFloorOpening || items[0].m_eHostObject == EHostObject.eCFloorOpening;
                XYZ v = floor ? XYZ.BasisZ.CrossProduct(u).Normalize() : XYZ.BasisZ;
                int count = items.Count;
                double[] cu = new double[count], cv = new double[count], hu = new double[count], hv = new double[count];
                int[] parent = Enumerable.Range(0, count).ToArray();
                for (int i = 0; i < count; i++)
                {
                    double width, height;
                    GeometryHelper.GetOpeningExtent(items[i], out width, out height);
                    XYZ p = items[i].m_profile.m_directionProfile;
                    bool turned = p != null && p.GetLength() > 1e-6 && Math.Abs(p.Normalize().DotProduct(u)) < Math.Sqrt(0.5);
                    hu[i] = (turned ? height : width) / 2;
                    hv[i] = (turned ? width : height) / 2;
                    cu[i] = items[i].m_profile.m_position.DotProduct(u);
                    cv[i] = items[i].m_profile.m_position.DotProduct(v);
                    for (int j = 0; j < i; j++)
                    {
                        if (Math.Abs(cu[i] - cu[j]) - hu[i] - hu[j] <= tolerance && Math.Abs(cv[i] - cv[j]) - hv[i] - hv[j] <= tolerance)
                        {
                            parent[Find(parent, i)] = Find(parent, j);
                        }
                    }
                }
                foreach (List<int> cluster in Enumerable.Range(0, count).GroupBy(i => Find(parent, i)).Select(g => g.ToList()).Where(c => c.Count > 1))
                {
                    double uMin = cluster.Min(i => cu[i] - hu[i]), uMax = cluster.Max(i => cu[i] + hu[i]);
                    double vMin = cluster.Min(i => cv[i] - hv[i]), vMax = cluster.Max(i => cv[i] + hv[i]);
                    DbOpeningBase first = items[cluster[0]];
                    OpeningProfileRect profile = new OpeningProfileRect();
                    DbCompositeOpening composite = new DbCompositeOpening();
                    GeometryHelper.CopyRecord(first, composite, profile);
                    profile.m_position = first.m_profile.m_position + u * ((uMin + uMax) / 2 - cu[cluster[0]]) + v * ((vMin + vMax) / 2 - cv[cluster[0]]);
                    profile.m_directionProfile = u;
                    profile.m_dPenetrationThickness = cluster.Max(i => items[i].m_profile.m_dPenetrationThickness);
                    profile.m_cutWidth = uMax - uMin;
                    profile.m_cutHeight = vMax - vMin;
                    profile.m_angle = XYZ.BasisX.AngleOnPlaneTo(u, XYZ.BasisZ);
                    profile.m_dPoleSize = profile.m_cutWidth + "X" + profile.m_cutHeight;
                    composite.m_eHostObject = first.m_eHostObject == EHostObject.eCWallOpening ? EHostObject.eWallOpening
                        : first.m_eHostObject == EHostObject.eCFloorOpening ? EHostObject.eFloorOpening : first.m_eHostObject;
                    composite.m_strCutElementId = string.Join(",", cluster.Select(i => items[i].m_strCutElementId).Distinct());
                    composite.m_strCutUniqueId = string.Join(",", cluster.Select(i => items[i].m_strCutUniqueId).Distinct());
                    composite.m_idModelGroup = null;
                    dbOpenings.AddBefore(dbOpenings.Find(first), composite);
                    foreach (int i in cluster)
                    {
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
            if (style == null)
            {
                return;
            }
            Element element = null;
            // 0.32808398950131235 ft is 100 mm, the preview size the command uses.
            composite.CreateOpeningPreviewInstance(ref element, new PreViewScene(doc, style.Id, 0.32808398950131235));
            if (element != null)
            {
                composite.m_idModelGroup = element.Id;
            }
        }
    }
}
