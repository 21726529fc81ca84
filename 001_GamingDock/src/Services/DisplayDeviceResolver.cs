// 占位（临时）：由固件升级的实现替换，提交前必须完成。
using MilaZa.Core;

namespace MilaZa.Services;

internal static class DisplayDeviceResolver
{
    public static DisplayOutputInfo ResolveByMonitorId(string monitorId, IReadOnlyDictionary<string, MonitorInfo> monitorIndex) => null;
    public static string NormalizeSourceName(string sourceName) => sourceName;
}
