/*
 * Downloads one file from DownloadUrl into the program directory and shows progress. The caller
 * sets DownloadUrl before showing the form. The download starts on Shown, and the form closes
 * itself on success or failure. SavePath is set only after the whole body has been written, so an
 * empty SavePath tells the caller the download failed.
 */
using IO = System.IO;
using WinForms = System.Windows.Forms;

namespace EFUnlock;

/// <summary>
///     更新下载窗口
/// </summary>
public sealed partial class DownloadForm : WinForms.Form
{
    /// <summary>
    ///     共享HttpClient对象
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>
    ///     下载地址, 显示前设置
    /// </summary>
    public string DownloadUrl { get; set; } = string.Empty;

    /// <summary>
    ///     保存路径, 下载失败时为空
    /// </summary>
    public string SavePath { get; private set; } = string.Empty;

    public DownloadForm(HttpClient httpClient)
    {
        _httpClient = httpClient;
        InitializeComponent();
    }

    /// <summary>
    ///     窗口显示后开始下载
    /// </summary>
    private async void DownloadForm_Shown(object? sender, EventArgs e)
    {
        // The file name is the last segment of the URL's path, without any query string; a URL
        // ending in /files/app.zip?x=1 saves as app.zip.
        try
        {
            // 保存到程序目录, 文件名取自下载地址
            var path = IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                IO.Path.GetFileName(new Uri(DownloadUrl).LocalPath));
            // ResponseHeadersRead returns as soon as the headers arrive, so the body can be
            // streamed in chunks with progress instead of buffered whole.
            using var response = await _httpClient.GetAsync(DownloadUrl, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            // A missing Content-Length becomes 0, and the loop then skips the percentage bar.
            var total = response.Content.Headers.ContentLength ?? 0;

            // Both streams are disposed when this block ends, before SavePath is set, so the file
            // is closed by the time a caller reads the path.
            using (var input = await response.Content.ReadAsStreamAsync())
            using (var output = IO.File.Create(path))
            {
                var buffer = new byte[81920];
                long received = 0;
                int read;
                while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await output.WriteAsync(buffer, 0, read);
                    // The running total drives the bar: with Content-Length 204800 and 102400
                    // bytes received, it shows 102400*100/204800 = 50.
                    received += read;
                    // 服务器未给出长度时只显示已下载的大小
                    if (total > 0) progressBar.Value = (int)(received * 100 / total);
                    // Integer division truncates, so 1500 bytes shows as 1 KB.
                    labelProgress.Text = $"已下载 {received / 1024} KB";
                }
            }

            SavePath = path;
        }
        catch (Exception exception)
        {
            // A malformed URL, an error status or an I/O failure all end here and leave SavePath
            // empty.
            WinForms.MessageBox.Show(this, @$"下载失败:{'\n'}{exception.Message}", @"错误",
                WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Error);
        }

        Close();
    }
}
