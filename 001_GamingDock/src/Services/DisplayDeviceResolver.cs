/*
 * Builds a DisplayOutputInfo for one monitor id. The id is normalized to its display source name,
 * then matched against the SDK monitor index, the Windows screens and the SDK EDID name list. Flag
 * words are set from whether each lookup found something. Ids that do not normalize to a DISPLAY
 * source give null.
 */
using MilaZa.Core;

namespace MilaZa.Services;

/// <summary>
/// 由显示器 id（\\.\DISPLAYn\Monitor0）找到它所在的显示源（\\.\DISPLAYn）与显示器信息，供固件升级定位目标。
/// </summary>
internal static class DisplayDeviceResolver
{
    private const int DISPLAY_DEVICE_ACTIVE = 0x1;               // 显示器：已激活
    private const int DISPLAY_DEVICE_ATTACHED = 0x2;             // 显示器：已连接
    private const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x1;  // 显示源：已接入桌面
    private const int DISPLAY_DEVICE_PRIMARY_DEVICE = 0x4;       // 显示源：主显示器

    public static DisplayOutputInfo ResolveByMonitorId(string monitorId, IReadOnlyDictionary<string, MonitorInfo> monitorIndex)
    {
        var sourceName = NormalizeSourceName(monitorId);
        // A null or blank id becomes empty here and exits with null before monitorId.Trim is ever
        // called.
        if (!sourceName.StartsWith(@"\\.\DISPLAY", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        MonitorInfo monitor = null;
        // A missing entry or a null index leaves monitor null, so later fields fall back to empty
        // strings and zero flags.
        monitorIndex?.TryGetValue(monitorId.Trim(), out monitor);
        // Screen device names go through the same normalization, so differing case or a monitor
        // suffix still matches.
        var screen = Screen.AllScreens.FirstOrDefault(item =>
            string.Equals(NormalizeSourceName(item.DeviceName), sourceName, StringComparison.OrdinalIgnoreCase));
        // SDK 列表里的 name 是 Windows 的显示器设备串（如 Generic PnP Monitor）；显示名取 EDID 名称，没有时取型号（同 Tools.MergeMonitorName）
        var monitorName = GartetroSdk.GetMonitorNames()
            .FirstOrDefault(item => string.Equals(item.id, monitorId.Trim(), StringComparison.OrdinalIgnoreCase))?.name ?? string.Empty;

        // The source gets 0x1 when a screen matched, plus 0x4 if it is primary (0x5), and the
        // monitor gets 0x3 when the index has it. The display name prefers the EDID name, then the
        // model, then the source name with its first four characters dropped, e.g. DISPLAY2.
        return new DisplayOutputInfo(
            monitorId.Trim(),
            sourceName,
            monitor?.gpu ?? string.Empty,
            screen == null ? 0 : DISPLAY_DEVICE_ATTACHED_TO_DESKTOP | (screen.Primary ? DISPLAY_DEVICE_PRIMARY_DEVICE : 0),
            monitor?.name ?? string.Empty,
            string.Empty,
            monitor == null ? 0 : DISPLAY_DEVICE_ACTIVE | DISPLAY_DEVICE_ATTACHED,
            monitorName,
            monitor?.model ?? string.Empty,
            monitor?.sn ?? string.Empty,
            !string.IsNullOrWhiteSpace(monitorName) ? monitorName.Trim()
                : !string.IsNullOrWhiteSpace(monitor?.model) ? monitor.model.Trim()
                : sourceName.Substring(4));
    }

    /// <summary>
    /// 显示源名统一为 \\.\DISPLAYn：去掉显示器段（\Monitor0），补上 \\.\ 前缀，大写；其他名字只去空白。
    /// </summary>
    public static string NormalizeSourceName(string? sourceName)
    {
        // Null or blank gives empty, which then fails the StartsWith test in ResolveByMonitorId.
        if (string.IsNullOrWhiteSpace(sourceName))
        {
            return string.Empty;
        }

        // \\.\DISPLAY2\Monitor0 and display2 both become \\.\DISPLAY2. The digits must be followed
        // by a backslash or the end, so DISPLAY2X is only trimmed.
        var match = System.Text.RegularExpressions.Regex.Match(sourceName.Trim(), @"^(?:\\\\\.\\)?(DISPLAY\d+)(?:\\|$)",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return match.Success ? @"\\.\" + match.Groups[1].Value.ToUpperInvariant() : sourceName.Trim();
    }
}
