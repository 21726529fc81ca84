namespace MilaZa.Models;

/// <summary>
/// 显示器能力（由 VCPUtil.ParseStorageInfo 从能力字符串 vcp(...) 解析）
/// </summary>
public class MonitorAbility
{
    // 支持的显示模式（VCP 0x26 的选项）
    public List<int> SupportModes { get; set; } = new();

    // 支持的 VCP 及其可选值
    public List<MonitorVCPOption> Vcps { get; set; } = new();

    public MonitorVCPOption GetVcp(int code)
    {
        return Vcps.FirstOrDefault(v => v.Code == code);
    }
}

public class MonitorVCPOption
{
    public int Code { get; set; }

    public List<int> Options { get; set; } = new();
}
