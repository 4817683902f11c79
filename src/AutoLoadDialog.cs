/*
 * Waits for a game started by something else and attaches to it. When shown, it first requires a
 * configured path that passes SetupForm.IsValidPath, and opens SetupForm if not. It then scans the
 * process list every 300 ms off the UI thread, matching executable paths case-insensitively
 * against Config.GamePath. On a match it stores a query-only handle and the PID in the shared
 * RuntimeData and closes with DialogResult.OK.
 */
using EFUnlock.Model;
using EFUnlock.Service;
using Microsoft.Extensions.DependencyInjection;
using WinForms = System.Windows.Forms;
using static Vanara.PInvoke.Kernel32;

namespace EFUnlock;

/// <summary>
///     自动加载窗口: 等待其他启动器启动游戏后附加到游戏进程
/// </summary>
public sealed partial class AutoLoadDialog : WinForms.Form
{
    /// <summary>
    ///     配置文件对象
    /// </summary>
    private readonly Config _config;

    /// <summary>
    ///     运行时数据对象
    /// </summary>
    private readonly RuntimeData _runtimeData;

    /// <summary>
    ///     游戏服务对象
    /// </summary>
    private readonly GameService _gameService;

    public AutoLoadDialog(Config config, RuntimeData runtimeData, GameService gameService)
    {
        _config = config;
        _runtimeData = runtimeData;
        _gameService = gameService;
        InitializeComponent();
    }

    /// <summary>
    ///     窗口显示后开始等待游戏进程
    /// </summary>
    private async void AutoLoadDialog_Shown(object? sender, EventArgs e)
    {
        // 路径无效时先设置路径, 取消则关闭
        if (!SetupForm.IsValidPath(_config.GamePath))
        {
            // Cancelling setup closes this modal dialog, so its caller sees DialogResult.Cancel
            // and no waiting starts.
            if (Program.ServiceProvider.GetRequiredService<SetupForm>().ShowDialog(this) != WinForms.DialogResult.OK)
            {
                Close();
                return;
            }
        }

        labelPath.Text = _config.GamePath;
        // Visible turns false once Cancel closes the dialog, which ends the loop after the current
        // scan.
        while (Visible)
        {
            List<ProcessInfo> processes = [];
            await Task.Run(() => _gameService.GetProcessList(processes));
            var pInfo = processes.FirstOrDefault(p =>
                p.Path.Equals(_config.GamePath, StringComparison.OrdinalIgnoreCase));
            // Visible is checked again because the user may cancel while the scan runs; without it
            // a cancelled dialog could still fill RuntimeData.
            if (pInfo != null && Visible)
            {
                _runtimeData.GameHandle = OpenProcess((uint)ProcessAccess.PROCESS_QUERY_INFORMATION, false, pInfo.Pid);
                _runtimeData.GamePid = pInfo.Pid;
                DialogResult = WinForms.DialogResult.OK;
                return;
            }

            await Task.Delay(300);
        }
    }
}
