/*
 * Drives MainForm through its game workflow: the blur hotkey, attaching to an already running game
 * and noticing its exit, starting the game, path validation and auto-load. Games returns live
 * processes whose path equals Ui.GamePath exactly. Dispose kills those processes after each test,
 * so a leftover game cannot satisfy the next test's checks. Most assertions look at the shared
 * RuntimeData and at ButtonsEnabled, whose false value the tests treat as a game being attached.
 */
using EFUnlock;
using EFUnlock.Model;
using EFUnlock.Service;
using Diagnostics = System.Diagnostics;
using IO = System.IO;
using WinForms = System.Windows.Forms;

namespace EFTool.Tests;

/// <summary>
///     游戏进程: 热键、附加与监视、开始游戏、路径设置、自动加载
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    ///     以 Game.exe 为路径运行的进程
    /// </summary>
    private static List<ProcessInfo> Games()
    {
        List<ProcessInfo> list = [];
        Ui.Get<GameService>().GetProcessList(list);
        // The comparison is exact and case-sensitive, unlike the case-insensitive match in
        // AutoLoadDialog.
        return list.Where(p => p.Path == Ui.GamePath).ToList();
    }

    public void Dispose()
    {
        // Also called partway through StartGameAsksForPathThenStartsIt to end the game on purpose.
        foreach (var game in Games())
            Diagnostics.Process.GetProcessById((int)game.Pid).Kill();
    }

    /// <summary>
    /// True only when both buttons are enabled.
    /// </summary>
    private static bool ButtonsEnabled(MainForm form) =>
        Ui.Find<WinForms.Button>(form, "btnStartGame").Enabled && Ui.Find<WinForms.Button>(form, "btnAutoLoad").Enabled;

    [Fact]
    public void HotkeyTogglesBlurAndSaves()
    {
        var form = Ui.Start();
        Ui.Find<WinForms.ComboBox>(form, "comboHotkey").SelectedItem = "F6";
        // Holds F6 down for about 0.3 s through xdotool, a key press from outside the WinForms
        // event path.
        Diagnostics.Process.Start("sh", "-c \"xdotool keydown F6; sleep 0.3; xdotool keyup F6\"");
        Assert.True(Ui.Until(() => Ui.Find<WinForms.CheckBox>(form, "cbDisableCensor").Checked));
        // The file check shows the toggle was also saved to config.json, not just reflected in the
        // check box.
        Assert.Contains("\"NoCensor\":true", IO.File.ReadAllText(Ui.ConfigPath));
        Ui.Close(form);
    }

    [Fact]
    public void RunningGameIsAttachedAndWatched()
    {
        // The game is started before the form, so this covers attaching to a game that is already
        // running at startup.
        using var game = Diagnostics.Process.Start(Ui.GamePath)!;
        Ui.Pump(200);
        var form = Ui.Start(c => c.GamePath = Ui.GamePath);
        Assert.False(ButtonsEnabled(form));
        Assert.Equal((uint)game.Id, Ui.Get<RuntimeData>().GamePid);
        // Killing the game must clear RuntimeData back to a null handle and PID 0 and re-enable
        // the buttons.
        game.Kill();
        Assert.True(Ui.Until(() => ButtonsEnabled(form), 1000));
        Assert.Null(Ui.Get<RuntimeData>().GameHandle);
        Assert.Equal(0u, Ui.Get<RuntimeData>().GamePid);
        Ui.Close(form);
    }

    [Fact]
    public void StartGameAsksForPathThenStartsIt()
    {
        var form = Ui.Start();
        // With no path configured, clicking start must open the setup dialog; this lambda enters
        // Ui.GamePath and confirms it.
        Ui.OnDialog("设置游戏路径", setup =>
        {
            Ui.Find<WinForms.TextBox>(setup, "txtGamePath").Text = Ui.GamePath;
            Ui.Find<WinForms.Button>(setup, "btnOk").PerformClick();
        });
        Ui.Find<WinForms.Button>(form, "btnStartGame").PerformClick();
        Assert.True(Ui.Until(() => !ButtonsEnabled(form)));
        // Exactly one game must be running, and the chosen path must be persisted, as read back
        // through Config.Load.
        Assert.Single(Games());
        Assert.Equal(Ui.GamePath, Config.Load().GamePath);

        // Ending the game here checks that the form notices the exit and enables its buttons
        // again.
        Dispose();
        Assert.True(Ui.Until(() => ButtonsEnabled(form)));
        Ui.Close(form);
    }

    [Fact]
    public void StartGameOnlyAttachesToRunningGame()
    {
        // The game starts after the form but before the click, so the click must attach to it;
        // Assert.Single checks that no second copy was launched.
        var form = Ui.Start(c => c.GamePath = Ui.GamePath);
        using var game = Diagnostics.Process.Start(Ui.GamePath)!;
        Ui.Pump(200);
        Ui.Find<WinForms.Button>(form, "btnStartGame").PerformClick();
        Assert.Equal((uint)game.Id, Ui.Get<RuntimeData>().GamePid);
        Assert.Single(Games());
        Ui.Close(form);
    }

    [Fact]
    public void AutoStartStartsGame()
    {
        // With AutoStart and a valid path, the game must be launched and attached during startup
        // without any click.
        var form = Ui.Start(c => { c.GamePath = Ui.GamePath; c.AutoStart = true; });
        Assert.NotEqual(0u, Ui.Get<RuntimeData>().GamePid);
        Assert.Single(Games());
        Ui.Close(form);
    }

    [Fact]
    public void AutoLoadWaitsForGameOrCancel()
    {
        var form = Ui.Start();
        // 没有有效路径时先设置路径, 取消则不再等待
        var setup = Ui.OnDialog("设置游戏路径", dialog => Ui.Find<WinForms.Button>(dialog, "btnCancel").PerformClick());
        Ui.Find<WinForms.Button>(form, "btnAutoLoad").PerformClick();
        Assert.Single(setup);

        // Second pass: a valid path skips setup, and cancelling the wait leaves GamePid at 0.
        Ui.Get<Config>().GamePath = Ui.GamePath;
        Ui.OnDialog("自动加载", dialog => Ui.Find<WinForms.Button>(dialog, "btnCancel").PerformClick());
        Ui.Find<WinForms.Button>(form, "btnAutoLoad").PerformClick();
        Assert.Equal(0u, Ui.Get<RuntimeData>().GamePid);

        // Third pass: the game is launched while the dialog waits, and the dialog must attach to
        // that very process.
        Ui.OnDialog("自动加载", _ => Diagnostics.Process.Start(Ui.GamePath));
        Ui.Find<WinForms.Button>(form, "btnAutoLoad").PerformClick();
        Assert.Equal(Games().Single().Pid, Ui.Get<RuntimeData>().GamePid);
        Assert.True(Ui.Until(() => !ButtonsEnabled(form)));
        Ui.Close(form);
    }

    /// <summary>
    /// An empty entry, and an existing file with no UnityPlayer.dll beside it, must each show an
    /// error containing the given text.
    /// </summary>
    [Theory]
    [InlineData("", "请选择游戏路径")]
    [InlineData("/bin/sh", "UnityPlayer.dll")]
    public void SetupRefusesInvalidPath(string path, string message)
    {
        Ui.Start().Close();
        var setup = Ui.Get<SetupForm>();
        setup.Show();
        Ui.Find<WinForms.TextBox>(setup, "txtGamePath").Text = path;
        var seen = Ui.OnDialog("错误", box => box.Close());
        Ui.Find<WinForms.Button>(setup, "btnOk").PerformClick();
        Assert.Contains(message, Assert.Single(seen));
        // The dialog stays visible because btnOk_Click returned without setting DialogResult.
        Assert.True(setup.Visible);
        setup.Close();
        Ui.Pump(300);
    }
}
