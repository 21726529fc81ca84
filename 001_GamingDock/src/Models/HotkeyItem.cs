using MilaZa.Core;

namespace MilaZa.Models;

/// <summary>
/// 快捷键动作（由 Tools.HotkeyExecutor 执行）
/// </summary>
public class HotkeyItem
{
    public bool Enabled { get; set; }
    public HotkeyActionType ActionType { get; set; }
    public int VcpCode { get; set; }
    public int Step { get; set; }
    public int[] CycleValues { get; set; }
}
