/*
 * A rounded-outline button that paints an optional icon and its label as one horizontally centred
 * group. The outline brightens only while the mouse is over the button and it is enabled. Mouse
 * enter and leave track the hover state, and each change repaints.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 圆角按钮：BackColor 底色（默认深灰）、ForeColor 文字，左侧可带 Icon，LabelText 为按钮文字；悬停时边框加亮
/// </summary>
public class ReButton : Control
{
    private string _labelText = "";
    private Image _icon;
    private bool _hover;

    public ReButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        BackColor = Color.FromArgb(45, 45, 45);
        Font = FontManager.CreateRegular(10F);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(108, 36);

    public string LabelText
    {
        get => _labelText;
        set { _labelText = value ?? ""; Invalidate(); }
    }

    public Image Icon
    {
        get => _icon;
        set { _icon = value; Invalidate(); }
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        using (var path = HuiTu.YuanJiao(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), 4))
        using (var p = new Pen(_hover && Enabled ? ThemeColors.HoverBorder : ThemeColors.Border))
            g.DrawPath(p, path);
        Color color = Enabled ? ForeColor : HuiTu.Hui;
        Size textSize = TextRenderer.MeasureText(_labelText, Font);
        // The icon is at most 20 px square and shrinks on short buttons. A height of 36 gives
        // min(20, 26) = 20. With no icon, both the icon width and the 6 px gap are zero, so the
        // text alone is centred.
        int iconSize = _icon == null ? 0 : Math.Min(20, Height - 10);
        int gap = _icon == null ? 0 : 6;
        // Left edge of the icon-plus-text group. At width 108, with a 60 px label and an icon,
        // this is (108 − 60 − 20 − 6) / 2 = 11. It goes negative when the content is wider than
        // the control.
        int x = (Width - textSize.Width - iconSize - gap) / 2;
        if (_icon != null)
            HuiTu.DrawImageFit(g, _icon, new Rectangle(x, (Height - iconSize) / 2, iconSize, iconSize), !Enabled);
        TextRenderer.DrawText(g, _labelText, Font, new Rectangle(x + iconSize + gap, 0, textSize.Width + 2, Height), color,
            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
    }
}
