/*
 * Dark panel with double buffering turned on; it adds nothing beyond these two settings.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 主窗体顶部标题栏的容器：双缓冲的深色面板，设备下拉框和状态栏放在它上面
/// </summary>
public class HeaderHostPanel : Panel
{
    public HeaderHostPanel()
    {
        DoubleBuffered = true;
        BackColor = ThemeColors.BackgroundDarker;
    }
}
