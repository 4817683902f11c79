namespace EFUnlock.Model;

/// <summary>
///     进程信息
/// </summary>
public sealed class ProcessInfo
{
    /// <summary>
    ///     进程ID
    /// </summary>
    public uint Pid { get; set; }

    /// <summary>
    ///     进程可执行文件的完整路径
    /// </summary>
    public string Path { get; set; } = string.Empty;
}
