/*
 * A minimize-style button that draws a centred horizontal line in ForeColor, over a translucent
 * white wash while hovered.
 */
namespace MilaZa.Controls;

/// <summary>
/// 标题栏最小化按钮：一条横线，悬停时底色加亮
/// </summary>
public class SmallButton : Control
{
    private bool _hover;

    public SmallButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(30, 30);

    /// <summary>
    /// 清掉悬停高亮（最小化到托盘后窗口再出现时不会收到 MouseLeave）
    /// </summary>
    public void ResetVisualState()
    {
        _hover = false;
        Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (_hover)
            using (var b = new SolidBrush(Color.FromArgb(40, 255, 255, 255)))
                e.Graphics.FillRectangle(b, ClientRectangle);
        // The line spans two fifths of the width, centred. At 30 px wide it is 12 px long, from x
        // = 9 to 21 at mid-height.
        int w = Width * 2 / 5;
        using (var p = new Pen(ForeColor, 1.5f))
            e.Graphics.DrawLine(p, (Width - w) / 2, Height / 2, (Width + w) / 2, Height / 2);
    }
}
