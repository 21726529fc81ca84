/*
 * A decorative divider that paints one anti-aliased, separator-coloured line from the bottom-left
 * corner to the top-right, inset by 1 px.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 装饰斜线：从左下到右上的一条分隔线
/// </summary>
public class Xieline : Control
{
    public Xieline()
    {
        HuiTu.ZiHui(this, SetStyle);
    }

    protected override Size DefaultSize => new Size(12, 24);

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using (var p = new Pen(ThemeColors.Separator, 1.5f))
            e.Graphics.DrawLine(p, 1, Height - 1, Width - 1, 1);
    }
}
