using MilaZa.Core;
using Newtonsoft.Json;

namespace MilaZa.Models;

/// <summary>
/// 快捷键动作（由 Tools.HotkeyExecutor 执行；快捷键页保存到 KuaiJieJian.json）
/// </summary>
public class HotkeyItem
{
    // 快捷键命令：主窗体按它刷新快捷键涉及的页面（GARTETROMain.Events.cs）
    public string Command { get; set; }
    // 快捷键页上显示的名称
    public string Name { get; set; }
    // 组合键（Keys 含 Control/Alt/Shift 修饰位）
    public Keys Key { get; set; }
    public bool Enabled { get; set; }
    public HotkeyActionType ActionType { get; set; }
    /// <summary>
    /// VcpCode and Step are saved to KuaiJieJian.json with the item, unlike CycleValues, which is
    /// filled in when the key is pressed.
    /// </summary>
    public int VcpCode { get; set; }
    public int Step { get; set; }
    // 循环取值：按下时取当前显示器支持的情景模式，不保存
    [JsonIgnore]
    public int[] CycleValues { get; set; }
}
