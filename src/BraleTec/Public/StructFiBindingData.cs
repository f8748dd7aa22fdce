/*
 * Holds an equipment type and the Revit link instance that holds the equipment. Both are fixed at
 * construction and exposed read-only.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Assist;
using HYOpeningCommon.DataEnum;

namespace BraleTec.Public
{
    /// <summary>
    /// 结构与设备FamilyInstance的关联信息
    /// </summary>
    public class StructFiBindingData
    {
        private EEquipType m_equipType;
        public EEquipType EquipType { get { return m_equipType; } }
        private RevitLinkInstance m_linkIns;
        public RevitLinkInstance RevitLinkIns { get { return m_linkIns; } }
        /// <summary>
        /// 结构设备关联
        /// </summary>
        /// <param name="equipType">设备类型</param>
        /// <param name="linkIns">设备所在的link模型</param>
        public StructFiBindingData(EEquipType equipType, RevitLinkInstance linkIns)
        {
            // Both values are stored as given, and a null link instance is not rejected.
            m_equipType = equipType;
            m_linkIns = linkIns;
        }
    }
}
