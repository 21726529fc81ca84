/*
 * Owner-drawn card shaped as a skewed, rounded parallelogram. HuiTu.XieBian builds the shape
 * twice: once for the window Region, rebuilt when the handle is created and on every resize, and
 * once for painting. OnPaint reserves an 8px margin for glow when ShowGlowEffect is on. It then
 * draws glow rings, a dark fill, the clipped grid, the border, the image picked by enabled and
 * hover state, and finally the text aligned to the slanted shape. Setting the appearance
 * properties does not invalidate the control; repaints come from hover changes and resizing.
 */
using System.Drawing.Drawing2D;

namespace MilaZa.Controls;

/// <summary>
/// 设备入口卡片（显示器/键盘/鼠标/耳机/手柄）：按 SkewAngle 倾斜的圆角平行四边形，EdgeColor 边框，
/// ShowGrid 时内部画 GridSize 间距的网格；鼠标悬停时边框换 GlowColor 并（ShowGlowEffect）向外发光、显示 DisplayImage，
/// 平时显示 DisplayOldImage，禁用时显示 DisplayGrayImage。图片放在 ImagePadding 内的区域，文字按 TextAlignment 摆放
/// </summary>
public class GlowingParallelogram : Control
{
    private bool _hover;

    public GlowingParallelogram()
    {
        HuiTu.ZiHui(this, SetStyle);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(300, 350);

    public string DisplayText { get; set; } = "";
    public Image DisplayImage { get; set; }
    public Image DisplayGrayImage { get; set; }
    public Image DisplayOldImage { get; set; }
    public float SkewAngle { get; set; } = 20f;
    public Color GlowColor { get; set; } = HuiTu.Accent;
    public Color EdgeColor { get; set; } = Color.FromArgb(100, 30, 30);
    public float BorderThickness { get; set; } = 2f;
    public float CornerRadius { get; set; } = 6f;
    public float GridSize { get; set; } = 12f;
    public int GlowIntensity { get; set; } = 180;
    public bool ShowGrid { get; set; } = true;
    public bool ShowGlowEffect { get; set; } = true;
    public ContentAlignment TextAlignment { get; set; } = ContentAlignment.BottomCenter;
    public Font TextFont { get; set; }
    public Color TextColor { get; set; } = HuiTu.Accent;
    public Padding ImagePadding { get; set; } = new Padding(20);

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }

    protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); ApplyShapeRegion(); }

    protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); ApplyShapeRegion(); }

    // 只在平行四边形（含发光余量）内绘制和响应点击：相邻卡片交错排放，互不遮住
    private void ApplyShapeRegion()
    {
        using (var path = HuiTu.XieBian(new RectangleF(0, 0, Width, Height), SkewAngle, CornerRadius))
            Region = new Region(path);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        // The shape is inset by the glow margin plus the border width on every side. This leaves
        // room for the widest glow pen, which is BorderThickness + 12 wide.
        float glowRoom = ShowGlowEffect ? 8 : 0;
        var shape = new RectangleF(glowRoom + BorderThickness, glowRoom + BorderThickness,
            Width - 2 * (glowRoom + BorderThickness) - 1, Height - 2 * (glowRoom + BorderThickness) - 1);
        bool lit = _hover && Enabled;
        using (var path = HuiTu.XieBian(shape, SkewAngle, CornerRadius))
        {
            if (lit && ShowGlowEffect)
            {
                // Four rings are drawn widest first, each narrower ring more opaque. Alpha is
                // GlowIntensity clamped to 0..255, divided by i + 1, so an intensity of 180 gives
                // 36, 45, 60 and 90.
                for (int i = 4; i >= 1; i--)
                    using (var glow = new Pen(Color.FromArgb(Math.Max(0, Math.Min(255, GlowIntensity)) / (i + 1), GlowColor), BorderThickness + i * 3) { LineJoin = LineJoin.Round })
                        g.DrawPath(glow, path);
            }
            using (var b = new SolidBrush(Color.FromArgb(230, 18, 18, 18)))
                g.FillPath(b, path);
            // A GridSize below 2, including zero or negative values, skips the grid; with a
            // non-positive step the loops below would never end.
            if (ShowGrid && GridSize >= 2)
            {
                // The clip is saved and restored, so only the grid lines are limited to the shape.
                var clip = g.Clip;
                g.SetClip(path, CombineMode.Intersect);
                using (var p = new Pen(Color.FromArgb(40, EdgeColor)))
                {
                    for (float x = shape.Left; x < shape.Right; x += GridSize) g.DrawLine(p, x, shape.Top, x, shape.Bottom);
                    for (float y = shape.Top; y < shape.Bottom; y += GridSize) g.DrawLine(p, shape.Left, y, shape.Right, y);
                }
                g.Clip = clip;
            }
            using (var p = new Pen(lit ? GlowColor : EdgeColor, BorderThickness) { LineJoin = LineJoin.Round })
                g.DrawPath(p, path);
        }

        Font font = TextFont ?? Font;
        // Text space is one font line plus 10px, taken from the bottom of the image area. Empty
        // text gives the image the full height and skips all text drawing.
        int textH = string.IsNullOrEmpty(DisplayText) ? 0 : font.Height + 10;
        Image image = !Enabled ? (DisplayGrayImage ?? DisplayImage) : lit ? DisplayImage : (DisplayOldImage ?? DisplayImage);
        var imageArea = new Rectangle((int)shape.Left + ImagePadding.Left, (int)shape.Top + ImagePadding.Top,
            (int)shape.Width - ImagePadding.Horizontal, (int)shape.Height - ImagePadding.Vertical - textH);
        HuiTu.DrawImageFit(g, image, imageArea);

        if (textH == 0) return;
        var flags = TextFormatFlags.SingleLine;
        flags |= TextAlignment switch
        {
            ContentAlignment.TopLeft or ContentAlignment.MiddleLeft or ContentAlignment.BottomLeft => TextFormatFlags.Left,
            ContentAlignment.TopRight or ContentAlignment.MiddleRight or ContentAlignment.BottomRight => TextFormatFlags.Right,
            _ => TextFormatFlags.HorizontalCenter
        };
        flags |= TextAlignment switch
        {
            ContentAlignment.TopLeft or ContentAlignment.TopCenter or ContentAlignment.TopRight => TextFormatFlags.Top,
            ContentAlignment.MiddleLeft or ContentAlignment.MiddleCenter or ContentAlignment.MiddleRight => TextFormatFlags.VerticalCenter,
            _ => TextFormatFlags.Bottom
        };
        // Only the Top and Height of this rectangle survive the reassignment below. Inflating by
        // negative values shrinks it by ImagePadding.Bottom at both top and bottom.
        var textRect = Rectangle.Round(RectangleF.Inflate(shape, -ImagePadding.Left, -ImagePadding.Bottom));
        // 文字摆在平行四边形上：取文字那一行处四边形的横向范围（宽为 shape 宽减错开距离，随高度错开）
        float off = HuiTu.XieBianCuoKai(shape, SkewAngle);
        // lineY is the vertical middle of the text line for the chosen vertical alignment.
        float lineY = (flags & TextFormatFlags.Bottom) != 0 ? textRect.Bottom - font.Height / 2f
            : (flags & TextFormatFlags.VerticalCenter) != 0 ? textRect.Top + textRect.Height / 2f : textRect.Top + font.Height / 2f;
        // Left edge of the slanted shape at height lineY. For a positive angle the top edge is
        // shifted right by off, and the shift shrinks toward the bottom. Example: Top 10, Height
        // 300, off 100 and lineY 250 give shape.Left + 100 × 60 / 300 = shape.Left + 20.
        float left = shape.Left + off * (SkewAngle >= 0 ? shape.Bottom - lineY : lineY - shape.Top) / shape.Height;
        // The width is shape.Width minus off, which is the parallelogram's horizontal span at any
        // height, less the horizontal padding.
        textRect = new Rectangle((int)left + ImagePadding.Left, textRect.Top, (int)(shape.Width - off) - ImagePadding.Horizontal, textRect.Height);
        TextRenderer.DrawText(g, DisplayText, font, textRect, Enabled ? (lit ? GlowColor : TextColor) : HuiTu.Hui, flags);
    }
}
