/*
 * Drives a settings panel for a monitor's picture-in-picture and split-screen (PBP) modes through
 * VCP reads and writes with GartetroSdk. The constructor fills each ReComboBox from the monitor's
 * reported options through InitPipUI, which replaces the combo's Tag with a VcpTag.
 * ReComboBox_Common_SelectedIndexChanged later uses that tag to write the chosen option's raw
 * value back to the monitor. A mode change first turns off conflicting monitor features, then
 * writes the PIP mode and hands off to the host form's overlay. RefreshMonitorStatus re-reads the
 * device and decides which controls look enabled, while _isInitializing must be set around any
 * programmatic selection change so the handlers do not send it to the monitor.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using static MilaZa.Core.Tools;
using MilaZa.Models;

namespace MilaZa.UserControls
{
    public partial class PipSet : UserControl
    {
        /// <summary>
        /// Checked by every change handler; while true, selection changes made by InitPipUI or a
        /// refresh return early instead of writing VCP values.
        /// </summary>
        private bool _isInitializing = false;
        /// <summary>
        /// Divisor for the shared label font size, read once the control has a handle.
        /// </summary>
        float scale = 1.0f;
        /// <summary>
        /// Last PIP mode read from the device: -1 is a failed read, 0 and 3 are treated as off, 1
        /// as picture-in-picture and 2 as split screen.
        /// </summary>
        int pipMode;
        /// <summary>
        /// Captured once at construction; reads in this class use it, while most writes call
        /// Tools.GetmonitorId() again.
        /// </summary>
        string monitorId = string.Empty;
        /// <summary>
        /// The handle can be created more than once, so this keeps the label font pass to the first
        /// time only.
        /// </summary>
        private bool isfirst = true;

        public PipSet()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            monitorId = Tools.GetmonitorId();
            InitializeComponent();
            // InitPipUI sets SelectedIndex on each combo, so the flag keeps those changes from
            // being written to the monitor.
            _isInitializing = true;
            InitPipUI(this, AppState.MonitorAbility);
            _isInitializing = false;
            HandleCreated += (s, e) =>
            {
                if (isfirst)
                {
                    // CreateGraphics works on this control's handle, which is why the scale is
                    // read in HandleCreated rather than in the constructor.
                    using (Graphics g = CreateGraphics())
                        scale = g.GetDPIScaleFactor();

                    // One font is shared by all the labels, sized as label10's size divided by the
                    // scale; for example 10.5 at a scale of 1.5 gives 7.
                    Font fontt = FontManager.CreateRegular(label10.Font.Size / scale);
                    // 遍历所有需要更改字体的 Label
                    for (int i = 2; i <= 14; i++)
                    {
                        // 跳过不存在的 Label 编号
                        if (i != 8 && i != 9 && i != 3 && i != 11)
                        {
                            // The loop covers 2 to 14 minus 3, 8, 9 and 11, that is labels 2, 4,
                            // 5, 6, 7, 10, 12, 13 and 14; the true argument makes Find search
                            // nested controls too.
                            var label = Controls.Find($"label{i}", true)[0];
                            label.Font = fontt;
                        }
                    }
                    isfirst = false;
                }

            };
        }

        /// <summary>
        /// Shows the PiP size and position rows, clears conflicting features, then writes mode 1;
        /// the panel is not read back here and waits for a later refresh.
        /// </summary>
        private async void reRadioButton1_Click(object sender, EventArgs e)
        {
            label13.Visible = true;
            reComboBox2.Visible = true;
            label5.Visible = true;
            label14.Visible = true;
            reComboBox1.Visible = true;
            await ClosePipSingleDirectionConflictsAsync();
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipMode, 0x01), "");
            LogHelper.Info("PIP设置完成，等待热拔插/系统通知统一刷新，不立即回读设备状态");
        }

        /// <summary>
        /// Works like the PiP handler but hides the size and position rows and writes mode 2.
        /// </summary>
        private async void reRadioButton2_Click(object sender, EventArgs e)
        {
            // 隐藏控件
            label13.Visible = false;
            reComboBox2.Visible = false;
            label5.Visible = false;
            label14.Visible = false;
            reComboBox1.Visible = false;
            await ClosePipSingleDirectionConflictsAsync();
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipMode, 0x02), "");
            LogHelper.Info("PBP设置完成，等待热拔插/系统通知统一刷新，不立即回读设备状态");
        }

        /// <summary>
        /// Reads each feature that conflicts with PiP/PBP and writes its off value only when it
        /// reads as on. On and off values differ from code to code, so each comparison is specific
        /// to its feature. No write is confirmed by a read.
        /// </summary>
        private async Task ClosePipSingleDirectionConflictsAsync()
        {
            bool closedAnyConflict = false;
            bool hasPipPbpAsymmetricOverclockConflict = false;

            // 0x3A：游戏狙击镜开启时，打开画中画/PBP 必须先关闭游戏狙击镜
            int crosshairSniperResult = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), 0x3A);
            // For this code 2 means on and 1 means off.
            if (crosshairSniperResult == 2)
            {
                LogHelper.Info("检测到狙击镜开启，先关闭狙击镜");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x3A, 1), "");
                closedAnyConflict = true;
            }

            // 0x1D：DIC 开启时，打开画中画/PBP 必须先关闭 DIC
            int dicResult = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), 0x1D);
            // Any readable value other than 2 counts as on, so unexpected values are also turned
            // off; a failed read (-1) is left alone.
            if (dicResult != -1 && dicResult != 2)
            {
                LogHelper.Info("检测到DIC开启，先关闭DIC");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x1D, 2), "");
                closedAnyConflict = true;
            }

            // 0x1B：护目镜开启时，打开画中画/PBP 必须先关闭护目镜
            int guardEyeResult = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.GuardEye);
            if (guardEyeResult == 1)
            {
                LogHelper.Info("检测到护目镜开启，先关闭护目镜");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.GuardEye, 2), "");
                closedAnyConflict = true;
            }

            // 0x36：游戏准星不支持设为“关闭”，这里统一使用 XHAIRNONE=5 关闭游戏准星
            int crosshairResult = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.Crosshair);
            // A failed read is left alone; any other crosshair style is replaced with XHAIRNONE.
            if (crosshairResult != -1 && crosshairResult != (int)CrosshairType.XHAIRNONE)
            {
                LogHelper.Info("检测到游戏准星开启，先关闭游戏准星");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.Crosshair, (int)CrosshairType.XHAIRNONE), "");
                closedAnyConflict = true;
            }

            // 0x2C：双模显示开启时，彻底关闭双模显示
            int dualModeResult = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.DualModeDisplay);
            if (dualModeResult == 1)
            {
                LogHelper.Info("检测到双模显示开启，先关闭双模显示");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.DualModeDisplay, 2), "");
                closedAnyConflict = true;
                // Only this conflict selects the long 3000 ms wait at the end.
                hasPipPbpAsymmetricOverclockConflict = true;
            }

            // 0x32：实时刷新率开启时，打开画中画/PBP 必须先关闭实时刷新率
            int refreshRateResult = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.RealTimeRefreshRate);
            if (refreshRateResult == 1)
            {
                LogHelper.Info("检测到实时刷新率开启，先关闭实时刷新率");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.RealTimeRefreshRate, 2), "");
                closedAnyConflict = true;
            }

            // DP超频（2k/4k）：PIP 和 PBP 都推荐不支持，必须先关闭 DP超频
            int overclockVcp = VCPUtil.GetOverclockVcpCode();
            // GetOverclockVcpCode returning -1 means there is no overclock code to check, so no
            // read is made and the check below fails.
            int overclockResult = overclockVcp == -1 ? -1 : GartetroSdk.GetVcpValue(Tools.GetmonitorId(), overclockVcp);
            if (overclockResult == 1)
            {
                LogHelper.Info("检测到DP超频开启，先关闭DP超频");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), overclockVcp, 2), "");
                closedAnyConflict = true;
            }

            // 冲突设置只下发命令，不读取确认；异步等待让 PIP/PBP 状态通知和 USB 状态自然稳定。
            if (closedAnyConflict)
            {
                // With nothing closed there is no wait; otherwise it waits 3000 ms if dual mode
                // was closed, else 300 ms.
                await Task.Delay(hasPipPbpAsymmetricOverclockConflict ? 3000 : 300);
            }
        }

        /// <summary>
        /// Reads the mode with the cached id and refuses when split view is off or unreadable.
        /// Otherwise it writes 1 to VCP 0x2E, polls the sub-window input source and shows its
        /// mapped name.
        /// </summary>
        private async void reButton1_Click(object sender, EventArgs e)
        {
            //开始切换
            pipMode = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.PipMode);
            if (pipMode == -1 || pipMode == 0 || pipMode == 3)
            {
                MessageBox.Show("请先开启画中画/双分屏");
                return;
            }
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x2E, 1), "");

            int val = await WaitForSubInputSourceAsync();
            // On a timeout (-1) the combo keeps its previous text.
            if (val != -1)
                reComboBox3.SelectedText = Tools.UnifiedMappingHelper.GetKey("InputSourceModel", val);

        }

        /// <summary>
        /// Uses the same guard as reButton1_Click, then writes 2 to VCP 0x2E without waiting for or
        /// reading any result.
        /// </summary>
        private void reButton2_Click(object sender, EventArgs e)
        {

            //开始切换
            pipMode = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.PipMode);
            if (pipMode == -1 || pipMode == 0 || pipMode == 3)
            {
                MessageBox.Show("请先开启画中画/双分屏");
                return;
            }
            {
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x2E, 2), "");
            }
        }
        /// <summary>
        /// 等待副窗口输入源切换完成
        /// </summary>
        /// <returns>副窗口输入源值，-1表示失败</returns>
        private async Task<int> WaitForSubInputSourceAsync()
        {
            int maxTime = 5000;    // 最大等待时间（毫秒）
            int checkInterval = 500; // 检查间隔（毫秒）
            int elapsed = 0;

            // The delay comes before each read, so reads happen at about 500, 1000 … 5000 ms, ten
            // at most; the first value other than -1 is returned.
            while (elapsed < maxTime)
            {
                await Task.Delay(checkInterval);
                int val = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.PipSubInputSource);
                // elapsed/checkInterval + 1 numbers the reads 1 to 10 in the log.
                LogHelper.Info($"[PIP视频源切换] 第{elapsed/checkInterval + 1}次读取副窗口输入源 0x29={val}");
                
                if (val != -1)
                {
                    return val;
                }
                elapsed += checkInterval;
            }

            LogHelper.Warn("[PIP视频源切换] 副窗口输入源 0x29 读取失败");
            return -1;
        }

        /// <summary>
        /// 刷新显示器的实时状态（FreeSync、HDR、PIP 模式等）
        /// </summary>
        private void RefreshMonitorStatus()
        {
            // Held for the whole refresh, including InitPipUI and every SelectedText assignment,
            // and reset in finally even when an exception is thrown.
            _isInitializing = true;
            try
            {
                // Item lists are rebuilt before any SelectedText is assigned below.
                InitPipUI(this, AppState.MonitorAbility);

                // 读取 FreeSync 和 HDR 状态（带重试）
                int freeSyncValue = RetryGetVcpValue(monitorId, 0xFD);
                // Reads go through RetryGetVcpValue, which sleeps on the calling thread; with up
                // to six reads, a refresh of a monitor that does not answer can block for about
                // 3.6 s.
                int hdrValue = RetryGetVcpValue(monitorId, 0x55);

                // 读取 PIP 状态（编辑界面可用性的主要依据）
                pipMode = RetryGetVcpValue(monitorId, (int)VCPCodes.PipMode);
                // PIP counts as supported only when the capability list allows the code and the
                // live read succeeded.
                bool pipModeSupported = VCPUtil.IsSettingSupported((int)VCPCodes.PipMode) && pipMode != -1;

                // 记录 FreeSync 和 HDR 的读取原因
                string reasons = "";
                if (freeSyncValue == -1)
                {
                    reasons += "FreeSync读取失败;";
                }
                else if (freeSyncValue == 1)
                {
                    reasons += "FreeSync开启;";
                }
                if (hdrValue == -1)
                {
                    reasons += "HDR读取失败;";
                }
                else if (hdrValue == 1)
                {
                    reasons += $"WindowsHDR当前={hdrValue});";
                }

                // Only a value of 1 counts as on; -1 and every other value count as off, so a
                // failed read does not disable the panel.
                bool freeSyncOn = freeSyncValue != -1 && freeSyncValue == 1;
                bool hdrWindowsMode = hdrValue != -1 && hdrValue == 1;
                bool featureEnabled = freeSyncOn || hdrWindowsMode;
                LogHelper.Info($"[PIP状态] FD={freeSyncValue}, WindwosHDR={hdrValue}, PIP={pipMode}, 互斥={featureEnabled}, 原因={reasons}");

                // Example: PIP supported, FreeSync 1 and HDR 0 give featureEnabled true, so every
                // control, the mode combo included, gets the disabled style.
                bool isPipDisabled = !pipModeSupported
                        || featureEnabled;

                //设置控件可用性
                if (!pipModeSupported)
                {
                    reComboBox5.SelectedText = "不支持";
                }
                else
                {
                    // Modes 0 and 3 both show as off; an unmapped mode falls back to 双分屏-复制模式, the
                    // same text InitPipUI uses for unmapped PIP options.
                    string pipResult = (pipMode == 0 || pipMode == 3)
                        ? "关闭"
                        : Tools.UnifiedMappingHelper.GetKey("PIPModel", pipMode);
                    reComboBox5.SelectedText = !string.IsNullOrEmpty(pipResult) ? pipResult : "双分屏-复制模式";
                }

                // Sub-window parameters are read only for the mode that uses them: PiP reads
                // source, size and position, split screen reads only the source.
                if (pipMode == 1)
                {
                    // 画中画模式：只有支持时才读取PIP相关参数
                    if (VCPUtil.IsSettingSupported((int)VCPCodes.PipSubInputSource))
                    {
                        int val = RetryGetVcpValue(monitorId, (int)VCPCodes.PipSubInputSource);
                        reComboBox3.SelectedText = Tools.UnifiedMappingHelper.GetKey("InputSourceModel", val);
                    }

                    if (VCPUtil.IsSettingSupported((int)VCPCodes.PipWindowSize))
                    {
                        int windowSize = RetryGetVcpValue(monitorId, (int)VCPCodes.PipWindowSize);
                        reComboBox2.SelectedText = Tools.UnifiedMappingHelper.GetKey("PipSizeModel", windowSize);
                    }

                    if (VCPUtil.IsSettingSupported((int)VCPCodes.PipSubWindowPosition))
                    {
                        int windowPosition = RetryGetVcpValue(monitorId, (int)VCPCodes.PipSubWindowPosition);
                        reComboBox1.SelectedText = Tools.UnifiedMappingHelper.GetKey("LocationModel", windowPosition);
                    }
                }
                else if (pipMode == 2)
                {
                    // PBP模式：只有支持时才读取PBP相关参数
                    if (VCPUtil.IsSettingSupported((int)VCPCodes.PipSubInputSource))
                    {
                        int val = RetryGetVcpValue(monitorId, (int)VCPCodes.PipSubInputSource);
                        reComboBox3.SelectedText = Tools.UnifiedMappingHelper.GetKey("InputSourceModel", val);
                    }
                }

                if (isPipDisabled)
                {
                    Tools.SetControlToDisabledStyle(reComboBox1);
                    Tools.SetControlToDisabledStyle(reComboBox2);
                    Tools.SetControlToDisabledStyle(reComboBox3);
                    Tools.SetControlToDisabledStyle(reButton1);
                    Tools.SetControlToDisabledStyle(reButton2);
                    Tools.SetControlToDisabledStyle(reComboBox5);
                }
                else
                {
                    // 开启下拉框和按钮
                    reComboBox1.Enabled = true;
                    reComboBox2.Enabled = true;
                    reComboBox3.Enabled = true;
                    reComboBox5.Enabled = true;
                    reButton1.Enabled = true;
                    reButton2.Enabled = true;

                    // The mode combo is styled enabled here without further checks; the other
                    // controls are styled by mode below.
                    Tools.SetControlToEnabledStyle(reComboBox5);

                    // When the mode is off or unreadable, the mode combo stays usable so a mode
                    // can be chosen, and the parameter controls get the disabled style.
                    if (pipMode == -1 || pipMode == 3 || pipMode == 0)
                    {
                        Tools.SetControlToDisabledStyle(reComboBox1);
                        Tools.SetControlToDisabledStyle(reComboBox2);
                        Tools.SetControlToDisabledStyle(reComboBox3);
                        Tools.SetControlToDisabledStyle(reButton1);
                        Tools.SetControlToDisabledStyle(reButton2);
                    }
                    else if (pipMode == 1)
                    {
                        Tools.SetControlToEnabledStyle(reComboBox1);
                        Tools.SetControlToEnabledStyle(reComboBox2);
                        Tools.SetControlToEnabledStyle(reComboBox3);
                        Tools.SetControlToEnabledStyle(reButton1);
                        Tools.SetControlToEnabledStyle(reButton2);
                        reComboBox2.Visible = true;
                        reComboBox1.Visible = true;
                        Tools.SetControlToEnabledStyle(label13);
                        Tools.SetControlToEnabledStyle(label14);

                        // Even in PiP mode, size and position are styled disabled if the
                        // capability list lacks their codes.
                        if (!VCPUtil.IsSettingSupported((int)VCPCodes.PipWindowSize))
                        {
                            Tools.SetControlToDisabledStyle(reComboBox2);
                        }
                        if (!VCPUtil.IsSettingSupported((int)VCPCodes.PipSubWindowPosition))
                        {
                            Tools.SetControlToDisabledStyle(reComboBox1);
                        }
                    }
                    else if (pipMode == 2)
                    {
                        Tools.SetControlToEnabledStyle(reComboBox3);
                        Tools.SetControlToEnabledStyle(reButton1);
                        Tools.SetControlToEnabledStyle(reButton2);
                        // Split screen has no size or position, so those combos are disabled and
                        // hidden, and their labels get the disabled style.
                        reComboBox1.Enabled = false;
                        reComboBox2.Enabled = false;
                        Tools.SetControlToDisabledStyle(label13);
                        Tools.SetControlToDisabledStyle(label14);
                        reComboBox2.Visible = false;
                        reComboBox1.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("刷新显示器状态异常：" + ex.Message);
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Makes at most two attempts and sleeps 300 ms on the calling thread after each failure,
        /// the last one included, so a failed read costs about 600 ms. Returns the first value
        /// other than -1. The protocol flag is read once and used only in the log text.
        /// </summary>
        private int RetryGetVcpValue(string monitorId, int code)
        {
            bool isPublicProtocol = AppState.IsPublic;
            LogHelper.Debug($"开始读取 VCP(0x{code:X2})，当前协议={(isPublicProtocol ? "公用" : "私有")}");
            const int maxRetries = 2;
            for (int i = 0; i < maxRetries; i++)
            {
                int val = GartetroSdk.GetVcpValue(monitorId, code);
                if (val != -1)
                {
                    if (i > 0)
                    {
                        LogHelper.Info($"VCP(0x{code:X2}) 重试{i}次后成功，值={val}，协议={(isPublicProtocol ? "公用" : "私有")}");
                    }
                    return val;
                }
                LogHelper.Debug($"VCP(0x{code:X2}) 第{i + 1}次读取失败，协议仍为{(isPublicProtocol ? "公用" : "私有")}，继续重试...");
                System.Threading.Thread.Sleep(300);
            }
            LogHelper.Warn($"VCP(0x{code:X2}) 读取失败，已重试{maxRetries}次，协议={(isPublicProtocol ? "公用" : "私有")}");
            return -1;
        }

      
        /// <summary>
        /// 从显示器重新获取数据并刷新界面
        /// </summary>
        public async Task RefreshFromDeviceAsync()
        {
            // 刷新显示器状态
            RefreshMonitorStatus();
            // 短暂等待后释放提示
            await Task.Delay(300);
        }

        /// <summary>
        /// A lighter refresh with no retries and no enable logic. In PiP mode it sets only the size
        /// and position text, and it reads the sub-input source without displaying it.
        /// </summary>
        private void RefreshMonitorStatusBack()
        {
            _isInitializing = true;
            try
            {
                if (!VCPUtil.IsSettingSupported((int)VCPCodes.PipMode))
                {
                    Tools.SetControlToDisabledStyle(reComboBox5);
                    return;
                }
                // This local pipMode hides the field, which is left unchanged.
                int pipMode = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipMode);
                if (pipMode == 0x01)
                {
                    // 0x29
                    GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipSubInputSource);

                    int windowSize = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipWindowSize);
                    reComboBox2.SelectedText = Tools.UnifiedMappingHelper.GetKey("PipSizeModel", windowSize);

                    // 0x28
                    int windowPosition = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipSubWindowPosition);
                    reComboBox1.SelectedText = Tools.UnifiedMappingHelper.GetKey("LocationModel", windowPosition);

                }
                else if (pipMode == 0x02)
                {
                    //双联屏
                    // 0x29
                    GartetroSdk.GetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipSubInputSource);
                }
                // 恢复
                _isInitializing = false;
            }
            catch (Exception)
            {
                _isInitializing = false;
            }
        }

        private void reComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing) return;
            // Maps the displayed text back to a raw value through the PipSizeModel mapping and
            // writes it to the window-size code.
            int val = Tools.UnifiedMappingHelper.GetValue("PipSizeModel", reComboBox2.SelectedText);
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipWindowSize, val), "");
        }

        private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing) return;
            // Maps the displayed text back through the LocationModel mapping and writes it to the
            // sub-window position code.
            int val = Tools.UnifiedMappingHelper.GetValue("LocationModel", reComboBox1.SelectedText);
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipSubWindowPosition, val), "");
        }

        /// <summary>
        /// 统一设置控件可用性
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            // Sets Enabled directly, without the Tools styling used elsewhere.
            Control[] controls = { reComboBox1, reComboBox2, reComboBox3, reComboBox5, reButton1, reButton2 };
            foreach (var ctrl in controls)
                ctrl.Enabled = enabled;
        }


        /// <summary>
        /// Switches the PIP mode from the mode combo: it sets the forced protocol, clears conflicts
        /// when a view is being turned on, writes the target mode, restyles the parameter controls
        /// and, when a view is turned on, awaits the main form's overlay routine.
        /// </summary>
        private async void reComboBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing) return;

            // The target is chosen by exact text: 画中画 gives 1 and 双分屏 gives 2. Any other text,
            // including 关闭 and the 双分屏-复制模式 fallback, writes 3.
            string selectedText = reComboBox5.SelectedText;
            int target;

            // 设置强制协议：随 PIP/PBP 显示重建一次下发
            AppState.ForceProtocol = AppState.IsPublic ? 2 : 1;
            // ForceProtocol is set before any write: 2 when the current protocol is public, 1
            // otherwise.
            LogHelper.Info($"[PIP切换] 设置强制协议，AppState.ForceProtocol = {AppState.ForceProtocol}");

            // Conflicts are cleared only when a view is being turned on; turning it off writes the
            // mode directly.
            if (selectedText == "画中画" || selectedText == "双分屏")
                await ClosePipSingleDirectionConflictsAsync();

            if (selectedText == "画中画")
            {
                target = 1;
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipMode, target), "");
                Tools.SetControlToEnabledStyle(reComboBox1);
                Tools.SetControlToEnabledStyle(reComboBox2);
                Tools.SetControlToEnabledStyle(reComboBox3);
            }
            else if (selectedText == "双分屏")
            {
                target = 2;
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipMode, target), "");
                reComboBox2.Visible = false;
                reComboBox1.Visible = false;
            }
            else
            {
                target = 3;
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)VCPCodes.PipMode, target), "");
                Tools.SetControlToDisabledStyle(reComboBox1);
                Tools.SetControlToDisabledStyle(reComboBox2);
                Tools.SetControlToDisabledStyle(reComboBox3);
                Tools.SetControlToDisabledStyle(reButton1);
                Tools.SetControlToDisabledStyle(reButton2);
            }

            LogHelper.Info($"PIP/PBP设置完成，目标值: 0x{target:X2}，等待热拔插/系统通知统一刷新，不立即回读设备状态");

            // 保持与随指令下发协议一致，避免遮罩结束后被重建巡检改回进入页面的初始方式
            if (target == 1 || target == 2)
            {
                // Only targets 1 and 2 hand off, passing this handler's name and 12000. If the
                // host form is not a GARTETROMain, nothing further happens.
                var pipForm = FindForm() as GARTETROMain;
                if (pipForm != null)
                    await pipForm.HandlePipModeSwitchWithOverlayAsync("PipSet.reComboBox5_SelectedIndexChanged", 12000);
            }
        }

        /// <summary>
        /// 等待 PIP/PBP 状态切换成功
        /// </summary>
        /// <param name="targetValue">目标值（0x01=画中画，0x02=PBP，0x03=关闭）</param>
        /// <param name="timeout">超时时间（毫秒）</param>
        /// <returns>是否切换成功</returns>
        private async Task<bool> WaitForPipState(int targetValue, int timeout)
        {
            int elapsed = 0;
            // Reads first and then waits 500 ms, so a 3000 ms timeout allows six reads at about 0,
            // 500 … 2500 ms; elapsed counts only the delays, not the time reads take.
            while (elapsed < timeout)
            {
                int actual = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.PipMode);
                if (actual == targetValue)
                {
                    LogHelper.Info($"PIP/PBP 切换成功，VCP(0x25)=0x{actual:X2}");
                    return true;
                }
                // A failed read of -1 appears here as FFFFFFFF in hex.
                LogHelper.Debug($"等待 PIP/PBP 状态变化... 当前值=0x{actual:X2}，目标=0x{targetValue:X2}");
                await Task.Delay(500);
                elapsed += 500;
            }
            return false;
        }

        /// <summary>
        /// 遍历当前窗体（或容器）内的所有 ReComboBox，并为每个控件设置唯一的 VcpTag：
        /// 包含 VCP 代码、选项列表及 UI 与选项的静态映射。
        /// 只处理显示器支持的 VCP 代码，仅更新 UI 界面，不触发任何设置指令，不修改任何状态。
        /// </summary>
        public void InitPipUI(Control form, MonitorAbility ability)
        {
            // The capability object is logged in full before it is checked, so a null ability is
            // logged as null and then returns below.
            LogHelper.Info($"初始化PIP UI能力：{Newtonsoft.Json.JsonConvert.SerializeObject(ability)}");
            if (ability?.Vcps == null)
            {
                LogHelper.Warn("初始化PIP UI能力失败：显示器能力为空");
                return;
            }

            var allControls = Tools.GetAllControls(form);

            foreach (var ctrl in allControls)
            {
                try
                {
                    var combo = ctrl as ReComboBox;
                    // Only ReComboBox controls are configured; labels and buttons are skipped.
                    if (combo == null) continue;

                    // 根据控件名称映射到模型名称（减少对设计器属性的依赖）
                    string modelName = GetPipModelName(combo);
                    // No model name, no VCP mapping or no options from the monitor each give the
                    // disabled style and keep the old Tag, so the common change handler, which
                    // needs a VcpTag, ignores that combo.
                    if (string.IsNullOrEmpty(modelName))
                    {
                        Tools.SetControlToDisabledStyle(combo);
                        continue;
                    }

                    // 根据模型名称获取对应的 VCP 代码（硬编码映射）
                    int vcpCode;
                    if (!VcpBindingConfig.ModelToVcp.TryGetValue(modelName, out vcpCode))
                    {
                        Tools.SetControlToDisabledStyle(combo);
                        continue;
                    }

                    // 从能力中获取该 VCP 的选项列表
                    var vcpOption = ability.Vcps.FirstOrDefault(v => v.Code == vcpCode);

                    // 当前控件没有数据，则禁用显示
                    if (vcpOption == null || vcpOption.Options.Count == 0)
                    {
                        Tools.SetControlToDisabledStyle(combo);
                        continue;
                    }

                    // 将数值转换为显示文本（使用统一的 UnifiedMappingHelper）
                    var itemList = vcpOption.Options.Select(opt =>
                    {
                        // Each raw option becomes display text. Unmapped PIP values show as
                        // 双分屏-复制模式 and other unmapped values as an empty item, so the item list
                        // always has as many entries as Options.
                        var display = Tools.UnifiedMappingHelper.GetKey(modelName, opt);
                        if (modelName == "PIPModel")
                        {
                            return string.IsNullOrEmpty(display) ? "双分屏-复制模式" : display;
                        }
                        return string.IsNullOrEmpty(display) ? "" : display;
                    }).ToList();

                    // Item order matches Options order; the common change handler relies on this
                    // to turn a selected index back into a raw value through the VcpTag set below.
                    combo.Items = itemList.ToArray();
                    combo.SelectedIndex = itemList.Count > 0 ? 0 : -1;

                    // 支持的选项 → 设置为正常样式（可选，按需）
                    Tools.SetControlToEnabledStyle(combo);

                    // 绑定 VCP 参数，供事件处理使用
                    combo.Tag = new VcpTag
                    {
                        ModelName = modelName,
                        VcpCode = vcpCode,
                        Options = vcpOption.Options
                    };
                }
                catch (Exception ex)
                {
                    // A failure on one combo is logged, and the loop moves on to the next combo.
                    LogHelper.Error($"初始化PIP控件异常：{ex.Message}");
                    continue;
                }
            }
        }

        /// <summary>
        /// The four designer combos are matched by reference, because InitPipUI overwrites their
        /// string Tag with a VcpTag. Other combos fall back to a VcpTag's model name, then to the
        /// Tag's string form.
        /// </summary>
        private string GetPipModelName(ReComboBox combo)
        {
            if (combo == reComboBox1) return "LocationModel";
            if (combo == reComboBox2) return "PipSizeModel";
            if (combo == reComboBox3) return "InputSourceModel";
            if (combo == reComboBox5) return "PIPModel";
            var vcpTag = combo?.Tag as VcpTag;
            if (vcpTag != null) return vcpTag.ModelName;
            return combo?.Tag?.ToString();
        }

        private void ReComboBox_Common_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing) return;
            var combo = sender as ReComboBox;
            if (combo == null) return;

            var tag = combo.Tag as VcpTag;
            if (tag == null) return;

            // Rejects an index outside the option list, such as -1 when nothing is selected.
            if (combo.SelectedIndex < 0 || combo.SelectedIndex >= tag.Options.Count)
                return;

            // Example: Options [0x01, 0x02] with index 1 writes 0x02 to the tagged VCP code, using
            // the monitor id cached at construction.
            int value = tag.Options[combo.SelectedIndex];
            LogHelper.Info($"PIP设置: {tag.ModelName} → VCP:{tag.VcpCode:X2} → Value:{value:X2}");
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, tag.VcpCode, value), "");
        }
    }
}
