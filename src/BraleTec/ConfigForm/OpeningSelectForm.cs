using System.Windows.Forms;

namespace BraleTec.ConfigForm
{
    /// <summary>
    /// 选择范围对话框：对象 / 框选 / 标高 / 项目，确定返回 DialogResult.OK
    /// </summary>
    public partial class OpeningSelectForm : Form
    {
        public OpeningSelectForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 是否按对象选择
        /// </summary>
        public bool IsSelectObjects
        {
            get { return rbObject.Checked; }
            set { rbObject.Checked = value; }
        }

        /// <summary>
        /// 是否按标高选择
        /// </summary>
        public bool IsSelectLevel
        {
            get { return rbLevel.Checked; }
        }

        /// <summary>
        /// 是否框选
        /// </summary>
        public bool IsSelectBox
        {
            get { return rbBox.Checked; }
        }

        /// <summary>
        /// 是否选择整个项目
        /// </summary>
        public bool IsSelectProject
        {
            get { return rbProject.Checked; }
        }
    }
}
