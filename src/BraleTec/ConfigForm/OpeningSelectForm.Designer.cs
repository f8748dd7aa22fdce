namespace BraleTec.ConfigForm
{
    partial class OpeningSelectForm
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
            this.groupBoxRange = new System.Windows.Forms.GroupBox();
            this.rbObject = new System.Windows.Forms.RadioButton();
            this.rbBox = new System.Windows.Forms.RadioButton();
            this.rbLevel = new System.Windows.Forms.RadioButton();
            this.rbProject = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBoxRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxRange
            // 
            this.groupBoxRange.Controls.Add(this.rbObject);
            this.groupBoxRange.Controls.Add(this.rbBox);
            this.groupBoxRange.Controls.Add(this.rbLevel);
            this.groupBoxRange.Controls.Add(this.rbProject);
            this.groupBoxRange.Location = new System.Drawing.Point(12, 12);
            this.groupBoxRange.Name = "groupBoxRange";
            this.groupBoxRange.Size = new System.Drawing.Size(200, 78);
            this.groupBoxRange.TabIndex = 0;
            this.groupBoxRange.TabStop = false;
            this.groupBoxRange.Text = "选择范围";
            // 
            // rbObject
            // 
            this.rbObject.AutoSize = true;
            this.rbObject.Checked = true;
            this.rbObject.Location = new System.Drawing.Point(20, 22);
            this.rbObject.Name = "rbObject";
            this.rbObject.Size = new System.Drawing.Size(47, 16);
            this.rbObject.TabIndex = 0;
            this.rbObject.TabStop = true;
            this.rbObject.Text = "对象";
            this.rbObject.UseVisualStyleBackColor = true;
            // 
            // rbBox
            // 
            this.rbBox.AutoSize = true;
            this.rbBox.Location = new System.Drawing.Point(110, 22);
            this.rbBox.Name = "rbBox";
            this.rbBox.Size = new System.Drawing.Size(47, 16);
            this.rbBox.TabIndex = 1;
            this.rbBox.Text = "框选";
            this.rbBox.UseVisualStyleBackColor = true;
            // 
            // rbLevel
            // 
            this.rbLevel.AutoSize = true;
            this.rbLevel.Location = new System.Drawing.Point(20, 48);
            this.rbLevel.Name = "rbLevel";
            this.rbLevel.Size = new System.Drawing.Size(47, 16);
            this.rbLevel.TabIndex = 2;
            this.rbLevel.Text = "标高";
            this.rbLevel.UseVisualStyleBackColor = true;
            // 
            // rbProject
            // 
            this.rbProject.AutoSize = true;
            this.rbProject.Location = new System.Drawing.Point(110, 48);
            this.rbProject.Name = "rbProject";
            this.rbProject.Size = new System.Drawing.Size(47, 16);
            this.rbProject.TabIndex = 3;
            this.rbProject.Text = "项目";
            this.rbProject.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(56, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(137, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // OpeningSelectForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 135);
            this.Controls.Add(this.groupBoxRange);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpeningSelectForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择范围";
            this.groupBoxRange.ResumeLayout(false);
            this.groupBoxRange.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxRange;
        private System.Windows.Forms.RadioButton rbObject;
        private System.Windows.Forms.RadioButton rbBox;
        private System.Windows.Forms.RadioButton rbLevel;
        private System.Windows.Forms.RadioButton rbProject;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
