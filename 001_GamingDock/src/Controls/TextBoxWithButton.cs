/*
 * A composite input made of a borderless TextBox and a flat Button laid out inside a 1 px bordered
 * rectangle. The inner TextChanged and the button's Click are re-raised as this control's own
 * events, and Text reads and writes the inner box, so callers can treat the pair as one control.
 * The layout is recomputed on every resize.
 */
using MilaZa.Core;

namespace MilaZa.Controls;

/// <summary>
/// 带内嵌按钮的输入框（验证码输入 + “发送验证码”）：Text 即输入框文字，内嵌按钮被点击时触发本控件的 Click
/// </summary>
public class TextBoxWithButton : Control
{
    private readonly TextBox _textBox = new TextBox();
    private readonly Button _button = new Button();

    public TextBoxWithButton()
    {
        SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        BackColor = ThemeColors.BackgroundDarker;
        Font = FontManager.CreateRegular(10.5F);
        _textBox.BorderStyle = BorderStyle.None;
        _textBox.BackColor = ThemeColors.BackgroundDarker;
        _textBox.ForeColor = Color.White;
        _textBox.TextChanged += (s, e) => OnTextChanged(e);
        _button.FlatStyle = FlatStyle.Flat;
        _button.FlatAppearance.BorderSize = 0;
        _button.BackColor = Color.FromArgb(45, 45, 45);
        _button.ForeColor = Color.White;
        _button.Text = "发送验证码";
        _button.Cursor = Cursors.Hand;
        // Only the inner button raises this control's Click; clicking the text box or the border
        // does not come through here.
        _button.Click += (s, e) => OnClick(e);
        Controls.Add(_textBox);
        Controls.Add(_button);
        LayoutInner();
    }

    protected override Size DefaultSize => new Size(300, 40);

    public bool InnerButtonEnabled
    {
        get => _button.Enabled;
        set => _button.Enabled = value;
    }

    public string ButtonText
    {
        get => _button.Text;
        set => _button.Text = value;
    }

    public override string Text
    {
        get => _textBox?.Text ?? base.Text;
        set { if (_textBox != null) _textBox.Text = value; else base.Text = value; }
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        LayoutInner();
    }

    private void LayoutInner()
    {
        // The button is 110 px wide, or half the width on narrow controls, and is inset 2 px from
        // the top, right and bottom. The text box takes what remains after a 10 px left margin and
        // a 10 px gap. For example, a width of 300 gives a button at x = 188 and a text box 170 px
        // wide.
        int bw = Math.Min(110, Width / 2);
        _button.SetBounds(Width - bw - 2, 2, bw, Height - 4);
        // The text box keeps its own height and is centred vertically within the control.
        _textBox.SetBounds(10, (Height - _textBox.Height) / 2, Width - bw - 20, _textBox.Height);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        using (var p = new Pen(ThemeColors.Border))
            e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
    }
}
