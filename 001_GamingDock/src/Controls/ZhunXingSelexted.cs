/*
 * A selection tile that fills a dark rounded square and outlines it in accent when selected, then
 * paints an optional colour swatch and an optional icon on top. Selection is set only by callers.
 * When the tile is disabled, the swatch is drawn at alpha 80 and the disabled flag is passed to
 * the icon drawing.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 选择块（准星图标、准星颜色、氛围灯模式）：深色圆角底，中间画 Icon 或 ReBackColor 色块，
/// IsSelected 时强调色边框；禁用时图标变灰、色块变暗。选中状态由调用方设置
/// </summary>
public class ZhunXingSelexted : Control
{
    private bool _isSelected;
    private Image _icon;
    private Color _reBackColor = Color.Empty;

    public ZhunXingSelexted()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(48, 48);

    public bool IsSelected
    {
        get => _isSelected;
        set { _isSelected = value; Invalidate(); }
    }

    public Image Icon
    {
        get => _icon;
        set { _icon = value; Invalidate(); }
    }

    /// <summary>色块颜色（准星颜色选择用）；Color.Empty 表示不画色块</summary>
    public Color ReBackColor
    {
        get => _reBackColor;
        set { _reBackColor = value; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        var frame = new RectangleF(1, 1, Width - 2.5f, Height - 2.5f);
        using (var path = HuiTu.YuanJiao(frame, 4))
        {
            using (var b = new SolidBrush(Color.FromArgb(45, 45, 45)))
                g.FillPath(b, path);
            if (_isSelected)
                using (var p = new Pen(HuiTu.Accent, 2f))
                    g.DrawPath(p, path);
        }
        // Color.Empty skips the swatch. Otherwise it fills the client area inset by 5 px, so a 48
        // px tile gets a 38 px swatch.
        if (!_reBackColor.IsEmpty)
        {
            var swatch = Rectangle.Inflate(ClientRectangle, -5, -5);
            using (var b = new SolidBrush(Enabled ? _reBackColor : Color.FromArgb(80, _reBackColor)))
                g.FillRectangle(b, swatch);
        }
        // The icon is drawn last and inset by 6 px, so it sits over any swatch.
        if (_icon != null)
            HuiTu.DrawImageFit(g, _icon, Rectangle.Inflate(ClientRectangle, -6, -6), !Enabled);
    }
}
