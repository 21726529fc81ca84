/*
 * Settings panel that drives a monitor's VCP setting 0x89 through GartetroSdk: a switch turns it
 * on or off, and eight icon tiles each send one mode value. At construction the monitor's ability
 * table marks which mode values are supported, caching a flag per tile. The current VCP value is
 * then read to set the switch and highlight the matching tile. The last chosen mode is written to
 * fenwei.dat in the application folder, so switching back on, or reading an unsupported value,
 * restores it; the fallback is mode 5 or else the first supported mode. Unsupported tiles are
 * disabled, given a No cursor and overpainted with a grey mask and dashed border.
 */
namespace MilaZa.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using MilaZa.Controls;
    using MilaZa.Core;
    using MilaZa.Models;
    using MilaZa.Properties;

    public class FenWeiDengSet : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The eight tiles in field order, used to clear or disable them all at once; unlike the
        /// mapping, this array carries no mode values.
        /// </summary>
        private MilaZa.Controls.ZhunXingSelexted[] allSelections;
        /// <summary>
        /// Maps each mode value sent to the monitor to its tile. Keys 5 to 8 run against the tile
        /// numbers (mode 5 is tile 8, mode 8 is tile 5), and every click handler sends the key its
        /// tile has here.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, MilaZa.Controls.ZhunXingSelexted> _lightModeMapping = null!;
        /// <summary>
        /// Value of 0x89 that means the light is off; RememberLightMode never stores it.
        /// </summary>
        private const int LightOffValue = 9;
        /// <summary>
        /// Preferred fallback mode when nothing valid is stored; it is also the result when no mode
        /// is supported.
        /// </summary>
        private const int DefaultLightMode = 5;
        private IContainer components;
        private OpenClose openClose1;
        private Label label9;
        private Label label1;
        private Label label2;
        private ZhunXingSelexted zhunXingSelexted1;
        private ZhunXingSelexted zhunXingSelexted2;
        private ZhunXingSelexted zhunXingSelexted3;
        private ZhunXingSelexted zhunXingSelexted4;
        private ZhunXingSelexted zhunXingSelexted5;
        private ZhunXingSelexted zhunXingSelexted6;
        private ZhunXingSelexted zhunXingSelexted7;
        private ZhunXingSelexted zhunXingSelexted8;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label10;
        private Label label11;
        /// <summary>
        /// Cached at construction and used only by the switch-on branch; the other handlers call
        /// Tools.GetmonitorId() again on each use.
        /// </summary>
        private string monitorId = string.Empty;
        /// <summary>
        /// Per-tile support flags, filled only by ApplySupported; a tile with no entry counts as
        /// unsupported in IsSupportedLightMode and ApplyLightSelection.
        /// </summary>
        private Dictionary<Control, bool> _supportCache = new Dictionary<Control, bool>();
        private float scale = 1f;

        public FenWeiDengSet()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
            this.monitorId = MilaZa.Core.Tools.GetmonitorId();

            this.allSelections = new MilaZa.Controls.ZhunXingSelexted[]
            {
                this.zhunXingSelexted1,
                this.zhunXingSelexted2,
                this.zhunXingSelexted3,
                this.zhunXingSelexted4,
                this.zhunXingSelexted5,
                this.zhunXingSelexted6,
                this.zhunXingSelexted7,
                this.zhunXingSelexted8
            };
            this._lightModeMapping = new Dictionary<int, MilaZa.Controls.ZhunXingSelexted>
            {
                { 1, zhunXingSelexted1 },
                { 2, zhunXingSelexted2 },
                { 3, zhunXingSelexted3 },
                { 4, zhunXingSelexted4 },
                { 8, zhunXingSelexted5 },
                { 7, zhunXingSelexted6 },
                { 6, zhunXingSelexted7 },
                { 5, zhunXingSelexted8 }
            };
            // Order matters: support flags must be cached before RefreshMonitorStatus, or every
            // mode counts as unsupported and the fallback ends at DefaultLightMode. If
            // AppState.MonitorAbility is null, nothing is cached.
            ApplyLightModeAbility(AppState.MonitorAbility);
            RefreshMonitorStatus();
            // The DPI factor is measured from a Graphics on this control, and label2's font size
            // is divided by it. For example, a 9-point label2 with a factor of 1.5 gives a 6-point
            // regular font for label1 to label11.
            this.HandleCreated += (s, e) => {
                if (isfirst)
                {
                    using (var g = this.CreateGraphics())
                    {
                        scale = MilaZa.Core.ZiShiYingHelp.GetDPIScaleFactor(g);
                    }

                    var font = MilaZa.Core.FontManager.CreateRegular(
                        this.label2.Font.Size / scale);

                    // Find searches children by name; index 0 is taken directly, which relies on
                    // label1 to label11 all being created in InitializeComponent.
                    for (int i = 1; i <= 11; i++)
                    {
                        var ctrl = this.Controls.Find("label" + i.ToString(), true);
                        ctrl[0].Font = font;
                    }
                }
                // Cleared after the first pass, so a recreated handle does not divide the
                // already-scaled fonts again.
                isfirst = false;
            };
        }

        private bool isfirst = true;

        /// <summary>
        /// Last mode written by RememberLightMode or read back from the file; it starts at 5 until
        /// either happens.
        /// </summary>
        private int _lastLightMode = DefaultLightMode;
        private string fenweipath = AppDomain.CurrentDomain.BaseDirectory + "fenwei.dat";
        /// <summary>
        /// Toggle handler, wrapped in the loading overlay, which is closed at the end. A false
        /// IsOpen takes the switch-on branch: the remembered or default mode is sent, persisted and
        /// highlighted, with supported tiles enabled. Otherwise the off value 9 is sent, and all
        /// tiles are deselected and disabled.
        /// </summary>
        private void openClose1_Click(object sender, EventArgs e)
        {
            CenterFormClass.ShowCentered("显示器加载中...", this.FindForm());
            if (!openClose1.IsOpen)
            {
                // 开启时恢复上次的模式，如果没有记录则使用默认模式
                int toRestore = GetRememberedOrDefaultLightMode();
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 0x89, toRestore));
                RememberLightMode(toRestore);
                ApplyLightSelection(toRestore, true);
                LogHelper.Info("氛围灯开启：已恢复支持的控件状态");
            }
            else
            {
                // 关闭时，先保存当前选中的模式，再发送关闭指令
                var current = _lightModeMapping.FirstOrDefault(x => x.Value.IsSelected);
                // With no tile selected, FirstOrDefault yields a default pair whose Value is null,
                // so nothing is saved and the file keeps its earlier mode.
                if (current.Value != null)
                {
                    RememberLightMode(current.Key);
                }

                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, LightOffValue));
                allSelections.ToList().ForEach(x => x.IsSelected = false);

                // 设置关闭时的样式
                foreach (var sel in allSelections)
                {
                    // 关闭时强制设为禁用
                    sel.Enabled = false;
                }
            }
            CenterFormClass.CloseLoading();
        }

        /// <summary>
        /// Each tile handler follows the same steps with its own value: send it to 0x89, persist
        /// it, then mark only its own tile selected. It does not consult the support cache;
        /// unsupported tiles are disabled by ApplySupported and carry no-op handlers.
        /// </summary>
        private void zhunXingSelexted1_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 1));
            RememberLightMode(1);
            zhunXingSelexted1.IsSelected = true;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = false;
        }

        private void zhunXingSelexted2_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 2));
            RememberLightMode(2);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = true;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = false;
        }

        private void zhunXingSelexted3_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 3));
            RememberLightMode(3);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = true;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = false;
        }

        private void zhunXingSelexted4_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 4));
            RememberLightMode(4);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = true;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = false;
        }


        /// <summary>
        /// Tile 8 sends mode 5, matching its key in the mapping; tiles 5 to 8 use the reversed
        /// values.
        /// </summary>
        private void zhunXingSelexted8_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 5));
            RememberLightMode(5);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = true;
        }


        private void zhunXingSelexted7_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 6));
            RememberLightMode(6);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = true;
            zhunXingSelexted8.IsSelected = false;
        }

        private void zhunXingSelexted6_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 7));
            RememberLightMode(7);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted6.IsSelected = true;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = false;
        }

        private void zhunXingSelexted5_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x89, 8));
            RememberLightMode(8);
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted5.IsSelected = true;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted8.IsSelected = false;
        }


        /// <summary>
        /// 外部可调用的刷新方法，使界面与显示器状态同步。
        /// 实现基于 UI 的显示/关闭样式切换。
        /// </summary>
        public Task RefreshFromDeviceAsync()
        {
            // Runs synchronously on the caller's thread and then returns an already completed
            // task.
            RefreshMonitorStatus();
            return Task.CompletedTask;
        }

        /// <summary>
        /// If the monitor does not report 0x89 as supported, the switch and tiles get the disabled
        /// style and nothing is read. Otherwise a read of 9 shows the switch off and disables the
        /// tiles. Any other value shows it on; a value with no supported tile, such as 0, is
        /// replaced by the remembered or default mode before highlighting.
        /// </summary>
        private void RefreshMonitorStatus()
        {
            if (!VCPUtil.IsSettingSupported(0x89))
            {
                Tools.SetControlToDisabledStyle(openClose1);
                if (allSelections != null)
                {
                    foreach (var sel in allSelections)
                    {
                        Tools.SetControlToDisabledStyle(sel);
                    }
                }
                return;
            }

            var state = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), 0x89);
            if (state == LightOffValue)
            {
                openClose1.IsOpen = false;
                // Rewrites the file with the stored or fallback mode, so a missing or invalid
                // entry is replaced even while the light is off.
                RememberLightMode(GetRememberedOrDefaultLightMode());

                foreach (var sel in allSelections)
                {
                    sel.Enabled = false;
                    sel.Cursor = Cursors.No;
                }
            }
            else
            {
                openClose1.IsOpen = true;

                int effectiveMode = IsSupportedLightMode(state) ? state : GetRememberedOrDefaultLightMode();
                RememberLightMode(effectiveMode);

                ApplyLightSelection(effectiveMode, true);
            }
        }

        /// <summary>
        /// A stored mode is used only if it parses and its tile is supported, and it also refreshes
        /// _lastLightMode. Otherwise 5 is chosen if supported, else the first supported key the
        /// dictionary enumerates, and the choice is written back. Example: the file holds 3, 3 is
        /// unsupported and 5 is supported, so 5 is returned and saved.
        /// </summary>
        private int GetRememberedOrDefaultLightMode()
        {
            if (TryReadRememberedLightMode(out int storedMode) && IsSupportedLightMode(storedMode))
            {
                _lastLightMode = storedMode;
                return storedMode;
            }

            int firstSupportedMode = IsSupportedLightMode(DefaultLightMode)
                ? DefaultLightMode
                : GetFirstSupportedLightMode();

            RememberLightMode(firstSupportedMode);
            return firstSupportedMode;
        }

        private bool TryReadRememberedLightMode(out int value)
        {
            // A missing file gives false with value 0; text that is not an integer also gives
            // false.
            value = 0;

            if (!File.Exists(fenweipath))
            {
                return false;
            }

            return int.TryParse(File.ReadAllText(fenweipath), out value);
        }

        private int GetFirstSupportedLightMode()
        {
            // DefaultIfEmpty makes the result 5 when no key is supported, so callers always get a
            // mode, even with an empty support cache.
            return _lightModeMapping.Keys.Where(IsSupportedLightMode).DefaultIfEmpty(DefaultLightMode).First();
        }

        private bool IsSupportedLightMode(int value)
        {
            // True only when the value is a mapping key and ApplySupported recorded its tile as
            // supported; 0, 9 and any unmapped value give false.
            return _lightModeMapping.TryGetValue(value, out var ctrl)
                   && _supportCache.TryGetValue(ctrl, out bool supported)
                   && supported;
        }

        private void RememberLightMode(int value)
        {
            // 0 and 9 are skipped so the file never holds the off value or the zero a failed read
            // produces. Every other value, including unmapped ones, updates _lastLightMode and
            // overwrites the file.
            if (value == 0 || value == LightOffValue)
            {
                return;
            }

            _lastLightMode = value;
            File.WriteAllText(fenweipath, _lastLightMode.ToString());
        }

        private void ApplyLightSelection(int value, bool enableSupported)
        {
            // Sets every tile from the support cache. A tile is enabled with a Hand cursor only
            // when enableSupported is true and it is supported; it is selected only when supported
            // and its key equals value. An unsupported value therefore leaves no tile selected.
            foreach (var item in _lightModeMapping)
            {
                bool isSupported = _supportCache.ContainsKey(item.Value) && _supportCache[item.Value];
                item.Value.Enabled = enableSupported && isSupported;
                item.Value.Cursor = item.Value.Enabled ? Cursors.Hand : Cursors.No;
                item.Value.IsSelected = isSupported && item.Key == value;
            }
        }

        /// <summary>
        /// 根据显示器能力表动态启用/禁用光效按钮。
        /// </summary>
        public void ApplyLightModeAbility(MonitorAbility ability)
        {
            if (ability == null) return;

            // A mode counts as supported when the 0x89 entry's options contain its key; a missing
            // entry or options list marks all eight unsupported.
            var lightVcp = ability.GetVcp(0x89);

            foreach (var kvp in _lightModeMapping)
            {
                int modeValue = kvp.Key;
                var ctrl = kvp.Value;
                bool supported = lightVcp?.Options?.Contains(modeValue) == true;
                ApplySupported(ctrl, supported);
            }
        }


        public void ApplySupported(ZhunXingSelexted ctrl, bool supported)
        {
            if (ctrl == null)
                return;

            // 关键 1：不支持一定不能是选中状态 Do not allow unsupported controls to remain selected.
            if (!supported)
            {
                ctrl.IsSelected = false;
            }

            // 保存能力状态 Track support state for this control.
            _supportCache[ctrl] = supported;

            // 关键 2：启用或禁用点击逻辑 Wire or detach click handlers.
            if (supported)
            {
                EnableClick(ctrl);
            }
            else
            {
                DisableClick(ctrl);
            }

            // 关键 3：禁用状态样式（遮罩 + 虚线边框 + 非 Hand 光标） Apply disabled-state composite rendering.
            ctrl.Cursor = supported ? Cursors.Hand : Cursors.No;

            // Removing first keeps at most one disabled painter attached when support is applied
            // repeatedly, and drops it once the tile becomes supported.
            ctrl.Paint -= Ctrl_PaintDisabled;
            if (!supported)
            {
                ctrl.Paint += Ctrl_PaintDisabled;
            }

            // Forces a repaint so the mask appears or vanishes straight away.
            ctrl.Invalidate();
        }
        /// <summary>
        /// 绘制遮罩层 (覆盖整个背景)
        /// </summary>
        private void Ctrl_PaintMask(object? sender, PaintEventArgs e)
        {
            if (sender is ZhunXingSelexted ctrl)
            {
                // 在控件范围内绘制半透明灰色
                using (var brush = new SolidBrush(Color.FromArgb(120, Color.Gray)))
                {
                    // Alpha 120 of 255 leaves the tile's own drawing partly visible under the
                    // grey.
                    e.Graphics.FillRectangle(brush, ctrl.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// 绘制红框 (刷新红框)
        /// </summary>
        private void Ctrl_PaintBorder(object? sender, PaintEventArgs e)
        {
            if (sender is Control ctrl)
            {
                using (var pen = new Pen(Color.Red, 2))
                {
                    // 留出1个像素的边距，防止线条被切掉
                    e.Graphics.DrawRectangle(pen, 1, 1, ctrl.Width - 3, ctrl.Height - 3);
                }
            }
        }

        /// <summary>
        /// Draws over the tile: a light grey fill at alpha 160, then a 2-pixel dashed grey
        /// rectangle. On an 80-pixel tile, the rectangle starts at 1 and is 77 wide, so it ends at
        /// 78.
        /// </summary>
        private void Ctrl_PaintDisabled(object? sender, PaintEventArgs e)
        {
            if (sender is ZhunXingSelexted ctrl)
            {
                Graphics g = e.Graphics;

                // 1) 半透明遮罩
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(160, Color.LightGray)))
                {
                    g.FillRectangle(brush, ctrl.ClientRectangle);
                }

                // 2) 灰色虚线边框
                using (Pen pen = new Pen(Color.Gray, 2))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    g.DrawRectangle(pen, 1, 1, ctrl.Width - 3, ctrl.Height - 3);
                }
            }
        }

        /// <summary>
        /// Besides disabling the control, it attaches no-op Click and MouseDown handlers; the
        /// removal before adding keeps exactly one of each.
        /// </summary>
        private void DisableClick(Control ctrl)
        {
            ctrl.Enabled = false;

            // 确保不会重复绑定
            ctrl.Click -= Block_Click;
            ctrl.MouseDown -= Block_Mouse;

            ctrl.Click += Block_Click;
            ctrl.MouseDown += Block_Mouse;
        }

        /// <summary>
        /// Reverses DisableClick; removing a handler that is not attached does nothing, so this
        /// also works on a tile that was never blocked.
        /// </summary>
        private void EnableClick(Control ctrl)
        {
            ctrl.Enabled = true;

            // 解除拦截（恢复默认行为）
            ctrl.Click -= Block_Click;
            ctrl.MouseDown -= Block_Mouse;
        }

        private void Block_Click(object? sender, EventArgs e)
        {
            // 什么都不做，不执行业务逻辑
        }

        private void Block_Mouse(object? sender, MouseEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here; the tiles and labels are children in
            // Controls and go with the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the top row at y 140 holds modes 1 to 4, and the bottom row at y 286
        /// holds, left to right, modes 5, 6, 7 and 8 (tiles 8, 7, 6, 5), each with a caption label
        /// below. Tiles 5 and 6 and labels 10 and 11 start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            openClose1 = new OpenClose();
            label9 = new Label();
            label1 = new Label();
            label2 = new Label();
            zhunXingSelexted1 = new ZhunXingSelexted();
            zhunXingSelexted2 = new ZhunXingSelexted();
            zhunXingSelexted3 = new ZhunXingSelexted();
            zhunXingSelexted4 = new ZhunXingSelexted();
            zhunXingSelexted5 = new ZhunXingSelexted();
            zhunXingSelexted6 = new ZhunXingSelexted();
            zhunXingSelexted7 = new ZhunXingSelexted();
            zhunXingSelexted8 = new ZhunXingSelexted();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            label8 = new Label();
            label10 = new Label();
            label11 = new Label();
            SuspendLayout();
            // 
            // openClose1
            // 
            openClose1.BackColor = Color.Transparent;
            openClose1.BorderRadius = 10;
            openClose1.IsOpen = false;
            openClose1.Location = new Point(1170, 21);
            openClose1.Name = "openClose1";
            openClose1.Size = new Size(55, 23);
            openClose1.TabIndex = 18;
            openClose1.Text = "openClose1";
            openClose1.Click += openClose1_Click;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.BackColor = Color.Transparent;
            label9.ForeColor = Color.White;
            label9.Location = new Point(29, 21);
            label9.Name = "label9";
            label9.Size = new Size(61, 17);
            label9.TabIndex = 17;
            label9.Text = "开启/关闭";
            // 
            // label1
            // 
            label1.BackColor = Color.FromArgb(57, 57, 57);
            label1.Location = new Point(13, 55);
            label1.Name = "label1";
            label1.Size = new Size(1220, 1);
            label1.TabIndex = 16;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = Color.Transparent;
            label2.ForeColor = Color.White;
            label2.Location = new Point(29, 77);
            label2.Name = "label2";
            label2.Size = new Size(56, 17);
            label2.TabIndex = 19;
            label2.Text = "模式选择";
            // 
            // zhunXingSelexted1
            // 
            zhunXingSelexted1.Icon = Properties.Resources.jingtaihong;
            zhunXingSelexted1.IsSelected = false;
            zhunXingSelexted1.Location = new Point(29, 140);
            zhunXingSelexted1.Name = "zhunXingSelexted1";
            zhunXingSelexted1.Size = new Size(80, 80);
            zhunXingSelexted1.TabIndex = 20;
            zhunXingSelexted1.Text = "zhunXingSelexted1";
            zhunXingSelexted1.Click += zhunXingSelexted1_Click;
            // 
            // zhunXingSelexted2
            // 
            zhunXingSelexted2.Icon = Properties.Resources.jingtailv;
            zhunXingSelexted2.IsSelected = false;
            zhunXingSelexted2.Location = new Point(200, 140);
            zhunXingSelexted2.Name = "zhunXingSelexted2";
            zhunXingSelexted2.Size = new Size(80, 80);
            zhunXingSelexted2.TabIndex = 21;
            zhunXingSelexted2.Text = "zhunXingSelexted2";
            zhunXingSelexted2.Click += zhunXingSelexted2_Click;
            // 
            // zhunXingSelexted3
            // 
            zhunXingSelexted3.Icon = Properties.Resources.jingtailan;
            zhunXingSelexted3.IsSelected = false;
            zhunXingSelexted3.Location = new Point(371, 140);
            zhunXingSelexted3.Name = "zhunXingSelexted3";
            zhunXingSelexted3.Size = new Size(80, 80);
            zhunXingSelexted3.TabIndex = 22;
            zhunXingSelexted3.Text = "zhunXingSelexted3";
            zhunXingSelexted3.Click += zhunXingSelexted3_Click;
            // 
            // zhunXingSelexted4
            // 
            zhunXingSelexted4.Icon = Properties.Resources.huxideng;
            zhunXingSelexted4.IsSelected = false;
            zhunXingSelexted4.Location = new Point(542, 140);
            zhunXingSelexted4.Name = "zhunXingSelexted4";
            zhunXingSelexted4.Size = new Size(80, 80);
            zhunXingSelexted4.TabIndex = 23;
            zhunXingSelexted4.Text = "zhunXingSelexted4";
            zhunXingSelexted4.Click += zhunXingSelexted4_Click;
            // 
            // zhunXingSelexted5
            // 
            zhunXingSelexted5.Icon = Properties.Resources.guangsetongbu;
            zhunXingSelexted5.IsSelected = false;
            zhunXingSelexted5.Location = new Point(542, 286);
            zhunXingSelexted5.Name = "zhunXingSelexted5";
            zhunXingSelexted5.Size = new Size(80, 80);
            zhunXingSelexted5.TabIndex = 27;
            zhunXingSelexted5.Text = "zhunXingSelexted5";
            zhunXingSelexted5.Visible = false;
            zhunXingSelexted5.Click += zhunXingSelexted5_Click;
            // 
            // zhunXingSelexted6
            // 
            zhunXingSelexted6.Icon = Properties.Resources.shengguangtongbu;
            zhunXingSelexted6.IsSelected = false;
            zhunXingSelexted6.Location = new Point(371, 286);
            zhunXingSelexted6.Name = "zhunXingSelexted6";
            zhunXingSelexted6.Size = new Size(80, 80);
            zhunXingSelexted6.TabIndex = 26;
            zhunXingSelexted6.Text = "zhunXingSelexted6";
            zhunXingSelexted6.Visible = false;
            zhunXingSelexted6.Click += zhunXingSelexted6_Click;
            // 
            // zhunXingSelexted7
            // 
            zhunXingSelexted7.Icon = Properties.Resources.paomadeng1;
            zhunXingSelexted7.IsSelected = false;
            zhunXingSelexted7.Location = new Point(200, 286);
            zhunXingSelexted7.Name = "zhunXingSelexted7";
            zhunXingSelexted7.Size = new Size(80, 80);
            zhunXingSelexted7.TabIndex = 25;
            zhunXingSelexted7.Text = "zhunXingSelexted7";
            zhunXingSelexted7.Click += zhunXingSelexted7_Click;
            // 
            // zhunXingSelexted8
            // 
            zhunXingSelexted8.Icon = Properties.Resources.xuancaideng1;
            zhunXingSelexted8.IsSelected = false;
            zhunXingSelexted8.Location = new Point(29, 286);
            zhunXingSelexted8.Name = "zhunXingSelexted8";
            zhunXingSelexted8.Size = new Size(80, 80);
            zhunXingSelexted8.TabIndex = 24;
            zhunXingSelexted8.Text = "zhunXingSelexted8";
            zhunXingSelexted8.Click += zhunXingSelexted8_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = Color.Transparent;
            label3.ForeColor = Color.White;
            label3.Location = new Point(44, 228);
            label3.Name = "label3";
            label3.Size = new Size(44, 17);
            label3.TabIndex = 28;
            label3.Text = "静态红";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = Color.Transparent;
            label4.ForeColor = Color.White;
            label4.Location = new Point(215, 228);
            label4.Name = "label4";
            label4.Size = new Size(44, 17);
            label4.TabIndex = 29;
            label4.Text = "静态绿";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = Color.Transparent;
            label5.ForeColor = Color.White;
            label5.Location = new Point(386, 228);
            label5.Name = "label5";
            label5.Size = new Size(44, 17);
            label5.TabIndex = 30;
            label5.Text = "静态蓝";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.BackColor = Color.Transparent;
            label6.ForeColor = Color.White;
            label6.Location = new Point(555, 228);
            label6.Name = "label6";
            label6.Size = new Size(44, 17);
            label6.TabIndex = 31;
            label6.Text = "呼吸灯";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.BackColor = Color.Transparent;
            label7.ForeColor = Color.White;
            label7.Location = new Point(42, 375);
            label7.Name = "label7";
            label7.Size = new Size(44, 17);
            label7.TabIndex = 32;
            label7.Text = "炫彩灯";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.BackColor = Color.Transparent;
            label8.ForeColor = Color.White;
            label8.Location = new Point(215, 375);
            label8.Name = "label8";
            label8.Size = new Size(44, 17);
            label8.TabIndex = 33;
            label8.Text = "跑马灯";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.BackColor = Color.Transparent;
            label10.ForeColor = Color.White;
            label10.Location = new Point(379, 375);
            label10.Name = "label10";
            label10.Size = new Size(56, 17);
            label10.TabIndex = 34;
            label10.Text = "光声同步";
            label10.Visible = false;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.BackColor = Color.Transparent;
            label11.ForeColor = Color.White;
            label11.Location = new Point(551, 375);
            label11.Name = "label11";
            label11.Size = new Size(56, 17);
            label11.TabIndex = 35;
            label11.Text = "光色同步";
            label11.Visible = false;
            // 
            // FenWeiDengSet
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(30, 166, 166, 166);
            Controls.Add(label11);
            Controls.Add(label10);
            Controls.Add(label8);
            Controls.Add(label7);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(zhunXingSelexted5);
            Controls.Add(zhunXingSelexted6);
            Controls.Add(zhunXingSelexted7);
            Controls.Add(zhunXingSelexted8);
            Controls.Add(zhunXingSelexted4);
            Controls.Add(zhunXingSelexted3);
            Controls.Add(zhunXingSelexted2);
            Controls.Add(zhunXingSelexted1);
            Controls.Add(label2);
            Controls.Add(openClose1);
            Controls.Add(label9);
            Controls.Add(label1);
            Name = "FenWeiDengSet";
            Size = new Size(1259, 694);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
