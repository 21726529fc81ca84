/*
 * Owner-drawn close button that paints an X in ForeColor, over a red fill while the mouse is over
 * it. Mouse enter and leave flip the hover flag and repaint.
 */
namespace MilaZa.Controls;

/// <summary>
/// 标题栏关闭按钮：一个叉，悬停时红底
/// </summary>
public class CloseButton : Control
{
    private bool _hover;

    public CloseButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(30, 30);

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        if (_hover)
            using (var b = new SolidBrush(Color.FromArgb(232, 17, 35)))
                g.FillRectangle(b, ClientRectangle);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // Each arm of the cross reaches a fifth of the shorter side from the center, so on the
        // default 30x30 the X spans 12px in each direction.
        float s = Math.Min(Width, Height) / 5f;
        float cx = Width / 2f, cy = Height / 2f;
        using (var p = new Pen(ForeColor, 1.5f))
        {
            g.DrawLine(p, cx - s, cy - s, cx + s, cy + s);
            g.DrawLine(p, cx - s, cy + s, cx + s, cy - s);
        }
    }
}
