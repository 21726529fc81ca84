using MilaZa.Controls;
using MilaZa.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Linq;

namespace MilaZa.UserControls
{
    public partial class ZhunXingSet : UserControl
    {
        /// <summary>
        /// 显示器ID
        /// </summary>
        string monitorId = string.Empty;
        /// <summary>
        /// This stays at 1 until the handle exists, so font sizing done before that is not
        /// DPI-adjusted.
        /// </summary>
        private float scale = 1;//缩放比例

        private SanJiao[] allSanJiaos;

        bool isfirst = true;

        private Dictionary<int, Color> colorMap;

        // 存储所有准星控件的引用，便于后续批量操作
        private ZhunXingSelexted[] allSelections;
        private int lastCrosshairValue = 1;
        private int lastColorValue = 1;
        /// <summary>
        /// Only values 1 to 4 map to a control. IsSupportedCrosshair, SetCrosshairUI and
        /// GetFirstSupportedCrosshair all go through this map, so controls 5 to 10 can never be
        /// selected by value.
        /// </summary>
        private Dictionary<int, ZhunXingSelexted> _crosshairMapping;  // 准星ID到控件的映射：1→zhunXingSelexted1，2→zhunXingSelexted2...

        /// <summary>
        /// Remembered values are stored as plain integer text beside the executable, one file per
        /// setting.
        /// </summary>
        private readonly string crosshairPath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            "zhunxing.dat");

        private readonly string crosshairColorPath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            "zhunxingcolor.dat");
        private const int RightContentPadding = 28;
        private const int CrosshairItemSpacing = 7;
        private const int ColorRowItemSpacing = 8;
        private const int ColorRowMinSpacing = 0;
        private const int ColorRowVisualOffset = 1;
        private const int ColorRowItemHeight = 39;
        /// <summary>
        /// Writing 5 to the crosshair VCP turns the crosshair off, and reading 5 back is treated as
        /// off (see RefreshMonitorStatus). RememberCrosshair refuses it, so "off" is never the
        /// remembered crosshair.
        /// </summary>
        private const int CrosshairOffValue = 5;
        /// <summary>
        /// Colour value 8 is not drawn as a swatch. When the device offers it, it becomes the
        /// "自动选择" button, and SetColorUI highlights that button instead.
        /// </summary>
        private const int AutoColorValue = 8;
        private readonly VcpDebouncer _vcpDebouncer = new VcpDebouncer { DebounceMs = 300 };


        public ZhunXingSet()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();

#pragma warning disable CS0612 // 类型或成员已过时
            // These ten are used for bulk enable, disable and clear. Selection by value uses
            // _crosshairMapping.
            allSelections = new[]
                 {
            zhunXingSelexted1,
            zhunXingSelexted2,
            zhunXingSelexted3,
            zhunXingSelexted4,
            zhunXingSelexted5,
            zhunXingSelexted6,
            zhunXingSelexted7,
            zhunXingSelexted8,
            zhunXingSelexted9,
            zhunXingSelexted10
                  };

                             // 准星值 -> 控件
                    _crosshairMapping = new Dictionary<int, ZhunXingSelexted>
                    {
                        { 1, zhunXingSelexted1 },
                        { 2, zhunXingSelexted2 },
                        { 3, zhunXingSelexted3 },
                        { 4, zhunXingSelexted4 }
                    };
