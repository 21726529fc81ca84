namespace MilaZa.Core;

/// <summary>
/// SDK 返回的显示器信息（HkcMonitorGetMonitors 的 JSON，属性名即 JSON 键）
/// </summary>
public class MonitorInfo
{
    public string id { get; set; }
    public string name { get; set; }
    public string model { get; set; }
    public string product_code { get; set; }
    public int ishkc { get; set; }
    public string sn { get; set; }
    public int refreshrate { get; set; }
    public string resolution { get; set; }
    public string active_resolution { get; set; }
    public int active_refreshrate { get; set; }
    public string gpu { get; set; }
    public string gputype { get; set; }
}

/// <summary>
/// 显示器 EDID 名称（HkcMonitorGetMonitorsEDIDInfo 的 JSON），按 id 合并进 MonitorInfo
/// </summary>
public class MonitorNameInfo
{
    public string id { get; set; }
    public string name { get; set; }
    public string product_code { get; set; }
}
