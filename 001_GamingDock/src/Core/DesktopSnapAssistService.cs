/*
 * Shows a desktop zone layout as topmost, borderless forms that do not take focus. Four thin red
 * bars outline each zone, and a square in its centre shows the zone's number. Show converts the
 * layout's grid lines into pixels on the owner's screen work area, replaces any forms already
 * shown, and starts a timer whose first tick calls Hide, which stops the timer. Only the bars and
 * number squares are forms, so the inside of each zone stays uncovered. Hide and Dispose both stop
 * the timer and dispose every form.
 */
using MilaZa.Views.DeskAssistCs;
using Timer = System.Windows.Forms.Timer;

namespace MilaZa.Core;

/// <summary>
/// 桌面分区提示：在主窗体所在屏幕的工作区上，按所选布局（6×6 网格）用置顶无边框的小窗口画出各分区的边框和编号，
/// 到 timeoutMs 或 Hide 时收起。分区内部不遮挡，下面的窗口和本程序页面照常可点
/// </summary>
internal sealed class DesktopSnapAssistService : IDisposable
{
    private const int BianKuan = 6;   // 分区边框宽
    private const int JianXi = 10;    // 相邻分区之间的空隙
    private const int BiaoHao = 56;   // 分区中心编号方块的边长
    private readonly Form _owner;
    private readonly Timer _timer = new Timer();
    private readonly List<Form> _kuai = new List<Form>();   // 当前显示的边框条和编号块

    public DesktopSnapAssistService(Form owner)
    {
        _owner = owner;
        _timer.Tick += (s, e) => Hide();
    }

    public bool IsVisible => _kuai.Count > 0;

    public void Show(DesktopSnapAssistLayout layout, int timeoutMs)
    {
        _timer.Stop();
        QingKong();
        Rectangle area = Screen.FromControl(_owner).WorkingArea;
        float cw = area.Width / (float)layout.GridCols, ch = area.Height / (float)layout.GridRows;
        for (int i = 0; i < layout.Zones.Count; i++)
        {
            var zone = layout.Zones[i];
            var r = Rectangle.Round(new RectangleF(area.Left + (zone.ColStart - 1) * cw, area.Top + (zone.RowStart - 1) * ch,
                (zone.ColEnd - zone.ColStart) * cw, (zone.RowEnd - zone.RowStart) * ch));
            // Shrinking each side by half the gap leaves 10 px between neighbouring zones and 5 px
            // at the work area's edges.
            r.Inflate(-JianXi / 2, -JianXi / 2);
            TianJia(new Rectangle(r.Left, r.Top, r.Width, BianKuan), null);
            TianJia(new Rectangle(r.Left, r.Bottom - BianKuan, r.Width, BianKuan), null);
            TianJia(new Rectangle(r.Left, r.Top, BianKuan, r.Height), null);
            TianJia(new Rectangle(r.Right - BianKuan, r.Top, BianKuan, r.Height), null);
            // The number square is centred in the zone and numbered from 1 in layout order.
            TianJia(new Rectangle(r.Left + (r.Width - BiaoHao) / 2, r.Top + (r.Height - BiaoHao) / 2, BiaoHao, BiaoHao), (i + 1).ToString());
        }
        // A Windows Forms timer interval must be positive, so a zero or negative timeout is raised
        // to 1 ms.
        _timer.Interval = Math.Max(1, timeoutMs);
        _timer.Start();
        LogHelper.Info($"[桌面分区] 显示分区 {layout.Id}（{layout.Title}），{layout.Zones.Count} 个分区，{timeoutMs}ms 后收起");
    }

    public void Hide()
    {
        _timer.Stop();
        // When nothing is shown, only the timer is stopped and no log line is written.
        if (_kuai.Count == 0) return;
        QingKong();
        LogHelper.Info("[桌面分区] 收起分区");
    }

    public void Dispose()
    {
        _timer.Stop();
        QingKong();
        _timer.Dispose();
    }

    private void TianJia(Rectangle bounds, string biaoHao)
    {
        var kuai = new KuaiForm(bounds, biaoHao);
        kuai.Show();
        _kuai.Add(kuai);
    }

    private void QingKong()
    {
        foreach (Form kuai in _kuai)
            kuai.Dispose();
        _kuai.Clear();
    }

    private sealed class KuaiForm : Form
    {
        public KuaiForm(Rectangle bounds, string biaoHao)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackColor = Color.FromArgb(255, 60, 60);
            Bounds = bounds;
            if (biaoHao != null)
            {
                Controls.Add(new Label
                {
                    Dock = DockStyle.Fill,
                    Text = biaoHao,
                    TextAlign = ContentAlignment.MiddleCenter,
                    ForeColor = Color.White,
                    Font = FontManager.CreateRegular(18F, FontStyle.Bold)
                });
            }
        }

        /// <summary>
        /// The forms appear without taking focus from the window in use.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        protected override void Dispose(bool disposing)
        {
            // 编号的字体随块一起释放
            Font font = disposing && Controls.Count > 0 ? Controls[0].Font : null;
            // The font captured above is disposed only after the base call has disposed the form
            // and its label.
            base.Dispose(disposing);
            font?.Dispose();
        }
    }
}
