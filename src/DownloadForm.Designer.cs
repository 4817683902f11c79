namespace EFUnlock;

partial class DownloadForm
{
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Label labelProgress;

    #region Windows 窗体设计器生成的代码

    /// <summary>
    ///     设计器支持所需的方法 - 不要修改
    ///     使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        progressBar = new System.Windows.Forms.ProgressBar();
        labelProgress = new System.Windows.Forms.Label();
        SuspendLayout();
        // 
        // progressBar
        // 
        progressBar.Location = new System.Drawing.Point(12, 12);
        progressBar.Name = @"progressBar";
        progressBar.Size = new System.Drawing.Size(300, 23);
        // 
        // labelProgress
        // 
        labelProgress.AutoSize = true;
        labelProgress.Location = new System.Drawing.Point(12, 42);
        labelProgress.Name = @"labelProgress";
        labelProgress.Text = @"正在下载...";
        // 
        // DownloadForm
        // 
        ClientSize = new System.Drawing.Size(324, 70);
        Controls.Add(progressBar);
        Controls.Add(labelProgress);
        Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = @"DownloadForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = @"下载更新";
        Shown += DownloadForm_Shown;
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
