namespace EFUnlock.Model;

/// <summary>
///     服务器返回的最新版本信息
/// </summary>
public sealed class VersionInfo
{
    /// <summary>
    ///     构建号
    /// </summary>
    public int Build { get; set; }

    /// <summary>
    ///     下载地址
    /// </summary>
    public string DownloadUrl { get; set; } = string.Empty;
}
