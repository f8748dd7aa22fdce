using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using BraleTec.Cmd;
using BraleTec.ConfigForm;
using BraleTec.Public;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using WelviVio.Controls;
using Xunit;
using static RevitHost.SampleModel;

namespace BraleTec.Tests
{
    public partial class DesignInputTests
    {
        static List<FamilyInstance> Openings(Document doc) => new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_GenericModel)
            .WhereElementIsNotElementType().ToElements().OfType<FamilyInstance>().ToList();

        static int Previews(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).GetElementCount();

        static int SizeMm(Element e, string name) => (int)Math.Round(e.LookupParameter(name).AsDouble() * 304.8);

        /// <summary>
        /// 三维开口: of a pipe through a wall and a duct through a floor, and a second pipe the user unticks, the ticked
        /// rows are exported and the report closes; the previews are rolled back, each ticked opening becomes an opening
        /// family instance in its host with its size, shared parameters and storage record; its record is marked Created
        /// with the instance's UniqueId and exported again, and the user is told so.
        /// </summary>
        [Fact]
        public void CreateButtonMakesTheTickedOwnOpenings()
        {
            Wall wall = null;
            Floor floor = null;
            Host host = NewModel((doc, level) =>
            {
                wall = AddWall(doc, level, 5000);
                floor = AddFloor(doc, level, 0, 0, 10000, 10000, 4000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                AddPipe(doc, level, P(1000, 3000, 2500), P(9000, 3000, 2500));
                Autodesk.Revit.DB.Mechanical.Duct.Create(doc, ConnectorProfileType.Rectangular, level.Id, P(7000, 7000, 2000), P(7000, 7000, 6000));
            });
            List<DbOpeningBase> records = null;
            bool closed = false;
            Run(host, "rbProject", f =>
            {
                DataGridView grid = Host.Field<DataGridView>(f, "dataGridLocationInformation");
                records = grid.Rows.Cast<DataGridViewRow>().Select(r => (DbOpeningBase)r.Tag).ToList();
                grid.Rows[1].Cells[0].Value = false;
                Host.Click(f, "button6");
                closed = f.IsDisposed;
            });
            Assert.True(closed);

            Assert.Equal(new[] { "A+1000", "A+3000", "A+7000" }, records.Select(r => r.m_strAxisY).ToArray());
            Assert.Equal(0, Previews(host.Doc));
            List<FamilyInstance> openings = Openings(host.Doc);
            Assert.Equal(new[] { "圆形墙洞", "矩形板洞" }, openings.Select(o => o.Symbol.Family.Name).ToArray());
            Assert.Equal(new Element[] { wall, floor }, openings.Select(o => o.Host).ToArray());
            Assert.Equal(200, SizeMm(openings[0], "洞口直径"));
            Assert.Equal(new[] { 500, 300 }, new[] { SizeMm(openings[1], "洞口宽度"), SizeMm(openings[1], "洞口高度") });
            Assert.Equal(new[] { "200", "500X300" }, openings.Select(o => o.LookupParameter("开洞直径/宽度").AsString()).ToArray());
            Assert.Equal(new[] { "暖通开口1", "暖通开口2" }, openings.Select(o => o.LookupParameter("开洞名称").AsString()).ToArray());
            Schema schema = Schema.Lookup(BraleTec.OpeningCheck.OpeningCheckReportForm.strOPGuid);
            Assert.Equal(new[] { "圆形墙洞", "矩形板洞" }, openings.Select(o => o.GetEntity(schema).Get<string>("OPFamilyType1")).ToArray());
            DbOpeningBase[] made = { records[0], records[2] };
            Assert.Equal(openings.Select(o => o.UniqueId), made.Select(r => r.m_strGuid));
            Assert.All(made, r => Assert.Equal(EOpeningState.Created, r.m_eOpeningState));
            Assert.Equal(EOpeningState.Exist, records[1].m_eOpeningState);
            XElement xml = XElement.Load(Path.Combine(host.UserFolder, "OpeningData.xml"));
            Assert.Equal("1", xml.Attribute("OpeningCreated").Value);
            Assert.Equal(made.Select(r => r.m_strGuid + "Created"), xml.Elements("Opening").Select(e => e.Attribute("Guid").Value + e.Attribute("State").Value));
            Assert.Equal("创建洞口成功！", HYMessageBox.LastText);
        }

        /// <summary>
        /// Openings only in a linked wall: the report ticks its rows, but 三维开口, also after 设置 renumbered them, only
        /// tells the user to choose own openings; the report stays open, and once closed nothing is created or exported.
        /// </summary>
        [Fact]
        public void LinkedRowsAloneCreateNothing()
        {
            Document link = new Document("链接建筑");
            using (Transaction t = new Transaction(link, "link"))
            {
                t.Start();
                AddWall(link, Level.Create(link, 0), 6000);
                t.Commit();
            }
            Host host = NewModel((doc, level) =>
            {
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                RevitLinkInstance.Create(doc, link, XYZ.Zero);
            });
            string ticked = null;
            bool open = false;
            Run(host, "rbProject", f =>
            {
                DataGridView grid = Host.Field<DataGridView>(f, "dataGridLocationInformation");
                ticked = string.Concat(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                Settings(f, s => Host.Field<ComboBox>(s, "cmbPoleType").SelectedItem = "电气");
                Host.Click(f, "button6");
                open = f.Visible;
            });
            Assert.Equal("True", ticked);
            Assert.True(open);
            Assert.StartsWith("请选择开口数据", HYMessageBox.LastText);
            Assert.Empty(Openings(host.Doc));
            Assert.Equal(0, Previews(host.Doc));
            Assert.False(File.Exists(Path.Combine(host.UserFolder, "OpeningData.xml")));
        }

        /// <summary>
        /// When the host of one opening is gone by the time the openings are made, none of them is kept (the family
        /// loads too) and the log names the cut element and the host.
        /// </summary>
        [Fact]
        public void AMissingHostRollsAllOpeningsBackAndIsLogged()
        {
            Wall second = null;
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                second = AddWall(doc, level, 7000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
            });
            Seen seen = Run(host, "rbProject");
            DbOpeningBase lost = seen.Records[1];
            Assert.Equal(second.UniqueId, lost.m_strHostUniqueId);
            host.Change(() => host.Doc.Delete(second.Id));
            int before = Host.Count(host.Doc);

            CmdOpeningDesignInput cmd = new CmdOpeningDesignInput();
            Assert.False(cmd.Create3DOpening(host.Doc, new HYCodeBase.WinForm.WindowHandle(IntPtr.Zero), new LinkedList<DbOpeningBase>(seen.Records)));

            Assert.Equal(before, Host.Count(host.Doc));
            Assert.Empty(Openings(host.Doc));
            Assert.EndsWith("Element:" + lost.m_strCutUniqueId + " cut the Element:" + second.UniqueId,
                File.ReadAllLines(Path.Combine(host.UserFolder, "OpeningLog.txt")).Last());
        }

        /// <summary>
        /// 重选开口 closes the report, rolls the previews back and runs the command afresh, which stops at the licence
        /// check. 增量开口 does the same on this command: after the check, Esc at the pick gives the report of the earlier
        /// openings (the selected equipment's among them) again; a remark is typed, the equipment selected again and a
        /// second add picks the first pipe's duplicate and a new pipe: the report lists the earlier openings once, with the remark, and the new one, and the
        /// command holds each element once.
        /// </summary>
        [Fact]
        public void ReselectAndAddRunTheCommandAgain()
        {
            Pipe first = null, copy = null, next = null;
            FamilyInstance equip = null;
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                first = AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                copy = AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                next = AddPipe(doc, level, P(1000, 3000, 2500), P(9000, 3000, 2500));
                equip = AddBox(doc, level, "OST_MechanicalEquipment", 800, 800, 600, P(5000, 6000, 1000));
            });
            host.Pick(new List<Reference> { new Reference(first) });
            bool flagged = false;
            Seen reselect = Run(host, "rbObject", f =>
            {
                Host.Click(f, "button7");
                flagged = CmdOpeningDesignInput.m_isreselect && f.IsDisposed;
            });
            Assert.True(flagged);
            Assert.Equal(Result.Failed, reselect.Again);
            Assert.False(CmdOpeningDesignInput.m_isreselect);
            Assert.Equal(0, Previews(host.Doc));

