using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using BraleTec.ConfigForm;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.Public;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using WelviVio.Controls;
using Xunit;
using static RevitHost.SampleModel;

namespace BraleTec.Tests
{
    public partial class DesignInputTests
    {
        /// <summary>The user opens 设置 on the report, sets its controls through <paramref name="set"/> and clicks 确定.</summary>
        private static void Settings(OpeningDesignInputReportForm report, Action<OpeningDesignSettingForm> set)
        {
            Host.WhenShown<OpeningDesignSettingForm>(f => { set(f); Host.Click(f, "btnOK"); });
            Host.Click(report, "btnSetting");
        }

        private static DataGridView GridOf(OpeningDesignInputReportForm report)
        {
            return Host.Field<DataGridView>(report, "dataGridLocationInformation");
        }

        /// <summary>A row's number, host, floor plan, opening size and the kind of its record.</summary>
        private static string[] Shown(DataGridView grid)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells[2].Value, r.Cells[7].Value, r.Cells[9].Value, r.Tag.GetType().Name)).ToArray();
        }

        /// <summary>The first sheet's name and its rows, cells joined by "|".</summary>
        private static string[] Xls(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                return new[] { sheet.SheetName }.Concat(Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(r => sheet.GetRow(r) == null ? "" : string.Join("|", sheet.GetRow(r).Cells.Select(c => c.ToString())))).ToArray();
            }
        }

        /// <summary>A wall at x 5000 mm crossed by a 100 mm pipe at each y (mm).</summary>
        private static Host WallAndPipes(params double[] ys)
        {
            return NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                foreach (double y in ys)
                {
                    AddPipe(doc, level, P(1000, y, 2500), P(9000, y, 2500));
                }
            });
        }

        private static int Previews(Host host)
        {
            return new FilteredElementCollector(host.Doc).OfClass(typeof(DirectShape)).GetElementCount();
        }

        /// <summary>
        /// 设置 on the report: the levels are offered sorted; the choices are saved; the rows are renumbered by the
        /// pole type, a round opening at the threshold becomes rectangular (its row's record and its preview replaced)
        /// and every row and record takes the chosen level.
        /// </summary>
        [Fact]
        public void SettingsRenumberConvertAndSetTheLevel()
        {
            Host host = NewModel((doc, level) =>
            {
                Level.Create(doc, Mm(-3000)).Name = "B1";
                AddWall(doc, level, 5000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500), 300);
            });
            List<string> levels = null;
            Element oldPreview = null, newPreview = null;
            int previews = 0;
            Seen seen = Run(host, "rbProject", f =>
            {
                ElementId old = ((DbOpeningBase)GridOf(f).Rows[0].Tag).m_idModelGroup;
                Settings(f, s =>
                {
                    levels = s.cmbOtherLevel.Items.Cast<string>().ToList();
                    Host.Field<ComboBox>(s, "cmbPoleType").SelectedItem = "电气";
                    Host.Field<CheckBox>(s, "chkTrans").Checked = true;
                    Host.Field<TextBox>(s, "txtTransValue").Text = "300";
                    Host.Field<RadioButton>(s, "rbOtherLevel").Checked = true;
                    s.cmbOtherLevel.SelectedItem = "2F";
                });
                previews = Previews(host);
                oldPreview = host.Doc.GetElement(old);
                newPreview = host.Doc.GetElement(((DbOpeningBase)GridOf(f).Rows[0].Tag).m_idModelGroup);
            });
            Assert.Equal(new[] { "B1", "1F", "2F" }, levels);
            Assert.Equal(new[] { "True", "1", "电气1", "1+5000", "A+1000", "墙-圆形洞", "水管", "2F", "300", "450X450" }, seen.Rows[0].Take(10));
            DbRectWallOpening record = Assert.IsType<DbRectWallOpening>(seen.Records[0]);
            Assert.Equal("2F", record.m_strFloorPlan);
            Assert.Null(oldPreview);
            Assert.IsType<DirectShape>(newPreview);
            Assert.Equal(1, previews);
            XElement saved = XDocument.Load(Path.Combine(host.UserFolder, "OpeningSetting.xml")).Root.Element("PublicPage");
            Assert.Equal("电气|1|300|2|2F", string.Join("|", new[] { "strPoleType", "checkTrans", "transValue", "checkLevel", "strSelLevel" }.Select(a => (string)saved.Attribute(a))));
        }

        /// <summary>
        /// The conversion threshold both ways: on, a round floor opening at the threshold becomes rectangular and a wall
        /// opening just below it stays round; off, it turns round again, while a round duct's floor opening, rectangular
        /// from the start, stays so, and the round wall opening keeps its size in whole millimetres. The floor plan follows
        /// the host's level, then 新建标高.
        /// </summary>
        [Fact]
        public void ConversionFollowsTheThresholdBothWays()
        {
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddFloor(doc, level, 6000, 0, 10000, 10000, 4000);
                AddPipe(doc, level, P(1000, 3000, 2500), P(5500, 3000, 2500), 298.6);
                AddPipe(doc, level, P(7000, 2000, 2000), P(7000, 2000, 6000), 300);
                Duct.Create(doc, ConnectorProfileType.Round, level.Id, P(8000, 6000, 2000), P(8000, 6000, 6000)).Diameter = Mm(300);
            });
            string[] on = null, off = null;
            Run(host, "rbProject", f =>
            {
                Settings(f, s => { Host.Field<CheckBox>(s, "chkTrans").Checked = true; Host.Field<TextBox>(s, "txtTransValue").Text = "300"; });
                on = Shown(GridOf(f));
                Settings(f, s => { Host.Field<CheckBox>(s, "chkTrans").Checked = false; Host.Field<RadioButton>(s, "rbNewLevel").Checked = true; });
                off = Shown(GridOf(f));
            });
            Assert.Equal(new[]
            {
                "暖通1|1F|449|DbCircleWallOpening", "暖通2|1F|400X400|DbRectFloorOpening", "暖通3|1F|450X450|DbRectFloorOpening",
            }, on);
            Assert.Equal(new[]
            {
                "暖通1|新建标高|449|DbCircleWallOpening", "暖通2|新建标高|400X400|DbRectFloorOpening", "暖通3|新建标高|450|DbCircleFloorOpening",
            }, off);
        }

        /// <summary>
        /// 合成开口: two openings of one wall within the tolerance become one composite opening covering both, the
        /// same pipe's opening in the next wall (in line with them) is left alone, and the grid is rebuilt.
        /// </summary>
        [Fact]
        public void CompositeMergesNearOpeningsOfOneHost()
        {
            Pipe near = null;
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddWall(doc, level, 5400);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                near = AddPipe(doc, level, P(1000, 1290, 2500), P(5200, 1290, 2500));
            });
            int previews = 0;
            Seen seen = Run(host, "rbProject", f => { Host.Click(f, "btnAllSelect"); previews = Previews(host); });
            Assert.Equal("合成开口成功!", HYMessageBox.LastText);
            Assert.Equal(new[] { "暖通1|1+5000|A+1145|墙-矩形洞|490X200", "暖通2|1+5400|A+1000|墙-圆形洞|200" },
                seen.Rows.Select(r => string.Join("|", r[2], r[3], r[4], r[5], r[9])));
            DbCompositeOpening composite = Assert.IsType<DbCompositeOpening>(seen.Records[0]);
            Assert.Contains(near.UniqueId, composite.m_strCutUniqueId);
            Assert.Equal(2, previews);
        }

        /// <summary>Openings 150 mm apart are not merged under the default tolerance of 100 mm (the grid kept); under 200 mm they are.</summary>
        [Fact]
        public void CompositeMergesOnlyWithinTheTolerance()
        {
            Host host = WallAndPipes(1000, 1350);
            string[] apart = null;
            string failed = null;
            Seen seen = Run(host, "rbProject", f =>
            {
                Host.Click(f, "btnAllSelect");
                failed = HYMessageBox.LastText;
                apart = Shown(GridOf(f));
                Settings(f, s => Host.Field<TextBox>(s, "txtCombineTolerance").Text = "200");
                Host.Click(f, "btnAllSelect");
            });
            Assert.Equal("合成开口失败!", failed);
            Assert.Equal(new[] { "暖通1|1F|200|DbCircleWallOpening", "暖通2|1F|200|DbCircleWallOpening" }, apart);
            Assert.Equal("合成开口成功!", HYMessageBox.LastText);
            Assert.Equal("550X200", Assert.Single(seen.Rows)[9]);
        }

        /// <summary>
        /// 导出: the checked rows, with the remark typed in the grid, go to the XML file chosen in the path form, named
        /// in order and with the designer; the path is kept for the next export; with no row checked the user is told.
        /// </summary>
        [Fact]
        public void ExportWritesTheCheckedRowsAndRemembersThePath()
        {
            Host host = WallAndPipes(1000, 4000, 6000);
            string xml = Path.Combine(host.UserFolder, "出图", "开洞.xml");
            string exported = null, nextPath = null;
            Run(host, "rbProject", f =>
            {
                DataGridView grid = GridOf(f);
                grid.Rows[1].Cells[0].Value = false;
                grid.Rows[2].Cells["Remark1"].Value = "预留";
                Host.WhenShown<SelecteXmlPathForm>(p => { p.m_txtPath.Text = xml; p.m_btnOK.PerformClick(); });
                Host.Click(f, "btnExportData");
                exported = HYMessageBox.LastText;
                nextPath = new SelecteXmlPathForm(HYOpeningCommon.DataEnum.ESelecteXmlPathForm.BtnImport).XmlPathName;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    row.Cells[0].Value = false;
                }
                Host.Click(f, "btnExportData");
            });
            Assert.Equal("基于Revit的出图数据表格导出成功", exported);
            XElement root = XDocument.Load(xml).Root;
            Assert.Equal("tester", (string)root.Attribute("DesignUser"));
            Assert.Equal(new[] { "暖通1|暖通开口1|A+1000|", "暖通3|暖通开口2|A+6000|预留" },
                root.Elements("Opening").Select(e => string.Join("|", new[] { "Number", "Name", "AxisY", "Remark" }.Select(a => (string)e.Attribute(a)))));
            Assert.Equal(xml, nextPath);
            Assert.Equal("没有需要导出的数据！", HYMessageBox.LastText);
        }

        /// <summary>
        /// 出图表格 after 合成开口 (which rebuilt the grid with its time): an .xls in the user folder named from the
        /// project title, with the title row, the header, one row per opening with the grid's remark, and the time row.
        /// </summary>
        [Fact]
        public void DrawingTableWritesTheRowsToAnXls()
        {
            Host host = WallAndPipes(1000, 1290, 4000);
            Seen seen = Run(host, "rbProject", f =>
            {
                Host.Click(f, "btnAllSelect");
                GridOf(f).Rows[1].Cells["Remark1"].Value = "预留";
                Host.Click(f, "btnGenerateExcel");
            });
            Assert.Equal(new[]
            {
                "项目-换砍洞设计表", "项目-换砍洞设计表", "",
                "编号|X坐标|Y坐标|洞口地点|明细|楼层标高|砍洞尺寸|换洞尺寸|备注",
                "暖通1|1+5000|A+1145|墙-矩形洞|水管|1F|490X200|490X200|",
                "暖通2|1+5000|A+4000|墙-圆形洞|水管|1F|100|200|预留",
                "", seen.Rows[0][10],
            }, Xls(Path.Combine(host.UserFolder, "项目-换砍洞设计表.xls")));
        }

        /// <summary>When the table's file is in use (and the first numbered name taken), the next free numbered name is written.</summary>
        [Fact]
        public void DrawingTableInUseGoesToANumberedName()
        {
            Host host = WallAndPipes(1000);
            string name = Path.Combine(host.UserFolder, "项目-换砍洞设计表");
            Directory.CreateDirectory(host.UserFolder);
            File.WriteAllText(name + ".xls", "in use");
            File.WriteAllText(name + "1.xls", "kept");
            using (new FileStream(name + ".xls", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Run(host, "rbProject", f => Host.Click(f, "btnGenerateExcel"));
            }
            Assert.Equal("kept", File.ReadAllText(name + "1.xls"));
            Assert.Equal("暖通1|1+5000|A+1000|墙-圆形洞|水管|1F|100|200|", Xls(name + "2.xls")[4]);
        }
    }
}
