/*
 * Horizontal slider whose Value is always kept within Minimum..Maximum. A left-button press starts
 * a drag, and the press, each move during the drag and the release all map the mouse X to a value
 * through ValueFromX. Painting places the knob at the same fraction of the track that ValueFromX
 * reads, so the knob center follows the pointer.
 */
using System.Drawing.Drawing2D;
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 渐变滑块（亮度、对比度、RGB…）：左键按下即跳到该位置，按住拖动改变 Value，每次改变触发 ValueChanged。
/// MouseDown 在取值之前触发、MouseUp 在最后取值之后触发（BindSlider 靠它区分“拖动中”和“拖动结束”）。
/// IsHui 为置灰样式
/// </summary>
public class GradientSlider : Control
{
    private int _minimum;
    private int _maximum = 100;
    private int _value;
    private bool _isHui;
    private bool _dragging;

    public event EventHandler ValueChanged;

    public GradientSlider()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(300, 24);

    public int Minimum
    {
        get => _minimum;
        set
        {
            // Raising Minimum above Maximum pushes Maximum up with it. Reassigning Value then
            // re-clamps the current value, which can raise ValueChanged.
            _minimum = value;
            if (_maximum < value) _maximum = value;
            Value = _value;
            Invalidate();
        }
    }

    public int Maximum
    {
        get => _maximum;
        set
        {
            _maximum = value;
            if (_minimum > value) _minimum = value;
            Value = _value;
            Invalidate();
        }
    }

    public int Value
    {
        get => _value;
        set
        {
            int v = Math.Max(_minimum, Math.Min(_maximum, value));
            // ValueChanged fires only for a real change. For example, setting 150 while already at
            // Maximum 100 does nothing.
            if (v == _value) return;
            _value = v;
            Invalidate();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool IsHui
    {
        get => _isHui;
        set { _isHui = value; Invalidate(); }
    }

    /// <summary>
    /// The knob is the height minus 6px, but never under 8; the default 24px height gives 18.
    /// </summary>
    private int KnobSize => Math.Max(8, Height - 6);

    private int ValueFromX(int x)
    {
        int half = KnobSize / 2;
        // Usable travel is the width less one knob, at least 1 so the division never uses zero.
        // With width 300 and knob 18 on a 0..100 range, x = 9 gives 0, x = 150 gives 50 and x =
        // 291 gives 100.
        int span = Math.Max(1, Width - KnobSize);
        double t = Math.Max(0, Math.Min(1, (x - half) / (double)span));
        return _minimum + (int)Math.Round(t * (_maximum - _minimum));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // The base call runs first, so MouseDown subscribers still see the value from before the
        // press.
        base.OnMouseDown(e);
        if (e.Button != MouseButtons.Left) return;
        _dragging = true;
        Value = ValueFromX(e.X);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (_dragging)
            Value = ValueFromX(e.X);
        base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (_dragging && e.Button == MouseButtons.Left)
        {
            _dragging = false;
            // Value is set before base.OnMouseUp, so MouseUp subscribers see the final value.
            Value = ValueFromX(e.X);
        }
        base.OnMouseUp(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        int knob = KnobSize;
        float trackH = Math.Max(4, Height / 5f);
        var track = new RectangleF(knob / 2f, (Height - trackH) / 2, Math.Max(1, Width - knob), trackH);
        using (var path = HuiTu.YuanJiao(track, trackH / 2))
        using (var b = new SolidBrush(ThemeColors.Track))
            g.FillPath(b, path);

        // When Minimum equals Maximum, the knob sits at the left end.
        double t = _maximum > _minimum ? (_value - _minimum) / (double)(_maximum - _minimum) : 0;
        float knobX = track.Left + (float)(t * track.Width);
        // The gradient fill is skipped when it would be under one pixel long, that is, at or very
        // near Minimum.
        if (knobX - track.Left >= 1)
        {
            var filled = new RectangleF(track.Left, track.Top, knobX - track.Left, track.Height);
            Color from = _isHui ? ThemeColors.DisabledText : Color.FromArgb(120, 20, 20);
            Color to = _isHui ? HuiTu.Hui : HuiTu.Accent;
            using (var path = HuiTu.YuanJiao(filled, trackH / 2))
            using (var b = new LinearGradientBrush(new RectangleF(track.Left - 1, track.Top, filled.Width + 2, track.Height), from, to, LinearGradientMode.Horizontal))
                g.FillPath(b, path);
        }
        using (var b = new SolidBrush(_isHui ? HuiTu.Hui : Color.White))
            g.FillEllipse(b, knobX - knob / 2f, (Height - knob) / 2f, knob, knob);
    }
}
