/*
 * Asks for the game executable path, checks it and saves it to Config. The text box starts with
 * the current GamePath. OK trims the entry; an empty or invalid path shows an error and keeps the
 * dialog open. A valid path is stored, config.json is written, and the dialog closes with
 * DialogResult.OK. IsValidPath is static so other code can check a saved path without opening this
 * form.
 */
using EFUnlock.Model;
using IO = System.IO;
using WinForms = System.Windows.Forms;

namespace EFUnlock;

/// <summary>
///     游戏路径设置窗口
/// </summary>
public sealed partial class SetupForm : WinForms.Form
{
    /// <summary>
    ///     配置文件对象
    /// </summary>
    private readonly Config _config;

    public SetupForm(Config config)
    {
        _config = config;
        InitializeComponent();
        txtGamePath.Text = _config.GamePath;
    }

    /// <summary>
    ///     游戏路径是否有效: 与主窗口相同的校验, 文件存在且同目录下有 UnityPlayer.dll
    /// </summary>
    public static bool IsValidPath(string path) =>
        IO.File.Exists(path) && IO.File.Exists(IO.Path.Combine(IO.Path.GetDirectoryName(path) ?? string.Empty, "UnityPlayer.dll"));

    /// <summary>
    ///     浏览按钮点击事件
    /// </summary>
    private void btnBrowse_Click(object sender, EventArgs e)
    {
        using var dialog = new WinForms.OpenFileDialog();
        dialog.Filter = @"游戏程序 (*.exe)|*.exe";
        // Cancelling the file dialog leaves the text unchanged.
        if (dialog.ShowDialog(this) == WinForms.DialogResult.OK)
            txtGamePath.Text = dialog.FileName;
    }

    /// <summary>
    ///     确定按钮点击事件
    /// </summary>
    private async void btnOk_Click(object sender, EventArgs e)
    {
        var path = txtGamePath.Text.Trim();
        if (string.IsNullOrEmpty(path))
        {
            WinForms.MessageBox.Show(this, @"请选择游戏路径", @"错误", WinForms.MessageBoxButtons.OK,
                WinForms.MessageBoxIcon.Error);
            return;
        }

        // /bin/sh exists, but /bin has no UnityPlayer.dll, so it is refused here.
        if (!IsValidPath(path))
        {
            WinForms.MessageBox.Show(this, @"游戏路径无效: 未找到游戏程序或 UnityPlayer.dll", @"错误",
                WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Error);
            return;
        }

        // GamePath changes only after validation, so Cancel or an invalid entry leaves the config
        // as it was.
        _config.GamePath = path;
        await _config.Save();
        // Setting DialogResult closes the modal dialog. btnOk has no DialogResult of its own, so
        // the early returns above keep the dialog open.
        DialogResult = WinForms.DialogResult.OK;
    }
}
