/*
 * Shows a list of opening records in a grid inside Revit and lets the user jump to each one in the
 * model. The constructor fills the grid once, matching each record to a Revit element through its
 * GUID key. For those matches, the family text comes from extensible storage and the size from an
 * element parameter. The shrink button switches between a compact and a detailed width, and every
 * resize runs FormWidthColumn again, which chooses the layout from the button text. Selecting or
 * double-clicking a row passes the record in that row's Tag to
 * CommonInterface.DoubleClick2Location. On close, the window position is saved to the same XML
 * path used to restore it, the Revit selection is cleared, and focus and an Escape keystroke go
 * back to the Revit window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Xml;
using WelviVio.Revit;
using WelviVio.LIB;
using WelviVio.LIB.HYControls;
using HYOpeningCommon.Public;
using HYOpeningCommon.DbOpening;
using HYOpeningCommon.DataEnum;
using HYCodeBase.WinForm;
using System.Linq;

namespace BraleTec.OpeningCheck
{
    /// <summary>
    /// 开洞统计
    /// </summary>
    public class OpeningCheckReportForm : ConfigDataBaseForm
    {
        #region 变量定义

        /// <summary>
        /// Pixel widths and height, set once in the constructor from DPI-scaled base values: 900
        /// wide in detailed mode, 340 wide in compact mode, and 475 high.
        /// </summary>
        private int m_intBigFormSize;
        private int m_intFormSize;
        
        private int m_intLiteFormSize;

        private UIDocument m_commandUIDocument;
        /// <summary>
        /// Records listed in the grid, in list order; each row's Tag refers back to one of these.
        /// </summary>
        private LinkedList<DbOpeningBase> m_lstOpening;

        /// <summary>
        /// Scale factors, starting at 1 and overwritten by WinDPIManager before the window sizes
        /// are worked out.
        /// </summary>
        double dDpiScaleX = 1;
        double dDpiScaleY = 1;


        /// <summary>
        /// Revit main window; ReleaseRevitFocus sends WM_SETFOCUS to it when this form closes.
        /// </summary>
        private WindowHandle hWnd_Revit;

        /// <summary>
        /// Keyed by DbOpeningBase.m_strGuid; a record with no entry here gets no row in the grid.
        /// </summary>
        Dictionary<string, Element> m_dicOpeningElements;


        #endregion

        #region 控件
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Button buttonShrink;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Panel panelMid;
        private DataGridView m_dgHostDesignInput;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;

        #endregion

        #region 构造函数
        /// <summary>
        /// 开洞数据报表
        /// </summary>
        public OpeningCheckReportForm(UIDocument uiDoc, LinkedList<DbOpeningBase> lstOpening, WindowHandle hWndRevit,Dictionary<string, Element> dicOpeningElements)
        {
            dDpiScaleX = 1;
            dDpiScaleY = 1;
            // sPath must be set before SetFormLocation reads it here and before FormClosed writes
            // to it.
            sPath = WelviVio.LIB.Product.UserDataLocation + "OpeningReportFormLocation.xml";
            // Creates the grid and its 11 columns; every later step in the constructor uses them.
            InitializeComponent();

            SetFormLocation(sPath);
            
            m_commandUIDocument = uiDoc;
            hWnd_Revit = hWndRevit;
            m_lstOpening = lstOpening;

            m_dicOpeningElements = dicOpeningElements;

            //初始化表格
            m_dgHostDesignInput.RowHeadersVisible = false;
            m_dgHostDesignInput.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // Both scale factors start at 1, so if this call changes nothing the sizes below use
            // the unscaled values.
            WinDPIManager.GetWinFormXYDpi(ref dDpiScaleX, ref dDpiScaleY);

            // Example: at a scale of 1.25, the widths become 1125 and 425 and the height 594 (475
            // × 1.25 = 593.75, rounded by Convert.ToInt32).
            m_intBigFormSize = Convert.ToInt32(900.0 *dDpiScaleX);
            m_intFormSize = Convert.ToInt32(340.0 * dDpiScaleX);
            
            m_intLiteFormSize = Convert.ToInt32(475.0 * dDpiScaleY);

            // Starts in compact mode, matching the "<" text the designer gives buttonShrink.
            this.Width = m_intFormSize;
            this.Height = m_intLiteFormSize;

            // Fits the columns to the panel width in compact mode before any rows are added.
            FormWidthColumn();                      //表格宽度调整

            //填充数据
            SetDataGridHostOut();

        }

        #endregion

        #region 方法

        #region 表格列宽设置
        /// <summary>
        /// 初始化表格列宽度
        /// </summary>
        void FormWidthColumn()
        {
            bool bDetailed = true;
            double iGridWidth = panelMid.Width - 0;        //总宽度

            // The button text holds the mode: "<" means compact and ">" means detailed, as
            // ScaleDetails sets it.
            if (buttonShrink.Text == "<")
            {     //精简
                bDetailed = false;

                // Compact columns share 8.2 eighths of the panel. Example: width 400 gives a1 =
                // 50, so columns 0–3 get 40 each, column 4 gets 70 and column 8 gets 180.
                double a1 = (iGridWidth) / 8.0;

                if (m_dgHostDesignInput.ColumnCount > 5)
                {
                    m_dgHostDesignInput.Columns[0].Width = Convert.ToInt32(a1 * 0.8);          //页码
                    m_dgHostDesignInput.Columns[1].Width = Convert.ToInt32(a1 * 0.8);          //序号
                    m_dgHostDesignInput.Columns[2].Width = Convert.ToInt32(a1 * 0.8);          //X向
                    m_dgHostDesignInput.Columns[3].Width = Convert.ToInt32(a1 * 0.8);          //Y向

                    m_dgHostDesignInput.Columns[4].Width = Convert.ToInt32(a1 * 1.4);          //主体

                    m_dgHostDesignInput.Columns[8].Width = Convert.ToInt32(a1 * 3.6);          //开洞族

                }



            }
            else
            {
                //详细
                double a2 = iGridWidth / 20.0;

                if (m_dgHostDesignInput.ColumnCount > 10)
                {

                    m_dgHostDesignInput.Columns[0].Width = Convert.ToInt32(a2 * 0.8);          //页码
                    m_dgHostDesignInput.Columns[1].Width = Convert.ToInt32(a2 * 0.8);          //序号
                    m_dgHostDesignInput.Columns[2].Width = Convert.ToInt32(a2 * 0.8);          //X向
                    m_dgHostDesignInput.Columns[3].Width = Convert.ToInt32(a2 * 0.8);          //Y向

                    m_dgHostDesignInput.Columns[4].Width = Convert.ToInt32(a2 * 1.4);          //主体
                    m_dgHostDesignInput.Columns[5].Width = Convert.ToInt32(a2 * 1.4);          //开洞类型
                    m_dgHostDesignInput.Columns[6].Width = Convert.ToInt32(a2 * 1.4);          //楼层

                    m_dgHostDesignInput.Columns[7].Width = Convert.ToInt32(a2 * 3.0);          //管线
                    m_dgHostDesignInput.Columns[8].Width = Convert.ToInt32(a2 * 3.0);          //开洞族
                    m_dgHostDesignInput.Columns[9].Width = Convert.ToInt32(a2 * 3.0);          //设计日期
                    m_dgHostDesignInput.Columns[10].Width = Convert.ToInt32(a2 * 4.0);         //备注
                }


            }

            // Compact mode hides columns 5, 6, 7, 9 and 10 and keeps column 8 (family) visible;
            // this runs only when the grid has more than 10 columns, and the designer adds 11.
            if (m_dgHostDesignInput.ColumnCount > 10)
            {
                m_dgHostDesignInput.Columns[5].Visible = bDetailed;           //开洞类型
                m_dgHostDesignInput.Columns[6].Visible = bDetailed;           //楼层
                m_dgHostDesignInput.Columns[7].Visible = bDetailed;           //管线
                m_dgHostDesignInput.Columns[9].Visible = bDetailed;           //设计日期
                m_dgHostDesignInput.Columns[10].Visible = bDetailed;          //备注
            }
        }
        #endregion


        #region 填充表格

        /// <summary>
        /// 填充表格
        /// </summary>
        void SetDataGridHostOut()
        {
            // While adding rows is allowed, the grid keeps an empty new-row placeholder at the
            // end. This makes RowCount one larger than the number of data rows, which the serial
            // number and the Tag index below depend on.
            m_dgHostDesignInput.AllowUserToAddRows = true;

            foreach (DbOpeningBase db in m_lstOpening)
            {
                string OpeningAxisX = db.m_strAxisX;
                string OpeningAxisY = db.m_strAxisY;
                string OpeningFloor = db.m_strFloorPlan;
                // The host and cut enums are used as indexes into the StrHostObj and StrCutObj
                // name tables.
                int iIndex = (int)db.m_eHostObject;
                string OpeningHost = StrHostObj.m_strHostObj[iIndex];
                string OpeningCutObject = string.Empty;
                iIndex = (int)db.m_eCutObject;
                // Composite openings get a fixed label instead of a lookup in StrCutObj.
                if ((db is DbCompositeOpening))
                {
                    OpeningCutObject = "梁端剪力墙组合";
                }
                else
                {
                    OpeningCutObject = StrCutObj.m_strCutObj[iIndex];
                }
                
                string strFamily = string.Empty;

                Element eleOpening = null;

                if (m_dicOpeningElements.ContainsKey(db.m_strGuid))
                {
                    eleOpening = m_dicOpeningElements[db.m_strGuid];


                    // If the schema is not found, GetSchema returns a non-empty marker string, so
                    // Type3 is not "" and that marker is shown as the family.
                    string Type1 = GetSchema(eleOpening, strOPGuid, "OPFamilyType1");
                    string Type2 = GetSchema(eleOpening, strOPGuid, "OPFamilyType2");
                    string Type3 = GetSchema(eleOpening, strOPGuid, "OPFamilyType3");
                    // With no third type value, the family is shown as Type1 and Type2 joined by
                    // "-", for example "A-B".
                    if (Type3 == "")
                    {
                        strFamily = Type1 + "-" + Type2;

                    }
                    else
                    {
                        strFamily = Type3;
                    }

                    string OpeningSize = eleOpening.GetParameter("开洞直径/宽度").AsString();     //大小
                    string OpeningDesignDate = db.m_strDesignDate;            //开洞设计日期
                    string OpeningRemark = db.m_strRemark;

                    string strState = "待拉伸";
                    if (db.m_eOpeningState == EOpeningState.Exist)
                    {
                        strState = "已存在";
                    }

                    m_dgHostDesignInput.Rows.Add(new object[]
                    {
                        strState,
                        m_dgHostDesignInput.RowCount,
                        OpeningAxisX,
                        OpeningAxisY,
                        OpeningHost,
                        OpeningCutObject,
                        OpeningFloor,
                        OpeningSize,
                        strFamily,
                        OpeningDesignDate,
                        OpeningRemark
                        
                    });

                    // The new row sits just above the placeholder, at RowCount - 2; the Tag lets
                    // the selection and double-click handlers get the record back.
                    m_dgHostDesignInput.Rows[this.m_dgHostDesignInput.RowCount - 2].Tag = db;

                }



            }
            // Removes the placeholder row so only data rows stay in the grid.
            m_dgHostDesignInput.AllowUserToAddRows = false;
        }
        #endregion

        #endregion


        /// <summary>
        /// 获取扩展属性
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetSchema(Element elem, Guid guid, string name)
        {
            // Looks up the schema by GUID and returns a marker string instead of throwing when no
            // such schema exists.
            Schema schema = Schema.Lookup(guid);

            if (schema == null)
                return "有序存取-为空-节点不存在";

            Entity entity = elem.GetEntity(schema);
            Field field = schema.GetField(name);
            return entity.Get<string>(field);
        }



        #region 伸缩详细
        /// <summary>
        /// 伸缩详细
        /// </summary>
        void ScaleDetails(object sender, EventArgs e)
        {
            // The text is changed before Width, because setting Width fires Resize, and
            // FormWidthColumn has to see the new mode to size and show the right columns.
            if (this.buttonShrink.Text == "<")
            {
                buttonShrink.Text = ">";
                this.Width = this.m_intBigFormSize;
            }
            else
            {
                buttonShrink.Text = "<";
                this.Width = this.m_intFormSize;
                // Going back to compact also resets the height.
                this.Height = this.m_intLiteFormSize;
            }
        }

        #endregion

        #region 双击显示设备
        /// <summary>
        /// 双击显示设备
        /// </summary>
        void DgHostDesignInputCellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            // Row index -1 is the column header row, which has no Tag.
            if (e.RowIndex == -1)
            {
                return;//不是行绑定数据
            }

            CommonInterface.DoubleClick2Location(this.m_dgHostDesignInput.Rows[e.RowIndex].Tag as DbOpeningBase, m_commandUIDocument);
        }
        #endregion

        #region 选中显示设备
        /// <summary>
        /// 选中显示设备
        /// </summary>
        void MDgHostDesignInputSelectionChanged(object sender, EventArgs e)
        {
            if (this.m_dgHostDesignInput.SelectedRows.Count > 0)
            {
                // Uses only the first selected row; the grid allows full-row selection only.
                CommonInterface.DoubleClick2Location(this.m_dgHostDesignInput.Rows[this.m_dgHostDesignInput.SelectedRows[0].Index].Tag as DbOpeningBase, m_commandUIDocument);
            }
        }
        #endregion


        #region 关闭窗体

        /// <summary>
        /// 关闭窗体
        /// </summary>
        void ButtonCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region 改变大小刷新表格宽度
        /// <summary>
        /// 改变大小刷新表格宽度
        /// </summary>
        void OpeningCheckReportFormResize(object sender, EventArgs e)
        {
            FormWidthColumn();
        }
        #endregion


        /// <summary>
        /// Win32 SendMessage, imported through its ANSI entry point; used only by
        /// ReleaseRevitFocus.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        #region 清空选择并交还焦点
        /// <summary>
        /// 清空选择集,将焦点交还给主界面并发送ESC
        /// </summary>
        void ReleaseRevitFocus()
        {
            // Setting an empty list clears the Revit selection, and the view is then refreshed to
            // show it.
            List<Element> lstEleResult = new List<Element>();
            Assist.RevitVersionFuncs.SetSelection(m_commandUIDocument.Selection, lstEleResult);
            m_commandUIDocument.RefreshActiveView();

            // Standard Win32 values: the Escape virtual key, the key-down flag (0), the key-up
            // flag, and the WM_SETFOCUS message.
            int VK_ESCAPE = 27;
            int KEYEVENTF_KEYDOWN = 0;
            int KEYEVENTF_KEYUP = 2;
            int WM_SETFOCUS = 7;

            // Focus goes back to Revit first, so the Escape press and release that follow are sent
            // to Revit rather than to this form.
            SendMessage(hWnd_Revit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYDOWN, 0);
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYUP, 0);
        }
        #endregion

        #region 关闭窗体传递数据给主界面
        /// <summary>
        /// 关闭
        /// </summary>
        void OpeningCheckReportFormFormClosed(object sender, FormClosedEventArgs e)
        {
            // Stores the window position as X and Y attributes on the root element, and creates
            // the file with a declaration and a "root" element if it does not exist yet.
            System.Xml.XmlDocument xd = new System.Xml.XmlDocument();

            if (File.Exists(sPath))
            {
                // The reader is closed before Save so the same file can be written over, and also
                // when Load throws.
                using (var reader = System.Xml.XmlReader.Create(sPath, new System.Xml.XmlReaderSettings() { IgnoreComments = true }))
                {
                    xd.Load(reader);
                }

                XmlElement xeRoot = xd.DocumentElement;

                xeRoot.SetAttribute("X", this.Location.X.ToString());
                xeRoot.SetAttribute("Y", this.Location.Y.ToString());
            }
            else
            {
                XmlDeclaration xmldecl = xd.CreateXmlDeclaration("1.0", "UTF-8", null);
                xd.AppendChild(xmldecl);
                XmlElement xeRoot = xd.CreateElement("root");
                xd.AppendChild(xeRoot);

                xeRoot.SetAttribute("X", this.Location.X.ToString());
                xeRoot.SetAttribute("Y", this.Location.Y.ToString());


            }

            xd.Save(sPath);
            // Set before ReleaseRevitFocus, so it is already true while focus is handed back.
            m_bFormClose = true;

            ReleaseRevitFocus();
        }
        #endregion

        #region ESC关闭窗体
        //ESC关闭窗体
        void OpeningCheckReportFormKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // KeyPreview is on, so Escape reaches this form-level handler even when the grid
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
        #endregion

        /// <summary> 
        /// 清理所有正在使用的资源。 
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            // Frees designer components only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpeningCheckReportForm));
            this.panelButton = new System.Windows.Forms.Panel();
            this.buttonShrink = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.panelMid = new System.Windows.Forms.Panel();
            this.m_dgHostDesignInput = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelButton.SuspendLayout();
            this.panelMid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgHostDesignInput)).BeginInit();
            this.SuspendLayout();
            // 
            // panelButton
            // 
            this.panelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panelButton.Controls.Add(this.buttonShrink);
            this.panelButton.Controls.Add(this.buttonClose);
            this.panelButton.Location = new System.Drawing.Point(893, 331);
            this.panelButton.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(255, 39);
            this.panelButton.TabIndex = 7;
            // 
            // buttonShrink
            // 
            this.buttonShrink.Location = new System.Drawing.Point(187, 2);
            this.buttonShrink.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonShrink.Name = "buttonShrink";
            this.buttonShrink.Size = new System.Drawing.Size(45, 32);
            this.buttonShrink.TabIndex = 3;
            this.buttonShrink.Text = "<";
            this.buttonShrink.UseVisualStyleBackColor = true;
            this.buttonShrink.Click += new System.EventHandler(this.ScaleDetails);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(80, 2);
            this.buttonClose.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 32);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "关 闭";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
            // 
            // panelMid
            // 
            this.panelMid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMid.Controls.Add(this.m_dgHostDesignInput);
            this.panelMid.Location = new System.Drawing.Point(-1, 1);
            this.panelMid.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelMid.Name = "panelMid";
            this.panelMid.Size = new System.Drawing.Size(1149, 322);
            this.panelMid.TabIndex = 8;
            // 
            // m_dgHostDesignInput
            // 
            this.m_dgHostDesignInput.AllowUserToAddRows = false;
            this.m_dgHostDesignInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_dgHostDesignInput.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgHostDesignInput.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5,
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8,
            this.dataGridViewTextBoxColumn9,
            this.dataGridViewTextBoxColumn10,
            this.dataGridViewTextBoxColumn11,
            this.dataGridViewTextBoxColumn12});
            this.m_dgHostDesignInput.Location = new System.Drawing.Point(0, 0);
            this.m_dgHostDesignInput.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.m_dgHostDesignInput.Name = "m_dgHostDesignInput";
            this.m_dgHostDesignInput.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.m_dgHostDesignInput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_dgHostDesignInput.Size = new System.Drawing.Size(1149, 319);
            this.m_dgHostDesignInput.TabIndex = 4;
            this.m_dgHostDesignInput.TabStop = false;
            this.m_dgHostDesignInput.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DgHostDesignInputCellDoubleClick);
            this.m_dgHostDesignInput.SelectionChanged += new System.EventHandler(this.MDgHostDesignInputSelectionChanged);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "页码";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 30;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "序号";
            this.Column2.Name = "Column2";
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column2.Width = 30;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "X向";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 35;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Y向";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Width = 35;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "主体名称";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Width = 80;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.HeaderText = "开洞类型";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.Width = 80;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.HeaderText = "大小(楼层)";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.Width = 120;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.HeaderText = "管线设备";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn10
            // 
            this.dataGridViewTextBoxColumn10.HeaderText = "开洞族";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn11
            // 
            this.dataGridViewTextBoxColumn11.HeaderText = "设计日期";
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            this.dataGridViewTextBoxColumn11.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn12
            // 
            this.dataGridViewTextBoxColumn12.HeaderText = "备注";
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            this.dataGridViewTextBoxColumn12.ReadOnly = true;
            // 
            // OpeningCheckReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(1152, 371);
            this.Controls.Add(this.panelMid);
            this.Controls.Add(this.panelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "OpeningCheckReportForm";
            this.Text = "开洞数据";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OpeningCheckReportFormFormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OpeningCheckReportFormKeyDown);
            this.Resize += new System.EventHandler(this.OpeningCheckReportFormResize);
            this.panelButton.ResumeLayout(false);
            this.panelMid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgHostDesignInput)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Win32 keybd_event, used to simulate the Escape key press and release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "keybd_event")]
        private static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        #region 变量

        /// <summary>
        /// 开洞GUID
        /// </summary>
        public static readonly Guid strOPGuid = new Guid("e99a3035-b5cf-49ec-9913-fbe618eda24a");

        /// <summary>
        /// 表单是否关闭
        /// </summary>
        public bool m_bFormClose = false;

        /// <summary>
        /// 窗体位置文件路径
        /// </summary>
        string sPath;
        #endregion




    }
}
