using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using HYCodeBase.WinForm;
using HYOpeningCommon.DbOpening;
using OpeningCollectorSteps;

namespace ThirdCollectorSteps
{
    /// <summary>
    /// 风管、桥架、水管穿梁开洞：梁为带定位线的结构框架族实例，洞口为矩形梁洞（DbRectBeamOpening）或圆形梁洞（DbCircleBeamOpening）
    /// </summary>
    internal class TertiaryCollector : LineHostCollectorBase
    {
        public TertiaryCollector(ref List<Document> documents, WindowHandle parentWindow)
            : base(ref documents, parentWindow)
        {
        }

        protected override List<Element> FindHosts(Element cutElement, Document doc)
        {
            return ModelHelper.GeometryHelper.FindIntersectingElements<FamilyInstance>(cutElement, doc, BuiltInCategory.OST_StructuralFraming)
                .Where(beam => beam.Location is LocationCurve).Cast<Element>().ToList();
        }

        protected override DbOpeningBase NewOpening(bool round)
        {
            return round ? (DbOpeningBase)new DbCircleBeamOpening() : new DbRectBeamOpening();
        }
    }
}
