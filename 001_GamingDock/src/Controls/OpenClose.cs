/*
 * A toggle switch that paints a rounded track and a round knob from its open state, and flips that
 * state on click unless a Click handler has already assigned IsOpen during that click. The IsOpen
 * setter and OnClick share the _setInClick flag to tell these two cases apart.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 开关：开启时强调色底、圆钮在右，关闭时灰底、圆钮在左。
/// 点击时先触发 Click（此时 IsOpen 仍是点击前的状态，各页面按此判断要开还是要关），再翻转；
/// 若 Click 处理中自行设置了 IsOpen（如条件不满足保持关闭），则以处理程序设的值为准。
/// </summary>
public class OpenClose : Control
{
    private bool _isOpen;
    private int _borderRadius = 10;
    /// <summary>
    /// Set by every IsOpen assignment and cleared just before the Click handlers run, so OnClick
    /// can see whether a handler chose the state itself.
    /// </summary>
    private bool _setInClick;

    public OpenClose()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(55, 23);

    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            _setInClick = true;
            _isOpen = value;
            Invalidate();
        }
    }

    public int BorderRadius
    {
        get => _borderRadius;
        set { _borderRadius = value; Invalidate(); }
    }

    protected override void OnClick(EventArgs e)
    {
        bool old = _isOpen;
        _setInClick = false;
        base.OnClick(e);
        // No handler wrote IsOpen, so the state captured before the handlers ran is inverted.
        if (!_setInClick)
            IsOpen = !old;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        var track = new RectangleF(0.5f, 0.5f, Width - 2, Height - 2);
        Color fill = _isOpen ? HuiTu.Accent : ThemeColors.Track;
        if (!Enabled) fill = Color.FromArgb(110, fill);
        using (var path = HuiTu.YuanJiao(track, _borderRadius))
        using (var b = new SolidBrush(fill))
            g.FillPath(b, path);
        // The knob diameter is the height minus 6. At the default 55×23 it is 17, so open puts it
        // at x = 55 − 17 − 4 = 34 and closed at x = 3.
        float d = Height - 6;
        float x = _isOpen ? Width - d - 4 : 3;
        using (var b = new SolidBrush(Enabled ? Color.White : HuiTu.Hui))
            g.FillEllipse(b, x, 2.5f, d, d);
    }
}
