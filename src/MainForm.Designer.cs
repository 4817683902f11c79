using static Vanara.PInvoke.Kernel32;

namespace EFUnlock;

partial class MainForm
{
    /// <summary>
    ///     必需的设计器变量。
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    
    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem menuOtherOption;
    private System.Windows.Forms.ToolStripMenuItem menuAbout;
    private System.Windows.Forms.GroupBox groupFps;
    private System.Windows.Forms.CheckBox cbEnableFpsLimit;
    private System.Windows.Forms.NumericUpDown numFpsLimit;
    private System.Windows.Forms.CheckBox cbUnlimitFps;
    private System.Windows.Forms.GroupBox groupFov;
    private System.Windows.Forms.CheckBox cbEnableFov;
    private System.Windows.Forms.NumericUpDown numFovDelta;
    private System.Windows.Forms.TrackBar trackFov;
    private System.Windows.Forms.GroupBox groupCensor;
    private System.Windows.Forms.ComboBox comboHotkey;
    private System.Windows.Forms.Label labelCurrentKey;
    private System.Windows.Forms.CheckBox cbDisableCensor;
    private System.Windows.Forms.GroupBox groupOptions;
    private System.Windows.Forms.CheckBox cbStartMinimized;
    private System.Windows.Forms.CheckBox cbAutoStart;
    private System.Windows.Forms.Button btnStartGame;
    private System.Windows.Forms.Button btnAutoLoad;
    private System.Windows.Forms.ToolTip toolTip;
    private NotifyIcon notifyIcon;
    private ContextMenuStrip trayMenu;
    private ToolStripMenuItem trayMenuExit;
    private CheckBox cbFovSmooth;

