/*
 * Drawing helpers shared by the owner-drawn controls: path builders for rounded and skewed shapes,
 * aspect-fit image drawing with an optional gray mode, a Latin font factory, the common control
 * style setup, and the accent and gray colors. YuanJiao is XieBian with zero skew. XieBianCuoKai
 * returns the same horizontal offset that XieBian uses, so callers can locate the shape's slanted
 * edges.
 */
using System.Drawing.Drawing2D;
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 自绘控件共用的绘图小工具：圆角矩形、带圆角的斜边四边形、主题色
/// </summary>
internal static class HuiTu
{
    /// <summary>强调色（选中、开启、高亮），与设备卡片的发光色一致</summary>
    internal static readonly Color Accent = Color.FromArgb(255, 60, 60);

    /// <summary>置灰时的文字/图形颜色（与 Tools 禁用样式的灰色一致）</summary>
    internal static readonly Color Hui = Color.FromArgb(184, 184, 184);

    internal static GraphicsPath YuanJiao(RectangleF r, float radius)
    {
        return XieBian(r, 0, radius);
    }

    /// <summary>
    /// 斜边四边形：上边相对下边水平错开 高度×tan(skewAngle)，角按 radius 倒圆；skewAngle 为 0 即圆角矩形
    /// </summary>
    internal static GraphicsPath XieBian(RectangleF r, float skewAngle, float radius)
    {
        float off = XieBianCuoKai(r, skewAngle);
        // Points run clockwise from the top-left. A positive angle shifts the top edge right and
        // the bottom edge left, so the shape leans right; a negative angle mirrors this.
        PointF[] p = skewAngle >= 0
            ? new[] { new PointF(r.Left + off, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right - off, r.Bottom), new PointF(r.Left, r.Bottom) }
            : new[] { new PointF(r.Left, r.Top), new PointF(r.Right - off, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left + off, r.Bottom) };
        var path = new GraphicsPath();
        // The radius is clamped to 0..half the shorter side. Below half a pixel, a plain polygon
        // is used instead of curves.
        radius = Math.Max(0, Math.Min(radius, Math.Min(r.Width, r.Height) / 2));
        if (radius < 0.5f)
        {
            path.AddPolygon(p);
            return path;
        }
        // Each corner becomes a Bezier from a point on the incoming edge to a point on the
        // outgoing edge, with both control points on the corner. The path joins consecutive curves
        // with the straight remainder of each edge.
        for (int i = 0; i < 4; i++)
        {
            PointF prev = p[(i + 3) % 4], cur = p[i], next = p[(i + 1) % 4];
            PointF a = Toward(cur, prev, radius), b = Toward(cur, next, radius);
            path.AddBezier(a, cur, cur, b);
        }
        path.CloseFigure();
        return path;
    }

    /// <summary>斜边四边形上边与下边水平错开的距离（不超过宽度的一半）</summary>
    internal static float XieBianCuoKai(RectangleF r, float skewAngle)
    {
        // Height × tan(|angle|), capped at half the width. For example, height 100 at 20° gives
        // about 36.4.
        return Math.Min((float)(r.Height * Math.Tan(Math.Abs(skewAngle) * Math.PI / 180)), r.Width / 2);
    }

    private static PointF Toward(PointF from, PointF to, float dist)
    {
        float dx = to.X - from.X, dy = to.Y - from.Y;
        float len = (float)Math.Sqrt(dx * dx + dy * dy);
        if (len < 0.001f) return from;
        // The step is capped at half the edge length, so the two rounded corners on a short edge
        // never overlap.
        float t = Math.Min(dist, len / 2) / len;
        return new PointF(from.X + dx * t, from.Y + dy * t);
    }

    /// <summary>把图片按比例缩放后居中画进 bounds；disabled 时画成灰色</summary>
    internal static void DrawImageFit(Graphics g, Image image, Rectangle bounds, bool disabled = false)
    {
        if (image == null || bounds.Width <= 0 || bounds.Height <= 0) return;
        // A single scale factor fits the image into both dimensions. For example, 200x100 drawn
        // into 100x100 scales by 0.5 to 100x50, centered with 25px above and below.
        float s = Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height);
        int w = Math.Max(1, (int)(image.Width * s)), h = Math.Max(1, (int)(image.Height * s));
        var dest = new Rectangle(bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h);
        if (!disabled)
        {
            g.DrawImage(image, dest);
            return;
        }
        using (var attr = new System.Drawing.Imaging.ImageAttributes())
        {
            // Each output channel becomes a luminance-weighted sum of red, green and blue, and
            // alpha is halved, giving a faded grayscale image.
            var m = new System.Drawing.Imaging.ColorMatrix(new[]
            {
                new[] { .3f, .3f, .3f, 0, 0 }, new[] { .59f, .59f, .59f, 0, 0 }, new[] { .11f, .11f, .11f, 0, 0 },
                new[] { 0, 0, 0, .5f, 0 }, new[] { 0, 0, 0, 0, 1f }
            });
            attr.SetColorMatrix(m);
            g.DrawImage(image, dest, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
        }
    }

    /// <summary>西文字体：IsCn/Iscn 为 false 的控件用它画非中文文字</summary>
    internal static Font XiWen(Font basis)
    {
        // Returns a new Font each call; the caller owns it and must dispose it.
        return new Font(FontFamily.GenericSansSerif, basis.Size, basis.Style, basis.Unit);
    }

    /// <summary>控件通用样式：自绘、双缓冲、支持透明背景</summary>
    internal static void ZiHui(Control c, Action<ControlStyles, bool> setStyle)
    {
        setStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                 | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        c.BackColor = Color.Transparent;
        c.ForeColor = ThemeColors.White;
    }
}
