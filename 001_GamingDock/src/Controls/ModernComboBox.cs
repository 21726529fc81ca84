/*
 * Read-only drop-down list whose items are drawn in OnDrawItem. The highlighted list item gets an
 * accent fill, other items get the BackgroundColor fill, and the item text is drawn on top.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 标题栏的设备类型下拉框：只读下拉列表，项目自绘在 BackgroundColor 底色上（选中项强调色）
/// </summary>
public class ModernComboBox : ComboBox
{
    private Color _backgroundColor = ThemeColors.BackgroundDarker;

    public ModernComboBox()
    {
        DropDownStyle = ComboBoxStyle.DropDownList;
        DrawMode = DrawMode.OwnerDrawFixed;
        FlatStyle = FlatStyle.Flat;
        ItemHeight = 26;
        Font = FontManager.CreateRegular(10.5F);
        ForeColor = Color.White;
        base.BackColor = _backgroundColor;
    }

    public Color BackgroundColor
    {
        get => _backgroundColor;
        set
        {
            _backgroundColor = value;
            // Only an opaque color is passed to the native BackColor, because a standard ComboBox
            // does not accept a transparent back color. A translucent BackgroundColor is still
            // stored, and items then fall back to ThemeColors.BackgroundDarker.
            if (value.A == 255) base.BackColor = value;
            Invalidate();
        }
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        var bounds = e.Bounds;
        // The edit portion of the closed box is never treated as selected, so it keeps the normal
        // background.
        bool selected = (e.State & DrawItemState.Selected) != 0 && (e.State & DrawItemState.ComboBoxEdit) == 0;
        using (var b = new SolidBrush(selected ? HuiTu.Accent : (_backgroundColor.A == 255 ? _backgroundColor : ThemeColors.BackgroundDarker)))
            e.Graphics.FillRectangle(b, bounds);
        // Index -1, as when nothing is selected, gets only the background fill.
        if (e.Index >= 0)
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, bounds, Enabled ? ForeColor : HuiTu.Hui,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        base.OnDrawItem(e);
    }
}
