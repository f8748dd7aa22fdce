using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BraleTec.Cmd;
using BraleTec.ConfigForm;
using BraleTec.EquipCollector;
using BraleTec.Public;
using HYOpeningCommon.ConstConfig;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using LevelHelpers;
using WelviVio.LIB;
using WelviVio.Revit;
using Xunit;
using static RevitHost.SampleModel;

namespace BraleTec.Tests
{
    public partial class DesignInputTests
    {
        /// <summary>What the user saw: the report's rows (cell texts) and the records behind them.</summary>
        private sealed class Seen
        {
            public List<string[]> Rows = new List<string[]>();
            public List<DbOpeningBase> Records = new List<DbOpeningBase>();
            public string Locked = string.Empty;
            /// <summary>What the re-entry (reselect or add-on) returned, and the add-on pass run after its check.</summary>
            public Result? Again;
            public Seen Next;
        }

        /// <summary>
        /// Execute's body after the licence check, in its order: the user chooses the range button <paramref name="range"/>
        /// in OpeningSelectForm (skipped in an add-on pass of <paramref name="cmd"/>), the picks queued on the host answer,
        /// <paramref name="hand"/> works the report, whose rows are read before it is closed. A reselect or add-on re-entry
        /// stops at the licence check; for an add-on the body after the check is run again on the same command. Execute's
        /// refusal of box and level mode outside a plan view is not copied: no test takes it.
        /// </summary>
        private static Seen Run(Host host, string range, Action<OpeningDesignInputReportForm> hand = null, Action beforePreview = null, CmdOpeningDesignInput cmd = null)
        {
            Seen seen = new Seen();
            cmd = cmd ?? new CmdOpeningDesignInput();
            string messages = string.Empty;
            ElementSet elements = new ElementSet();
            ExternalCommandData cmdData = host.CmdData;
            UIDocument uIDocument = cmdData.Application.ActiveUIDocument;
            Host.SetField(cmd, "m_documentOfRevit", uIDocument.Document);
            HideWarningAndErroringKit hideWarningKit = new HideWarningAndErroringKit(new List<string>() { ConstConfig.Gender }, HideWarningAndErroringKit.HideKitEnum.HideWarning);
            cmdData.Application.Application.FailuresProcessing += hideWarningKit.OnFailuresProcessing;

            OpeningSelectForm openingSelectForm = new OpeningSelectForm();
            if (CmdOpeningDesignInput.m_isadditional)
            {
                openingSelectForm.IsSelectObjects = true;
                openingSelectForm.DialogResult = DialogResult.OK;
                Host.SetField(cmd, "tagselect", 0);
                foreach (string list in new[] { "m_LinkedOpeningWithFloor", "m_LinkedOpeningWithWall", "m_LinkedListOpeningWithFloor", "m_LinkedListOpeningWithWall" })
                {
                    Host.Field<LinkedList<DbOpeningBase>>(cmd, list).Clear();
                }
            }
            else
            {
                Host.WhenShown<OpeningSelectForm>(f => { Host.Field<RadioButton>(f, range).Checked = true; Host.Click(f, "btnOK"); });
                openingSelectForm.ShowDialog();
            }
            if (openingSelectForm.DialogResult != DialogResult.OK)
            {
                return seen;
            }
            ESelectModel eSelectModel = openingSelectForm.IsSelectObjects ? ESelectModel.eObject : openingSelectForm.IsSelectLevel ? ESelectModel.eLevel
                : openingSelectForm.IsSelectBox ? ESelectModel.eBox : ESelectModel.eProject;
            foreach (string file in new[] { ConstConfig.PipeRuleDataFile, ConstConfig.CasingRuleDataFile })
            {
                if (!File.Exists(Product.UserDataLocation + file))
                {
                    File.Copy(Product.DataLocation + file, Product.UserDataLocation + file);
                }
            }
            OpeningProfileBase.GetXMLPipeRuleData();
            OpeningProfileBase.GetXMLCasingRuleData();
            OpeningProfileBase.GetXMLData();

            MEPData mepData = new MEPData();
            LinkedList<DbOpeningBase> lstNeedOpening = new LinkedList<DbOpeningBase>();
            Document projectDoc = uIDocument.Document;
            List<Document> lstOpdocuments = new List<Document> { projectDoc };
            lstOpdocuments.AddRange(CommonInterface.GetLinkDocs(projectDoc).Distinct());
            HYRevitCode.EntQuickSel entQuickSel = new HYRevitCode.EntQuickSel();
            object[] args = { lstOpdocuments, mepData, openingSelectForm, cmdData };
            if (!(bool)Host.Call(cmd, "GetMepData", args))
            {
                return seen;
            }
            mepData = (MEPData)args[1];
            new EquipMentCollector(projectDoc).GetEquips(ref mepData, openingSelectForm, cmdData, Host.Field<PickedBox>(cmd, "m_pickedBox"));
            if (!LevelSelector.DistingishLevel(lstOpdocuments, ref mepData.m_lstInfos))
            {
                return seen;
            }
            cmd.m_hWndRevit = new HYCodeBase.WinForm.WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
            args = new object[] { lstOpdocuments, lstNeedOpening, mepData, projectDoc };
            if (!(bool)Host.Call(cmd, "ProcessSchema", args))
            {
                return seen;
            }
            lstNeedOpening = (LinkedList<DbOpeningBase>)args[1];
            GraphicsStyle graphicsStyle = null;
            CommonInterface.GetPreViewStyle(ref graphicsStyle, projectDoc);
            if (graphicsStyle == null)
            {
                return seen;
            }
            PreViewScene previewScene = new PreViewScene(projectDoc, graphicsStyle.Id, Assist.AssistFunc.mmToFeet(100));
            Autodesk.Revit.DB.View viewCurrent = projectDoc.ActiveView;
            if (CmdOpeningDesignInput.m_isadditional)
            {
                LinkedList<DbOpeningBase> all = Host.Field<LinkedList<DbOpeningBase>>(cmd, "m_LinkedListOpeningAll");
                foreach (DbOpeningBase dbopbase in lstNeedOpening)
                {
                    if (!all.Any(m => m.m_profile.m_position.IsAlmostEqualTo(dbopbase.m_profile.m_position)))
                        all.AddLast(dbopbase);
                }
                lstNeedOpening = new LinkedList<DbOpeningBase>(all);
            }
            Host.Field<MEPData>(cmd, "m_mepData").Combine(mepData);

            using (TransactionGroup tGroup = new TransactionGroup(projectDoc))
            {
                try
                {
                    tGroup.Start(ConstConfig.CreateOpeningTransaction);
                    beforePreview?.Invoke();
                    args = new object[] { lstNeedOpening, projectDoc, previewScene };
                    if (!(bool)Host.Call(cmd, "GeneratorPreviewEntity", args))
                    {
                        return seen;
                    }
                    lstNeedOpening = (LinkedList<DbOpeningBase>)args[0];
                    Host.SetField(cmd, "m_LinkedListOpeningAll", lstNeedOpening);
                    Host.Call(cmd, "ProcessMarkData");
                    ExportIntoExcelTool.strProjectName = projectDoc.Title;
                    CmdOpeningDesignInput.m_isadditional = false;
                    Host.WhenShown<OpeningDesignInputReportForm>(f =>
                    {
                        try
                        {
                            DataGridView grid = Host.Field<DataGridView>(f, "dataGridLocationInformation");
                            hand?.Invoke(f);
                            foreach (DataGridViewRow row in grid.Rows)
                            {
                                seen.Rows.Add(row.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray());
                                seen.Records.Add((DbOpeningBase)row.Tag);
                                seen.Locked += row.Cells[0].ReadOnly ? "L" : "-";
                            }
                        }
                        finally
                        {
                            f.Close();
                        }
                    });
                    Host.Call(cmd, "ShowFormSetOpening", lstNeedOpening, cmdData, messages, elements, eSelectModel, tGroup, openingSelectForm);
                }
                catch (Exception)
                {
                    if (tGroup.GetStatus() == TransactionStatus.Started)
                    {
                        tGroup.RollBack();
                    }
                    throw;
                }
                finally
                {
                    entQuickSel.HookStop();
                    if (tGroup.HasStarted())
                    {
                        tGroup.RollBack();
                    }
                    if (viewCurrent.Id != projectDoc.ActiveView.Id && viewCurrent.Name.CompareTo(ConstConfig.CurrentModelTag) != 0)
                    {
                        uIDocument.ActiveView = viewCurrent;
                    }
                    ExceptionLog.CloseLogFile();
                    if (CmdOpeningDesignInput.m_isreselect)
                    {
                        CmdOpeningDesignInput.m_isreselect = false;
                        if (tGroup.IsValidObject && tGroup.HasStarted())
                        {
                            tGroup.Commit();
                        }
                        seen.Again = new CmdOpeningDesignInput().Execute(cmdData, ref messages, elements);
                    }
                    if (CmdOpeningDesignInput.m_isadditional)
                    {
                        if (tGroup.IsValidObject && tGroup.HasStarted())
                        {
                            tGroup.Commit();
                        }
                        seen.Again = cmd.Execute(cmdData, ref messages, elements);
                        seen.Next = Run(host, range, hand, beforePreview, cmd);
                    }
                }
            }
            return seen;
        }

