/*
 * Holds a casing type, a diameter type and a pipe selection mode in public fields that callers
 * read while the form stays open. Combo handlers copy each choice into its field. Switching the
 * selection radio records the new mode, raises m_bSelPipeTypeChange and sends Esc to the Revit
 * window so the pick in progress ends.
 */
using System;
using System.Windows.Forms;
using HYCodeBase.WinForm;
using HYOpeningCommon.DataEnum;
using HYOpeningCommon.Public;

namespace BraleTec.ConfigForm
{
    /// <summary>
    /// 布置套管（非模态）：套管类型、管径类型、单根或多根管道选择
    /// </summary>
    public partial class CasingPipeAddForm : Form
    {
        /// <summary>
        /// 选择方式：0 单根管道，1 多根管道
        /// </summary>
        public int m_nSelPipeType = 0;

        /// <summary>
        /// 管径类型（配置文件中的列名）："DN" 或 "De"
        /// </summary>
        public string m_strPipeDiaType = "DN";

        /// <summary>
        /// 套管类型
        /// </summary>
        public ECasingPipeType m_nDrivepipeType;

        /// <summary>
        /// 选择方式是否已改变（正在进行的选择已被结束）
        /// </summary>
        public bool m_bSelPipeTypeChange = false;

        /// <summary>
        /// Revit 主窗口
        /// </summary>
        private WindowHandle m_hWndRevit;

        public CasingPipeAddForm(WindowHandle hWndRevit)
        {
            InitializeComponent();
            m_hWndRevit = hWndRevit;

            // Setting SelectedIndex to 0 raises SelectedIndexChanged, so m_nDrivepipeType and
            // m_strPipeDiaType are filled by their handlers before the form is shown.
            foreach (string strName in StrCasingPipeType.m_strCasingPipeType)
            {
                cmbCasingPipeType.Items.Add(strName);
            }
            if (cmbCasingPipeType.Items.Count > 0)
            {
                cmbCasingPipeType.SelectedIndex = 0;
            }
            cmbPipeDiaType.SelectedIndex = 0;
        }

        /// <summary>
        /// 套管类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCasingPipeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list index is cast straight to the enum, so the names must be listed in the
            // enum's value order.
            m_nDrivepipeType = (ECasingPipeType)cmbCasingPipeType.SelectedIndex;
        }

        /// <summary>
        /// 管径类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPipeDiaType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Takes the list text, "DN" or "De", unchanged.
            m_strPipeDiaType = cmbPipeDiaType.Text;
        }

        /// <summary>
        /// 选择方式改变：结束正在进行的选择，命令按新方式重新选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbPipe_CheckedChanged(object sender, EventArgs e)
        {
            // Switching radios raises CheckedChanged for both buttons. The one being unchecked
            // returns here, so the change is handled once.
            if (!(sender as RadioButton).Checked)
            {
                return;
            }
            int nSelPipeType = rbMultiPipe.Checked ? 1 : 0;
            if (nSelPipeType == m_nSelPipeType)
            {
                return;
            }
            m_nSelPipeType = nSelPipeType;
            // This class never resets the flag; whoever reads it must clear it.
            m_bSelPipeTypeChange = true;
            CommonInterface.KeyEsc(m_hWndRevit.Handle);
        }
    }
}
