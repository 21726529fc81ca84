/*
 * Delays each write by DebounceMs and sends it only if no newer write for the same monitor and
 * code arrived meanwhile. A per-key counter, bumped under the lock, identifies the latest call.
 */
namespace MilaZa.Core;

/// <summary>
/// VCP 写入防抖：同一显示器同一 VCP 在 DebounceMs 内连续写入时，只下发最后一次
/// </summary>
public class VcpDebouncer
{
    private readonly Dictionary<string, int> _versions = new();
    private readonly object _lock = new();

    public int DebounceMs { get; set; }

    public async Task<bool> SetValueAsync(string monitorId, int code, int value)
    {
        string key = monitorId + "|" + code;
        int version;
        lock (_lock)
        {
            _versions.TryGetValue(key, out version);
            _versions[key] = ++version;
        }

        await Task.Delay(DebounceMs);
        lock (_lock)
        {
            // 已被之后的写入取代：不下发，由最后一次写入负责
            if (_versions[key] != version) return true;
        }

        return await Task.Run(() => GartetroSdk.SetVcpValue(monitorId, code, value));
    }
}
