/*
 * Picks the monitor that a firmware upgrade should target from the list GartetroSdk.GetMonitors
 * reports, and packs it with its matched display output into a FirmwareUpgradeTarget.
 * ResolveCurrent tries three rules in order: a match on the current monitor id taken from AppState
 * or Tools, then AppState.MonitorIndex, then the first monitor whose ishkc is 1. It throws if none
 * of them applies. BuildTarget looks up the display output through DisplayDeviceResolver, logs
 * whether it was found, and puts empty strings in place of a missing output or missing id.
 */
using MilaZa.Core;

namespace MilaZa.Services;

internal static class FirmwareUpgradeTargetResolver
{
    public static FirmwareUpgradeTarget ResolveCurrent()
    {
        // A null result becomes an empty array, so with zero monitors every rule below is skipped
        // and the exception is thrown.
        var monitors = GartetroSdk.GetMonitors() ?? Array.Empty<MonitorInfo>();
        // The earliest non-blank source wins, trimmed. If all are blank the result is an empty
        // string, which turns off id matching in the loop below.
        var currentId = FirstNonEmpty(
            AppState.CurrentDisplayId,
            AppState.MonitorInfo?.id,
            Tools.GetmonitorId());

        for (var i = 0; i < monitors.Length; i++)
        {
            var monitor = monitors[i];
            // Ids are compared trimmed and without regard to case, so " ABC1 " matches "abc1".
            if (currentId.Length == 0 || !string.Equals(NormalizeMonitorId(monitor.id), NormalizeMonitorId(currentId), StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            return BuildTarget(monitors, monitor, i);
        }

        // The bounds check keeps a stale or negative index such as -1 from reaching the array.
        if (AppState.MonitorIndex >= 0 && AppState.MonitorIndex < monitors.Length)
        {
            var monitor = monitors[AppState.MonitorIndex];
            return BuildTarget(monitors, monitor, AppState.MonitorIndex);
        }

        // This is the last resort; a monitor that fails all three rules reaches the throw.
        var fallbackIndex = Array.FindIndex(monitors, item => item.ishkc == 1);
        if (fallbackIndex >= 0)
        {
            return BuildTarget(monitors, monitors[fallbackIndex], fallbackIndex);
        }

        throw new InvalidOperationException("未找到当前显示器在固件工具中的索引。");
    }

    private static FirmwareUpgradeTarget BuildTarget(MonitorInfo[] monitors, MonitorInfo monitor, int gartetroIndex)
    {
        // The lookup table is rebuilt from the whole SDK list on every call and passed to the
        // resolver together with the chosen id.
        var monitorIndex = BuildMonitorIndex(monitors);
        var output = DisplayDeviceResolver.ResolveByMonitorId(monitor.id, monitorIndex);
        // Falls back from the SDK name and model to the names stored in AppState, and is empty if
        // all of them are blank.
        var monitorName = FirstNonEmpty(monitor.name, monitor.model, AppState.MonitorName, AppState.CurrentName);
        LogHelper.Info(output is null
            ? $"[固件升级] target.output.resolve miss, monitorId={monitor.id}, gartetroIndex={gartetroIndex}, monitorName={monitorName}"
            : $"[固件升级] target.output.resolve success, monitorId={monitor.id}, gartetroIndex={gartetroIndex}, sourceName={output.sourceName}, displayName={output.displayName}");

        LogHelper.Info(
            $"[固件升级] target.resolve, monitorId={monitor.id}, gartetroIndex={gartetroIndex}, " +
            $"monitorName={monitorName}, sourceName={output?.sourceName ?? string.Empty}, displayName={output?.displayName ?? string.Empty}");

        return new FirmwareUpgradeTarget(
            monitor.id ?? string.Empty,
            monitorName,
            gartetroIndex,
            output?.sourceName ?? string.Empty,
            output?.displayName ?? string.Empty,
            monitor.sn ?? string.Empty);
    }

    private static IReadOnlyDictionary<string, MonitorInfo> BuildMonitorIndex(IEnumerable<MonitorInfo> monitors)
    {
        // Blank ids are skipped. For ids that are equal after trimming and ignoring case, the
        // first monitor in list order is kept, so duplicates cannot make ToDictionary throw.
        return monitors
            .Where(item => !string.IsNullOrWhiteSpace(item.id))
            .GroupBy(item => NormalizeMonitorId(item.id)!, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
    }

    private static string NormalizeMonitorId(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim();
    }

    private static string FirstNonEmpty(params string?[] values)
    {
        foreach (var value in values)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value.Trim();
            }
        }

        return string.Empty;
    }
}

/// <summary>
/// monitorIndex holds the chosen monitor's position in the GartetroSdk monitor array, as
/// ResolveCurrent found it.
/// </summary>
internal sealed record FirmwareUpgradeTarget(
    string monitorId,
    string monitorName,
    int monitorIndex,
    string sourceName,
    string displayName,
    string sn);
