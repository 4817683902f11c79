/*
 * Shows a fixed-size about dialog and fills its version label from Program.Version once the
 * designer layout has run.
 */
using WinForms = System.Windows.Forms;

namespace EFUnlock;

/// <summary>
///     关于窗口
/// </summary>
public sealed partial class AboutForm : WinForms.Form
{
    public AboutForm()
    {
        InitializeComponent();
        labelVersion.Text = $"版本: {Program.Version}";
    }
}
