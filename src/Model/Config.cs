/*
 * Holds the user settings, stored as JSON in config.json beside the executable. Each public
 * property sets its value through Set, which raises PropertyChanged only on a real change. The
 * forms' data bindings and IpcService react to those events. Load builds the instance at startup,
 * and Save writes the whole object back synchronously.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using IO = System.IO;

namespace EFUnlock.Model;

/// <summary>
///     配置文件, 保存在程序目录下的 config.json
/// </summary>
public sealed class Config : INotifyPropertyChanged
{
    /// <summary>
    ///     配置文件路径
    /// </summary>
    private static readonly string FilePath = IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");

    /// <summary>
    /// These initializers are the defaults used when there is no file or a key is missing from it:
    /// an empty path, every switch off, a 144 fps target, no hotkey and a FOV delta of zero.
    /// </summary>
    private string _gamePath = string.Empty;
    private bool _autoStart, _startMinimized, _autoExit, _fpsLimit, _fpsUnlimit, _fovMod, _fovSmooth, _noCensor;
    private int _targetFps = 144, _noCensorToggleKey;
    private float _fovDelta;

    /// <summary>
    /// Raised with the property's name after its backing field has changed, and never for an
    /// assignment of the same value.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    ///     游戏路径
    /// </summary>
    public string GamePath { get => _gamePath; set => Set(ref _gamePath, value); }

    /// <summary>
    ///     游戏自启
    /// </summary>
    public bool AutoStart { get => _autoStart; set => Set(ref _autoStart, value); }

    /// <summary>
    ///     启动至托盘
    /// </summary>
    public bool StartMinimized { get => _startMinimized; set => Set(ref _startMinimized, value); }

    /// <summary>
    ///     游戏退出时自动退出
    /// </summary>
    public bool AutoExit { get => _autoExit; set => Set(ref _autoExit, value); }

    /// <summary>
    ///     启用帧率限制
    /// </summary>
    public bool FpsLimit { get => _fpsLimit; set => Set(ref _fpsLimit, value); }

    /// <summary>
    ///     无限帧率
    /// </summary>
    public bool FpsUnlimit { get => _fpsUnlimit; set => Set(ref _fpsUnlimit, value); }

    /// <summary>
    ///     目标帧率
    /// </summary>
    public int TargetFps { get => _targetFps; set => Set(ref _targetFps, value); }

    /// <summary>
    ///     启用视野调整
    /// </summary>
    public bool FovMod { get => _fovMod; set => Set(ref _fovMod, value); }

    /// <summary>
    ///     视野平滑
    /// </summary>
    public bool FovSmooth { get => _fovSmooth; set => Set(ref _fovSmooth, value); }

    /// <summary>
    ///     视野增量
    /// </summary>
    public float FovDelta { get => _fovDelta; set => Set(ref _fovDelta, value); }

    /// <summary>
    ///     关闭虚化
    /// </summary>
    public bool NoCensor { get => _noCensor; set => Set(ref _noCensor, value); }

    /// <summary>
    ///     虚化切换热键的虚拟键码, 0 为无热键
    /// </summary>
    public int NoCensorToggleKey { get => _noCensorToggleKey; set => Set(ref _noCensorToggleKey, value); }

    /// <summary>
    ///     读取配置文件, 文件不存在时使用默认值
    /// </summary>
    public static Config Load()
    {
        // A file containing the JSON literal null yields a default Config. Malformed JSON throws
        // JsonException to the caller.
        return IO.File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Config>(IO.File.ReadAllText(FilePath)) ?? new Config()
            : new Config();
    }

    /// <summary>
    ///     保存配置文件
    /// </summary>
    public Task Save()
    {
        // 同步写入, 窗口关闭后消息循环结束时配置也已写完
        IO.File.WriteAllText(FilePath, JsonSerializer.Serialize(this));
        // The file is already written when this returns, so awaiting the completed task adds no
        // delay.
        return Task.CompletedTask;
    }

    /// <summary>
    ///     设置属性值并通知变化
    /// </summary>
    private void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
        // Assigning the current value does nothing; setting TargetFps to 144 while it is already
        // 144 raises no event.
        if (EqualityComparer<T>.Default.Equals(field, value)) return;
        field = value;
        // CallerMemberName supplies the calling property's name, such as "TargetFps", which
        // IpcService compares against its SettingNames list.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
