/*
 * A triangle arrow button that fills a triangle pointing in the chosen direction. It is white
 * normally, accent while hovered and grey when disabled.
 */
namespace MilaZa.Controls;

/// <summary>
/// 三角箭头按钮（准星位置上下左右）：朝 FangXiang 的实心三角，悬停时强调色
/// </summary>
public class SanJiao : Control
{
    public enum Sanjiaodirection
    {
        Up,
        Down,
        Left,
        Right
    }

    private Sanjiaodirection _fangXiang = Sanjiaodirection.Up;
    private bool _hover;

    public SanJiao()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(26, 20);

    public Sanjiaodirection FangXiang
    {
        get => _fangXiang;
        set { _fangXiang = value; Invalidate(); }
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Width − 1 and Height − 1 keep the vertices inside the client area. Each triangle has its
        // base along one edge and its tip at the midpoint of the opposite edge. For example, Up on
        // 26×20 gives (12.5, 0), (25, 19) and (0, 19).
        float w = Width - 1, h = Height - 1;
        PointF[] p = _fangXiang switch
        {
            Sanjiaodirection.Up => new[] { new PointF(w / 2, 0), new PointF(w, h), new PointF(0, h) },
            Sanjiaodirection.Down => new[] { new PointF(0, 0), new PointF(w, 0), new PointF(w / 2, h) },
            Sanjiaodirection.Left => new[] { new PointF(w, 0), new PointF(w, h), new PointF(0, h / 2) },
            _ => new[] { new PointF(0, 0), new PointF(w, h / 2), new PointF(0, h) }
        };
        // Any value other than Up, Down or Left falls to the discard arm above and draws a
        // right-pointing arrow.
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using (var b = new SolidBrush(!Enabled ? HuiTu.Hui : _hover ? HuiTu.Accent : Color.White))
            e.Graphics.FillPolygon(b, p);
    }
}
