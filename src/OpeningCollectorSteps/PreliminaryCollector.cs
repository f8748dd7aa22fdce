using System.Collections.Generic;
using Autodesk.Revit.DB;
using HYCodeBase.WinForm;
using HYOpeningCommon.DbOpening;

namespace OpeningCollectorSteps
{
    /// <summary>
    /// 风管、桥架、水管穿墙开洞：矩形墙洞（DbRectWallOpening）或圆形墙洞（DbCircleWallOpening）
    /// </summary>
    internal class PreliminaryCollector : LineHostCollectorBase
    {
        public PreliminaryCollector(ref List<Document> documents, WindowHandle parentWindow)
            : base(ref documents, parentWindow)
        {
        }

        protected override List<Element> FindHosts(Element cutElement, Document doc)
        {
            return ModelHelper.GeometryHelper.FindIntersectingElements<Element>(cutElement, doc, BuiltInCategory.OST_Walls);
        }

        protected override DbOpeningBase NewOpening(bool round)
        {
            return round ? (DbOpeningBase)new DbCircleWallOpening() : new DbRectWallOpening();
        }
    }
}
