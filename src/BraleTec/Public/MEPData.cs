using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Assist;
using Autodesk.Revit.UI;

namespace BraleTec.Public
{
    /// <summary>
    /// 将碰撞获取的数据自定义类型
    /// </summary>
    public class MEPData
    {
        /// <summary>
        /// 机电所有专业风管数据
        /// </summary>
        public List<Duct> m_lstDuct;
        /// <summary>
        /// 机电所有专业水管数据
        /// </summary>
        public List<Pipe> m_lstPipe;
        /// <summary>
        /// 机电所有专业设备数据，key：设备，value：设备族类型
        /// key值为FamilyInstance类型，需要从中获取具体机电设备，内建类型或者是普通族
        /// 族内参数"equipType"
        /// </summary>
        public Dictionary<FamilyInstance, StructFiBindingData> m_dictionaryEquip;
        /// <summary>
        /// 机电所有专业桥架数据
        /// </summary>
        public List<CableTray> m_lstCableTray;
        /// <summary>
        /// 记录风水电所有CutData的点坐标的数据
        /// </summary>
        public List<PointSort> m_lstInfos;
        /// <summary>
        /// 机电专业里面的体量，血泪教训不区分专业就是碰撞不到体量，同样需要在外面点位衬板
        /// </summary>
        public List<FamilyInstance> m_lstMass;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MEPData()
        {
            // All six collections start empty rather than null, so callers and Combine can add to
            // them without null checks.
            m_lstCableTray = new List<CableTray>();
            m_lstDuct = new List<Duct>();
            m_dictionaryEquip = new Dictionary<FamilyInstance, StructFiBindingData>();
            m_lstPipe = new List<Pipe>();
            m_lstInfos = new List<PointSort>();
            m_lstMass = new List<FamilyInstance>();
        }

        /// <summary>
        /// 合并机电数据
        /// </summary>
        /// <param name="mepdata"></param>
        public void Combine(MEPData mepdata)
        {
            // Entries from the other instance are appended after the existing ones, and both
            // objects then share the same element references.
            this.m_lstCableTray.AddRange(mepdata.m_lstCableTray);
            this.m_lstDuct.AddRange(mepdata.m_lstDuct);
            // Equipment already present keeps one entry, taking the other instance's value.
            foreach (var item in mepdata.m_dictionaryEquip)
            {
                this.m_dictionaryEquip[item.Key] = item.Value;
            }
            this.m_lstPipe.AddRange(mepdata.m_lstPipe);
            this.m_lstInfos.AddRange(mepdata.m_lstInfos);
            this.m_lstMass.AddRange(mepdata.m_lstMass);
        }
    }
}
