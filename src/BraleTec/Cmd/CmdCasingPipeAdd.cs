/*
 * Lets the user pick pipes in the host model or in linked models, one at a time or several at
 * once, and places sleeve family instances where each pipe crosses walls, structural framing and
 * floors. Execute checks authorization, loads the XML configuration and shows a modeless form,
 * then loops picking pipes. Each pick goes through runPoraByDP, which resolves the family symbols
 * and a per-diameter type string, and then through CaseByPipe, which finds the crossed elements
 * and creates the sleeves. Every sleeve is tagged with an extensible-storage entity that holds the
 * pipe's UniqueId. Sleeves tagged with a pipe are deleted before new ones are made for it, so
 * picking a pipe again replaces its sleeves instead of adding more. Linked pipes are mapped to
 * their LinkedDocument in a dictionary that lasts for the whole command.
 */
using Assist;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio.Controls;
using WelviVio.LIB;
using WelviVio.Plumbing;
using WelviVio.Revit;
using WelviVio.Revit.RevitExtension;
using HYCodeBase.WinForm;
using HYFamilyLibDataManager;
using HYOpeningCommon.DataEnum;
using BraleTec.ConfigForm;
using HYRevitCode;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace BraleTec.Cmd
{
    /// <summary>
    /// Manual transaction mode: every model change below opens its own Transaction, so each sleeve,
    /// its tag and each deletion batch are committed separately, and a failure only rolls back that
    /// one step.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdCasingPipeAdd : IExternalCommand
    {
        /// <summary>
        /// Schema GUID shared by SetXData, which writes the entity, and GetXData, which reads it.
        /// Changing it would hide every sleeve tagged under the old value from
        /// DeleteExistCasingPipe.
        /// </summary>
        public static string m_strXDataGuid;
        public WindowHandle _hWndRevit;

        /// <summary>
        /// 文档
        /// </summary>
        private Document m_Doc;
        /// <summary>
        /// 过滤后的套管构件
        /// </summary>
        private List<FamilyInstance> m_lstORISToDelete;
        /// <summary>
        /// 保存link里的管道与link document的对应关系
        /// </summary>
        private Dictionary<Pipe, LinkedDocument> m_dicPipeLinkDoc;
        /// <summary>
        /// UI文档
        /// </summary>
        private UIDocument m_CurUIDoc;
        /// <summary>
        /// 配置文件
        /// </summary>
        private XmlDocument m_docXMLConfig;
        /// <summary>
        /// 圆形套管族
        /// </summary>
        private FamilySymbol m_familysymbolCircle;
        /// <summary>
        /// 轮廓族
        /// </summary>
        private FamilySymbol m_familysymbolProfile;

        /// <summary>
        /// 选中类型
        /// </summary>
        private string m_strSelPipeType;

        /// <summary>
        /// The map of linked pipes is created once per command object, so it lasts across all pick
        /// iterations of one Execute run. A linked pipe picked again keeps its first LinkedDocument
        /// because of the ContainsKey checks.
        /// </summary>
        public CmdCasingPipeAdd()
        {
            m_dicPipeLinkDoc = new Dictionary<Pipe, LinkedDocument>();
        }

        /// <summary>
        /// Runs before any instance exists, so m_strXDataGuid is set before Execute can reach
        /// GetXData or SetXData.
        /// </summary>
        static CmdCasingPipeAdd()
        {
            m_strXDataGuid = "13a8bc38-a79c-11e5-9a4d-8cdcd42439ed";
        }

        /// <summary>
        /// ANSI SendMessage import from user32, used once in Execute to send WM_SETFOCUS to the
        /// Revit main window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns Failed if authorization fails, if no usable view can be set, or if any exception
        /// escapes setup or processing. Returns Succeeded when a failed pick ends the loop and the
        /// form's type-change flag is not set, which happens, for example, when the user cancels
        /// picking.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string messages, ElementSet elements)
        {
            bool bIsCanuse = false;
            if (Product.IsMEIPRO())
            {
                bIsCanuse = EMIAutorizeCheck.IsEmiAuthorizeOk(EMIModuleType.DrawInputPro);
            }
            else
            {
                bIsCanuse = EMIAutorizeCheck.IsEmiAuthorizeOk(EMIModuleType.DrawInputPro);
            }
            // Without authorization the command stops before it reads the document or shows any
            // UI.
            if (!bIsCanuse)
            {
                return Result.Failed;
            }
            // entq is assigned here and never set to null, so the null checks in catch and finally
            // always reach HookStop.
            EntQuickSel entq = new EntQuickSel();
            CasingPipeAddForm CasingPipeAddFormMain = null;
            try
            {
                this.m_CurUIDoc = cmdData.Application.ActiveUIDocument;
                this.m_Doc = this.m_CurUIDoc.Document;
                // The view switch must succeed before anything else happens. Otherwise the command
                // returns Failed without loading the configuration or opening the form.
                if (HYView.SwitchView.SetUsableView(HYView.CmdViewType.EleRoOpBind, cmdData) != Result.Succeeded)
                    return Result.Failed;

                // The XML holds the SleeveFamilyLabel tree read by getSizeandType. If Load throws,
                // the outer catch returns Failed while CasingPipeAddFormMain is still null, so
                // only HookStop runs.
                string strXmlFile = Product.DataLocation + "WelviVioAPISetting.xml";
                m_docXMLConfig = new XmlDocument();
                m_docXMLConfig.Load(strXmlFile);

                // The handle of the current process's main window is used as the owner of the
                // modeless form, so the form stays tied to the Revit window during picking.
                WindowHandle hWndRevit = new WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
                CasingPipeAddFormMain = new CasingPipeAddForm(hWndRevit);
                CasingPipeAddFormMain.Show(hWndRevit);
                // After the modeless form is shown, WM_SETFOCUS is sent to the Revit main window
                // before picking starts.
                int WM_SETFOCUS = 0x0007; SendMessage(hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);

                // Must run before the loop. It fills m_lstORISToDelete, which
                // DeleteExistCasingPipe scans and CreateCasing appends to.
                SetORISToDelete();
                // Reused on every iteration, and pickSelPipeTypeElements clears it first. Each
                // value is true when the pipe was resolved from a linked document.
                Dictionary<Pipe, bool> dicPickPipes = new Dictionary<Pipe, bool>();
                // A successful pick is processed and picking starts again. A failed pick either
                // restarts picking, when the form has raised its type-change flag, or closes the
                // form and leaves the loop.
                while (true)
                {
                    // The form's selection mode is passed through: 0 picks a single pipe by a
                    // point on it, and any other value uses multi-selection.
                    if (pickSelPipeTypeElements((short)CasingPipeAddFormMain.m_nSelPipeType, ref dicPickPipes, m_Doc))
                    {
                        // Read again on each pass, so getSizeandType always uses the attribute
                        // name currently chosen in the form. runPoraByDP depends on this field
                        // being set first.
                        m_strSelPipeType = CasingPipeAddFormMain.m_strPipeDiaType;
                        runPoraByDP(CasingPipeAddFormMain.m_nDrivepipeType, dicPickPipes);
                    }
                    else
                    {
                        // A true flag turns this failed pick into a restart. The flag is cleared
                        // so that the next failure without a new change ends the command.
                        if (CasingPipeAddFormMain.m_bSelPipeTypeChange)
                        {
                            CasingPipeAddFormMain.m_bSelPipeTypeChange = false;
                            continue;
                        }
                        else
                        {
                            CasingPipeAddFormMain.Close();
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception from setup, picking or processing ends up here. The form is closed
                // if it was created, and the command reports Failed.
                if (entq != null) { entq.HookStop(); }
                if (CasingPipeAddFormMain != null) { CasingPipeAddFormMain.Close(); }
                return Result.Failed;
            }
            finally
            {
                if (entq != null) { entq.HookStop(); }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 根据套管构件选择类型返回字符串
        /// </summary>
        /// <param name="strType"></param>
        /// <returns></returns>
        private string getSelPipeKey(string strType)
        {
            // The checks run in this order, so a name containing the outline-wall key matches it
            // before the plain wall key is tested. A name matching none of the three keys also
            // falls back to the outline-wall key.
            if (strType.Contains(RMConvertDS.EN_CN_RectangleOutlineWall))
            {
                return RMConvertDS.EN_CN_RectangleOutlineWall;
            }
            if (strType.Contains(RMConvertDS.EN_CN_RectangleWall))
            {
                return RMConvertDS.EN_CN_RectangleWall;
            }
            if (strType.Contains(RMConvertDS.EN_CN_Floor))
            {
                return RMConvertDS.EN_CN_Floor;
            }

            return RMConvertDS.EN_CN_RectangleOutlineWall;
        }

        /// <summary>
        /// 获取矩形等类型族的xml
        /// </summary>
        /// <param name="strType"></param>
        /// <param name="iSize"></param>
        /// <returns></returns>
        private string getSizeandType(string strType, int iSize)
        {
            // iSize is the pipe diameter in whole millimetres. For example, 100 produces the node
            // name Radius100 and the path SleeveFamilyLabel/<strType>/Radius100.
            string strTemp = string.Format("Radius{0}", iSize);

            // strType becomes an XPath segment taken straight from the family symbol name. When no
            // node is found, null is returned, and runPoraByDP treats that as missing
            // configuration.
            XmlNode nodeSelDrivePipe = m_docXMLConfig.SelectSingleNode("SleeveFamilyLabel/" + strType + "/" + strTemp);
            if (nodeSelDrivePipe == null)
            {
                return null;
            }

            // The attribute is named after the type string the form supplied. A missing attribute
            // or value also gives null.
            XmlAttribute atrbteDrivePipe = nodeSelDrivePipe.Attributes[m_strSelPipeType];
            if (atrbteDrivePipe == null
               ||
               atrbteDrivePipe.Value == null)
            {
                return null;
            }

            // The result is a key plus the attribute value joined by "|". For the outline-wall
            // type it has two parts (wall key|value). Otherwise it has three, for example
            // getSelPipeKey(strType)|A|V when the chosen type is A and the attribute value is V.
            // SetParameter writes this string into the sleeve's 开洞类型 parameter.
            if (strType == RMConvertDS.EN_CN_RectangleOutlineWall)
            {
                return RMConvertDS.EN_CN_RectangleWall + "|" + atrbteDrivePipe.Value;
            }
            else
            {
                return getSelPipeKey(strType) + "|" + m_strSelPipeType + "|" + atrbteDrivePipe.Value;
            }
        }

        /// <summary>
        /// 以冲穿管方式
        /// </summary>
        /// <param name="casingPipeType"></param>
        private void runPoraByDP(ECasingPipeType casingPipeType, Dictionary<Pipe, bool> dicPickPipes)
        {
            //矩形族名称
            string strSymNameRec = GetCasingPipeTypeName(casingPipeType);
            //Get FamilySymbol          
            m_familysymbolCircle = GetFamilySymbol(m_Doc, strSymNameRec);
            // Nothing is created if the sleeve symbol cannot be found or loaded. GetFamilySymbol
            // has already shown any load error.
            if (m_familysymbolCircle == null) return;

            // The profile symbol is looked up by a fixed name and is needed for the floor sleeves
            // made by the first CreateCasing overload. Both symbols must resolve before any pipe
            // is processed.
            m_familysymbolProfile = GetFamilySymbol(m_Doc, "轮廓");
            if (m_familysymbolProfile == null) return;
            // num counts pipes without a configuration entry, but only when more than one pipe was
            // picked. A single picked pipe gets an immediate message naming the missing node
            // instead.
            int num = 0;
            foreach (Pipe pipe in dicPickPipes.Keys)
            {
                // Pipe.Diameter is in feet. The int cast truncates the millimetre value, so a
                // conversion result of 99.9996 becomes 99 and looks up Radius99 rather than
                // Radius100.
                int iSize = (int)Assist.AssistFunc.feetToMM(pipe.Diameter);
                string strHYType = getSizeandType(strSymNameRec, iSize);
                if (strHYType == null)
                {
                    if (dicPickPipes.Count == 1)
                    {
                        string strTemp = string.Format("Radius{0}", iSize);
                        HYMessageBox.Show(strSymNameRec + "类型族的缺少属性" + strTemp + "，请检查XML配置文件");
                    }
                    else
                    {
                        num++;
                    }
                    continue;
                }
                // The key comes from the dictionary being enumerated, so TryGetValue always finds
                // it. bPickLink is true for pipes resolved from a link.
                bool bPickLink;
                dicPickPipes.TryGetValue(pipe, out bPickLink);
                CaseByPipe(pipe, strHYType, bPickLink);
            }
            // One summary message after all pipes, giving the count of multi-selected pipes that
            // were skipped.
            if (num > 0)
            {
                HYMessageBox.Show(string.Format("缺少{0}个管道的开洞参数信息,请检查XML配置文件", num));
            }
        }

        /// <summary>
        /// Returns the vector from the location curve's start to its end, not normalized. It falls
        /// back to BasisX when the element has no LocationCurve, because the failed cast leaves lc
        /// null and the exception is swallowed. CaseByPipe uses it only for the angle test, so the
        /// length does not matter.
        /// </summary>
        public static Autodesk.Revit.DB.XYZ FindWallVector(Autodesk.Revit.DB.Element wall)
        {
            Autodesk.Revit.DB.XYZ basisV = Autodesk.Revit.DB.XYZ.BasisX;
            try
            {
                Autodesk.Revit.DB.LocationCurve lc = (wall.Location as Autodesk.Revit.DB.LocationCurve);
                basisV = lc.Curve.GetHYEndPoint(1) - lc.Curve.GetHYEndPoint(0);
            }
            catch
            { }
            return basisV;
        }

        /// <summary>
        /// 根据选中的管道创建套管族实例
        /// </summary>
        /// <param name="pipe"></param>
        private void CaseByPipe(Pipe pipe, string strFamilyType, bool isLink)
        {
            // For a linked pipe, both bounding-box corners are passed through the LinkedDocument
            // stored when it was picked. doc stays null for host pipes and is used only on the
            // isLink paths.
            BoundingBoxXYZ box;
            LinkedDocument doc;
            m_dicPipeLinkDoc.TryGetValue(pipe, out doc);
            if (isLink)
            {
                box = pipe.get_BoundingBox(null);
                box.Min = doc.GetPointInLinkDocument(box.Min);
                box.Max = doc.GetPointInLinkDocument(box.Max);
            }
            else
            {
                box = pipe.get_BoundingBox(null);
            }
            // Walls are collected from the pipe itself, because GetCrossWall builds its own box.
            // Beams and floors are collected from the box here. All of them are merged into one
            // list, walls first, then beams, then floors.
            var crossWallCollector = GetCrossWall(pipe, isLink);
            var crossBeamCollector = GetCrossBeam(box);
            crossWallCollector.AddRange(crossBeamCollector);
            var crossFloorCollector = GetCrossFloor(box);
            crossWallCollector.AddRange(crossFloorCollector);
            // angle is measured in the XY plane about Z, from the X axis to the pipe direction, in
            // the range 0 to 2π. For example, a pipe running along +Y gives π/2, and the wall and
            // beam sleeves are rotated by this amount.
            Autodesk.Revit.DB.XYZ pipeDirection = GetPipeLine(pipe, isLink).Direction;
            double angle = Autodesk.Revit.DB.XYZ.BasisX.AngleOnPlaneTo(pipeDirection, Autodesk.Revit.DB.XYZ.BasisZ);
            // Sleeves tagged with this pipe are removed before new ones are created. Processing
            // the same pipe twice therefore replaces its sleeves rather than duplicating them,
            // even if fewer crossings are found the second time.
            DeleteExistCasingPipe(pipe.UniqueId);
            // The pipe's level offset becomes the stored height of the wall and beam sleeves.
            // Floor sleeves use the floor's top elevation instead.
            double levelOffset = pipe.LevelOffset;
            foreach (var element in crossWallCollector)
            {
                // Defaults of 100 mm for height and 200 mm for width are reset for each crossed
                // element, so a size found for one element never carries over to the next.
                double casingHeight = Assist.AssistFunc.mmToFeet(100);
                double casingWidth = Assist.AssistFunc.mmToFeet(200);

                // Floors are handled only for vertical pipes. A sloped or horizontal pipe whose
                // box meets a floor gets no floor sleeve.
                if (element is Floor)//处理以竖直方向穿过楼板的管道
                {
                    LocationCurve curve = pipe.Location as LocationCurve;
                    Line curveLine;
                    if (isLink)
                    {
                        // A linked pipe's line is rebuilt from its mapped end points. For a host
                        // pipe, a location curve that is not a Line casts to null and the floor is
                        // skipped.
                        curveLine = Line.CreateBound(doc.GetPointInLinkDocument(curve.Curve.GetEndPoint(0)), doc.GetPointInLinkDocument(curve.Curve.GetEndPoint(1)));
                    }
                    else
                    {
                        curveLine = curve.Curve as Line;
                    }
                    if (curveLine != null)
                    {
                        // Start minus end is compared with both +Z and −Z, so pipes drawn upward
                        // and pipes drawn downward both count as vertical.
                        XYZ dir = (curveLine.GetEndPoint(0) - curveLine.GetEndPoint(1)).Normalize();
                        if (dir.IsAlmostEqualTo(XYZ.BasisZ) || dir.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            Floor floor = element as Floor;
                            Parameter para = floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM);
                            if (para != null)
                            {
                                // Floor thickness replaces the 200 mm default width when the
                                // parameter exists.
                                casingWidth = para.AsDouble();
                            }
                            para = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

                            if (para != null)
                            {
                                var floorHeight = para.AsDouble();
                                // The sleeve sits at the pipe start's X and Y, with Z taken from
                                // the floor's height-above-level value. Outer diameter, height
                                // above level and top elevation must all be present, or no sleeve
                                // is made.
                                XYZ casingPoint = new XYZ(curveLine.GetEndPoint(0).X, curveLine.GetEndPoint(0).Y, floorHeight);
                                para = pipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
                                if (para != null)
                                {
                                    casingHeight = para.AsDouble();
                                    para = floor.get_Parameter(BuiltInParameter.STRUCTURAL_ELEVATION_AT_TOP);
                                    if (para != null)
                                    {
                                        var floorLevel = para.AsDouble();

                                        // The top elevation is passed as the stored height, and
                                        // SetParameter converts it to metres. For example, about
                                        // 9.8425 ft becomes "3.00".
                                        var newElem = CreateCasing(casingPoint, casingHeight, casingWidth, strFamilyType, floorLevel);
                                        if (newElem != null)
                                        {
                                            // The tag pairs the pipe's UniqueId with the floor's.
                                            // The pipe id is what lets DeleteExistCasingPipe find
                                            // this sleeve later.
                                            SetXData(newElem, pipe.UniqueId, floor.UniqueId);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                else
                {

                    // Elements whose location curve is an Arc are skipped, so walls and beams are
                    // only sleeved when their location curve is not an Arc.
                    if ((element.Location as LocationCurve).Curve.GetType() != typeof(Arc))
                    {
                        // The pipe must be within 0.0001 rad of perpendicular to the element's
                        // location vector, measured in 3D. For a wall along X, a pipe along Y
                        // passes (difference 0), and a pipe at 89.9° fails (difference about
                        // 0.0017). A sloped pipe whose horizontal part is perpendicular still
                        // gives exactly π/2.
                        if (Math.Abs(FindWallVector(element).AngleTo(pipeDirection) - (Math.PI / 2)) <= 0.0001)
                        {
                            List<XYZ> pipeIntersectPos = GetPipeIntersectPos(pipe, element, isLink);
                            if (pipeIntersectPos != null && pipeIntersectPos.Count > 0)
                            {
                                // A wall uses its type width as the sleeve width. A beam family
                                // instance uses its symbol's 厚度 parameter if that exists, and
                                // otherwise keeps the 200 mm default.
                                if (element is Wall)
                                {
                                    casingWidth = (element as Wall).WallType.Width;
                                }
                                else if (element is FamilyInstance)
                                {
                                    Parameter para = (element as FamilyInstance).Symbol.GetParameter("厚度");
                                    if (para != null)
                                    {
                                        casingWidth = para.AsDouble();
                                    }
                                }
                                foreach (XYZ position in pipeIntersectPos)
                                {
                                    // One rotated sleeve is made per intersection point, so a pipe
                                    // meeting the same element more than once gets several
                                    // sleeves, each tagged with the pipe and the element.
                                    var newElem = CreateCasing(position, casingHeight, casingWidth, angle, strFamilyType, levelOffset);
                                    if (newElem != null)
                                    {
                                        SetXData(newElem, pipe.UniqueId, element.UniqueId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 工具方法，将ECasingPipeType这种类型强制转化为string,ECasingPipeType定义好的
        /// </summary>
        /// <param name="casingPipeType"></param>
        /// <returns></returns>
        private string GetCasingPipeTypeName(HYOpeningCommon.DataEnum.ECasingPipeType casingPipeType)
        {
            // The enum's integer value indexes the name array directly, so a value outside the
            // array's range throws.
            return HYOpeningCommon.DataEnum.StrCasingPipeType.m_strCasingPipeType[(int)casingPipeType];
        }

        /// <summary>
        /// 初始化需要过滤的管轮管构件
        /// </summary>
        private void SetORISToDelete()
        {
            // The list is created before the scan. If an exception is shown, the list stays
            // non-null with whatever was added before the failure.
            try
            {
                m_lstORISToDelete = new List<FamilyInstance>();
                // Every family instance in the host document is scanned once at startup. Later
                // sleeves are added to the list by CreateCasing instead of by rescanning.
                var coll = HYElementFilter.GetElementByClass(typeof(FamilyInstance), m_Doc);
                foreach (var element in coll)
                {
                    // GetXData returns an empty string when the schema or the entity is absent.
                    // Only instances whose stored id resolves to an element in this document or
                    // in one of its links are tracked.
                    var strGuid = GetXData(element);
                    if (strGuid == string.Empty)
                    {
                        continue;
                    }
                    // The stored string is a UniqueId, so GetElement resolves it to the host
                    // element, and GetLinkedDocument checks whether it belongs to a link.
                    var elem = m_Doc.GetElement(strGuid);
                    var familyInstance = element as FamilyInstance;
                    if ((elem != null || WelviVio.Revit.RevitUtility.GetLinkedDocument(m_Doc, strGuid) != null) && familyInstance != null)
                    {
                        m_lstORISToDelete.Add(familyInstance);
                    }
                }
            }
            catch (Exception ex)
            {

                HYMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 获取拉伸的线
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static Curve GetSweepLine(Element element)
        {
            // Returns null for a null element or one without a LocationCurve. Both intersection
            // helpers treat that as no intersection.
            if (element == null)
            {
                return null;
            }

            var location = element.Location as LocationCurve;
            if (location == null)
            {
                return null;
            }

            return location.Curve;
        }

        /// <summary>
        /// Always returns a straight bound Line between the curve's two end points. For an element
        /// whose document is a link, both points are first passed through that link's
        /// LinkedDocument, so they match the mapped pipe line.
        /// </summary>
        private static Curve GetLinkSweepLine(Document doc, Element element)
        {
            if (element == null)
            {
                return null;
            }

            var location = element.Location as LocationCurve;
            if (location == null)
            {
                return null;
            }
            var curve = location.Curve;
            XYZ start;
            XYZ end;
            if (element.Document.IsLinked)
            {
                WelviVio.Revit.LinkedDocument linkedDoc = WelviVio.Revit.RevitUtility.GetLinkedDocument(doc, element.UniqueId);
                start = linkedDoc.GetPointInLinkDocument(curve.GetEndPoint(0));
                end = linkedDoc.GetPointInLinkDocument(curve.GetEndPoint(1));
            }
            else
            {
                start = curve.GetEndPoint(0);
                end = curve.GetEndPoint(1);
            }
            return Line.CreateBound(start, end);
        }

        /// <summary>
        /// Every branch copies the location curve's end points unchanged. The result is false only
        /// when GetSweepLine finds no curve.
        /// </summary>
        private static bool GetPointInWall(Element element, ref XYZ startPoint, ref XYZ endPoint)
        {
            Curve baseLine = GetSweepLine(element);
            if (baseLine != null)
            {
                if (element is Wall)
                {
                    if ((element as Wall).Document.IsLinked)
                    {
                        startPoint = baseLine.GetEndPoint(0);
                        endPoint = baseLine.GetEndPoint(1);
                    }
                    else
                    {
                        startPoint = baseLine.GetEndPoint(0);
                        endPoint = baseLine.GetEndPoint(1);
                    }
                }
                else
                {
                    startPoint = baseLine.GetEndPoint(0);
                    endPoint = baseLine.GetEndPoint(1);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Used in GetPipeIntersectPos for walls and beams. Only the Z value of the returned start
        /// point is read there, after mapping if the element is linked.
        /// </summary>
        private static bool GetPointInFloor(Document doc, Element element, ref XYZ startPoint, ref XYZ endPoint)
        {
            Curve baseLine = GetSweepLine(element);
            if (baseLine != null)
            {
                if (element.Document.IsLinked)
                {
                    WelviVio.Revit.LinkedDocument linkedDoc = WelviVio.Revit.RevitUtility.GetLinkedDocument(doc, element.UniqueId);
                    startPoint = linkedDoc.GetPointInLinkDocument(baseLine.GetEndPoint(0));
                    endPoint = linkedDoc.GetPointInLinkDocument(baseLine.GetEndPoint(1));
                }
                else
                {
                    startPoint = baseLine.GetEndPoint(0);
                    endPoint = baseLine.GetEndPoint(1);
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取管道分叉与墙的交点
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="wall"></param>
        /// <param name="dicInterPts"></param>
        /// <returns></returns>
        public static List<XYZ> GetPipeIntersect2WallPos(Pipe pipe, Element wall, ref Dictionary<string, Autodesk.Revit.DB.XYZ> dicInterPts)
        {
            Line curveLine = FindPipeLine(pipe);
            List<XYZ> pos = new List<XYZ>();
            try
            {
                XYZ p1 = curveLine.GetEndPoint(0);
                XYZ p2 = curveLine.GetEndPoint(1);
                XYZ startPoint = XYZ.Zero;
                XYZ endPoint = XYZ.Zero;
                if (!GetPointInWall(wall, ref startPoint, ref endPoint))
                    return null;
                // The pipe line is flattened to the height of the wall's base line, intersected
                // there, and each hit is lifted back onto the pipe along a vertical line. The
                // method works the same way as GetPipeIntersectPos.
                double wallHeight = startPoint.Z;
                XYZ ep0 = new XYZ(p1.X, p1.Y, wallHeight);
                XYZ ep1 = new XYZ(p2.X, p2.Y, wallHeight);
                Line newLine = Line.CreateBound(ep0, ep1);
                IntersectionResultArray results = null;
                Curve wallLine = GetSweepLine(wall);
                if (newLine.Intersect(wallLine, out results) != SetComparisonResult.Overlap)
                    return null;

                for (int j = 0; j < results.Size; j++)
                {
                    Autodesk.Revit.DB.XYZ ipt = results[j].XYZPoint;

                    Line line0 = Line.CreateUnbound(ipt, Autodesk.Revit.DB.XYZ.BasisZ);
                    IntersectionResultArray resultArray = null;
                    if (line0.Intersect(curveLine, out resultArray) == SetComparisonResult.Overlap && resultArray.Size > 0)
                    {
                        ipt = resultArray[0].XYZPoint;
                        pos.Add(ipt);
                        dicInterPts.Add(wall.UniqueId + pipe.UniqueId, ipt);
                    }
                }
            }
            catch
            {
            }
            // Returns null when the wall has no location curve or the flattened lines do not
            // overlap. Otherwise it returns the points found, which may be an empty list.
            return pos;
        }
        /// <summary>
        /// 管道和相关元素的相交点
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private List<XYZ> GetPipeIntersectPos(Pipe pipe, Element element, bool isLink)
        {
            Line curveLine = GetPipeLine(pipe, isLink);
            List<XYZ> pos = new List<XYZ>();
            try
            {
                XYZ p1 = curveLine.GetEndPoint(0);
                XYZ p2 = curveLine.GetEndPoint(1);
                XYZ startPoint = XYZ.Zero;
                XYZ endPoint = XYZ.Zero;
                if (!GetPointInFloor(m_Doc, element, ref startPoint, ref endPoint))
                    return null;
                // The intersection is solved in 2D at the element's base height, then recovered in
                // 3D. For example, a pipe from (0,0,10) to (10,0,12) and a wall line at x=5 meet
                // at (5,0,z) in the plane, and the vertical line through that point hits the pipe
                // at (5,0,11).
                double floorHeight = startPoint.Z;
                XYZ ep0 = new XYZ(p1.X, p1.Y, floorHeight);
                XYZ ep1 = new XYZ(p2.X, p2.Y, floorHeight);
                Line newLine = Line.CreateBound(ep0, ep1);
                IntersectionResultArray results = null;
                // The element line is rebuilt as a bound Line in mapped coordinates when the
                // element is linked, so it lies in the same space as the pipe line from
                // GetPipeLine.
                Curve wallLine = GetLinkSweepLine(m_Doc, element);
                if (newLine.Intersect(wallLine, out results) != SetComparisonResult.Overlap)
                    return null;

                for (int j = 0; j < results.Size; j++)
                {
                    Autodesk.Revit.DB.XYZ ipt = results[j].XYZPoint;

                    Line line0 = Line.CreateUnbound(ipt, Autodesk.Revit.DB.XYZ.BasisZ);
                    IntersectionResultArray resultArray = null;
                    if (line0.Intersect(curveLine, out resultArray) == SetComparisonResult.Overlap && resultArray.Size > 0)
                    {
                        ipt = resultArray[0].XYZPoint;
                        pos.Add(ipt);
                    }
                }
            }
            catch
            {
            }
            // Callers must check for both null and an empty list, as CaseByPipe does.
            return pos;
        }

        /// <summary>
        /// 获取要开洞的管道的中心线
        /// </summary>
        /// <param name="pipe">给出开洞的管道</param>
        /// <returns>返回管道的中心线</returns>
        public static Line FindPipeLine(Pipe pipe)
        {
            // Builds a line between the two end points of the pipe's location curve, with no link
            // mapping.
            LocationCurve lc = (pipe.Location as LocationCurve);
            return lc.Curve.GetHYEndPoint(0).HYGetBound(lc.Curve.GetHYEndPoint(1));
        }
        /// <summary>
        /// 获取要开洞的管道的中心线
        /// </summary>
        /// <param name="pipe">给出开洞的管道</param>
        /// <returns>返回管道的中心线</returns>
        private Line GetPipeLine(Pipe pipe, bool isLink)
        {
            // A linked pipe must already be in m_dicPipeLinkDoc, which pickSelPipeTypeElements
            // fills, for its end points to be mapped.
            LocationCurve lc = (pipe.Location as LocationCurve);
            if (isLink)
            {
                LinkedDocument doc;
                m_dicPipeLinkDoc.TryGetValue(pipe, out doc);
                return doc.GetPointInLinkDocument(lc.Curve.GetHYEndPoint(0)).HYGetBound(doc.GetPointInLinkDocument(lc.Curve.GetHYEndPoint(1)));
            }
            return lc.Curve.GetHYEndPoint(0).HYGetBound(lc.Curve.GetHYEndPoint(1));
        }

        /// <summary>
        /// 获取场景内的梁
        /// </summary>
        /// <param name="pipeBox"></param> 
        /// <returns></returns>
        private List<Element> GetCrossBeam(BoundingBoxXYZ pipeBox)
        {
            //建立 Outline and Filter
            List<Element> collector = new List<Element>();
            try
            {
                // The pipe box becomes an outline filter. Only structural framing whose results
                // wrap a FamilyInstance is kept. An error is shown, and the list found so far is
                // returned.
                var beamfilter = new BoundingBoxIntersectsFilter(new Outline(pipeBox.Min, pipeBox.Max));

                //建立收集器
                HYRevitCode.ElementSearchUtility.LinkDocumentSuite.FilteredElementCollectorLinkDocument pipefilter = new HYRevitCode.ElementSearchUtility.LinkDocumentSuite.FilteredElementCollectorLinkDocument(m_Doc);
                pipefilter.OfCategory(BuiltInCategory.OST_StructuralFraming);
                pipefilter.AddViewLimit(beamfilter);
                var cltor = pipefilter.ToBeans();
                foreach (var element in cltor)
                {
                    if (element.UseElement is FamilyInstance)
                    {
                        collector.Add(element.UseElement);
                    }
                }
            }
            catch (Exception ex)
            {

                HYMessageBox.Show(ex.Message);
            }
            return collector;
        }

        /// <summary>
        /// 获取场景内的墙
        /// </summary>
        /// <param name="pipe"></param>
        /// <param name="isLink"></param> 
        /// <returns></returns>
        private List<Element> GetCrossWall(Pipe pipe, bool isLink)
        {
            //建立 Outline and Filter
            var pipeBox = pipe.get_BoundingBox(null);
            //建立收集器
            List<Element> collector = new List<Element>();
            try
            {
                // The pipe's own box is recomputed here. For a linked pipe, its corners are mapped
                // the same way as in CaseByPipe before the outline is built.
                HYRevitCode.ElementSearchUtility.LinkDocumentSuite.FilteredElementCollectorLinkDocument pipefilter = new HYRevitCode.ElementSearchUtility.LinkDocumentSuite.FilteredElementCollectorLinkDocument(m_Doc);
                Outline outline;
                if (!isLink)
                {
                    outline = new Outline(pipeBox.Min, pipeBox.Max);
                }
                else
                {
                    LinkedDocument doc;
                    m_dicPipeLinkDoc.TryGetValue(pipe, out doc);
                    outline = new Outline(doc.GetPointInLinkDocument(pipeBox.Min), doc.GetPointInLinkDocument(pipeBox.Max));
                }
                var crossfilter = new BoundingBoxIntersectsFilter(outline);
                pipefilter.OfCalss(typeof(Wall));
                pipefilter.AddViewLimit(crossfilter);
                var cltor = pipefilter.ToBeans();
                foreach (var element in cltor)
                {
                    var wall = element.UseElement as Wall;
                    if (wall != null)
                    {
                        // Members of stacked walls are skipped.
                        if (!wall.IsStackedWallMember)
                        {
                            collector.Add(element.UseElement);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                HYMessageBox.Show(ex.Message);
            }
            return collector;
        }

        /// <summary>
        /// 获取场景内的楼板
        /// </summary>
        /// <param name="pipeBox"></param> 
        /// <returns></returns>
        private List<Element> GetCrossFloor(BoundingBoxXYZ pipeBox)
        {
            //建立 Outline and Filter

            var beamfilter = new BoundingBoxIntersectsFilter(new Outline(pipeBox.Min, pipeBox.Max));

            //建立收集器
            List<Element> collector = new List<Element>();
            try
            {
                HYRevitCode.ElementSearchUtility.LinkDocumentSuite.FilteredElementCollectorLinkDocument pipefilter = new HYRevitCode.ElementSearchUtility.LinkDocumentSuite.FilteredElementCollectorLinkDocument(m_Doc);
                // Only floor-category results whose wrapped element is a Floor are kept, and
                // CaseByPipe then keeps only vertical pipes among them.
                pipefilter.OfCategory(BuiltInCategory.OST_Floors);
                pipefilter.AddViewLimit(beamfilter);
                var cltor = pipefilter.ToBeans();
                foreach (var element in cltor)
                {
                    if (element.UseElement is Floor)
                    {
                        collector.Add(element.UseElement);
                    }
                }

            }
            catch (Exception ex)
            {
                HYMessageBox.Show(ex.Message);
            }
            return collector;
        }

        /// <summary>
        /// The floor overload, chosen when the fourth argument is the type string. It places the
        /// profile symbol in the active view, and returns null after a rollback if any step throws,
        /// so the caller then writes no tag.
        /// </summary>
        private Element CreateCasing(XYZ position, double casingHeight, double casingWidth, string strFamilyType, double height = 0)
        {
            Transaction transaction = new Transaction(m_Doc, "CreateCasing");
            transaction.Start();
            try
            {
                WelviVio.Revit.UnifiedModified.ActivateFamilySymbol(m_familysymbolProfile);
                FamilyInstance newInterInst = m_Doc.Create.NewFamilyInstance(position, m_familysymbolProfile, m_Doc.ActiveView);
                m_Doc.Regenerate();
                // 偏移 scales with the view: 2 × scale / 100 mm, so a 1:100 view gives 2 mm and a
                // 1:50 view gives 1 mm. 底部偏移 is the pipe outer diameter plus 10 mm, and 顶部偏移 is
                // the floor thickness.
                newInterInst.GetParameter("偏移").Set(AssistFunc.mmToFeet(2 * m_Doc.ActiveView.Scale / 100));
                newInterInst.GetParameter("底部偏移").Set((casingHeight + AssistFunc.mmToFeet(10)));
                newInterInst.GetParameter("顶部偏移").Set(casingWidth);
                SetParameter(newInterInst, AssistFunc.feetToMM(height) / 1000, strFamilyType);
                // Each new sleeve is added to the tracked list inside the transaction. Picking the
                // same pipe later in this session then deletes it without a rescan.
                m_lstORISToDelete.Add(newInterInst);
                transaction.Commit();
                return newInterInst;
            }
            catch
            {
                transaction.RollBack();
            }
            return null;
        }

        /// <summary>
        /// The wall and beam overload, chosen when a double angle comes fourth. It places the
        /// sleeve symbol in the active view and follows the same commit-or-rollback rule as the
        /// floor overload.
        /// </summary>
        private Element CreateCasing(XYZ position, double casingHeight, double casingWidth, double angle, string strFamilyType, double height = 0)
        {
            Transaction transaction = new Transaction(m_Doc, "CreateCircleCasing");
            transaction.Start();
            try
            {
                WelviVio.Revit.UnifiedModified.ActivateFamilySymbol(m_familysymbolCircle);
                FamilyInstance newInterInst = m_Doc.Create.NewFamilyInstance(position, m_familysymbolCircle, m_Doc.ActiveView);

                m_Doc.Regenerate();
                newInterInst.GetParameter("顶部偏移").Set(casingWidth);
                newInterInst.GetParameter("底部偏移").Set(casingHeight);
                // Revit internal lengths are in feet, so 高度 is the sleeve height plus 0.5 ft,
                // about 152.4 mm.
                newInterInst.GetParameter("高度").Set(casingHeight + 0.5);

                // Rotates about a vertical line through the insertion point by the pipe's XY
                // angle, so the sleeve lines up with the pipe's plan direction.
                Line positionLine = position.HYGetUnBound(XYZ.BasisZ);
                ElementTransformUtils.RotateElement(m_Doc, newInterInst.Id, positionLine, angle);
                // The stored height is the pipe's level offset, converted from feet to metres, for
                // example 3.2808 ft gives about 1.00.
                SetParameter(newInterInst, AssistFunc.feetToMM(height) / 1000, strFamilyType);

                m_lstORISToDelete.Add(newInterInst);
                transaction.Commit();
                return newInterInst;
            }
            catch
            {
                transaction.RollBack();
            }
            return null;
        }

        /// <summary>
        /// 在工程中获取FamilySymbol
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="strSymbolName"></param>
        /// <returns></returns> 
        private static FamilySymbol GetFamilySymbol(Document doc, string strSymbolName)
        {
            // An existing symbol with the name is used first. Otherwise the .rfa file is loaded
            // from the family library under CasingPort\Casing\<version>年以上\<name>.rfa, and the
            // first symbol of that family is returned.
            FamilySymbol symbol = HYRevitTools.GetFamilySymbol(strSymbolName, doc);
            if (symbol != null)
            {
                return symbol;
            }
            string piplibPath = System.IO.Path.Combine(FamilyLibDatabase.GetDefFamilyLibPath(), @"CasingPort\Casing\" + WelviVio.Revit.RevitVersion.Version + @"年以上\" + strSymbolName + ".rfa");

            Family symFamily = null;

            Transaction transaction = new Transaction(doc);
            try
            {
                transaction.Start("LoadFamily");
                doc.LoadFamily(piplibPath, out symFamily);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // A load failure rolls back only if the transaction actually started, shows the
                // error and returns null, so runPoraByDP stops.
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                HYMessageBox.Show(ex.Message);
                return null;
            }
            return symFamily.GetSymbols().FirstOrDefault();
        }

        /// <summary>
        /// 获取构建点击设置的xData
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string GetXData(Element e)
        {
            // Only the DB_INTER_GUID field, the pipe id written by SetXData, is read. The second
            // field is never used for matching.
            var strGuidInte = string.Empty;
            try
            {
                Guid guidSchema = new Guid(m_strXDataGuid);
                Schema schema = Schema.Lookup(guidSchema);
                if (schema != null)
                {
                    Entity entity = e.GetEntity(schema);

                    if (entity != null && entity.SchemaGUID == guidSchema)
                    {
                        Field fieldGuidInter = schema.GetField("DB_INTER_GUID");
                        strGuidInte = entity.Get<String>(fieldGuidInter);
                    }
                }
            }
            catch
            {
            }

            return strGuidInte;
        }

        /// <summary>
        /// 设置构建点击设置的xData
        /// </summary>
        /// <param name="e"></param>
        private bool SetXData(Element e, string strPipeGuid, string strWallGuid)
        {
            // Writes one entity per element in its own transaction. The schema is built on first
            // use with two string fields: DB_INTER_GUID gets the pipe UniqueId and
            // MEP_OPENING_GUID gets the crossed element's UniqueId. Any exception gives false, and
            // CaseByPipe ignores the result.
            try
            {
                Transaction tran = new Transaction(e.Document, "Set DUCT XData");
                tran.Start();

                Guid guidSchema = new Guid(m_strXDataGuid);
                Schema schema = Schema.Lookup(guidSchema);

                if (schema == null)
                {
                    SchemaBuilder schemaBuilder = new SchemaBuilder(guidSchema);
                    schemaBuilder.SetSchemaName("MYSCHEMA_REVIT");
                    schemaBuilder.AddSimpleField("DB_INTER_GUID", typeof(String));
                    schemaBuilder.AddSimpleField("MEP_OPENING_GUID", typeof(String));

                    schema = schemaBuilder.Finish();
                }

                Entity newEntity = new Entity(schema);

                Field fieldGuidInter = schema.GetField("DB_INTER_GUID");
                Field fieldGuidOpening = schema.GetField("MEP_OPENING_GUID");

                newEntity.Set<String>(fieldGuidInter, strPipeGuid);
                newEntity.Set<String>(fieldGuidOpening, strWallGuid);

                e.SetEntity(newEntity);
                tran.Commit();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除和固定管道/风管构件有关的开洞套管
        /// </summary>
        /// <param name="strDucID">此管道/风管构件unique id</param>
        private void DeleteExistCasingPipe(string strDucID)
        {
            // Every matching sleeve is deleted in one transaction. Exceptions are swallowed, so
            // CaseByPipe carries on and creates new sleeves either way.
            Transaction trDelete = new Transaction(m_Doc, "Delete cased hole");
            try
            {
                trDelete.Start();
                for (int i = 0; i < m_lstORISToDelete.Count; i++)
                {
                    FamilyInstance FICaseToDel = m_lstORISToDelete[i];
                    if (GetXData(FICaseToDel) == strDucID)
                    {
                        m_Doc.Delete(FICaseToDel.Id);
                        m_lstORISToDelete.Remove(FICaseToDel);

                        // Stepping back after Remove keeps the element that moved into slot i from
                        // being skipped. With [a, b] both matching, a is removed at index 0, i
                        // returns to −1, and the next pass reads b at index 0.
                        i--;
                    }
                }

                trDelete.Commit();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 选中管道
        /// </summary>
        /// <param name="iType"></param>
        /// <param name="pickEles"></param> 
        /// <param name="doc"></param>
        /// <returns>选择是否成功</returns>
        private bool pickSelPipeTypeElements(short iType, ref Dictionary<Pipe, bool> pickEles, Document doc)
        {
            // Returns true once pickEles is filled and false on any exception, which includes the
            // cancellation Revit raises when the user presses Esc. Execute uses false either to
            // restart picking or to end the command.
            try
            {
                pickEles.Clear();
                List<BuiltInCategory> builtIns = new List<BuiltInCategory>();
                builtIns.Add(BuiltInCategory.OST_PipeCurves);
                SelectionLinkAndPipeFilter pipeFilter = new SelectionLinkAndPipeFilter(m_Doc, builtIns);
                if (iType == 0)
                {
                    // Single mode picks a point on an element. If the reference lands on a link
                    // instance, the linked pipe is resolved through LinkedElementId and its
                    // LinkedDocument is recorded once.
                    Reference reference = m_CurUIDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.PointOnElement, pipeFilter, "link中管道选择：请选择一根管道");
                    Element e = m_CurUIDoc.Document.GetElement(reference);
                    if (e is RevitLinkInstance)
                    {
                        e = (e as RevitLinkInstance).GetLinkDocument().GetElement(reference.LinkedElementId);
                        var linkedDoc = WelviVio.Revit.RevitUtility.GetLinkedDocument(m_Doc, e.UniqueId);
                        var pipe = e as Pipe;
                        pickEles.Add(pipe, true);
                        if (!m_dicPipeLinkDoc.ContainsKey(pipe))
                        {
                            m_dicPipeLinkDoc.Add(pipe, linkedDoc);
                        }                      
                    }
                    else
                    {
                        pickEles.Add(e as Pipe, false);
                    }
                }
                else
                {
                    // Multi mode has three outcomes. If no link instances are picked, all picks
                    // become host pipes. If every pick is a link instance, a second pick inside
                    // the links follows. If the picks are mixed, only the host pipes are kept.
                    IList<Reference> references = m_CurUIDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, pipeFilter, "link中管道选择：请选择管道(左键确定选择，右键续运行)");
                    List<RevitLinkInstance> listInstance = new List<RevitLinkInstance>();
                    List<Document> listDoc = new List<Document>();
                    foreach (var reference in references)
                    {
                        //得到被选中元素
                        Element e = m_CurUIDoc.Document.GetElement(reference);
                        if (e is RevitLinkInstance)
                        {
                            listInstance.Add(e as RevitLinkInstance);
                            listDoc.Add((e as RevitLinkInstance).GetLinkDocument());
                        }
                    }
                    // The second picking filter gets the links chosen in the first pick plus every
                    // link document of the host.
                    if (doc.GetLinkDocuments() != null)
                    {
                        listDoc.AddRange(doc.GetLinkDocuments().ToList());
                    }
                    if (references.Where(t => m_CurUIDoc.Document.GetElement(t) is RevitLinkInstance).Count() == 0)
                    {
                        foreach (var reference in references)
                        {
                            //得到被选中元素
                            Element e = m_CurUIDoc.Document.GetElement(reference);
                            pickEles.Add(e as Pipe, false);
                        }
                    }
                    else if (references.Where(t => m_CurUIDoc.Document.GetElement(t) is RevitLinkInstance).Count() == references.Count)
                    {
                        GetCurves linkPipeFilter = new GetCurves(m_Doc, listDoc, builtIns);
                        // The second pick selects elements inside links. Each one is resolved
                        // through LinkedElementId and marked true, so CaseByPipe maps its
                        // coordinates.
                        var linkReferences = m_CurUIDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.LinkedElement, linkPipeFilter, "link中管道选择：请选择管道(左键确定选择，右键续运行)");
                        foreach (var linkReference in linkReferences)
                        {
                            Element e = m_CurUIDoc.Document.GetElement(linkReference);
                            if (e is RevitLinkInstance)
                            {                               
                                e = (e as RevitLinkInstance).GetLinkDocument().GetElement(linkReference.LinkedElementId);
                                var linkedDoc = WelviVio.Revit.RevitUtility.GetLinkedDocument(m_Doc, e.UniqueId);
                                var pipe = e as Pipe;
                                pickEles.Add(pipe,true);
                                if (!m_dicPipeLinkDoc.ContainsKey(pipe))
                                {
                                    m_dicPipeLinkDoc.Add(pipe, linkedDoc);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var reference in references)
                        {
                            //得到被选中元素
                            Element e = m_CurUIDoc.Document.GetElement(reference);
                            if (!(e is RevitLinkInstance))
                            {
                                pickEles.Add(e as Pipe, false);
                            }

                        }
                    }
                }
            }
            catch
            { return false; }
            return true;
        }


        /// <summary>
        /// Adds whichever of the two shared parameters the element lacks, bound to its category
        /// under the 开洞套管参数 group. It then writes the height as text with two decimals (for example
        /// 3.0 gives "3.00") and the type string. Errors are swallowed, and the sleeve is still
        /// returned and tagged.
        /// </summary>
        private void SetParameter(Element e, double height, string strHYType)
        {
            try
            {
                BuiltInCategory categoryType = (BuiltInCategory)e.Category.Id.IntegerValue;

                Dictionary<string, ParameterType> dicShareAppend = new Dictionary<string, ParameterType>();
                if (e.GetParameter("WelviVio.厚度") == null)
                {
                    dicShareAppend.Add("WelviVio.厚度", ParameterType.Text);
                }
                if (e.GetParameter("WelviVio.开洞类型") == null)
                {
                    dicShareAppend.Add("WelviVio.开洞类型", ParameterType.Text);
                }
                if (dicShareAppend.Count > 0)
                {
                    SharedParameter.InsertSharedParameter(m_Doc, categoryType, "开洞套管参数", dicShareAppend, false, true);
                }

                e.GetParameter("WelviVio.厚度").Set(height.ToString("f2"));
                e.GetParameter("WelviVio.开洞类型").Set(strHYType);
                m_Doc.Regenerate();
            }
            catch
            {
            }
        }
    }
}
