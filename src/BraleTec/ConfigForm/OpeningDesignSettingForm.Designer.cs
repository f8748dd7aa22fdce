namespace BraleTec.ConfigForm
{
    partial class OpeningDesignSettingForm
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
            this.labelPoleType = new System.Windows.Forms.Label();
            this.cmbPoleType = new System.Windows.Forms.ComboBox();
            this.chkTrans = new System.Windows.Forms.CheckBox();
            this.labelTransValue = new System.Windows.Forms.Label();
            this.txtTransValue = new System.Windows.Forms.TextBox();
            this.labelCombineTolerance = new System.Windows.Forms.Label();
            this.txtCombineTolerance = new System.Windows.Forms.TextBox();
            this.groupBoxLevel = new System.Windows.Forms.GroupBox();
            this.rbHostLevel = new System.Windows.Forms.RadioButton();
            this.rbNewLevel = new System.Windows.Forms.RadioButton();
            this.rbOtherLevel = new System.Windows.Forms.RadioButton();
            this.cmbOtherLevel = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBoxLevel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPoleType
            // 
            this.labelPoleType.AutoSize = true;
            this.labelPoleType.Location = new System.Drawing.Point(12, 15);
            this.labelPoleType.Name = "labelPoleType";
            this.labelPoleType.Size = new System.Drawing.Size(89, 12);
            this.labelPoleType.TabIndex = 0;
            this.labelPoleType.Text = "编号前缀(专业):";
            // 
            // cmbPoleType
            // 
            this.cmbPoleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPoleType.FormattingEnabled = true;
            this.cmbPoleType.Items.AddRange(new object[] {
            "主水",
            "暖通",
            "电气",
            "建筑",
            "结构"});
            this.cmbPoleType.Location = new System.Drawing.Point(130, 12);
            this.cmbPoleType.Name = "cmbPoleType";
            this.cmbPoleType.Size = new System.Drawing.Size(120, 20);
            this.cmbPoleType.TabIndex = 1;
            // 
            // chkTrans
            // 
            this.chkTrans.AutoSize = true;
            this.chkTrans.Location = new System.Drawing.Point(14, 44);
            this.chkTrans.Name = "chkTrans";
            this.chkTrans.Size = new System.Drawing.Size(108, 16);
            this.chkTrans.TabIndex = 2;
            this.chkTrans.Text = "圆形洞口转矩形";
            this.chkTrans.UseVisualStyleBackColor = true;
            this.chkTrans.CheckedChanged += new System.EventHandler(this.chkTrans_CheckedChanged);
            // 
            // labelTransValue
            // 
            this.labelTransValue.AutoSize = true;
            this.labelTransValue.Location = new System.Drawing.Point(32, 70);
            this.labelTransValue.Name = "labelTransValue";
            this.labelTransValue.Size = new System.Drawing.Size(83, 12);
            this.labelTransValue.TabIndex = 3;
            this.labelTransValue.Text = "直径不小于(mm):";
            // 
            // txtTransValue
            // 
            this.txtTransValue.Location = new System.Drawing.Point(130, 67);
            this.txtTransValue.Name = "txtTransValue";
            this.txtTransValue.Size = new System.Drawing.Size(120, 21);
            this.txtTransValue.TabIndex = 4;
            // 
            // labelCombineTolerance
            // 
            this.labelCombineTolerance.AutoSize = true;
            this.labelCombineTolerance.Location = new System.Drawing.Point(12, 99);
            this.labelCombineTolerance.Name = "labelCombineTolerance";
            this.labelCombineTolerance.Size = new System.Drawing.Size(83, 12);
            this.labelCombineTolerance.TabIndex = 5;
            this.labelCombineTolerance.Text = "合并距离(mm):";
            // 
            // txtCombineTolerance
            // 
            this.txtCombineTolerance.Location = new System.Drawing.Point(130, 96);
            this.txtCombineTolerance.Name = "txtCombineTolerance";
            this.txtCombineTolerance.Size = new System.Drawing.Size(120, 21);
            this.txtCombineTolerance.TabIndex = 6;
            // 
            // groupBoxLevel
            // 
            this.groupBoxLevel.Controls.Add(this.rbHostLevel);
            this.groupBoxLevel.Controls.Add(this.rbNewLevel);
            this.groupBoxLevel.Controls.Add(this.rbOtherLevel);
            this.groupBoxLevel.Controls.Add(this.cmbOtherLevel);
            this.groupBoxLevel.Location = new System.Drawing.Point(12, 128);
            this.groupBoxLevel.Name = "groupBoxLevel";
            this.groupBoxLevel.Size = new System.Drawing.Size(238, 100);
            this.groupBoxLevel.TabIndex = 7;
            this.groupBoxLevel.TabStop = false;
            this.groupBoxLevel.Text = "开口标高";
            // 
            // rbHostLevel
            // 
            this.rbHostLevel.AutoSize = true;
            this.rbHostLevel.Checked = true;
            this.rbHostLevel.Location = new System.Drawing.Point(14, 20);
            this.rbHostLevel.Name = "rbHostLevel";
            this.rbHostLevel.Size = new System.Drawing.Size(71, 16);
            this.rbHostLevel.TabIndex = 0;
            this.rbHostLevel.TabStop = true;
            this.rbHostLevel.Text = "宿主标高";
            this.rbHostLevel.UseVisualStyleBackColor = true;
            // 
            // rbNewLevel
            // 
            this.rbNewLevel.AutoSize = true;
            this.rbNewLevel.Location = new System.Drawing.Point(14, 44);
            this.rbNewLevel.Name = "rbNewLevel";
            this.rbNewLevel.Size = new System.Drawing.Size(71, 16);
            this.rbNewLevel.TabIndex = 1;
            this.rbNewLevel.Text = "新建标高";
            this.rbNewLevel.UseVisualStyleBackColor = true;
            // 
            // rbOtherLevel
            // 
            this.rbOtherLevel.AutoSize = true;
            this.rbOtherLevel.Location = new System.Drawing.Point(14, 68);
            this.rbOtherLevel.Name = "rbOtherLevel";
            this.rbOtherLevel.Size = new System.Drawing.Size(71, 16);
            this.rbOtherLevel.TabIndex = 2;
            this.rbOtherLevel.Text = "其他标高";
            this.rbOtherLevel.UseVisualStyleBackColor = true;
            this.rbOtherLevel.CheckedChanged += new System.EventHandler(this.rbOtherLevel_CheckedChanged);
            // 
            // cmbOtherLevel
            // 
            this.cmbOtherLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOtherLevel.FormattingEnabled = true;
            this.cmbOtherLevel.Location = new System.Drawing.Point(100, 66);
            this.cmbOtherLevel.Name = "cmbOtherLevel";
            this.cmbOtherLevel.Size = new System.Drawing.Size(126, 20);
            this.cmbOtherLevel.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(94, 238);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(175, 238);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // OpeningDesignSettingForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(262, 273);
            this.Controls.Add(this.labelPoleType);
            this.Controls.Add(this.cmbPoleType);
            this.Controls.Add(this.chkTrans);
            this.Controls.Add(this.labelTransValue);
            this.Controls.Add(this.txtTransValue);
            this.Controls.Add(this.labelCombineTolerance);
            this.Controls.Add(this.txtCombineTolerance);
            this.Controls.Add(this.groupBoxLevel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpeningDesignSettingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "开口设置";
            this.Load += new System.EventHandler(this.OpeningDesignSettingForm_Load);
            this.groupBoxLevel.ResumeLayout(false);
            this.groupBoxLevel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelPoleType;
        private System.Windows.Forms.ComboBox cmbPoleType;
        private System.Windows.Forms.CheckBox chkTrans;
        private System.Windows.Forms.Label labelTransValue;
        private System.Windows.Forms.TextBox txtTransValue;
        private System.Windows.Forms.Label labelCombineTolerance;
        private System.Windows.Forms.TextBox txtCombineTolerance;
        private System.Windows.Forms.GroupBox groupBoxLevel;
        private System.Windows.Forms.RadioButton rbHostLevel;
        private System.Windows.Forms.RadioButton rbNewLevel;
        private System.Windows.Forms.RadioButton rbOtherLevel;
        /// <summary>
        /// 其他标高（由调用者填入当前项目的标高）
        /// </summary>
        public System.Windows.Forms.ComboBox cmbOtherLevel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
