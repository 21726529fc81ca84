/*
 * Shape of FenQu.json: a list of entries, each pairing a control name with a fenqutype string.
 */
namespace MilaZa.Models;

/// <summary>
/// 桌面分区配置（FenQu.json）
/// </summary>
public class FenQuModel
{
    public List<Fenqu> fenqu { get; set; }
}

public class Fenqu
{
    public string controlname { get; set; }
    public string fenqutype { get; set; }
}
