/*
 * Runs the main window: it wires the frame-rate, field-of-view, blur and startup controls to the
 * shared config, and it launches the game or attaches to one that is already running. Two
 * background loops start in the constructor and run until the form closes: one polls the blur
 * hotkey, and the other watches the game process and stores the window bounds. Both loops reach
 * the UI only through TryInvoke, and both stop through the shared cancellation token that
 * FormClosing cancels. Key names and key codes come from an embedded CSV that must be loaded
 * before SetupBindings fills the hotkey list.
 */
using System.Net.Http.Json;
using Diagnostics = System.Diagnostics;
using EFTool;
using EFTool.Resource;
using EFUnlock.Model;
using EFUnlock.Service;
using IO = System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Vanara.PInvoke;
using WinForms = System.Windows.Forms;
using static Vanara.PInvoke.Kernel32;
using static Vanara.PInvoke.User32;

namespace EFUnlock;

public sealed partial class MainForm : WinForms.Form
{
    /// <summary>
    ///     配置文件对象
    /// </summary>
    private readonly Config _config;
    
    /// <summary>
    ///     进程间通信服务对象
    /// </summary>
    private readonly IpcService _ipcService;

    /// <summary>
    ///     运行时数据对象
    /// </summary>
    private readonly RuntimeData _runtimeData;

    /// <summary>
    ///     游戏服务对象
    /// </summary>
    private readonly GameService _gameService;
    
    /// <summary>
    ///     共享HttpClient对象
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>
    ///     热键监听后台任务
    /// </summary>
    private readonly Task _hotkeyTask;

    /// <summary>
    ///     游戏状态更新后台任务
    /// </summary>
    private readonly Task _buttonStateTask;

    /// <summary>
    /// Set by the first NotifyAndHide, so the tray balloon shows at most once per run however often
    /// the window is minimized.
    /// </summary>
    private bool _notifyOnce;
    
    /// <summary>
    ///     按键到虚拟键码的映射字典
    /// </summary>
    private readonly Dictionary<string, int> _keyCodeMap = [];

    /// <summary>
    ///     虚拟键码到按键的映射字典(用于反向查找)
    /// </summary>
    private readonly Dictionary<int, string> _keyCodeMapReverse = [];

    /// <summary>
    ///     记录窗体非最小化状态下的位置与大小
    /// </summary>
    private Point _windowLocation;
    private Size _windowSize;

    /// <summary>
    ///     取消令牌
    /// </summary>
    private readonly CancellationTokenSource _cts = new();

    /// <summary>
    ///     构造函数
    /// </summary>
    /// <param name="config">配置文件对象</param>
    /// <param name="ipcService">进程间通信服务对象</param>
    /// <param name="runtimeData">运行时数据对象</param>
    /// <param name="gameService">游戏服务对象</param>
    /// <param name="httpClient">HTTP请求服务对象</param>
    public MainForm(Config config, IpcService ipcService, RuntimeData runtimeData, GameService gameService,
        HttpClient httpClient)
    {
        // The two key maps are filled by InitResource and used by SetupBindings and
        // OnControlEvent; the reverse map also gives the hotkey list its key-code order.
        _config = config;
        _ipcService = ipcService;
        _runtimeData = runtimeData;
        _gameService = gameService;
        _httpClient = httpClient;

        InitializeComponent();
        InitResource();

        // Both loops start before the window handle exists; TryInvoke drops their UI updates until
        // it does.
        _hotkeyTask = Task.Run(UpdateHotkey, _cts.Token);
        _buttonStateTask = Task.Run(UpdateButtonState, _cts.Token);

        // Attaches to a game already running from the configured path, so SetupBindings can see a
        // nonzero pid and disable the start buttons.
        TryOpenGameHandle();
    }

    /// <summary>
    ///     初始化
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private async void MainForm_Load(object? sender, EventArgs e)
    {
        // Seeds the saved bounds so RestoreFromTray has real values even when the form starts
        // minimized, before UpdateButtonState has recorded anything.
        _windowLocation = Location;
        _windowSize = Size;
        
        // 绑定控件
        SetupBindings();

        // 游戏自启
        if (_config.AutoStart)
            btnStartGame.PerformClick();

        // 启动至托盘
        if (_config.StartMinimized)
        {
            // Mono hangs when a minimized window recreates its handle inside Load, so the window
            // goes to the tray right after Load returns.
            await Task.Yield();
            WindowState = WinForms.FormWindowState.Minimized;
            // Minimizing also raises Resize, which calls NotifyAndHide again; the _notifyOnce flag
            // keeps this repeat harmless.
            NotifyAndHide();
        }

        // CheckVersion swallows every failure, so being offline never shows an error at startup.
        await CheckVersion();
    }

