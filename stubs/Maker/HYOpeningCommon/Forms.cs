// Stand-in for the maker's library HYOpeningCommon: base form with a saved position, and the opening XML path dialog (HYOpeningCommon.Public).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using HYOpeningCommon.DataEnum;
using WelviVio.LIB;

namespace HYOpeningCommon.Public
{
    /// <summary>报表窗体基类：按 XML 文件中保存的位置摆放窗体</summary>
    public class ConfigDataBaseForm : Form
    {
        /// <summary>
        /// 读取 xmlPath 根节点上保存的窗体位置（positionX/positionY 或 X/Y），有则手动定位窗体。
        /// </summary>
        public void SetFormLocation(string xmlPath)
        {
            if (string.IsNullOrEmpty(xmlPath) || !File.Exists(xmlPath))
            {
                return;
            }
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(xmlPath);
                XmlElement root = xml.DocumentElement;
                string x = root.HasAttribute("positionX") ? root.GetAttribute("positionX") : root.GetAttribute("X");
                string y = root.HasAttribute("positionY") ? root.GetAttribute("positionY") : root.GetAttribute("Y");
                int nX, nY;
                if (int.TryParse(x, out nX) && int.TryParse(y, out nY))
                {
                    StartPosition = FormStartPosition.Manual;
                    Location = new Point(nX, nY);
                }
            }
            catch (XmlException)
            {
            }
        }
    }

    /// <summary>开洞数据文件路径对话框</summary>
    public class SelecteXmlPathForm : Form
    {
        /// <summary>路径文本框</summary>
        public TextBox m_txtPath;
        /// <summary>浏览按钮</summary>
        public Button m_btnBrowse;
        /// <summary>确定按钮</summary>
        public Button m_btnOK;
        /// <summary>取消按钮</summary>
        public Button m_btnCancel;
        private Label m_lblPath;
        private System.ComponentModel.IContainer components = null;

        private ESelecteXmlPathForm m_eMode;
        private string m_strXmlPathName;

        /// <summary>选定的文件路径：初始为最近一次导出的路径，否则为用户目录下的默认文件</summary>
        public string XmlPathName { get { return m_strXmlPathName; } }

        public SelecteXmlPathForm(ESelecteXmlPathForm mode)
        {
            InitializeComponent();
            m_eMode = mode;
            m_strXmlPathName = GetLastExportPath();
            m_txtPath.Text = m_strXmlPathName;
            Text = mode == ESelecteXmlPathForm.OpeningCheck ? "选择开洞数据文件" : "保存开洞数据文件";
        }

        /// <summary>最近一次导出的路径（用户目录 ExportConfigExcelPath.xml 的 ExportSavePath 节点）</summary>
        private static string GetLastExportPath()
        {
            string file = Path.Combine(Product.UserDataLocation, "ExportConfigExcelPath.xml");
            if (File.Exists(file))
            {
                try
                {
                    XmlDocument xml = new XmlDocument();
                    xml.Load(file);
                    XmlNode node = xml.SelectSingleNode("ExportSavePath");
                    if (node != null && !string.IsNullOrEmpty(node.InnerText.Trim()))
                    {
                        return node.InnerText.Trim();
                    }
                }
                catch (XmlException)
                {
                }
            }
            return Product.UserDataLocation + "OpeningData.xml";
        }

        private void m_btnBrowse_Click(object sender, EventArgs e)
        {
            FileDialog dialog = m_eMode == ESelecteXmlPathForm.OpeningCheck ? (FileDialog)new OpenFileDialog() : new SaveFileDialog();
            using (dialog)
            {
                dialog.Filter = "开洞数据文件(*.xml)|*.xml";
                if (!string.IsNullOrEmpty(m_txtPath.Text))
                {
                    dialog.FileName = Path.GetFileName(m_txtPath.Text);
                    string dir = Path.GetDirectoryName(m_txtPath.Text);
                    if (Directory.Exists(dir))
                    {
                        dialog.InitialDirectory = dir;
                    }
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_txtPath.Text = dialog.FileName;
                }
            }
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            string path = m_txtPath.Text.Trim();
            if (path.Length == 0)
            {
                MessageBox.Show(this, "请选择文件路径！", Text);
                return;
            }
            if (m_eMode == ESelecteXmlPathForm.OpeningCheck && !File.Exists(path))
            {
                MessageBox.Show(this, "文件不存在！", Text);
                return;
            }
            m_strXmlPathName = path;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_lblPath = new System.Windows.Forms.Label();
            this.m_txtPath = new System.Windows.Forms.TextBox();
            this.m_btnBrowse = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblPath
            // 
            this.m_lblPath.AutoSize = true;
            this.m_lblPath.Location = new System.Drawing.Point(12, 17);
            this.m_lblPath.Name = "m_lblPath";
            this.m_lblPath.Size = new System.Drawing.Size(65, 12);
            this.m_lblPath.Text = "文件路径：";
            // 
            // m_txtPath
            // 
            this.m_txtPath.Location = new System.Drawing.Point(83, 13);
            this.m_txtPath.Name = "m_txtPath";
            this.m_txtPath.Size = new System.Drawing.Size(300, 21);
            this.m_txtPath.TabIndex = 0;
            // 
            // m_btnBrowse
            // 
            this.m_btnBrowse.Location = new System.Drawing.Point(389, 12);
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.Size = new System.Drawing.Size(60, 23);
            this.m_btnBrowse.TabIndex = 1;
            this.m_btnBrowse.Text = "浏览...";
            this.m_btnBrowse.UseVisualStyleBackColor = true;
            this.m_btnBrowse.Click += new System.EventHandler(this.m_btnBrowse_Click);
            // 
            // m_btnOK
            // 
            this.m_btnOK.Location = new System.Drawing.Point(293, 48);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 2;
            this.m_btnOK.Text = "确定";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(374, 48);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 3;
            this.m_btnCancel.Text = "取消";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // SelecteXmlPathForm
            // 
            this.AcceptButton = this.m_btnOK;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(461, 83);
            this.Controls.Add(this.m_lblPath);
            this.Controls.Add(this.m_txtPath);
            this.Controls.Add(this.m_btnBrowse);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelecteXmlPathForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "开洞数据文件";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
