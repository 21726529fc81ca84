/*
 * Decides whether a window title belongs to an app rule. It reduces the rule's stored names to
 * bare process names and tests each one as a case-insensitive substring of the title.
 * BuildMatchName chooses the name saved with a rule. Throughout, the placeholder shown when no app
 * is chosen is treated as an empty name.
 */
using MilaZa.Models;

namespace MilaZa.Core;

/// <summary>
/// 自动匹配：判断前台窗口标题属于哪条应用规则（ZiDongPiPei.json 的 applist）
/// </summary>
public static class AppAutoMatchResolver
{
    /// <summary>
    /// Placeholder value for an unselected app. It is never returned as a name or used as a
    /// candidate.
    /// </summary>
    private const string WeiXuanZe = "请选择";

    /// <summary>
    /// 保存规则时生成的匹配名：进程名（去掉目录和 .exe），没有则取程序路径的文件名，再没有则用显示名称
    /// </summary>
    public static string BuildMatchName(string appName, string appDisplayName, string appPath)
    {
        // The order sets the priority. The display name is used only when both the name and the
        // path reduce to nothing, and if all three are empty the result is an empty string.
        foreach (var name in new[] { ToProcessName(appName), ToProcessName(appPath), appDisplayName?.Trim() })
        {
            if (!string.IsNullOrEmpty(name) && name != WeiXuanZe)
            {
                return name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 一条规则可用来匹配的名称：匹配名、进程名、显示名称、程序文件名（未选择应用的规则没有候选）
    /// </summary>
    public static IEnumerable<string> EnumerateMatchCandidates(Applist rule)
    {
        if (rule == null)
        {
            return Enumerable.Empty<string>();
        }

        // Duplicates are removed ignoring case, so "CS2" and "cs2" are tested once.
        return new[] { ToProcessName(rule.appmatchname), ToProcessName(rule.appname), rule.appdisplayname?.Trim(), ToProcessName(rule.apppath) }
            .Where(name => !string.IsNullOrEmpty(name) && name != WeiXuanZe)
            .Distinct(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 窗口标题含有规则的某个候选名（不区分大小写）即为匹配；标题是 exe 名或完整路径时同样成立
    /// </summary>
    public static bool IsMatch(string windowTitle, Applist rule)
    {
        if (string.IsNullOrWhiteSpace(windowTitle))
        {
            return false;
        }

        // Because this is a substring test, a short candidate such as "cs" also matches any title
        // that merely contains those letters.
        return EnumerateMatchCandidates(rule).Any(name => windowTitle.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    // "C:\Games\cs2.exe" / "cs2.exe" -> "cs2"（Windows 与其他系统的路径分隔符都认）
    private static string ToProcessName(string name)
    {
        if (string.IsNullOrWhiteSpace(name) || name.Trim() == WeiXuanZe)
        {
            return string.Empty;
        }

        name = name.Trim();
        // LastIndexOfAny returns −1 when there is no separator, so adding 1 keeps the whole
        // string. A name that ends in a separator becomes empty.
        name = name.Substring(name.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        return name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
    }
}
