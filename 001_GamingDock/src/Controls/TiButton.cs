/*
 * A tab-style label button. As a tab, it centres muted text and, when selected, turns the text
 * white and adds a 3 px accent bar under its middle two thirds. As a head, it draws larger bold
 * white text from x = 12, and when selected underlines only the text's width.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 页签按钮（情景模式分组、各功能页头部）：IsSelectesd 时白字加底部强调色条；IsHead 为页头标题样式（大字、靠左）
/// </summary>
public class TiButton : Control
{
    private bool _isSelectesd;
    private bool _isHead;
    private string _labelText = "";
    private Font _headFont;

    public TiButton()
    {
        HuiTu.ZiHui(this, SetStyle);
        Font = FontManager.CreateRegular(11F);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(120, 46);

    public bool IsSelectesd
    {
        get => _isSelectesd;
        set { _isSelectesd = value; Invalidate(); }
    }

    public bool IsHead
    {
        get => _isHead;
        set { _isHead = value; Invalidate(); }
    }

    public string LabelText
    {
        get => _labelText;
        set { _labelText = value ?? ""; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Color color = !Enabled ? HuiTu.Hui : _isSelectesd || _isHead ? Color.White : ThemeColors.MutedText;
        // The bold 14 pt head font is created on first use and reused for every later paint.
        Font font = _isHead ? _headFont ??= FontManager.CreateRegular(14F, FontStyle.Bold) : Font;
        var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding
                    | (_isHead ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter);
        // Text is laid out 3 px short of the bottom, which is where the 3 px selection bar is
        // drawn.
        TextRenderer.DrawText(e.Graphics, _labelText, font, new Rectangle(_isHead ? 12 : 0, 0, Width, Height - 3), color, flags);
        if (!_isSelectesd) return;
        // At the default width of 120, a tab's bar is 80 px wide and starts at x = 20.
        int w = _isHead ? TextRenderer.MeasureText(_labelText, font).Width : Width * 2 / 3;
        int x = _isHead ? 12 : (Width - w) / 2;
        using (var b = new SolidBrush(HuiTu.Accent))
            e.Graphics.FillRectangle(b, x, Height - 3, w, 3);
    }
}
