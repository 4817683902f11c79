/*
 * Tests the options and about dialogs and the update check, with a local HTTP handler passed into
 * the services. The handler answers by request path, and each dialog is answered through
 * Ui.OnDialog timers. A shell script placed first on PATH under the explorer name records the
 * arguments it is launched with, so a test can see whether and how the download was shown.
 */
using System.Net;
using EFUnlock;
using Diagnostics = System.Diagnostics;
using IO = System.IO;
using WinForms = System.Windows.Forms;

namespace EFTool.Tests;

/// <summary>
///     其它选项、关于与更新检查
/// </summary>
public class UpdateTests
{
    /// <summary>
    ///     更新服务器: 按请求路径回答, 回答为 null 时连接失败
    /// </summary>
    private sealed class Server(Func<string, string?> answer) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            // A null answer throws the exception HttpClient uses for a failed request. "404"
            // becomes a NotFound status, and any other text becomes a 200 body.
            var body = answer(request.RequestUri!.AbsolutePath) ?? throw new HttpRequestException("no server");
            return Task.FromResult(new HttpResponseMessage(body == "404" ? HttpStatusCode.NotFound : HttpStatusCode.OK)
                { Content = new StringContent(body) });
        }
    }

    /// <summary>
    /// One build above the running version, so the check must treat it as newer.
    /// </summary>
    private static readonly string Newer =
        $"{{\"Build\": {Program.Version + 1}, \"DownloadUrl\": \"https://updates.example/files/new.zip\"}}";

    private static readonly string ExplorerLog = IO.Path.Combine(IO.Path.GetTempPath(), "explorer.args");

    /// <summary>
    ///     启动程序, 把 PATH 上的资源管理器换成记录参数的脚本, 并按 button 回答更新提示
    /// </summary>
    private static (MainForm, List<string>) Start(Func<string, string?> answer, string button)
    {
        var dir = IO.Path.Combine(IO.Path.GetTempPath(), "explorer-spy");
        IO.Directory.CreateDirectory(dir);
        // The script writes all its arguments to ExplorerLog, and echo ends them with a newline.
        IO.File.WriteAllText(IO.Path.Combine(dir, "explorer.exe"), $"#!/bin/sh\necho \"$@\" > {ExplorerLog}\n");
        Diagnostics.Process.Start("chmod", $"+x {dir}/explorer.exe")!.WaitForExit();
        // Prepending puts the script ahead of any other explorer on PATH. Each call adds the
        // directory again.
        Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
        // The old log and download are removed, so assertions see only this run.
        IO.File.Delete(ExplorerLog);
        IO.File.Delete(IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "new.zip"));
        // Registered before Start because the prompt can appear while the form starts up.
        var seen = Ui.OnDialog("版本更新", box => box.Controls.OfType<WinForms.Button>().First(b => b.Text == button).PerformClick());
        var form = Ui.Start(httpClient: new HttpClient(new Server(answer)));
        // Waits up to three seconds for the prompt, then pumps so the chosen answer's download and
        // launch can finish.
        Ui.Until(() => seen.Count > 0, 3000);
        Ui.Pump(500);
        return (form, seen);
    }

    [Fact]
    public void OptionsSaveAutoExitWhichEndsProgramWithGame()
    {
        using var game = Diagnostics.Process.Start("/usr/bin/sleep", "30")!;
        Ui.Pump(200);
        var form = Ui.Start(c => c.GamePath = "/usr/bin/sleep");
        Ui.OnDialog("其它选项", options =>
        {
            Ui.Find<WinForms.CheckBox>(options, "cbAutoExit").Checked = true;
            Ui.Find<WinForms.Button>(options, "btnClose").PerformClick();
        });
        Ui.Field<WinForms.ToolStripMenuItem>(form, "menuOtherOption").PerformClick();
        Assert.Contains("\"AutoExit\":true", IO.File.ReadAllText(Ui.ConfigPath));
        var onUiThread = true;
        // &= keeps the result false once FormClosing has run on another thread.
        form.FormClosing += (_, _) => onUiThread &= !form.InvokeRequired;
        // With AutoExit saved, the end of the watched process must close the form.
        game.Kill();
        Assert.True(Ui.Until(() => form.IsDisposed));
        Assert.True(onUiThread);
        Ui.Pump(500);
    }

    [Fact]
    public void AboutShowsVersion()
    {
        var form = Ui.Start();
        var seen = Ui.OnDialog("关于", about => about.Close());
        Ui.Field<WinForms.ToolStripMenuItem>(form, "menuAbout").PerformClick();
        Assert.Contains($"版本: {Program.Version}", Assert.Single(seen));
        Ui.Close(form);
    }

    [Fact]
    public void NewerBuildIsDownloadedAndShownInExplorer()
    {
        // The version path returns a newer build and every other path returns "data", so the saved
        // file must hold exactly that text.
        var (form, seen) = Start(path => path == "/unlocker/version" ? Newer : "data", "Yes");
        Assert.Single(seen);
        var saved = IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "new.zip");
        Assert.Equal("data", IO.File.ReadAllText(saved));
        Assert.True(Ui.Until(() => IO.File.Exists(ExplorerLog)));
        // Explorer must receive "/select," followed by the saved path.
        Assert.Equal($"/select, {saved}\n", IO.File.ReadAllText(ExplorerLog));
        Ui.Close(form);
    }

    [Fact]
    public void AnsweringNoDownloadsNothing()
    {
        var (form, seen) = Start(path => path == "/unlocker/version" ? Newer : "data", "No");
        Assert.Single(seen);
        Assert.False(IO.File.Exists(ExplorerLog));
        Ui.Close(form);
    }

    [Fact]
    public void FailedDownloadShowsErrorWithoutExplorer()
    {
        // Registered before Start, so the error box raised after the NotFound download is caught
        // and closed.
        var errors = Ui.OnDialog("错误", box => box.Close());
        var (form, _) = Start(path => path == "/unlocker/version" ? Newer : "404", "Yes");
        Assert.Contains("下载失败", Assert.Single(errors));
        Assert.False(IO.File.Exists(ExplorerLog));
        Ui.Close(form);
    }

    [Theory]
    [InlineData("{\"Build\": 1, \"DownloadUrl\": \"https://updates.example/files/new.zip\"}")]
    [InlineData("<html>not the version</html>")]
    [InlineData(null)]
    public void NoPromptWithoutNewerBuild(string? body)
    {
        // None of these three cases may prompt: build 1, treated as not newer; a body that is not
        // version JSON; and the failed request from a null answer.
        var (form, seen) = Start(_ => body, "Yes");
        Assert.Empty(seen);
        Ui.Close(form);
    }
}
