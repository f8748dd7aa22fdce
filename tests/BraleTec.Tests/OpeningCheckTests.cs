/*
 * Drives the opening check end to end without its licence check. CreatedAndExported builds a model
 * with a pipe through a wall and a duct through a floor, runs opening design input's private steps
 * by reflection to create both 3D openings, and exports them to an XML file in the user folder.
 * RunCheck repeats CmdOpeningCheck.Execute's steps, answering the path form through WhenShown, and
 * hands the imported records to ShowCheckResult. Each test registers its report handler before
 * RunCheck because the report is only shown inside that call; the handler records what the form
 * shows and closes it, and the assertions then read the captured locals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using BraleTec.Cmd;
using BraleTec.ConfigForm;
using BraleTec.OpeningCheck;
using BraleTec.Public;
using HYCodeBase.WinForm;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using LevelHelpers;
using WelviVio.Revit;
using Xunit;
using static RevitHost.SampleModel;

namespace BraleTec.Tests
{
    public class OpeningCheckTests
    {
        /// <summary>
        /// Opening design input finds a pipe through a wall and a duct through a floor, creates their 3D openings and
        /// exports them; the opening check matches both, previews them, lists them and, when the report closes, leaves
        /// the model as it was.
        /// </summary>
        [Fact]
        public void CheckListsTheCreatedOpeningsAndRollsThePreviewsBack()
        {
            string xml;
            // The returned XML path is both the export target and the file the check later
            // imports.
            Host host = CreatedAndExported(out xml);
            List<Element> openings = GenericModels(host.Doc);
            // the user moved the wall opening after the export: the check previews it where it now is
            FamilyInstance moved = openings.Cast<FamilyInstance>().First(o => o.Symbol.Family.Name == "圆形墙洞");
            // P builds the point from millimetres, so the wall opening moves 300 mm along Y.
            // Change needs a result type, hence the dummy 0.
            host.Change(() => { ElementTransformUtils.MoveElement(host.Doc, moved.Id, P(0, 300, 0)); return 0; });
            List<string[]> rows = null;
            List<DbOpeningBase> tags = null;
            List<ElementId> located = new List<ElementId>(), previews = null;
            string[] looks = new string[3];
            // Starts at -1 so a FormClosed that never fired is told apart from an empty selection.
            int released = -1;
            // The timer polls every 50 ms and the handler runs once the report is visible inside
            // RunCheck.
            Host.WhenShown<OpeningCheckReportForm>(f =>
            {
                DataGridView grid = Grid(f);
                // Convert.ToString turns an empty cell into "", which is what the last (remark)
                // column is compared against.
                rows = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray()).ToList();
                tags = grid.Rows.Cast<DataGridViewRow>().Select(r => (DbOpeningBase)r.Tag).ToList();
                // Generic models that were not there before the check are the report's previews.
                previews = GenericModels(host.Doc).Select(e => e.Id).Except(openings.Select(o => o.Id)).ToList();
                grid.ClearSelection();
                // Selecting row 1 selects its preview, so located starts with
                // tags[1].m_idModelGroup.
                grid.Rows[1].Selected = true;
                located.AddRange(host.UiDoc.Selection.GetElementIds());
                // The event args name column 0, row 0 with two clicks, so the double-click locates
                // the first row's preview and adds tags[0].m_idModelGroup.
                Host.Call(f, "DgHostDesignInputCellDoubleClick", grid, new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                located.AddRange(host.UiDoc.Selection.GetElementIds());
                for (int i = 0; i < 3; i++)
                {
                    // Snapshots the button text, form width and each column's visibility before
                    // each of three clicks: "<" at width 340 with some columns hidden, then ">" at
                    // 900 with all shown, then back, so the button toggles.
                    looks[i] = Host.Field<Button>(f, "buttonShrink").Text + f.Width + string.Concat(grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Visible ? "+" : "-"));
                    Host.Click(f, "buttonShrink");
                }
                f.Location = new System.Drawing.Point(120, 80);
                // Subscribed before Close so the selection count is read at the moment the form
                // closes.
                f.FormClosed += (s, e) => released = host.UiDoc.Selection.GetElementIds().Count;
                f.Close();
            });
            Assert.Equal(Result.Succeeded, RunCheck(host, new CmdOpeningCheck(), xml));
            Assert.Equal(2, rows.Count);
            string date = moved.LookupParameter("设计日期").AsString();
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", date);
            // The wall at x 5000 and the pipe at y 1000 give "1+5000" and "A+1000" from grids 1
            // and A. The Y stays 1000 after the 300 mm move, so the axis columns come from the
            // exported record, while row 1's "2F" places the duct's opening on the upper level.
            Assert.Equal(new[] { "待拉伸", "1", "1+5000", "A+1000", "墙-圆形洞", "水管", "1F", "200", "圆形墙洞-水管", date, "" }, rows[0]);
            Assert.Equal(new[] { "待拉伸", "2", "1+7000", "A+7000", "楼板-矩形洞", "风管", "2F", "500X300", "矩形板洞-风管", date, "" }, rows[1]);
            // The record's profile position is updated to where the moved instance now stands.
            Assert.True(((LocationPoint)moved.Location).Point.IsAlmostEqualTo(tags[0].m_profile.m_position));
            // a preview for each opening, located by selecting a row and by double-clicking one
            Assert.Equal(2, previews.Count);
            Assert.Equal(new[] { tags[1].m_idModelGroup, tags[0].m_idModelGroup }, located);
            // Each preview is exactly one record's model group.
            Assert.Equal(previews.OrderBy(i => i.IntegerValue), tags.Select(t => t.m_idModelGroup).OrderBy(i => i.IntegerValue));
            Assert.Equal(new[] { "<340+++++---+--", ">900+++++++++++", "<340+++++---+--" }, looks);
            // closed: selection released, previews rolled back, the 3D view active, the position saved
            Assert.Equal(0, released);
            // After closing, only the original openings remain, in the same order.
            Assert.Equal(openings.Select(o => o.Id), GenericModels(host.Doc).Select(e => e.Id));
            Assert.IsType<View3D>(host.Doc.ActiveView);
            XElement saved = XElement.Load(Path.Combine(host.UserFolder, "OpeningReportFormLocation.xml"));
            Assert.Equal("120,80", saved.Attribute("X").Value + "," + saved.Attribute("Y").Value);
        }

        /// <summary>
        /// An opening that matches no instance gets no row; a composite opening shows the composite label, a recorded one
        /// 已存在; without the opening schema the family column shows its marker;
        /// the report opens where the location file says and updates X and Y there, keeping the rest.
        /// </summary>
        [Fact]
        public void ReportSkipsUnmatchedOpeningsMarksTheMissingSchemaAndUpdatesTheLocationFile()
        {
            string xml;
            Host host = CreatedAndExported(out xml);
            XDocument data = XDocument.Load(xml);
            // A copy of the first opening with a new Guid matches no instance, so it gets no row;
            // the grid still shows two.
            XElement stray = new XElement(data.Root.Elements("Opening").First());
            stray.SetAttributeValue("Guid", Guid.NewGuid().ToString());
            data.Root.Add(stray);
            // The first row's column 5 then shows the composite label instead of its system.
            data.Root.Elements("Opening").First().SetAttributeValue("Type", "DbCompositeOpening");
            // The second row's state column shows 已存在 instead of 待拉伸.
            data.Root.Elements("Opening").ElementAt(1).SetAttributeValue("State", "Exist");
            data.Save(xml);
            // With the schema erased, column 8 of every row falls back to the marker held in none.
            Schema.EraseSchemaAndAllEntities(Schema.Lookup(OpeningCheckReportForm.strOPGuid), false);
            string location = Path.Combine(host.UserFolder, "OpeningReportFormLocation.xml");
            // The extra Note attribute checks that saving rewrites only X and Y.
            File.WriteAllText(location, "<root X=\"200\" Y=\"150\" Note=\"kept\" />");
            List<string> cells = null;
            System.Drawing.Point opened = System.Drawing.Point.Empty;
            Host.WhenShown<OpeningCheckReportForm>(f =>
            {
                // Columns 0, 5 and 8 are flattened row by row, giving six values for two rows.
                cells = Grid(f).Rows.Cast<DataGridViewRow>().SelectMany(r => new[] { 0, 5, 8 }.Select(c => Convert.ToString(r.Cells[c].Value))).ToList();
                opened = f.Location;
                f.Location = new System.Drawing.Point(300, 90);
                f.Close();
            });
            Assert.Equal(Result.Succeeded, RunCheck(host, new CmdOpeningCheck(), xml));
            const string none = "有序存取-为空-节点不存在";
            Assert.Equal(new[] { "待拉伸", "梁端剪力墙组合", none, "已存在", "风管", none }, cells);
            Assert.Equal(new System.Drawing.Point(200, 150), opened);
            XElement saved = XElement.Load(location);
            Assert.Equal("300,90,kept", saved.Attribute("X").Value + "," + saved.Attribute("Y").Value + "," + saved.Attribute("Note").Value);
        }

        /// <summary>
        /// Collects across the whole document, unlike RunCheck, which limits its search to the
        /// active view.
        /// </summary>
        static List<Element> GenericModels(Document doc) =>
            new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_GenericModel).WhereElementIsNotElementType().ToElements().ToList();

        static DataGridView Grid(Form f) => Host.Field<DataGridView>(f, "m_dgHostDesignInput");

        /// <summary>
        /// The model: levels, grids, a wall crossed by a pipe and a floor crossed by a duct. Opening design input's steps behind its licence check
        /// (object pick, GetMepData, DistingishLevel, ProcessSchema), then Create3DOpening and the export as ShowFormSetOpening does.
        /// </summary>
        static Host CreatedAndExported(out string xml)
        {
            Document doc = new Document("开洞校核");
            Pipe pipe = null;
            Duct duct = null;
            using (Transaction t = new Transaction(doc, "建模"))
            {
                t.Start();
                Level level1 = Level.Create(doc, 0);
                level1.Name = "1F";
                // Level 2F at 4000 mm is the level the duct's floor opening is reported on.
                Level.Create(doc, Mm(4000)).Name = "2F";
                // Grid 1 runs along Y at x 0 and grid A along X at y 0; the report's axis columns
                // measure from them.
                Autodesk.Revit.DB.Grid.Create(doc, Line.CreateBound(P(0, -5000, 0), P(0, 15000, 0))).Name = "1";
                Autodesk.Revit.DB.Grid.Create(doc, Line.CreateBound(P(-5000, 0, 0), P(15000, 0, 0))).Name = "A";
                Wall.Create(doc, Line.CreateBound(P(5000, -2000, 0), P(5000, 8000, 0)), level1.Id, false);
                AddFloor(doc, level1, 0, 0, 10000, 10000, 4000);
                // The pipe runs from x 1000 to 9000 at 2500 mm height, crossing the wall at x
                // 5000.
                pipe = Pipe.Create(doc, ElementId.InvalidElementId, ElementId.InvalidElementId, level1.Id, P(1000, 1000, 2500), P(9000, 1000, 2500));
                // The duct is vertical at (7000, 7000) from 2000 to 6000 mm, crossing the floor
                // placed by AddFloor.
                duct = Duct.Create(doc, ConnectorProfileType.Rectangular, level1.Id, P(7000, 7000, 2000), P(7000, 7000, 6000));
                doc.ActiveView = ViewPlan.Create(doc, ElementId.InvalidElementId, level1.Id);
                t.Commit();
            }
            Host host = new Host(doc);
            // The rule files are copied into the user data location before the three loaders below
            // read them.
            foreach (string file in new[] { "PipeRuleData.xml", "CasingRuleData.xml" })
                File.Copy(WelviVio.LIB.Product.DataLocation + file, WelviVio.LIB.Product.UserDataLocation + file);
            OpeningProfileBase.GetXMLPipeRuleData();
            OpeningProfileBase.GetXMLCasingRuleData();
            OpeningProfileBase.GetXMLData();
            CmdOpeningDesignInput designInput = new CmdOpeningDesignInput();
            // Execute is skipped, so the private document field it would set is filled by hand.
            Host.SetField(designInput, "m_documentOfRevit", doc);
            List<Document> docs = new List<Document> { doc };
            docs.AddRange(CommonInterface.GetLinkDocs(doc).Distinct());
            // Queued answer consumed by the object pick inside GetMepData.
            host.Pick(new List<Reference> { new Reference(pipe), new Reference(duct) });
            MEPData mepData = new MEPData();
            OpeningSelectForm select = new OpeningSelectForm { IsSelectObjects = true };
            object[] args = { docs, mepData, select, host.CmdData };
            Assert.True((bool)Host.Call(designInput, "GetMepData", args));
            Assert.True(LevelSelector.DistingishLevel(docs, ref mepData.m_lstInfos));
            designInput.m_hWndRevit = new WindowHandle(IntPtr.Zero);
            LinkedList<DbOpeningBase> records = new LinkedList<DbOpeningBase>();
            args = new object[] { docs, records, mepData, doc };
            Assert.True((bool)Host.Call(designInput, "ProcessSchema", args));
            // When a parameter is passed by reference, MethodInfo.Invoke writes its new value back
            // into the args array, so the records are read from there.
            records = (LinkedList<DbOpeningBase>)args[1];
            Assert.Equal(2, records.Count);
            Assert.True(designInput.Create3DOpening(doc, designInput.m_hWndRevit, records));
            xml = Path.Combine(host.UserFolder, "开洞数据.xml");
            DbOpeningImpExpManager manager = new DbOpeningImpExpManager(xml);
            // Export settings mirror what ShowFormSetOpening sets; the designer name is the
            // application's user, "tester".
            manager.SetOpenOperatorState(true);
            manager.SetDesignUser(host.CmdData.Application.Application.Username);
            Assert.True(manager.ExportOpening2Xml(records, ESelectModel.eObject));
            return host;
        }

        /// <summary>CmdOpeningCheck.Execute after the licence check, in its order; the user picks the XML in the path dialog.</summary>
        static Result RunCheck(Host host, CmdOpeningCheck cmd, string xml)
        {
            // Registered first because ShowDialog blocks; the timer still fires inside the
            // dialog's message loop and clicks OK with the XML path.
            Host.WhenShown<SelecteXmlPathForm>(f => { f.m_txtPath.Text = xml; f.m_btnOK.PerformClick(); });
            UIDocument uiDoc = host.CmdData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            // ShowCheckResult reads the command data from this private field.
            Host.SetField(cmd, "m_cmdData", host.CmdData);
            SelecteXmlPathForm pathForm = new SelecteXmlPathForm(ESelecteXmlPathForm.OpeningCheck);
            if (pathForm.ShowDialog() != DialogResult.OK)
                return Result.Cancelled;
            DbOpeningImpExpManager impExpManager = new DbOpeningImpExpManager(pathForm.XmlPathName);
            LinkedList<DbOpeningBase> dbOpenings = null;
            if (!impExpManager.ImportOpeningByXml(ref dbOpenings, doc, RevitDocumentExtension.GetLinkDocuments(doc)))
                return Result.Cancelled;
            // Only generic models visible in the active view are offered for matching.
            List<Element> openingElements = new FilteredElementCollector(doc, doc.ActiveView.Id).OfCategory(BuiltInCategory.OST_GenericModel)
                .WhereElementIsNotElementType().ToElements().Cast<Element>().ToList();
            // With no candidate instance the check stops with Failed before showing anything.
            if (openingElements.Count < 1)
                return Result.Failed;
            // The command looks up instances by UniqueId in this dictionary when matching records
            // to openings.
            Dictionary<string, Element> dic = Host.Field<Dictionary<string, Element>>(cmd, "m_dicOpeningElements");
            foreach (Element elem in openingElements)
                dic.Add(elem.UniqueId, elem);
            Host.Call(cmd, "ShowCheckResult", uiDoc, dbOpenings);
            return Result.Succeeded;
        }
    }
}