        /// <summary>Two levels (1F at 0, 2F at 4000 mm), grid 1 along Y at x 0, grid A along X at y 0, a plan of 1F, and what build adds on 1F.</summary>
        private static Host NewModel(Action<Document, Level> build)
        {
            Document doc = new Document("项目");
            Host host = new Host(doc);
            host.Change(() =>
            {
                Level level = Level.Create(doc, 0);
                level.Name = "1F";
                Level.Create(doc, Mm(4000)).Name = "2F";
                Grid.Create(doc, Line.CreateBound(P(0, -5000, 0), P(0, 15000, 0))).Name = "1";
                Grid.Create(doc, Line.CreateBound(P(-5000, 0, 0), P(15000, 0, 0))).Name = "A";
                doc.ActiveView = ViewPlan.Create(doc, ElementId.InvalidElementId, level.Id);
                build(doc, level);
                return 0;
            });
            return host;
        }

        private static Pipe AddPipe(Document doc, Level level, XYZ start, XYZ end, double diameterMm = 100)
        {
            Pipe pipe = Pipe.Create(doc, ElementId.InvalidElementId, ElementId.InvalidElementId, level.Id, start, end);
            pipe.Diameter = Mm(diameterMm);
            return pipe;
        }

        private static Wall AddWall(Document doc, Level level, double x)
        {
            return Wall.Create(doc, Line.CreateBound(P(x, -2000, 0), P(x, 8000, 0)), level.Id, false);
        }

