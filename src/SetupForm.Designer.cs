namespace EFUnlock;

partial class SetupForm
{
    private System.Windows.Forms.Label labelPath;
    private System.Windows.Forms.TextBox txtGamePath;
    private System.Windows.Forms.Button btnBrowse;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;

    #region Windows 窗体设计器生成的代码

    /// <summary>
    ///     设计器支持所需的方法 - 不要修改
    ///     使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        labelPath = new System.Windows.Forms.Label();
        txtGamePath = new System.Windows.Forms.TextBox();
        btnBrowse = new System.Windows.Forms.Button();
        btnOk = new System.Windows.Forms.Button();
        btnCancel = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // labelPath
        // 
        labelPath.AutoSize = true;
        labelPath.Location = new System.Drawing.Point(12, 15);
        labelPath.Name = @"labelPath";
        labelPath.Text = @"游戏路径:";
        // 
        // txtGamePath
        // 
        txtGamePath.Location = new System.Drawing.Point(80, 12);
        txtGamePath.Name = @"txtGamePath";
        txtGamePath.Size = new System.Drawing.Size(260, 23);
        txtGamePath.TabIndex = 0;
        // 
        // btnBrowse
        // 
        btnBrowse.Location = new System.Drawing.Point(346, 11);
        btnBrowse.Name = @"btnBrowse";
        btnBrowse.Size = new System.Drawing.Size(60, 25);
        btnBrowse.TabIndex = 1;
        btnBrowse.Text = @"浏览";
        btnBrowse.Click += btnBrowse_Click;
        // 
        // btnOk
        // 
        btnOk.Location = new System.Drawing.Point(250, 50);
        btnOk.Name = @"btnOk";
        btnOk.Size = new System.Drawing.Size(75, 25);
        btnOk.TabIndex = 2;
        btnOk.Text = @"确定";
        btnOk.Click += btnOk_Click;
        // 
        // btnCancel
        // 
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Location = new System.Drawing.Point(331, 50);
        btnCancel.Name = @"btnCancel";
        btnCancel.Size = new System.Drawing.Size(75, 25);
        btnCancel.TabIndex = 3;
        btnCancel.Text = @"取消";
        // 
        // SetupForm
        // 
        AcceptButton = btnOk;
        CancelButton = btnCancel;
        ClientSize = new System.Drawing.Size(418, 87);
        Controls.Add(labelPath);
        Controls.Add(txtGamePath);
        Controls.Add(btnBrowse);
        Controls.Add(btnOk);
        Controls.Add(btnCancel);
        Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = @"SetupForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = @"设置游戏路径";
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
