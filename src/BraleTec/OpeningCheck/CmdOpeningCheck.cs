/*
 * Imports opening data from an XML file the user picks and moves each imported opening to the
 * location of the matching generic model in the active view. It then draws temporary previews and
 * shows a check report while Revit waits in a rectangle pick. Execute collects the view's generic
 * models into a dictionary keyed by UniqueId, and ShowCheckResult and the report form both use
 * that dictionary. ShowCheckResult sets the static window handle before CreatePreviews, which uses
 * it as the owner of its progress bar. All previews live inside one transaction group, and every
 * return from that group rolls it back, so the previews are not kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio.LIB;
using WelviVio.ProgressBar;
using WelviVio.Revit;
using HYCodeBase.WinForm;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.Public;

namespace BraleTec.OpeningCheck
{
    /// <summary>
    /// 开洞校核命令
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CmdOpeningCheck : IExternalCommand
    {
        public static WindowHandle m_HWndRevit = null;
        private ExternalCommandData m_cmdData;
        /// <summary>
        /// 当前视图中的开洞构件，key：UniqueId
        /// </summary>
        private Dictionary<string, Element> m_dicOpeningElements = new Dictionary<string, Element>();
        public static readonly Guid strOPGuid = new Guid(StringLookup.GetString(856));

        public Result Execute(ExternalCommandData cmdData, ref string messages, ElementSet elements)
        {
            bool isAuthorized = false;
            if (Product.IsMEIPRO())
            {
                isAuthorized = EMIAutorizeCheck.IsEmiAuthorizeOk(default(EMIModuleType));
            }
            else
            {
                isAuthorized = EMIAutorizeCheck.IsEmiAuthorizeOk(default(EMIModuleType));
            }
            // An unauthorized user gets Failed before any dialog opens or the document is read.
            if (!isAuthorized)
                return Result.Failed;

            UIDocument uiDoc = cmdData.Application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            m_cmdData = cmdData;

            // Cancelling this dialog, or an import that returns false, ends the command as
            // Cancelled.
            SelecteXmlPathForm pathForm = new SelecteXmlPathForm(ESelecteXmlPathForm.OpeningCheck);
            if (pathForm.ShowDialog() != DialogResult.OK)
                return Result.Cancelled;

            DbOpeningImpExpManager impExpManager = new DbOpeningImpExpManager(pathForm.XmlPathName);
            LinkedList<DbOpeningBase> dbOpenings = null;
            IEnumerable<Document> linkDocuments = RevitDocumentExtension.GetLinkDocuments(doc);
            if (!impExpManager.ImportOpeningByXml(ref dbOpenings, doc, linkDocuments))
                return Result.Cancelled;

            // Only generic model instances in the active view are gathered, not their types. Their
            // UniqueIds are later matched against the imported m_strGuid values. If the view has
            // none, the command fails.
            List<Element> openingElements = new FilteredElementCollector(doc, doc.ActiveView.Id)
                .OfCategory(BuiltInCategory.OST_GenericModel)
                .WhereElementIsNotElementType()
                .ToElements()
                .Cast<Element>()
                .ToList();
            if (openingElements.Count < 1)
                return Result.Failed;

            foreach (Element elem in openingElements)
            {
                m_dicOpeningElements.Add(elem.UniqueId, elem);
            }
            ShowCheckResult(uiDoc, dbOpenings);
            return Result.Succeeded;
        }

        /// <summary>
        /// 预览开洞并显示校核报告
        /// </summary>
        /// <param name="uiDoc">当前文档</param>
        /// <param name="dbOpenings">导入的开洞数据</param>
        private void ShowCheckResult(UIDocument uiDoc, LinkedList<DbOpeningBase> dbOpenings)
        {
            Document doc = uiDoc.Document;
            new ViewScene().m_viewOpening2D = doc.ActiveView;
            GraphicsStyle lineStyle = CommonInterface.GetLineStyle(doc, StringLookup.GetString(720), new Color(0, 255, 0), 5);
            if (lineStyle == null)
                return;

            // 100 mm, in Revit's internal feet.
            PreViewScene previewScene = new PreViewScene(doc, lineStyle.Id, Assist.AssistFunc.mmToFeet(100));
            // The handle is static and created only once, from Revit's main window. It is reused
            // as the owner of the progress bar and the report form.
            if (m_HWndRevit == null)
            {
                m_HWndRevit = new WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
            }
            CommonInterface.SetView3DChanged(uiDoc);

            // The group rolls back on both of its exits, the stopped progress bar and the ended
            // pick loop, so the previews are discarded.
            using (TransactionGroup transGroup = new TransactionGroup(doc))
            {
                transGroup.Start(StringLookup.GetString(756));
                foreach (DbOpeningBase opening in dbOpenings)
                {
                    // An imported opening whose guid matches an element in the view takes that
                    // element's current location point as its position. Unmatched openings keep
                    // their imported position.
                    if (m_dicOpeningElements.ContainsKey(opening.m_strGuid))
                    {
                        Element elem = m_dicOpeningElements[opening.m_strGuid];
                        opening.m_profile.m_position = (elem.Location as LocationPoint).Point;
                    }
                }
                // A false result means the user stopped the progress bar or no data was imported.
                if (!CreatePreviews(dbOpenings, previewScene))
                {
                    transGroup.RollBack();
                    return;
                }

                OpeningCheckReportForm reportForm = new OpeningCheckReportForm(uiDoc, dbOpenings, m_HWndRevit, m_dicOpeningElements);
                reportForm.Show(m_HWndRevit);
                Selection selection = m_cmdData.Application.ActiveUIDocument.Selection;
                // The loop keeps Revit in a rectangle pick while the modeless report is open,
                // clearing the selection and refreshing the view on each round. It ends only
                // through an exception, such as the one Revit raises when the user cancels the
                // pick. The report is then closed if still open.
                while (true)
                {
                    try
                    {
                        List<Element> emptySelection = new List<Element>();
                        Assist.RevitVersionFuncs.SetSelection(uiDoc.Selection, emptySelection);
                        uiDoc.RefreshActiveView();
                        selection.PickElementsByRectangle("");
                    }
                    catch (Exception)
                    {
                        if (!reportForm.m_bFormClose)
                        {
                            reportForm.Close();
                        }
                        transGroup.RollBack();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 读取构件扩展存储中的字符串
        /// </summary>
        public static string GetSchema(Element elem, Guid guid, string name)
        {
            // An unregistered schema yields a fixed lookup string. Otherwise the named string
            // field is read from the element's entity.
            Schema schema = Schema.Lookup(guid);
            if (schema == null)
                return StringLookup.GetString(812);
            Entity entity = elem.GetEntity(schema);
            Field field = schema.GetField(name);
            return entity.Get<string>(field);
        }

        /// <summary>
        /// 创建开洞预览
        /// </summary>
        /// <param name="dbOpenings">开洞数据</param>
        /// <param name="previewScene">预览场景</param>
        /// <returns>用户中止时返回false</returns>
        private static bool CreatePreviews(LinkedList<DbOpeningBase> dbOpenings, PreViewScene previewScene)
        {
            // A null list returns false, and the caller handles that like a user stop.
            if (dbOpenings == null)
                return false;

            // The bar's range is the opening count, and it advances once per opening, whether or
            // not a preview was made.
            ProgressBarForm progressBar = new ProgressBarForm(dbOpenings.Count, ProgressBarStyle.Blocks, true);
            progressBar.Text = StringLookup.GetString(832);
            progressBar.ShowInTaskbar = false;
            progressBar.Show(m_HWndRevit);
            foreach (DbOpeningBase opening in dbOpenings)
            {
                Element previewElement = null;
                opening.CreateOpeningPreviewInstance(ref previewElement, previewScene);
                if (previewElement != null)
                {
                    // When no preview is produced, the opening's stored id is left unchanged.
                    opening.m_idModelGroup = previewElement.Id;
                }
                progressBar.RefreshProgressBar();
                // When the user stops, the method disposes the progress bar and returns false.
                // The caller then rolls back every preview.
                if (progressBar.m_stopTag)
                {
                    progressBar.Dispose();
                    return false;
                }
            }
            progressBar.Dispose();
            return true;
        }
    }
}