    /// <summary>
    ///     窗口关闭事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private async void MainForm_FormClosing(object? sender, WinForms.FormClosingEventArgs e)
    {
        // Order matters: save first, then cancel so that both loops leave their Task.Delay. The
        // CTS is disposed only after the loops finish, because they still read its token. The
        // first close is held back until all of this is done; the Close queued at the end runs
        // without this handler, after this close has returned.
        e.Cancel = true;
        FormClosing -= MainForm_FormClosing;
        await _config.Save();
        await _cts.CancelAsync();
        await _ipcService.OnMainFormClose();
        
        try
        {
            // Cancelled delays end the loops with OperationCanceledException, which is expected
            // here and ignored.
            await Task.WhenAll(_hotkeyTask, _buttonStateTask);
        }
        catch (OperationCanceledException)
        {
            
        }
        
        _cts.Dispose();
        BeginInvoke(Close);
    }

    /// <summary>
    ///     从嵌入式资源文件中读取对应内容
    /// </summary>
    private void InitResource()
    {
        // The resource name is the ResourcePlaceholder namespace plus the file name; the
        // null-forgiving operator assumes the CSV is embedded.
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ResourcePlaceholder).Namespace + ".virtual_key.csv")!;
        using var reader = new IO.StreamReader(stream);
        while (!reader.EndOfStream)
        {
            var row = reader.ReadLine()?.Split(',');
            // Skips any row that does not have exactly two fields or whose second field is not an
            // integer, such as a header line.
            if (row is not { Length: 2 } || !int.TryParse(row[1], out var vkCode)) continue;
            // Dictionary.Add throws on a duplicate key, so a repeated key name or a repeated code
            // in the CSV fails construction.
            _keyCodeMap.Add(row[0], vkCode);
            _keyCodeMapReverse.Add(vkCode, row[0]);
        }
    }

    /// <summary>
    ///     配置UI元素与运行时数据或配置文件的数据绑定
    /// </summary>
    private void SetupBindings()
    {
        cbEnableFpsLimit.DataBindings.Add(nameof(cbEnableFpsLimit.Checked), this, nameof(EnableFpsLimit),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);
        cbUnlimitFps.DataBindings.Add(nameof(cbUnlimitFps.Checked), this, nameof(UnlimitedFps),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);
        
        // 帧数限制输入框 (0-1000)
        numFpsLimit.DataBindings.Add(nameof(numFpsLimit.Value), _config, nameof(_config.TargetFps),
            true, WinForms.DataSourceUpdateMode.OnPropertyChanged);

        // 视野调整启用
        cbEnableFov.DataBindings.Add(nameof(cbEnableFov.Checked), this, nameof(EnableFovMod),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);
        // 视野调整平滑
        cbFovSmooth.DataBindings.Add(nameof(cbFovSmooth.Checked), _config, nameof(_config.FovSmooth),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);
        // 视野调整 滑块
        numFovDelta.DataBindings.Add(nameof(numFovDelta.Value), _config, nameof(_config.FovDelta),
            true, WinForms.DataSourceUpdateMode.OnPropertyChanged);

        // 虚化
        cbDisableCensor.DataBindings.Add(nameof(cbDisableCensor.Checked), _config, nameof(_config.NoCensor), false,
            WinForms.DataSourceUpdateMode.OnPropertyChanged);

        // 游戏自启
        cbAutoStart.DataBindings.Add(nameof(cbAutoStart.Checked), _config, nameof(_config.AutoStart),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);

        // 启动至托盘
        cbStartMinimized.DataBindings.Add(nameof(cbStartMinimized.Checked), _config, nameof(_config.StartMinimized),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);

        // These self-assignments run the property setters once, so the enabled states of the
        // dependent controls match the loaded config.
        UnlimitedFps = UnlimitedFps;
        EnableFpsLimit = EnableFpsLimit;
        EnableFovMod = EnableFovMod;

        // 虚化热键
        var keys = _keyCodeMapReverse.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value).ToArray();
        // If the saved code is not in the CSV, this yields null and the combo box shows no
        // selection.
        var selected = _keyCodeMapReverse.GetValueOrDefault(_config.NoCensorToggleKey);
        comboHotkey.Items.AddRange(keys);
        comboHotkey.SelectedItem = selected;
        comboHotkey.SelectedIndexChanged += OnControlEvent;
        // Swallowing key events keeps typing from changing the selection; the key can only be
        // picked from the list.
        comboHotkey.KeyPress += (_, e) => e.Handled = true;
        comboHotkey.KeyDown += (_, e) => e.Handled = true;
        comboHotkey.KeyUp += (_, e) => e.Handled = true;

        // 视野调整 滑块
        trackFov.ValueChanged += OnControlEvent;
        // Track units are hundredths of the FovDelta value: 12.5 becomes 1250, within the track's
        // range of -5000 to 7000. The handler is already attached, so this also writes the value
        // back into numFovDelta.
        trackFov.Value = (int)(_config.FovDelta * 100);
        numFovDelta.ValueChanged += OnControlEvent;

        // A game found by TryOpenGameHandle disables both start buttons until UpdateButtonState
        // sees the pid return to 0.
        if (_runtimeData.GamePid != 0)
            btnAutoLoad.Enabled = btnStartGame.Enabled = false;
        
        // CheckBox事件绑定
        Controls
            .OfType<WinForms.GroupBox>()
            .SelectMany(g => g.Controls.OfType<WinForms.CheckBox>())
            .ToList()
            .ForEach(cb => cb.CheckedChanged += OnCheckBoxEvent);
    }

    /// <summary>
    ///     控件变化事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void OnControlEvent(object? sender, EventArgs e)
    {
        // Only strings that came from the CSV map to a code, so an unknown item falls through
        // without changing the hotkey.
        if (sender is WinForms.ComboBox { SelectedItem: string item } && _keyCodeMap.TryGetValue(item, out var keycode))
        {
            _config.NoCensorToggleKey = keycode;
            return;
        }
        
        if (sender is WinForms.TrackBar)
        {
            // Converts track units to the delta: 1250 / 100 gives 12.5.
            numFovDelta.Value = trackFov.Value / 100m;
            return;
        }
        
        if (sender is WinForms.NumericUpDown numCtrl && numCtrl == numFovDelta)
        {
            // Detaches the track handler while syncing, so the new track value is not written back
            // into numFovDelta and cannot trigger a loop.
            trackFov.ValueChanged -= OnControlEvent;
            trackFov.Value = (int)((float)numFovDelta.Value * 100);
            trackFov.ValueChanged += OnControlEvent;
        }
    }

    /// <summary>
    ///     保存配置
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private async void OnCheckBoxEvent(object? sender, EventArgs e)
    {
        // Only checkboxes inside group boxes trigger this save. The hotkey, the numeric fields and
        // the slider are saved at close or by other saves.
        await _config.Save();
    }

    /// <summary>
    ///     菜单栏关于按钮事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void menuAbout_Click(object sender, EventArgs e)
    {
        Program.ServiceProvider.GetRequiredService<AboutForm>().ShowDialog();
    }

    /// <summary>
    ///     菜单栏扩展选项按钮事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private async void menuOtherOption_Click(object? sender, EventArgs e)
    {
        Program.ServiceProvider.GetRequiredService<OptionsForm>().ShowDialog();
        // Saves after the modal dialog returns, whatever its result.
        await _config.Save();
    }

    /// <summary>
    ///     窗口大小事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void MainForm_Resize(object sender, EventArgs e)
    {
        // Minimizing by any means sends the window to the tray.
        if (WindowState == WinForms.FormWindowState.Minimized)
            NotifyAndHide();
    }

    /// <summary>
    ///     显示托盘提示并隐藏窗口
    /// </summary>
    private void NotifyAndHide()
    {
        // 显示托盘图标并提示
        if (!_notifyOnce)
        {
            notifyIcon.Visible = true;
            notifyIcon.ShowBalloonTip(1000, @"提示", @"程序已最小化到系统托盘，双击图标可打开主界面",
                WinForms.ToolTipIcon.Info);
            _notifyOnce = true;
        }

        // 隐藏窗口及任务栏图标
        ShowInTaskbar = false;
        Hide();
    }

    /// <summary>
    ///     托盘图标双击事件处理
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void notifyIcon_DoubleClick(object? sender, EventArgs e)
    {
        RestoreFromTray();
    }
    
    public void RestoreFromTray()
    {
        // This method is public and may be called off the UI thread, so it re-runs itself on the
        // UI thread.
        if (InvokeRequired)
        {
            Invoke(RestoreFromTray);
            return;
        }

        // 恢复窗口显示状态
        WindowState = WinForms.FormWindowState.Normal;
        ShowInTaskbar = true;
        // Setting TopMost briefly brings the window in front of others; clearing it right away
        // restores normal z-order.
        TopMost = true;
        Show();
        Activate();
        TopMost = false;
        // Puts back the last Normal-state bounds that UpdateButtonState recorded.
        Location = _windowLocation;
        Size = _windowSize;
    }

    /// <summary>
    ///     托盘菜单退出按钮点击事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void trayMenuExit_Click(object sender, EventArgs e)
    {
        // Hides the tray icon before exiting so it does not stay in the tray after the process
        // ends.
        notifyIcon.Visible = false; // 隐藏托盘图标
        WinForms.Application.Exit(); // 进程退出
    }

    /// <summary>
    ///     自动加载按钮点击事件处理
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void btnAutoLoad_Click(object sender, EventArgs e)
    {
        Program.ServiceProvider.GetRequiredService<AutoLoadDialog>().ShowDialog();
    }

    /// <summary>
    ///     游戏启动按钮点击事件处理
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    private void btnStartGame_Click(object sender, EventArgs e)
    {
        // Re-checks for a running game first, so clicking while the game is already open only
        // attaches to it.
        TryOpenGameHandle();
        
        // 游戏未运行
        if (_runtimeData.GamePid == 0)
        {
            // 路径存在性校验
            if (string.IsNullOrEmpty(_config.GamePath) ||
                !IO.File.Exists(_config.GamePath) ||
                !IO.File.Exists(IO.Path.Combine(IO.Path.GetDirectoryName(_config.GamePath) ?? string.Empty, "UnityPlayer.dll")))
            {
                // If the path is empty, the exe is missing, or no UnityPlayer.dll sits beside it,
                // the setup dialog must return OK before launching; otherwise the click does
                // nothing.
                if (Program.ServiceProvider
                    .GetRequiredService<SetupForm>()
                    .ShowDialog() != WinForms.DialogResult.OK)
                    return;
            }

            // 启动游戏
            try
            {
                // The pid is derived from the returned handle. If StartAndLoad throws, both stay
                // unset and the buttons remain enabled.
                _runtimeData.GameHandle = _gameService.StartAndLoad();
                _runtimeData.GamePid = GetProcessId(_runtimeData.GameHandle);
            }
            catch (Exception exception)
            {
                // Any launch failure is reported in a dialog rather than thrown from the click
                // handler.
                WinForms.MessageBox.Show(this, $"加载失败:\n{exception.Message}", @"错误", 
                    WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    ///     尝试初始化游戏句柄
    /// </summary>
    private void TryOpenGameHandle()
    {
        // Matches the first process whose path equals the configured path, ignoring case; with no
        // match, the runtime data stays unchanged.
        List<ProcessInfo> processes = [];
        _gameService.GetProcessList(processes);

        // 尝试打开已运行的游戏进程
        var pInfo = processes.FirstOrDefault(p =>
            p.Path.Equals(_config.GamePath, StringComparison.OrdinalIgnoreCase));
        if (pInfo == null) return;

        // UpdateButtonState later polls this handle for the process's exit code.
        _runtimeData.GameHandle = OpenProcess((uint)ProcessAccess.PROCESS_QUERY_INFORMATION, false, pInfo.Pid);
        _runtimeData.GamePid = pInfo.Pid;
    }

    /// <summary>
    ///     调用委托
    /// </summary>
    /// <param name="action">委托方法</param>
    private void TryInvoke(Action action)
    {
        // Does nothing before the handle exists or after disposal. BeginInvoke queues the action
        // without blocking the worker loop.
        if (IsDisposed || !IsHandleCreated) return;
        BeginInvoke(action);
    }

    /// <summary>
    ///     热键监听
    /// </summary>
    private async Task UpdateHotkey()
    {
        // Polls every 16 ms; a key code of 0 or below turns the hotkey off.
        while (!_cts.Token.IsCancellationRequested)
        {
            // The low bit of GetAsyncKeyState marks a press since the previous query, so one press
            // toggles the checkbox once. The binding then carries the change into NoCensor.
            if (_config.NoCensorToggleKey > 0 &&
                (GetAsyncKeyState(_config.NoCensorToggleKey) & 1) != 0)
            {
                TryInvoke(() => cbDisableCensor.Checked = !cbDisableCensor.Checked);
            }
            await Task.Delay(16, _cts.Token);
        }
    }

    /// <summary>
    ///     游戏状态监听
    /// </summary>
    private async Task UpdateButtonState()
    {
        // Tracks the last pid seen, so the buttons are refreshed only when the pid changes.
        uint lastGamePid = 0;

        while (!_cts.Token.IsCancellationRequested)
        {
            // 保存窗口位置与大小
            if (WindowState == WinForms.FormWindowState.Normal)
            {
                // Records bounds only in the Normal state, so minimized or hidden geometry never
                // overwrites what RestoreFromTray puts back.
                _windowLocation = Location;
                _windowSize = Size;
            }

            // 监听游戏pid变化
            if (lastGamePid != _runtimeData.GamePid)
            {
                lastGamePid = _runtimeData.GamePid;
                TryInvoke(RefreshStartButtons);
            }

            if (_runtimeData.GameHandle != null)
            {
                // 检查游戏是否退出
                GetExitCodeProcess(_runtimeData.GameHandle, out var exitCode);
                // A running process reports STATUS_PENDING as its exit code; any other value means
                // the game has ended.
                if (exitCode != (uint)NTStatus.STATUS_PENDING)
                {
                    // 重置数据
                    lastGamePid = 0;
                    _runtimeData.GamePid = 0;
                    _runtimeData.GameHandle?.Dispose();
                    _runtimeData.GameHandle = null;

                    // 重置状态
                    _ipcService.ResetClientStatus();

                    // 工作线程, 刷新控件状态
                    TryInvoke(EnableStartButtons);

                    // 自动退出
                    if (_config.AutoExit)
                        TryInvoke(WinForms.Application.Exit);
                }
            }

            // Polls the game state five times a second.
            await Task.Delay(200, _cts.Token);
        }
    }
    
    /// <summary>
    ///     检查最新版本
    /// </summary>
    private async Task CheckVersion()
    {
        // Network, HTTP-status and JSON errors are all swallowed; a failed check just shows no
        // prompt.
        try
        {
            using var response = await _httpClient.GetAsync("https://updates.example/unlocker/version");
            response.EnsureSuccessStatusCode();
            
            var body = await response.Content.ReadAsStringAsync();
            var versionInfo = JsonSerializer.Deserialize<VersionInfo>(body);

            // A null result from a JSON body of null makes this comparison false, so no prompt is
            // shown.
            if (versionInfo?.Build > Program.Version)
            {
                // The prompt and the download dialog run on the UI thread, and only after the user
                // answers Yes.
                TryInvoke(() =>
                {
                    if (WinForms.MessageBox.Show(this, $"发现新版本 (当前版本: {Program.Version}，最新版本: {versionInfo.Build})，是否下载？", "版本更新",
                            WinForms.MessageBoxButtons.YesNo,
                            WinForms.MessageBoxIcon.Information) != WinForms.DialogResult.Yes) return;
                
                    var dForm = Program.ServiceProvider.GetRequiredService<DownloadForm>();
                    dForm.DownloadUrl = versionInfo.DownloadUrl;
                    dForm.ShowDialog();

                    var savePath = dForm.SavePath;
                    if (!string.IsNullOrEmpty(savePath))
                    {
                        // The /select switch opens Explorer with the downloaded file highlighted;
                        // if no path was saved, Explorer is not opened.
                        Diagnostics.Process.Start("explorer.exe", $"/select, \"{savePath}\"");
                    }
                });
            }
        }
        catch (Exception)
        {
            
        }
    }
}
