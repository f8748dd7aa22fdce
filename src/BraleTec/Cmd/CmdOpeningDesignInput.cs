/*
 * Runs an interactive opening design pass: after a license check it collects ducts, cable trays,
 * pipes and generic models from the host and linked documents, then turns them into opening
 * records through an equipment collector, a level step and four collector stages. The records get
 * preview instances inside a transaction group and are sorted into wall and floor lists. They are
 * shown in a modeless report form while a rectangle-pick loop keeps the command open. When the
 * loop ends the previews are rolled back and, if the form asks for it, Create3DOpening places real
 * family instances. The static flags m_isreselect and m_isadditional make Execute run again from
 * its finally block.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using HYOpeningCommon.ConstConfig;
using System.Windows.Forms;
using BraleTec.ConfigForm;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.Public;
using System.Runtime.InteropServices;
using WelviVio.LIB;
using Autodesk.Revit.UI.Selection;
using System.IO;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using System.Diagnostics;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ExtensibleStorage;
using HYOpeningCommon.OpeningProfile;
using WelviVio.Revit;
using BraleTec.Public;
using BraleTec.EquipCollector;
using ModelHelper;
using ElevationHelpers;
using LevelHelpers;
using SolidGeometry;
using OpeningCollectorSteps;
using MepFloorOpenings;
using ThirdCollectorSteps;
using FinalCollectorSteps;

namespace BraleTec.Cmd
{
    /// <summary>
    /// 孔洞设计输入命令
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class CmdOpeningDesignInput : IExternalCommand
    {

        /// <summary>
        /// 文档
        /// </summary>
        private Document m_documentOfRevit;

        /// <summary>
        /// 所有的开洞位置链表
        /// </summary>
        private LinkedList<DbOpeningBase> m_LinkedListOpeningAll;

        /// <summary>
        /// 按墙开洞链表
        /// </summary>
        private LinkedList<DbOpeningBase> m_LinkedListOpeningWithWall;

        /// <summary>
        /// 宿主不可直接编辑的墙开洞链表
        /// </summary>
        private LinkedList<DbOpeningBase> m_LinkedOpeningWithWall;

        /// <summary>
        /// 按板开洞链表
        /// </summary>
        private LinkedList<DbOpeningBase> m_LinkedListOpeningWithFloor;

        /// <summary>
        /// 宿主不可直接编辑的板开洞链表
        /// </summary>
        private LinkedList<DbOpeningBase> m_LinkedOpeningWithFloor;

        private LinkedList<DbOpeningBase> m_LinkedListOpeningRect;

        /// <summary>
        /// 存储选择的机电数据的实体
        /// </summary>
        private MEPData m_mepData;

        /// <summary>
        /// Box picked in box mode. It is set on the first GetSelectElements call of this instance
        /// and reused by every later call, so the four category passes and
        /// EquipMentCollector.GetEquips all work from one user pick. Only a new instance, as made
        /// for a reselect, starts with null and asks again.
        /// </summary>
        private PickedBox m_pickedBox;

        /// <summary>
        /// 记录还选择几次
        /// </summary>
        private int tagselect = 0;

        /// <summary>
        /// References picked in object mode. They are filled only while tagselect is 0, and every
        /// later GetSelectElements call on this instance resolves the same references against
        /// whichever document and category it is given.
        /// </summary>
        private IList<Reference> refs;

        /// <summary>
        /// Revit主窗口句柄
        /// </summary>
        public HYCodeBase.WinForm.WindowHandle m_hWndRevit;

        /// <summary>
        /// 是否需要重新用新的构件族实例，为true表示将删除之前选择的旧构件族实例，用新的实体即autodesk.revit.dbElement选择促进族实例，为false表示选择之前的旧构件族实例
        /// </summary>
        public static bool m_isreselect;

        /// <summary>
        /// 是否即时创建洞口
        /// </summary>
        public static bool m_isadditional;

        /// <summary>
        /// Win32 SendMessage import. ShowFormSetOpening uses it to send WM_SETFOCUS (7) to the
        /// Revit main window right after the modeless report form is shown.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Creates every list and the merged MEPData up front. Execute, ProcessMarkData and
        /// GetMepData clear, append to or combine them without checking for null, and an
        /// additional-mode rerun on this same instance relies on them holding the previous pass's
        /// data.
        /// </summary>
        public CmdOpeningDesignInput()
        {
            m_LinkedOpeningWithFloor = new LinkedList<DbOpeningBase>();
            m_LinkedOpeningWithWall = new LinkedList<DbOpeningBase>();
            m_LinkedListOpeningWithFloor = new LinkedList<DbOpeningBase>();
            m_LinkedListOpeningWithWall = new LinkedList<DbOpeningBase>();
            m_LinkedListOpeningAll = new LinkedList<DbOpeningBase>();
            m_LinkedListOpeningRect = new LinkedList<DbOpeningBase>();
            m_mepData = new MEPData();
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="cmdData"></param>
        /// <param name="messages"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData cmdData, ref string messages, ElementSet elements)
        {

            // Both branches pass EMIModuleType.Pro, so the outcome of the check does not depend on
            // IsMEIPRO.
            bool EmiAuthorizeOk = false;
            //检查授权
            if (Product.IsMEIPRO())
            {
                EmiAuthorizeOk = EMIAutorizeCheck.IsEmiAuthorizeOk(EMIModuleType.Pro);
            }
            else
            {
                EmiAuthorizeOk = EMIAutorizeCheck.IsEmiAuthorizeOk(EMIModuleType.Pro);

            }
            if (!EmiAuthorizeOk)
            {
                // A failed license check returns Failed before the document, the forms or any
                // event handler are touched.
                return Result.Failed;
            }

            UIDocument uIDocument = cmdData.Application.ActiveUIDocument;
            m_documentOfRevit = uIDocument.Document;

            // The warning-hiding kit is built with a single string, ConstConfig.Gender, in
            // HideWarning mode. Its handler is attached to the application's FailuresProcessing
            // event, so it sees failures raised by every transaction this command commits or rolls
            // back, including those in Create3DOpening.
            HideWarningAndErroringKit hideWarningKit = new HideWarningAndErroringKit(new List<string>() { ConstConfig.Gender }, HideWarningAndErroringKit.HideKitEnum.HideWarning);

            cmdData.Application.Application.FailuresProcessing += new EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>(hideWarningKit.OnFailuresProcessing);


            //初始化选择构件选项窗体
            OpeningSelectForm openingSelectForm = new OpeningSelectForm();
            
            // In additional mode the selection dialog is skipped and object picking is forced, so
            // the user goes straight to picking. tagselect is reset so GetSelectElements prompts
            // for a fresh PickObjects, and the four wall/floor lists are cleared because
            // ProcessMarkData refills them from the merged list. m_LinkedListOpeningAll, m_mepData
            // and m_pickedBox are kept.
            if (m_isadditional)
            {               
                openingSelectForm.IsSelectObjects = true;
                openingSelectForm.DialogResult = DialogResult.OK;                
                tagselect = 0;
                m_LinkedOpeningWithFloor.Clear();
                m_LinkedOpeningWithWall.Clear();
                m_LinkedListOpeningWithFloor.Clear();
                m_LinkedListOpeningWithWall.Clear();
            }
            else
            {
                // Any dialog result other than OK falls through to the final return Succeeded
                // without collecting anything.
                openingSelectForm.ShowDialog();
            }


            if (openingSelectForm.DialogResult == DialogResult.OK)
            {
                // The mode is chosen in a fixed order: objects over level, level over box, and
                // project when none of the three flags is set. For example, if IsSelectObjects and
                // IsSelectBox are both true the mode is eObject.
                HYOpeningCommon.DataEnum.ESelectModel eSelectModel = ESelectModel.eBox;

                if (openingSelectForm.IsSelectObjects)
                {
                    eSelectModel = ESelectModel.eObject;
                }
                else if (openingSelectForm.IsSelectLevel)
                {
                    eSelectModel = ESelectModel.eLevel;
                }
                else if (openingSelectForm.IsSelectBox)
                {
                    eSelectModel = ESelectModel.eBox;
                }
                else
                {
                    eSelectModel = ESelectModel.eProject;
                }

                // Level and box modes read the active view's GenLevel and view range, so they are
                // refused outside a plan view. Project and object modes may start from any view.
                if (!(cmdData.Application.ActiveUIDocument.Document.ActiveView is ViewPlan) && !openingSelectForm.IsSelectProject && !openingSelectForm.IsSelectObjects)
                {
                    System.Windows.Forms.MessageBox.Show(ConstConfig.Mark17, ConstConfig.Caption);
                    return Result.Cancelled;
                }
                // The pipe and casing rule files are copied from the product data folder to the
                // user data folder only when the user copy is missing, so existing user copies are
                // left as they are. File.Copy throws if the product file itself is absent, and
                // that exception leaves Execute before any transaction starts.
                string strPipeRuleDataLocation = Product.DataLocation + ConstConfig.PipeRuleDataFile;
                string strCasingRuleDataLocation = Product.DataLocation + ConstConfig.CasingRuleDataFile;
                string strPipeRuleUserDataLocation = Product.UserDataLocation + ConstConfig.PipeRuleDataFile;
                string strCasingRuleUserDataLocation = Product.UserDataLocation + ConstConfig.CasingRuleDataFile;
                if (!File.Exists(strPipeRuleUserDataLocation))
                {
                    File.Copy(strPipeRuleDataLocation, strPipeRuleUserDataLocation);
                }
                if (!File.Exists(strCasingRuleUserDataLocation))
                {
                    File.Copy(strCasingRuleDataLocation, strCasingRuleUserDataLocation);
                }


                //读取配置文件数据到静态变量中
                try
                {
                    // These calls load the pipe rules, the casing rules and the general XML data
                    // into static OpeningProfileBase state, which the collector stages below read.
                    // The catch rethrows the original exception unchanged.
                    OpeningProfileBase.GetXMLPipeRuleData();
                    OpeningProfileBase.GetXMLCasingRuleData();
                    OpeningProfileBase.GetXMLData();
                }
                catch (Exception)
                {
                    throw;
                }

                //定义机电数据
                MEPData mepData = new MEPData();
                // Filled by ProcessSchema and later replaced by the merged list in additional
                // mode. The same list object then becomes m_LinkedListOpeningAll.
                LinkedList<DbOpeningBase> lstNeedOpening = new LinkedList<DbOpeningBase>();

                //获取项目文档及链接文档
                Document projectDoc = uIDocument.Document;
                // The host document is always first, followed by the distinct linked documents.
                // GetMepData, the level step and every collector stage loop over this list in that
                // order.
                List<Document> lstOpdocuments = new List<Document>();
                lstOpdocuments.Add(projectDoc);
                IEnumerable<Document> lstLinkDoc = CommonInterface.GetLinkDocs(projectDoc).Distinct();
                if (lstLinkDoc != null)
                {
                    if (lstLinkDoc.Count() != 0)
                    {
                        lstOpdocuments.AddRange(lstLinkDoc);
                    }
                }

                //定义记录快速选择的类，使用钩子机制扑捉键盘按下的是控制键
                HYRevitCode.EntQuickSel entQuickSel = new HYRevitCode.EntQuickSel();

                // A false return (cancelled pick or collection error) ends the command as
                // Succeeded, so Revit shows no failure message. Each early return stops the hook.
                if (!GetMepData(lstOpdocuments, ref mepData, openingSelectForm, cmdData))
                {
                    // The keyboard hook from EntQuickSel is stopped on each early return, because
                    // the finally block that also stops it is reached only once the transaction
                    // group is in use.
                    entQuickSel.HookStop();
                    return Result.Succeeded;
                }

                //构件收集器
                EquipMentCollector equipMentCollector = new EquipMentCollector(projectDoc);
                // The equipment collector adds equipment to the same mepData and receives the form
                // and m_pickedBox. In box mode that is the box GetMepData just picked, so no
                // second box prompt is needed here.
                equipMentCollector.GetEquips(ref mepData, openingSelectForm, cmdData, m_pickedBox);

                // Works on mepData.m_lstInfos, which the equipment collector above has just
                // filled. A false result ends the command quietly, like the other stages.
                if (!LevelSelector.DistingishLevel(lstOpdocuments, ref mepData.m_lstInfos))
                {
                    entQuickSel.HookStop();
                    return Result.Succeeded;
                }
                // The Revit main window handle is captured before ProcessSchema because the
                // collector stages, both progress forms and the report form all receive it as
                // their owner.
                this.m_hWndRevit = new HYCodeBase.WinForm.WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
                if (!ProcessSchema(lstOpdocuments, ref lstNeedOpening, mepData, projectDoc))
                {
                    entQuickSel.HookStop();
                    return Result.Succeeded;
                }
                //构造一个预览场景
                Autodesk.Revit.DB.GraphicsStyle graphicsStyle = null;
                // The preview graphics style is looked up by reference. If none is found the
                // command ends before any transaction group is opened.
                CommonInterface.GetPreViewStyle(ref graphicsStyle, projectDoc);
                if (graphicsStyle == null)
                {
                    entQuickSel.HookStop();
                    return Result.Succeeded;
                }
                // 100 mm is given to the preview scene along with the graphics style id.
                PreViewScene previewScene = new PreViewScene(projectDoc, graphicsStyle.Id, Assist.AssistFunc.mmToFeet(100));

                // The active view is remembered so the catch and finally blocks can switch back to
                // it if a later step activated another view.
                var viewCurrent = projectDoc.ActiveView;

                // In additional mode each new record is appended to m_LinkedListOpeningAll unless
                // a record already sits at an almost-equal profile position. lstNeedOpening is
                // then rebuilt from the whole merged list. For example, if the earlier pass held A
                // and B, and this pass finds B′ at B's position plus C, the merged list is A, B,
                // C, and all three get fresh previews below.
                if (m_isadditional)
                {
                    foreach (var dbopbase in lstNeedOpening)
                    {
                        if (m_LinkedListOpeningAll.Where(m => m.m_profile.m_position.IsAlmostEqualTo(dbopbase.m_profile.m_position)).Count() <= 0)
                            m_LinkedListOpeningAll.AddLast(dbopbase);
                    }
                    lstNeedOpening.Clear();
                    foreach (var item in m_LinkedListOpeningAll)
                    {
                        lstNeedOpening.AddLast(item);
                    }

                }

                // This pass's elements are merged into m_mepData. The UniqueId checks in
                // GetMepData then skip them on the next additional pass, so an element already
                // handled is not collected twice.
                m_mepData.Combine(mepData);
                // Every preview element is created inside this group. ShowFormSetOpening rolls it
                // back when its pick loop ends, and the finally block rolls it back if it is still
                // open, so previews do not remain in the model.
                using (TransactionGroup tGroup = new TransactionGroup(projectDoc))
                {
                    try
                    {
                        tGroup.Start(ConstConfig.CreateOpeningTransaction);
                        // A false result means the user stopped the progress bar. The return still
                        // runs the finally block, which rolls the group back.
                        if (!GeneratorPreviewEntity(ref lstNeedOpening, projectDoc, previewScene))
                        {
                            return Result.Succeeded;
                        }
                        // From here m_LinkedListOpeningAll and lstNeedOpening are the same list
                        // object, holding the preview ids set by GeneratorPreviewEntity.
                        m_LinkedListOpeningAll = lstNeedOpening;
                        // Must follow the assignment above, because ProcessMarkData sorts
                        // m_LinkedListOpeningAll into the four lists that ShowFormSetOpening hands
                        // to the report form.
                        ProcessMarkData();
                        ExportIntoExcelTool.strProjectName = projectDoc.Title;

                        // The flag is cleared before the form session, so the finally block reruns
                        // this instance only if the flag is set to true again while the form is
                        // open.
                        m_isadditional = false;
                        //显示窗体设置窗体等
                        ShowFormSetOpening(lstNeedOpening, cmdData, ref messages, elements, eSelectModel, tGroup, openingSelectForm);
                    }
                    catch (Exception ex)
                    {
                        // On an exception the open group is rolled back first, the original view
                        // is restored, and the message is logged. The exception is then rethrown
                        // to Revit.
                        if (tGroup.GetStatus() == TransactionStatus.Started)
                        {
                            tGroup.RollBack();
                        }
                        // The earlier view is reactivated only when it differs from the current
                        // one and its name is not ConstConfig.CurrentModelTag.
                        if (viewCurrent.Id != projectDoc.ActiveView.Id && viewCurrent.Name.CompareTo(ConstConfig.CurrentModelTag) != 0)// 如果之前的平面视图不存在临时视图则激活原来视图
                        {
                            uIDocument.ActiveView = viewCurrent;
                        }
                        ExceptionLog.WriteLog(ex.Message, true);
                        throw;
                    }
                    finally
                    {
                        // Cleanup runs in this order: stop the hook, roll back a still-open group,
                        // restore the view, and close the log. Only then are the reruns started,
                        // so each rerun begins with no hook and no open group left from this pass.
                        if (entQuickSel != null)
                        {
                            entQuickSel.HookStop();
                        }
                        if (tGroup.HasStarted())
                        {
                            tGroup.RollBack();
                        }
                        if (viewCurrent.Id != projectDoc.ActiveView.Id && viewCurrent.Name.CompareTo(ConstConfig.CurrentModelTag) != 0)// 如果之前的平面视图不存在临时视图则激活原来视图
                        {
                            uIDocument.ActiveView = viewCurrent;
                        }
                        ExceptionLog.CloseLogFile();
                        // A reselect clears its flag and runs a brand-new command instance. That
                        // drops this instance's tagselect, refs, m_pickedBox, m_mepData and
                        // opening lists, so the user starts the selection dialog from scratch. The
                        // rerun is nested inside this call.
                        if (m_isreselect)
                        {
                            m_isreselect = false;
                            if (tGroup.IsValidObject && tGroup.HasStarted())
                            {
                                tGroup.Commit();
                            }

                            new CmdOpeningDesignInput().Execute(cmdData, ref messages, elements);
                        }
                        // An additional pass reruns this same instance, so its fields carry over
                        // into the next pass, which skips the selection dialog as described at the
                        // top of Execute. Each nested pass opens and closes its own transaction
                        // group.
                        if (m_isadditional)
                        {
                            if (tGroup.IsValidObject && tGroup.HasStarted())
                            {
                                tGroup.Commit();
                            }

                            this.Execute(cmdData, ref messages, elements);
                        }
                    }
                }
            }

            return Result.Succeeded;
        }
        /// <summary>
        /// 显示窗体设置开洞
        /// </summary>
        /// <param name="lstNeedOpening"></param>
        /// <param name="cmdData"></param>
        private void ShowFormSetOpening(LinkedList<DbOpeningBase> lstNeedOpening, ExternalCommandData cmdData, ref string messages, ElementSet elements, ESelectModel eSelectModel,
             TransactionGroup tGroup, OpeningSelectForm openingSelectForm)
        {
            UIDocument uIDocument = cmdData.Application.ActiveUIDocument;
            Document document = uIDocument.Document;
            string specialtyStr = string.Empty;
            // The specialty passed to the report form is taken from the first record. It stays
            // empty when no opening was collected.
            if (m_LinkedListOpeningAll.Count > 0)
            {
                specialtyStr = m_LinkedListOpeningAll.ElementAt(0).m_strSpecialty;
            }
            OpeningDesignInputReportForm openingDesignInputReportForm = new OpeningDesignInputReportForm(lstNeedOpening, cmdData, ref messages, elements, m_hWndRevit, eSelectModel, specialtyStr);
            // The four lists filled by ProcessMarkData are handed to the form here, split into
            // wall and floor records whose host can be edited directly and those whose host
            // cannot.
            openingDesignInputReportForm.TranslateOpeningDataToForm(m_LinkedOpeningWithFloor, m_LinkedOpeningWithWall, m_LinkedListOpeningWithFloor, m_LinkedListOpeningWithWall);

            openingDesignInputReportForm.SetOpeningData2DataGridView();

            // Show is modeless and owned by the Revit window, so control returns at once. The pick
            // loop below keeps the external command alive while the user works in the form.
            openingDesignInputReportForm.Show(m_hWndRevit);

            openingDesignInputReportForm.TouchBuildAndStructureCheckBox();            
            int WM_SETFOCUS = 7;
            // Sends WM_SETFOCUS (7) to the Revit main window before the rectangle pick starts.
            SendMessage(m_hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
            Autodesk.Revit.UI.Selection.Selection selection = uIDocument.Selection;

            // Each pass clears the selection, refreshes the view and waits in
            // PickElementsByRectangle. A completed pick simply loops again. The loop ends only
            // when the pick throws, for example when picking is cancelled, and any exception type
            // takes that path.
            while (true)
            {
                try
                {
                    List<Element> listElem = new List<Element>();
                    Assist.RevitVersionFuncs.SetSelection(uIDocument.Selection, listElem);
                    uIDocument.RefreshActiveView();
                    selection.PickElementsByRectangle("");
                    continue;
                }
                catch (Exception)
                {
                    //关闭窗体
                    if (!openingDesignInputReportForm.m_bFormClose)
                    {
                        // The form is closed here unless it reports that it was already closed.
                        openingDesignInputReportForm.Close();
                    }
                    //如果是创建洞口，则表明撤销之前的事务，删除动态创建的未经用户确认的洞口实体

                    if (openingDesignInputReportForm.m_bIsCreateOpening)
                    {
                        // The preview group is rolled back before anything is created. This
                        // removes the preview instances, and the real openings are then made in a
                        // separate group inside Create3DOpening.
                        tGroup.RollBack();
                        var lstOpenings = openingDesignInputReportForm.GetNeedCreate3DOpeningData();
                        LinkedList<DbOpeningBase> lstOpeningsSwitch = new LinkedList<DbOpeningBase>();
                        foreach (var item in lstOpenings)
                        {
                            #region 洞口穿轮廓矩形板公式切换
                            DbOpeningBase dbOpening = null;
                            //为生成洞口族之前，先添加共享参数
                            if (OpeningProfileBase.PublicPageData.checkTrans == 0)
                            {
                                // When checkTrans is 0, rectangular wall, floor and beam records
                                // are passed to AddProfileLengthPara, and whatever it returns in
                                // dbOpening is used. Every other record, and every record when
                                // checkTrans is not 0, passes through unchanged. The replacement
                                // list keeps the original order.
                                if (item is DbRectWallOpening || item is DbRectFloorOpening || item is DbRectBeamOpening)
                                {
                                    GeometryHelper.AddProfileLengthPara(item, ref dbOpening, document);                                    
                                }
                                else { dbOpening = item; }
                            }
                            else { dbOpening = item; }
                            lstOpeningsSwitch.AddLast(dbOpening);
                            #endregion                           
                        }
                       
                        lstOpenings = lstOpeningsSwitch;

                        // Create3DOpening works on m_documentOfRevit, the document stored at the
                        // start of Execute, and on the form's list of openings to create.
                        if (Create3DOpening(m_documentOfRevit, m_hWndRevit, lstOpenings))
                        {
                            openingDesignInputReportForm.m_OpeningImpExpManager.SetOpenOperatorState(true);
                            // The mode is recomputed from the form before export. Level and
                            // project choices override the value passed in, while object and box
                            // modes keep it. The export writes the whole m_LinkedListOpeningAll,
                            // not just the records created in this run.
                            if (openingSelectForm.IsSelectLevel)
                            {
                                eSelectModel = ESelectModel.eLevel;
                            }
                            else if (openingSelectForm.IsSelectProject)
                            {
                                eSelectModel = ESelectModel.eProject;
                            }
                            openingDesignInputReportForm.m_OpeningImpExpManager.ExportOpening2Xml(m_LinkedListOpeningAll, eSelectModel);
                            WelviVio.Controls.HYMessageBox.Show("创建洞口成功！");
                        }
                        else               //通知用户创建洞口失败                  
                        {
                            WelviVio.Controls.HYMessageBox.Show("未创建洞口！");
                        }
                    }
                    else
                    {
                        // When the form did not ask for creation, the preview group is only rolled
                        // back.
                        tGroup.RollBack();
                    }
                    // The loop is left after one pass through the catch, whatever exception ended
                    // the pick.
                    break;
                }
            }

        }

        /// <summary>
        /// Sorts each record not yet in the Created state into wall lists (wall and C-wall hosts)
        /// or floor lists (floor, C-floor and P-floor hosts). A record whose host is found in the
        /// host document goes to the m_LinkedListOpeningWith lists, and one whose host is not found
        /// there goes to the m_LinkedOpeningWith lists. Records with any other host kind land in
        /// none of the four lists.
        /// </summary>
        private void ProcessMarkData()
        {
            WorksetTable worksetTable = m_documentOfRevit.GetWorksetTable();
            WorksetId worksetId = worksetTable.GetActiveWorksetId();
            Workset workset = worksetTable.GetWorkset(worksetId);
            // When no active workset is returned, host lookup alone decides the list. When one is
            // returned, a host found in the document also has to sit on that workset to count as
            // directly editable.
            if (workset == null)
            {
                foreach (DbOpeningBase dbOpeningBase in m_LinkedListOpeningAll)
                {
                    Element element = m_documentOfRevit.GetElement(dbOpeningBase.m_strHostUniqueId);
                    if (dbOpeningBase.m_eOpeningState != (EOpeningState.Created))
                    {
                        if (element != null)
                        {

                            if (dbOpeningBase.m_eHostObject == (EHostObject.eWallOpening) || dbOpeningBase.m_eHostObject == (EHostObject.eCWallOpening))
                            {
                                m_LinkedListOpeningWithWall.AddLast(dbOpeningBase);
                            }
                            else if (dbOpeningBase.m_eHostObject == EHostObject.eFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.eCFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.ePFloorOpening)
                            {
                                m_LinkedListOpeningWithFloor.AddLast(dbOpeningBase);
                            }
                        }
                        else
                        {
                            if (dbOpeningBase.m_eHostObject == EHostObject.eWallOpening || dbOpeningBase.m_eHostObject == EHostObject.eCWallOpening)
                            {
                                m_LinkedOpeningWithWall.AddLast(dbOpeningBase);
                            }
                            else if (dbOpeningBase.m_eHostObject == EHostObject.eFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.eCFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.ePFloorOpening)
                            {
                                m_LinkedOpeningWithFloor.AddLast(dbOpeningBase);
                            }
                        }
                    }
                }
            }
            else
            {
                // With a read-only active workset the user is told that only display and query are
                // supported. The method then returns with all four lists left empty, so the report
                // form gets no wall or floor data.
                if (!workset.IsEditable)
                {
                    WelviVio.Controls.HYMessageBox.Show("孔洞标记数据存储在活动工作集中，当前活动工作集中仅支持显示与查询功能，不支持创建功能");
                    return;
                }
                foreach (DbOpeningBase dbOpeningBase in m_LinkedListOpeningAll)
                {
                    Element element = m_documentOfRevit.GetElement(dbOpeningBase.m_strHostUniqueId);
                    if (dbOpeningBase.m_eOpeningState != (EOpeningState.Created))
                    {
                        if (element != null)
                        {
                            // A host found in the document but on a different workset is treated
                            // the same way as a host that was not found.
                            if (element.WorksetId == worksetId)
                            {
                                if (dbOpeningBase.m_eHostObject == EHostObject.eWallOpening || dbOpeningBase.m_eHostObject == EHostObject.eCWallOpening)
                                {
                                    m_LinkedListOpeningWithWall.AddLast(dbOpeningBase);
                                }
                                else if (dbOpeningBase.m_eHostObject == EHostObject.eFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.eCFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.ePFloorOpening)
                                {
                                    m_LinkedListOpeningWithFloor.AddLast(dbOpeningBase);
                                }
                            }
                            else
                            {
                                if (dbOpeningBase.m_eHostObject == EHostObject.eWallOpening || dbOpeningBase.m_eHostObject == EHostObject.eCWallOpening)
                                {
                                    m_LinkedOpeningWithWall.AddLast(dbOpeningBase);
                                }
                                else if (dbOpeningBase.m_eHostObject == EHostObject.eFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.eCFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.ePFloorOpening)
                                {
                                    m_LinkedOpeningWithFloor.AddLast(dbOpeningBase);
                                }
                            }
                        }
                        else
                        {
                            if (dbOpeningBase.m_eHostObject == EHostObject.eWallOpening || dbOpeningBase.m_eHostObject == EHostObject.eCWallOpening)
                            {
                                m_LinkedOpeningWithWall.AddLast(dbOpeningBase);
                            }
                            else if (dbOpeningBase.m_eHostObject == EHostObject.eFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.eCFloorOpening || dbOpeningBase.m_eHostObject == EHostObject.ePFloorOpening)
                            {
                                m_LinkedOpeningWithFloor.AddLast(dbOpeningBase);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生成预览实体
        /// </summary>
        /// <param name="lstNeedOpening"></param>
        /// <param name="modelDoc"></param>
        /// <param name="previewScene"></param>
        private bool GeneratorPreviewEntity(ref LinkedList<DbOpeningBase> lstNeedOpening, Document modelDoc, PreViewScene previewScene)
        {
            //将开洞+碰撞转换预览实体
            WelviVio.ProgressBar.ProgressBarForm pf = new WelviVio.ProgressBar.ProgressBarForm(lstNeedOpening.Count, System.Windows.Forms.ProgressBarStyle.Blocks, true);
            try
            {             
                pf.Text = ConstConfig.ProGeneratePreDataText;
                pf.ShowInTaskbar = false;
                pf.Show(m_hWndRevit);
                // One preview instance is created per record in the preview scene. When an element
                // is returned, its id is stored on the record in m_idModelGroup.
                foreach (DbOpeningBase dbOpeningBase in lstNeedOpening)
                {
                    Element ele = null;
                    dbOpeningBase.CreateOpeningPreviewInstance(ref ele, previewScene);
                    if (ele != null)
                    {
                        dbOpeningBase.m_idModelGroup = ele.Id;
                    }
                    pf.RefreshProgressBar();
                    // Stopping the progress bar disposes the form and returns false, and the caller
                    // then rolls the whole group back.
                    if (pf.m_stopTag)
                    {
                        pf.Dispose();
                        return false;
                    }
                }
                pf.Dispose();
                return true;
            }
            catch (Exception)
            {
                // Any exception disposes the progress form and is rethrown to Execute, whose catch
                // rolls the transaction group back.
                pf.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 收集需要开洞的数据
        /// </summary>
        private bool ProcessSchema(List<Document> Lstdocs, ref LinkedList<DbOpeningBase> LinkedListOpeningAll, MEPData mepdatafilter, Document doc)
        {
            try
            {
                // Four stages run in a fixed order, each appending to the same opening list by
                // reference and each receiving the same document list by reference. The first
                // stage that returns false stops the chain. An exception in any stage is logged
                // and reported as false, which Execute turns into a quiet Succeeded.
                if (!new PreliminaryCollector(ref Lstdocs, m_hWndRevit).CollectOpenings(mepdatafilter, ref LinkedListOpeningAll, doc))
                {
                    return false;
                }

                if (!new MepFloorOpeningCreator(ref Lstdocs, m_hWndRevit).CollectOpenings(mepdatafilter, ref LinkedListOpeningAll, doc))
                {
                    return false;
                }

                if (!new TertiaryCollector(ref Lstdocs, m_hWndRevit).CollectOpenings(mepdatafilter, ref LinkedListOpeningAll, doc))
                {
                    return false;
                }

                if (!new FinalCollector(ref Lstdocs, m_hWndRevit).CollectOpenings(mepdatafilter, ref LinkedListOpeningAll, doc))
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                //收集机电数据异常
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取选择范围内的机电数据
        /// </summary>
        /// <param name="lstDocs"></param>
        /// <param name="mepData"></param>
        /// <param name="form"></param>
        /// <param name="cmdData"></param>
        /// <returns></returns>
        private bool GetMepData(List<Document> lstDocs, ref MEPData mepData, OpeningSelectForm form, ExternalCommandData cmdData)
        {
            // A single list is shared by all four category loops. In object mode a linked document
            // skips GetSelectElements, so selectEles still holds the previous result and that list
            // is scanned again. The Contains checks keep those elements from being added twice.
            List<Element> selectEles = new List<Element>();
            try
            {
                // The height is computed only in a plan view. Otherwise it stays 0, which happens
                // only in object and project modes since Execute refuses the other modes outside
                // plan views.
                double maxOptionHeight = 0;
                if (cmdData.Application.ActiveUIDocument.Document.ActiveView is ViewPlan)
                {
                    Document activeDoc = cmdData.Application.ActiveUIDocument.Document;
                    List<double> levelElevations = LevelListProvider.GetLevelElevations(cmdData.Application.ActiveUIDocument.Document);
                    int levelIndex = levelElevations.IndexOf(cmdData.Application.ActiveUIDocument.Document.ActiveView.GenLevel.Elevation);
                    if (levelIndex < levelElevations.Count - 1)
                    {
                        // This is the gap from the view's level to the next level up. With
                        // elevations [0, 12, 24] feet and a view on 12, the index is 1 and the gap
                        // is 24 − 12 = 12. A view on the top level has no next level, so the
                        // height becomes 13.
                        maxOptionHeight = levelElevations[levelIndex + 1] - levelElevations[levelIndex];
                        double viewRangeHeight = 0;
                        PlanViewRange viewRange = (cmdData.Application.ActiveUIDocument.Document.ActiveView as ViewPlan).GetViewRange();
                        ElementId cutLevelId = viewRange.GetLevelId(PlanViewPlane.CutPlane);
                        double cutElevation = 0;
                        // If the cut plane has no level id, a fixed cut elevation of 30 is used.
                        // Otherwise the cut elevation is the larger of the level's
                        // ProjectElevation and Elevation, plus the cut offset.
                        if (cutLevelId.IntegerValue <= 0)
                        {
                            cutElevation = 30;
                        }
                        else
                        {
                            double cutOffset = viewRange.GetOffset(PlanViewPlane.CutPlane);
                            Level cutLevel = WelviVio.Revit.RevitDocumentExtension.GetElementById(activeDoc, cutLevelId) as Level;
                            cutElevation = (cutLevel.ProjectElevation > cutLevel.Elevation ? cutLevel.ProjectElevation : cutLevel.Elevation) + cutOffset;
                        }
                        ElementId bottomLevelId = viewRange.GetLevelId(PlanViewPlane.BottomClipPlane);
                        double bottomElevation = 0;
                        if (bottomLevelId.IntegerValue <= 0)
                        {
                            // If the bottom clip plane has no level id, a fixed bottom elevation
                            // of −30 is used. Otherwise the same larger-elevation-plus-offset rule
                            // applies.
                            bottomElevation = -30;
                        }
                        else
                        {
                            double bottomOffset = viewRange.GetOffset(PlanViewPlane.BottomClipPlane);
                            Level bottomLevel = WelviVio.Revit.RevitDocumentExtension.GetElementById(activeDoc, bottomLevelId) as Level;
                            bottomElevation = (bottomLevel.ProjectElevation > bottomLevel.Elevation ? bottomLevel.ProjectElevation : bottomLevel.Elevation) + bottomOffset;
                        }
                        viewRangeHeight = cutElevation - bottomElevation;
                        // The larger of the level gap and the view-range height wins. With a gap
                        // of 12, a cut at 12 + 4 = 16 and a bottom at 12 + 0 = 12, the range is 4
                        // and the result stays 12. If the result is zero within 1e-9, it becomes
                        // 13.
                        maxOptionHeight = maxOptionHeight > viewRangeHeight ? maxOptionHeight : viewRangeHeight;
                        if (Math.Abs(maxOptionHeight) < 1e-09)
                        {
                            maxOptionHeight = 13;
                        }
                    }
                    else
                    {
                        maxOptionHeight = 13;
                    }
                }

                //风管
                foreach (Document doc in lstDocs)
                {
                    if (doc != null)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        collector.OfCategory(BuiltInCategory.OST_DuctCurves).WhereElementIsNotElementType();
                        if (form.IsSelectObjects)
                        {
                            if (!doc.IsLinked)
                            {
                                selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                            }
                        }
                        else
                        {
                            selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                        }
                        foreach (Element ele in selectEles)
                        {
                            if (ele is Duct)
                            {
                                Duct duct = ele as Duct;
                                foreach (Connector connector in duct.ConnectorManager.Connectors)
                                {
                                    if (connector.ConnectorType == ConnectorType.End)
                                    {
                                        if (connector.Shape == ConnectorProfileType.Rectangular || connector.Shape == ConnectorProfileType.Round)
                                        {
                                            if (!mepData.m_lstDuct.Contains(duct))
                                            {
                                                if (!m_mepData.m_lstDuct.Contains(d => d.UniqueId == duct.UniqueId))
                                                {
                                                    mepData.m_lstDuct.Add(duct);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //桥架
                foreach (Document doc in lstDocs)
                {
                    if (doc != null)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        collector.OfCategory(BuiltInCategory.OST_CableTray).WhereElementIsNotElementType();
                        if (form.IsSelectObjects)
                        {
                            if (!doc.IsLinked)
                            {
                                selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                            }
                        }
                        else
                        {
                            selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                        }
                        foreach (Element ele in selectEles)
                        {
                            if (ele is CableTray && !mepData.m_lstCableTray.Contains(ele as CableTray) && !m_mepData.m_lstCableTray.Contains(c => c.UniqueId == ele.UniqueId))
                            {
                                mepData.m_lstCableTray.Add(ele as CableTray);
                            }
                        }
                    }
                }

                //水管
                foreach (Document doc in lstDocs)
                {
                    if (doc != null)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        collector.OfCategory(BuiltInCategory.OST_PipeCurves).WhereElementIsNotElementType();
                        if (form.IsSelectObjects)
                        {
                            if (!doc.IsLinked)
                            {
                                selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                            }
                        }
                        else
                        {
                            selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                        }
                        foreach (Element ele in selectEles)
                        {
                            if (ele is Pipe && !mepData.m_lstPipe.Contains(ele as Pipe) && !m_mepData.m_lstPipe.Contains(p => p.UniqueId == ele.UniqueId))
                            {
                                mepData.m_lstPipe.Add(ele as Pipe);
                            }
                        }
                    }
                }

                //常规模型
                foreach (Document doc in lstDocs)
                {
                    if (doc != null)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        collector.OfCategory(BuiltInCategory.OST_GenericModel).WhereElementIsNotElementType();
                        if (form.IsSelectObjects)
                        {
                            if (!doc.IsLinked)
                            {
                                selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                            }
                        }
                        else
                        {
                            selectEles = GetSelectElements(form, cmdData, doc, collector, maxOptionHeight);
                        }
                        foreach (Element ele in selectEles)
                        {
                            if (ele is FamilyInstance && !mepData.m_lstMass.Contains(ele as FamilyInstance) && !m_mepData.m_lstMass.Contains(f => f.UniqueId == ele.UniqueId))
                            {
                                FamilyInstance massInstance = ele as FamilyInstance;
                                mepData.m_lstMass.Add(massInstance);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // In additional mode, cancelling the pick is not an error: what was gathered
                // before is handed to this pass and collection goes on; Execute then merges it
                // back into m_mepData once.
                if (m_isadditional)
                {
                    // The flag is cleared on every exception in additional mode, so the finally
                    // block in Execute does not start another pass from this one.
                    m_isadditional = false;
                    if (ex is Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        mepData.Combine(m_mepData);
                        m_mepData = new MEPData();
                        return true;
                    }
                }
                // Any other exception, and a cancel outside additional mode, is logged. The false
                // result makes Execute end quietly without collecting openings.
                ExceptionLog.WriteLog(ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// 获取建立链接得到进行选择的构件族实例对话框
        /// </summary>
        /// <returns></returns>
        private List<Element> GetSelectElements(OpeningSelectForm form, ExternalCommandData cmdData, Document document, FilteredElementCollector collector, double maxOptionHeight)
        {
            //选择的构件族实例
            List<Element> selectEles = new List<Element>();
            //选择的ElementIdSet类
            List<ElementId> elementIdSet = new List<ElementId>();

            // These categories feed only the GetCurves filter for the second, linked-element pick
            // below.
            List<BuiltInCategory> builtIns = new List<BuiltInCategory>();
            builtIns.Add(BuiltInCategory.OST_PipeCurves);
            builtIns.Add(BuiltInCategory.OST_DuctCurves);
            builtIns.Add(BuiltInCategory.OST_CableTray);
            builtIns.Add(BuiltInCategory.OST_Conduit);
            //若为选择设置窗体，为使窗体不遮挡用户视线，则使用临时构建对话框以获取选择的构件族实例

            if (form.IsSelectObjects)
            {

                List<Document> lstDocument = new List<Document>();

                Selection selection = cmdData.Application.ActiveUIDocument.Selection;
                LocateElemsFilter filter = new LocateElemsFilter();



                if (tagselect == 0)
                {
                    // The user is prompted only on the first call of this instance. Later calls
                    // for other categories and documents reuse refs. Cancelling either PickObjects
                    // throws, and GetMepData handles that exception.
                    refs = selection.PickObjects(ObjectType.Element, filter, "选择需要定位的构件");
                    tagselect++;
                    bool isHasLink = false;
                    foreach (Reference eleRef in refs)
                    {
                        Element ele = document.GetElement(eleRef);
                        if (ele is RevitLinkInstance)
                        {

                            lstDocument.Add((ele as RevitLinkInstance).GetLinkDocument());
                            isHasLink = true;
                        }
                        else
                        {
                            if (!elementIdSet.Contains(ele.Id))
                            {
                                selectEles.Add(ele);
                                elementIdSet.Add(ele.Id);
                            }
                        }
                    }
                    // If any picked element is a link instance, a second prompt asks for linked
                    // pipes, ducts, cable trays or conduits inside those links, and those
                    // references are appended to refs.
                    if (isHasLink)
                    {
                        ISelectionFilter linkCurveFilter = new GetCurves(document, lstDocument, builtIns);
                        var linkRefs = cmdData.Application.ActiveUIDocument.Selection.PickObjects(ObjectType.LinkedElement, linkCurveFilter, "选择参考管线");
                        foreach (Reference linkRef in linkRefs)
                        {
                            refs.Add(linkRef);
                        }
                    }
                }
                // Every linked document of the current document is added so that the references
                // below can be resolved even when they do not belong to the current document.
                if (WelviVio.Revit.RevitDocumentExtension.GetLinkDocuments(document) != null)
                {
                    foreach (var tempDoc in WelviVio.Revit.RevitDocumentExtension.GetLinkDocuments(document).ToList())
                    {
                        if (tempDoc != null)
                        {
                            lstDocument.Add(tempDoc);
                        }
                    }
                }

                // Each reference is looked up in the current document first, then in each linked
                // document in turn, keeping the first match. A link-instance result is replaced by
                // its linked element found through LinkedElementId. elementIdSet keeps an id from
                // being returned twice within this call.
                foreach (Reference eleRef in refs)
                {
                    Element ele = document.GetElement(eleRef);
                    if (ele == null)
                    {
                        foreach (var item in lstDocument)
                        {
                            if (item != null)
                            {
                                ele = item.GetElement(eleRef);
                                if (ele != null)
                                {
                                    break;
                                }
                            }
                        }

                    }
                    if (ele != null)
                    {
                        if (ele is RevitLinkInstance)
                        {
                            ele = (ele as RevitLinkInstance).GetLinkDocument().GetElement(eleRef.LinkedElementId);
                            if (ele != null)
                            {
                                if (!elementIdSet.Contains(ele.Id))
                                {
                                    selectEles.Add(ele); elementIdSet.Add(ele.Id);
                                }
                            }
                        }
                        else
                        {
                            if (!elementIdSet.Contains(ele.Id))
                            {
                                selectEles.Add(ele); elementIdSet.Add(ele.Id);
                            }
                        }
                    }
                }
            }


            else if (form.IsSelectBox)
            {
                // The box is picked only when none is stored yet, as a crossing pick, and the
                // stored box is reused on later calls.
                if (m_pickedBox == null)
                {
                    m_pickedBox = cmdData.Application.ActiveUIDocument.Selection.PickBox(PickBoxStyle.Crossing, "框选视图");
                }
                BoundingBoxXYZ boundingBoxXYZ = new BoundingBoxXYZ();
                boundingBoxXYZ.Max = m_pickedBox.Max;
                boundingBoxXYZ.Min = m_pickedBox.Min;
                double box_xmax = 0;
                double box_ymax = 0;
                double box_xmin = 0;
                double box_ymin = 0;
                //统一视图坐标与框选坐标
                GetXYZMaxAndMin(boundingBoxXYZ, ref box_xmax, ref box_ymax, ref box_xmin, ref box_ymin);
                boundingBoxXYZ.Max = new XYZ(box_xmax, box_ymax, 0);
                boundingBoxXYZ.Min = new XYZ(box_xmin, box_ymin, 0);
                Level level = cmdData.Application.ActiveUIDocument.Document.ActiveView.GenLevel;
                // The larger of the level's ProjectElevation and Elevation is used as the base of
                // the solid.
                double LevelElevation = (level.ProjectElevation > level.Elevation ? level.ProjectElevation : level.Elevation);
                //得到生成的实体
                Solid solid = SolidGeometryHelper.CreateOpeningSolid(cmdData.Application.ActiveUIDocument.Document, boundingBoxXYZ, maxOptionHeight, LevelElevation);
                //得到高程之间的构件实例
                collector = SolidGeometryHelper.FilterBySolid(cmdData.Application.ActiveUIDocument.Document, solid, collector);

                foreach (Element ele in collector)
                {
                    if (!elementIdSet.Contains(ele.Id))
                    {
                        selectEles.Add(ele); elementIdSet.Add(ele.Id);
                    }
                }
            }
            else if (form.IsSelectLevel)
            {
                //获取cropbox
                BoundingBoxXYZ boundingBoxXYZ = cmdData.Application.ActiveUIDocument.Document.ActiveView.CropBox;

                double box_xmax = 1000000;
                double box_ymax = 1000000;
                double box_xmin = -1000000;
                double box_ymin = -1000000;

                // In level mode the XY extent is set to ±1,000,000, so the level's height band
                // from maxOptionHeight is what limits the result.
                boundingBoxXYZ.Max = new XYZ(box_xmax, box_ymax, 0);
                boundingBoxXYZ.Min = new XYZ(box_xmin, box_ymin, 0);
                Level level = cmdData.Application.ActiveUIDocument.Document.ActiveView.GenLevel;
                double LevelElevation = (level.ProjectElevation > level.Elevation ? level.ProjectElevation : level.Elevation);

                collector = SolidGeometryHelper.FilterBySolid(cmdData.Application.ActiveUIDocument.Document, SolidGeometryHelper.CreateOpeningSolid(cmdData.Application.ActiveUIDocument.Document, boundingBoxXYZ, maxOptionHeight, LevelElevation), collector);
                foreach (Element ele in collector)
                {
                    if (!elementIdSet.Contains(ele.Id))
                    {
                        selectEles.Add(ele); elementIdSet.Add(ele.Id);
                    }
                }
            }
            //若为其他，则以临时用定视图
            else
            {
                // In project mode every element of the collector's category in this document is
                // returned.
                foreach (Element element in collector)
                {
                    if (!elementIdSet.Contains(element.Id))
                    {
                        selectEles.Add(element); elementIdSet.Add(element.Id);
                    }
                }
            }

            return selectEles;
        }


        /// <summary>
        /// 统一视图坐标与框选坐标
        /// </summary>
        /// <param name="boundingBoxXYZ"></param>
        /// <param name="box_xmax"></param>
        /// <param name="box_ymax"></param>
        /// <param name="box_xmin"></param>
        /// <param name="box_ymin"></param>
        private void GetXYZMaxAndMin(BoundingBoxXYZ boundingBoxXYZ, ref double box_xmax, ref double box_ymax, ref double box_xmin, ref double box_ymin)
        {
            // Swaps values per axis so the max is not below the min. When both values are equal,
            // the else branch gives the same numbers, so the outcome is unchanged.
            if (boundingBoxXYZ.Max.X > boundingBoxXYZ.Min.X)
            {
                box_xmax = boundingBoxXYZ.Max.X;
                box_xmin = boundingBoxXYZ.Min.X;
            }
            else
            {
                box_xmin = boundingBoxXYZ.Max.X;
                box_xmax = boundingBoxXYZ.Min.X;
            }
            if (boundingBoxXYZ.Max.Y > boundingBoxXYZ.Min.Y)
            {
                box_ymax = boundingBoxXYZ.Max.Y;
                box_ymin = boundingBoxXYZ.Min.Y;
            }
            else
            {
                box_ymin = boundingBoxXYZ.Max.Y;
                box_ymax = boundingBoxXYZ.Min.Y;
            }
        }

        /// <summary>
        /// 创建实体洞口
        /// </summary>
        /// <param name="hWndRevit">revit句柄。作用理论上在用户创建的时候可以回滚</param>
        /// <param name="lstNeedOpening">需要创建洞口的链表</param>
        /// <returns></returns>
        public bool Create3DOpening(Document document, HYCodeBase.WinForm.WindowHandle hWndRevit, LinkedList<DbOpeningBase> lstNeedOpening)
        {
            // Holds the created instances, except native openings, for the parameter-nudge
            // transaction that runs after the loop.
            LinkedList<Element> lstOpening = new LinkedList<Element>(); //族实例链表

            //初始化归一化进度条窗体
            WelviVio.ProgressBar.ProgressBarForm pf = new WelviVio.ProgressBar.ProgressBarForm(lstNeedOpening.Count, System.Windows.Forms.ProgressBarStyle.Blocks, true);
            pf.Text = ConstConfig.ProFormText;
            pf.ShowInTaskbar = false;
            pf.Show(hWndRevit);

            // The active view serves as the 2D view in which the opening instances are created.
            ViewScene viewOpeningScene = new ViewScene();
            viewOpeningScene.m_viewOpening2D = document.ActiveView;
            //创建族实例
            Element elementScoped = null;
            Element elementConduit = null;
            // All creation steps run inside this group. On success Assimilate merges them into one
            // undo step, and on any failure or stop the whole batch is rolled back.
            using (TransactionGroup tg = new TransactionGroup(document))
            {
                tg.Start(ConstConfig.CreateOpeningTransaction);  //新建事务组

                try
                {
                    // One timestamp string is shared by every opening created in this run.
                    string strCreateDateTime = System.DateTime.Now.ToString(ConstConfig.OpeningCreateDateFormat);
                    //开始生成实体
                    foreach (DbOpeningBase dbOpeningBase in lstNeedOpening)
                    {
                        dbOpeningBase.SetCreateOpeningDate(strCreateDateTime);
                        if (!dbOpeningBase.CreateOpeningFamilyInstance(viewOpeningScene, ref elementScoped, ref elementConduit, dbOpeningBase.m_strFloorPlan))
                        {
                            string strCutUniqueId = dbOpeningBase.m_strCutUniqueId;
                            string strHostUniqueId = dbOpeningBase.m_strHostUniqueId;
                            string strCutElementId = dbOpeningBase.m_strCutElementId;
                            tg.RollBack();
                            pf.Dispose();
                            List<Document> Docs = CommonInterface.GetLinkDocs(document).Distinct().ToList();
                            Docs.Add(document);
                            Element elem = null;
                            Element elemCut = null;
                            elem = document.GetElement(strHostUniqueId);                         
                            elemCut = document.GetElement(strCutUniqueId);
                            foreach (var item in Docs)
                            {
                                if (item != null)
                                {
                                    if (elem == null)
                                    {
                                        elem = item.GetElement(strHostUniqueId);
                                    }
                                    if (elemCut == null)
                                    {
                                        elemCut = item.GetElement(strCutUniqueId);
                                    }

                                }
                            }
                            string strLog = "Element:" + strCutUniqueId + " cut the Element:" + strHostUniqueId;
                            try
                            {
                                // If either element was not found, accessing its Id throws a
                                // NullReferenceException, because the ?. applies only to Id. The
                                // catch then falls back to the message without element ids.
                                strLog = strLog + "  " + "ElementID:" + elem.Id?.ToString() + " " + "CutElementID:" + elemCut.Id?.ToString();
                            }
                            catch (Exception)
                            {
                                strLog = "Element:" + strCutUniqueId + " cut the Element:" + strHostUniqueId;
                            }
                            ExceptionLog.WriteLog(strLog, false);
                            ExceptionLog.CloseLogFile();
                            return false;
                        }
                        if (elementScoped == null)
                        {
                            // A record that produced no element is skipped without a progress
                            // update.
                            continue;
                        }
                        Entity entity = null;
                        try
                        {
                            // If no schema entity is produced, or the element has become invalid,
                            // the record is skipped. Its state stays unchanged and the progress
                            // bar does not advance.
                            CommonInterface.AddOpeningParameterOneElem(document, dbOpeningBase, elementScoped.Id, ref entity);
                            if (entity == null)
                            {
                                continue;
                            }
                        }
                        catch (InvalidObjectException)
                        {
                            continue;
                        }
                        if (elementScoped.IsValidObject)
                        {
                            // A valid element marks the record as Created and stores the element's
                            // UniqueId. Circular wall, beam and floor openings get the circle
                            // variant of the shared parameters, and every other type gets the
                            // plan-based variant.
                            dbOpeningBase.m_eOpeningState = EOpeningState.Created;
                            dbOpeningBase.m_strGuid = elementScoped.UniqueId;
                            if (dbOpeningBase is DbCircleWallOpening || dbOpeningBase is DbCircleBeamOpening || dbOpeningBase is DbCircleFloorOpening)
                            {
                                dbOpeningBase.AddSharedParametersCircle(elementScoped, dbOpeningBase);
                            }
                            else
                            {
                                dbOpeningBase.AddSharedParameters(elementScoped, dbOpeningBase.m_strFloorPlan);
                            }
                            if (!(dbOpeningBase is DbNativeOpening))
                            {
                                lstOpening.AddLast(elementScoped);
                            }
                        }
                        pf.RefreshProgressBar();
                        // Pressing stop rolls back every opening made so far in this run.
                        if (pf.m_stopTag)
                        {
                            tg.RollBack();
                            pf.Dispose();
                            ExceptionLog.CloseLogFile();
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception is swallowed here and turned into false, which the report form
                    // path shows as a failure message.
                    tg.RollBack();
                    pf.Dispose();
                    ExceptionLog.CloseLogFile();
                    return false;
                }

                // This transaction runs inside the still-open group, after every instance has been
                // created.
                Transaction trans = new Transaction(document, ConstConfig.AddSchemaTransaction);
                try
                {
                    trans.Start();
                    foreach (Element item in lstOpening)
                    {
                        if (item != null)
                        {
                            if (item.IsValidObject)
                            {
                                Parameter parameter = WelviVio.Revit.RevitElementExtension.GetParameter(item, ConstConfig.ParameterValue1);
                                if (parameter != null && !parameter.IsReadOnly)
                                {
                                    // Nudges the first writable size parameter by 0.001 mm so
                                    // each created opening's parameter value changes; the later
                                    // parameters are tried only when the earlier one is missing or
                                    // read-only, and at most one is changed per element.
                                    parameter.Set(parameter.AsDouble() + Assist.AssistFunc.mmToFeet(0.001));
                                }
                                else
                                {
                                    parameter = WelviVio.Revit.RevitElementExtension.GetParameter(item, ConstConfig.ParameterValue2);
                                    if (parameter != null && !parameter.IsReadOnly)
                                    {
                                        parameter.Set(parameter.AsDouble() + Assist.AssistFunc.mmToFeet(0.001));
                                    }
                                    else
                                    {
                                        parameter = WelviVio.Revit.RevitElementExtension.GetParameter(item, ConstConfig.ParameterValue3);
                                        if (parameter != null && !parameter.IsReadOnly)
                                        {
                                            parameter.Set(parameter.AsDouble() + Assist.AssistFunc.mmToFeet(0.001));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
                catch
                {
                    // A failure in the nudge transaction rolls back only that transaction and
                    // returns false. Assimilate is not reached.
                    trans.RollBack();
                    ExceptionLog.CloseLogFile();
                    return false;
                }


                // Merges the creation and nudge transactions into a single undoable entry named by
                // the group.
                tg.Assimilate();
            }
            ExceptionLog.CloseLogFile();
            // The progress form is disposed only on this success path. Every failure path above
            // disposes it itself before returning.
            if (pf != null)
                pf.Dispose();
            return true;
        }

       

    }
}
