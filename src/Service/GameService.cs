/*
 * Lists running processes with their executable paths and launches the configured game.
 * GetProcessList appends a PID and path for each process whose main module can be read; callers
 * then filter the list by path. StartAndLoad starts the game executable from its own folder and
 * returns a query-only handle to the new process.
 */
using EFUnlock.Model;
using Diagnostics = System.Diagnostics;
using IO = System.IO;
using static Vanara.PInvoke.Kernel32;

namespace EFUnlock.Service;

/// <summary>
///     游戏进程服务
/// </summary>
public sealed class GameService
{
    /// <summary>
    ///     配置文件对象
    /// </summary>
    private readonly Config _config;

    public GameService(Config config)
    {
        _config = config;
    }

    /// <summary>
    ///     获取可读取路径的进程列表
    /// </summary>
    /// <param name="list">结果列表</param>
    public void GetProcessList(List<ProcessInfo> list)
    {
        // Appends to the caller's list without clearing it, so a reused list keeps its earlier
        // entries.
        foreach (var process in Diagnostics.Process.GetProcesses())
        {
            using (process)
            {
                try
                {
                    // MainModule throws for a process that cannot be accessed or has already
                    // exited; such processes are skipped, so the list can be incomplete.
                    list.Add(new ProcessInfo { Pid = (uint)process.Id, Path = process.MainModule!.FileName });
                }
                catch (Exception)
                {
                    // 无权限或已退出的进程跳过
                }
            }
        }
    }

    /// <summary>
    ///     启动游戏并打开其进程句柄
    /// </summary>
    /// <returns>游戏进程句柄</returns>
    public SafeHPROCESS StartAndLoad()
    {
        // With UseShellExecute false the file is started directly, and the working directory is
        // set to the game's folder. A bad path throws here.
        using var process = Diagnostics.Process.Start(new Diagnostics.ProcessStartInfo(_config.GamePath)
        {
            UseShellExecute = false,
            WorkingDirectory = IO.Path.GetDirectoryName(_config.GamePath) ?? string.Empty
        })!;
        // The Process object is disposed on return, but the handle from OpenProcess remains open
        // and goes to the caller.
        return OpenProcess((uint)ProcessAccess.PROCESS_QUERY_INFORMATION, false, (uint)process.Id);
    }
}
