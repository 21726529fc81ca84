/*
 * Owner-drawn label that paints LabelText centered. It is white with an accent underline when
 * IsLighted, muted when not lit, and gray when disabled. Every setter repaints.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 可点亮的文字标签（情景模式、设备类型）：IsLighted 时白字加下方强调色光条，否则灰字
/// </summary>
public class LightLabel : Control
{
    private bool _isLighted;
    private bool _iscn = true;
    private string _labelText = "";

    public LightLabel()
    {
        HuiTu.ZiHui(this, SetStyle);
        Font = FontManager.CreateRegular(10.5F);
    }

    protected override Size DefaultSize => new Size(80, 23);

    public bool IsLighted
    {
        get => _isLighted;
        set { _isLighted = value; Invalidate(); }
    }

    /// <summary>文字是否中文；非中文用西文字体</summary>
    public bool Iscn
    {
        get => _iscn;
        set { _iscn = value; Invalidate(); }
    }

    public string LabelText
    {
        get => _labelText;
        set { _labelText = value ?? ""; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Color color = !Enabled ? HuiTu.Hui : _isLighted ? Color.White : ThemeColors.MutedText;
        var textRect = new Rectangle(0, 0, Width, Height - 3);
        // A non-Chinese label gets a temporary Latin font from HuiTu.XiWen on every paint, and
        // that font is disposed right after drawing. The control's own Font is never disposed
        // here.
        Font font = _iscn ? Font : HuiTu.XiWen(Font);
        TextRenderer.DrawText(e.Graphics, _labelText, font, textRect, color,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        if (!_iscn) font.Dispose();
        if (_isLighted)
        {
            using (var b = new SolidBrush(HuiTu.Accent))
                e.Graphics.FillRectangle(b, Width / 4, Height - 2, Width / 2, 2);
        }
    }
}
