/*
 * Shape of ZiDongPiPei.json: a master switch and an app list, each entry holding names, a path, a
 * moshizhiling byte and a moshiname.
 */
namespace MilaZa.Models;

/// <summary>
/// 自动匹配规则（ZiDongPiPei.json）
/// </summary>
public class ZiDongPiPeiModel
{
    public bool isstart { get; set; }
    public List<Applist> applist { get; set; }
}

public class Applist
{
    public string appname { get; set; }
    public string appmatchname { get; set; }
    public string appdisplayname { get; set; }
    public string apppath { get; set; }
    public byte moshizhiling { get; set; }
    public string moshiname { get; set; }
}
