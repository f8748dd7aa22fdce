// Stand-in for the maker's library WelviVio.ProgressBar: a small progress form with a stop button.
using System;
using System.Windows.Forms;

namespace WelviVio.ProgressBar
{
    /// <summary>
    /// 进度条窗体
    /// </summary>
    public class ProgressBarForm : Form
    {
        /// <summary>
        /// 用户按下停止后为 true
        /// </summary>
        public bool m_stopTag;

        private System.Windows.Forms.ProgressBar m_progressBar;

        /// <summary>
        /// 停止按钮
        /// </summary>
        public Button m_btnStop;

        public ProgressBarForm(int maximum, ProgressBarStyle style, bool canStop)
        {
            InitializeComponent();
            m_progressBar.Maximum = Math.Max(maximum, 1);
            m_progressBar.Style = style;
            m_btnStop.Enabled = canStop;
        }

        /// <summary>
        /// 前进一步并处理界面消息
        /// </summary>
        public void RefreshProgressBar()
        {
            if (m_progressBar.Value < m_progressBar.Maximum)
            {
                m_progressBar.Value += 1;
            }
            Application.DoEvents();
        }

        private void m_btnStop_Click(object sender, EventArgs e)
        {
            m_stopTag = true;
        }

        private void InitializeComponent()
        {
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_btnStop = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_progressBar
            // 
            this.m_progressBar.Location = new System.Drawing.Point(12, 15);
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.Size = new System.Drawing.Size(300, 23);
            this.m_progressBar.Step = 1;
            this.m_progressBar.TabIndex = 0;
            // 
            // m_btnStop
            // 
            this.m_btnStop.Location = new System.Drawing.Point(324, 15);
            this.m_btnStop.Name = "m_btnStop";
            this.m_btnStop.Size = new System.Drawing.Size(60, 23);
            this.m_btnStop.TabIndex = 1;
            this.m_btnStop.Text = "停止";
            this.m_btnStop.UseVisualStyleBackColor = true;
            this.m_btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
            // 
            // ProgressBarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(396, 53);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_btnStop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressBarForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "进度";
            this.ResumeLayout(false);
        }
    }
}