    /// <summary>
    ///     清理所有正在使用的资源。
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
    ///     设计器支持所需的方法 - 不要修改
    ///     使用代码编辑器修改此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources =
            new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        menuStrip = new System.Windows.Forms.MenuStrip();
        menuOtherOption = new System.Windows.Forms.ToolStripMenuItem();
        menuAbout = new System.Windows.Forms.ToolStripMenuItem();
        groupFps = new System.Windows.Forms.GroupBox();
        numFpsLimit = new System.Windows.Forms.NumericUpDown();
        cbUnlimitFps = new System.Windows.Forms.CheckBox();
        cbEnableFpsLimit = new System.Windows.Forms.CheckBox();
        groupFov = new System.Windows.Forms.GroupBox();
        cbFovSmooth = new System.Windows.Forms.CheckBox();
        trackFov = new System.Windows.Forms.TrackBar();
        numFovDelta = new System.Windows.Forms.NumericUpDown();
        cbEnableFov = new System.Windows.Forms.CheckBox();
        groupCensor = new System.Windows.Forms.GroupBox();
        comboHotkey = new System.Windows.Forms.ComboBox();
        labelCurrentKey = new System.Windows.Forms.Label();
        cbDisableCensor = new System.Windows.Forms.CheckBox();
        groupOptions = new System.Windows.Forms.GroupBox();
        btnStartGame = new System.Windows.Forms.Button();
        btnAutoLoad = new System.Windows.Forms.Button();
        cbStartMinimized = new System.Windows.Forms.CheckBox();
        cbAutoStart = new System.Windows.Forms.CheckBox();
        toolTip = new System.Windows.Forms.ToolTip(components);
        notifyIcon = new System.Windows.Forms.NotifyIcon(components);
        trayMenu = new System.Windows.Forms.ContextMenuStrip(components);
        trayMenuExit = new System.Windows.Forms.ToolStripMenuItem();
        menuStrip.SuspendLayout();
        groupFps.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(numFpsLimit)).BeginInit();
        groupFov.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(trackFov)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(numFovDelta)).BeginInit();
        groupCensor.SuspendLayout();
        groupOptions.SuspendLayout();
        trayMenu.SuspendLayout();
        SuspendLayout();
        // 
        // menuStrip
        // 
        menuStrip.BackColor = System.Drawing.SystemColors.ControlLight;
        menuStrip.Items.AddRange([menuOtherOption, menuAbout]);
        menuStrip.Location = new System.Drawing.Point(0, 0);
        menuStrip.Name = @"menuStrip";
        menuStrip.Size = new System.Drawing.Size(349, 25);
        menuStrip.TabIndex = 0;
        menuStrip.Text = @"menuStrip1";
        // 
        // menuOtherOption
        // 
        menuOtherOption.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, 0);
        menuOtherOption.Name = @"menuOtherOption";
        menuOtherOption.Size = new System.Drawing.Size(68, 21);
        menuOtherOption.Text = @"其它选项";
        menuOtherOption.Click += menuOtherOption_Click;
        // 
        // menuAbout
        // 
        menuAbout.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, 0);
        menuAbout.Name = @"menuAbout";
        menuAbout.Size = new System.Drawing.Size(44, 21);
        menuAbout.Text = @"关于";
        menuAbout.Click += menuAbout_Click;
        // 
        // groupFps
        // 
        groupFps.Controls.Add(numFpsLimit);
        groupFps.Controls.Add(cbUnlimitFps);
        groupFps.Controls.Add(cbEnableFpsLimit);
        groupFps.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9.75F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, 134);
        groupFps.Location = new System.Drawing.Point(12, 28);
        groupFps.Name = @"groupFps";
        groupFps.Padding = new System.Windows.Forms.Padding(15, 3, 15, 3);
        groupFps.Size = new System.Drawing.Size(325, 55);
        groupFps.TabIndex = 1;
        groupFps.TabStop = false;
        groupFps.Text = @"帧率限制";
        // 
        // numFpsLimit
        // 
        numFpsLimit.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        numFpsLimit.Location = new System.Drawing.Point(141, 21);
        numFpsLimit.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
        numFpsLimit.Name = @"numFpsLimit";
        numFpsLimit.Size = new System.Drawing.Size(164, 23);
        numFpsLimit.TabIndex = 2;
        numFpsLimit.Value = new decimal(new int[] { 144, 0, 0, 0 });
        // 
        // cbUnlimitFps
        // 
        cbUnlimitFps.AutoSize = true;
        cbUnlimitFps.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbUnlimitFps.Location = new System.Drawing.Point(75, 22);
        cbUnlimitFps.Name = @"cbUnlimitFps";
        cbUnlimitFps.Size = new System.Drawing.Size(63, 21);
        cbUnlimitFps.TabIndex = 1;
        cbUnlimitFps.Text = @"无限制";
        cbUnlimitFps.UseVisualStyleBackColor = true;
        // 
        // cbEnableFpsLimit
        // 
        cbEnableFpsLimit.AutoSize = true;
        cbEnableFpsLimit.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbEnableFpsLimit.Location = new System.Drawing.Point(18, 22);
        cbEnableFpsLimit.Name = @"cbEnableFpsLimit";
        cbEnableFpsLimit.Size = new System.Drawing.Size(51, 21);
        cbEnableFpsLimit.TabIndex = 0;
        cbEnableFpsLimit.Text = @"启用";
        cbEnableFpsLimit.UseVisualStyleBackColor = true;
        // 
        // groupFov
        // 
        groupFov.Controls.Add(cbFovSmooth);
        groupFov.Controls.Add(trackFov);
        groupFov.Controls.Add(numFovDelta);
        groupFov.Controls.Add(cbEnableFov);
        groupFov.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9.75F);
        groupFov.Location = new System.Drawing.Point(12, 89);
        groupFov.Name = @"groupFov";
        groupFov.Padding = new System.Windows.Forms.Padding(15, 3, 15, 5);
        groupFov.Size = new System.Drawing.Size(325, 85);
        groupFov.TabIndex = 2;
        groupFov.TabStop = false;
        groupFov.Text = @"视野调整";
        // 
        // cbFovSmooth
        // 
        cbFovSmooth.AutoSize = true;
        cbFovSmooth.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbFovSmooth.Location = new System.Drawing.Point(75, 23);
        cbFovSmooth.Name = @"cbFovSmooth";
        cbFovSmooth.Size = new System.Drawing.Size(51, 21);
        cbFovSmooth.TabIndex = 1;
        cbFovSmooth.Text = @"平滑";
        cbFovSmooth.UseVisualStyleBackColor = true;
        // 
        // trackFov
        // 
        trackFov.Dock = System.Windows.Forms.DockStyle.Bottom;
        trackFov.Location = new System.Drawing.Point(15, 55);
        trackFov.Maximum = 7000;
        trackFov.MaximumSize = new System.Drawing.Size(0, 25);
        trackFov.Minimum = -5000;
        trackFov.Name = @"trackFov";
        trackFov.Size = new System.Drawing.Size(295, 25);
        trackFov.TabIndex = 3;
        trackFov.TickStyle = System.Windows.Forms.TickStyle.None;
        // 
        // numFovDelta
        // 
        numFovDelta.DecimalPlaces = 2;
        numFovDelta.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        numFovDelta.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
        numFovDelta.Location = new System.Drawing.Point(141, 22);
        numFovDelta.Maximum = new decimal(new int[] { 70, 0, 0, 0 });
        numFovDelta.Minimum = new decimal(new int[] { 50, 0, 0, int.MinValue });
        numFovDelta.Name = @"numFovDelta";
        numFovDelta.Size = new System.Drawing.Size(164, 23);
        numFovDelta.TabIndex = 2;
        // 
        // cbEnableFov
        // 
        cbEnableFov.AutoSize = true;
        cbEnableFov.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbEnableFov.Location = new System.Drawing.Point(18, 23);
        cbEnableFov.Margin = new System.Windows.Forms.Padding(15, 3, 15, 3);
        cbEnableFov.Name = @"cbEnableFov";
        cbEnableFov.Size = new System.Drawing.Size(51, 21);
        cbEnableFov.TabIndex = 0;
        cbEnableFov.Text = @"启用";
        cbEnableFov.UseVisualStyleBackColor = true;
        // 
        // groupCensor
        // 
        groupCensor.Controls.Add(comboHotkey);
        groupCensor.Controls.Add(labelCurrentKey);
        groupCensor.Controls.Add(cbDisableCensor);
        groupCensor.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9.75F);
        groupCensor.Location = new System.Drawing.Point(12, 180);
        groupCensor.Name = @"groupCensor";
        groupCensor.Padding = new System.Windows.Forms.Padding(15, 3, 15, 3);
        groupCensor.Size = new System.Drawing.Size(325, 60);
        groupCensor.TabIndex = 3;
        groupCensor.TabStop = false;
        groupCensor.Text = @"虚化";
        // 
        // comboHotkey
        // 
        comboHotkey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        comboHotkey.FormattingEnabled = true;
        comboHotkey.Location = new System.Drawing.Point(141, 19);
        comboHotkey.Name = @"comboHotkey";
        comboHotkey.Size = new System.Drawing.Size(164, 27);
        comboHotkey.TabIndex = 2;
        // 
        // labelCurrentKey
        // 
        labelCurrentKey.AutoSize = true;
        labelCurrentKey.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        labelCurrentKey.Location = new System.Drawing.Point(75, 24);
        labelCurrentKey.Name = @"labelCurrentKey";
        labelCurrentKey.Size = new System.Drawing.Size(35, 17);
        labelCurrentKey.TabIndex = 1;
        labelCurrentKey.Text = @"热键:";
        // 
        // cbDisableCensor
        // 
        cbDisableCensor.AutoSize = true;
        cbDisableCensor.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbDisableCensor.Location = new System.Drawing.Point(18, 23);
        cbDisableCensor.Name = @"cbDisableCensor";
        cbDisableCensor.Size = new System.Drawing.Size(51, 21);
        cbDisableCensor.TabIndex = 0;
        cbDisableCensor.Text = @"关闭";
        cbDisableCensor.UseVisualStyleBackColor = true;
        // 
        // groupOptions
        // 
        groupOptions.Controls.Add(btnStartGame);
        groupOptions.Controls.Add(btnAutoLoad);
        groupOptions.Controls.Add(cbStartMinimized);
        groupOptions.Controls.Add(cbAutoStart);
        groupOptions.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9.75F);
        groupOptions.Location = new System.Drawing.Point(12, 246);
        groupOptions.Name = @"groupOptions";
        groupOptions.Padding = new System.Windows.Forms.Padding(15, 3, 15, 3);
        groupOptions.Size = new System.Drawing.Size(325, 70);
        groupOptions.TabIndex = 4;
        groupOptions.TabStop = false;
        groupOptions.Text = @"选项";
        // 
        // btnStartGame
        // 
        btnStartGame.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        btnStartGame.Location = new System.Drawing.Point(230, 25);
        btnStartGame.Name = @"btnStartGame";
        btnStartGame.Size = new System.Drawing.Size(75, 25);
        btnStartGame.TabIndex = 3;
        btnStartGame.Text = @"开始游戏";
        btnStartGame.UseVisualStyleBackColor = true;
        btnStartGame.Click += btnStartGame_Click;
        // 
        // btnAutoLoad
        // 
        btnAutoLoad.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        btnAutoLoad.Location = new System.Drawing.Point(141, 25);
        btnAutoLoad.Name = @"btnAutoLoad";
        btnAutoLoad.Size = new System.Drawing.Size(75, 25);
        btnAutoLoad.TabIndex = 2;
        btnAutoLoad.Text = @"自动加载";
        toolTip.SetToolTip(btnAutoLoad, @"若需要使用其他启动器开游戏时可使用此功能");
        btnAutoLoad.UseVisualStyleBackColor = true;
        btnAutoLoad.Click += btnAutoLoad_Click;
        // 
        // cbStartMinimized
        // 
        cbStartMinimized.AutoSize = true;
        cbStartMinimized.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbStartMinimized.Location = new System.Drawing.Point(18, 43);
        cbStartMinimized.Name = @"cbStartMinimized";
        cbStartMinimized.Size = new System.Drawing.Size(87, 21);
        cbStartMinimized.TabIndex = 1;
        cbStartMinimized.Text = @"启动至托盘";
        toolTip.SetToolTip(cbStartMinimized, @"下次启动时生效");
        cbStartMinimized.UseVisualStyleBackColor = true;
        // 
        // cbAutoStart
        // 
        cbAutoStart.AutoSize = true;
        cbAutoStart.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        cbAutoStart.Location = new System.Drawing.Point(18, 23);
        cbAutoStart.Name = @"cbAutoStart";
        cbAutoStart.Size = new System.Drawing.Size(75, 21);
        cbAutoStart.TabIndex = 0;
        cbAutoStart.Text = @"游戏自启";
        toolTip.SetToolTip(cbAutoStart, @"下次启动该工具时自动启动游戏");
        cbAutoStart.UseVisualStyleBackColor = true;
        // 
        // toolTip
        // 
        toolTip.AutomaticDelay = 10;
        toolTip.AutoPopDelay = 10000;
        toolTip.InitialDelay = 10;
        toolTip.ReshowDelay = 2;
        // 
        // notifyIcon
        // 
        notifyIcon.ContextMenuStrip = trayMenu;
        notifyIcon.Icon = (System.Drawing.Icon)resources.GetObject("notifyIcon.Icon");
        notifyIcon.Text = @"EFUnlock";
        notifyIcon.DoubleClick += notifyIcon_DoubleClick;
        // 
        // trayMenu
        // 
        trayMenu.Font = new System.Drawing.Font(@"Microsoft YaHei UI", 9F);
        trayMenu.Items.AddRange([trayMenuExit]);
        trayMenu.Name = @"trayMenu";
        trayMenu.Size = new System.Drawing.Size(101, 26);
        // 
        // trayMenuExit
        // 
        trayMenuExit.Name = @"trayMenuExit";
        trayMenuExit.Size = new System.Drawing.Size(100, 22);
        trayMenuExit.Text = @"退出";
        trayMenuExit.Click += trayMenuExit_Click;
        // 
        // MainForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(349, 326);
        Controls.Add(groupOptions);
        Controls.Add(groupCensor);
        Controls.Add(groupFov);
        Controls.Add(groupFps);
        Controls.Add(menuStrip);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MainMenuStrip = menuStrip;
        MaximizeBox = false;
        Name = @"MainForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = @"EFTool";
        FormClosing += MainForm_FormClosing;
        Load += MainForm_Load;
        Resize += MainForm_Resize;
        menuStrip.ResumeLayout(false);
        menuStrip.PerformLayout();
        groupFps.ResumeLayout(false);
        groupFps.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(numFpsLimit)).EndInit();
        groupFov.ResumeLayout(false);
        groupFov.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(trackFov)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(numFovDelta)).EndInit();
        groupCensor.ResumeLayout(false);
        groupCensor.PerformLayout();
        groupOptions.ResumeLayout(false);
        groupOptions.PerformLayout();
        trayMenu.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    /// <summary>
    ///     按游戏是否运行刷新启动按钮
    /// </summary>
    private void RefreshStartButtons()
    {
        btnAutoLoad.Enabled = btnStartGame.Enabled = _runtimeData.GamePid == 0;
    }

    /// <summary>
    ///     启用启动按钮
    /// </summary>
    private void EnableStartButtons()
    {
        btnAutoLoad.Enabled = btnStartGame.Enabled = true;
    }

    /// <summary>
    ///     启用或禁用帧率限制
    /// </summary>
    public bool EnableFpsLimit
    {
        get => _config.FpsLimit;
        set
        {
            cbUnlimitFps.Enabled = value;
            numFpsLimit.Enabled = !_config.FpsUnlimit && value;
            _config.FpsLimit = value;
        }
    }

    /// <summary>
    ///     启用或关闭无限帧率
    /// </summary>
    public bool UnlimitedFps
    {
        get => _config.FpsUnlimit;
        set
        {
            numFpsLimit.Enabled = !value;
            _config.FpsUnlimit = value;
        }
    }

    /// <summary>
    ///     启用或禁用视野调整
    /// </summary>
    public bool EnableFovMod
    {
        get => _config.FovMod;
        set
        {
            numFovDelta.Enabled = value;
            trackFov.Enabled = value;
            _config.FovMod = value;
        }
    }
}
