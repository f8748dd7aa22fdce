// Stand-in for the maker's library HYOpeningCommon: enums and their display-name tables (HYOpeningCommon.DataEnum).
namespace HYOpeningCommon.DataEnum
{
    /// <summary>被剪切体类型（显示名见 StrCutObj，按枚举顺序）</summary>
    public enum ECutObject { None, 矩形矩形, 矩形异形, 异形矩形, 圆形异形, Duct, Pipe, CableTray, Conduit }

    /// <summary>载体（开洞）类型：矩形墙洞、圆形墙洞、矩形板洞、圆形板洞、梁洞（显示名见 StrHostObj）</summary>
    public enum EHostObject { None, 其他物体, eWallOpening, eCWallOpening, eFloorOpening, eCFloorOpening, ePFloorOpening }

    /// <summary>专业</summary>
    public enum ESpeciality { None, Water, Duct, Elec, Building, Stru }

    /// <summary>开洞状态：已创建三维洞口、已有设计数据、已删除</summary>
    public enum EOpeningState { Created, Exist, Deleted }

    /// <summary>选择范围</summary>
    public enum ESelectModel { eBox, eObject, eLevel, eProject }

    /// <summary>路径对话框的用途：校核时打开已有文件，导出时保存文件</summary>
    public enum ESelecteXmlPathForm { OpeningCheck, BtnImport }

    /// <summary>套管类型（名称即套管族文件名及 WelviVioAPISetting.xml 的节点名）</summary>
    public enum ECasingPipeType { 矩形墙套管, 矩形轮廓墙, 楼板套管 }

    /// <summary>设备族类型：内建族或普通族</summary>
    public enum EEquipType { InPlace, Normal }

    /// <summary>载体类型显示名</summary>
    public static class StrHostObj
    {
        public static string[] m_strHostObj = { "无", "其他物体", "墙-矩形洞", "墙-圆形洞", "楼板-矩形洞", "楼板-圆形洞", "梁" };
    }

    /// <summary>被剪切体显示名</summary>
    public static class StrCutObj
    {
        public static string[] m_strCutObj = { "无", "矩形矩形", "矩形异形", "异形矩形", "圆形异形", "风管", "水管", "桥架", "线管" };
    }

    /// <summary>套管类型显示名（族文件名）</summary>
    public static class StrCasingPipeType
    {
        public static string[] m_strCasingPipeType = { "矩形墙套管", "矩形轮廓墙", "楼板套管" };
    }

    /// <summary>套管类型名中可能含有的关键字</summary>
    public static class RMConvertDS
    {
        public static string EN_CN_RectangleOutlineWall { get; } = "矩形轮廓墙";
        public static string EN_CN_RectangleWall { get; } = "矩形墙";
        public static string EN_CN_Floor { get; } = "楼板";
    }
}
