namespace EFUnlock;

partial class AboutForm
{
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.Label labelVersion;
    private System.Windows.Forms.Button btnClose;

    #region Windows 窗体设计器生成的代码

    /// <summary>
    ///     设计器支持所需的方法 - 不要修改
    ///     使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        labelName = new System.Windows.Forms.Label();
        labelVersion = new System.Windows.Forms.Label();
        btnClose = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // labelName
        // 
        labelName.AutoSize = true;
        labelName.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 12F, System.Drawing.FontStyle.Bold);
        labelName.Location = new System.Drawing.Point(18, 15);
        labelName.Name = @"labelName";
        labelName.Text = @"EFUnlock";
        // 
        // labelVersion
        // 
        labelVersion.AutoSize = true;
        labelVersion.Location = new System.Drawing.Point(18, 45);
        labelVersion.Name = @"labelVersion";
        // 
        // btnClose
        // 
        btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
        btnClose.Location = new System.Drawing.Point(137, 75);
        btnClose.Name = @"btnClose";
        btnClose.Size = new System.Drawing.Size(75, 25);
        btnClose.TabIndex = 0;
        btnClose.Text = @"确定";
        // 
        // AboutForm
        // 
        AcceptButton = btnClose;
        ClientSize = new System.Drawing.Size(224, 112);
        Controls.Add(labelName);
        Controls.Add(labelVersion);
        Controls.Add(btnClose);
        Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = @"AboutForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = @"关于";
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
