namespace EFUnlock;

partial class AutoLoadDialog
{
    private System.Windows.Forms.Label labelTip;
    private System.Windows.Forms.Label labelPath;
    private System.Windows.Forms.Button btnCancel;

    #region Windows 窗体设计器生成的代码

    /// <summary>
    ///     设计器支持所需的方法 - 不要修改
    ///     使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        labelTip = new System.Windows.Forms.Label();
        labelPath = new System.Windows.Forms.Label();
        btnCancel = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // labelTip
        // 
        labelTip.AutoSize = true;
        labelTip.Location = new System.Drawing.Point(12, 12);
        labelTip.Name = @"labelTip";
        labelTip.Text = @"正在等待游戏启动...";
        // 
        // labelPath
        // 
        labelPath.Location = new System.Drawing.Point(12, 36);
        labelPath.Name = @"labelPath";
        labelPath.Size = new System.Drawing.Size(394, 20);
        // 
        // btnCancel
        // 
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Location = new System.Drawing.Point(331, 62);
        btnCancel.Name = @"btnCancel";
        btnCancel.Size = new System.Drawing.Size(75, 25);
        btnCancel.TabIndex = 0;
        btnCancel.Text = @"取消";
        // 
        // AutoLoadDialog
        // 
        CancelButton = btnCancel;
        ClientSize = new System.Drawing.Size(418, 99);
        Controls.Add(labelTip);
        Controls.Add(labelPath);
        Controls.Add(btnCancel);
        Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = @"AutoLoadDialog";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = @"自动加载";
        Shown += AutoLoadDialog_Shown;
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
