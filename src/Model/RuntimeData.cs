using static Vanara.PInvoke.Kernel32;

namespace EFUnlock.Model;

/// <summary>
///     运行时数据
/// </summary>
public sealed class RuntimeData
{
    /// <summary>
    ///     游戏进程ID, 0 为未运行
    /// </summary>
    public uint GamePid { get; set; }

    /// <summary>
    ///     游戏进程句柄, 未运行时为 null
    /// </summary>
    public SafeHPROCESS? GameHandle { get; set; }
}
