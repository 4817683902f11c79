/*
 * Sends the game settings to a single client over an outbound named pipe, one JSON object per
 * line. A background loop started by the constructor creates a pipe, waits for a client, sends the
 * current settings once, then waits for ResetClientStatus or shutdown. After that it disposes the
 * pipe and creates the next one. While a client is connected, a change to any property in
 * SettingNames triggers another send. A lock keeps concurrent sends from interleaving their lines,
 * and OnMainFormClose cancels the loop and waits for it to end.
 */
using System.ComponentModel;
using System.IO.Pipes;
using System.Text;
using System.Text.Json;
using EFUnlock.Model;
using IO = System.IO;

namespace EFUnlock.Service;

/// <summary>
///     进程间通信服务: 通过命名管道 "EFUnlock" 把设置发送给游戏, 每行一条 JSON
/// </summary>
public sealed class IpcService
{
    /// <summary>
    ///     需要发送给游戏的设置项
    /// </summary>
    private static readonly string[] SettingNames =
    [
        nameof(Config.FpsLimit), nameof(Config.FpsUnlimit), nameof(Config.TargetFps), nameof(Config.FovMod),
        nameof(Config.FovSmooth), nameof(Config.FovDelta), nameof(Config.NoCensor)
    ];

    /// <summary>
    ///     配置文件对象
    /// </summary>
    private readonly Config _config;

    /// <summary>
    ///     取消令牌
    /// </summary>
    private readonly CancellationTokenSource _cts = new();

    /// <summary>
    ///     重置客户端信号
    /// </summary>
    private readonly SemaphoreSlim _reset = new(0);

    /// <summary>
    ///     写入锁, 保证每次发送一整行
    /// </summary>
    private readonly SemaphoreSlim _writeLock = new(1);

    /// <summary>
    ///     监听后台任务
    /// </summary>
    private readonly Task _listenTask;

    /// <summary>
    ///     当前管道
    /// </summary>
    private NamedPipeServerStream? _pipe;

    /// <summary>
    ///     客户端是否已连接
    /// </summary>
    private bool _connected;

    public IpcService(Config config)
    {
        _config = config;
        _config.PropertyChanged += OnConfigChanged;
        // Listening starts on a thread-pool thread as soon as the singleton is constructed.
        _listenTask = Task.Run(Listen);
    }

    /// <summary>
    ///     监听管道, 每次接受一个客户端
    /// </summary>
    private async Task Listen()
    {
        while (!_cts.IsCancellationRequested)
        {
            // One instance only, so no second client can connect while the current one is held.
            _pipe = new NamedPipeServerStream("EFUnlock", PipeDirection.Out, 1, PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous);
            // Exceptions caused by cancellation are swallowed so the loop can exit; any other
            // exception faults the listen task.
            try
            {
                await _pipe.WaitForConnectionAsync(_cts.Token);
                // Set before the first Send, because Send writes nothing while this flag is false.
                _connected = true;
                // After this initial send the loop waits on _reset, which each connection releases
                // at most once.
                await Send();
                // 等待客户端被重置或服务关闭
                await _reset.WaitAsync(_cts.Token);
            }
            catch (Exception) when (_cts.IsCancellationRequested)
            {
            }
            finally
            {
                _connected = false;
                // Disposing the pipe drops the client, and the next iteration creates a fresh pipe
                // for a new one.
                _pipe.Dispose();
            }
        }
    }

    /// <summary>
    ///     配置变化时发送新的设置
    /// </summary>
    private void OnConfigChanged(object? sender, PropertyChangedEventArgs e)
    {
        // 在后台发送, 不阻塞窗口
        if (_connected && SettingNames.Contains(e.PropertyName))
            _ = Task.Run(Send);
    }

    /// <summary>
    ///     发送当前设置
    /// </summary>
    private async Task Send()
    {
        // The property names become the keys; with defaults the line is
        // {"FpsLimit":false,"FpsUnlimit":false,"TargetFps":144,"FovMod":false,"FovSmooth":false,"FovDelta":0,"NoCensor":false}
        // followed by a newline. NoCensorToggleKey is not sent.
        var line = JsonSerializer.Serialize(new
        {
            _config.FpsLimit, _config.FpsUnlimit, _config.TargetFps, _config.FovMod, _config.FovSmooth,
            _config.FovDelta, _config.NoCensor
        }) + "\n";
        var bytes = Encoding.UTF8.GetBytes(line);
        // The values are read before the lock is taken, so each line holds a snapshot from when
        // its Send began.
        await _writeLock.WaitAsync();
        try
        {
            // Checked again under the lock, so a client reset after this Send was queued receives
            // nothing.
            if (_connected && _pipe != null)
                await _pipe.WriteAsync(bytes, 0, bytes.Length);
        }
        catch (IO.IOException)
        {
            // 客户端已断开
            ResetClientStatus();
        }
        finally
        {
            _writeLock.Release();
        }
    }

    /// <summary>
    ///     断开当前客户端, 等待下一个客户端
    /// </summary>
    public void ResetClientStatus()
    {
        // Only the first call for each connection releases the semaphore. Extra calls therefore
        // cannot leave a release pending that would drop the next client right after its first
        // send.
        if (!_connected) return;
        _connected = false;
        _reset.Release();
    }

    /// <summary>
    ///     主窗口关闭时停止监听并关闭管道
    /// </summary>
    public async Task OnMainFormClose()
    {
        // Cancellation ends both the connection wait and the reset wait. The pipe is disposed here
        // as well as in the loop's finally block.
        _cts.Cancel();
        _pipe?.Dispose();
        // Returns once the loop has exited; an exception other than cancellation surfaces here.
        await _listenTask;
    }
}
