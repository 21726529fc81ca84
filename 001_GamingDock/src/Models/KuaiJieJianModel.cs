/*
 * Deserialization shape for the hotkey settings: a master switch and the hotkey list.
 */
namespace MilaZa.Models;

/// <summary>
/// 快捷键配置（KuaiJieJian.json）：总开关与各快捷键
/// </summary>
public class KuaiJieJianModel
{
    public bool isstart { get; set; }
    public List<HotkeyItem> hotkeys { get; set; }
}
