/*
 * Maps a FirmwareUpgradeTarget onto one entry of a list of device names. It returns the chosen
 * index, a display name, and a tag naming the strategy used. Resolve tries a source-name match
 * first, then a sole device, then the target's SDK monitor index. If none of these fits, it still
 * returns that index with a failure tag, so callers must check the tag or the bounds. Names are
 * compared using letters and digits only, upper-cased, and FormatDeviceList renders the list for
 * logs.
 */
namespace MilaZa.Services;

internal static class RennoviaFirmwareTargetMatcher
{
    public static RennoviaFirmwareTarget Resolve(FirmwareUpgradeTarget target, IReadOnlyList<string> devices)
    {
        var sourceIndex = ResolveDeviceIndexBySourceName(target.sourceName, devices);
        if (sourceIndex.HasValue)
        {
            return new RennoviaFirmwareTarget(sourceIndex.Value, ResolveDeviceName(devices, sourceIndex.Value, target.monitorName), "sourceName");
        }

        if (devices.Count == 1)
        {
            return new RennoviaFirmwareTarget(0, ResolveDeviceName(devices, 0, target.monitorName), "single-device");
        }

        if (target.monitorIndex >= 0 && target.monitorIndex < devices.Count)
        {
            return new RennoviaFirmwareTarget(target.monitorIndex, ResolveDeviceName(devices, target.monitorIndex, target.monitorName), "legacy-index");
        }

        // The index here may be -1 or past the end of the list; the tag tells an empty list apart
        // from an out-of-range index.
        return new RennoviaFirmwareTarget(
            target.monitorIndex,
            target.monitorName,
            devices.Count == 0 ? "legacy-index-empty-list" : "legacy-index-out-of-range");
    }

    public static string FormatDeviceList(IReadOnlyList<string> devices)
    {
        if (devices.Count == 0)
        {
            return "<empty>";
        }

        return string.Join(" | ", devices.Select((item, index) => $"[{index}] {CleanLogValue(item)}"));
    }

    private static int? ResolveDeviceIndexBySourceName(string? sourceName, IReadOnlyList<string> devices)
    {
        // After removing \\.\ and every character that is not a letter or digit, a blank result
        // means there is no source name to match.
        var normalizedSourceName = NormalizeDeviceMatchText(
            DisplayDeviceResolver.NormalizeSourceName(sourceName).Replace(@"\\.\", string.Empty));

        if (string.IsNullOrWhiteSpace(normalizedSourceName))
        {
            return null;
        }

        for (var i = 0; i < devices.Count; i++)
        {
            var normalizedDevice = NormalizeDeviceMatchText(devices[i]);
            if (string.IsNullOrWhiteSpace(normalizedDevice))
            {
                continue;
            }

            // 紧跟数字的不算：DISPLAY1 不是 DISPLAY10
            var at = normalizedDevice.IndexOf(normalizedSourceName, StringComparison.OrdinalIgnoreCase);
            // Only the first occurrence in each device is tested, and the first device that
            // matches wins. For example, DISPLAY1 matches PORTDISPLAY1 but not PORTDISPLAY10.
            if (at >= 0 && (at + normalizedSourceName.Length == normalizedDevice.Length || !char.IsDigit(normalizedDevice[at + normalizedSourceName.Length])))
            {
                return i;
            }
        }

        return null;
    }

    private static string NormalizeDeviceMatchText(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return string.Empty;
        }

        // The output is never longer than the input, so a buffer of value.Length chars is always
        // large enough.
        Span<char> buffer = stackalloc char[value.Length];
        var length = 0;
        foreach (var ch in value.Trim())
        {
            if (!char.IsLetterOrDigit(ch))
            {
                continue;
            }

            buffer[length++] = char.ToUpperInvariant(ch);
        }

        return buffer.Slice(0, length).ToString();
    }

    /// <summary>
    /// An index out of range or a blank entry falls back to the monitor name; otherwise the entry
    /// is flattened onto one line.
    /// </summary>
    private static string ResolveDeviceName(IReadOnlyList<string> devices, int index, string fallback)
    {
        return index >= 0 && index < devices.Count && !string.IsNullOrWhiteSpace(devices[index])
            ? CleanLogValue(devices[index])
            : fallback;
    }

    /// <summary>
    /// Line breaks are turned into spaces so that each device stays on one log line.
    /// </summary>
    private static string CleanLogValue(string? value)
    {
        return string.IsNullOrWhiteSpace(value)
            ? "<empty>"
            : value.Replace("\r", " ").Replace("\n", " ").Trim();
    }
}

internal sealed record RennoviaFirmwareTarget(int deviceIndex, string deviceName, string matchStrategy);
