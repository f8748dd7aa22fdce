using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using BraleTec.Cmd;
using BraleTec.ConfigForm;
using HYCodeBase.WinForm;
using HYRevitCode;
using HYView;
using WelviVio.Controls;
using WelviVio.LIB;
using Xunit;
using static RevitHost.SampleModel;

namespace BraleTec.Tests
{
    /// <summary>Sleeves for picked pipes (CmdCasingPipeAdd), run behind the licence check.</summary>
    public class CasingPipeTests
    {
        /// <summary>Execute's steps after the licence check, in its order; the user's picks are queued on the host.</summary>
        static Result Run(Host host)
        {
            CmdCasingPipeAdd cmd = new CmdCasingPipeAdd();
            EntQuickSel entq = new EntQuickSel();
            try
            {
                Host.SetField(cmd, "m_CurUIDoc", host.CmdData.Application.ActiveUIDocument);
                Host.SetField(cmd, "m_Doc", host.CmdData.Application.ActiveUIDocument.Document);
                if (SwitchView.SetUsableView(CmdViewType.EleRoOpBind, host.CmdData) != Result.Succeeded)
                    return Result.Failed;
                XmlDocument xml = new XmlDocument();
                xml.Load(Product.DataLocation + "WelviVioAPISetting.xml");
                Host.SetField(cmd, "m_docXMLConfig", xml);
                WindowHandle hWndRevit = new WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
                CasingPipeAddForm form = new CasingPipeAddForm(hWndRevit);
                form.Show(hWndRevit);
                CmdCasingPipeAdd.SendMessage(hWndRevit.Handle, 0x0007, IntPtr.Zero, IntPtr.Zero);
                Host.Call(cmd, "SetORISToDelete");
                Dictionary<Pipe, bool> dicPickTeups = new Dictionary<Pipe, bool>();
                while (true)
                {
                    object[] args = { (short)form.m_nSelPipeType, dicPickTeups, host.Doc };
                    if ((bool)Host.Call(cmd, "pickSelPipeTypeElements", args))
                    {
                        Host.SetField(cmd, "m_strSelPipeType", form.m_strPipeDiaType);
                        Host.Call(cmd, "runPoraByDP", form.m_nDrivepipeType, args[1]);
                    }
                    else if (form.m_bSelPipeTypeChange)
                    {
                        form.m_bSelPipeTypeChange = false;
                    }
                    else
                    {
                        form.Close();
                        break;
                    }
                }
            }
            catch
            {
                entq.HookStop();
                return Result.Failed;
            }
            finally
            {
                entq.HookStop();
            }
            return Result.Succeeded;
        }

        /// <summary>The user, during a pick, switches the form to several pipes.</summary>
        static readonly Action Multi = () =>
            Host.Field<RadioButton>(System.Windows.Forms.Application.OpenForms.OfType<CasingPipeAddForm>().Single(f => f.Visible), "rbMultiPipe").Checked = true;

        /// <summary>The user, during a pick, chooses the De pipe size column.</summary>
        static readonly Action De = () =>
            Host.Field<ComboBox>(System.Windows.Forms.Application.OpenForms.OfType<CasingPipeAddForm>().Single(f => f.Visible), "cmbPipeDiaType").SelectedIndex = 1;

        /// <summary>A model with one level at 0 and its plan as the active view; draw adds the rest.</summary>
        static Host Model(Action<Document, Level> draw)
        {
            Document doc = new Document("套管");
            Host host = new Host(doc);
            host.Change(() =>
            {
                Level level = Level.Create(doc, 0);
                draw(doc, level);
                return doc.ActiveView = ViewPlan.Create(doc, ElementId.InvalidElementId, level.Id);
            });
            return host;
        }

        static Pipe NewPipe(Document doc, Level level, XYZ start, XYZ end) =>
            Pipe.Create(doc, ElementId.InvalidElementId, ElementId.InvalidElementId, level.Id, start, end);

        static Wall NewWall(Document doc, Level level, Curve curve) => Wall.Create(doc, curve, level.Id, false);

        static List<FamilyInstance> Sleeves(Document doc) =>
            new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_GenericModel).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

        static string XData(Element e, string field) =>
            e.GetEntity(Schema.Lookup(new Guid(CmdCasingPipeAdd.m_strXDataGuid))).Get<string>(field);

        static XYZ At(Element e) => ((LocationPoint)e.Location).Point;

