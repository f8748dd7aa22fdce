/*
 * Generates rectangular wall and floor openings for masses and mechanical equipment, with one pass
 * over each through the base class. FindHosts supplies the walls and floors whose boxes meet a cut
 * element, skipping elements that are themselves openings. CreateOpenings turns each host with a
 * real overlap into a record appended to openings. Each opening is sized and placed from the part
 * of the cut element's box inside the host's box.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using BraleTec.OpeningCheck;
using Assist;
using BraleTec.Public;
using HYCodeBase.WinForm;
using HYOpeningCommon.ConstConfig;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using ModelHelper;
using OpeningCollectorSteps;

namespace FinalCollectorSteps
{
    /// <summary>
    /// 体量（常规模型）与设备穿墙、穿板开洞：洞口为被剪切体包围盒在宿主包围盒内那一部分的矩形墙洞或矩形板洞（不外扩）
    /// </summary>
    internal class FinalCollector : CrossingCollectorBase
    {
        public FinalCollector(ref List<Document> documents, WindowHandle parentWindow)
            : base(ref documents, parentWindow)
        {
        }

        /// <summary>
        /// 体量一遍、设备一遍，任一遍失败或取消即停止
        /// </summary>
        public override bool CollectOpenings(MEPData mepData, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            // The && short-circuits, so the equipment pass runs only when the mass pass returns
            // true; both passes append to the same openings list.
            return this.CollectPass(mepData.m_lstMass, ConstConfig.ProGeneratePreDataText, mepData.m_lstInfos, ref openings, document)
                && this.CollectPass(mepData.m_dictionaryEquip.Keys, ConstConfig.ProGeneratePreDataText, mepData.m_lstInfos, ref openings, document);
        }

        protected override List<Element> FindHosts(Element cutElement, Document doc)
        {
            List<Element> hosts = new List<Element>();
            // Openings placed earlier are generic models too (hosted, with the opening data
            // stored on them); nothing is cut for them.
            FamilyInstance instance = cutElement as FamilyInstance;
            // The opening data's schema (CommonInterface.AddOpeningParameterOneElem) is the one the
            // opening check reads.
            Schema schema = Schema.Lookup(OpeningCheckReportForm.strOPGuid);
            // Family instances hosted on another element, and elements whose entity for that
            // schema reports the schema's GUID, return no hosts. When the schema is not
            // registered, only the hosted test applies.
            if ((instance != null && instance.Host != null) || (schema != null && cutElement.GetEntity(schema).SchemaGUID == OpeningCheckReportForm.strOPGuid))
            {
                return hosts;
            }
            // Walls are listed before floors, so their openings are appended first; the cut
            // element's box is mapped into doc's coordinates for the search.
            hosts.AddRange(GeometryHelper.FindIntersectingElements<Element>(cutElement, doc, BuiltInCategory.OST_Walls));
            hosts.AddRange(GeometryHelper.FindIntersectingElements<Element>(cutElement, doc, BuiltInCategory.OST_Floors));
            return hosts;
        }

        protected override bool CreateOpenings(List<Element> hosts, Element cutElement, List<PointSort> pointSorts, ref LinkedList<DbOpeningBase> openings, Document document)
        {
            foreach (Element host in hosts)
            {
                XYZ min, max;
                // Boxes that only touch give no opening.
                if (!GeometryHelper.GetOverlap(cutElement, host, document, out min, out max))
                {
                    continue;
                }
                // For example, an overlap from (0,0,3) to (2,1,7) gives (1,0.5,5); for a wall
                // along y = 0 the plan position moves to (1,0) while keeping height 5.
                XYZ point = (min + max) / 2;
                Curve wallLine = host is Wall ? GeometryHelper.GetHostCurve(host, document) : null;
                if (wallLine != null)
                {
                    // A wall opening sits on the wall's location line, at the overlap's mid height.
                    XYZ onLine = wallLine.Project(new XYZ(point.X, point.Y, wallLine.GetEndPoint(0).Z)).XYZPoint;
                    point = new XYZ(onLine.X, onLine.Y, point.Z);
                }
                // Every host that is not a wall, which here means a floor, gets a rectangular
                // floor record.
                DbOpeningBase dbOpening = host is Wall ? (DbOpeningBase)new DbRectWallOpening() : new DbRectFloorOpening();
                OpeningData.OpeningParameters parameters = new OpeningData.OpeningParameters();
                // A host whose parameters cannot be filled, for example when pointSorts is empty,
                // is skipped without an error; the method returns true in every case.
                if (GeometryHelper.FillOpeningParameters(ref dbOpening, ref parameters, point, host, cutElement, pointSorts, OpeningProfileBase.FloorPageData, document))
                {
                    openings.AddLast(BuildRecord(dbOpening, parameters, cutElement, 0, document));
                }
            }
            return true;
        }
    }
}
