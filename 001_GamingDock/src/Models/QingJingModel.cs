namespace MilaZa.Models;

/// <summary>
/// 显示器支持的情景模式（AppState.SceneModes），zhiling 为 VCP 0x26 的值
/// </summary>
public class QingJingModel
{
    public int Id { get; set; }
    public string name { get; set; }
    public byte zhiling { get; set; }
}