        /// <summary>A family instance with a box of w x d x h mm standing at p (the family file written on the fly).</summary>
        private static FamilyInstance AddBox(Document doc, Level level, string category, double w, double d, double h, XYZ p)
        {
            string path = Path.Combine(Path.GetTempPath(), category + w + "x" + d + "x" + h + ".rfa");
            File.WriteAllText(path, "Category=" + category + "\nType 宽度=" + Mm(w) + "\nType 深度=" + Mm(d) + "\nType 高度=" + Mm(h) + "\n");
            Family family;
            FamilySymbol symbol = doc.LoadFamily(path, out family) ? (FamilySymbol)doc.GetElement(family.GetFamilySymbolIds().First())
                : new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().First(s => s.Family.Name == Path.GetFileNameWithoutExtension(path));
            symbol.Activate();
            return doc.Create.NewFamilyInstance(p, symbol, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        }

        /// <summary>
        /// Opening design input in object mode: the user picks a pipe through a wall and a pipe that crosses nothing; the report shows
        /// one round wall opening at the crossing, on the wall, on 1F, placed from the nearest grids, pipe size plus clearance.
        /// </summary>
        [Fact]
        public void ObjectModePipeThroughWallGivesOneReportRow()
        {
            Wall wall = null;
            Pipe pipe = null, miss = null;
            Host host = NewModel((doc, level) =>
            {
                wall = AddWall(doc, level, 5000);
                pipe = AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                miss = AddPipe(doc, level, P(1000, 9000, 2500), P(3000, 9000, 2500));
            });
            host.Pick(new List<Reference> { new Reference(pipe), new Reference(miss) });

            Seen seen = Run(host, "rbObject");

            string[] row = Assert.Single(seen.Rows);
            Assert.Equal(new[] { "True", "1", "暖通1", "1+5000", "A+1000", "墙-圆形洞", "水管", "1F", "100", "200" }, row.Take(10).ToArray());
            DbOpeningBase record = seen.Records[0];
            Assert.IsType<DbCircleWallOpening>(record);
            Assert.Equal(wall.UniqueId, record.m_strHostUniqueId);
            Assert.Equal(pipe.UniqueId, record.m_strCutUniqueId);
            Assert.True(record.m_profile.m_position.IsAlmostEqualTo(P(5000, 1000, 2500)));
            // Closing the report rolled the preview back.
            Assert.Empty(new FilteredElementCollector(host.Doc).OfClass(typeof(DirectShape)).ToElements());
        }

        /// <summary>
        /// Box and level modes search the plan's level up to the next one, the box also in plan (picked once for every
        /// category); from a 3D view the whole project is still searched.
        /// </summary>
        [Fact]
        public void BoxAndLevelModesLimitTheSearch()
        {
            Host host = NewModel((doc, level) =>
            {
                Level level2 = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().First(l => l.Name == "2F");
                AddWall(doc, level, 5000);
                AddWall(doc, level2, 5000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                AddPipe(doc, level, P(1000, 6000, 2500), P(9000, 6000, 2500));
                AddPipe(doc, level2, P(1000, 1000, 5500), P(9000, 1000, 5500));
            });
            host.Pick(new PickedBox(P(6000, 3000, 0), P(0, 0, 0)));
            Seen box = Run(host, "rbBox");
            Assert.Equal(new[] { "1+5000A+1000" }, box.Rows.Select(r => r[3] + r[4]).ToArray());

            Seen byLevel = Run(host, "rbLevel");
            Assert.Equal(new[] { "1+5000A+1000", "1+5000A+6000" }, byLevel.Rows.Select(r => r[3] + r[4]).ToArray());

            host.Change(() => host.Doc.ActiveView = View3D.CreateIsometric(host.Doc, ElementId.InvalidElementId));
            Seen project = Run(host, "rbProject");
            Assert.Equal(new[] { "1F", "1F", "2F" }, project.Rows.Select(r => r[7]).ToArray());
        }

        /// <summary>
        /// Each collector's crossing rule and its miss, in project mode: a rectangular and a round duct through a floor
        /// (both rectangular openings), a tray through a beam, a mass through a wall and equipment through a floor (openings
        /// from their boxes); a pipe that stops short of the wall line, a tray short of the beam line, a duct beside the
        /// floor's outline and a mass touching the wall's face give nothing.
        /// </summary>
        [Fact]
        public void EachCollectorFindsItsCrossingAndNotItsMiss()
        {
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddFloor(doc, level, 0, 0, 10000, 10000, 4000);
                AddBeam(doc, level, P(-2000, 3000, 3800), P(8000, 3000, 3800));
                Autodesk.Revit.DB.Mechanical.Duct.Create(doc, Autodesk.Revit.DB.ConnectorProfileType.Rectangular, level.Id, P(7000, 7000, 2000), P(7000, 7000, 6000));
                Autodesk.Revit.DB.Mechanical.Duct.Create(doc, Autodesk.Revit.DB.ConnectorProfileType.Round, level.Id, P(2000, 8000, 2000), P(2000, 8000, 6000));
                Autodesk.Revit.DB.Electrical.CableTray.Create(doc, ElementId.InvalidElementId, P(3000, -1000, 3500), P(3000, 8000, 3500), level.Id);
                AddBox(doc, level, "OST_GenericModel", 1000, 600, 800, P(5000, 4000, 1000));
                AddBox(doc, level, "OST_MechanicalEquipment", 800, 800, 600, P(3000, 6000, 3600));
                // The misses.
                AddPipe(doc, level, P(1000, 1000, 2500), P(4950, 1000, 2500));
                Autodesk.Revit.DB.Electrical.CableTray.Create(doc, ElementId.InvalidElementId, P(1000, -1000, 3500), P(1000, 2900, 3500), level.Id);
                Autodesk.Revit.DB.Mechanical.Duct.Create(doc, Autodesk.Revit.DB.ConnectorProfileType.Rectangular, level.Id, P(10100, 5000, 2000), P(10100, 5000, 6000));
                AddBox(doc, level, "OST_GenericModel", 1000, 600, 800, P(5600, 1500, 1000));
            });

            Seen seen = Run(host, "rbProject");

            Assert.Equal(new[]
            {
                "1+5000|A+4000|墙-矩形洞|异形矩形|1F|600X800|600X800",
                "1+7000|A+7000|楼板-矩形洞|风管|2F|400X200|500X300",
                "1+2000|A+8000|楼板-矩形洞|风管|2F|300|400X400",
                "1+3000|A+3000|梁|桥架|1F|200X100|300X200",
                "1+3000|A+6000|楼板-矩形洞|异形矩形|2F|800X800|800X800",
            }, seen.Rows.Select(r => string.Join("|", r.Skip(3).Take(7))).ToArray());
            Assert.IsType<DbRectBeamOpening>(seen.Records[3]);
        }

