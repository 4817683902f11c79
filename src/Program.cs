/*
 * Starts the WinForms app by building the dependency container and running the MainForm resolved
 * from it. Config, RuntimeData, both services, the HttpClient and MainForm are singletons shared
 * by every form. The dialogs are transient, so each resolve returns a new window.
 */
using EFUnlock.Model;
using EFUnlock.Service;
using Microsoft.Extensions.DependencyInjection;
using WinForms = System.Windows.Forms;

namespace EFUnlock;

public static class Program
{
    /// <summary>
    ///     程序构建号
    /// </summary>
    public const int Version = 1;

    /// <summary>
    ///     服务容器
    /// </summary>
    public static IServiceProvider ServiceProvider { get; set; } = null!;

    /// <summary>
    ///     程序入口
    /// </summary>
    [STAThread]
    private static void Main()
    {
        WinForms.Application.EnableVisualStyles();
        WinForms.Application.SetCompatibleTextRenderingDefault(false);
        // Assigned before Run, so MainForm and the dialogs it opens can resolve services through
        // ServiceProvider.
        ServiceProvider = CreateServices().BuildServiceProvider();
        WinForms.Application.Run(ServiceProvider.GetRequiredService<MainForm>());
    }

    /// <summary>
    ///     注册服务
    /// </summary>
    public static ServiceCollection CreateServices()
    {
        var services = new ServiceCollection();
        // The factory runs on the first resolve, so config.json is read then rather than here.
        services.AddSingleton(_ => Config.Load());
        services.AddSingleton<RuntimeData>();
        services.AddSingleton<GameService>();
        services.AddSingleton<IpcService>();
        services.AddSingleton(_ => new HttpClient());
        services.AddSingleton<MainForm>();
        services.AddTransient<SetupForm>();
        // Transient, so every GetRequiredService call returns a new dialog instance.
        services.AddTransient<AutoLoadDialog>();
        services.AddTransient<OptionsForm>();
        services.AddTransient<AboutForm>();
        services.AddTransient<DownloadForm>();
        return services;
    }
}
