/*
 * Draws one spinner frame centred on (centerX, centerY): a faint white full ring as the track,
 * with a 90-degree round-capped white arc starting at angle, both sized by scale.
 */
using System.Drawing.Drawing2D;

namespace MilaZa.Core;

/// <summary>
/// 加载转圈：灰色圆环上一段白色圆弧，angle 为圆弧起点（度）
/// </summary>
public static class LoadingSpinnerPainter
{
    public static void Draw(Graphics g, int centerX, int centerY, int angle, float scale)
    {
        // At scale 1.5 the radius is 27 and the stroke 6, so rect is a 54x54 square around the
        // centre.
        float radius = 18 * scale;
        float width = 4 * scale;
        var rect = new RectangleF(centerX - radius, centerY - radius, radius * 2, radius * 2);
        var oldMode = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using (var track = new Pen(Color.FromArgb(70, 255, 255, 255), width))
            g.DrawEllipse(track, rect);
        using (var arc = new Pen(Color.White, width) { StartCap = LineCap.Round, EndCap = LineCap.Round })
            g.DrawArc(arc, rect, angle, 90);
        g.SmoothingMode = oldMode;
    }
}
