namespace MilaZa.Core;

/// <summary>
/// 自适应：当前绘图面的 DPI 缩放比例（96 DPI = 1）
/// </summary>
public static class ZiShiYingHelp
{
    public static float GetDPIScaleFactor(this Graphics g)
    {
        return g.DpiX / 96f;
    }
}