            host.UiDoc.Selection.SetElementIds(new List<ElementId> { equip.Id });
            host.Pick(new List<Reference> { new Reference(first) });
            CmdOpeningDesignInput cmd = new CmdOpeningDesignInput();
            int pass = 0;
            List<string> afterEsc = null;
            DbOpeningBase earlier = null;
            Seen add = Run(host, "rbObject", f =>
            {
                DataGridView grid = Host.Field<DataGridView>(f, "dataGridLocationInformation");
                if (++pass == 1)
                {
                    Host.Click(f, "btnAddNew");
                }
                else if (pass == 2)
                {
                    afterEsc = grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[4].Value)).ToList();
                    earlier = (DbOpeningBase)grid.Rows[0].Tag;
                    grid.Rows[0].Cells["Remark1"].Value = "预留套管";
                    host.UiDoc.Selection.SetElementIds(new List<ElementId> { equip.Id });
                    host.Pick(new List<Reference> { new Reference(copy), new Reference(next) });
                    Host.Click(f, "btnAddNew");
                    flagged = CmdOpeningDesignInput.m_isadditional && f.IsDisposed && Previews(host.Doc) == 2;
                }
            }, cmd: cmd);
            Assert.Equal(Result.Failed, add.Again);
            Assert.Equal(new[] { "A+1000", "A+6000" }, afterEsc);
            Assert.True(flagged);
            Assert.False(CmdOpeningDesignInput.m_isadditional);
            Seen added = add.Next.Next;
            Assert.Equal(new[] { "A+1000", "A+6000", "A+3000" }, added.Rows.Select(r => r[4]).ToArray());
            Assert.Same(earlier, added.Records[0]);
            Assert.Equal("预留套管", added.Rows[0][11]);
            Assert.Equal(next.UniqueId, added.Records[2].m_strCutUniqueId);
            MEPData held = Host.Field<MEPData>(cmd, "m_mepData");
            Assert.Equal(new[] { first, copy, next }, held.m_lstPipe);
            Assert.Equal(new[] { equip }, held.m_dictionaryEquip.Keys);
            Assert.Equal(0, Previews(host.Doc));
        }

        /// <summary>
        /// Double-clicking a row shows and selects its preview; editing a remark updates the record; Esc closes the
        /// report, which saves its position to BraleTec.xml, turns the 3D view's section box off and ends the pick loop.
        /// </summary>
        [Fact]
        public void RowsLocateAndTakeRemarksAndEscSavesThePosition()
        {
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
            });
            View3D view = host.Change(() => View3D.CreateIsometric(host.Doc, ElementId.InvalidElementId));
            host.Change(() => { host.Doc.ActiveView = view; return view.IsSectionBoxActive = true; });
            DbOpeningBase record = null;
            List<ElementId> shown = null;
            bool closed = false, boxOn = true;
            Run(host, "rbProject", f =>
            {
                DataGridView grid = Host.Field<DataGridView>(f, "dataGridLocationInformation");
                record = (DbOpeningBase)grid.Rows[0].Tag;
                Host.Call(grid, "OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(2, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                shown = host.UiDoc.LastShownElementIds.ToList();
                grid.Rows[0].Cells["Remark1"].Value = "预留套管";
                f.Location = new System.Drawing.Point(150, 90);
                Host.Call(f, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                closed = f.IsDisposed;
                boxOn = view.IsSectionBoxActive;
            });
            Assert.Equal(new[] { record.m_idModelGroup }, shown);
            Assert.Equal("预留套管", record.m_strRemark);
            Assert.True(closed);
            Assert.False(boxOn);
            XElement saved = XElement.Load(Path.Combine(host.UserFolder, "BraleTec.xml"));
            Assert.Equal("150,90", saved.Attribute("positionX").Value + "," + saved.Attribute("positionY").Value);
        }
    }
}
