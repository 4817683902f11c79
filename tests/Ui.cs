/*
 * Builds the services and main window the way Program does and runs the window on the test thread.
 * The thread gets a WinForms synchronization context, and callers drive it by pumping messages
 * with Until or Pump instead of Application.Run. Reflection helpers reach private fields, and
 * OnDialog uses message-driven timers to answer modal dialogs, which block the test thread until
 * they close. Tests run one at a time because they share the config file, the service provider and
 * the pipe name.
 */
using System.Reflection;
using EFUnlock;
using EFUnlock.Model;
using Microsoft.Extensions.DependencyInjection;
using IO = System.IO;
using WinForms = System.Windows.Forms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EFTool.Tests;

/// <summary>
///     测试辅助: 像 Program 一样创建主窗口, 并在测试线程上处理消息
/// </summary>
public static class Ui
{
    public static readonly string ConfigPath = IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");

    public static readonly string GamePath = IO.Path.GetFullPath(IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
        "../../../../stubs/game/Game.exe"));

    /// <summary>
    ///     清除配置文件, 按需修改配置, 然后启动程序
    /// </summary>
    public static MainForm Start(Action<Config>? setup = null, HttpClient? httpClient = null, bool fresh = true)
    {
        if (fresh) IO.File.Delete(ConfigPath);
        // Without this context, awaits inside the form would not resume on this pumped thread.
        SynchronizationContext.SetSynchronizationContext(new WinForms.WindowsFormsSynchronizationContext());
        var services = Program.CreateServices();
        if (httpClient != null) services.AddSingleton(httpClient);
        Program.ServiceProvider = services.BuildServiceProvider();
        // setup edits the Config from the new provider before MainForm is resolved, so the form
        // reads the edited values.
        setup?.Invoke(Get<Config>());
        var form = Get<MainForm>();
        form.Show();
        Pump(300);
        return form;
    }

    private static readonly List<WinForms.Timer> Timers = [];

    public static T Get<T>() where T : notnull => Program.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    ///     关闭主窗口并等待管道关闭
    /// </summary>
    public static void Close(WinForms.Form form)
    {
        // 未等到对话框的计时器随测试结束, 不影响下一个测试
        Timers.ForEach(t => t.Stop());
        form.Close();
        // Pumping after Close lets the closing handlers run and the pipe shut down before the next
        // test starts.
        Pump(500);
    }

    /// <summary>
    /// Searches all nested controls. Single throws when the name matches none or several.
    /// </summary>
    public static T Find<T>(WinForms.Control parent, string name) where T : WinForms.Control =>
        (T)parent.Controls.Find(name, true).Single();

    /// <summary>
    /// Looks only at fields declared on the runtime type. A missing name throws.
    /// </summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(target);

    /// <summary>
    ///     处理消息直到条件成立或超时
    /// </summary>
    public static bool Until(Func<bool> condition, int timeoutMs = 5000)
    {
        var end = DateTime.Now.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            // Returns false on timeout instead of throwing, so callers assert on the result.
            if (DateTime.Now > end) return false;
            WinForms.Application.DoEvents();
            Thread.Sleep(10);
        }

        return true;
    }

    /// <summary>
    /// The condition is never true, so this always pumps for the full time.
    /// </summary>
    public static void Pump(int ms) => Until(() => false, ms);

    /// <summary>
    ///     标题为 title 的窗口出现时执行 action (在模态循环中由计时器触发), 返回见到的窗口文本
    /// </summary>
    public static List<string> OnDialog(string title, Action<WinForms.Form> action)
    {
        // seen fills later, from a timer tick, so callers read it only after the dialog has been
        // shown and handled.
        List<string> seen = [];
        var timer = new WinForms.Timer { Interval = 50 };
        Timers.Add(timer);
        timer.Tick += (_, _) =>
        {
            var dialog = WinForms.Application.OpenForms.Cast<WinForms.Form>().FirstOrDefault(f => f.Text == title);
            if (dialog == null) return;
            // Stopped before the action runs, so each dialog is handled once.
            timer.Stop();
            // 消息框的正文不在控件中, 从窗口类型的字符串字段读取
            var fields = dialog.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(dialog));
            seen.Add(string.Join(" ", dialog.Controls.Cast<WinForms.Control>().Select(c => c.Text).Concat(fields)));
            action(dialog);
        };
        timer.Start();
        return seen;
    }
}
