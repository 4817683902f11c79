/*
 * Drives the main window through its controls and checks what it shows and what survives a
 * restart. Most tests start from a deleted config, change controls, and close the form so it
 * saves. They then start again with fresh: false and read the saved file back. The last tests
 * cover the tray icon and check that closing stops the background tasks and the pipe listener.
 */
using EFUnlock.Model;
using EFUnlock.Service;
using IO = System.IO;
using WinForms = System.Windows.Forms;

namespace EFTool.Tests;

/// <summary>
///     主窗口: 默认值、各组控件、保存与托盘
/// </summary>
public class MainFormTests
{
    [Fact]
    public void OpensWithDefaultsAndHotkeysInCodeOrder()
    {
        var form = Ui.Start();
        Assert.Equal("EFTool", form.Text);
        // With a fresh config the limit field holds 144 yet stays disabled.
        Assert.Equal(144, Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit").Value);
        Assert.False(Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit").Enabled);
        var combo = Ui.Find<WinForms.ComboBox>(form, "comboHotkey");
        Assert.Null(combo.SelectedItem);
        // The expected order skips the CSV header, splits each row on commas and sorts by the
        // second column as an integer, so keys are listed by code rather than by name. The path
        // climbs four levels from the test output directory.
        var rows = IO.File.ReadAllLines("../../../../src/Resource/virtual_key.csv").Skip(1)
            .Select(l => l.Split(',')).OrderBy(r => int.Parse(r[1])).Select(r => r[0]);
        Assert.Equal(rows, combo.Items.Cast<string>());
        Ui.Close(form);
    }

    [Fact]
    public void UnknownSavedHotkeyLeavesListUnselected()
    {
        // 999 has no row in the key list, so nothing may be selected.
        var form = Ui.Start(c => c.NoCensorToggleKey = 999);
        Assert.Null(Ui.Find<WinForms.ComboBox>(form, "comboHotkey").SelectedItem);
        Ui.Close(form);
    }

    [Fact]
    public void FpsGroupEnablesControlsAndKeepsValues()
    {
        var form = Ui.Start();
        var unlimited = Ui.Find<WinForms.CheckBox>(form, "cbUnlimitFps");
        var number = Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit");
        Assert.False(unlimited.Enabled);
        // The unlimited box and the number become usable only after the limit box is checked.
        // Checking unlimited then disables the number again while its value stays.
        Ui.Find<WinForms.CheckBox>(form, "cbEnableFpsLimit").Checked = true;
        Assert.True(unlimited.Enabled && number.Enabled);
        number.Value = 60;
        unlimited.Checked = true;
        Assert.False(number.Enabled);
        Ui.Close(form);

        // fresh: false keeps the file written on close, so all three values and the derived
        // disabled state must come back.
        form = Ui.Start(fresh: false);
        Assert.True(Ui.Find<WinForms.CheckBox>(form, "cbEnableFpsLimit").Checked);
        Assert.True(Ui.Find<WinForms.CheckBox>(form, "cbUnlimitFps").Checked);
        Assert.Equal(60, Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit").Value);
        Assert.False(Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit").Enabled);
        Ui.Close(form);
    }

    [Fact]
    public void FovSliderAndNumberFollowEachOtherAndKeepValues()
    {
        var form = Ui.Start();
        var track = Ui.Find<WinForms.TrackBar>(form, "trackFov");
        var number = Ui.Find<WinForms.NumericUpDown>(form, "numFovDelta");
        Ui.Find<WinForms.CheckBox>(form, "cbEnableFov").Checked = true;
        Assert.True(track.Enabled && number.Enabled);
        // The slider works in hundredths: 1250 shows as 12.5, and -3.25 typed in the number moves
        // the slider to -325.
        track.Value = 1250;
        Assert.Equal(12.5m, number.Value);
        number.Value = -3.25m;
        Assert.Equal(-325, track.Value);
        Ui.Find<WinForms.CheckBox>(form, "cbFovSmooth").Checked = true;
        Ui.Close(form);

        form = Ui.Start(fresh: false);
        Assert.True(Ui.Find<WinForms.CheckBox>(form, "cbFovSmooth").Checked);
        Assert.Equal(-3.25m, Ui.Find<WinForms.NumericUpDown>(form, "numFovDelta").Value);
        Assert.Equal(-325, Ui.Find<WinForms.TrackBar>(form, "trackFov").Value);
        Ui.Close(form);
    }

    [Fact]
    public void BlurSettingsAreKept()
    {
        var form = Ui.Start();
        Ui.Find<WinForms.CheckBox>(form, "cbDisableCensor").Checked = true;
        Ui.Find<WinForms.ComboBox>(form, "comboHotkey").SelectedItem = "F6";
        Ui.Close(form);

        form = Ui.Start(fresh: false);
        Assert.True(Ui.Find<WinForms.CheckBox>(form, "cbDisableCensor").Checked);
        Assert.Equal("F6", Ui.Find<WinForms.ComboBox>(form, "comboHotkey").SelectedItem);
        // The config stores the key's code rather than its text, so F6 is saved as 0x75.
        Assert.Equal(0x75, Ui.Get<Config>().NoCensorToggleKey);
        Ui.Close(form);
    }

    [Fact]
    public void StartsInTrayAndComesBack()
    {
        var form = Ui.Start();
        // Auto start is cleared before the restart. The form must then start hidden with only the
        // tray icon visible.
        Ui.Find<WinForms.CheckBox>(form, "cbAutoStart").Checked = false;
        Ui.Find<WinForms.CheckBox>(form, "cbStartMinimized").Checked = true;
        Ui.Close(form);

        form = Ui.Start(fresh: false);
        Assert.True(Ui.Find<WinForms.CheckBox>(form, "cbStartMinimized").Checked);
        Assert.False(form.Visible);
        Assert.True(Ui.Field<WinForms.NotifyIcon>(form, "notifyIcon").Visible);
        form.RestoreFromTray();
        Assert.True(form.Visible && form.ShowInTaskbar);
        Assert.Equal(WinForms.FormWindowState.Normal, form.WindowState);

        // Exit from the tray menu must dispose the form by itself, without Ui.Close. The extra
        // pump lets shutdown finish before the next test.
        Ui.Field<WinForms.ToolStripMenuItem>(form, "trayMenuExit").PerformClick();
        Assert.True(Ui.Until(() => form.IsDisposed));
        Ui.Pump(500);
    }

    [Fact]
    public void ClosingSavesAndEndsBothLoops()
    {
        var form = Ui.Start();
        Ui.Find<WinForms.NumericUpDown>(form, "numFpsLimit").Value = 90;
        // 窗口关闭时两个循环与管道监听都已结束
        var stopped = false;
        // The handler reads the private tasks when FormClosed fires. By then the loops must
        // already be canceled and the listener finished, not later during the pump.
        form.FormClosed += (_, _) => stopped = Ui.Field<Task>(form, "_hotkeyTask").IsCanceled &&
                                               Ui.Field<Task>(form, "_buttonStateTask").IsCanceled &&
                                               Ui.Field<Task>(Ui.Get<IpcService>(), "_listenTask").IsCompleted;
        Ui.Close(form);
        Assert.Contains("\"TargetFps\":90", IO.File.ReadAllText(Ui.ConfigPath));
        Assert.True(stopped);
    }
}
