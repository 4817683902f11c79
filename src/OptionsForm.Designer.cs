namespace EFUnlock;

partial class OptionsForm
{
    private System.Windows.Forms.CheckBox cbAutoExit;
    private System.Windows.Forms.Button btnClose;

    #region Windows 窗体设计器生成的代码

    /// <summary>
    ///     设计器支持所需的方法 - 不要修改
    ///     使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        cbAutoExit = new System.Windows.Forms.CheckBox();
        btnClose = new System.Windows.Forms.Button();
        SuspendLayout();
        // 
        // cbAutoExit
        // 
        cbAutoExit.AutoSize = true;
        cbAutoExit.Location = new System.Drawing.Point(18, 15);
        cbAutoExit.Name = @"cbAutoExit";
        cbAutoExit.TabIndex = 0;
        cbAutoExit.Text = @"游戏退出时自动退出";
        // 
        // btnClose
        // 
        btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
        btnClose.Location = new System.Drawing.Point(137, 45);
        btnClose.Name = @"btnClose";
        btnClose.Size = new System.Drawing.Size(75, 25);
        btnClose.TabIndex = 1;
        btnClose.Text = @"确定";
        // 
        // OptionsForm
        // 
        AcceptButton = btnClose;
        ClientSize = new System.Drawing.Size(224, 82);
        Controls.Add(cbAutoExit);
        Controls.Add(btnClose);
        Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = @"OptionsForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = @"其它选项";
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