        /// <summary>
        /// Object mode with a link picked: the curves inside it are picked next (GetCurves). Wall rows ("链接专业") come
        /// first, then floor rows ("本专业"), each with host-model hosts before linked ones; linked-host rows cannot be
        /// ticked and their numbers are kept apart.
        /// </summary>
        [Fact]
        public void LinkPickAddsLinkedCurvesAndWallRowsComeFirst()
        {
            Document link = new Document("链接");
            Pipe linkPipe = null;
            using (Transaction t = new Transaction(link, "link"))
            {
                t.Start();
                Level linkLevel = Level.Create(link, 0);
                linkLevel.Name = "1F";
                AddWall(link, linkLevel, 8000);
                AddFloor(link, linkLevel, 6000, 0, 11000, 10000, 4000);
                linkPipe = AddPipe(link, linkLevel, P(9000, 3000, 2000), P(9000, 3000, 6000));
                t.Commit();
            }
            RevitLinkInstance instance = null;
            Pipe pipe = null;
            Autodesk.Revit.DB.Mechanical.Duct duct = null;
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddFloor(doc, level, 0, 0, 6000, 10000, 4000);
                pipe = AddPipe(doc, level, P(1000, 1000, 2500), P(12000, 1000, 2500));
                duct = Autodesk.Revit.DB.Mechanical.Duct.Create(doc, Autodesk.Revit.DB.ConnectorProfileType.Rectangular, level.Id, P(3000, 3000, 2000), P(3000, 3000, 6000));
                instance = RevitLinkInstance.Create(doc, link, P(1000, 0, 0));
            });
            host.Pick(new List<Reference> { new Reference(pipe), new Reference(duct), new Reference(instance) },
                new List<Reference> { new Reference(linkPipe).CreateLinkReference(instance) });

