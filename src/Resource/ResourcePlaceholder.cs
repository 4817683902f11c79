namespace EFTool.Resource;

/// <summary>
///     嵌入式资源命名空间标记
/// </summary>
public class ResourcePlaceholder;
