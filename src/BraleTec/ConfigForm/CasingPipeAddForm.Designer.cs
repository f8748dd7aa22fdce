namespace BraleTec.ConfigForm
{
    partial class CasingPipeAddForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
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
            this.labelCasingPipeType = new System.Windows.Forms.Label();
            this.cmbCasingPipeType = new System.Windows.Forms.ComboBox();
            this.labelPipeDiaType = new System.Windows.Forms.Label();
            this.cmbPipeDiaType = new System.Windows.Forms.ComboBox();
            this.groupBoxSelect = new System.Windows.Forms.GroupBox();
            this.rbSinglePipe = new System.Windows.Forms.RadioButton();
            this.rbMultiPipe = new System.Windows.Forms.RadioButton();
            this.groupBoxSelect.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCasingPipeType
            // 
            this.labelCasingPipeType.AutoSize = true;
            this.labelCasingPipeType.Location = new System.Drawing.Point(12, 15);
            this.labelCasingPipeType.Name = "labelCasingPipeType";
            this.labelCasingPipeType.Size = new System.Drawing.Size(59, 12);
            this.labelCasingPipeType.TabIndex = 0;
            this.labelCasingPipeType.Text = "套管类型:";
            // 
            // cmbCasingPipeType
            // 
            this.cmbCasingPipeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCasingPipeType.FormattingEnabled = true;
            this.cmbCasingPipeType.Location = new System.Drawing.Point(80, 12);
            this.cmbCasingPipeType.Name = "cmbCasingPipeType";
            this.cmbCasingPipeType.Size = new System.Drawing.Size(150, 20);
            this.cmbCasingPipeType.TabIndex = 1;
            this.cmbCasingPipeType.SelectedIndexChanged += new System.EventHandler(this.cmbCasingPipeType_SelectedIndexChanged);
            // 
            // labelPipeDiaType
            // 
            this.labelPipeDiaType.AutoSize = true;
            this.labelPipeDiaType.Location = new System.Drawing.Point(12, 43);
            this.labelPipeDiaType.Name = "labelPipeDiaType";
            this.labelPipeDiaType.Size = new System.Drawing.Size(59, 12);
            this.labelPipeDiaType.TabIndex = 2;
            this.labelPipeDiaType.Text = "管径类型:";
            // 
            // cmbPipeDiaType
            // 
            this.cmbPipeDiaType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPipeDiaType.FormattingEnabled = true;
            this.cmbPipeDiaType.Items.AddRange(new object[] {
            "DN",
            "De"});
            this.cmbPipeDiaType.Location = new System.Drawing.Point(80, 40);
            this.cmbPipeDiaType.Name = "cmbPipeDiaType";
            this.cmbPipeDiaType.Size = new System.Drawing.Size(150, 20);
            this.cmbPipeDiaType.TabIndex = 3;
            this.cmbPipeDiaType.SelectedIndexChanged += new System.EventHandler(this.cmbPipeDiaType_SelectedIndexChanged);
            // 
            // groupBoxSelect
            // 
            this.groupBoxSelect.Controls.Add(this.rbSinglePipe);
            this.groupBoxSelect.Controls.Add(this.rbMultiPipe);
            this.groupBoxSelect.Location = new System.Drawing.Point(12, 70);
            this.groupBoxSelect.Name = "groupBoxSelect";
            this.groupBoxSelect.Size = new System.Drawing.Size(218, 48);
            this.groupBoxSelect.TabIndex = 4;
            this.groupBoxSelect.TabStop = false;
            this.groupBoxSelect.Text = "选择方式";
            // 
            // rbSinglePipe
            // 
            this.rbSinglePipe.AutoSize = true;
            this.rbSinglePipe.Checked = true;
            this.rbSinglePipe.Location = new System.Drawing.Point(14, 20);
            this.rbSinglePipe.Name = "rbSinglePipe";
            this.rbSinglePipe.Size = new System.Drawing.Size(71, 16);
            this.rbSinglePipe.TabIndex = 0;
            this.rbSinglePipe.TabStop = true;
            this.rbSinglePipe.Text = "单根管道";
            this.rbSinglePipe.UseVisualStyleBackColor = true;
            this.rbSinglePipe.CheckedChanged += new System.EventHandler(this.rbPipe_CheckedChanged);
            // 
            // rbMultiPipe
            // 
            this.rbMultiPipe.AutoSize = true;
            this.rbMultiPipe.Location = new System.Drawing.Point(114, 20);
            this.rbMultiPipe.Name = "rbMultiPipe";
            this.rbMultiPipe.Size = new System.Drawing.Size(71, 16);
            this.rbMultiPipe.TabIndex = 1;
            this.rbMultiPipe.Text = "多根管道";
            this.rbMultiPipe.UseVisualStyleBackColor = true;
            this.rbMultiPipe.CheckedChanged += new System.EventHandler(this.rbPipe_CheckedChanged);
            // 
            // CasingPipeAddForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(242, 130);
            this.Controls.Add(this.labelCasingPipeType);
            this.Controls.Add(this.cmbCasingPipeType);
            this.Controls.Add(this.labelPipeDiaType);
            this.Controls.Add(this.cmbPipeDiaType);
            this.Controls.Add(this.groupBoxSelect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CasingPipeAddForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "布置套管";
            this.groupBoxSelect.ResumeLayout(false);
            this.groupBoxSelect.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelCasingPipeType;
        private System.Windows.Forms.ComboBox cmbCasingPipeType;
        private System.Windows.Forms.Label labelPipeDiaType;
        private System.Windows.Forms.ComboBox cmbPipeDiaType;
        private System.Windows.Forms.GroupBox groupBoxSelect;
        private System.Windows.Forms.RadioButton rbSinglePipe;
        private System.Windows.Forms.RadioButton rbMultiPipe;
    }
}