            Seen seen = Run(host, "rbObject");

            Assert.Equal(new[]
            {
                "1+5000|A+1000|墙-圆形洞|水管|1F|100|200",
                "1+9000|A+1000|墙-圆形洞|水管|1F|100|200",
                "1+3000|A+3000|楼板-矩形洞|风管|2F|400X200|500X300",
                "1+10000|A+3000|楼板-圆形洞|水管|2F|100|200",
            }, seen.Rows.Select(r => string.Join("|", r.Skip(3).Take(7))).ToArray());
            Assert.Equal(new[] { "暖通1", "暖通2", "暖通3", "暖通4" }, seen.Rows.Select(r => r[2]).ToArray());
            Assert.Equal(new[] { "暖通2", "暖通4" }, OpeningDesignInputReportForm.lstLinkBuildIdxs);
            Assert.Equal("-L-L", seen.Locked);
        }

        /// <summary>A pipe through two walls, in a workshared model whose active workset is or is not editable; the second wall on another workset.</summary>
        private static Host WorksharedModel(bool editable, out Wall other)
        {
            Wall second = null;
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                second = AddWall(doc, level, 7000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
            });
            host.Doc.EnableWorksharing(editable);
            host.Change(() => second.WorksetId = Workset.Create(host.Doc, "结构").Id);
            other = second;
            return host;
        }

        /// <summary>
        /// Workshared models: a host on the active workset gives a row that can be ticked, a host on another workset a
        /// locked row after it; when the active workset cannot be edited the user is told so and the report has no rows.
        /// </summary>
        [Fact]
        public void WorksetsDecideWhichRowsCanBeTicked()
        {
            Wall other;
            Host host = WorksharedModel(true, out other);
            Seen seen = Run(host, "rbProject");
            Assert.Equal(new[] { "1+5000", "1+7000" }, seen.Rows.Select(r => r[3]).ToArray());
            Assert.Equal(other.UniqueId, seen.Records[1].m_strHostUniqueId);
            Assert.Equal("-L", seen.Locked);
            Assert.Null(WelviVio.Controls.HYMessageBox.LastText);

            host = WorksharedModel(false, out other);
            seen = Run(host, "rbProject");
            Assert.Empty(seen.Rows);
            Assert.Equal("孔洞标记数据存储在活动工作集中，当前活动工作集中仅支持显示与查询功能，不支持创建功能", WelviVio.Controls.HYMessageBox.LastText);
        }

        /// <summary>
        /// The report's check boxes: with "链接专业" off, "本专业" and the size threshold act on the own rows only (those
        /// after the wall rows), whether the threshold is typed or switched on or off; pasted text that is not a number
        /// keeps the threshold, and a click on a row the threshold locked leaves it unticked.
        /// </summary>
        [Fact]
        public void CheckBoxesActOnTheirOwnRows()
        {
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddFloor(doc, level, 0, 0, 10000, 10000, 4000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
                AddPipe(doc, level, P(2000, 6000, 2000), P(2000, 6000, 6000), 20);
                AddPipe(doc, level, P(7000, 6000, 2000), P(7000, 6000, 6000), 200);
            });
            List<string> steps = new List<string>();
            Exception pasted = null;
            Seen seen = Run(host, "rbProject", f =>
            {
                DataGridView grid = Host.Field<DataGridView>(f, "dataGridLocationInformation");
                Func<string> ticks = () => string.Concat(grid.Rows.Cast<DataGridViewRow>().Select(r => true.Equals(r.Cells[0].Value) ? "T" : "F"));
                CheckBox linked = Host.Field<CheckBox>(f, "checkBox1"), bySize = Host.Field<CheckBox>(f, "checkBox3");
                TextBox size = Host.Field<TextBox>(f, "textBox1");
                steps.Add(ticks());
                linked.Checked = false;
                steps.Add(ticks());
                grid.Rows[1].Cells[0].Value = false;
                size.Text = "60";
                steps.Add(ticks());
                bySize.Checked = true;
                steps.Add(ticks());
                size.Text = "150";
                steps.Add(ticks());
                pasted = Record.Exception(() => size.Text = "15O");
                steps.Add(ticks());
                grid.CurrentCell = grid.Rows[1].Cells[0];
                Host.Call(f, "dataGridLocationInformation_CellContentClick", grid, new DataGridViewCellEventArgs(0, 1));
                steps.Add(ticks());
                bySize.Checked = false;
                steps.Add(ticks());
            });
            Assert.Equal(new[] { "200", "70", "350" }, seen.Rows.Select(r => r[9]).ToArray());
            Assert.Null(pasted);
            Assert.Equal(new[] { "TTT", "FTT", "FTT", "FTT", "FFT", "FFT", "FFT", "FTT" }, steps);
        }

        /// <summary>Stopping the preview's progress form ends the command with nothing of it left in the model.</summary>
        [Fact]
        public void StoppingThePreviewLeavesNothing()
        {
            Host host = NewModel((doc, level) =>
            {
                AddWall(doc, level, 5000);
                AddWall(doc, level, 7000);
                AddPipe(doc, level, P(1000, 1000, 2500), P(9000, 1000, 2500));
            });
            int before = Host.Count(host.Doc);
            bool shown = false;
            Run(host, "rbProject", f => shown = true, () =>
            {
                Host.WhenShown<WelviVio.ProgressBar.ProgressBarForm>(f => Host.Click(f, "m_btnStop"));
                System.Threading.Thread.Sleep(200);
            });
            Assert.False(shown);
            Assert.Empty(new FilteredElementCollector(host.Doc).OfClass(typeof(DirectShape)).ToElements());
            Assert.Equal(before + 1, Host.Count(host.Doc)); // the preview line style
        }

        /// <summary>
        /// Stopping the floor pass of ducts, of trays or of pipes after an element through the floor keeps its opening
        /// and closes the pass's progress form.
        /// </summary>
        [Fact]
        public void StoppingAFloorPassClosesItsProgressForm()
        {
            MEPData[] passes = { new MEPData(), new MEPData(), new MEPData() };
            Host host = NewModel((doc, level) =>
            {
                AddFloor(doc, level, 0, 0, 10000, 10000, 4000);
                passes[0].m_lstDuct.Add(Autodesk.Revit.DB.Mechanical.Duct.Create(doc, ConnectorProfileType.Rectangular, level.Id, P(2000, 2000, 2000), P(2000, 2000, 6000)));
                passes[1].m_lstCableTray.Add(Autodesk.Revit.DB.Electrical.CableTray.Create(doc, ElementId.InvalidElementId, P(4000, 2000, 2000), P(4000, 2000, 6000), level.Id));
                passes[2].m_lstPipe.Add(AddPipe(doc, level, P(6000, 2000, 2000), P(6000, 2000, 6000)));
            });
            // The command's start, up to the user's Esc at the pick, loads the settings and rule tables.
            Run(host, "rbObject");
            List<Document> docs = new List<Document> { host.Doc };
            foreach (MEPData mepData in passes)
            {
                Assert.True(LevelSelector.DistingishLevel(docs, ref mepData.m_lstInfos));
                Host.WhenShown<WelviVio.ProgressBar.ProgressBarForm>(f => Host.Click(f, "m_btnStop"));
                System.Threading.Thread.Sleep(200);
                LinkedList<DbOpeningBase> openings = new LinkedList<DbOpeningBase>();
                Assert.False(new MepFloorOpenings.MepFloorOpeningCreator(ref docs, new HYCodeBase.WinForm.WindowHandle(IntPtr.Zero)).CollectOpenings(mepData, ref openings, host.Doc));
                Assert.Single(openings);
                Assert.DoesNotContain(Application.OpenForms.OfType<WelviVio.ProgressBar.ProgressBarForm>(), f => f.Visible);
            }
        }
    }
}