        static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual, 1e-6), expected + " != " + actual);

        /// <summary>Sleeves: one host pipe picked through a wall at right angles, after the user chose the De column during
        /// the pick, gets one sleeve of that size, tied to pipe and wall.</summary>
        [Fact]
        public void HostPipeThroughAWallGetsOneSleeveTiedToPipeAndWall()
        {
            Wall wall = null;
            Pipe pipe = null;
            Host host = Model((doc, level) =>
            {
                WallType type = WallType.Create(doc, "墙 250", Mm(250));
                wall = Wall.Create(doc, Line.CreateBound(P(-2000, 5000, 0), P(8000, 5000, 0)), type.Id, level.Id, Mm(3000), 0, false, false);
                pipe = NewPipe(doc, level, P(1000, 1000, 2500), P(1000, 9000, 2500));
            });
            host.Pick(De, new Reference(pipe));

            Assert.Equal(Result.Succeeded, Run(host));

            FamilyInstance sleeve = Assert.Single(Sleeves(host.Doc));
            Assert.Equal("矩形墙套管", sleeve.Symbol.FamilyName);
            Near(P(1000, 5000, 2500), At(sleeve));
            Assert.Equal(Math.PI / 2, ((LocationPoint)sleeve.Location).Rotation, 6);
            Assert.Equal(Mm(250), sleeve.LookupParameter("顶部偏移").AsDouble(), 9);
            Assert.Equal("矩形墙|De|DN125", sleeve.LookupParameter("WelviVio.开洞类型").AsString());
            Assert.Equal("2.50", sleeve.LookupParameter("WelviVio.厚度").AsString());
            Assert.Equal(pipe.UniqueId, XData(sleeve, "DB_INTER_GUID"));
            Assert.Equal(wall.UniqueId, XData(sleeve, "MEP_OPENING_GUID"));
            Assert.DoesNotContain(System.Windows.Forms.Application.OpenForms.OfType<CasingPipeAddForm>(), f => f.Visible);
        }

        /// <summary>Linked pipes, picked on their own or through their link (second pick), get their wall and beam
        /// sleeves at host coordinates; a pick of a host pipe and a link together keeps the host pipe only; a linked pipe
        /// picked again in a later run gets its sleeves replaced.</summary>
        [Fact]
        public void LinkedPipesGetSleevesAtHostCoordinatesAndAMixedPickKeepsHostPipes()
        {
            Document link = new Document("链接");
            Pipe linked = null, linked2 = null, own = null;
            FamilyInstance beam = null;
            RevitLinkInstance instance = null;
            using (Transaction t = new Transaction(link, "建模"))
            {
                t.Start();
                Level level = Level.Create(link, 0);
                linked = NewPipe(link, level, P(1000, 1000, 2500), P(1000, 9000, 2500));
                linked2 = NewPipe(link, level, P(2000, 1000, 2500), P(2000, 9000, 2500));
                t.Commit();
            }
            Host host = Model((doc, level) =>
            {
                NewWall(doc, level, Line.CreateBound(P(-2000, 5000, 0), P(8000, 5000, 0)));
                beam = AddBeam(doc, level, P(2500, 3000, 2800), P(8000, 3000, 2800));
                own = NewPipe(doc, level, P(6000, 1000, 2500), P(6000, 9000, 2500));
                instance = RevitLinkInstance.Create(doc, link, P(2000, 0, 0));
            });
            host.Pick(new Reference(linked).CreateLinkReference(instance), Multi, new List<Reference> { new Reference(instance) },
                new List<Reference> { new Reference(linked2).CreateLinkReference(instance) },
                new List<Reference> { new Reference(own), new Reference(instance) });

            Run(host);

            List<FamilyInstance> sleeves = Sleeves(host.Doc);
            Assert.Equal(6, sleeves.Count);
            List<FamilyInstance> ofLinked = sleeves.Where(s => XData(s, "DB_INTER_GUID") == linked.UniqueId).OrderBy(s => At(s).Y).ToList();
            Assert.Equal(2, ofLinked.Count);
            Near(P(3000, 3000, 2500), At(ofLinked[0]));
            Assert.Equal(beam.UniqueId, XData(ofLinked[0], "MEP_OPENING_GUID"));
            Assert.Equal(Mm(300), ofLinked[0].LookupParameter("顶部偏移").AsDouble(), 9);
            Near(P(3000, 5000, 2500), At(ofLinked[1]));
            Assert.Equal(Mm(200), ofLinked[1].LookupParameter("顶部偏移").AsDouble(), 9);
            Assert.Equal(new[] { 4000.0, 4000, 6000, 6000 }, sleeves.Except(ofLinked).Select(s => Math.Round(At(s).X * 304.8)).OrderBy(x => x));
            Assert.Equal(2, sleeves.Count(s => XData(s, "DB_INTER_GUID") == own.UniqueId));

            host.Pick(new Reference(linked).CreateLinkReference(instance));
            Run(host);
            Assert.Equal(6, Sleeves(host.Doc).Count);
            Assert.Equal(sleeves.Except(ofLinked), Sleeves(host.Doc).Intersect(sleeves));
        }

        /// <summary>A vertical pipe through a floor gets one profile sleeve at the floor's height; a sloped one gets none.</summary>
        [Fact]
        public void VerticalPipeThroughAFloorGetsAFloorSleeveAndASlopedOneNone()
        {
            Floor floor = null;
            Pipe up = null, sloped = null;
            Host host = Model((doc, level) =>
            {
                floor = AddFloor(doc, level, 0, 0, 10000, 10000, 4000);
                up = NewPipe(doc, level, P(2000, 2000, 1000), P(2000, 2000, 6000));
                sloped = NewPipe(doc, level, P(5000, 2000, 3000), P(7000, 2000, 5000));
            });
            host.Pick(new Reference(up), new Reference(sloped));

            Run(host);

            FamilyInstance sleeve = Assert.Single(Sleeves(host.Doc));
            Assert.Equal("轮廓", sleeve.Symbol.FamilyName);
            Near(P(2000, 2000, 4000), At(sleeve));
            Assert.Equal(Mm(200), sleeve.LookupParameter("顶部偏移").AsDouble(), 9);
            Assert.Equal(Mm(116), sleeve.LookupParameter("底部偏移").AsDouble(), 9);
            Assert.Equal(Mm(2), sleeve.LookupParameter("偏移").AsDouble(), 9);
            Assert.Equal("4.00", sleeve.LookupParameter("WelviVio.厚度").AsString());
            Assert.Equal(up.UniqueId, XData(sleeve, "DB_INTER_GUID"));
            Assert.Equal(floor.UniqueId, XData(sleeve, "MEP_OPENING_GUID"));
        }

        /// <summary>Picking a pipe again, in the same run or in a later one, replaces its sleeves and leaves the others.</summary>
        [Fact]
        public void RepickReplacesThatPipesSleevesOnly()
        {
            Pipe a = null, b = null;
            Host host = Model((doc, level) =>
            {
                NewWall(doc, level, Line.CreateBound(P(-2000, 5000, 0), P(8000, 5000, 0)));
                a = NewPipe(doc, level, P(1000, 1000, 2500), P(1000, 9000, 2500));
                b = NewPipe(doc, level, P(3000, 1000, 2500), P(3000, 9000, 2500));
            });
            host.Pick(new Reference(a), new Reference(b), new Reference(a));
            Run(host);
            Assert.Equal(2, Sleeves(host.Doc).Count);
            FamilyInstance ofB = Sleeves(host.Doc).Single(s => XData(s, "DB_INTER_GUID") == b.UniqueId);

            host.Change(() => a.LevelOffset = Mm(1500));
            host.Pick(new Reference(a));
            Run(host);

            List<FamilyInstance> sleeves = Sleeves(host.Doc);
            Assert.Equal(2, sleeves.Count);
            Assert.Contains(ofB, sleeves);
            Near(P(1000, 5000, 1500), At(sleeves.Single(s => s != ofB)));
        }

        /// <summary>A pipe size missing from the XML: its own message for one pipe, the count for several.</summary>
        [Fact]
        public void MissingSizeGivesItsMessageForOnePipeAndTheCountForSeveral()
        {
            Pipe p33 = null, p34 = null, p100 = null;
            Host host = Model((doc, level) =>
            {
                NewWall(doc, level, Line.CreateBound(P(-2000, 5000, 0), P(8000, 5000, 0)));
                p33 = NewPipe(doc, level, P(1000, 1000, 2500), P(1000, 9000, 2500));
                p34 = NewPipe(doc, level, P(3000, 1000, 2500), P(3000, 9000, 2500));
                p100 = NewPipe(doc, level, P(6000, 1000, 2500), P(6000, 9000, 2500));
                p33.Diameter = Mm(33);
                p34.Diameter = Mm(34);
            });
            List<string> messages = new List<string>();
            HYMessageBox.Answer = text => { messages.Add(text); return DialogResult.OK; };
            host.Pick(new Reference(p33), Multi, new List<Reference> { new Reference(p33), new Reference(p34), new Reference(p100) });

            Run(host);

            Assert.Equal(new[] { "矩形墙套管类型族的缺少属性Radius33，请检查XML配置文件", "缺少2个管道的开洞参数信息,请检查XML配置文件" }, messages);
            Assert.Equal(p100.UniqueId, XData(Assert.Single(Sleeves(host.Doc)), "DB_INTER_GUID"));
        }

        /// <summary>Walls parallel, oblique or arced to the pipe get no sleeve; the one at right angles does.</summary>
        [Fact]
        public void WallsNotAtRightAnglesOrArcedGetNoSleeve()
        {
            Wall square = null;
            Pipe pipe = null;
            Host host = Model((doc, level) =>
            {
                pipe = NewPipe(doc, level, P(0, 1000, 2500), P(9000, 1000, 2500));
                NewWall(doc, level, Line.CreateBound(P(-1000, 1000, 0), P(10000, 1000, 0)));
                NewWall(doc, level, Arc.Create(P(3000, -1000, 0), P(3000, 3000, 0), P(4000, 1000, 0)));
                NewWall(doc, level, Line.CreateBound(P(7500, 0, 0), P(8500, 2000, 0)));
                square = NewWall(doc, level, Line.CreateBound(P(6000, -2000, 0), P(6000, 8000, 0)));
            });
            host.Pick(new Reference(pipe));

            Run(host);

            FamilyInstance sleeve = Assert.Single(Sleeves(host.Doc));
            Assert.Equal(square.UniqueId, XData(sleeve, "MEP_OPENING_GUID"));
            Near(P(6000, 1000, 2500), At(sleeve));
        }
    }
}
