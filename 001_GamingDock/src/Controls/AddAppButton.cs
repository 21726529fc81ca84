/*
 * Owner-drawn button that draws a dashed rounded outline, with an optional icon and a text label
 * centered together as one group. Setting Icon or TextLabel, or the mouse entering or leaving,
 * invalidates the control, and OnPaint redraws using the current hover and enabled state.
 */
using System.Drawing.Drawing2D;
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 自动匹配页的“添加应用程序/保存配置”按钮：虚线圆角框，Icon + TextLabel 居中；悬停时框线加亮
/// </summary>
public class AddAppButton : Control
{
    private Image _icon;
    private string _textLabel = "";
    private bool _hover;

    public AddAppButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        Font = FontManager.CreateRegular(10.5F);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(210, 42);

    public Image Icon
    {
        get => _icon;
        set { _icon = value; Invalidate(); }
    }

    public string TextLabel
    {
        get => _textLabel;
        // Null becomes an empty string, so MeasureText and DrawText never receive null.
        set { _textLabel = value ?? ""; Invalidate(); }
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using (var path = HuiTu.YuanJiao(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), 4))
        using (var p = new Pen(_hover && Enabled ? HuiTu.Accent : ThemeColors.HoverBorder) { DashStyle = DashStyle.Dash })
            g.DrawPath(p, path);
        Size textSize = TextRenderer.MeasureText(_textLabel, Font);
        // The icon is at most 20px square and shrinks on short buttons: Height 42 gives min(20,
        // 30) = 20, and Height 26 gives 14.
        int iconSize = _icon == null ? 0 : Math.Min(20, Height - 12);
        int gap = _icon == null ? 0 : 8;
        // Left edge of the icon + gap + text group, chosen so the group is centered. For example,
        // width 210, icon 20, gap 8 and text 100 give x = 41.
        int x = (Width - iconSize - gap - textSize.Width) / 2;
        if (_icon != null)
            HuiTu.DrawImageFit(g, _icon, new Rectangle(x, (Height - iconSize) / 2, iconSize, iconSize), !Enabled);
        TextRenderer.DrawText(g, _textLabel, Font, new Rectangle(x + iconSize + gap, 0, textSize.Width + 2, Height),
            Enabled ? ForeColor : HuiTu.Hui, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
    }
}
