using Autodesk.Revit.DB;
using HYOpeningCommon.DataEnum;

namespace OpeningData
{
    /// <summary>
    /// 开洞参数
    /// </summary>
    internal class OpeningParameters
    {
        public XYZ Origin;
        public ECutObject CutObjectType;
        public EHostObject HostObjectType;
        public ESpeciality Speciality;
        public double Width;
        public double Height;
        public XYZ Offset;
        public double Thickness;
        public XYZ Direction;
        public string HostName;
        public string HostId;
        public string LinkName;
        public string Remark;
        public double Elevation;
        public double BottomOffset;
        public double TopOffset;
        public double Radius;
        public double Angle;
        public string GuidText;
        public string ElementName;
        public double Tolerance;
        public string Category;

        /// <summary>
        /// 重置参数
        /// </summary>
        public void Reset()
        {
            // Origin, Offset and Direction become XYZ.Zero, not null, and strings become empty, so
            // a reset object can be read without null checks. A zero Direction still has no usable
            // orientation.
            Origin = XYZ.Zero;
            CutObjectType = ECutObject.None;
            HostObjectType = EHostObject.None;
            Speciality = ESpeciality.None;
            Width = 0d;
            Height = 0d;
            Offset = XYZ.Zero;
            Thickness = 0d;
            Direction = XYZ.Zero;
            HostName = string.Empty;
            HostId = string.Empty;
            LinkName = string.Empty;
            Remark = string.Empty;
            Elevation = 0d;
            BottomOffset = 0d;
            TopOffset = 0d;
            Radius = 0d;
            Angle = 0d;
            GuidText = string.Empty;
            ElementName = string.Empty;
            Tolerance = 0d;
            Category = string.Empty;
        }
    }
}
