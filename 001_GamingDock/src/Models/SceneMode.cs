namespace MilaZa.Models;

/// <summary>
/// 情景模式列表项（Code 为 VCP 0x26 的值）
/// </summary>
public class SceneMode
{
    public int Code { get; set; }
    public string Name { get; set; }
    public string Group { get; set; }
    public bool iscn { get; set; }
}
