/*
 * Holds one int per status item, filled by MonitorParser.Parse from the Layout table. Each value
 * is a raw VCP byte from 0 to 254, or -1.
 */
namespace MilaZa.Models;

/// <summary>
/// 显示器当前状态（由 MonitorParser.Parse 从 0x59 状态块解析；-1 表示设备未回该项）
/// </summary>
public class MonitorStatus
{
    public int SceneMode { get; set; }
    public int Brightness { get; set; }
    public int Contrast { get; set; }
    public int Clarity { get; set; }
    public int Saturation { get; set; }
    /// <summary>
    /// Raw byte where 128+n stands for -n, so 131 means -3.
    /// </summary>
    public int DarkEnhance { get; set; }
    public int Gamma { get; set; }
    public int ColorTemp { get; set; }
    public int DIC { get; set; }
    public int LowBlue { get; set; }
    public int OD { get; set; }
    public int HDR { get; set; }
    public int WindowsHDR { get; set; }
    public int FreeSync { get; set; }
    public int SniperScope { get; set; }
    public int PIP { get; set; }
    public int MPRT_FlickerBoost { get; set; }
    public int AspectRatio { get; set; }
}
