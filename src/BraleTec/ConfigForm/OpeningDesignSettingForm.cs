/*
 * Edits the shared opening settings in OpeningProfileBase.PublicPageData. The load handler copies
 * them into the controls, and the two change handlers keep each dependent input enabled only while
 * its switch is on. The OK handler checks that both numeric texts parse, writes every control back
 * into the same settings object, saves it with SaveXMLData and closes with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using HYOpeningCommon.OpeningProfile;

namespace BraleTec.ConfigForm
{
    /// <summary>
    /// 开口设置对话框：编号前缀、圆形洞口转矩形、合并距离与开口标高，确定后保存到用户配置文件
    /// </summary>
    public partial class OpeningDesignSettingForm : Form
    {
        public OpeningDesignSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载当前设置；其他标高列表由调用者在显示前填入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpeningDesignSettingForm_Load(object sender, EventArgs e)
        {
            PublicPageSettings data = OpeningProfileBase.PublicPageData;
            // A stored prefix that is null or missing from the list falls back to the first item.
            int nPoleType = cmbPoleType.Items.IndexOf(data.strPoleType ?? string.Empty);
            cmbPoleType.SelectedIndex = nPoleType < 0 ? 0 : nPoleType;
            chkTrans.Checked = data.checkTrans == 1;
            txtTransValue.Text = data.transValue;
            txtCombineTolerance.Text = data.combineTolerance;
            // checkLevel 1 selects the new-level option, 2 the other-level option, and any other
            // value the host-level option.
            if (data.checkLevel == 1)
            {
                rbNewLevel.Checked = true;
            }
            else if (data.checkLevel == 2)
            {
                rbOtherLevel.Checked = true;
            }
            else
            {
                rbHostLevel.Checked = true;
            }
            // When the saved level name is not among the items, the combo keeps whatever selection
            // it already had.
            int nLevel = cmbOtherLevel.Items.IndexOf(data.strSelLevel ?? string.Empty);
            if (nLevel >= 0)
            {
                cmbOtherLevel.SelectedIndex = nLevel;
            }
            // Set here as well as in the change handlers, because assigning Checked its current
            // value raises no CheckedChanged event.
            txtTransValue.Enabled = chkTrans.Checked;
            cmbOtherLevel.Enabled = rbOtherLevel.Checked;
        }

        /// <summary>
        /// 圆形洞口转矩形勾选变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkTrans_CheckedChanged(object sender, EventArgs e)
        {
            txtTransValue.Enabled = chkTrans.Checked;
        }

        /// <summary>
        /// 其他标高选中时才可选标高
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbOtherLevel_CheckedChanged(object sender, EventArgs e)
        {
            cmbOtherLevel.Enabled = rbOtherLevel.Checked;
        }

        /// <summary>
        /// 确定：写回设置并保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dValue;
            // Both texts must parse as numbers even when the conversion box is unchecked; the
            // parsed value is discarded and the texts themselves are stored.
            if (!double.TryParse(txtTransValue.Text, out dValue) || !double.TryParse(txtCombineTolerance.Text, out dValue))
            {
                MessageBox.Show("请输入数值。", "开口设置");
                return;
            }

            PublicPageSettings data = OpeningProfileBase.PublicPageData;
            data.strPoleType = cmbPoleType.Text;
            data.checkTrans = chkTrans.Checked ? 1 : 0;
            data.transValue = txtTransValue.Text;
            data.combineTolerance = txtCombineTolerance.Text;
            // Encodes the radio choice as 0 host, 1 new, 2 other, the same codes the load handler
            // reads.
            data.checkLevel = rbHostLevel.Checked ? 0 : (rbNewLevel.Checked ? 1 : 2);
            data.strSelLevel = cmbOtherLevel.Text;
            OpeningProfileBase.SaveXMLData();

            // Setting DialogResult closes the modal dialog; a failed parse above returns early and
            // leaves it open.
            this.DialogResult = DialogResult.OK;
        }
    }
}
