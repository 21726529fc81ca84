/*
 * A round button that draws a 2 px ring, white normally, accent while hovered and grey when
 * disabled.
 */
namespace MilaZa.Controls;

/// <summary>
/// 圆形按钮（准星复位）：白色圆环，悬停时强调色
/// </summary>
public class YuanXing : Control
{
    private bool _hover;

    public YuanXing()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(43, 43);

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        Color c = !Enabled ? HuiTu.Hui : _hover ? HuiTu.Accent : Color.White;
        // The ring fits the shorter side less 4 px and is centred, so a 43×43 control gets a 39 px
        // ring at (2, 2).
        int d = Math.Min(Width, Height) - 4;
        using (var p = new Pen(c, 2f))
            e.Graphics.DrawEllipse(p, (Width - d) / 2, (Height - d) / 2, d, d);
    }
}
