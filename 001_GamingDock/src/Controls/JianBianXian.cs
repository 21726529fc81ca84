/*
 * Thin owner-drawn line filled with a horizontal gradient that fades from transparent at both ends
 * to the accent color at the center.
 */
using System.Drawing.Drawing2D;

namespace MilaZa.Controls;

/// <summary>
/// 渐变线：横向从透明到强调色再到透明
/// </summary>
public class JianBianXian : Control
{
    public JianBianXian()
    {
        HuiTu.ZiHui(this, SetStyle);
    }

    protected override Size DefaultSize => new Size(200, 2);

    protected override void OnPaint(PaintEventArgs e)
    {
        if (Width < 2) return;
        using (var b = new LinearGradientBrush(ClientRectangle, Color.Transparent, Color.Transparent, LinearGradientMode.Horizontal))
        {
            // This three-stop blend replaces the two transparent colors passed to the brush
            // constructor.
            b.InterpolationColors = new ColorBlend
            {
                Colors = new[] { Color.FromArgb(0, HuiTu.Accent), HuiTu.Accent, Color.FromArgb(0, HuiTu.Accent) },
                Positions = new[] { 0f, 0.5f, 1f }
            };
            e.Graphics.FillRectangle(b, ClientRectangle);
        }
    }
}
