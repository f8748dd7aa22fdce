// Part of the start (examples/RevitHost): builds models in the Revit stand-in as a Revit user would draw them.
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;

namespace RevitHost
{
    /// <summary>
    /// 在 Revit 替身中建模：标高、轴网、墙、楼板、梁、管线与链接模型。长度单位为英尺。
    /// </summary>
    public static class SampleModel
    {
        /// <summary>毫米转英尺</summary>
        public static double Mm(double mm) { return mm / 304.8; }

        /// <summary>毫米坐标的点</summary>
        public static XYZ P(double x, double y, double z) { return new XYZ(Mm(x), Mm(y), Mm(z)); }

        /// <summary>
        /// 示例模型：两层标高、两条轴网、两道墙、一块楼板、一根梁，穿过它们的水管、圆形与矩形风管、桥架，
        /// 以及带一根水管的链接模型。
        /// </summary>
        public static Document Build()
        {
            Document doc = new Document("示例项目");
            Document link = new Document("链接结构");
            using (Transaction t = new Transaction(doc, "建模"))
            {
                t.Start();
                // The level sits at elevation 0. It hosts the walls, floor, beam, pipe, ducts,
                // tray and plan view below.
                Level level1 = Level.Create(doc, 0);
                level1.Name = "1F";
                // The second level is at 4000 mm, which is 4000 / 304.8 ≈ 13.12 ft.
                Level.Create(doc, Mm(4000)).Name = "2F";
                // The two grids cross at the origin: grid 1 runs along Y and grid A along X, each
                // from −5000 to 15000 mm.
                Grid.Create(doc, Line.CreateBound(P(0, -5000, 0), P(0, 15000, 0))).Name = "1";
                Grid.Create(doc, Line.CreateBound(P(-5000, 0, 0), P(15000, 0, 0))).Name = "A";
                // This wall runs along x = 5000 from y = −2000 to 8000. The false argument leaves
                // it non-structural.
                Wall.Create(doc, Line.CreateBound(P(5000, -2000, 0), P(5000, 8000, 0)), level1.Id, false);
                Wall.Create(doc, Line.CreateBound(P(-2000, 6000, 0), P(8000, 6000, 0)), level1.Id, false);
                // The floor is a 10 m square from the origin, with its top set 4000 mm above 1F.
                AddFloor(doc, level1, 0, 0, 10000, 10000, 4000);
                // The beam is at 3800 mm along y = 3000 and crosses the x = 5000 wall.
                AddBeam(doc, level1, P(-2000, 3000, 3800), P(8000, 3000, 3800));
                // This water pipe at 2500 mm along y = 1000 crosses the x = 5000 wall at (5000,
                // 1000).
                Pipe.Create(doc, ElementId.InvalidElementId, ElementId.InvalidElementId, level1.Id, P(1000, 1000, 2500), P(9000, 1000, 2500));
                // The round duct runs along x = 2000 and crosses the y = 6000 wall.
                Duct.Create(doc, ConnectorProfileType.Round, level1.Id, P(2000, 2000, 3000), P(2000, 9000, 3000));
                // The vertical duct at (7000, 7000) rises from 2000 to 6000 mm through the floor
                // top at 4000.
                Duct.Create(doc, ConnectorProfileType.Rectangular, level1.Id, P(7000, 7000, 2000), P(7000, 7000, 6000));
                // The tray runs along x = 3000 and crosses the y = 6000 wall.
                CableTray.Create(doc, ElementId.InvalidElementId, P(3000, -1000, 3700), P(3000, 8000, 3700), level1.Id);
                // Commands that read doc.ActiveView get a plan of 1F.
                doc.ActiveView = ViewPlan.Create(doc, ElementId.InvalidElementId, level1.Id);
                t.Commit();
            }
            using (Transaction t = new Transaction(link, "建模"))
            {
                t.Start();
                Level level = Level.Create(link, 0);
                // Once linked at the origin, this pipe along x = 4000 at 2800 mm crosses the
                // host's y = 6000 wall.
                Pipe.Create(link, ElementId.InvalidElementId, ElementId.InvalidElementId, level.Id, P(4000, -1000, 2800), P(4000, 9000, 2800));
                t.Commit();
            }
            using (Transaction t = new Transaction(doc, "链接"))
            {
                t.Start();
                // Placing the link at XYZ.Zero keeps the linked pipe at the same millimetre
                // coordinates as the host model.
                RevitLinkInstance.Create(doc, link, XYZ.Zero);
                t.Commit();
            }
            return doc;
        }

        /// <summary>矩形楼板（毫米），顶面在标高之上 topMm</summary>
        public static Floor AddFloor(Document doc, Level level, double x0, double y0, double x1, double y1, double topMm)
        {
            CurveLoop loop = new CurveLoop();
            // Each edge starts where the previous one ended, closing the loop back at (x0, y0).
            loop.Append(Line.CreateBound(P(x0, y0, 0), P(x1, y0, 0)));
            loop.Append(Line.CreateBound(P(x1, y0, 0), P(x1, y1, 0)));
            loop.Append(Line.CreateBound(P(x1, y1, 0), P(x0, y1, 0)));
            loop.Append(Line.CreateBound(P(x0, y1, 0), P(x0, y0, 0)));
            Floor floor = Floor.Create(doc, new List<CurveLoop> { loop }, ElementId.InvalidElementId, level.Id);
            // topMm is converted to feet and set as the floor's height offset above the level.
            floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(Mm(topMm));
            return floor;
        }

        /// <summary>结构框架梁（300×600，类型参数“厚度”为梁宽）</summary>
        public static FamilyInstance AddBeam(Document doc, Level level, XYZ start, XYZ end)
        {
            Family family;
            string path = Path.Combine(Path.GetTempPath(), "矩形梁.rfa");
            // The file is rewritten on each call. Type sizes are given in feet, so 300 mm becomes
            // about 0.984.
            File.WriteAllText(path, "Category=OST_StructuralFraming\nSymbol=300x600\nType b=" + Mm(300) + "\nType h=" + Mm(600) + "\nType 厚度=" + Mm(300) + "\n");
            // The first symbol id of the loaded family becomes the beam type.
            FamilySymbol symbol = doc.LoadFamily(path, out family) ? (FamilySymbol)doc.GetElement(GetFirst(family.GetFamilySymbolIds())) : null;
            // A symbol must be activated before instances of it are placed.
            symbol.Activate();
            return doc.Create.NewFamilyInstance(Line.CreateBound(start, end), symbol, level, StructuralType.Beam);
        }

        /// <summary>
        /// Returns the first id in enumeration order, or null when the collection is empty.
        /// </summary>
        private static ElementId GetFirst(ICollection<ElementId> ids)
        {
            foreach (ElementId id in ids) return id;
            return null;
        }
    }
}
