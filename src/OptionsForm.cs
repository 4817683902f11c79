/*
 * Toggles AutoExit through a check box bound to the shared Config, so each click updates the
 * property at once rather than when the dialog closes.
 */
using EFUnlock.Model;
using WinForms = System.Windows.Forms;

namespace EFUnlock;

/// <summary>
///     其它选项窗口
/// </summary>
public sealed partial class OptionsForm : WinForms.Form
{
    public OptionsForm(Config config)
    {
        InitializeComponent();
        // 游戏退出时自动退出
        cbAutoExit.DataBindings.Add(nameof(cbAutoExit.Checked), config, nameof(config.AutoExit),
            false, WinForms.DataSourceUpdateMode.OnPropertyChanged);
    }
}
