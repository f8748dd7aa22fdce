/*
 * Collects mechanical equipment family instances from the host model and, except in object mode,
 * from every loaded link. Each one is recorded in mepData.m_dictionaryEquip with its in-place or
 * normal family kind and its link instance. GetEquips reads the scope from the dialog and derives
 * a height band from the active view's level and the next level above. It then filters every
 * candidate by selection, by UniqueId against entries already present, and by its box mapped into
 * host coordinates through GeometryHelper.GetBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BraleTec.ConfigForm;
using BraleTec.Public;
using ElevationHelpers;
using HYOpeningCommon.DataEnum;
using ModelHelper;

namespace BraleTec.EquipCollector
{
    /// <summary>
    /// 设备收集器：选择范围内主文档及其链接中的机械设备族实例
    /// </summary>
    public class EquipMentCollector
    {
        /// <summary>
        /// 主文档
        /// </summary>
        private Document m_doc;

        /// <summary>
        /// 视图标高以上没有标高时的搜索高度（英尺），与孔洞设计命令相同
        /// </summary>
        private const double m_dDefaultHeight = 13;

        public EquipMentCollector(Document doc)
        {
            m_doc = doc;
        }

        /// <summary>
        /// 把选择范围内的设备加入 mepData.m_dictionaryEquip，值为设备族类型（内建族或普通族）和所在的链接实例
        /// （主文档中的为 null）；已有的（同 UniqueId）跳过。范围：选择构件 = 主文档中当前选中的设备；
        /// 框选 = 已框选的范围 pickedBox（不再框选，没有时不收集）内、视图标高至上一标高之间；
        /// 按标高 = 视图标高至上一标高之间；整个项目 = 全部。
        /// </summary>
        public void GetEquips(ref MEPData mepData, OpeningSelectForm form, ExternalCommandData cmdData, PickedBox pickedBox)
        {
            bool byObjects = form.IsSelectObjects;
            // A box scope without a stored pickedBox ends the call with nothing collected.
            bool byBox = !byObjects && !form.IsSelectLevel && form.IsSelectBox;
            bool byLevel = !byObjects && form.IsSelectLevel;
            if (byBox && pickedBox == null)
            {
                return;
            }
            ICollection<ElementId> selected = byObjects ? cmdData.Application.ActiveUIDocument.Selection.GetElementIds() : null;
            // MinValue and MaxValue leave heights unfiltered for object and project scope, and
            // also for box or level scope when the view has no generating level, as in a 3D view.
            double zMin = double.MinValue;
            double zMax = double.MaxValue;
            Level level = m_doc.ActiveView == null ? null : m_doc.ActiveView.GenLevel;
            if ((byBox || byLevel) && level != null)
            {
                List<double> elevations = LevelListProvider.GetLevelElevations(m_doc);
                zMin = level.Elevation;
                // The elevation list is ascending, so First gives the next level above. For
                // example, levels 0, 10 and 20 with a view at 10 give a band from 10 to 20, while
                // a view at 20 gives 20 to 33 through the default height.
                zMax = elevations.Any(e => e > level.Elevation) ? elevations.First(e => e > level.Elevation) : level.Elevation + m_dDefaultHeight;
            }
            List<KeyValuePair<Document, RevitLinkInstance>> sources = new List<KeyValuePair<Document, RevitLinkInstance>>();
            sources.Add(new KeyValuePair<Document, RevitLinkInstance>(m_doc, null));
            foreach (RevitLinkInstance link in new FilteredElementCollector(m_doc).OfClass(typeof(RevitLinkInstance)))
            {
                // In object mode only the host's own selection counts.
                if (link.GetLinkDocument() != null && !byObjects)
                {
                    sources.Add(new KeyValuePair<Document, RevitLinkInstance>(link.GetLinkDocument(), link));
                }
            }
            foreach (KeyValuePair<Document, RevitLinkInstance> source in sources)
            {
                foreach (FamilyInstance equip in new FilteredElementCollector(source.Key).OfCategory(BuiltInCategory.OST_MechanicalEquipment).WhereElementIsNotElementType().OfType<FamilyInstance>())
                {
                    XYZ min, max;
                    // Because duplicates are found by UniqueId, a linked model placed more than
                    // once contributes each equipment only once, bound to the first instance in
                    // collector order. This check also keeps Add below from meeting an existing
                    // key. An element only partly inside the height band is kept.
                    if ((selected != null && !selected.Contains(equip.Id)) || mepData.m_dictionaryEquip.Keys.Any(e => e.UniqueId == equip.UniqueId)
                        || !GeometryHelper.GetBox(equip, m_doc, out min, out max) || max.Z < zMin || min.Z > zMax)
                    {
                        continue;
                    }
                    // Only plan X and Y are compared with the picked box, whose corners may be
                    // stored in either order, so each axis is reordered with Min and Max.
                    if (byBox && (max.X < Math.Min(pickedBox.Min.X, pickedBox.Max.X) || min.X > Math.Max(pickedBox.Min.X, pickedBox.Max.X)
                        || max.Y < Math.Min(pickedBox.Min.Y, pickedBox.Max.Y) || min.Y > Math.Max(pickedBox.Min.Y, pickedBox.Max.Y)))
                    {
                        continue;
                    }
                    bool inPlace = equip.Symbol != null && equip.Symbol.Family != null && equip.Symbol.Family.IsInPlace;
                    // The host's equipment carries the null link instance entered for the host
                    // source above.
                    mepData.m_dictionaryEquip.Add(equip, new StructFiBindingData(inPlace ? EEquipType.InPlace : EEquipType.Normal, source.Value));
                }
            }
        }
    }
}
