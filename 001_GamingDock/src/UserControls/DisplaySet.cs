/*
 * A settings page of seven display options: six on/off switches and a position list for the
 * refresh-rate overlay. RefreshMonitorStatus, reached through RefreshFromDeviceAsync, reads each
 * value from the monitor while _isInitializing is true. It greys out whatever
 * AppState.MonitorAbility lacks and fills the position list from that ability's options. Click
 * handlers send the new value at once to the monitorId read at the last refresh and pass each
 * result to ResultMessage. The position handler does nothing while _isInitializing is set, so
 * refreshes never write back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;

// ============================================================================
// 文件：DisplaySet.cs
// 说明：
//      游戏辅助-显示设置控件
//      实时刷新率(0x32)及其显示位置(0x33)、DP超频(0x4C/0x4D)、FreeSync(0xFD)、
//      闪灭速晰MPRT(0x1F)、双模显示(0x2C)、护目镜(0x1B)
//      1. 设备状态刷新时只更新UI,不触发下发(刷新率快捷键、WM_DISPLAYCHANGE后由主窗体调用)；
//      2. 用户操作时才下发。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// 显示设置控件。
    /// </summary>
    public class DisplaySet : UserControl
    {
        /// <summary>
        /// UI刷新中标志,防止SelectedIndexChanged触发下发。
        /// </summary>
        bool _isInitializing = false;

        /// <summary>
        /// DPI factor, 1 until the handle exists; used to undo DPI scaling when the label fonts are
        /// rebuilt.
        /// </summary>
        private float scale = 1;

        /// <summary>
        /// Read in the constructor and again on every refresh; clicks target whichever value was
        /// read last.
        /// </summary>
        string monitorId = string.Empty;

        /// <summary>
        /// Limits the font setup to the first handle creation, since a WinForms handle can be
        /// recreated.
        /// </summary>
        private bool isfirst = true;

        /// <summary>
        /// 界面组件容器。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 实时刷新率 / 显示位置 / DP超频 / FreeSync / 闪灭速晰 / 双模显示 / 护目镜
        /// </summary>
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;

        /// <summary>
        /// 分隔线
        /// </summary>
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;

        /// <summary>
        /// 实时刷新率开关
        /// </summary>
        private OpenClose openClose1;

        /// <summary>
        /// 实时刷新率显示位置
        /// </summary>
        private ReComboBox reComboBox1;

        /// <summary>
        /// DP超频开关
        /// </summary>
        private OpenClose openClose2;

        /// <summary>
        /// FreeSync开关
        /// </summary>
        private OpenClose openClose3;

        /// <summary>
        /// 闪灭速晰(MPRT)开关
        /// </summary>
        private OpenClose openClose4;

        /// <summary>
        /// 双模显示开关
        /// </summary>
        private OpenClose openClose5;

        /// <summary>
        /// 护目镜开关
        /// </summary>
        private OpenClose openClose6;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public DisplaySet()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
            monitorId = Tools.GetmonitorId();

            // 句柄创建完成后计算DPI缩放并初始化字体
            this.HandleCreated += (s, e) =>
            {
                if (isfirst)
                {
                    // CreateGraphics needs a window handle, which is why this runs in
                    // HandleCreated and not directly in the constructor.
                    using (System.Drawing.Graphics graphics = this.CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(graphics);
                    }

                    // E.g. with scale 1.5 at 144 DPI, a label1 font of 15.75 pt asks FontManager
                    // for 10.5 pt.
                    System.Drawing.Font font = FontManager.CreateRegular(this.label1.Font.Size / scale);
                    // Gives label1 through label7 one shared font instance. Each of those names
                    // must exist, or the [0] index throws; the separators label8 to label14 are
                    // left alone.
                    for (int i = 1; i <= 7; i++)
                    {
                        Controls.Find("label" + i, true)[0].Font = font;
                    }
                    isfirst = false;
                }
            };
        }

        /// <summary>
        /// 实时刷新率开关点击（IsOpen 仍是点击前的状态）。
        /// </summary>
        private void openClose1_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.RefreshRateEnabled(monitorId, !openClose1.IsOpen), "");
            // The position list follows the requested state at once, without reading the device
            // again.
            UpdateLocationControlsState(!openClose1.IsOpen);
        }

        /// <summary>
        /// DP超频开关点击（2K/4K 机型的码由 VCPUtil.GetOverclockVcpCode 决定）。
        /// </summary>
        private void openClose2_Click(object sender, EventArgs e)
        {
            // Like the other switches, this sends the negation of the pre-click IsOpen and shows
            // the result with an empty caption.
            GartetroSdk.ResultMessage(GartetroSdk.OverclockEnabled(monitorId, !openClose2.IsOpen), "");
        }

        /// <summary>
        /// FreeSync开关点击。
        /// </summary>
        private void openClose3_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.FreeSyncEnabled(monitorId, !openClose3.IsOpen), "");
        }

        /// <summary>
        /// 闪灭速晰(MPRT)开关点击。
        /// </summary>
        private void openClose4_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.AntiFlickerEnabled(monitorId, !openClose4.IsOpen), "");
        }

        /// <summary>
        /// 双模显示开关点击。
        /// </summary>
        private void openClose5_Click(object sender, EventArgs e)
        {
            GartetroSdk.ResultMessage(GartetroSdk.DoubleModelEnabled(monitorId, !openClose5.IsOpen), "");
        }

        /// <summary>
        /// 护目镜开关点击：1 开启，2 关闭。
        /// </summary>
        private void openClose6_Click(object sender, EventArgs e)
        {
            // Pre-click open means a request to close, so 2 is sent; pre-click closed sends 1,
            // matching BindSwitch reading 1 as open.
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, (int)VCPCodes.GuardEye, openClose6.IsOpen ? 2 : 1), "");
        }

        /// <summary>
        /// 实时刷新率显示位置选择变化。
        /// </summary>
        private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set while RefreshMonitorStatus assigns SelectedText, so a value read from the device
            // is not sent back.
            if (_isInitializing)
            {
                return;
            }
            // Turns the selected text back into its raw 0x33 value through the same
            // RefreshLocationModel table that filled the list.
            int value = Tools.UnifiedMappingHelper.GetValue("RefreshLocationModel", reComboBox1.SelectedText);
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, (int)VCPCodes.RefreshRateLocation, value), "");
        }

        /// <summary>
        /// 从显示器刷新各项开关与显示位置，只更新UI,不触发下发。
        /// </summary>
        private void RefreshMonitorStatus()
        {
            // Cleared in finally so that even a failed refresh leaves later user changes able to
            // send.
            _isInitializing = true;
            try
            {
                // Re-read first so every read below, and later clicks, target the currently
                // selected monitor.
                monitorId = Tools.GetmonitorId();
                BindSwitch(label1, openClose1, (int)VCPCodes.RealTimeRefreshRate);
                // GetOverclockVcpCode gives -1 when neither code is listed, IsSettingSupported(-1)
                // is false, and so the switch is greyed out.
                BindSwitch(label3, openClose2, VCPUtil.GetOverclockVcpCode());
                BindSwitch(label4, openClose3, 0xFD);
                BindSwitch(label5, openClose4, 0x1F);
                BindSwitch(label6, openClose5, (int)VCPCodes.DualModeDisplay);
                BindSwitch(label7, openClose6, (int)VCPCodes.GuardEye);

                // Items are rebuilt before selecting so the current value can match one of them.
                // Without 0x33 options the designer's four items stay.
                InitLocationComboBox(AppState.MonitorAbility);
                string key = Tools.UnifiedMappingHelper.GetKey("RefreshLocationModel",
                    GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.RefreshRateLocation));
                // An unmapped device value gives an empty key and leaves the previous selection in
                // place.
                if (!string.IsNullOrEmpty(key))
                {
                    reComboBox1.SelectedText = key;
                }
                // Runs after BindSwitch, so openClose1 reflects the device rather than the page's
                // earlier state.
                UpdateLocationControlsState(openClose1.IsOpen);
            }
            catch (Exception ex)
            {
                // An exception ends the refresh early, and controls already updated keep their new
                // state.
                LogHelper.Error("[显示设置刷新异常] " + ex.Message);
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// 主窗体调用的统一刷新方法（切页、托盘恢复、刷新率快捷键、WM_DISPLAYCHANGE）。
        /// </summary>
        public Task RefreshFromDeviceAsync()
        {
            // Runs synchronously on the caller's thread and returns an already completed task.
            RefreshMonitorStatus();
            return Task.CompletedTask;
        }

        /// <summary>
        /// 按显示器能力与当前值设置一个开关：不支持置灰关闭；值为 1 为开启，2 为关闭。
        /// </summary>
        private void BindSwitch(Label label, OpenClose openClose, int vcpCode)
        {
            // An unsupported code forces the switch off and greys it out, without querying the
            // device.
            if (!VCPUtil.IsSettingSupported(vcpCode))
            {
                openClose.IsOpen = false;
                Tools.SetControlToDisabledStyle(label, openClose);
                return;
            }
            Tools.SetControlToEnabledStyle(label, openClose);
            // Only 1 counts as open; 2 or any other returned value shows closed.
            openClose.IsOpen = GartetroSdk.GetVcpValue(monitorId, vcpCode) == 1;
        }

        /// <summary>
        /// 显示位置下拉框按显示器能力填充（无映射的值显示为原始值）。
        /// </summary>
        private void InitLocationComboBox(MonitorAbility ability)
        {
            // A null ability or an empty 0x33 option list leaves the list unchanged.
            var option = ability?.GetVcp((int)VCPCodes.RefreshRateLocation);
            if (option == null || option.Options.Count == 0)
            {
                return;
            }
            reComboBox1.Items = option.Options
                .Select(opt =>
                {
                    string text = Tools.UnifiedMappingHelper.GetKey("RefreshLocationModel", opt);
                    // E.g. an unmapped option 10 shows as 未知(0A), since X2 gives two uppercase hex
                    // digits.
                    return string.IsNullOrEmpty(text) ? $"未知({opt:X2})" : text;
                })
                .ToArray();
        }

        /// <summary>
        /// 实时刷新率开启且显示器支持显示位置时才可选择位置。
        /// </summary>
        private void UpdateLocationControlsState(bool refreshRateOpen)
        {
            // Both conditions must hold, so an unsupported 0x33 keeps the list greyed even while
            // the overlay is on.
            if (refreshRateOpen && VCPUtil.IsSettingSupported((int)VCPCodes.RefreshRateLocation))
            {
                Tools.SetControlToEnabledStyle(label2, reComboBox1);
            }
            else
            {
                Tools.SetControlToDisabledStyle(label2, reComboBox1);
            }
        }

        /// <summary>
        /// 释放控件资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 初始化显示设置页面的界面控件。
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            label8 = new Label();
            label9 = new Label();
            label10 = new Label();
            label11 = new Label();
            label12 = new Label();
            label13 = new Label();
            label14 = new Label();
            openClose1 = new OpenClose();
            openClose2 = new OpenClose();
            openClose3 = new OpenClose();
            openClose4 = new OpenClose();
            openClose5 = new OpenClose();
            openClose6 = new OpenClose();
            reComboBox1 = new ReComboBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label1.ForeColor = System.Drawing.Color.White;
            label1.Location = new System.Drawing.Point(30, 17);
            label1.Name = "label1";
            label1.TabIndex = 1;
            label1.Text = "实时刷新率";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label2.ForeColor = System.Drawing.Color.White;
            label2.Location = new System.Drawing.Point(30, 87);
            label2.Name = "label2";
            label2.TabIndex = 2;
            label2.Text = "显示位置";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label3.ForeColor = System.Drawing.Color.White;
            label3.Location = new System.Drawing.Point(30, 157);
            label3.Name = "label3";
            label3.TabIndex = 3;
            label3.Text = "DP超频";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = System.Drawing.Color.Transparent;
            label4.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(30, 227);
            label4.Name = "label4";
            label4.TabIndex = 4;
            label4.Text = "FreeSync";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(30, 297);
            label5.Name = "label5";
            label5.TabIndex = 5;
            label5.Text = "闪灭速晰(MPRT)";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.BackColor = System.Drawing.Color.Transparent;
            label6.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label6.ForeColor = System.Drawing.Color.White;
            label6.Location = new System.Drawing.Point(30, 367);
            label6.Name = "label6";
            label6.TabIndex = 6;
            label6.Text = "双模显示";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.BackColor = System.Drawing.Color.Transparent;
            label7.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label7.ForeColor = System.Drawing.Color.White;
            label7.Location = new System.Drawing.Point(30, 437);
            label7.Name = "label7";
            label7.TabIndex = 7;
            label7.Text = "护目镜";
            // 
            // label8
            // 
            label8.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label8.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label8.Location = new System.Drawing.Point(14, 51);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(1220, 1);
            label8.TabIndex = 8;
            // 
            // label9
            // 
            label9.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label9.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label9.Location = new System.Drawing.Point(14, 121);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(1220, 1);
            label9.TabIndex = 9;
            // 
            // label10
            // 
            label10.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label10.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label10.Location = new System.Drawing.Point(14, 191);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(1220, 1);
            label10.TabIndex = 10;
            // 
            // label11
            // 
            label11.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label11.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label11.Location = new System.Drawing.Point(14, 261);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(1220, 1);
            label11.TabIndex = 11;
            // 
            // label12
            // 
            label12.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label12.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label12.Location = new System.Drawing.Point(14, 331);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(1220, 1);
            label12.TabIndex = 12;
            // 
            // label13
            // 
            label13.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label13.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label13.Location = new System.Drawing.Point(14, 401);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(1220, 1);
            label13.TabIndex = 13;
            // 
            // label14
            // 
            label14.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label14.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label14.Location = new System.Drawing.Point(14, 471);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(1220, 1);
            label14.TabIndex = 14;
            // 
            // openClose1
            // 
            openClose1.BackColor = System.Drawing.Color.Transparent;
            openClose1.BorderRadius = 10;
            openClose1.IsOpen = false;
            openClose1.Location = new System.Drawing.Point(1170, 16);
            openClose1.Name = "openClose1";
            openClose1.Size = new System.Drawing.Size(55, 23);
            openClose1.TabIndex = 15;
            openClose1.Text = "openClose1";
            openClose1.Click += openClose1_Click;
            // 
            // reComboBox1
            // 
            reComboBox1.BackColor = System.Drawing.Color.Transparent;
            reComboBox1.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
            reComboBox1.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
            reComboBox1.BorderWidth = 1F;
            reComboBox1.CornerRadius = 1;
            reComboBox1.DropdownHeight = 170;
            reComboBox1.IsAutoDropDown = true;
            reComboBox1.IsTextMode = false;
            reComboBox1.Items = new string[] { "左上", "右上", "左下", "右下" };
            reComboBox1.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
            reComboBox1.LabelText = "左上";
            reComboBox1.Location = new System.Drawing.Point(1005, 65);
            reComboBox1.Name = "reComboBox1";
            reComboBox1.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F);
            reComboBox1.SelectedIndex = 0;
            reComboBox1.SelectedText = "左上";
            reComboBox1.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
            reComboBox1.Size = new System.Drawing.Size(220, 45);
            reComboBox1.SkewAngle = -1F;
            reComboBox1.TabIndex = 16;
            reComboBox1.Text = "reComboBox1";
            reComboBox1.TextColor = System.Drawing.Color.White;
            reComboBox1.SelectedIndexChanged += reComboBox1_SelectedIndexChanged;
            // 
            // openClose2
            // 
            openClose2.BackColor = System.Drawing.Color.Transparent;
            openClose2.BorderRadius = 10;
            openClose2.IsOpen = false;
            openClose2.Location = new System.Drawing.Point(1170, 156);
            openClose2.Name = "openClose2";
            openClose2.Size = new System.Drawing.Size(55, 23);
            openClose2.TabIndex = 17;
            openClose2.Text = "openClose2";
            openClose2.Click += openClose2_Click;
            // 
            // openClose3
            // 
            openClose3.BackColor = System.Drawing.Color.Transparent;
            openClose3.BorderRadius = 10;
            openClose3.IsOpen = false;
            openClose3.Location = new System.Drawing.Point(1170, 226);
            openClose3.Name = "openClose3";
            openClose3.Size = new System.Drawing.Size(55, 23);
            openClose3.TabIndex = 18;
            openClose3.Text = "openClose3";
            openClose3.Click += openClose3_Click;
            // 
            // openClose4
            // 
            openClose4.BackColor = System.Drawing.Color.Transparent;
            openClose4.BorderRadius = 10;
            openClose4.IsOpen = false;
            openClose4.Location = new System.Drawing.Point(1170, 296);
            openClose4.Name = "openClose4";
            openClose4.Size = new System.Drawing.Size(55, 23);
            openClose4.TabIndex = 19;
            openClose4.Text = "openClose4";
            openClose4.Click += openClose4_Click;
            // 
            // openClose5
            // 
            openClose5.BackColor = System.Drawing.Color.Transparent;
            openClose5.BorderRadius = 10;
            openClose5.IsOpen = false;
            openClose5.Location = new System.Drawing.Point(1170, 366);
            openClose5.Name = "openClose5";
            openClose5.Size = new System.Drawing.Size(55, 23);
            openClose5.TabIndex = 20;
            openClose5.Text = "openClose5";
            openClose5.Click += openClose5_Click;
            // 
            // openClose6
            // 
            openClose6.BackColor = System.Drawing.Color.Transparent;
            openClose6.BorderRadius = 10;
            openClose6.IsOpen = false;
            openClose6.Location = new System.Drawing.Point(1170, 436);
            openClose6.Name = "openClose6";
            openClose6.Size = new System.Drawing.Size(55, 23);
            openClose6.TabIndex = 21;
            openClose6.Text = "openClose6";
            openClose6.Click += openClose6_Click;
            // 
            // DisplaySet
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(30, 166, 166, 166);
            Controls.Add(reComboBox1);
            Controls.Add(openClose6);
            Controls.Add(openClose5);
            Controls.Add(openClose4);
            Controls.Add(openClose3);
            Controls.Add(openClose2);
            Controls.Add(openClose1);
            Controls.Add(label14);
            Controls.Add(label13);
            Controls.Add(label12);
            Controls.Add(label11);
            Controls.Add(label10);
            Controls.Add(label9);
            Controls.Add(label8);
            Controls.Add(label7);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "DisplaySet";
            Size = new System.Drawing.Size(1259, 492);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
