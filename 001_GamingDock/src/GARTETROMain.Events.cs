/*
 * Implements the event side of the main form: scene-mode buttons, shortcut-triggered page
 * refreshes, monitor attribute callbacks, slider-to-VCP binding, automatic cloud upload of
 * user-mode profiles, window closing and exit, ICC file download, and polling the monitor for a
 * status block. Mode buttons send a VCP action, read the monitor status back and bind it to the UI
 * on the UI thread. Slider drags are throttled per VCP code through _lastSentValues and
 * _lastSendTimes, and each drag step schedules a debounced upload that _autoSaveCts cancels and
 * replaces. Program.ApiContext.ShortcutBusy is reset to 0 on every exit path of a shortcut
 * refresh. Closing and exit only proceed while AppState.IsClose is true, and they unsubscribe the
 * SDK callbacks before the hook is stopped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using static MilaZa.Models.AppDto;
using static MilaZa.Models.DisplayConfigDto;
using MilaZa.UserControls;
using Newtonsoft.Json;
using System.Configuration;

namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Runs one monitor action with the UI in its resetting state; the finally block clears
        /// that state even when the action or the binding throws, so the form never stays stuck in
        /// it.
        /// </summary>
        private async Task ExecuteActionAndRefreshUiAsync(
            string monitorId,
            byte actionVcp,
            byte actionValue)
        {
            SetUiResetting(true);

            try
            {

                // Before every action, the slider and its label are hidden and the rows below move
                // up to fixed absolute pixel positions, so this layout is forced whatever mode
                // ends up bound.
                gradientSlider9.Visible = false;
                label34.Visible = false;
                pictureBox12.Location = new Point(16, 181);
                pictureBox13.Location = new Point(16, 248);
                label23.Location = new Point(43, 182);
                label24.Location = new Point(43, 249);
                reComboBox4.Location = new Point(164, 173);
                reComboBox5.Location = new Point(164, 237);
                
                // Only VCP 0x26 with a value other than 2 goes through the conflict check. For
                // example, the film-mode button sends 0x26/0x05, so active eye protection is
                // closed first, and the delay helper receives whether anything was actually
                // closed.
                if (actionVcp == 0x26 && actionValue != 2)  // 模式切换
                {
                    bool conflictClosed = CloseEyeProtectionIfActive("情景模式");
                    await DelayIfConflictClosedAsync(conflictClosed);
                }

                var status = await ExecuteActionAndReadStatusAsync(actionVcp, actionValue, 300,500,2000);
                LogHelper.Info("ExecuteActionAndRefreshUiAsync执行" + actionVcp.ToString() + JsonConvert.SerializeObject(status, Formatting.Indented));
                // A null status skips binding, so the controls keep the values they showed before
                // the action.
                if (status != null)
                {
                    // The await may resume off the UI thread, so BindToUI is marshalled with a
                    // blocking Invoke; the finally block runs only after binding has finished.
                    if (this.InvokeRequired)
                        Invoke((MethodInvoker)(() => BindToUI(status)));
                    else
                        BindToUI(status);
                }

            }
            finally
            {
                SetUiResetting(false);
            }
        }
        private void HandleShortcutRefreshRequested(string command)
        {
            // No refresh can run without a live handle, so the busy flag is cleared here;
            // otherwise the finally block in RefreshCurrentPageAfterShortcutAsync is what clears
            // it.
            if (!IsHandleCreated || IsDisposed)
            {
                Interlocked.Exchange(ref Program.ApiContext.ShortcutBusy, 0);
                return;
            }
            
            // BeginInvoke queues the async refresh on the UI thread and returns at once, so the
            // caller is not blocked by the device reads.
            BeginInvoke(new Action(async () =>
            {
                await RefreshCurrentPageAfterShortcutAsync(command);
            }));
        }

        private async Task RefreshCurrentPageAfterShortcutAsync(string command)
        {
            // The early return for a page that does not match still passes through the finally
            // block, so the loading display is closed and ShortcutBusy is reset on every path,
            // including exceptions.
            try
            {
                if (!ShouldRefreshCurrentPageForShortcut(command)) return;
                
                CenterFormClass.ShowCentered("刷新中...",this);
                
                // Yielding lets the queued UI messages, such as painting the loading display, run
                // before the device work starts.
                await Task.Yield(); 
                
                if (IsSceneModeShortcut(command))
                {
                    await LoadSceneModeAsync(false);
                    await PromptExtendModeForPageIfNeededAsync("情景模式", "RefreshCurrentPageAfterShortcutAsync");
                }
                else if (IsGameAssistShortcut(command))
                {
                    await RefreshGameAssistPageAsync(command);
                    await PromptExtendModeForPageIfNeededAsync("游戏辅助", "RefreshCurrentPageAfterShortcutAsync");
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error("快捷键刷新当前页面失败：" + ex);
            }
            finally
            {
                CenterFormClass.CloseLoading();
                Interlocked.Exchange(ref Program.ApiContext.ShortcutBusy, 0);
            }
        }

        /// <summary>
        /// A scene-mode command refreshes only while the 情景模式 page is current, and a game-assist
        /// command only while 游戏辅助 is current. For example, "shuaxinlv" while currentText is "情景模式"
        /// returns false, and any unknown command returns false.
        /// </summary>
        private bool ShouldRefreshCurrentPageForShortcut(string command)
        {
            if (IsSceneModeShortcut(command))
            {
                return currentText == "情景模式";
            }

            return IsGameAssistShortcut(command) && currentText == "游戏辅助";
        }

        /// <summary>
        /// Both checks are exact, case-sensitive string comparisons against a fixed set of command
        /// names.
        /// </summary>
        private static bool IsSceneModeShortcut(string command)
        {
            return command == "qingjingmoshijia" || command == "qingjingmoshijian";
        }
        private static bool IsGameAssistShortcut(string command)
        {
            return command == "jishiqi" || command == "shuaxinlv" || command == "jujijing" || command == "zhunxing";
        }

        private async Task RefreshGameAssistPageAsync(string command)
        {
            // Controls.Find searches all descendants by name. The first match of the expected type
            // refreshes only itself and returns.
            if (command == "shuaxinlv" && Controls.Find("DisplaySet", true).FirstOrDefault() is DisplaySet displaySet)
            {
                await displaySet.RefreshFromDeviceAsync();
                return;
            }

            if (command == "jishiqi" && Controls.Find("TimeSet", true).FirstOrDefault() is TimeSet timeSet)
            {
                await timeSet.RefreshFromDeviceAsync();
                return;
            }

            if (command == "jujijing" && Controls.Find("JuJiSet", true).FirstOrDefault() is JuJiSet juJiSet)
            {
                await juJiSet.RefreshFromDeviceAsync();
                return;
            }

            if (command == "zhunxing" && Controls.Find("ZhunXingSet", true).FirstOrDefault() is ZhunXingSet zhunXingSet)
            {
                await zhunXingSet.RefreshFromDeviceAsync();
                return;
            }

            // This full refresh is the fallback when the named sub-page is absent or has another
            // type. For example, "jishiqi" with no TimeSet on screen ends up here.
            await RefreshUiAsync();
        }

        // ========= 色温初始化 =========
        private void InitColorTempUI(string monitorId, MonitorAbility ability)
        {
            // ⭐ 安全判断
            if (ability?.Vcps == null)
            {
                // With no ability data, reComboBox9 keeps whatever items it already had.
                LogHelper.Info("InitColorTempUI: ability 或 Vcps 为空");
                return;
            }

            // 查找是否存在色温 VCP
            var ct = ability.Vcps.FirstOrDefault(v => v.Code == 0x14);

            // If no VCP entry has code 0x14, the combo box is left untouched rather than cleared.
            if (ct != null) // ⭐ 关键：先判空
            {
                // Names are added in Options order, so combo index i corresponds to ct.Options[i].
                var names = new List<string>();

                foreach (var val in ct.Options)
                {
                    names.Add(MapColorTempName(val));
                }

                reComboBox9.Items = names.ToArray();
            }
        }

        /// <summary>
        /// Maps option values to display names by exact match. Any other value is shown as
        /// two-digit uppercase hex, so 13 becomes "未知 (0D)".
        /// </summary>
        private string MapColorTempName(int v)
        {
            switch (v)
            {
                case 0x0B: return "标准";
                case 0x05: return "暖色";
                case 0x08: return "冷色";
                case 0x01: return "冷白色";
                case 0x0C: return "自定义";
                default: return $"未知 ({v:X2})";
            }
        }
        // 电影模式
        private async void lightLabel12_Click(object sender, EventArgs e)
        {
            //获取是否开启过电影模式
            if (currentMode != "电影模式")
            {
                // Unlike the other mode buttons, this one sends only when the current mode is not
                // already 电影模式, and it calls getmoshi after the action instead of before it.
                await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x05);
                getmoshi("电影模式", true);
            }
        }
        // 护眼模式
        private async void lightLabel13_Click(object sender, EventArgs e)
        {
            //获取是否开启过护眼模式
            getmoshi("护眼模式", true);
            // This button and the ones below call getmoshi first and then send the action
            // unconditionally, even when that mode is already active.
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x06);
        }
        // 阅读模式
        private async void lightLabel14_Click(object sender, EventArgs e)
        {
            //获取是否开启过阅读模式
            getmoshi("阅读模式", true);
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x07);
        }
        // MAC
        private async void lightLabel15_Click(object sender, EventArgs e)
        {
            //获取是否开启过MAC模式
            getmoshi("ForMac", true);
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x0C);
        }
        // DCI-P3
        private async void lightLabel16_Click(object sender, EventArgs e)
        {
            //获取是否开启过DCI-P3模式
            getmoshi("DCI-P3", true);
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x08);
        }
        // sRGB
        private async void lightLabel17_Click(object sender, EventArgs e)
        {
            //获取是否开启过sRGB模式
            getmoshi("sRGB", true);
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x09);
        }
        // AdobeRGB
        private async void lightLabel18_Click(object sender, EventArgs e)
        {
            //获取是否开启过AdobeRGB模式
            getmoshi("AdobeRGB", true);
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x0A);
        }
        // DICOM
        private async void lightLabel19_Click(object sender, EventArgs e)
        {
            //获取是否开启过DICOM模式
            getmoshi("DICOM", true);
            await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 0x10);
        }
        private void ResetModeButtons()
        {
            // Clears the selected flag on every registered mode button; the caller selects the new
            // one afterwards.
            foreach (var btn in _modeButtons)
            {
                btn.IsSelectesd = false;
            }
        }

        private void ResetPanel()
        {
            foreach (var p in _panels) p.Visible = false;
        }

        private void GartetroSdk_OnMonitorAttrChanged(string monitorId, int width, int height, int refreshRate)
        {
            // Callbacks for any monitor other than the current one are dropped, so the cache and
            // the labels describe only the selected monitor.
            if (monitorId != _currentMonitorId) return;
            _lastAttrMonitorId = monitorId;
            _lastAttrWidth = width;
            _lastAttrHeight = height;
            _lastAttrRefreshRate = refreshRate;
            // Both refresh-rate fields are updated before the UI hop, so code reading them sees
            // the new value even before the labels change.
            _lastRefreshRate = refreshRate;
            
            if (this.InvokeRequired)
            {
                // The SDK callback may arrive off the UI thread. BeginInvoke posts the label
                // update without blocking the callback thread.
                this.BeginInvoke(new Action(() =>
                {
                    UpdateMonitorUI(width, height, refreshRate);
                    // The resolution is passed as "WxH", a form that TryParseResolutionSize
                    // accepts.
                    RefreshQiTaSetAspectRatioOneToOneFromResolution($"{width}x{height}");
                }));
            }
            else
            {
                UpdateMonitorUI(width, height, refreshRate);
                RefreshQiTaSetAspectRatioOneToOneFromResolution($"{width}x{height}");
            }
        }

        private async Task RefreshQiTaSetAspectRatioOneToOneWhenReadyAsync(Task pageLoadTask, string currentResolutionText)
        {
            try
            {
                // Waiting for the page load makes the 1:1 check run against a fully loaded page. A
                // null task refreshes immediately, and a failure from either step is logged rather
                // than rethrown.
                if (pageLoadTask != null) await pageLoadTask;
                RefreshQiTaSetAspectRatioOneToOneFromResolution(currentResolutionText);
            }
            catch (Exception ex)
            {
                LogHelper.Error("[QiTaSet] 页面加载后刷新1:1选项状态失败：" + ex);
            }
        }

        private void RefreshQiTaSetAspectRatioOneToOneFromResolution(string currentResolutionText)
        {
            // Acts only while 其他设置 is the current page and its control exists, is not disposed,
            // and is visible; otherwise the call does nothing.
            if (!string.Equals(currentText, "其他设置", StringComparison.Ordinal)) return;
            if (_qiTaSet == null || _qiTaSet.IsDisposed || !_qiTaSet.Visible) return;

            // The returned task is discarded, so this method returns before the availability check
            // completes.
            _ = _qiTaSet.RefreshAspectRatioOneToOneAvailabilityAsync(currentResolutionText);
        }

        private void UpdateMonitorUI(int width, int height, int refreshRate)
        {
            // label3 shows the refresh rate and label5 shows the resolution, both taken straight
            // from the callback values.
            label3.Text = $"{refreshRate}Hz";
            label5.Text = $"{width}x{height}";
            LogHelper.Info("回调修改了分辨率是" + width + "*" + height + ";频率是" + refreshRate);
        }

        private void UpdateLastAttrFromMonitorInfo(MonitorInfo monitor, string reason)
        {
            // A null monitor resets the whole cache to an empty id and zero sizes and rate.
            if (monitor == null)
            {
                _lastAttrMonitorId = string.Empty;
                _lastAttrWidth = 0;
                _lastAttrHeight = 0;
                _lastAttrRefreshRate = 0;
                return;
            }

            string resolutionText = monitor.resolution;
            // The refresh rate comes from refreshrate, or from active_refreshrate when refreshrate
            // is not positive, independent of whether the resolution parses.
            int refreshRate = GetDisplayRefreshRateValue(monitor);

            _lastAttrMonitorId = monitor.id ?? string.Empty;
            _lastAttrRefreshRate = refreshRate;
            if (TryParseResolutionSize(resolutionText, out var width, out var height))
            {
                _lastAttrWidth = width;
                _lastAttrHeight = height;
                LogHelper.Info($"[顶部显示器信息] {reason} 使用GetMonitors覆盖属性缓存 monitorId={monitor.id}, resolution={width}x{height}, refreshRate={refreshRate}");
                return;
            }

            // ⭐ Keep resolution/refresh rate separated: do not parse resolution into refresh rate.
            _lastAttrWidth = 0;
            _lastAttrHeight = 0;
            LogHelper.Warn($"[顶部显示器信息] {reason} GetMonitors分辨率解析失败，清空属性缓存宽高 monitorId={monitor.id}, resolution={resolutionText}, refreshRate={refreshRate}");
        }

        private static bool TryParseResolutionSize(string resolutionText, out int width, out int height)
        {
            width = 0;
            height = 0;

            if (string.IsNullOrWhiteSpace(resolutionText))
            {
                return false;
            }

            // The pattern is unanchored and takes the first pair of 3–5 digit numbers joined by x,
            // X, × or *, with optional spaces. For example, "2560 × 1440 @165Hz" gives 2560 and
            // 1440, while "800x60" fails because the height has only two digits.
            var match = System.Text.RegularExpressions.Regex.Match(
                resolutionText,
                @"(?<w>\d{3,5})\s*[xX×*]\s*(?<h>\d{3,5})");

            if (!match.Success)
            {
                return false;
            }

            // At most five digits cannot overflow an int. The positive checks reject inputs such
            // as "000x1080", which match the pattern but parse to 0.
            return int.TryParse(match.Groups["w"].Value, out width)
                && int.TryParse(match.Groups["h"].Value, out height)
                && width > 0
                && height > 0;
        }

        private void GARTETROMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When IsClose is false, the close is cancelled and a message is shown. Otherwise the
            // SDK callbacks are unsubscribed before StopHook, so no callback reaches the closing
            // form.
            if (AppState.IsClose)
            {
                GartetroSdk.OnMonitorAttrChanged -= GartetroSdk_OnMonitorAttrChanged;
                GartetroSdk.OnMonitorChanged -= MonitorChangedHandler;
                GartetroSdk.StopHook();
            }
            else
            {
                e.Cancel = true;
                System.Windows.Forms.MessageBox.Show("正在烧录固件请勿关闭。");
            }
        }
        /// <summary>
        /// 判断是否需要发送 VCP（防抖 + 精度 + 节流）
        /// </summary>
        /// <param name="code">vcp code</param>
        /// <param name="currentValue">当前值</param>
        /// <param name="valueThreshold">最小变化阈值（默认10）</param>
        /// <param name="timeThresholdMs">最小发送间隔（默认120ms）</param>
        private bool ShouldSend(byte code, int currentValue, int valueThreshold = 10, int timeThresholdMs = 120)
        {
            // 1️⃣ 值变化阈值判断
            if (_lastSentValues.TryGetValue(code, out int last))
            {
                // A code with no previous send passes this gate. Otherwise, with last=40,
                // current=47 and threshold 10, |7| < 10 rejects the value.
                if (Math.Abs(currentValue - last) < valueThreshold)
                    return false;
            }

            // 2️⃣ 时间节流判断
            if (_lastSendTimes.TryGetValue(code, out DateTime lastTime))
            {
                // Even a large change is rejected if this code was sent less than timeThresholdMs
                // ago, for example 80 ms against the default 120.
                if ((DateTime.Now - lastTime).TotalMilliseconds < timeThresholdMs)
                    return false;
            }

            // 3️⃣ 更新记录
            _lastSentValues[code] = currentValue;
            // Both records are written only when a send is allowed, so rejected values never move
            // the baseline. The records are keyed by VCP code, so two sliders bound to the same
            // code share one throttle.
            _lastSendTimes[code] = DateTime.Now;

            return true;
        }





     
        private void BindSlider(
    GradientSlider slider,
    Label valueLabel,
    byte vcpCode,
    int valueThreshold = 10,
    int timeThresholdMs = 120)
        {
            // Marks the slider as being dragged; ValueChanged sends to the device only while this
            // mark is present.
            slider.MouseDown += (s, e) =>
            {
                _draggingControls.Add(slider);
            };

            // Release always sends the final position through SetVcp, bypassing ShouldSend, so the
            // device ends at the released value even when throttling skipped the last steps. This
            // send is not recorded in _lastSentValues.
            slider.MouseUp += (s, e) =>
            {
                _draggingControls.Remove(slider);
                // 拖动结束：强制发一次最终值
                int finalValue = GetSliderValue(slider);
                _monitorService.SetVcp(vcpCode, finalValue);
            };
            slider.ValueChanged += (s, e) =>
            {


                // During initialization, programmatic value changes neither update the label nor
                // reach the device.
                if (_isInitializing) return;

                // After initialization the label follows every change, including changes made in
                // code, but device writes happen only while the slider is being dragged.
                int currentValue = GetSliderValue(slider);

                // UI 立即反馈
                if (valueLabel != null)
                    valueLabel.Text = currentValue.ToString();

                // ✅ 关键：只有拖动中才允许发送
                if (!_draggingControls.Contains(slider))
                    return;

                if (ShouldSend(vcpCode, currentValue, valueThreshold, timeThresholdMs))
                {
                    _monitorService.SetVcp(vcpCode, currentValue);
                }

                // The auto-save request runs on every drag step, even when ShouldSend rejected it;
                // the debounce inside collapses these into one upload.
                AutoSaveConfig(currentMode);
            };
        }
        private int GetSliderValue(Control slider)
        {
            // Late binding accepts any control that exposes a Value convertible to int; a control
            // without one fails at runtime with a binder exception.
            dynamic d = slider;
            return (int)d.Value;
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same IsClose guard as closing. When allowed, it unsubscribes the callbacks
            // and stops the hook, then ends the process by image name through taskkill.
            if (AppState.IsClose)
            {        
                GartetroSdk.OnMonitorAttrChanged -= GartetroSdk_OnMonitorAttrChanged;
                GartetroSdk.OnMonitorChanged -= MonitorChangedHandler;
                GartetroSdk.StopHook();
                GuJianUpdateClass.execupdateappnocmd("taskkill.exe", new string[] { "/f", "/im", "Gaming Dock.exe" }); 
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("正在烧录固件请勿关闭。");
             
            }


        }

        /// <summary>
        /// Declared async void, so every failure is caught here and shown in a message box instead
        /// of reaching the caller.
        /// </summary>
        private async void IccBack()
        {
            try
            {
                var response = await Program.ApiContext.AppApi.GetIccVersionAsync(new IccKeyRequest()
                {
                    iccKey= ConfigurationManager.AppSettings["IccKey"]
                });

                // Any non-200 code becomes an exception with the server message and lands in the
                // outer catch.
                if (response.code != 200)
                {
                    throw new Exception(response.message);
                }

                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // Only the first returned entry is used. The file name comes from the URL
                    // path, so "…/files/a.icm?x=1" suggests "a.icm", and the filter becomes
                    // "*.icm" plus "All files".
                    var url = response.data[0].appFile;
                    string fileName = System.IO.Path.GetFileName(new Uri(url).LocalPath);
                    string fileExt = Path.GetExtension(fileName);

                    dialog.FileName = fileName;
                    dialog.Filter = $"{fileExt} file (*{fileExt})|*{fileExt}|All files (*.*)|*.*";
                    // Cancelling the dialog returns without downloading.
                    if (dialog.ShowDialog() != DialogResult.OK) return;

                    string savePath = dialog.FileName;
                    try
                    {
                        // ⭐ TLS（防止 HTTPS 报错）
                        System.Net.ServicePointManager.SecurityProtocol =
                            System.Net.SecurityProtocolType.Tls12;

                        var handler = new System.Net.Http.HttpClientHandler();

                        using (var client = new System.Net.Http.HttpClient(handler))
                        {
                            // The whole file is buffered in memory and then written in one call,
                            // which overwrites any existing file at savePath.
                            var data = await client.GetByteArrayAsync(url);
                            File.WriteAllBytes(savePath, data);
                        }

                        MessageBox.Show("下载成功");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("下载失败: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("下载失败: " + ex.Message);
            }
        }

        private async void AutoSaveConfig(string mode)
        {
            // Runs only when automatic backup is on and the mode name contains 用户模式; every other
            // mode is never uploaded.
            if (!isAutoBackup || !mode.Contains("用户模式")) return;

            // The profile is read at call time, so the upload that finally runs carries the
            // snapshot from the latest call that was not cancelled.
            var model = ReadWinFromDevice();

            LogHelper.Info("自动保存的情景模式类" + JsonConvert.SerializeObject(model));

            _configChanged = true;

            // Each call within the delay cancels the previous pending upload, so a drag produces
            // one upload about 1000 ms after the last step.
            Debounce(async () =>
            {
                if (_configChanged)
                {
                    _configChanged = false;

                    await UploadMonitorConfig(model);
                }
            });
        }

        private async Task UploadMonitorConfig(SceneProfile model)
        {
            try
            {
                // userMode stays 0 when currentMode is empty or contains neither digits nor one of
                // the three numerals.
                int userMode = 0;


                LogHelper.Info("自动保存当前模式是" + currentMode);
                // ⭐ 从 currentMode 里解析出真实 userMode
                if (!string.IsNullOrEmpty(currentMode))
                {
                    // 先解析数字（最稳）
                    var m = System.Text.RegularExpressions.Regex.Match(currentMode, @"\d+");
                    // The first run of digits wins, so "用户模式2" gives 2. The Chinese numerals 一, 二
                    // and 三 map to 1, 2 and 3 only when there are no digits.
                    if (m.Success)
                    {
                        userMode = int.Parse(m.Value);
                    }
                    else
                    {
                        // 再解析中文（保险）
                        if (currentMode.Contains("一")) userMode = 1;
                        else if (currentMode.Contains("二")) userMode = 2;
                        else if (currentMode.Contains("三")) userMode = 3;
                    }
                }

                // The scene and userMode are taken from currentMode at upload time, while the
                // profile is the snapshot passed in.
                var response = await Program.ApiContext.AppApi.SaveConfigAsync(new SaveConfigRequest()
                {
                    sn = AppState.SN,
                    uaccount = AppState.CurrentName,
                    type = 2,
                    monitor = AppState.Monitor,
                    monitorType = "",
                    scene = currentMode,
                    profile = JsonConvert.SerializeObject(model),
                    userMode = userMode
                });
                LogHelper.Info("上传配置 profile：" + JsonConvert.SerializeObject(model));
                LogHelper.Info("userMode是" + userMode);
                // A non-200 code throws so that it is logged with the other failures; no error
                // leaves this method.
                if (response.code != 200)
                    throw new Exception(response.message);

                LogHelper.Info("配置已自动同步到云端");
            }
            catch (Exception ex)
            {
                LogHelper.Error("配置上传失败：" + ex.Message);
            }
        }

        private void Debounce(Func<Task> action, int delay = 1000)
        {
            // Cancelling the previous source stops only a pending delay; an action that has
            // already started runs to completion.
            _autoSaveCts?.Cancel();
            _autoSaveCts = new System.Threading.CancellationTokenSource();
            var token = _autoSaveCts.Token;

            // The action runs on a thread-pool thread, not the UI thread. Only
            // TaskCanceledException is caught, which is the expected outcome when a newer call
            // supersedes this one.
            Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(delay, token);
                    await action();
                }
                catch (TaskCanceledException)
                {
                    LogHelper.Info("Debounce任务已取消");
                }
            });
        }

        private void smallButton1_Click(object sender, EventArgs e)
        {
            // The flag is mirrored into ApiContext so that code outside the form sees the
            // minimized-to-tray state.
            issmall = true;
            Program.ApiContext.issmall = issmall;
            smallButton1.ResetVisualState();
            // 先改 ShowInTaskbar 和 WindowState 再 Hide：两者都会重建句柄，Mono 下会把已隐藏的窗口重新显示
            ShowInTaskbar = false; // 不显示在任务栏
            WindowState = FormWindowState.Minimized; // 最小化当前窗口
            Hide(); // 隐藏窗口
        }

        private void closeButton1_Click(object sender, EventArgs e)
        {
            // Unlike the exit menu item, this path kills the process without unsubscribing the SDK
            // callbacks or calling StopHook first.
            if (AppState.IsClose)
            {
              
                GuJianUpdateClass.execupdateappnocmd("taskkill.exe", new string[] { "/f", "/im", "Gaming Dock.exe" });
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("正在烧录固件请勿关闭。");
            }

        }
        /// <summary>
        /// Expects a non-null monitor. It prefers resolution, then active_resolution, and returns
        /// "N/A" when both are blank.
        /// </summary>
        public static string GetDisplayResolution(MonitorInfo m)
        {
            if (!string.IsNullOrWhiteSpace(m.resolution))
                return m.resolution;

            if (!string.IsNullOrWhiteSpace(m.active_resolution))
                return m.active_resolution;

            return "N/A";
        }

        public static string GetDisplayRefreshRate(MonitorInfo m)
        {
            int refreshRate = GetDisplayRefreshRateValue(m);
            // Stores the rate in AppState as a side effect, even when it is 0 and "N/A" is
            // returned.
            AppState.Refreshrate = refreshRate;

            if (refreshRate <= 0)
                return "N/A";

            return $"{refreshRate}Hz";
        }

        private static int GetDisplayRefreshRateValue(MonitorInfo m)
        {
            if (m == null)
                return 0;

            // A null monitor gives 0. Otherwise refreshrate is used when positive, falling back to
            // active_refreshrate, which may itself be 0.
            return m.refreshrate > 0 ? m.refreshrate : m.active_refreshrate;
        }

        private async Task<MonitorStatus> PollReadStatusAsync(string monitorId, int pollIntervalMs = 50, int timeoutMs = 2000)
        {
            // The stopwatch starts before the public-protocol setup, so the 400 ms wait below
            // counts against timeoutMs.
            var sw = System.Diagnostics.Stopwatch.StartNew();

            string raw = string.Empty;
            try
            {
                if (AppState.IsPublic)
                {
                    // On the public protocol, a failed write of 0x51=2 aborts at once with null,
                    // without polling.
                    if(!GartetroSdk.HkcMonitorSetWinVcpValue(monitorId,0x51,2)){

                        LogHelper.Warn("【公共协议】写0x51失败");
                        return null;
                    }
                    LogHelper.Info("【公共协议】已写入0x51，进入WinAbility模式");
                    await Task.Delay(400); // 等待显示器完成状态切换
                }
                // Each pass either returns a parsed status or waits pollIntervalMs and retries
                // until timeoutMs elapses, after which null is returned.
                while (sw.ElapsedMilliseconds < timeoutMs)
                {
                    try
                    {
                        if (AppState.IsPublic)
                        {
                            // =========================
                            // 公共协议（MONITOR_ABILITY）
                            // =========================
                            raw = GartetroSdk.GetMonitorWinAbility(monitorId);

                            if (string.IsNullOrWhiteSpace(raw))
                            {
                                LogHelper.Warn("【公共协议】raw为空");
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            LogHelper.Info("【公共协议】raw=" + raw);

                            // ⭐ 提取 vcp(...) 内容
                            int start = raw.IndexOf("vcp(");
                            // Takes the text between the first "vcp(" and the last ")". For
                            // example, "a vcp(0A 1B)" gives start=2 and end=11, so Substring(6, 5)
                            // yields "0A 1B".
                            int end = raw.LastIndexOf(")");

                            if (start < 0 || end < 0 || end <= start)
                            {
                                LogHelper.Warn("【公共协议】格式异常");
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            string vcpData = raw.Substring(start + 4, end - (start + 4));

                            LogHelper.Info("【公共协议】vcpData=" + vcpData);

                            // ⭐ split HEX
                            var parts = vcpData.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            LogHelper.Info($"【公共协议】长度={parts.Length}");

                            // 0x19 is 25 tokens; shorter replies are treated as incomplete and
                            // retried.
                            if (parts.Length < 0x19) // ⭐ 至少要25字节
                            {
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            // ⭐ HEX → byte[]
                            byte[] b = parts.Select(s => Convert.ToByte(s, 16)).ToArray();

                            LogHelper.Info("【公共协议】bytes=" + string.Join(",", b));

                            // ⭐ 解析
                            var status = MonitorParser.Parse(b);

                            LogHelper.Info("【公共协议】解析成功：" + JsonConvert.SerializeObject(status));

                            return status;
                        }
                        else
                        {
                            // =========================
                            // 私有协议
                            // =========================
                            raw = GartetroSdk.GetVcpStringValue(monitorId, 0x59);

                            if (string.IsNullOrWhiteSpace(raw))
                            {
                                LogHelper.Warn("【私有协议】raw为空");
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            LogHelper.Info("【私有协议】raw=" + raw);

                            var parts = raw.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                            LogHelper.Info($"【私有协议】长度={parts.Length}");

                            if (parts.Length < 0x11)
                            {
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            byte[] b = parts.Select(s => Convert.ToByte(s, 16)).ToArray();

                            LogHelper.Info("【私有协议】bytes=" + string.Join(",", b));

                            var status = MonitorParser.Parse(b);

                            LogHelper.Info("【私有协议】解析成功：" + JsonConvert.SerializeObject(status));

                            return status;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Warn("轮询异常：" + ex.Message);
                    }

                    // Only an iteration that threw reaches this delay, because every other path
                    // has already continued or returned.
                    await Task.Delay(pollIntervalMs);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("整体异常：" + ex.Message);
            }

            return null;
        }
    }
}
