namespace MilaZa.Models;

/// <summary>
/// 全局刷新界面通知（字段而非事件：其他类也要 Invoke）
/// </summary>
public static class UiEvents
{
    public static Action OnRefreshUI;
}
