/*
 * Tests the settings pipe from the client side. Each test opens a read-only client on the local
 * pipe, reads one JSON line per settings message while pumping the form's messages, and expects
 * the stream to end when the form closes or the watched process exits.
 */
using System.IO.Pipes;
using EFUnlock.Model;
using Diagnostics = System.Diagnostics;
using IO = System.IO;
using WinForms = System.Windows.Forms;

namespace EFTool.Tests;

/// <summary>
///     设置管道: 连接时发送设置, 变化时再发送, 游戏退出后接受新客户端, 关闭时关闭管道
/// </summary>
public class IpcTests
{
    private static IO.StreamReader Connect()
    {
        var client = new NamedPipeClientStream(".", "EFUnlock", PipeDirection.In);
        // Throws if no server accepts within five seconds.
        client.Connect(5000);
        return new IO.StreamReader(client);
    }

    private static string? Line(IO.StreamReader reader)
    {
        var line = reader.ReadLineAsync();
        // Waits up to five seconds while pumping messages. End of stream gives null, so the
        // literal "timeout" keeps a missing message apart from a closed pipe.
        return Ui.Until(() => line.IsCompleted) ? line.Result : "timeout";
    }

    [Fact]
    public void SendsSettingsAndEachChange()
    {
        var form = Ui.Start(c => c.TargetFps = 60);
        using var reader = Connect();
        // The first line arrives right after connecting and holds every setting, with the edited
        // TargetFps and the rest at their fresh-config values.
        Assert.Equal("{\"FpsLimit\":false,\"FpsUnlimit\":false,\"TargetFps\":60,\"FovMod\":false,\"FovSmooth\":false," +
                     "\"FovDelta\":0,\"NoCensor\":false}", Line(reader));
        Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit").Value = 120;
        Assert.Contains("\"TargetFps\":120", Line(reader));
        Ui.Find<WinForms.TrackBar>(form, "trackFov").Value = 250;
        Assert.Contains("\"FovDelta\":2.5", Line(reader));
        Ui.Close(form);
        Assert.Null(Line(reader));
    }

    [Fact]
    public void NextGameGetsSettingsAfterGameEnds()
    {
        using var game = Diagnostics.Process.Start("/usr/bin/sleep", "30")!;
        Ui.Pump(200);
        var form = Ui.Start(c => c.GamePath = "/usr/bin/sleep");
        using var first = Connect();
        Assert.Contains("TargetFps", Line(first));
        // Killing the process named by GamePath must end the first client's stream, after which a
        // new client is served again.
        game.Kill();
        Assert.Null(Line(first));
        using var second = Connect();
        Assert.Contains("TargetFps", Line(second));
        Ui.Close(form);
    }
}
