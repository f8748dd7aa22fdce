/*
 * Shows the opening records of a Revit model in a grid and lets the user tick rows. The ticked
 * records then go to an XML configuration export, a drawing table, a merge step or a 3D-opening
 * step. The caller builds the form with its master opening list and fills the grid in one of two
 * ways: from that list through SetOpeningData2DataGridView(Document), or from four category lists
 * set by TranslateOpeningDataToForm or AdditionalOpeningDataToForm and written by
 * SetOpeningData2DataGridView(). Each row's Tag carries its DbOpeningBase, so handlers work on the
 * records rather than on cell text, and column 0 holds the tick that the export and 3D buttons
 * read. The category loader writes linked-discipline rows first, and the check-box and size-filter
 * handlers treat the first LinkedRowCount() rows as those linked rows. State is shared through the
 * static lstLinkBuildIdxs, the static fields of ExportIntoExcelTool, the public flags set before
 * closing, and flags on CmdOpeningDesignInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.LIB;
using HYRGeometry;
using HYRGeometry.Geometrys;
using HYRGeometry.Extensions;
using System.IO;
using System.Xml.XPath;
using System.Xml;
using WelviVio.Controls;
using HYOpeningCommon.DataEnum;
using WelviVio.Revit;
using HYOpeningCommon.OpeningProfile;
using HYOpeningCommon.Public;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using HYOpeningCommon.DbOpening;
using Autodesk.Revit.DB.Electrical;
using HYCodeBase.WinForm;
using BraleTec.Cmd;
using BraleTec.Composite;

namespace BraleTec.ConfigForm
{
    /// <summary>
    /// The fields fall into four groups: layout sizes scaled by the screen zoom, the master opening
    /// list shared with the caller, four category lists that feed the grid, and public flags that
    /// record how the form was left.
    /// </summary>
    public class OpeningDesignInputReportForm : HYOpeningCommon.Public.ConfigDataBaseForm
    {
        //调整列宽度单位长度
        int fAdjustColumnWidthUnit;
        //更多下一级更多按钮列
        int nMoreBtnColumn;
        int formX;
        //最后一步开口完毕后，是否需要删除生成的预览元素
        public bool m_bFormClose = false;
        int tempDis;
        bool bFirst = true;
        bool bOpenState = false;
        bool bMultOpeningState = false;
        /// <summary>
        /// 是否是多开口
        /// </summary>
        int nMultOpeningNum = 0;
        //是否需要创建三维开口
        public bool m_bIsCreateOpening = false;

        private ExternalEvent m_EexternalEventMTTOpening;

        //原始开口数据集
        private LinkedList<DbOpeningBase> m_lstDbOpening;
        //文档
        private UIDocument curUIDoc;
        //UIApplication
        private ExternalCommandData m_cmdData;
        //handle
        private WindowHandle m_handle;

        /// <summary>
        /// Zoom factors filled by GetWinFormXYDpi in the constructor; every pixel size below is
        /// multiplied by them, so with a factor of 1.5 the preset width of 900 becomes 1350.
        /// </summary>
        private double m_fRevitScreenXzoom = 0.0;
        private double m_fRevitScreenYzoom = 0.0;
        // 模型 or 线条显示数据  0为模型显示 1为线条显示
        private ESelectModel m_eSelectModel;
        //开口尺寸过滤值
        private int m_nOpenNumber = 50;

        /// <summary>
        /// Opening numbers of rows whose host element is not in the current document. The category
        /// loader fills it, the settings button renames entries when it renumbers rows, and the 3D
        /// button uses it to keep those rows out of the list it exports. Being static, it is shared
        /// by every instance of the form.
        /// </summary>
        public static List<string> lstLinkBuildIdxs = new List<string>();

        #region 开口构造函数中
        //无需施工配置表 + 结构专业
        LinkedList<DbOpeningBase> m_lstNoWoringStruOpening = new LinkedList<DbOpeningBase>(); 
        //无需施工配置表 + 建筑专业
        LinkedList<DbOpeningBase> m_lstNoWoringBldOpening = new LinkedList<DbOpeningBase>();
        //需施工配置表 + 结构专业
        LinkedList<DbOpeningBase> m_lstWoringStruOpening = new LinkedList<DbOpeningBase>();
        //需施工配置表 + 建筑专业
        LinkedList<DbOpeningBase> m_lstWoringBldOpening = new LinkedList<DbOpeningBase>();
        #endregion

        #region 开口配置表导入导出数据
        //不需配置数据的专业，如结构，建筑
        string m_strOpeningSpecialty;
        //配置表数据导出导入工具
        public DbOpeningImpExpManager m_OpeningImpExpManager;
        #endregion
        //配置表路径
        String XML_PATH = "";
        //开口数据计数，用来保证配置表索引不重复
        int nOpeningDataCnt = 1;
        /// <summary>
        /// InitializeComponent must run before the rest of the constructor, which resizes panels
        /// and grid columns that it creates. The grid is still empty afterwards, so the caller has
        /// to fill it with one of the SetOpeningData2DataGridView overloads. cmdData must supply an
        /// active UI document, because later handlers use curUIDoc for navigation, transactions and
        /// element lookups.
        /// </summary>
        public OpeningDesignInputReportForm(LinkedList<DbOpeningBase> lstDbOpening, ExternalCommandData cmdData, ref String messages,
            ElementSet elements, WindowHandle handle, ESelectModel eSelectModel,String openingSpecialty)
        {
            bFirst = true;
            bOpenState = false;
            bMultOpeningState = false;
            nMultOpeningNum = 0;
            // The same file is passed to SetFormLocation here and rewritten with the window
            // position when the form closes.
            XML_PATH = WelviVio.LIB.Product.UserDataLocation + @"\BraleTec.xml";

            InitializeComponent();

            //配置表专业名称
            m_strOpeningSpecialty = openingSpecialty;
            SetFormLocation(XML_PATH);
            WelviVio.LIB.HYControls.WinDPIManager.GetWinFormXYDpi(
          ref m_fRevitScreenXzoom, ref m_fRevitScreenYzoom);
            m_eSelectModel = eSelectModel;
            // Preset window width; CalcWindowWidth assigns it to Width after the constructor's
            // earlier width assignment.
            fAdjustColumnWidthUnit = Convert.ToInt32(900.0 * m_fRevitScreenXzoom);
            // Chained assignment: nMoreBtnColumn and Width both get 520 times the zoom, and
            // CalcWindowWidth later replaces Width with the 900-based value.
            nMoreBtnColumn = Width = Convert.ToInt32(520.0 * m_fRevitScreenXzoom);
            // 窗口宽度自动调整
            Height = Convert.ToInt32(720.0 * m_fRevitScreenYzoom);
            // panel1 takes the client height left after panel3, panel2 and a 10-pixel margin; with
            // zoom 1, a client height of 700 and the designer heights 36 and 32, that gives 700 -
            // 36 - 32 - 10 = 622.
            panel1.Size = new System.Drawing.Size(
                panel1.Width,
                Convert.ToInt32(ClientRectangle.Height - panel3.Height -
                panel2.Height - Convert.ToInt32(10.0 * m_fRevitScreenYzoom)));

            // Stacks panel2 against the bottom edge and panel3 directly above it, so the buttons
            // stay visible whatever height the grid panel got.
            panel2.Location = new System.Drawing.Point(0, ClientRectangle.Height - panel2.Height);
            panel3.Location = new System.Drawing.Point(0, panel2.Location.Y - panel3.Height);

            m_lstDbOpening = lstDbOpening;
            curUIDoc = cmdData.Application.ActiveUIDocument;
            m_cmdData = cmdData;
            m_handle = handle;

            //不显示行标题
            dataGridLocationInformation.RowHeadersVisible = false;

            //设置select为行select
            dataGridLocationInformation.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // With full-row selection and no multiselect, CurrentRow in the content-click handler
            // is always the single row the user clicked.
            dataGridLocationInformation.MultiSelect = false;
            //设置列标题的绘制
            dataGridLocationInformation.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // 设置调整列宽为NotSet 不让列自动调整宽度
            CalcWindowWidth();

            // Applies the fixed per-column widths; the Load handler applies them again once the
            // form is shown.
            AdjustAllColumnWidth();
        }

        // 
        // 重新触发两个勾选框的勾选事件
        // 
        public void TouchBuildAndStructureCheckBox()
        {
            // Setting a check box to the value it already has raises no CheckedChanged, so a
            // checked box is cleared and set again. That fires its handler twice and leaves the
            // last pass as the checked one. The linked box is handled before the own-discipline
            // box, so both row ranges are re-ticked in that order.
            if(this.checkBox1.Checked)
            {
                this.checkBox1.Checked = false;
                this.checkBox1.Checked = true;
            }
            else
            {
                this.checkBox1.Checked = true;
            }

            if (this.checkBox2.Checked)
            {
                this.checkBox2.Checked = false;
                this.checkBox2.Checked = true;
            }
            else
            {
                this.checkBox2.Checked = true;
            }
        }



        /// <summary>
        /// 取消第7列的自动宽度，并把窗口宽度设为预设宽度
        /// </summary>
        private void CalcWindowWidth()
        {
            // Column 7 is the floor-plan column; turning off its auto-size stops it from driving
            // the grid width before the window is set to the preset width.
            this.dataGridLocationInformation.Columns[7].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            this.Width = fAdjustColumnWidthUnit;
        }

        /// <summary>
        /// 设置数据列的自动宽度
        /// </summary>
        /// <param name="nNetWidth">净宽度</param>
        private void AdjustAllColumnWidth(int nNetWidth)
        {
            int columnWidth = 0;
            if (bFirst)
            {
                columnWidth = nNetWidth / 4;
            }
            else
            //按照所有列平均分配宽度
            {
                columnWidth = nNetWidth / 9;
            }

            //第一个可见列设置为填充
            bool bFirstFillColumn = true;

            for (int i = 9; i >= 1; i--)
            {
                if (dataGridLocationInformation.Columns[i].Visible == true)
                {
                    if (bFirstFillColumn && !bFirst)
                    {
                        this.dataGridLocationInformation.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        bFirstFillColumn = false;
                    }
                    else
                        this.dataGridLocationInformation.Columns[i].Width += columnWidth;
                }
            }
        }

        /// <summary>
        /// 给各个列设置固定的宽度
        /// </summary>
        private void AdjustAllColumnWidth()
        {
            // Indices follow the designer's column order: 0 check, 1 index, 2 number, 3 and 4
            // axes, 5 host, 6 cut object, 7 floor plan, 8 cut size, 9 opening size, 10 date
            // (hidden), 11 remark. Convert.ToInt32 rounds to the nearest even integer on a tie, so
            // with zoom 1.25 a width of 37 gives 46.25 and becomes 46.
            this.dataGridLocationInformation.Columns[0].Width = Convert.ToInt32(37 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[1].Width = Convert.ToInt32(37 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[2].Width = Convert.ToInt32(74 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[3].Width = Convert.ToInt32(57 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[4].Width = Convert.ToInt32(57 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[5].Width = Convert.ToInt32(110 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[6].Width = Convert.ToInt32(110 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[7].Width = Convert.ToInt32(110 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[8].Width = Convert.ToInt32(110 * m_fRevitScreenXzoom);
            this.dataGridLocationInformation.Columns[9].Width = Convert.ToInt32(110 * m_fRevitScreenXzoom);
            // .NET raises a width below MinimumWidth to it; Mono throws, so the raise is written out.
            this.dataGridLocationInformation.Columns[10].Width = Math.Max(Convert.ToInt32(0 * m_fRevitScreenXzoom), this.dataGridLocationInformation.Columns[10].MinimumWidth);
            // The remark column is set to Fill in the designer, so the grid sizes it from the
            // space left over.
            this.dataGridLocationInformation.Columns[11].Width = Convert.ToInt32(802 * m_fRevitScreenXzoom);
        }

        #region 当外部需要修改信息后调用更新数据
        /// <summary>
        /// 根据当前开口数据刷新表格
        /// </summary>
        /// <param name="doc"></param>
        public void SetOpeningData2DataGridView(Document doc)
        {
            //获取配置的数据信息的枚举,双向链表存储开口配置表数据
            IEnumerator itor = m_lstDbOpening.GetEnumerator();
            // Rebuilds rows from the master list alone, and is used after merging. Allowing added
            // rows keeps the new-row placeholder as the last row, which is why each added row is
            // found at RowCount - 2. Because RowCount already counts the placeholder, the index
            // written into column 1 is 1-based: on an empty grid the first row gets index 1 and
            // the mark strPoleType + "1".
            dataGridLocationInformation.AllowUserToAddRows = true;//允许增加
            LinkedList<DbOpeningBase> _tempDbOpenings = new LinkedList<DbOpeningBase>();  //用于刷新全局的开口数据
            // A fresh mark dictionary is filled below. The marks stay unique within one call
            // because RowCount grows by one for each row added, so Add does not meet a duplicate
            // key as long as the grid was cleared first.
            ExportIntoExcelTool.dicRowsMark = new Dictionary<string, string>();
            //写入数据
            while (itor.MoveNext())
            {
                DbOpeningBase dbOp = itor.Current as DbOpeningBase;
                //转换载体类型字符串
                int eHostObject = (int)dbOp.m_eHostObject;
                // The enum value is used directly as an index into the name table, so the table
                // order must match the enum order.
                string hostObject = StrHostObj.m_strHostObj[eHostObject];
                //转换被剪切体类型
                int eCutObject = (int)dbOp.m_eCutObject;
                string cutObject = StrCutObj.m_strCutObj[eCutObject];

                // dbOp is passed by ref, so after this call the local may refer to a different
                // object; whatever it refers to is what goes into the row Tag and the export list.
                ModelHelper.GeometryHelper.SetDimension(ref dbOp, doc);

                //给坐标赋值
                string axisX = dbOp.m_strAxisX;
                string axisY = dbOp.m_strAxisY;
                //对层标高进行赋值
                string floorPlan = dbOp.m_strFloorPlan;
                //给开口尺寸大类赋值
                string cutSize = string.Empty;
                // When a duct, pipe, cable tray or conduit is cut by a rectangular wall opening,
                // the cut size shows only the cut height in millimetres followed by "H". For
                // example, 1 ft becomes "304.8H". Every other case uses GetCutSize.
                if (dbOp.m_eCutObject == ECutObject.Duct || dbOp.m_eCutObject == ECutObject.Pipe ||
                    dbOp.m_eCutObject == ECutObject.CableTray || dbOp.m_eCutObject == ECutObject.Conduit)
                {
                    if (dbOp is DbRectWallOpening)
                    {
                        cutSize = (Assist.AssistFunc.feetToMM(((OpeningProfileRect)(dbOp.m_profile)).m_cutHeight)).ToString() + "H";
                    }
                    else
                    {
                        cutSize = dbOp.GetCutSize(false);
                    }
                }
                else
                {
                    cutSize = dbOp.GetCutSize(false) ;
                }
                //给开口尺寸大小赋值
                string openingSize = dbOp.GetOpeningSize(false, dbOp.m_eHostObject);
                // Taken inside the loop, so rows can differ by a minute; the static project time
                // ends up holding the value from the last row.
                string strTime = System.DateTime.Now.ToString("yyyy/M/d H:m");
                ExportIntoExcelTool.strProjectTime = strTime;

                // Row mark is the current pole type followed by the 1-based row index.
                string sMark = OpeningProfileBase.PublicPageData.strPoleType + dataGridLocationInformation.RowCount;
                this.dataGridLocationInformation.Rows.Add(new object[]{
                true,dataGridLocationInformation.RowCount,sMark, axisX, axisY,hostObject, cutObject,floorPlan,cutSize, openingSize,strTime});
                // The placeholder row is still present, so the row just added sits second from the
                // end.
                this.dataGridLocationInformation.Rows[this.dataGridLocationInformation.RowCount - 2].Tag = dbOp;

                ExportIntoExcelTool.dicRowsMark.Add(sMark, "0"); // 中间值 0 : 没确定是否出图
                _tempDbOpenings.AddLast(dbOp); //全局开口写入
            }
            // Turning this off removes the placeholder row, so RowCount afterwards equals the
            // number of openings written.
            dataGridLocationInformation.AllowUserToAddRows = false;

            //导出全局变量
            ExportIntoExcelTool.lstAllDbOpening = _tempDbOpenings;
            //获取项目中的信息在配置表中形成标题
            ExportIntoExcelTool.strProjectName = doc.Title;
        }
        #endregion

        /// <summary>
        /// 设置各类开口数据
        /// </summary>
        public void TranslateOpeningDataToForm(LinkedList<DbOpeningBase> lstNoWoringStruOpening, LinkedList<DbOpeningBase> lstNoWoringBldOpening, LinkedList<DbOpeningBase> lstWoringStruOpening, LinkedList<DbOpeningBase> lstWoringBldOpening)
        {
            // Stores the caller's list objects rather than copies, so AdditionalOpeningDataToForm
            // later appends to the caller's lists as well.
            m_lstNoWoringStruOpening = lstNoWoringStruOpening;
            m_lstNoWoringBldOpening = lstNoWoringBldOpening;
            m_lstWoringStruOpening = lstWoringStruOpening;
            m_lstWoringBldOpening = lstWoringBldOpening;
        }
        /// <summary>
        /// 追加各类开口数据
        /// </summary>
        public void AdditionalOpeningDataToForm(LinkedList<DbOpeningBase> lstNoWoringStruOpening, LinkedList<DbOpeningBase> lstNoWoringBldOpening, LinkedList<DbOpeningBase> lstWoringStruOpening, LinkedList<DbOpeningBase> lstWoringBldOpening)
        {
            // Only appends to the four stored lists; rows appear in the grid only when
            // SetOpeningData2DataGridView() runs.
            foreach (DbOpeningBase dboStru in lstNoWoringStruOpening)
            {
                m_lstNoWoringStruOpening.AddLast(dboStru);
            }

            foreach (DbOpeningBase dboBld in lstNoWoringBldOpening)
            {
                m_lstNoWoringBldOpening.AddLast(dboBld); 
            }

            foreach (DbOpeningBase dboWStru in lstWoringStruOpening)
            {
                m_lstWoringStruOpening.AddLast(dboWStru);
            }

            foreach (DbOpeningBase dboWBld in lstWoringBldOpening)
            {
                m_lstWoringBldOpening.AddLast(dboWBld);
            }
        }

        #region 添加数据至开口表格
        /// <summary>
        /// 添加数据至开口表格
        /// </summary>
        public void SetOpeningData2DataGridView()
        {
            //记录链接模型中的开口编号
             lstLinkBuildIdxs = new List<string>();

            // The two linked lists are written first, so linked rows occupy the first
            // LinkedRowCount() rows. The check-box and filter handlers split the grid at that
            // count, so this order has to match LinkedRowCount.
            SetOpeningData2DataGridView(m_lstWoringBldOpening, "链接专业开口", true);
            SetOpeningData2DataGridView(m_lstNoWoringBldOpening, "链接专业开口", false);
            SetOpeningData2DataGridView(m_lstWoringStruOpening, "本专业开口", true);
            SetOpeningData2DataGridView(m_lstNoWoringStruOpening, "本专业开口", false);
        }

        /// <summary>
        /// 把一组开口数据写入表格
        /// </summary>
        /// <param name="lstDbOpening">开口数据</param>
        /// <param name="strTabName">开口所属分类</param>
        /// <param name="bIsAllowCheck">是否允许勾选</param>
        public void SetOpeningData2DataGridView(LinkedList<DbOpeningBase> lstDbOpening, string strTabName, bool bIsAllowCheck)
        {
            // Rows marked Deleted are skipped. LinkedRowCount skips them too, so the linked-row
            // boundary still matches the rows actually written.
            DataGridView dgv = dataGridLocationInformation;
            dgv.AllowUserToAddRows = true;
            foreach (DbOpeningBase dbOp in lstDbOpening)
            {
                if (dbOp.m_eOpeningState == EOpeningState.Deleted)
                {
                    continue;
                }
                string axisX = dbOp.m_strAxisX;
                string axisY = dbOp.m_strAxisY;
                string floorPlan = dbOp.m_strFloorPlan;
                string hostObject = StrHostObj.m_strHostObj[(int)dbOp.m_eHostObject];
                string cutObject = StrCutObj.m_strCutObj[(int)dbOp.m_eCutObject];

                //获取被剪切的管线
                bool bRectOpening = dbOp is DbRectBeamOpening || dbOp is DbRectFloorOpening || dbOp is DbRectWallOpening;
                bool bCircleOpening = dbOp is DbCircleBeamOpening || dbOp is DbCircleFloorOpening || dbOp is DbCircleWallOpening;
                // cutElement stays null for opening types that are neither rectangular nor
                // circular beam, floor or wall openings, and those fall through to GetCutSize.
                Element cutElement = null;
                if (bRectOpening)
                {
                    cutElement = (dbOp.m_profile as OpeningProfileRect).m_cutElement;
                }
                else if (bCircleOpening)
                {
                    cutElement = (dbOp.m_profile as OpeningProfileCircle).m_cutElement;
                }

                //剪切尺寸
                string cutSize = string.Empty;
                Duct duct = cutElement as Duct;
                if (null != duct)
                {
                    // A duct whose start connector is round shows one diameter; any other shape
                    // shows width X height in millimetres.
                    if (HYRevitTools.GetConnectorSharpName(new HYPiping<Duct>(duct).StartConnector.Connector) == "Round")
                    {
                        // The Revit API works in feet; sizes are shown in millimetres. For example,
                        // a 0.5 ft diameter becomes 152.4.
                        cutSize = Assist.AssistFunc.feetToMM(duct.Diameter).ToString();
                    }
                    else
                    {
                        cutSize = Assist.AssistFunc.feetToMM(duct.Width).ToString() + "X" + Assist.AssistFunc.feetToMM(duct.Height).ToString();
                    }
                }
                else if (bRectOpening && cutElement is CableTray)
                {
                    // Reached only for rectangular openings; a cable tray under a circular opening
                    // takes the GetCutSize branch instead.
                    CableTray cableTray = cutElement as CableTray;
                    cutSize = Assist.AssistFunc.feetToMM(cableTray.Width).ToString() + "X" + Assist.AssistFunc.feetToMM(cableTray.Height).ToString();
                }
                else if (cutElement is Pipe)
                {
                    // Pipe diameter is shown in millimetres, for example 0.25 ft gives 76.2.
                    cutSize = Assist.AssistFunc.feetToMM((cutElement as Pipe).Diameter).ToString();
                }
                else
                {
                    cutSize = dbOp.GetCutSize(false);
                }

                //开口尺寸
                string openingSize = "";
                // A stored pole size is text in feet, either "W X H" or a single value, shown as
                // whole millimetres. For example "1X0.5" gives 304.8 and 152.4, which round to
                // "305X152". Without a stored size, GetOpeningSize supplies the text.
                if (string.IsNullOrEmpty(dbOp.m_profile.m_dPoleSize))
                {
                    openingSize = dbOp.GetOpeningSize(false, dbOp.m_eHostObject);
                }
                else
                {
                    string[] sizes = dbOp.m_profile.m_dPoleSize.Split('X');
                    if (sizes.Length > 1)
                    {
                        openingSize = Math.Round(Assist.AssistFunc.feetToMM(Convert.ToDouble(sizes[0]))).ToString() + "X" + Math.Round(Assist.AssistFunc.feetToMM(Convert.ToDouble(sizes[1]))).ToString();
                    }
                    else
                    {
                        openingSize = Math.Round(Assist.AssistFunc.feetToMM(Convert.ToDouble(sizes[0]))).ToString();
                    }
                }

                string designDate = dbOp.m_strDesignDate;
                // The counter runs across all four lists and across calls and is never reset in
                // this form, so numbers keep rising. With specialty text 结构, three written rows
                // become 结构1, 结构2 and 结构3.
                string strNumber = m_strOpeningSpecialty + nOpeningDataCnt.ToString();
                //载体不在当前文档中，说明是链接模型中的开口
                if (null == curUIDoc.Document.GetElement(dbOp.m_strHostUniqueId))
                {
                    // Linked rows are later recognised by the text of their number cell, so the
                    // number written into column 2 must match this entry.
                    lstLinkBuildIdxs.Add(strNumber);
                }
                string remark = dbOp.m_strRemark;
                // .NET raises no CellValueChanged while Rows.Add fills a new row; Mono does, before the row's
                // Tag is set, so the handler is off for the add.
                dgv.CellValueChanged -= dataGridLocationInformation_CellValueChanged;
                dgv.Rows.Add(new object[] { true, dgv.RowCount, strNumber, axisX, axisY, hostObject, cutObject, floorPlan, cutSize, openingSize, designDate, remark });
                dgv.CellValueChanged += dataGridLocationInformation_CellValueChanged;
                // The record keeps the same number as its row.
                dbOp.m_strOpeningNumber = strNumber;

                // As in the other loader, the new row sits just above the placeholder.
                DataGridViewRow row = dgv.Rows[dgv.RowCount - 2];
                row.Tag = dbOp;
                if (!bIsAllowCheck)
                {
                    row.Cells[1].Tag = "NoCheck";
                }
                // Checkable linked rows are pre-checked by size. Non-checkable rows are unchecked
                // and locked. Checkable own rows are checked and editable. The discipline boxes,
                // touched once the form is shown, tick the locked rows as well, so linked openings
                // are exported and the 3D opening button warns about them.
                if (strTabName == "链接专业开口" & bIsAllowCheck)
                {
                    SetRowCheckBySize(row);
                }
                else if (!bIsAllowCheck)
                {
                    row.Cells[0].Value = false;
                    row.Cells[0].ReadOnly = true;
                    row.Cells[0].Tag = "Disabled";
                }
                else
                {
                    row.Cells[0].Value = true;
                    row.Cells[0].ReadOnly = false;
                }
                // Incremented only for rows actually written, because deleted records leave the
                // loop before this point.
                nOpeningDataCnt++;
            }
            dgv.AllowUserToAddRows = false;
        }
        #endregion

        /// <summary>
        /// 获取需要生成3D的数据
        /// </summary>
        public LinkedList<DbOpeningBase> GetNeedCreate3DOpeningData()
        {
            // Returns the master list as it currently stands; after the 3D button runs it holds
            // only the ticked openings that are not linked.
            return m_lstDbOpening;
        }

        /// <summary>
        /// 链接专业开口在表格中的行数：已删除的开口不写入表格，不计在内
        /// </summary>
        private int LinkedRowCount()
        {
            // Gives the boundary between linked and own rows. For example, three working linked
            // records plus two non-working ones, one of them deleted, give 4, so rows 1 to 4
            // (1-based) are treated as linked.
            return m_lstWoringBldOpening.Concat(m_lstNoWoringBldOpening).Count(dbOp => dbOp.m_eOpeningState != EOpeningState.Deleted);
        }

        /// <summary>
        /// 按开口尺寸设置行的勾选状态
        /// </summary>
        /// <param name="row"></param>
        private void SetRowCheckBySize(DataGridViewRow row)
        {
            // The opening-size text is split on 'X' and the row counts as large if any part
            // reaches the threshold. With a threshold of 50, "40X60" is ticked and stays editable,
            // while "30X40" is unticked and locked. Each part must parse as an unsigned integer,
            // as the rounded sizes written by the category loader do.
            string[] sizes = row.Cells["Dia"].Value.ToString().Split('X');
            bool bLarge = false;
            foreach (string size in sizes)
            {
                if (Convert.ToUInt32(size) >= m_nOpenNumber)
                {
                    bLarge = true;
                }
            }
            if (bLarge)
            {
                row.Cells[0].Value = true;
                row.Cells[0].ReadOnly = false;
                row.Cells[0].Tag = "Enabled";
                return;
            }
            row.Cells[0].Value = false;
            row.Cells[0].ReadOnly = true;
            row.Cells[0].Tag = "Disabled";
        }

        /// <summary>
        /// 双击导航开口元素
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpeningDesignInputReportForm_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Row index -1 is the column header, which has no record to navigate to.
            if (e.RowIndex == -1)
            {
                return;
            }
            // Uses the record in the row Tag, not the cell text, to locate the opening.
            CommonInterface.DoubleClick2Location(dataGridLocationInformation.Rows[e.RowIndex].Tag as DbOpeningBase, curUIDoc);
        }

        /// <summary>
        /// 设置按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // Fills the level list, shows the settings dialog and, on OK, recomputes every row
                // from the shared PublicPageData values. When the document has no levels, setting
                // SelectedIndex to 0 throws, and the catch below shows the message.
                OpeningDesignSettingForm openingDesignSettingForm = new OpeningDesignSettingForm();

                //获取当前项目下所有的标高
                var lstLevel = new FilteredElementCollector(curUIDoc.Document)
               .OfClass(typeof(Level)).Cast<Level>().ToList();
                lstLevel.Sort(new LevelComparer());
                foreach (Autodesk.Revit.DB.Level lev in lstLevel)
                {
                    openingDesignSettingForm.cmbOtherLevel.Items.Add(lev.Name);
                }
                openingDesignSettingForm.cmbOtherLevel.SelectedIndex = 0;

                //弹出设置面板
                if (DialogResult.OK != openingDesignSettingForm.ShowDialog())
                {
                    return;
                }

                // Without a preview style, preScene stays null and is still passed on to
                // CreateOpeningPreviewInstance.
                GraphicsStyle style = null;
                CommonInterface.GetPreViewStyle(ref style, curUIDoc.Document);
                //生成预览需要的预览场景
                PreViewScene preScene = null;
                if (null != style)
                {
                    // 100 mm, used by the preview scene.
                    preScene = new PreViewScene(curUIDoc.Document, style.Id,
                        Assist.AssistFunc.mmToFeet(100)
                        );
                }
                for (int currentRow = 0; currentRow < dataGridLocationInformation.RowCount; ++currentRow)
                {
                    // The row Tag is the working record, and it is replaced in place when a
                    // converted copy is made.
                    DbOpeningBase dbo = dataGridLocationInformation.Rows[currentRow].Tag as DbOpeningBase;
                    ModelHelper.GeometryHelper.SetDimension(ref dbo, curUIDoc.Document);

                    // When checkTrans is 1, a round opening at or above the threshold is replaced
                    // by a rectangular copy; when it is 0, a converted rectangle is replaced by a
                    // round one again. The old entry is removed from the master list and the copy
                    // is appended, so the list order changes.
                    if (OpeningProfileBase.PublicPageData.checkTrans == 1 || dbo.m_profile is OpeningProfileRect)
                    {
                        DbOpeningBase dboNew = null;
                        // A copy is made only when copyDbo returns true and gives a non-null
                        // record. The row Tag and master list then point at the copy, the old
                        // record's model group is deleted and a preview for the copy is created.
                        // Its element id is kept in m_idModelGroup for the next deletion.
                        if (ModelHelper.GeometryHelper.copyDbo(dbo, ref dboNew, curUIDoc.Document))
                        {
                            if (null != dboNew)
                            {
                                dataGridLocationInformation.Rows[currentRow].Tag = dboNew;

                                //先更新全局再转换当前对象
                                m_lstDbOpening.Remove(dbo);
                                m_lstDbOpening.AddLast(dboNew);
                                dboNew.m_strSpecialty = OpeningProfileBase.PublicPageData.strPoleType;

                                Element ele = null;
                                // 有些开口被删完后还存在生成的模型锚族，需要删除
                                ModelHelper.GeometryHelper.DeleteModelGroup(curUIDoc.Document, dbo.m_idModelGroup);
                                dboNew.CreateOpeningPreviewInstance(ref ele, preScene);
                                if (null != ele)
                                {
                                    dboNew.m_idModelGroup = ele.Id;
                                }
                                dbo = dboNew;
                            }
                        }
                    }
                    // Any exception from the specialty mapping is ignored, so a row still gets its
                    // size, number and level updated.
                    try
                    {
                        dbo.m_strSpecialty = OpeningProfileBase.PublicPageData.strPoleType;
                        dbo.m_eSpeciality = StrToSpecialty(dbo.m_strSpecialty);
                    }
                    catch { }

                    string openingSize = string.Empty;

                    // A circular wall opening with checkTrans 0 keeps its stored pole size in
                    // feet, converted to whole millimetres as when the rows were loaded, instead
                    // of a recomputed size.
                    if (!(0 == OpeningProfileBase.PublicPageData.checkTrans && dbo is DbCircleWallOpening))
                    {
                        openingSize = dbo.GetOpeningSize(false, dbo.m_eHostObject);
                    }
                    else
                    {
                        openingSize = Math.Round(Assist.AssistFunc.feetToMM(double.Parse(dbo.m_profile.m_dPoleSize))).ToString();  // 圆管道开口尺寸不变
                    }

                    // Opening size is refreshed for every row, whether or not it was converted.
                    dataGridLocationInformation.Rows[currentRow].Cells["Dia"].Value = openingSize;
                    // Numbers are regenerated from the chosen pole type and the 1-based row
                    // position. This can differ from the numbers given when the rows were loaded,
                    // so a linked opening's number in lstLinkBuildIdxs follows the new one.
                    string strOldNumber = Convert.ToString(dataGridLocationInformation.Rows[currentRow].Cells["OpeningNumber"].Value);
                    dataGridLocationInformation.Rows[currentRow].Cells["OpeningNumber"].Value = OpeningProfileBase.PublicPageData.strPoleType + (currentRow + 1).ToString();
                    // Remove returns true only when the old number belonged to a linked row, so
                    // only linked entries are renamed.
                    if (lstLinkBuildIdxs.Remove(strOldNumber))
                    {
                        lstLinkBuildIdxs.Add(dataGridLocationInformation.Rows[currentRow].Cells["OpeningNumber"].Value.ToString());
                    }

                    //重新更改开口层标高
                    if (OpeningProfileBase.PublicPageData.checkLevel == 0)
                    {
                        // checkLevel 0 takes the level from the host element in the current
                        // document, 1 writes the literal new-level text, and any other value uses
                        // the level chosen in the dialog.
                        Element ele2 = curUIDoc.Document.GetElement(dbo.m_strHostUniqueId);
                        string floorPlan = string.Empty;
                        ModelHelper.GeometryHelper.GetFloorPlanFromElement(ele2, ref floorPlan);
                        dataGridLocationInformation.Rows[currentRow].Cells["FloorPlan"].Value = floorPlan;
                    }
                    else if (OpeningProfileBase.PublicPageData.checkLevel == 1)
                    {
                        dataGridLocationInformation.Rows[currentRow].Cells["FloorPlan"].Value = "新建标高";
                    }
                    else
                    {
                        dataGridLocationInformation.Rows[currentRow].Cells["FloorPlan"].Value = OpeningProfileBase.PublicPageData.strSelLevel;
                    }
                    // The record's floor plan follows the cell, so later exports use the new
                    // level.
                    dbo.m_strFloorPlan = dataGridLocationInformation.Rows[currentRow].Cells["FloorPlan"].Value.ToString();
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so rows before the failing one keep their new
                // values and the rest keep the old ones.
                HYMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Maps the pole-type text to a specialty; any text not listed, null included, maps to
        /// Stru.
        /// </summary>
        private HYOpeningCommon.DataEnum.ESpeciality StrToSpecialty(String str)
        {
            if ("主水" == str)
            {
                return ESpeciality.Water;
            }
            else if ("暖通" == str)
            {
                return ESpeciality.Duct;
            }
            else if ("电气" == str)
            {
                return ESpeciality.Elec;
            }
            else if ("建筑" == str)
            {
                return ESpeciality.Building;
            }
            else
            {
                return ESpeciality.Stru;
            }
        }
        /// <summary>
        /// 取消按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which saves the position and turns off the section box.
            this.Close();
        }

        /// <summary>
        /// 窗体关闭时，保存当前窗口位置
        /// 并关闭3D视图下的剖面框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpeningDesignInputReport_FormClosed(object sender, FormClosedEventArgs e)
        {
            //关闭表格时关闭三维视图的剖面框
            Document curDoc = curUIDoc.Document;
            // If the active view is a 3D view with its section box on, the box is turned off in
            // its own transaction before the form goes away.
            View3D curSectionBox = curDoc.ActiveView as View3D;
            if (null != curSectionBox && curSectionBox.IsSectionBoxActive == true)
            {
                Transaction transGoBack = new Transaction(curDoc, "切换剖面视图状态");
                transGoBack.Start();
                curSectionBox.IsSectionBoxActive = false;
                transGoBack.Commit();
            }

            // Saves the window position as attributes on the root element, loading the existing
            // file when there is one and otherwise creating one with a UserDataSetting root.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();

                if (File.Exists(XML_PATH))
                {
                    XmlReaderSettings _settings = new XmlReaderSettings();
                    _settings.IgnoreComments = true;
                    XmlReader _reader = XmlReader.Create(XML_PATH, _settings);
                    xmlDoc.Load(_reader);
                    XmlElement _root = xmlDoc.DocumentElement;

                    _root.SetAttribute("positionX", this.Location.X.ToString());
                    _root.SetAttribute("positionY", this.Location.Y.ToString());
                    // The reader is closed before Save writes to the same path, so the file is no
                    // longer held open by this reader.
                    _reader.Close();
                }
                else
                {
                    XmlDeclaration xmldecl;
                    xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    xmlDoc.AppendChild(xmldecl);
                    XmlElement root = xmlDoc.CreateElement("UserDataSetting");
                    xmlDoc.AppendChild(root);
                    root.SetAttribute("positionX", this.Location.X.ToString());
                    root.SetAttribute("positionY", this.Location.Y.ToString());
                }

                xmlDoc.Save(XML_PATH);
            }
            catch (System.Exception)
            {
                // Any failure while saving is rethrown unchanged to whoever closed the form.
                throw;
            }

            //关闭前关闭3d视图下的剪切盒
            m_bFormClose = true;
            CommonInterface.KeyEsc(m_handle.Handle);
        }

        /// <summary>
        /// 合成开口按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllSelect_Click(object sender, EventArgs e)
        {
            // CompositeDbOpening receives the master list by ref and reports through bAddOpening
            // whether it merged anything. On success the grid is cleared and rebuilt through the
            // Document overload, which numbers rows from the pole type and row index.
            bool bAddOpening = false;
            CompositeHandle compositeHandle = new CompositeHandle(curUIDoc);
            compositeHandle.CompositeDbOpening(ref m_lstDbOpening, ref bAddOpening);
            if (bAddOpening == true)
            {
                dataGridLocationInformation.Rows.Clear();
                SetOpeningData2DataGridView(curUIDoc.Document);
                HYMessageBox.Show("合成开口成功!");
            }
            else
            {
                HYMessageBox.Show("合成开口失败!");
            }
        }

        /// <summary>
        /// 导出数据按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportData_Click(object sender, EventArgs e)
        {
            #region 检查数据是否有勾选的选项
            // The master list is cleared first and refilled with ticked rows in grid order, so it
            // keeps only those rows even if the path dialog is then cancelled.
            string sMark = "Remark1";
            m_lstDbOpening.Clear();

            int count = 1;
            foreach (DataGridViewRow item in dataGridLocationInformation.Rows)
            {
                DbOpeningBase openingData = item.Tag as DbOpeningBase;
            
                if (openingData == null || item.Cells.Count == 0)
                {
                    continue;
                }
                // An empty remark cell holds null, so it is set to an empty string before ToString
                // is called; remarks are copied to every record, ticked or not.
                if (null == item.Cells[sMark].Value)
                {
                    item.Cells[sMark].Value = string.Empty;
                }
                // 从表格中得到的备注信息
                string remark = item.Cells[sMark].Value.ToString();
                // 设置备注信息
                openingData.m_strRemark = remark;

                // A null tick value counts as unticked. Each ticked row gets the specialty text,
                // "开口" and a running count starting at 1.
                if (item.Cells[0].Value != null && (bool)item.Cells[0].Value)
                {
                    openingData.m_strOpeningName = m_strOpeningSpecialty + "开口" + count.ToString();
                    count++;
                    
                    m_lstDbOpening.AddLast(openingData);
                }
            }

            #endregion 检查数据是否有勾选的选项
            // With nothing ticked, the user is told so and the master list stays empty.
            if (m_lstDbOpening.Count == 0)
            {
                HYMessageBox.Show("没有需要导出的数据！");
                return;
            }
            //选择配置表路径
            SelecteXmlPathForm selecteXmlPathForm = new SelecteXmlPathForm(ESelecteXmlPathForm.BtnImport);
            if (selecteXmlPathForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            DbOpeningImpExpManager openingImpExpManager = new DbOpeningImpExpManager(selecteXmlPathForm.XmlPathName);
            //记录当前设计人员
            openingImpExpManager.SetDesignUser(m_cmdData.Application.Application.Username);
            // A failed export returns without a message here and without recording the path.
            if (!openingImpExpManager.ExportOpening2Xml(m_lstDbOpening, m_eSelectModel))
            {
                return;
            }
            UpdateXmlPathSave(selecteXmlPathForm.XmlPathName);
            WelviVio.Controls.HYMessageBox.Show("基于Revit的出图数据表格导出成功");
        }
        //记录最近一次导出的配置表路径
        private bool UpdateXmlPathSave(string strXmlPath)
        {
            //每次保存到特定的路径
            String XML_path = WelviVio.LIB.Product.UserDataLocation + @"\ExportConfigExcelPath.xml";

            // Records the last export path as the text of an ExportSavePath root element in its
            // own file. Any exception, including a missing ExportSavePath node in an existing
            // file, makes it return false. Both callers ignore that result.
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                

                if (File.Exists(XML_path))
                {
                    XmlReaderSettings _settings = new XmlReaderSettings();
                    _settings.IgnoreComments = true;
                    XmlReader _reader = XmlReader.Create(XML_path, _settings);
                    xmlDoc.Load(_reader);
                    XmlNode xn = xmlDoc.SelectSingleNode("ExportSavePath");
                    xn.InnerText = strXmlPath;
                    // Closed before Save writes back to the same file.
                    _reader.Close();
                }
                else
                {
                    XmlDeclaration xmldecl;
                    xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    xmlDoc.AppendChild(xmldecl);

                    XmlNode root = xmlDoc.CreateElement("ExportSavePath");
                    root.InnerText = strXmlPath;
                    xmlDoc.AppendChild(root);
                }
                xmlDoc.Save(XML_path);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 数据表格单元格修改时的添加备注信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridLocationInformation_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits to the remark column are copied, straight into the record held in the row
            // Tag.
            if (dataGridLocationInformation.Columns[e.ColumnIndex].Name != "Remark1")
            {
                return;
            }
            int nRemark1Index = e.RowIndex;

            string Remark1String = dataGridLocationInformation.Rows[nRemark1Index].Cells["Remark1"].Value as string;
            DbOpeningBase dbo = dataGridLocationInformation.Rows[nRemark1Index].Tag as DbOpeningBase;
            dbo.m_strRemark = Remark1String;
        }

        private void OpeningDesignInputReportForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // KeyPreview is on in the designer, so Escape reaches the form even while the grid
                // has focus.
                if (e.KeyCode == Keys.Escape)
                {
                    this.Close();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 生成出图表格按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenerateExcelForImg_Click(object sender, EventArgs e)
        {
            try
            {
                // The four static collections are rebuilt from every row, ticked or not, in grid
                // order. dicRowsMark maps each number to the tick text "True" or "False",
                // dicPipeMark maps 1-based position to number, and dicPipeRemark maps number to
                // remark. A null tick or number cell throws and is reported by the catch.
                ExportIntoExcelTool.lstAllDbOpening = new LinkedList<DbOpeningBase>();
                ExportIntoExcelTool.dicRowsMark = new Dictionary<string, string>();
                ExportIntoExcelTool.dicPipeMark = new Dictionary<int, string>();
                ExportIntoExcelTool.dicPipeRemark = new Dictionary<string, string>();
                int rowPosition = 1;
                foreach (DataGridViewRow item in dataGridLocationInformation.Rows)
                {
                    string rowBool = item.Cells[0].Value.ToString();
                    string rowNum = item.Cells[2].Value.ToString();
                    // The opening number in column 2 is the key. A duplicate number would throw
                    // and be reported by the catch below, leaving the collections incomplete.
                    ExportIntoExcelTool.dicRowsMark.Add(rowNum, rowBool);

                    ExportIntoExcelTool.dicPipeMark.Add(rowPosition, rowNum);

                    if (null == item.Cells[11].Value)
                    {
                        item.Cells[11].Value = string.Empty;
                    }
                    string rowRemark = item.Cells[11].Value.ToString();
                    ExportIntoExcelTool.dicPipeRemark.Add(rowNum, rowRemark);
                    ExportIntoExcelTool.lstAllDbOpening.AddLast(item.Tag as DbOpeningBase);
                    rowPosition++;
                }
                // The instance is not kept; only its constructor runs, after the static
                // collections are filled.
                new ExportIntoExcelTool();
            }
            catch (Exception ex)
            {
                HYMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The size filter applies only to the row ranges of the ticked discipline boxes. Rows
        /// outside those ranges keep their ticks, and with both boxes off every row is unticked.
        /// For example, with 3 linked rows out of 5 and only the linked box on, rows 1 to 3
        /// (1-based) are sized and rows 4 and 5 are left alone.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox3.Checked)
            {
                textBox1.Enabled = true;
            }
            else
            {
                textBox1.Enabled = false;
            }

            // Boundary between the linked rows at the top and the own rows below.
            int opNum = LinkedRowCount();  //opNum 里面存放了链接专业开口的数目 

            int nAll = 0;

            if (checkBox3.Checked)
            {
                // 按开口尺寸过滤
                textBox1.Enabled = true;
                nAll = 0;
                int nOpenNumber;
                // Typed text is only digits, at most 9 of them, so it fits in an int; pasted text
                // can be anything. Text that is not such a number, or empty, keeps the previous
                // threshold.
                if (int.TryParse(textBox1.Text, out nOpenNumber))
                {
                    m_nOpenNumber = nOpenNumber;
                }
                // With both discipline boxes on, every row is judged by size.
                if (checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dataGridLocationInformation.Rows)
                    {
                        SetRowCheckBySize(row);
                    }
                }
                else if (checkBox1.Checked & !checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dataGridLocationInformation.Rows)
                    {
                        nAll += 1;
                        if (nAll <= opNum)
                        {
                            SetRowCheckBySize(row);
                        }
                    }

                }
                else if (!checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dataGridLocationInformation.Rows)
                    {
                        nAll += 1;
                        // With 1-based counting, the own rows are those after row opNum.
                        if (nAll > opNum)
                        {
                            SetRowCheckBySize(row);
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewRow item in dataGridLocationInformation.Rows)
                    {
                        item.Cells[0].Value = false;
                    }
                }


            }
            else
            {
                textBox1.Enabled = false;
                nAll = 0;
                // With the filter off, the ticked discipline ranges are ticked again and the other
                // rows are left as they are.
                if (checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow item in dataGridLocationInformation.Rows)
                    {
                        item.Cells[0].Value = true;
                    }
                }
                else if (checkBox1.Checked & !checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dataGridLocationInformation.Rows)
                    {
                        // Counting from 0, the rows with nAll from 0 to opNum - 1 are the linked
                        // ones.
                        if (nAll < opNum)
                        {
                            row.Cells[0].Value = true;
                        }
                        nAll++;
                    }
                }
                else if (!checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dataGridLocationInformation.Rows)
                    {
                        // With 0-based counting, the own rows start at index opNum.
                        if (nAll >= opNum)
                        {
                            row.Cells[0].Value = true;
                        }
                        nAll++;
                    }
                }
                else
                {
                    foreach (DataGridViewRow item in dataGridLocationInformation.Rows)
                    {
                        item.Cells[0].Value = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies the fixed column widths once the form is loaded, after the constructor has
        /// sized the window.
        /// </summary>
        private void OpeningDesignInputReportForm_Load(object sender, EventArgs e)
        {
            AdjustAllColumnWidth();
        }
        /// <summary>
        /// 开口尺寸过滤值编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Clearing the box, or pasting text that is not a number, keeps the previous threshold
            // and leaves the check marks unchanged.
            int nOpenNumber;
            // The designer sets the text to 50 before attaching this handler, so it does not run
            // during InitializeComponent, and the threshold field starts at the same 50.
            if (textBox1.Text == null || textBox1.Text == string.Empty || !int.TryParse(textBox1.Text, out nOpenNumber))
            {
                return;
            }
            DataGridView dgv = dataGridLocationInformation;
            int opNum = LinkedRowCount();

            int nAll = 0;

            if (checkBox3.Checked)
            {
                // 按开口尺寸过滤
                textBox1.Enabled = true;
                nAll = 0;
                // Unlike the filter box handler, a parsed value is always stored here before the
                // rows are rechecked.
                m_nOpenNumber = nOpenNumber;
                if (checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        SetRowCheckBySize(row);

                    }
                }
                else if (checkBox1.Checked & !checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        nAll += 1;
                        if (nAll <= opNum)
                        {
                            SetRowCheckBySize(row);
                        }
                    }

                }
                else if (!checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        nAll += 1;
                        if (nAll > opNum)
                        {
                            SetRowCheckBySize(row);
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewRow item in dgv.Rows)
                    {
                        item.Cells[0].Value = false;
                    }
                }


            }
            else
            {
                // The box is also disabled while the filter is off, so this branch mostly
                // reapplies the plain discipline ticks.
                textBox1.Enabled = false;
                nAll = 0;
                if (checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow item in dgv.Rows)
                    {
                        item.Cells[0].Value = true;
                    }
                }
                else if (checkBox1.Checked & !checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (nAll < opNum)
                        {
                            row.Cells[0].Value = true;
                        }
                        nAll++;
                    }
                }
                else if (!checkBox1.Checked & checkBox2.Checked)
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (nAll >= opNum)
                        {
                            row.Cells[0].Value = true;
                        }
                        nAll++;
                    }
                }
                else
                {
                    foreach (DataGridViewRow item in dgv.Rows)
                    {
                        item.Cells[0].Value = false;
                    }
                }
            }
        }
        //限制输入数字
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace (character 8) is always accepted, so a full box can still be shortened.
            // Digits are accepted only while the text is shorter than 9 characters.
            if ((Char.IsNumber(e.KeyChar) && ((sender as System.Windows.Forms.Control).Text.Length < 9)) || (e.KeyChar == 8)) //8是退格键，允许输入数字
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 导出勾选的开口并关闭窗口以生成三维开口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button6_Click(object sender, EventArgs e)
        {
            // Builds the master list from ticked own rows, warns about ticked linked rows, exports
            // the list, then closes with m_bIsCreateOpening set. Linked rows are recognised by
            // their number being in lstLinkBuildIdxs, and they only raise the warning flag, never
            // joining the list.
            string sMark = "Remark1";
            //是否勾选了链接模型中的开口
            bool bHasLinkOpening = false;
            m_lstDbOpening.Clear();
            int count = 1;
            foreach (DataGridViewRow dgv in dataGridLocationInformation.Rows)
            {
                DbOpeningBase data = dgv.Tag as DbOpeningBase;
                if (data == null || dgv.Cells.Count == 0)
                {
                    continue;
                }
                if (null == dgv.Cells[sMark].Value)
                {
                    dgv.Cells[sMark].Value = string.Empty;
                }
                string remark = dgv.Cells[sMark].Value.ToString();
                data.m_strRemark = remark;

                if (dgv.Cells[0].Value != null && (bool)dgv.Cells[0].Value)
                {
                    string strNumber = dgv.Cells[2].Value.ToString();
                    if (lstLinkBuildIdxs.Contains(strNumber))
                    {
                        bHasLinkOpening = true;
                    }
                    else
                    {
                        // Only rows added to the list advance the count, so with rows own, linked,
                        // own the names end in 开口1 and 开口2.
                        data.m_strOpeningName = m_strOpeningSpecialty + "开口" + count.ToString();
                        data.m_strDesignUser = m_cmdData.Application.Application.Username;

                        // Null axis names are replaced with empty strings before export.
                        if (data.m_strAxisX == null)
                        {
                            data.m_strAxisX = string.Empty;
                        }
                        if (data.m_strAxisY == null)
                        {
                            data.m_strAxisY = string.Empty;
                        }
                        count++;

                        m_lstDbOpening.AddLast(data);
                    }
                }
            }

            string strWarn = "链接模型发生更新，重新生成开口有可能会导致一部分旧开口丢失形成孤岛开口且只有被覆盖的链接模型更新才会发生，单条开口命令不会引发该行为。";
            // Own rows plus linked rows ask for confirmation, and Cancel aborts. Linked rows
            // alone, or no rows at all, show a message and stop.
            if (m_lstDbOpening.Count > 0 & bHasLinkOpening)
            {
                if (DialogResult.Cancel == HYMessageBox.Warning(strWarn))
                {
                    return;
                }
            }
            else if (m_lstDbOpening.Count == 0 & bHasLinkOpening)
            {
                HYMessageBox.Show("请选择开口数据，（快捷键：Delete 或者 ALT+X|鼠标右键在配置表中Remark1列删除开口数据）| 链接模型没有更新信息，可能出图配置表中没有实体模型开口未进行修改！");
                return;
            }
            else if (m_lstDbOpening.Count == 0)
            {
                HYMessageBox.Show("开口配置表中未选择任何开口修改信息!");
                return;
            }

            // This path form is created but not shown, so its XmlPathName is used as the form sets
            // it when constructed.
            SelecteXmlPathForm selecteXmlPathForm = new SelecteXmlPathForm(ESelecteXmlPathForm.BtnImport);
            m_OpeningImpExpManager = new DbOpeningImpExpManager(selecteXmlPathForm.XmlPathName);
            m_OpeningImpExpManager.SetDesignUser(m_cmdData.Application.Application.Username);
            //开口数据保存至指定的路径
            if (!m_OpeningImpExpManager.ExportOpening2Xml(m_lstDbOpening, m_eSelectModel))
            {
                return;
            }
            UpdateXmlPathSave(selecteXmlPathForm.XmlPathName);
            // Set only after a successful export, just before closing, so it marks that the form
            // ended through this button.
            m_bIsCreateOpening = true;
            this.Close();
        }

        /// <summary>
        /// 链接专业勾选框勾选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            DataGridView dgv = dataGridLocationInformation;
            int opNum = LinkedRowCount();
            int nAll = 0;
            // Only the first opNum (linked) rows are touched. When the box is checked and the size
            // filter is on, SetRowCheckBySize decides each row.
            if (!checkBox1.Checked)
            {
                foreach (DataGridViewRow item in dgv.Rows)
                {
                    nAll++;
                    if (nAll > opNum)
                        break;
                    // Unticking writes false into every linked row, read-only ones included.
                    item.Cells[0].Value = checkBox1.Checked;
                }
            }
            else if (checkBox3.Checked)
            {
                foreach (DataGridViewRow item in dgv.Rows)
                {
                    nAll++;
                    if (nAll > opNum)
                        break;
                    SetRowCheckBySize(item);
                }
            }
            else
            {
                foreach (DataGridViewRow item in dgv.Rows)
                {
                    nAll++;
                    if (nAll > opNum)
                        break;
                    item.Cells[0].Value = checkBox1.Checked;
                }
            }
        }

        /// <summary>
        /// 本专业勾选框勾选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Only rows after the first opNum are own rows, so the loop runs to the end instead of
            // breaking. With opNum 2 and 5 rows, rows 3 to 5 (1-based) are affected.
            DataGridView dgv = dataGridLocationInformation;
            int opNum = LinkedRowCount();
            int nAll = 0;
            if (!checkBox2.Checked)
            {
                foreach (DataGridViewRow item in dgv.Rows)
                {
                    nAll++;
                    if (nAll > opNum)
                        item.Cells[0].Value = checkBox2.Checked;
                }

            }
            else if (checkBox3.Checked)
            {
                foreach (DataGridViewRow item in dgv.Rows)
                {
                    nAll++;
                    if (nAll > opNum)
                        SetRowCheckBySize(item);
                }
            }
            else
            {
                foreach (DataGridViewRow item in dgv.Rows)
                {
                    nAll++;
                    if (nAll > opNum)
                        item.Cells[0].Value = checkBox2.Checked;
                }
            }

        }
        private void dataGridLocationInformation_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Toggles the tick by hand for the clicked row, skipping read-only ticks and rows
                // with no number. The Value text "False" becomes true, anything else becomes
                // false. Any exception, such as a null tick value, is ignored.
                DataGridViewRow drSel = (sender as DataGridView).CurrentRow;
                // 控制点击的行为；锁定（只读）的勾选框不改变
                if (((sender as DataGridView).CurrentCell.ColumnIndex == 0) && (drSel.Cells[2].Value != null) && !drSel.Cells[0].ReadOnly)
                {
                    if (drSel.Cells[0].Value.ToString() == @"False")
                    {
                        drSel.Cells[0].Value = true;
                    }
                    else
                        drSel.Cells[0].Value = false;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 重新选择开口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button7_Click(object sender, EventArgs e)
        {
            // Sets the command's reselect flag before closing, so the flag is already set when the
            // form has closed.
            CmdOpeningDesignInput.m_isreselect = true;
            this.Close();
        }
        //增量开口
        private void btnAddNew_Click(object sender, EventArgs e)
        {
            // Sets the command's additional-opening flag before closing, so the flag is already
            // set when the form has closed.
            CmdOpeningDesignInput.m_isadditional = true;
            this.Close();
        }

        #region 窗体设计器生成的代码
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnExportData;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.Button btnAllSelect;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.DataGridView dataGridLocationInformation;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.Button btnGenerateExcel;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOpeningNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAxisX;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAxisY;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHostObject;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCutObject;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFloorPlan;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCutSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOpeningSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRemark;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button btnAddNew;

        /// <summary>
        /// Creates the controls and wires the handlers. The grid's 12 columns get the names used by
        /// the code's Cells lookups: Check, Index, OpeningNumber, AxisX, AxisY, HostObject,
        /// CutObject, FloorPlan, CutSize, Dia, DesignDate and Remark1. Both discipline boxes start
        /// ticked, the filter starts off, the threshold box starts disabled at 50, and the cancel
        /// button doubles as the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpeningDesignInputReportForm));
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnExportData = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.button7 = new System.Windows.Forms.Button();
            this.btnGenerateExcel = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.btnAddNew = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.btnAllSelect = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.dataGridLocationInformation = new System.Windows.Forms.DataGridView();
            this.colCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOpeningNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAxisX = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAxisY = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHostObject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCutObject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFloorPlan = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCutSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOpeningSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRemark = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLocationInformation)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancle
            // 
            this.btnCancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancle.Location = new System.Drawing.Point(792, 3);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "取消";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnExportData
            // 
            this.btnExportData.Location = new System.Drawing.Point(190, 3);
            this.btnExportData.Name = "btnExportData";
            this.btnExportData.Size = new System.Drawing.Size(75, 23);
            this.btnExportData.TabIndex = 2;
            this.btnExportData.Text = "导出";
            this.btnExportData.UseVisualStyleBackColor = true;
            this.btnExportData.Click += new System.EventHandler(this.btnExportData_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.button7);
            this.panel2.Controls.Add(this.btnGenerateExcel);
            this.panel2.Controls.Add(this.btnCancle);
            this.panel2.Controls.Add(this.button6);
            this.panel2.Controls.Add(this.btnAddNew);
            this.panel2.Controls.Add(this.btnExportData);
            this.panel2.Location = new System.Drawing.Point(0, 219);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(877, 32);
            this.panel2.TabIndex = 6;
            // 
            // button7
            // 
            this.button7.Location = new System.Drawing.Point(9, 3);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(75, 23);
            this.button7.TabIndex = 4;
            this.button7.Text = "重选开口";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // btnGenerateExcel
            // 
            this.btnGenerateExcel.Location = new System.Drawing.Point(372, 3);
            this.btnGenerateExcel.Name = "btnGenerateExcel";
            this.btnGenerateExcel.Size = new System.Drawing.Size(75, 23);
            this.btnGenerateExcel.TabIndex = 2;
            this.btnGenerateExcel.Text = "出图表格";
            this.btnGenerateExcel.UseVisualStyleBackColor = true;
            this.btnGenerateExcel.Click += new System.EventHandler(this.GenerateExcelForImg_Click);
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(280, 3);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(75, 23);
            this.button6.TabIndex = 2;
            this.button6.Text = "三维开口";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // btnAddNew
            // 
            this.btnAddNew.Location = new System.Drawing.Point(92, 3);
            this.btnAddNew.Name = "btnAddNew";
            this.btnAddNew.Size = new System.Drawing.Size(75, 23);
            this.btnAddNew.TabIndex = 2;
            this.btnAddNew.Text = "增量开口";
            this.btnAddNew.UseVisualStyleBackColor = true;
            this.btnAddNew.Click += new System.EventHandler(this.btnAddNew_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Location = new System.Drawing.Point(9, 5);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(75, 23);
            this.btnSetting.TabIndex = 1;
            this.btnSetting.Text = "设置";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // btnAllSelect
            // 
            this.btnAllSelect.Location = new System.Drawing.Point(92, 5);
            this.btnAllSelect.Name = "btnAllSelect";
            this.btnAllSelect.Size = new System.Drawing.Size(75, 23);
            this.btnAllSelect.TabIndex = 0;
            this.btnAllSelect.Text = "合成开口";
            this.btnAllSelect.UseVisualStyleBackColor = true;
            this.btnAllSelect.Click += new System.EventHandler(this.btnAllSelect_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBox1);
            this.panel3.Controls.Add(this.checkBox3);
            this.panel3.Controls.Add(this.checkBox2);
            this.panel3.Controls.Add(this.checkBox1);
            this.panel3.Controls.Add(this.btnSetting);
            this.panel3.Controls.Add(this.btnAllSelect);
            this.panel3.Location = new System.Drawing.Point(0, 182);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(575, 36);
            this.panel3.TabIndex = 5;
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(497, 6);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(57, 21);
            this.textBox1.TabIndex = 7;
            this.textBox1.Text = "50";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(372, 9);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(132, 16);
            this.checkBox3.TabIndex = 6;
            this.checkBox3.Text = "开口尺寸不小于(mm)";
            this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox2.Location = new System.Drawing.Point(280, 9);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(60, 16);
            this.checkBox2.TabIndex = 5;
            this.checkBox2.Text = "本专业";
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(190, 9);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(60, 16);
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "链接专业";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // dataGridLocationInformation
            // 
            this.dataGridLocationInformation.AllowUserToAddRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridLocationInformation.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridLocationInformation.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridLocationInformation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheck,
            this.colIndex,
            this.colOpeningNumber,
            this.colAxisX,
            this.colAxisY,
            this.colHostObject,
            this.colCutObject,
            this.colFloorPlan,
            this.colCutSize,
            this.colOpeningSize,
            this.colDate,
            this.colRemark});
            this.dataGridLocationInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridLocationInformation.Location = new System.Drawing.Point(0, 0);
            this.dataGridLocationInformation.Name = "dataGridLocationInformation";
            this.dataGridLocationInformation.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridLocationInformation.Size = new System.Drawing.Size(877, 179);
            this.dataGridLocationInformation.TabIndex = 0;
            this.dataGridLocationInformation.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLocationInformation_CellContentClick);
            this.dataGridLocationInformation.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.OpeningDesignInputReportForm_CellMouseDoubleClick);
            this.dataGridLocationInformation.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLocationInformation_CellValueChanged);
            // 
            // colCheck
            // 
            this.colCheck.FillWeight = 35.97122F;
            this.colCheck.HeaderText = "";
            this.colCheck.Name = "Check";
            this.colCheck.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCheck.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colCheck.Width = 25;
            // 
            // colIndex
            // 
            this.colIndex.FillWeight = 37.45677F;
            this.colIndex.HeaderText = "";
            this.colIndex.Name = "Index";
            this.colIndex.ReadOnly = true;
            this.colIndex.Width = 26;
            // 
            // colOpeningNumber
            // 
            this.colOpeningNumber.FillWeight = 124.4729F;
            this.colOpeningNumber.HeaderText = "开口编号";
            this.colOpeningNumber.Name = "OpeningNumber";
            this.colOpeningNumber.ReadOnly = true;
            this.colOpeningNumber.Width = 87;
            // 
            // colAxisX
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colAxisX.DefaultCellStyle = dataGridViewCellStyle2;
            this.colAxisX.FillWeight = 52.82256F;
            this.colAxisX.HeaderText = "X轴号";
            this.colAxisX.Name = "AxisX";
            this.colAxisX.ReadOnly = true;
            this.colAxisX.Width = 36;
            // 
            // colAxisY
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colAxisY.DefaultCellStyle = dataGridViewCellStyle3;
            this.colAxisY.FillWeight = 54.19514F;
            this.colAxisY.HeaderText = "Y轴号";
            this.colAxisY.Name = "AxisY";
            this.colAxisY.ReadOnly = true;
            this.colAxisY.Width = 38;
            // 
            // colHostObject
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colHostObject.DefaultCellStyle = dataGridViewCellStyle4;
            this.colHostObject.FillWeight = 126.8802F;
            this.colHostObject.HeaderText = "载体";
            this.colHostObject.Name = "HostObject";
            this.colHostObject.ReadOnly = true;
            this.colHostObject.Width = 88;
            // 
            // colCutObject
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colCutObject.DefaultCellStyle = dataGridViewCellStyle5;
            this.colCutObject.FillWeight = 122.9137F;
            this.colCutObject.HeaderText = "被剪切体";
            this.colCutObject.Name = "CutObject";
            this.colCutObject.ReadOnly = true;
            this.colCutObject.Width = 86;
            // 
            // colFloorPlan
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colFloorPlan.DefaultCellStyle = dataGridViewCellStyle6;
            this.colFloorPlan.FillWeight = 119.3276F;
            this.colFloorPlan.HeaderText = "楼层";
            this.colFloorPlan.Name = "FloorPlan";
            this.colFloorPlan.ReadOnly = true;
            this.colFloorPlan.Width = 82;
            // 
            // colCutSize
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colCutSize.DefaultCellStyle = dataGridViewCellStyle7;
            this.colCutSize.FillWeight = 174.1283F;
            this.colCutSize.HeaderText = "剪切尺寸";
            this.colCutSize.Name = "CutSize";
            this.colCutSize.ReadOnly = true;
            this.colCutSize.Width = 121;
            // 
            // colOpeningSize
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colOpeningSize.DefaultCellStyle = dataGridViewCellStyle8;
            this.colOpeningSize.FillWeight = 161.3802F;
            this.colOpeningSize.HeaderText = "开口尺寸";
            this.colOpeningSize.Name = "Dia";
            this.colOpeningSize.ReadOnly = true;
            this.colOpeningSize.Width = 113;
            // 
            // colDate
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colDate.DefaultCellStyle = dataGridViewCellStyle9;
            this.colDate.FillWeight = 150.4664F;
            this.colDate.HeaderText = "日期";
            this.colDate.Name = "DesignDate";
            this.colDate.ReadOnly = true;
            this.colDate.Visible = false;
            this.colDate.Width = 104;
            // 
            // colRemark
            // 
            this.colRemark.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colRemark.DefaultCellStyle = dataGridViewCellStyle10;
            this.colRemark.FillWeight = 39.98483F;
            this.colRemark.HeaderText = "备注";
            this.colRemark.Name = "Remark1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataGridLocationInformation);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(877, 179);
            this.panel1.TabIndex = 4;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Width = 25;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "X轴号";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 35;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Y轴号";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 35;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.HeaderText = "载体";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 70;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.HeaderText = "被剪切体";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Width = 70;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.HeaderText = "楼层";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Width = 120;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.HeaderText = "剪切尺寸";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.HeaderText = "开口尺寸";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.HeaderText = "日期";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn10
            // 
            this.dataGridViewTextBoxColumn10.HeaderText = "备注";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            // 
            // OpeningDesignInputReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancle;
            this.ClientSize = new System.Drawing.Size(877, 260);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "OpeningDesignInputReportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "开口设计信息";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OpeningDesignInputReport_FormClosed);
            this.Load += new System.EventHandler(this.OpeningDesignInputReportForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OpeningDesignInputReportForm_KeyDown);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLocationInformation)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