#pragma warning restore CS0612 // 类型或成员已过时
            allSanJiaos = new SanJiao[] { sanJiao1, sanJiao2, sanJiao3, sanJiao4 };

            colorMap = new Dictionary<int, Color>
            {
                {1, Color.FromArgb(255, 0, 0) },
                {2, Color.FromArgb(255, 128, 0) },
                {3, Color.FromArgb(255, 255, 0) },
                {4, Color.FromArgb(0, 255, 0) },
                {5, Color.FromArgb(0, 255, 255) },
                {6, Color.FromArgb(0, 0, 255) },
                {7, Color.FromArgb(128, 0, 255) },
                {8, Color.FromArgb(45, 45, 45) },
                {9, Color.FromArgb(255, 255, 255) }
            };

            this.panelColors.BackColor = Color.Transparent;
            // 一次性创建颜色块控件
            InitColorLabels();
            // This must follow InitColorLabels because it styles the children that call creates.
            // At this point scale is still 1, so the font size is unchanged.
            ApplyColorLabelFont();
            ApplyCrosshairRowLayout();
            // monitorId is captured once here. The position handlers instead query
            // Tools.GetmonitorId() on every click.
            monitorId = Tools.GetmonitorId();
            // HandleCreated can fire again if the handle is recreated. isfirst limits the font
            // rework to the first time.
            this.HandleCreated += (s, e) =>
            {
                if (isfirst == true)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        // 计算缩放比例（处理100%、125%、150%等DPI）
                        scale = ZiShiYingHelp.GetDPIScaleFactor(g);
                    }
                    // The base size is divided by the DPI factor. For example, 12 pt at 150%
                    // becomes 8 pt. One Font instance is shared by every label below.
                    var fc = FontManager.CreateRegular(label9.Font.Size / scale);
                    for (int i = 1; i <= 12; i++)
                    {
                        // This searches recursively by name. Missing labelN names are skipped.
                        var findCtrls = this.Controls.Find("label" + i, true);
                        if (findCtrls.Length > 0 && findCtrls[0] is Label label)
                        {
                            label.Font = fc;//缩放后的字体
                        }
                    }
                    label14.Font = fc;
                    label23.Font = fc;


                    foreach (var item in panelColors.Controls)
                    {
                        if (item is Label lb)
                        {
                            lb.Font = fc;//缩放后的字体
                        }
                    }
                    isfirst = false;
                }
            };
        }

        private int GetRightAlignedContentEdge()
        {
            // For example, with panel1 600 wide, the content edge is at 572. The crosshair row and
            // the colour panel both align to it.
            return panel1.Width - RightContentPadding;
        }

        private void ApplyCrosshairRowLayout()
        {
            var crosshairControls = new[]
            {
                zhunXingSelexted1,
                zhunXingSelexted2,
                zhunXingSelexted3,
                zhunXingSelexted4,
                zhunXingSelexted5
            };

            // 没有图标的准星不显示
            foreach (var ctrl in crosshairControls)
            {
                // Only crosshairs 1 to 5 are laid out. A control without an icon is hidden, and
                // the click handlers also ignore it.
                ctrl.Visible = ctrl.Icon != null;
            }

            var visibleCrosshairs = crosshairControls.Where(ctrl => ctrl.Visible).ToList();
            if (visibleCrosshairs.Count == 0)
            {
                return;
            }

            // Items are packed right-aligned. For example, three visible items 60 wide need 60×3 +
            // 7×2 = 194, so the first starts at the right edge minus 194.
            int totalWidth = visibleCrosshairs.Sum(ctrl => ctrl.Width) + CrosshairItemSpacing * (visibleCrosshairs.Count - 1);
            int startLeft = GetRightAlignedContentEdge() - totalWidth;
            int top = visibleCrosshairs[0].Top;

            foreach (var ctrl in visibleCrosshairs)
            {
                ctrl.Location = new Point(startLeft, top);
                startLeft += ctrl.Width + CrosshairItemSpacing;
            }
        }

        //选择准星
        //准星点击事件1
        private void zhunXingSelexted1_Click(object sender, EventArgs e)
        {
            if (zhunXingSelexted1.Icon != null) SelectCrosshair(1);
        }

        private void zhunXingSelexted2_Click(object sender, EventArgs e)
        {
            if (zhunXingSelexted2.Icon != null) SelectCrosshair(2);
        }

        private void zhunXingSelexted3_Click(object sender, EventArgs e)
        {
            if (zhunXingSelexted3.Icon != null) SelectCrosshair(3);
        }

        private void zhunXingSelexted4_Click(object sender, EventArgs e)
        {
            if (zhunXingSelexted4.Icon != null) SelectCrosshair(4);
        }
        //开启/关闭
        private bool _isUpdating = false;
        /// <summary>
        /// This is async void, so a second click can arrive while the first is awaiting.
        /// _isUpdating turns that click into a no-op until the finally block runs.
        /// </summary>
        private async void openClose1_Click(object sender, EventArgs e)
        {
            CenterFormClass.ShowCentered("正在设置显示器，请稍后...", this.FindForm());
            // 核心标识：如果正在更新，直接返回，忽略当前事件
            if (_isUpdating)
            {
                CenterFormClass.ShowCentered("正在设置显示器，请稍后...", this.FindForm());
                return;
            }
            _isUpdating = true;
            try
            {
                // 禁用开关，防止误操作
                openClose1.Enabled = false;

                // With IsOpen still false, this branch turns the crosshair on. The else branch
                // turns it off.
                if (!openClose1.IsOpen)
                {


                    LogHelper.Info($"[准星] 开启 - 颜色块数量: {panelColors.Controls.Count}, 准星数量: {allSelections.Length}");

                    // ========== 开启时：恢复所有控件为“正常”状态 ==========

                    // 1. 恢复颜色块样式

                    foreach (var ctrl in panelColors.Controls)
                    {
                        if (ctrl is ReButton reButton)
                        {
                            // 自动选择恢复为正常样式
                            Tools.SetControlToEnabledStyle(reButton);
                        }
                        else if (ctrl is ZhunXingSelexted zc)
                        {
                            // 颜色块恢复为正常样式
                            Tools.SetControlToEnabledStyle(zc);
                        }
                    }

                    // 2. 恢复准星选择控件
                    foreach (var ctrl in allSelections)
                    {
                        Tools.SetControlToEnabledStyle(ctrl);
                    }

                    // 3. 恢复位置控制控件（箭头）
                    foreach (var ctrl in allSanJiaos)
                    {
                        Tools.SetControlToEnabledStyle(ctrl);
                    }


                    // The values are resolved before the UI is updated. A remembered value must
                    // still pass the device's option check, or it falls back to a default.
                    int crosshairVal = GetRememberedOrDefaultCrosshair();//优先获取记忆值
                    int colorVal = GetRememberedOrDefaultColor();//优先获取记忆值
                    SetCrosshairUI(crosshairVal);
                    SetColorUI(colorVal);
                    RememberCrosshair(crosshairVal);
                    RememberColor(colorVal);
                    // Task.Run keeps the blocking VCP write off the UI thread. Only the crosshair
                    // code is written here; the colour is applied to the UI and the file.
                    await Task.Run(() => GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, VCPCode.Crosshair, crosshairVal), ""));
                }
                else
                {
                    // ========== 关闭时：禁用所有控件 ==========
                    // 将「自动选择」按钮切换为禁用样式
                    var reButtonautoButton = panelColors.Controls.OfType<ReButton>()
                        .FirstOrDefault(b => b.Name == "autoButton");
                    if (reButtonautoButton != null)
                    {
                        Tools.SetControlToDisabledStyle(reButtonautoButton);
                    }
                    SetAutoButtonSelected(false);

                    // 将所有颜色块的状态切换为禁用样式
                    foreach (var ctrl in panelColors.Controls)
                    {
                        if (ctrl is ZhunXingSelexted control)
                        {
                            SetLabelSelected(control, false);
                            Tools.SetControlToDisabledStyle(control);
                        }
                    }

                    // 将所有准星（ZhunXingSelexted）控件的状态切换为禁用样式
                    foreach (var ctrl in allSelections)
                    {
                        ctrl.IsSelected = false;  // 确保非选中状态
                        Tools.SetControlToDisabledStyle(ctrl);
                    }

                    // 将位置设置控件（箭头）的状态切换为禁用样式
                    foreach (var ctrl in allSanJiaos)
                    {
                        Tools.SetControlToDisabledStyle(ctrl);
                    }

                    // 防抖关闭
                    GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, VCPCode.Crosshair, CrosshairOffValue), "");
                }
            }
            finally
            {
                // 【核心】释放锁：允许后续用户操作
                _isUpdating = false;
                // 恢复控件交互
                openClose1.Enabled = true;
                CenterFormClass.CloseLoading();
            }
        }

        //自动选择
        private void reButton1_Click(object sender, EventArgs e)
        {
            try
            {
                // 取消所有颜色块的选中状态
                foreach (var ctrl in panelColors.Controls)
                {
                    if (ctrl is ZhunXingSelexted control)
                    {
                        SetLabelSelected(control, false); // false表示未选中
                    }
                }

                SetAutoButtonSelected(true);

                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, VCPCode.ColorSelect, AutoColorValue), "");
                RememberColor(AutoColorValue);
            }
            catch (Exception ex)
            {
                LogHelper.Error("自动模式点击异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Unlike reButton1_Click, this scans the control's direct children (only those with a Tag)
        /// and does not write the colour file.
        /// </summary>
        private void reButton1_Click2(object sender, EventArgs e)
        {
            try
            {
                // 取消所有颜色块的选中状态
                foreach (var ctrl in this.Controls)
                {
                    if (ctrl is ZhunXingSelexted control && control.Tag != null)
                    {
                        SetLabelSelected(control, false); // false表示未选中
                    }
                }

                SetAutoButtonSelected(true);
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, VCPCode.ColorSelect, AutoColorValue), "");

            }
            catch (Exception ex)
            {
                LogHelper.Error("自动模式点击异常：" + ex.Message);
            }
        }
        //位置设置
        private void sanJiao1_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), VCPCode.WeiZhi, 1), "");
        }

        private void sanJiao2_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), VCPCode.WeiZhi, 2), "");
        }

        /// <summary>
        /// sanJiao4 sends 3 and sanJiao3 sends 4. The value sent is the position code, not the
        /// control number.
        /// </summary>
        private void sanJiao4_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), VCPCode.WeiZhi, 3), "");
        }

        private void sanJiao3_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), VCPCode.WeiZhi, 4), "");
        }
        //设置Label选中状态的统一方法
        private void SetLabelSelected(ZhunXingSelexted lbl, bool selected)
        {
            if (selected)
            {
                lbl.IsSelected = true;
            }
            else
            {
                lbl.IsSelected = false;
            }
        }

        //==================== 【核心绘制方法】 ====================
        private void DrawInnerColor(object sender, PaintEventArgs e)
        {
            if (sender is not Label lbl)
            {
                return;
            }

            // 始终用原始颜色绘制内色块，确保不被选中标记影响
            Color originalColor = GetOriginalColor(lbl);
            // 内色块：四周各留4像素
            var innerRect = new Rectangle(4, 4, lbl.Width - 8, lbl.Height - 8);

            using (var brush = new SolidBrush(originalColor))
            {
                e.Graphics.FillRectangle(brush, innerRect);
            }
        }

        //颜色值
        private Color GetOriginalColor(Label lbl)
        {
            object tagValue = lbl.Tag;

            if (tagValue is int colorNum && colorMap.ContainsKey(colorNum))
            {
                return colorMap[colorNum];
            }
            // A Tag that is not a known int draws black.
            return Color.Black;
        }

        //不同的颜色调整选中状态样式//未使用备用
        private Color GetContrastColor(Color color)
        {
            int r = color.R;
            int g = color.G;
            int b = color.B;
            return Color.Black;
        }

        private void RefreshMonitorStatus()
        {
            bool supportsCrosshair = VCPUtil.IsSettingSupported(VCPCode.Crosshair);
            int powerValue = GartetroSdk.GetVcpValue(monitorId, VCPCode.Power);
            // A power reading of -1, 0 or 3 counts as not off; any other value disables the page.
            bool isPowerOff = powerValue != -1 && powerValue != 3 && powerValue != 0;

            if (!supportsCrosshair || isPowerOff)
            {
                //显示器不支持准星开启/关闭调节
                Tools.SetControlToDisabledStyle(openClose1);
                // 控件置灰

                //显示器不支持准星没法调节调节
                foreach (var ctrl in allSelections)
                {
                    Tools.SetControlToDisabledStyle(ctrl);
                }

                // 禁用自动选择按钮
                var auto = panelColors.Controls.OfType<ReButton>().FirstOrDefault(b => b.Name == "autoButton");
                if (auto != null)
                {
                    Tools.SetControlToDisabledStyle(auto);
                }
                SetAutoButtonSelected(false);

                // 禁用颜色块
                foreach (var ctrl in panelColors.Controls)
                {
                    if (ctrl is ZhunXingSelexted zc)
                    {
                        Tools.SetControlToDisabledStyle(zc);
                        SetLabelSelected(zc, false);
                    }
                }
                // Only a powered-off monitor forces the switch to closed. When the crosshair is
                // merely unsupported, IsOpen keeps its current value.
                if (isPowerOff)
                {
                    openClose1.IsOpen = false;
                }
                return;
            }

            // 读取准星状态（0-5）
            int crosshairState = GartetroSdk.GetVcpValue(monitorId, VCPCode.Crosshair);

            // A failed read (-1) is handled the same as off.
            if (crosshairState != CrosshairOffValue && crosshairState != -1)
            {
                //显示器已经开启准星
                openClose1.IsOpen = true;

                // 1. 先启用所有控件
                var reButtonauto = panelColors.Controls.OfType<ReButton>()
                    .FirstOrDefault(b => b.Name == "autoButton");
                if (reButtonauto != null)
                {
                    //显示器开启准星自动选择点亮
                    Tools.SetControlToEnabledStyle(reButtonauto);
                }
                foreach (var ctrl in panelColors.Controls)
                {
                    if (ctrl is ZhunXingSelexted control)
                    {
                        //显示器开启准星颜色值点亮
                        Tools.SetControlToEnabledStyle(control);
                    }
                }
                foreach (var ctrl in allSelections)
                {
                    //显示器开启准星调节点亮
                    Tools.SetControlToEnabledStyle(ctrl);
                }
                foreach (var ctrl in allSanJiaos)
                {
                    //显示器开启准星方向调节点亮
                    Tools.SetControlToEnabledStyle(ctrl);
                }

                // 2. 已开启时，以设备读到的值为准；读不到受支持的值时用记忆值
                {
                    // The device value wins when it is supported; otherwise the remembered value
                    // is used. Either way it is written back, so the file follows the device.
                    int liveCrosshair = IsSupportedCrosshair(crosshairState) ? crosshairState : GetRememberedOrDefaultCrosshair();
                    RememberCrosshair(liveCrosshair);
                    SetCrosshairUI(liveCrosshair);
                }

                // 3. 读取颜色值
                {
                    int colorValue = GartetroSdk.GetVcpValue(monitorId, VCPCode.ColorSelect);

                    // The same rule applies to colour: a live supported value wins, otherwise the
                    // remembered or default value is used.
                    int liveColor = IsSupportedColor(colorValue) ? colorValue : GetRememberedOrDefaultColor();
                    RememberColor(liveColor);
                    SetColorUI(liveColor);
                }
            }
            else
            {
                //显示器已经关闭准星
                openClose1.IsOpen = false;
                //禁用控件，跟随开启准星状态
                {
                    //显示器没准星禁用自动选择
                    var reButtonauto = panelColors.Controls.OfType<ReButton>()
                        .FirstOrDefault(b => b.Name == "autoButton");
                    if (reButtonauto != null)
                    {
                        Tools.SetControlToDisabledStyle(reButtonauto);
                    }

                    SetAutoButtonSelected(false);

                    //显示器没准星禁用颜色选择
                    // 颜色块设为“禁用且未选中”
                    foreach (var ctrl in panelColors.Controls)
                    {
                        if (ctrl is ZhunXingSelexted control)
                        {
                            Tools.SetControlToDisabledStyle(control);
                            SetLabelSelected(control, false);
                        }
                    }
                    //显示器没准星禁用准星调节
                    foreach (var ctrl in allSelections)
                    {
                        ctrl.IsSelected = false;
                        Tools.SetControlToDisabledStyle(ctrl);
                    }
                    //显示器没准星禁用位置调节
                    foreach (var ctrl in allSanJiaos)
                    {
                        Tools.SetControlToDisabledStyle(ctrl);
                    }
                }
            }
        }

        public Task RefreshFromDeviceAsync()
        {
            // 只读取设备状态，不下发设置，避免准星/颜色被悄悄改写
            RefreshMonitorStatus();
            return Task.CompletedTask;
        }

        private void yuanXing1_Click(object sender, EventArgs e)
        {
            // Position value 0 is sent only from here.
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), VCPCode.WeiZhi, 0), "");
        }
        //颜色选择

        private void ColorLabel_Click(object sender, EventArgs e)
        {
            // Only ZhunXingSelexted swatches with an int Tag act; anything else is ignored.
            if (!(sender is ZhunXingSelexted lbl)) return;

            // 确定点击的是哪种颜色
            object tagValue = lbl.Tag;
            int colorVal;
            if (tagValue is int numVal)
            {
                colorVal = numVal;
            }
            else
            {
                return;
            }

            try
            {
                // 取消所有颜色块的选中状态
                foreach (var ctrl in panelColors.Controls)
                {
                    if (ctrl is ZhunXingSelexted control)
                    {
                        SetLabelSelected(control, false); // false表示未选中
                    }
                }
                // Picking a concrete colour always deselects the auto button, before the clicked
                // swatch is selected.
                SetAutoButtonSelected(false);
                // 选中当前点击的颜色块
                SetLabelSelected(lbl, true); // true表示选中

                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, VCPCode.ColorSelect, colorVal), "");
                RememberColor(colorVal);
            }
            catch (Exception ex)
            {
                LogHelper.Error("颜色点击异常：" + ex.Message);
            }
        }

        private void SetAutoButtonSelected(bool selected)
        {
            // 查找ReButton控件（名称"autoButton"）
            var reB = panelColors.Controls.OfType<ReButton>()
                .FirstOrDefault(b => b.Name == "autoButton");
            if (reB == null)
            {
                // If no auto button was generated, the designer's reButton1 receives the styling
                // instead.
                reB = reButton1; // 没有生成自动选择按钮时，用设计器里（隐藏）的 reButton1
            }
            if (reB != null)
            {
                if (selected)
                {
                    reB.BackColor = Color.FromArgb(0, 120, 215);    // 蓝色选中
                    reB.ForeColor = Color.White;     // 白色文字
                    reB.Text = "自动选择";
                }
                else
                {
                    reB.BackColor = Color.FromArgb(45, 45, 45);   // 黑色未选中
                    reB.ForeColor = Color.Gray;    // 灰色文字
                    reB.Text = "自动选择";
                }
                reB.Invalidate();
            }
        }

        //动态的生成颜色块
        private void InitColorLabels2()
        {
            panelColors.Controls.Clear();
            int size = 40; // 每个Label大小
            int spacing = 8;// 间距
            int count = 0;
            foreach (var pair in colorMap)
            {
                int i = pair.Key;
                Color rgb = pair.Value;
                Label lbl = new Label
                {
                    Width = size,
                    Height = size,                  // 预先设背景色
                    BackColor = rgb,
                    Tag = i, // value
                    Cursor = Cursors.Hand,
                    Left = count * (size + spacing),
                    Top = 0,
                    BorderStyle = BorderStyle.None
                };
                lbl.Click += ColorLabel_Click;
                panelColors.Controls.Add(lbl);
                count++;
            }

            // 根据数量自动调整父容器宽度
            int totalCount = count;
            // The panel is resized to fit exactly: n×40 + (n−1)×8.
            panelColors.Width = totalCount * size + (totalCount - 1) * spacing;
            panelColors.Height = size;
        }

        public void InitColorLabels()
        {
            panelColors.Controls.Clear();

            var colorOption = AppState.MonitorAbility.Vcps.FirstOrDefault(v => v.Code == VCPCode.ColorSelect);
            // 自动选择按钮宽 94，其余色块宽 40，间距按剩余空间分配，最大 8，整体靠右对齐
            if (colorOption == null || colorOption.Options == null || colorOption.Options.Count == 0)
            {
                panelColors.Visible = false;
                return;
            }
            panelColors.Visible = true;

            int size = 40;
            // Device options not in colorMap are dropped, and device order is kept.
            // AppState.MonitorAbility must already be set, because the constructor calls this.
            var filteredOptions = colorOption.Options.Where(val => colorMap.ContainsKey(val)).ToList();
            bool hasAuto = filteredOptions.Contains(AutoColorValue);
            int standardCount = hasAuto ? filteredOptions.Count - 1 : filteredOptions.Count;
            // standardCount plus the auto slot always equals filteredOptions.Count.
            int totalContentSlots = standardCount + (hasAuto ? 1 : 0);
            int totalGaps = Math.Max(0, totalContentSlots - 1);

            int baseContentWidth = standardCount * size + (hasAuto ? 94 : 0);
            int remainingSpace = Math.Max(0, panelColors.Width - baseContentWidth);
            // Spacing is the leftover width shared between gaps and capped at 8. For example, a
            // width of 500 with options 1 to 9: 8 swatches × 40 + 94 = 414, remaining 86, 86/8 =
            // 10, capped to 8. The content is then 478 wide and starts at left 22.
            int spacing = totalGaps > 0 ? Math.Max(ColorRowMinSpacing, Math.Min(ColorRowItemSpacing, remainingSpace / totalGaps)) : 0;

            int actualContentWidth = baseContentWidth + (totalGaps * spacing);
            // This right-aligns the panel itself to the same edge as the crosshair row.
            panelColors.Left = GetRightAlignedContentEdge() - panelColors.Width;
            int left = Math.Max(0, panelColors.Width - actualContentWidth);

            if (hasAuto)
            {
                var autoButton = new ReButton
                {
                    Name = "autoButton",
                    Width = 94,
                    Height = ColorRowItemHeight,
                    LabelText = "自动选择",
                    Font = reButton1.Font,
                    BackColor = Color.FromArgb(45, 45, 45),// 深灰色
                    ForeColor = Color.Gray,
                    Cursor = Cursors.Hand,
                    Left = left,
                    Top = ColorRowVisualOffset
                };
                autoButton.Click += reButton1_Click;
                panelColors.Controls.Add(autoButton);
                left += autoButton.Width + spacing;

                // 从常规列表中移除8，避免后面普通循环再次生成和自动按钮功能重复的色块
                filteredOptions.Remove(AutoColorValue);
            }

            foreach (var val in filteredOptions)
            {
                var lbl = new ZhunXingSelexted
                {
                    Width = size,
                    Height = ColorRowItemHeight,                  // 预先设背景色
                    ReBackColor = colorMap[val],
                    Cursor = Cursors.Hand,
                    Tag = val, // value
                    Left = left,
                    Top = ColorRowVisualOffset
                };
                lbl.Click += ColorLabel_Click;
                panelColors.Controls.Add(lbl);
                left += size + spacing;
            }
        }

        public void InitColorLabelsBack()
        {
            panelColors.Controls.Clear();

            var colorOption = AppState.MonitorAbility.Vcps.FirstOrDefault(v => v.Code == VCPCode.ColorSelect);
            if (colorOption == null || colorOption.Options == null || colorOption.Options.Count == 0)
            {
                panelColors.Visible = false;
                return;
            }
            panelColors.Visible = true;

            int size = 40;
            int spacing = 0;
            int left = 0;
            var filteredOptions = colorOption.Options.Where(val => colorMap.ContainsKey(val)).ToList();
            int totalCount = filteredOptions.Count;

            // 计算总宽度，用于水平居中（在父容器内居中）
            int totalWidth = totalCount * size + (totalCount - 1) * spacing;
            // This centres the row with no gaps. For example, 9 options at 40 px in a width of 400
            // start at 20.
            int startLeft = (panelColors.Width - totalWidth) / 2;

            foreach (var val in filteredOptions)
            {
                Label lbl = new Label
                {
                    Width = size,
                    Height = size,
                    BackColor = colorMap[val],
                    Cursor = Cursors.Hand,
                    Tag = val,
                    Left = startLeft + left * (size + spacing),
                    Top = 0,
                    BorderStyle = BorderStyle.None
                };
                lbl.Click += ColorLabel_Click;
                panelColors.Controls.Add(lbl);
                left++;
            }
        }

        // 字体加载
        private void ApplyColorLabelFont()
        {
            var fc = FontManager.CreateRegular(label9.Font.Size / scale);
            foreach (var item in panelColors.Controls)
            {
                if (item is Label lb)
                {
                    lb.Font = fc;
                }
            }
        }

        // 准星选择逻辑（供Label点击事件和外部调用）
        private async void SelectCrosshair(int value)
        {
            SetCrosshairUI(value);
            RememberCrosshair(value);
            // The UI and file update at once. The device write is debounced, so fast consecutive
            // clicks go through _vcpDebouncer rather than straight to SetVcpValue.
            GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, VCPCode.Crosshair, value), "");
        }

        // UI更新逻辑（同步更新最新值）
        private void SetCrosshairUI(int value)
        {
            foreach (var ctrl in allSelections)
            {
                ctrl.IsSelected = false;
            }

            // Every selector is cleared first. A value outside 1 to 4 leaves none selected.
            if (_crosshairMapping.TryGetValue(value, out var targetCtrl))
            {
                targetCtrl.IsSelected = true;
            }
        }

        private void SetColorUI(int colorVal)
        {
            // Auto and swatches are mutually exclusive. Value 8 highlights only the button,
            // because no swatch has Tag 8.
            if (colorVal == AutoColorValue)
            {
                SetAutoButtonSelected(true);
            }
            else
            {
                SetAutoButtonSelected(false);
            }

            int matchedCount = 0;
            foreach (var ctrl in panelColors.Controls)
            {
                if (ctrl is ZhunXingSelexted zc)
                {
                    object tagValue = zc.Tag;
                    if (tagValue is int numVal)
                    {
                        bool isSelected = numVal == colorVal;
                        SetLabelSelected(zc, isSelected);
                        if (isSelected) matchedCount++;
                    }
                }
            }
            LogHelper.Info($"[准星] 颜色UI更新完成 - colorVal={colorVal}, matchedCount={matchedCount}");
        }

        private int GetRememberedOrDefaultCrosshair()
        {
            if (TryReadRememberedValue(crosshairPath, out int rememberedValue) &&
                IsSupportedCrosshair(rememberedValue))
            {
                lastCrosshairValue = rememberedValue;
                return rememberedValue;
            }

            // If no mapped crosshair is supported, FirstOrDefault yields 0. RememberCrosshair
            // ignores 0, so no file is written in that case.
            int defaultValue = GetFirstSupportedCrosshair();
            RememberCrosshair(defaultValue);
            return defaultValue;
        }

        private int GetRememberedOrDefaultColor()
        {
            if (TryReadRememberedValue(crosshairColorPath, out int rememberedValue) &&
                IsSupportedColor(rememberedValue))
            {
                lastColorValue = rememberedValue;
                return rememberedValue;
            }

            // Auto is preferred as the default. If neither auto nor any other option is supported,
            // this is 0 and nothing is saved.
            int defaultValue = IsSupportedColor(AutoColorValue) ? AutoColorValue : GetFirstSupportedColor();
            RememberColor(defaultValue);
            return defaultValue;
        }

        private bool TryReadRememberedValue(string path, out int value)
        {
            value = 0;
            if (!File.Exists(path))
            {
                return false;
            }

            // A missing file or non-numeric text returns false with value 0. I/O errors from
            // reading are not caught here.
            return int.TryParse(File.ReadAllText(path), out value);
        }

        private int GetFirstSupportedCrosshair()
        {
            return _crosshairMapping.Keys.FirstOrDefault(IsSupportedCrosshair);
        }

        private int GetFirstSupportedColor()
        {
            // This follows the device's option order, skipping values without a colour. It returns
            // 0 when the ability is missing or nothing matches.
            return AppState.MonitorAbility?.GetVcp(VCPCode.ColorSelect)?.Options
                ?.Where(colorMap.ContainsKey)
                .FirstOrDefault(IsSupportedColor) ?? 0;
        }

        private bool IsSupportedCrosshair(int value)
        {
            // A value counts as supported only if it is mapped (1 to 4), its control has an icon,
            // and the device lists it in its crosshair options.
            if (!_crosshairMapping.TryGetValue(value, out var ctrl) || ctrl.Icon == null)
            {
                return false;
            }

            return AppState.MonitorAbility?.GetVcp(VCPCode.Crosshair)?.Options?.Contains(value) == true;
        }

        private bool IsSupportedColor(int value)
        {
            // 以设备给出的 Options 为准
            if (!colorMap.ContainsKey(value))
            {
                return false;
            }

            return AppState.MonitorAbility?.GetVcp(VCPCode.ColorSelect)?.Options?.Contains(value) == true;
        }

        private void RememberCrosshair(int value)
        {
            // 0 (nothing supported) and the off value are skipped, so a failed default or a
            // turn-off never overwrites the last real choice.
            if (value == 0 || value == CrosshairOffValue)
            {
                return;
            }

            lastCrosshairValue = value;
            File.WriteAllText(crosshairPath, value.ToString());
        }

        private void RememberColor(int value)
        {
            // Only 0 is skipped. The auto value 8 is a valid colour and is remembered like any
            // other.
            if (value == 0)
            {
                return;
            }

            lastColorValue = value;
            File.WriteAllText(crosshairColorPath, value.ToString());
        }
    }
}
