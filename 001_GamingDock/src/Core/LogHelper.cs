/*
 * Formats each message with time, level and managed thread id, sends it to debug output, then
 * appends it to the day's file. Info, Warn, Error and Debug differ only in the level tag.
 */
using System.Diagnostics;

namespace MilaZa.Core;

/// <summary>
/// 日志：按天写入程序目录下 Log\yyyy-MM-dd.log
/// </summary>
public static class LogHelper
{
    private static readonly object _lock = new();

    public static void Info(string msg) => Write("INFO", msg);

    public static void Warn(string msg) => Write("WARN", msg);

    public static void Error(string msg) => Write("ERROR", msg);

    public static void Debug(string msg) => Write("DEBUG", msg);

    private static void Write(string level, string msg)
    {
        var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] [{Thread.CurrentThread.ManagedThreadId}] {msg}";
        System.Diagnostics.Debug.WriteLine(line);
        try
        {
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // The lock serializes appends so lines from different threads are written whole and in
            // turn.
            lock (_lock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, $"{DateTime.Now:yyyy-MM-dd}.log"), line + Environment.NewLine);
            }
        }
        catch (Exception ex)
        {
            // A failed write goes only to Trace, so logging never throws to the caller.
            Trace.WriteLine("写日志失败：" + ex.Message);
        }
    }
}
