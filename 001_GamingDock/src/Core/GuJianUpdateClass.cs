/*
 * Starts an external program without a window. It joins the arguments with spaces, wraps any
 * argument containing a space in quotes, and logs the command line first.
 */
using System.Diagnostics;

namespace MilaZa.Core;

/// <summary>
/// 以无窗口方式启动外部程序（升级程序、taskkill 等）
/// </summary>
public static class GuJianUpdateClass
{
    public static void execupdateappnocmd(string fileName, string[] args)
    {
        string arguments = string.Join(" ", args.Select(a => a.Contains(" ") ? $"\"{a}\"" : a));
        LogHelper.Info($"启动程序：{fileName} {arguments}");
        Process.Start(new ProcessStartInfo(fileName, arguments)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden
        });
    }
}
