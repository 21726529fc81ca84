/*
 * A radio-style control that paints a ring, a filled dot inside it when checked, and the label to
 * its right. It never changes IsChecked itself, so the caller keeps a group exclusive.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 单选按钮（Gamma 等）：左侧圆圈，IsChecked 时圈内强调色实心点，右侧 LabelText；选中状态由调用方设置
/// </summary>
public class ReRadioButton : Control
{
    private bool _isChecked;
    private string _labelText = "";

    public ReRadioButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        Font = FontManager.CreateRegular(10.5F);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(80, 24);

    public bool IsChecked
    {
        get => _isChecked;
        set { _isChecked = value; Invalidate(); }
    }

    public string LabelText
    {
        get => _labelText;
        set { _labelText = value ?? ""; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // The ring is 16 px, or smaller on short controls (a height of 18 gives 14), and is
        // centred vertically. The label starts 8 px past its right edge.
        int d = Math.Min(16, Height - 4);
        var circle = new Rectangle(2, (Height - d) / 2, d, d);
        Color line = !Enabled ? ThemeColors.DisabledText : _isChecked ? HuiTu.Accent : ThemeColors.HoverBorder;
        using (var p = new Pen(line, 1.5f))
            g.DrawEllipse(p, circle);
        if (_isChecked)
        {
            // The dot is the ring's box shrunk by 4 px on each side and filled in the same colour
            // as the ring.
            circle.Inflate(-4, -4);
            using (var b = new SolidBrush(line))
                g.FillEllipse(b, circle);
        }
        TextRenderer.DrawText(g, _labelText, Font, new Rectangle(d + 8, 0, Width - d - 8, Height),
            Enabled ? ForeColor : HuiTu.Hui, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
    }
}
