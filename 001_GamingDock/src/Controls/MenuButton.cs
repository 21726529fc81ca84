/*
 * Owner-drawn navigation button. The background pass adds a translucent white overlay when hovered
 * or selected, plus a 4px accent bar on the left when selected. The paint pass then draws Text
 * left-aligned after a 24px indent.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 左侧导航按钮：显示 Text，IsSelected 时底色加亮、左侧强调色竖条
/// </summary>
public class MenuButton : Control
{
    private bool _isSelected;
    private bool _hover;

    public MenuButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        Font = FontManager.CreateRegular(11F);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(200, 50);

    public bool IsSelected
    {
        get => _isSelected;
        set { _isSelected = value; Invalidate(); }
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        base.OnPaintBackground(e);
        // When neither selected nor hovered, only the transparent base background is painted.
        if (!_isSelected && !_hover) return;
        // Selected uses alpha 60 and hover alone uses alpha 30, so the selected look wins when
        // both apply.
        using (var b = new SolidBrush(Color.FromArgb(_isSelected ? 60 : 30, 255, 255, 255)))
            e.Graphics.FillRectangle(b, ClientRectangle);
        if (_isSelected)
            using (var b = new SolidBrush(HuiTu.Accent))
                e.Graphics.FillRectangle(b, 0, 0, 4, Height);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        int x = 24;
        Color color = !Enabled ? HuiTu.Hui : _isSelected ? Color.White : Color.FromArgb(200, 200, 200);
        TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(x, 0, Width - x, Height), color,
            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
    }
}
