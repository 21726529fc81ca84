/*
 * Lets the user switch a monitor's timer and stopwatch on or off and pick their durations, reading
 * and writing settings 52 and 53 through GartetroSdk. RefreshFromDeviceAsync calls
 * RefreshMonitorStatus, which copies both device values into the switches, combo boxes and the
 * enabled/value fields while _isInitializing mutes the combo handlers, so a refresh never writes
 * back. Switch clicks and combo changes update those fields and call UpdateTimer or
 * UpdateStopwatch. Those methods write the current fields to the device after an 80 ms wait and
 * drop any request that a later one has superseded.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using MilaZa.Controls;
using MilaZa.Core;

// ============================================================================
// 文件：TimeSet.cs
// 说明：
//      计时器 / 秒表设置控件
//      1. 设备状态刷新时只更新UI,不触发下发；
//      2. 用户操作时才触发单次下发；
//      3. 使用版本号+0.08秒节流,避免频繁下发。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// 计时器与秒表设置控件。
    /// </summary>
    public class TimeSet : UserControl
    {

       

        /// <summary>
        /// UI刷新中标志,防止SelectedIndexChanged触发业务逻辑。
        /// </summary>
        bool _isInitializing = false;

        /// <summary>
        /// 计时器防抖版本号。
        /// </summary>
        int _timerVersion = 0;

        /// <summary>
        /// 秒表防抖版本号。
        /// </summary>
        int _stopwatchVersion = 0;

        /// <summary>
        /// DPI factor measured once in the HandleCreated handler; it stays 1 until then.
        /// </summary>
        private float scale = 1;

        /// <summary>
        /// Cached monitor id that the background writers use; the constructor sets it and every
        /// refresh renews it.
        /// </summary>
        string monitorId = string.Empty;

        /// <summary>
        /// Keeps the font setup in HandleCreated to a single run even if the handle is created
        /// again.
        /// </summary>
        private bool isfirst = true;

        /// <summary>
        /// Mirrors the timer switch; UpdateTimer reads it when it sends, not when the request is
        /// made.
        /// </summary>
        private bool _timerEnabled = false;

        private bool _stopwatchEnabled = false;

        /// <summary>
        /// Device value for the chosen timer duration; it is 1 until a refresh or a selection sets
        /// it.
        /// </summary>
        private int _timerValue = 1;

        private int _stopwatchValue = 1;
        /// <summary>
        /// 界面组件容器。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 分隔线
        /// </summary>
        private Label label1;

        /// <summary>
        /// 分隔线
        /// </summary>
        private Label label2;

        /// <summary>
        /// 计时器
        /// </summary>
        private Label label3;

        /// <summary>
        /// 计时器开关
        /// </summary>
        private OpenClose openClose1;

        /// <summary>
        /// 时间设置
        /// </summary>
        private Label label4;

        /// <summary>
        /// Timer duration list, whose texts are mapped to device values under the "TimerModel" key.
        /// </summary>
        private ReComboBox reComboBox1;

        /// <summary>
        /// 秒表
        /// </summary>
        private Label label5;

        /// <summary>
        /// Stopwatch on/off switch, handled by openClose2_Click.
        /// </summary>
        private OpenClose openClose2;

        /// <summary>
        /// Stopwatch duration list, mapped under "StopwatchModel".
        /// </summary>
        private ReComboBox reComboBox2;

        /// <summary>
        /// 时间设置
        /// </summary>
        private Label label6;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public TimeSet()
        {
            // InitializeComponent overrides this with AutoScaleMode.Font.
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
            monitorId = Tools.GetmonitorId();

            // 句柄创建完成后计算DPI缩放并初始化字体
            this.HandleCreated += (s, e) =>
            {
                // The handle exists only at this point, so CreateGraphics can measure the real
                // DPI.
                if (isfirst)
                {
                    // 通过Graphics检测实际DPI缩放比例
                    using (System.Drawing.Graphics graphics = this.CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(graphics);
                    }

                    // Dividing by the scale undoes the DPI enlargement, e.g. a 10.5 pt label at
                    // scale 1.5 gives a 7 pt font.
                    System.Drawing.Font font = FontManager.CreateRegular(
                        this.label3.Font.Size / scale,
                        System.Drawing.FontStyle.Regular);

                    // Finds label1 to label6 by name, searching all children, and all six share
                    // the one font instance.
                    for (int i = 1; i <= 6; i++)
                    {
                        Control[] found = Controls.Find("label" + i, true);
                        if (found.Length > 0)
                        {
                            found[0].Font = font;
                        }
                    }

                    isfirst = false;
                }
            };
        }

        /// <summary>
        /// 计时器开关点击。
        /// </summary>
        private void openClose1_Click(object sender, EventArgs e)
        {
            CenterFormClass.ShowCentered("显示器加载中...", this.FindForm());
            // The new state is the inverse of IsOpen as read in this handler.
            _timerEnabled = !openClose1.IsOpen;
            UpdateTimerControlsState();
            // UpdateTimer only queues the write on a pool thread, so the loading form closes
            // before the device is written.
            UpdateTimer();
            CenterFormClass.CloseLoading();
        }

        /// <summary>
        /// 秒表开关点击。
        /// </summary>
        private void openClose2_Click(object sender, EventArgs e)
        {
            CenterFormClass.ShowCentered("显示器加载中...", this.FindForm());
            _stopwatchEnabled = !openClose2.IsOpen;
            UpdateStopwatchControlsState();
            UpdateStopwatch();
            CenterFormClass.CloseLoading();
        }

        /// <summary>
        /// 计时器下拉选择变化。
        /// </summary>
        private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // RefreshMonitorStatus sets this flag while it assigns SelectedText, so any change
            // event that the assignment raises returns here without writing.
            if (_isInitializing)
            {
                return;
            }
            // The text is lowercased before lookup, and the mapped value is stored even while the
            // switch is off.
            _timerValue = Core.Tools.UnifiedMappingHelper.GetValue("TimerModel", reComboBox1.SelectedText.ToLower());
            // While off, the value is only remembered, and the next switch-on click sends it.
            if (_timerEnabled)
            {
                UpdateTimer();
            }
        }

        /// <summary>
        /// 秒表下拉选择变化。
        /// </summary>
        private void reComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing)
            {
                return;
            }
            _stopwatchValue = Core.Tools.UnifiedMappingHelper.GetValue("StopwatchModel", reComboBox2.SelectedText.ToLower());
            if (_stopwatchEnabled)
            {
                UpdateStopwatch();
            }
        }

        /// <summary>
        /// 从显示器刷新计时器和秒表状态。
        /// 此方法只更新UI,不触发下发。
        /// </summary>
        private void RefreshMonitorStatus()
        {
            // Cleared again on both the normal path and the exception path.
            _isInitializing = true;
            monitorId = Tools.GetmonitorId();

            try
            {
                // When the setting is unsupported, nothing is read; the row is greyed out and its
                // state forced off.
                if (!VCPUtil.IsSettingSupported(52))
                {
                    openClose1.IsOpen = false;
                    _timerEnabled = false;

                    Tools.SetControlToDisabledStyle(label3, openClose1);
                    Tools.SetControlToDisabledStyle(label4, reComboBox1);
                }
                else
                {
                    Tools.SetControlToEnabledStyle(label3, openClose1);

                    // Reads with a freshly fetched monitor id instead of the cached field.
                    int value = Core.GartetroSdk.GetVcpValue(Tools.GetmonitorId(), 52);

                    // Both 7 and -1 count as off, and 7 is also the value UpdateTimer writes when
                    // disabled.
                    if (value == 7 || value == -1)
                    {
                        openClose1.IsOpen = false;
                        _timerEnabled = false;
                    }
                    else
                    {
                        openClose1.IsOpen = true;
                        _timerEnabled = true;
                        // Keeps the raw device value so a later toggle resends exactly what the
                        // device reported.
                        _timerValue = value;

                        string key = Core.Tools.UnifiedMappingHelper.GetKey("TimerModel", value);

                        // Without a mapping key the combo keeps its old text while _timerValue
                        // holds the device value.
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            reComboBox1.SelectedText = key;
                        }
                    }

                    UpdateTimerControlsState();
                }

                // The stopwatch follows the same pattern with setting 53 and the second row of
                // controls.
                if (!VCPUtil.IsSettingSupported(53))
                {
                    openClose2.IsOpen = false;
                    _stopwatchEnabled = false;

                    Tools.SetControlToDisabledStyle(label5, openClose2);
                    Tools.SetControlToDisabledStyle(label6, reComboBox2);
                }
                else
                {
                    Tools.SetControlToEnabledStyle(label5, openClose2);

                    int value = Core.GartetroSdk.GetVcpValue(Tools.GetmonitorId(), 53);

                    if (value == 7 || value == -1)
                    {
                        openClose2.IsOpen = false;
                        _stopwatchEnabled = false;
                    }
                    else
                    {
                        openClose2.IsOpen = true;
                        _stopwatchEnabled = true;
                        _stopwatchValue = value;

                        string key =Core.Tools.UnifiedMappingHelper.GetKey("StopwatchModel", value);

                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            reComboBox2.SelectedText = key;
                        }
                    }

                    UpdateStopwatchControlsState();
                }

                _isInitializing = false;
            }
            catch (Exception)
            {
                // The exception is swallowed, so rows not reached before the failure keep their
                // previous state.
                _isInitializing = false;
            }
        }

        /// <summary>
        /// 页头切换到本页和主窗体刷新时调用的统一刷新方法。
        /// 计时器和秒表是同步执行,无需等待。
        /// </summary>
        public Task RefreshFromDeviceAsync()
        {
            // Runs synchronously on the caller's thread, and the returned task is already
            // complete.
            RefreshMonitorStatus();
            return Task.CompletedTask;
        }

        /// <summary>
        /// 根据计时器状态更新下拉框。
        /// </summary>
        private void UpdateTimerControlsState()
        {
            if (_timerEnabled)
            {
                Tools.SetControlToEnabledStyle(label4, reComboBox1);
            }
            else
            {
                Tools.SetControlToDisabledStyle(label4, reComboBox1);
            }
        }

        /// <summary>
        /// 根据秒表状态更新下拉框。
        /// </summary>
        private void UpdateStopwatchControlsState()
        {
            if (_stopwatchEnabled)
            {
                Tools.SetControlToEnabledStyle(label6, reComboBox2);
            }
            else
            {
                Tools.SetControlToDisabledStyle(label6, reComboBox2);
            }
        }

        /// <summary>
        /// 计时器防抖下发。
        /// 使用版本号+0.08秒节流,避免频繁下发。
        /// </summary>
        private void UpdateTimer()
        {
            // Each call takes a new number. After 80 ms, only the task holding the latest number
            // writes, so quick calls numbered 1, 2 and 3 produce a single write from call 3.
            int version = Interlocked.Increment(ref _timerVersion);

            Task.Run(async () =>
            {
                await Task.Delay(80);

                if (version != _timerVersion)
                {
                    return;
                }

                // This lock is shared with UpdateStopwatch, so timer and stopwatch writes never
                // overlap.
                lock (this)
                {
                    // The fields are read now, after the delay, so the latest switch and duration
                    // state is what gets sent.
                    if (_timerEnabled)
                    {
                        Core.GartetroSdk.ResultMessage(
                            Core.GartetroSdk.SetVcpValue(monitorId, 52, _timerValue),
                            string.Empty);
                    }
                    else
                    {
                        // Writing 7 is how the off state is sent, matching the value that a
                        // refresh treats as off.
                        Core.GartetroSdk.ResultMessage(
                            Core.GartetroSdk.SetVcpValue(monitorId, 52, 7),
                            string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 秒表防抖下发。
        /// 使用版本号+0.08秒节流,避免频繁下发。
        /// </summary>
        private void UpdateStopwatch()
        {
            // Uses its own counter, so stopwatch requests never cancel pending timer requests.
            int version = Interlocked.Increment(ref _stopwatchVersion);

            Task.Run(async () =>
            {
                await Task.Delay(80);

                if (version != _stopwatchVersion)
                {
                    return;
                }

                // Takes the same lock as UpdateTimer to serialize device writes.
                lock (this)
                {
                    if (_stopwatchEnabled)
                    {
                        Core.GartetroSdk.ResultMessage(
                            Core.GartetroSdk.SetVcpValue(monitorId, 53, _stopwatchValue),
                            string.Empty);
                    }
                    else
                    {
                        Core.GartetroSdk.ResultMessage(
                            Core.GartetroSdk.SetVcpValue(monitorId, 53, 7),
                            string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 释放控件资源。
        /// </summary>
        /// <param name="disposing">是否由Dispose调用并释放组件容器资源</param>
        protected override void Dispose(bool disposing)
        {
            // The designer code never fills components, so only the base disposal does work unless
            // a container is assigned.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 初始化计时器与秒表设置页面的界面控件。
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            openClose1 = new OpenClose();
            label4 = new Label();
            reComboBox1 = new ReComboBox();
            label5 = new Label();
            openClose2 = new OpenClose();
            reComboBox2 = new ReComboBox();
            label6 = new Label();
            SuspendLayout();
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label1.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label1.Location = new System.Drawing.Point(18, 119);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(1220, 1);
            label1.TabIndex = 1;
            // 
            // label2
            // 
            label2.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label2.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label2.Location = new System.Drawing.Point(17, 268);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(1220, 1);
            label2.TabIndex = 2;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label3.ForeColor = System.Drawing.Color.White;
            label3.Location = new System.Drawing.Point(18, 26);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(51, 19);
            label3.TabIndex = 3;
            label3.Text = "计时器";
            // 
            // openClose1
            // 
            openClose1.BackColor = System.Drawing.Color.Transparent;
            openClose1.BorderRadius = 10;
            openClose1.IsOpen = false;
            openClose1.Location = new System.Drawing.Point(1170, 26);
            openClose1.Name = "openClose1";
            openClose1.Size = new System.Drawing.Size(55, 23);
            openClose1.TabIndex = 16;
            openClose1.Text = "openClose1";
            openClose1.Click += openClose1_Click;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = System.Drawing.Color.Transparent;
            label4.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(18, 88);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(65, 19);
            label4.TabIndex = 17;
            label4.Text = "时间设置";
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
            reComboBox1.IsCn = false;
            reComboBox1.IsHui = false;
            reComboBox1.IsTextMode = false;
            reComboBox1.Items = new string[] { "15min", "30min", "45min", "60min" };
            reComboBox1.LabelFont = new System.Drawing.Font("思源黑体 CN Medium", 10F);
            reComboBox1.LabelText = "15min";
            reComboBox1.Location = new System.Drawing.Point(1005, 62);
            reComboBox1.Name = "reComboBox1";
            reComboBox1.SelectedFont = new System.Drawing.Font("思源黑体 CN Medium", 12F);
            reComboBox1.SelectedIndex = 0;
            reComboBox1.SelectedText = "15min";
            reComboBox1.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
            reComboBox1.Size = new System.Drawing.Size(220, 45);
            reComboBox1.SkewAngle = -1F;
            reComboBox1.TabIndex = 22;
            reComboBox1.Text = "reComboBox1";
            reComboBox1.TextColor = System.Drawing.Color.White;
            reComboBox1.SelectedIndexChanged += reComboBox1_SelectedIndexChanged;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(17, 157);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(37, 19);
            label5.TabIndex = 23;
            label5.Text = "秒表";
            // 
            // openClose2
            // 
            openClose2.BackColor = System.Drawing.Color.Transparent;
            openClose2.BorderRadius = 10;
            openClose2.IsOpen = false;
            openClose2.Location = new System.Drawing.Point(1170, 157);
            openClose2.Name = "openClose2";
            openClose2.Size = new System.Drawing.Size(55, 23);
            openClose2.TabIndex = 24;
            openClose2.Text = "openClose2";
            openClose2.Click += openClose2_Click;
            // 
            // reComboBox2
            // 
            reComboBox2.BackColor = System.Drawing.Color.Transparent;
            reComboBox2.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
            reComboBox2.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
            reComboBox2.BorderWidth = 1F;
            reComboBox2.CornerRadius = 1;
            reComboBox2.DropdownHeight = 170;
            reComboBox2.IsAutoDropDown = true;
            reComboBox2.IsCn = false;
            reComboBox2.IsHui = false;
            reComboBox2.IsTextMode = false;
            reComboBox2.Items = new string[] { "15s", "30s", "45s", "60s", "90s", "120s", "关闭" };
            reComboBox2.LabelFont = new System.Drawing.Font("思源黑体 CN Medium", 10F);
            reComboBox2.LabelText = "15s";
            reComboBox2.Location = new System.Drawing.Point(1005, 201);
            reComboBox2.Name = "reComboBox2";
            reComboBox2.SelectedFont = new System.Drawing.Font("思源黑体 CN Medium", 12F);
            reComboBox2.SelectedIndex = 0;
            reComboBox2.SelectedText = "15s";
            reComboBox2.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
            reComboBox2.Size = new System.Drawing.Size(220, 45);
            reComboBox2.SkewAngle = -1F;
            reComboBox2.TabIndex = 26;
            reComboBox2.Text = "reComboBox2";
            reComboBox2.TextColor = System.Drawing.Color.White;
            reComboBox2.SelectedIndexChanged += reComboBox2_SelectedIndexChanged;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.BackColor = System.Drawing.Color.Transparent;
            label6.ForeColor = System.Drawing.Color.White;
            label6.Location = new System.Drawing.Point(17, 238);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(56, 17);
            label6.TabIndex = 25;
            label6.Text = "时间设置";
            // 
            // TimeSet
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(30, 166, 166, 166);
            Controls.Add(reComboBox2);
            Controls.Add(label6);
            Controls.Add(openClose2);
            Controls.Add(label5);
            Controls.Add(reComboBox1);
            Controls.Add(label4);
            Controls.Add(openClose1);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "TimeSet";
            Size = new System.Drawing.Size(1259, 384);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
