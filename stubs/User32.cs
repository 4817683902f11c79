/*
 * 替身: 代替 NuGet 上没有的 Vanara.PInvoke.User32 包, 只含本程序调用的 GetAsyncKeyState。
 * 在 Windows 上调用系统的 user32.dll; 在 Linux 上由 stubs/win32.c 编译出的库代替。
 */
using System.Runtime.InteropServices;

namespace Vanara.PInvoke;

public static class User32
{
    /// <summary>
    ///     查询按键状态: 高位为按下, 低位为自上次查询后按下过
    /// </summary>
    [DllImport("user32.dll")]
    public static extern short GetAsyncKeyState(int vKey);
}
