/*
 * Owner-drawn tile that previews a screen split. It draws a rounded frame, then a 16:9 screen
 * thumbnail whose zones come from DesktopSnapAssistLayouts.GetLayout for the current Fenqu value,
 * then the layout title to the right of the thumbnail. Changing IsChecked or Fenqu repaints the
 * tile. The checked state switches the frame, zone fill and text to accent or white colors.
 */
using MilaZa.Core;
using MilaZa.Views.DeskAssistCs;

namespace MilaZa.Controls;

/// <summary>
/// 桌面分区布局选择框：左边按 Fenqu 对应的分屏布局（DesktopSnapAssistLayouts）画出屏幕分区示意，右边布局名称；
/// IsChecked 时强调色边框和分区。勾选状态由调用方设置
/// </summary>
public class FenQuCheckBox : Control
{
    /// <summary>
    /// Twelve layout kinds. Each value is looked up through DesktopSnapAssistLayouts.GetLayout to
    /// get its zones and title.
    /// </summary>
    public enum FenQuType
    {
        zuoyou2,
        shangxia2,
        zuozhongyou3,
        shangzhongxia3,
        zuo1you2,
        zuo2you1,
        shang1xia2,
        shang2xia1,
        zuoyishangxiahalf,
        you1shangxiahalf,
        shang1zuoyouhalf,
        zuoyouhalfxia1
    }

    private bool _isChecked;
    private FenQuType _fenqu = FenQuType.zuoyou2;

    public FenQuCheckBox()
    {
        HuiTu.ZiHui(this, SetStyle);
        Font = FontManager.CreateRegular(10.5F);
        Cursor = Cursors.Hand;
    }

    protected override Size DefaultSize => new Size(260, 90);

    public bool IsChecked
    {
        get => _isChecked;
        set { _isChecked = value; Invalidate(); }
    }

    public FenQuType Fenqu
    {
        get => _fenqu;
        set { _fenqu = value; Invalidate(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        Color line = _isChecked ? HuiTu.Accent : ThemeColors.Border;
        using (var path = HuiTu.YuanJiao(new RectangleF(1, 1, Width - 2.5f, Height - 2.5f), 6))
        {
            using (var b = new SolidBrush(Color.FromArgb(30, 30, 30)))
                g.FillPath(b, path);
            using (var p = new Pen(line, _isChecked ? 2f : 1f))
                g.DrawPath(p, path);
        }

        // 屏幕示意：16:9，分区按 6×6 网格
        int screenH = Height - 24;
        // The thumbnail fills the height minus 12px margins, with width at 16:9 using integer
        // division. Height 90 gives 66 x 117.
        int screenW = screenH * 16 / 9;
        var screen = new Rectangle(12, 12, screenW, screenH);
        var layout = DesktopSnapAssistLayouts.GetLayout(_fenqu);
        if (layout != null)
        {
            // cw and ch are the size of one grid cell. Zone bounds are 1-based grid lines, so
            // ColStart 1 to ColEnd 4 on a 6-column grid covers the left half.
            float cw = screen.Width / (float)layout.GridCols, ch = screen.Height / (float)layout.GridRows;
            using (var fill = new SolidBrush(_isChecked ? Color.FromArgb(90, HuiTu.Accent) : Color.FromArgb(60, 60, 60)))
            using (var p = new Pen(_isChecked ? HuiTu.Accent : ThemeColors.HoverBorder))
            {
                foreach (var zone in layout.Zones)
                {
                    // Each zone is inset 1.5px on every side, so neighboring zones show a 3px gap.
                    var r = new RectangleF(screen.Left + (zone.ColStart - 1) * cw + 1.5f, screen.Top + (zone.RowStart - 1) * ch + 1.5f,
                        (zone.ColEnd - zone.ColStart) * cw - 3, (zone.RowEnd - zone.RowStart) * ch - 3);
                    g.FillRectangle(fill, r);
                    g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                }
            }
        }
        // If no layout is found, no zones are drawn and the enum name is shown as the title.
        string title = layout?.Title ?? _fenqu.ToString();
        TextRenderer.DrawText(g, title, Font, new Rectangle(screen.Right + 12, 0, Width - screen.Right - 16, Height),
            Enabled ? (_isChecked ? Color.White : Color.FromArgb(200, 200, 200)) : HuiTu.Hui,
            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
    }
}
