// 占位（临时）：由自动匹配的实现替换，提交前必须完成。
using MilaZa.Models;

namespace MilaZa.Core
{
    public static class AppAutoMatchResolver
    {
        public static bool IsMatch(string windowTitle, Applist rule) => false;
        public static IEnumerable<string> EnumerateMatchCandidates(Applist rule) => Enumerable.Empty<string>();
        public static string BuildMatchName(string appName, string appDisplayName, string appPath) => appName;
    }
}
