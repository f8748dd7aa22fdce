/*
 * Holds a plain mutable set of opening parameters: placement point and directions, cut and host
 * kinds, discipline, cut sizes, identifiers, axis and floor labels. Reset returns every field to a
 * neutral value, so one instance can be reused.
 */
using Autodesk.Revit.DB;
using HYOpeningCommon.DataEnum;

namespace OpeningData
{
    /// <summary>
    /// 开洞参数
    /// </summary>
    internal class OpeningParameters
    {
        /// <summary>
        /// The fields are public and unchecked. Until Reset runs, the XYZ and string fields of a
        /// new instance are null.
        /// </summary>
        public XYZ Origin;
        public ECutObject CutObjectType;
        public EHostObject HostObjectType;
        public ESpeciality Speciality;
        public double ExtendDist;
        public double CombineTolerance;
        public XYZ ProfileDirection;
        public double Thickness;
        public XYZ Direction;
        public string CutUniqueId;
        public string CutElementId;
        public string LinkName;
        public string HostUniqueId;
        public double CutDiameter;
        public double CutHeight;
        public double CutWidth;
        public double Radius;
        public double HostWidth;
        public string AxisY;
        public string AxisX;
        public double PlanAngle;
        public string FloorPlan;

        /// <summary>
        /// 重置参数
        /// </summary>
        public void Reset()
        {
            // Origin, ProfileDirection and Direction become XYZ.Zero, not null, and strings become empty, so
            // a reset object can be read without null checks. A zero Direction still has no usable
            // orientation.
            Origin = XYZ.Zero;
            // Enums go to their None member and numbers to zero, so a reset instance reports no
            // cut object, host or discipline rather than a stale one.
            CutObjectType = ECutObject.None;
            HostObjectType = EHostObject.None;
            Speciality = ESpeciality.None;
            ExtendDist = 0d;
            CombineTolerance = 0d;
            ProfileDirection = XYZ.Zero;
            Thickness = 0d;
            Direction = XYZ.Zero;
            CutUniqueId = string.Empty;
            CutElementId = string.Empty;
            LinkName = string.Empty;
            HostUniqueId = string.Empty;
            CutDiameter = 0d;
            CutHeight = 0d;
            CutWidth = 0d;
            Radius = 0d;
            HostWidth = 0d;
            AxisY = string.Empty;
            AxisX = string.Empty;
            PlanAngle = 0d;
            FloorPlan = string.Empty;
        }
    }
}
