/*
 * Part of the main form: it finds the attached monitors, picks one, reads its settings and
 * switches the visible feature page. Monitor detection and SDK reads run on worker threads, and
 * results are marshalled back to update labels, the combo box and the shared AppState that other
 * pages read. Per-monitor colour-temperature RGB values are kept in a JSON file next to the
 * executable, keyed by serial number. Each page switch sets currentText, marks one menu button and
 * shows one page: fixed controls are toggled, and user controls are added or removed by name.
 * While a feature page is open, a clone display topology leads either to a prompt or to a forced
 * switch to extend mode, guarded by Interlocked flags.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.Services;
using MilaZa.UserControls;
using JallaRo;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text.Json;
using JsonSerializer = System.Text.Json.JsonSerializer;
namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Runs once per form. The flag is set only after a monitor has been handled, so when no
        /// monitor is found a later call tries detection again.
        /// </summary>
        private async Task EnsureDisplayInitializedAsync()
        {
            if (_displayInitialized)
                return;

            // The SDK enumeration runs on the thread pool so the UI thread stays free. The merged
            // list is thrown away, and the tuple carries the original arrays.
            var result = await Task.Run(() =>
            {
                var m = GartetroSdk.GetMonitors();
                var n = GartetroSdk.GetMonitorNames();

                var list = m.ToList();
                Tools.MergeMonitorName(list, n.ToList());

                return (Monitors: m, Names: n);
            });

            monitors = result.Monitors;
            monitorNameInfos = result.Names;

            if (monitors == null || monitors.Length == 0)
            {
                MessageBox.Show("未检测到显示器");
                return;
            }

            var nameCount = new Dictionary<string, int>();

            // Builds display names: trim, drop newlines and NUL characters, cut to 11 characters,
            // then number repeats. Three monitors that all reduce to "ABCDEFGHIJK" become
            // "ABCDEFGHIJK", "ABCDEFGHIJK(2)" and "ABCDEFGHIJK(3)". Cutting happens before
            // counting, so names that differ only after the 11th character count as repeats.
            reComboBox1.Items = monitors.Select(m =>
            {
                string name = m.name.Trim()
                    .Replace("\n", "")
                    .Replace("\0", "");

                if (name.Length > 11)
                    name = name.Substring(0, 11);

                if (!nameCount.ContainsKey(name))
                    nameCount[name] = 0;

                nameCount[name]++;

                if (nameCount[name] > 1)
                    return $"{name}({nameCount[name]})";
                else
                    return name;
            }).ToArray();

            // A non-empty saved selection overrides the id held in AppState, so the choice from
            // the last session wins at startup.
            var currentDisplayId = AppState.CurrentDisplayId;
            var savedMonitorId = Tools.LoadSelectedMonitorId();
            if (!string.IsNullOrEmpty(savedMonitorId))
            {
                currentDisplayId = savedMonitorId;
            }

            SelectMonitorById(currentDisplayId, false);

            // Clamps the index so the array lookup below cannot go out of range; an unknown id
            // falls back to the first monitor.
            if (_lastValidIndex < 0 || _lastValidIndex >= monitors.Length)
                _lastValidIndex = 0;

            var monitor = monitors[_lastValidIndex];
            // A monitor whose ishkc is not 1 is marked initialized without being applied. AppState
            // therefore keeps its previous values, and the load step is skipped.
            if (monitor?.ishkc != 1)
            {
                LogHelper.Warn($"[显示器初始化] 当前选中非HKC显示器，跳过后续等待、能力读取和页面刷新 monitorId={monitor?.id}, name={monitor?.name}");
                _displayInitialized = true;
                return;
            }

            // The order matters: applying sets monitorId and AppState, which the page load then
            // reads.
            await ApplyMonitorAsync(monitor);
            await GARTETROMain_LoadAsync();
            _displayInitialized = true;
        }

        /// <summary>
        /// Publishes the monitor's identity to the form fields and AppState before the ishkc check,
        /// so even a skipped monitor becomes the current one. Labels and MonitorIndex use
        /// _lastValidIndex, so the caller must have set it to this monitor's position.
        /// </summary>
        private async Task ApplyMonitorAsync(MonitorInfo monitor)
        {
            if (monitor == null)
            {
                LogHelper.Warn("[显示器应用] monitor为空，跳过");
                return;
            }

            monitorId = monitor.id;

            _currentMonitorId = monitor.id;
            AppState.CurrentDisplayId = monitor.id;
            AppState.SN = monitor.sn;
            AppState.MonitorName = monitor.name;
            AppState.MonitorIndex = _lastValidIndex;
            AppState.MonitorInfo = monitor;

            if (monitor.ishkc != 1)
            {
                LogHelper.Warn($"[显示器应用] 当前选中非HKC显示器，跳过能力读取、VCP读取和UI刷新 monitorId={monitor.id}, name={monitor.name}");
                return;
            }

            // The local variable has the same name as the field. The log line and InitColorTempUI
            // read the field through "this.", not the value returned here.
            var monitorAbility = await GetOrLoadMonitorAbilityAsync(monitorId);
            ApplyMonitorAbility(monitorAbility);
            LogHelper.Info("第一次记录能力" + JsonConvert.SerializeObject(this.monitorAbility));
            InitColorTempUI(monitorId, this.monitorAbility);

            InitSupportedSceneModes();
            label3.Text = GetDisplayRefreshRate(monitors[_lastValidIndex]);
            label5.Text = GetDisplayResolution(monitors[_lastValidIndex]);


            // VCP code 0x26 is read off the UI thread. A result of -1 is treated as a failed read
            // and leaves label1 and publicModeCode unchanged.
            int mode = await Task.Run(() => GartetroSdk.GetVcpValue(monitorId, 0x26));

            if (mode != -1)
            {
                label1.Text = Tools.UnifiedMappingHelper.GetKey("DisplayModel", mode);
                publicModeCode = mode;
            }
        }
        /// <summary>
        /// Rebuilds AppState.SceneModes from scratch in the enumeration order of
        /// Tools.GetSceneModes. Ids start at 1, and each key becomes the byte command. A key
        /// outside 0–255 makes Convert.ToByte throw and leaves the list partly filled.
        /// </summary>
        private void InitSupportedSceneModes()
        {
            AppState.SceneModes.Clear();

            var modes = Tools.GetSceneModes();

            for (int i = 0; i < modes.Count; i++)
            {
                AppState.SceneModes.Add(new QingJingModel
                {
                    Id = i + 1,
                    name = modes.ElementAt(i).Value,
                    zhiling = Convert.ToByte(modes.ElementAt(i).Key)
                });
            }
        }
        /// <summary>
        /// _isRefreshing is a plain flag checked on the UI thread. A second call that arrives while
        /// the first is awaiting returns at once instead of queueing.
        /// </summary>
        private async Task LoadSceneModeAsync(bool showLoading = true)
        {
            if (_isRefreshing)
            {
                LogHelper.Info("LoadSceneModeAsync: 正在刷新中，跳过本次请求");
                return;
            }

            _isRefreshing = true;
            if (showLoading)
                CenterFormClass.ShowCentered("情景模式加载中...", this);
            try
            {
                // The VCP read happens on a worker thread, and Invoke brings the label and
                // selection updates back to the UI thread. The UI thread is free during the await,
                // so Invoke can run.
                await Task.Run(() =>
    {
        int currentSceneMode = GartetroSdk.GetVcpValue(monitorId, 0x26);


        Invoke(new Action(() =>
        {
            if (currentSceneMode != -1)
            {
                publicModeCode = currentSceneMode;

                string modeName = Tools.UnifiedMappingHelper.GetKey("DisplayModel", currentSceneMode);

                label1.Text = modeName;

                getmoshi(modeName, true);

                SetSelectedModeLabel(currentSceneMode);
            }
            else
            {
                // A failed read (-1) falls back to the standard-mode name and selection 1, the
                // same fallback the catch block uses.
                label1.Text = "标准模式";
                getmoshi("标准模式", true);
                SetSelectedModeLabel(1);
            }
        }));
    });

                // The worker only hops back through Invoke, so InitMonitorUI runs on the UI thread
                // after the scene mode has been set.
                await Task.Run(() =>
                {
                    Invoke(new Action(() =>
                    {
                        InitMonitorUI(this, AppState.MonitorAbility);
                    }));
                });

                await RefreshUiAsync();
            }
            catch (Exception ex)
            {
                LogHelper.Error("异步加载情景模式失败: " + ex.Message);

                label1.Text = "标准模式";
                getmoshi("标准模式", true);
                SetSelectedModeLabel(1);
            }
            finally
            {
                // The finally block resets the guard even on failure; otherwise every later
                // scene-mode load would be skipped.
                _isRefreshing = false;
                if (showLoading)
                    CenterFormClass.CloseLoading();
            }
        }

        /// <summary>
        /// Makes up to three attempts. An empty string, "{}" and "[]" count as failures. The 500 ms
        /// wait follows every failure, the last one included, so a total failure returns null after
        /// about 1.5 s of waiting. The SDK call itself runs on the caller's thread.
        /// </summary>
        async Task<string?> RetryGetMonitorAbility(string monitorId)
        {
            const int maxRetry = 3;
            const int delay = 500;

            for (int i = 0; i < maxRetry; i++)
            {
                string result = GartetroSdk.GetMonitorAbility(monitorId);

                if (!string.IsNullOrEmpty(result)
                    && result != "{}"
                    && result != "[]")
                {
                    LogHelper.Info($"[获取显示器能力] 第{i + 1}次尝试成功");
                    return result;
                }

                LogHelper.Warn($"[获取显示器能力] 第{i + 1}次尝试失败，等待{delay}ms 后重试...");
                await Task.Delay(delay);
            }

            LogHelper.Error($"[获取显示器能力] 已重试{maxRetry}次，全部失败");
            return null;
        }

        /// <summary>
        /// Looks up Monitors[key].ColorTemperatures[hex] in the settings file. The hex key is
        /// colorTemp in at least two upper-case digits: 5 gives "05", 0x1A gives "1A", 256 gives
        /// "100". Returns null when the file or entry is missing, when any channel is outside
        /// 0–100, or when reading or parsing fails; failures are logged, not thrown.
        /// </summary>
        private (int Red, int Green, int Blue)? LoadColorTempValues(int colorTemp)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ColorTempSettings.json");


            if (File.Exists(filePath))
            {
                try
                {
                    string json = File.ReadAllText(filePath);
                    var state = JsonSerializer.Deserialize<ColorTempSettingsState>(json);
                    string monitorKey = ResolveColorTempSettingsMonitorKey();
                    if (state?.Monitors != null
                        && state.Monitors.TryGetValue(monitorKey, out var monitorSettings)
                        && monitorSettings.ColorTemperatures != null
                        && monitorSettings.ColorTemperatures.TryGetValue(colorTemp.ToString("X2"), out var rgbSettings))
                    {
                        if (!IsValidColorRgb(rgbSettings.Red) || !IsValidColorRgb(rgbSettings.Green) || !IsValidColorRgb(rgbSettings.Blue))
                        {
                            LogHelper.Warn($"[色温] JSON中的RGB超出范围，忽略：{monitorKey}, colorTemp=0x{colorTemp:X2}, rgb={rgbSettings.Red}/{rgbSettings.Green}/{rgbSettings.Blue}");
                            return null;
                        }

                        LogHelper.Info($"[色温] 从JSON读取成功：{monitorKey}, colorTemp=0x{colorTemp:X2} -> R:{rgbSettings.Red}, G:{rgbSettings.Green}, B:{rgbSettings.Blue}");
                        return (rgbSettings.Red, rgbSettings.Green, rgbSettings.Blue);
                    }

                    LogHelper.Info($"[色温] JSON中未找到当前色温RGB：monitorKey={monitorKey}, colorTemp=0x{colorTemp:X2}");
                }
                catch (Exception ex)
                {
                    LogHelper.Error("[色温] 读取JSON失败：" + ex.Message);
                }
            }

            return null;
        }


        /// <summary>
        /// Checks the values before touching the file, so out-of-range RGB never reaches disk. The
        /// whole file is read, one entry is changed, and the whole file is written back.
        /// </summary>
        private void SaveColorTempValues(int colorTemp, int red, int green, int blue)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ColorTempSettings.json");

            try
            {
                if (!IsValidColorRgb(red) || !IsValidColorRgb(green) || !IsValidColorRgb(blue))
                {
                    LogHelper.Warn($"[色温] RGB超出范围，跳过保存：colorTemp=0x{colorTemp:X2}, rgb={red}/{green}/{blue}");
                    return;
                }

                ColorTempSettingsState state = null;
                if (File.Exists(filePath))
                {
                    string readJson = File.ReadAllText(filePath);
                    try
                    {
                        // A JsonException, or a file that deserializes to null, leads to a fresh
                        // state. Saving then replaces every monitor's stored values with this one
                        // entry. Other read errors fall to the outer catch, and nothing is
                        // written.
                        state = JsonSerializer.Deserialize<ColorTempSettingsState>(readJson);
                    }
                    catch (System.Text.Json.JsonException)
                    {
                        // 文件损坏：下面按新文件重建
                    }
                }

                if (state == null)
                {
                    state = new ColorTempSettingsState();
                }

                string monitorKey = ResolveColorTempSettingsMonitorKey();
                if (!state.Monitors.TryGetValue(monitorKey, out var monitorSettings))
                {
                    monitorSettings = new ColorTempMonitorSettings();
                    state.Monitors[monitorKey] = monitorSettings;
                }

                // The entry for this colour temperature is replaced, not merged. UpdatedAt uses
                // the round-trip "O" format, which keeps the offset.
                monitorSettings.ColorTemperatures[colorTemp.ToString("X2")] = new ColorTempRgbSettings
                {
                    Red = red,
                    Green = green,
                    Blue = blue,
                    UpdatedAt = DateTimeOffset.Now.ToString("O")
                };

                string writeJson = JsonSerializer.Serialize(state, new JsonSerializerOptions { WriteIndented = true });
                File.WriteAllText(filePath, writeJson);

                LogHelper.Info($"[色温] 已保存到JSON：monitorKey={monitorKey}, colorTemp=0x{colorTemp:X2}, rgb={red}/{green}/{blue}");

            }
            catch (Exception exception)
            {
                LogHelper.Error("[色温] 保存文件失败：" + exception.Message);
            }
        }

        /// <summary>
        /// The serial number is preferred, then monitorId, then "unknown". Monitors with neither
        /// share one entry. The key follows whichever monitor ApplyMonitorAsync applied last.
        /// </summary>
        private string ResolveColorTempSettingsMonitorKey()
        {
            if (!string.IsNullOrWhiteSpace(AppState.SN))
            {
                return AppState.SN.Trim();
            }

            if (!string.IsNullOrWhiteSpace(monitorId))
            {
                return monitorId.Trim();
            }

            return "unknown";
        }

        /// <summary>
        /// The range is 0–100 inclusive: 100 passes and 101 fails, so values on a 0–255 scale are
        /// rejected above 100.
        /// </summary>
        private static bool IsValidColorRgb(int value)
        {
            return value >= 0 && value <= 100;
        }

        /// <summary>
        /// Hides every other page before showing the scene-mode controls. Running this between
        /// Begin/EndPageSwitch means only the final state is painted. The finally block turns
        /// redraw back on even if a toggle throws.
        /// </summary>
        private void ShowSceneModePage()
        {
            BeginPageSwitch();
            try
            {
                currentText = "情景模式";
                menuButton1.IsSelected = true;
                menuButton2.IsSelected = false;
                menuButton3.IsSelected = false;
                menuButton4.IsSelected = false;
                menuButton5.IsSelected = false;
                menuButton6.IsSelected = false;
                menuButton7.IsSelected = false;
                qingjingmoshiteshu(false);
                youxifuzhu(false);
                zidongpipei(false);
                qitashezhi(false);
                kuaijiejian(false);
                oledshezhi(false);
                ruanjianshezhi(false);
                zhuomianfenqushezhi(false);
                qingjingmoshi(true);
            }
            finally
            {
                EndPageSwitch();
            }
        }

        /// <summary>
        /// WM_SETREDRAW 0 stops the window from painting; it is sent only when a handle exists,
        /// because reading Handle would create one. Each call must be paired with EndPageSwitch.
        /// Redraw is not counted, so an inner pair turns painting back on early.
        /// </summary>
        private void BeginPageSwitch()
        {
            if (IsHandleCreated)
            {
                SendMessage(Handle, WM_SETREDRAW, 0, 0);
            }

            SuspendLayout();
        }

        /// <summary>
        /// ResumeLayout(true) runs the postponed layout first. Re-enabling redraw does not repaint
        /// by itself, so Invalidate(true) marks the form and its children dirty, and Update paints
        /// them right away.
        /// </summary>
        private void EndPageSwitch()
        {
            ResumeLayout(true);

            if (IsHandleCreated)
            {
                SendMessage(Handle, WM_SETREDRAW, 1, 0);
            }

            Invalidate(true);
            Update();
        }

        /// <summary>
        /// Acts only on the four listed page names, compared ordinally and exactly. Any other page
        /// returns without checking the topology.
        /// </summary>
        private async Task PromptExtendModeForPageIfNeededAsync(string pageName, string source = null)
        {
            if (!string.Equals(pageName, "情景模式", StringComparison.Ordinal) &&
                !string.Equals(pageName, "游戏辅助", StringComparison.Ordinal) &&
                !string.Equals(pageName, "其他设置", StringComparison.Ordinal) &&
                !string.Equals(pageName, "桌面分区-PIP/PBP", StringComparison.Ordinal))
            {
                return;
            }

            // A second call while one is running is dropped, not queued, so no two dialogs or
            // switches overlap.
            if (Interlocked.Exchange(ref _displayModePromptBusy, 1) == 1)
            {
                return;
            }

            try
            {
                LogHelper.Info($"[页面入口] page={pageName}, source={source ?? "unknown"}, currentText={currentText}");
                var topology = WindowsDisplayTopologyService.GetCurrentTopology();
                LogHelper.Info($"[页面级扩展模式提示] page={pageName}, source={source ?? "unknown"}, topology={topology}");
                // Leaving clone mode clears the record of prompted pages, so a later return to
                // clone mode prompts again.
                if (topology != WindowsDisplayTopology.Clone)
                {
                    _displayModePromptedPages.Clear();
                    return;
                }

                if (_displayModePromptedPages.Contains(pageName))
                {
                    LogHelper.Info($"[页面级扩展模式提示] page={pageName}, source={source ?? "unknown"} 已提示过，跳过重复弹窗");
                    return;
                }

                // Pages other than scene mode switch straight away with no dialog. The page is
                // recorded before the switch, so a failed switch is not retried on the next visit.
                if (!string.Equals(pageName, "情景模式", StringComparison.Ordinal))
                {
                    LogHelper.Info($"[页面级扩展模式提示] page={pageName}, source={source ?? "unknown"} 检测到复制模式，直接切换扩展模式");
                    _displayModePromptedPages.Add(pageName);
                    var autoSwitched = await WindowsDisplayTopologyService.SwitchToExtendModeAsync(8000, 300);
                    if (autoSwitched)
                    {
                        _displayModePromptedPages.Clear();
                        QueueRefreshAfterDisplayModeSwitch(pageName);
                    }
                    return;
                }

                var result = UiDialogHelper.ShowMessage(
                    this,
                    "检测到您当前处于“显示复制模式”，该模式可能会限制显示器的高级功能并导致操作延迟。为了给您提供丝滑的体验，建议您切换至“显示扩展模式”，或者点击下方的【确定】按钮一键切换。",
                    "提示",
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Information);

                // DialogResult.None returns without recording the page, so the prompt can appear
                // again. Cancel records it, so this page is not asked again while clone mode
                // lasts.
                if (result == DialogResult.None)
                {
                    return;
                }

                _displayModePromptedPages.Add(pageName);

                if (result != DialogResult.OK)
                {
                    return;
                }

                var switched = await WindowsDisplayTopologyService.SwitchToExtendModeAsync(8000, 300);
                // A successful switch clears the record and queues a topology refresh, so the page
                // reloads against the new layout.
                if (switched)
                {
                    _displayModePromptedPages.Clear();
                    QueueRefreshAfterDisplayModeSwitch(pageName);
                }
            }
            finally
            {
                Interlocked.Exchange(ref _displayModePromptBusy, 0);
            }
        }
        /// <summary>
        /// Uses currentText, so it must be called after a page switch has set it.
        /// </summary>
        private Task PromptExtendModeForCurrentFeaturePageIfNeededAsync(string source = null)
        {
            return PromptExtendModeForPageIfNeededAsync(currentText, source);
        }

        /// <summary>
        /// Lets other controls trigger the check for a page they name, whatever page is currently
        /// shown.
        /// </summary>
        internal Task PromptExtendModeForSpecificFeatureAsync(string pageName, string source = null)
        {
            return PromptExtendModeForPageIfNeededAsync(pageName, source);
        }
        /// <summary>
        /// Has its own busy flag, separate from the prompt flag. It forces extend mode after the
        /// wait without first checking whether the topology is clone.
        /// </summary>
        internal async Task HandlePipModeSwitchWithOverlayAsync(string source = null, int delayMs = 12000)
        {
            if (Interlocked.Exchange(ref _pipExtendSwitchBusy, 1) == 1)
            {
                LogHelper.Info("[PIP切换扩展模式] 已有流程在执行，跳过重复请求 source=" + (source ?? "unknown"));
                return;
            }

            bool overlayShown = false;
            try
            {
                LogHelper.Info($"[PIP切换扩展模式] 开始处理 source={source ?? "unknown"}, delay={delayMs}ms, currentPage={currentText}");
                CenterFormClass.ShowCentered("模式切换中...", this);
                overlayShown = true;
                // Yielding lets the overlay paint before the long wait; the wait is 12 s by
                // default.
                await Task.Yield();
                await Task.Delay(delayMs);

                var switched = await WindowsDisplayTopologyService.SwitchToExtendModeAsync(8000, 300);
                LogHelper.Info($"[PIP切换扩展模式] 强制切换扩展模式结果 switched={switched}, source={source ?? "unknown"}");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"[PIP切换扩展模式] 处理异常 source={source ?? "unknown"}, error={ex}");
            }
            finally
            {
                // Cleanup always runs. The overlay is closed only if it was shown, and the current
                // page is refreshed even when the switch failed.
                if (overlayShown)
                {
                    CenterFormClass.CloseLoading();
                }

                // The refresh has its own try, so a refresh error cannot skip resetting the flag.
                // The flag is cleared last, so requests made during the refresh are still dropped.
                try
                {
                    await RefreshCurrentPageAfterMonitorChangeAsync(currentText);
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"[PIP切换扩展模式] 刷新当前页失败 currentPage={currentText}, error={ex}");
                }

                Interlocked.Exchange(ref _pipExtendSwitchBusy, 0);
            }
        }

        /// <summary>
        /// Passes the switch on as a topology change with reason "DisplayModeSwitch".
        /// </summary>
        private void QueueRefreshAfterDisplayModeSwitch(string pageName)
        {
            LogHelper.Info("[页面级扩展模式提示] 扩展模式切换成功，触发显示器拓扑刷新 page=" + pageName + ", currentText=" + currentText);
            QueueMonitorTopologyChanged("DisplayModeSwitch", null, 200);
        }

        /// <summary>
        /// The page is shown synchronously first, so the user sees it while scene data loads. If
        /// loading fails, RefreshSceneModeUI redraws from what is already held.
        /// </summary>
        private async void menuButton1_Click(object sender, EventArgs e)
        {
            ShowSceneModePage();

            try
            {
                await LoadSceneModeAsync();
            }
            catch (Exception ex)
            {
                LogHelper.Error("menuButton1_Click 加载失败: " + ex.Message);

                RefreshSceneModeUI();
            }

            // The prompt comes after loading, so any dialog appears over a filled page.
            await PromptExtendModeForPageIfNeededAsync("情景模式", "menuButton1_Click");
            // This only ever sets isAutoBackup to true; a value other than "1" leaves the current
            // value alone.
            if (ConfigurationManager.AppSettings["AutoBackup"] == "1")
            {
                isAutoBackup = true;
            }



        }
        /// <summary>
        /// Clicking the page that is already shown does nothing, which avoids a second rebuild and
        /// a second loading overlay.
        /// </summary>
        private async void menuButton2_Click(object sender, EventArgs e)
        {
            if (menuButton2.IsSelected && currentText == "游戏辅助")
            {
                return;
            }

            CenterFormClass.ShowCentered("加载中...", this);
            // Yielding lets the loading overlay paint before the synchronous control building
            // below blocks the UI thread.
            await Task.Yield();
            _pendingPageLoadTask = Task.CompletedTask;
            BeginPageSwitch();
            try
            {


                currentText = "游戏辅助";
                menuButton1.IsSelected = false;
                menuButton2.IsSelected = true;
                menuButton3.IsSelected = false;
                menuButton4.IsSelected = false;
                menuButton5.IsSelected = false;
                menuButton6.IsSelected = false;
                menuButton7.IsSelected = false;
                qingjingmoshi(false);
                qingjingmoshiteshu(false);
                youxifuzhu(true);
                zidongpipei(false);
                qitashezhi(false);
                kuaijiejian(false);
                oledshezhi(false);
                ruanjianshezhi(false);
                zhuomianfenqushezhi(false);


            }
            finally
            {
                EndPageSwitch();
            }

            // After a short pause the visible game-assist page is refreshed, then the topology
            // check runs. The finally block closes the overlay even if either step throws.
            try
            {
                await Task.Delay(50);
                await RefreshVisibleGameAssistPageAsync();
                await PromptExtendModeForPageIfNeededAsync("游戏辅助", "menuButton2_Click");
            }
            finally
            {
                CenterFormClass.CloseLoading();
            }
        }
        /// <summary>
        /// Showing adds the head and the DisplaySet page only if a control with that name does not
        /// already exist anywhere in the tree. Hiding removes them by name, so each new visit
        /// builds fresh instances and keeps no state from the old ones.
        /// </summary>
        private void youxifuzhu(bool status)
        {
            if (status)
            {
                if (this.Controls.Find("GameHelpHead", true).Length == 0)
                {
                    GameHelpHead newHead = new GameHelpHead();
                    newHead.Name = "GameHelpHead";

                    // 设置新用户控件的位置
                    int targetX = 0;
                    int targetY = 113;


                    newHead.Location = new System.Drawing.Point(targetX, targetY);

                    // 设置按钮选中状态
                    var btn = newHead.Controls.Find("tiButton2", true)[0] as TiButton;
                    btn.IsSelectesd = true;

                    this.Controls.Add(newHead);
                    // Keeps pictureBox18 above the newly added head.
                    pictureBox18.BringToFront();
                }
                if (this.Controls.Find("DisplaySet", true).Length == 0)
                {
                    DisplaySet newPage2 = new DisplaySet();
                    newPage2.Name = "DisplaySet";
                    newPage2.Location = new System.Drawing.Point(270, 198);
                    this.Controls.Add(newPage2);
                    _pendingPageLoadTask = Task.CompletedTask;
                }
                else
                {
                    Control page2 = this.Controls.Find("DisplaySet", true).FirstOrDefault();

                    _pendingPageLoadTask = Task.CompletedTask;
                }
            }
            else
            {
                this.Controls.RemoveByKey("GameHelpHead");
                this.Controls.RemoveByKey("DisplaySet");
                // Also removes the sub-pages this section can swap in, so none is left behind when
                // another page opens.
                this.Controls.RemoveByKey("TimeSet");

                this.Controls.RemoveByKey("ZhunXingSet");
                this.Controls.RemoveByKey("JuJiSet");
                this.Controls.RemoveByKey("FenWeiDengSet");

            }
        }
        /// <summary>
        /// Toggles the fixed scene-mode controls. reButton3 and reButton4 stay hidden here in both
        /// states; only qingjingmoshiteshu shows them.
        /// </summary>
        private void qingjingmoshi(bool status)
        {

            this.pictureBox3.Visible = status;
            this.tiButton1.Visible = status;
            this.tiButton2.Visible = status;
            this.tiButton3.Visible = status;
            this.tiButton4.Visible = status;
            this.tiButton5.Visible = status;
            this.reButton3.Visible = false;
            this.reButton4.Visible = false;
            this.panel5.Visible = status;
            this.panel8.Visible = status;
            this.panel9.Visible = status;
            this.panel11.Visible = status;
            this.reButton1.Visible = status;

        }
        /// <summary>
        /// panel13 is hidden in both states; the other controls follow status.
        /// </summary>
        private void qingjingmoshiteshu(bool status)
        {
            this.panel4.Visible = status;
            this.panelXiuXian.Visible = status;
            this.panelChuangZuo.Visible = status;
            this.panel13.Visible = false;
            this.reButton3.Visible = status;
            this.reButton4.Visible = status;
        }
        /// <summary>
        /// Unlike menuButton2_Click, this switches without suspending redraw, without a loading
        /// overlay and without the topology check, so the change may be painted in steps.
        /// </summary>
        private void menuButton3_Click(object sender, EventArgs e)
        {
            this.currentText = "自动匹配";
            this.menuButton1.IsSelected = false;
            this.menuButton2.IsSelected = false;
            this.menuButton3.IsSelected = true;
            this.menuButton4.IsSelected = false;
            this.menuButton5.IsSelected = false;
            this.menuButton6.IsSelected = false;
            this.menuButton7.IsSelected = false;
            this.qingjingmoshi(false);
            this.qingjingmoshiteshu(false);
            this.youxifuzhu(false);
            this.zidongpipei(true);
            this.qitashezhi(false);
            this.kuaijiejian(false);
            this.oledshezhi(false);
            this.ruanjianshezhi(false);
            this.zhuomianfenqushezhi(false);

        }
        /// <summary>
        /// Follows the same pattern as youxifuzhu: the head at (0,113) with tiButton2 selected, the
        /// page at (270,198), both created only if absent and removed by name on hide.
        /// </summary>
        private void zidongpipei(bool status)
        {
            if (status)
            {
                if (this.Controls.Find("ZiDongPiPeiHead", true).Length == 0)
                {
                    ZiDongPiPeiHead newHead = new ZiDongPiPeiHead();
                    newHead.Name = "ZiDongPiPeiHead";


                    // 设置按钮选中状态
                    var btn = newHead.Controls.Find("tiButton2", true)[0] as TiButton;
                    btn.IsSelectesd = true;

                    // 设置新用户控件的位置
                    newHead.Location = new System.Drawing.Point(0, 113);

                    // 添加控件
                    this.Controls.Add(newHead);
                }
                if (this.Controls.Find("ZiDongPiPei", true).Length == 0)
                {
                    ZiDongPiPei newPage2 = new ZiDongPiPei();
                    newPage2.Name = "ZiDongPiPei";
                    // 设置新用户控件的位置
                    newPage2.Location = new System.Drawing.Point(270, 198);

                    // 添加控件
                    this.Controls.Add(newPage2);
                }
            }
            else
            {
                this.Controls.RemoveByKey("ZiDongPiPeiHead");
                this.Controls.RemoveByKey("ZiDongPiPei");
            }
        }
        /// <summary>
        /// Switches to the desktop-partition page. The currentText set here is compared exactly by
        /// the topology check, which lists only "桌面分区-PIP/PBP".
        /// </summary>
        private void menuButton4_Click(object sender, EventArgs e)
        {
            this.currentText = "桌面分区";
            this.menuButton1.IsSelected = false;
            this.menuButton2.IsSelected = false;
            this.menuButton3.IsSelected = false;
            this.menuButton4.IsSelected = true;
            this.menuButton5.IsSelected = false;
            this.menuButton6.IsSelected = false;
            this.menuButton7.IsSelected = false;
            this.qingjingmoshi(false);
            this.qingjingmoshiteshu(false);
            this.youxifuzhu(false);
            this.zidongpipei(false);
            this.qitashezhi(false);
            this.kuaijiejian(false);
            this.oledshezhi(false);
            this.ruanjianshezhi(false);
            this.zhuomianfenqushezhi(true);

        }
        /// <summary>
        /// Hiding also removes the PipSet and KvmSet sub-pages, so a partition sub-page opened
        /// earlier does not stay on the form.
        /// </summary>
        private void zhuomianfenqushezhi(bool status)
        {
            if (status)
            {
                if (this.Controls.Find("ZhuoMianFenQuHead", true).Length == 0)
                {
                    ZhuoMianFenQuHead newHead = new ZhuoMianFenQuHead();
                    newHead.Name = "ZhuoMianFenQuHead";

                    // 设置按钮选中状态
                    var btn = newHead.Controls.Find("tiButton2", true)[0] as TiButton;
                    btn.IsSelectesd = true;

                    // 设置新用户控件的位置
                    newHead.Location = new System.Drawing.Point(0, 113);

                    // 添加控件
                    this.Controls.Add(newHead);
                }
                if (this.Controls.Find("ZhuoMianFenQuSet", true).Length == 0)
                {
                    ZhuoMianFenQuSet newPage2 = new ZhuoMianFenQuSet();
                    newPage2.Name = "ZhuoMianFenQuSet";

                    // 设置新用户控件的位置
                    newPage2.Location = new System.Drawing.Point(270, 198);

                    // 添加控件
                    this.Controls.Add(newPage2);
                }
            }
            else
            {
                this.Controls.RemoveByKey("ZhuoMianFenQuHead");
                this.Controls.RemoveByKey("PipSet");
                this.Controls.RemoveByKey("KvmSet");
                this.Controls.RemoveByKey("ZhuoMianFenQuSet");
            }
        }
        /// <summary>
        /// Switches to the shortcut page with no redraw suspension and no topology check.
        /// </summary>
        private void menuButton5_Click(object sender, EventArgs e)
        {
            this.currentText = "快捷键";
            this.menuButton1.IsSelected = false;
            this.menuButton2.IsSelected = false;
            this.menuButton3.IsSelected = false;
            this.menuButton4.IsSelected = false;
            this.menuButton5.IsSelected = true;
            this.menuButton6.IsSelected = false;
            this.menuButton7.IsSelected = false;
            this.qingjingmoshi(false);
            this.qingjingmoshiteshu(false);
            this.youxifuzhu(false);
            this.zidongpipei(false);
            this.qitashezhi(false);
            this.kuaijiejian(true);
            this.oledshezhi(false);
            this.ruanjianshezhi(false);
            this.zhuomianfenqushezhi(false);
        }
        /// <summary>
        /// Same create-if-absent and remove-by-name pattern, for the shortcut head and page.
        /// </summary>
        private void kuaijiejian(bool status)
        {
            if (status)
            {
                if (this.Controls.Find("KuaiJieJianHead", true).Length == 0)
                {
                    KuaiJieJianHead newHead = new KuaiJieJianHead();
                    newHead.Name = "KuaiJieJianHead";

                    // 设置按钮选中状态
                    var btn = newHead.Controls.Find("tiButton2", true)[0] as TiButton;
                    btn.IsSelectesd = true;

                    // 设置新用户控件的位置
                    newHead.Location = new System.Drawing.Point(0, 113);

                    // 添加控件
                    this.Controls.Add(newHead);
                }
                if (this.Controls.Find("KuaiJieJian", true).Length == 0)
                {
                    KuaiJieJian newPage2 = new KuaiJieJian();
                    newPage2.Name = "KuaiJieJian";
                    // 设置新用户控件的位置
                    newPage2.Location = new System.Drawing.Point(270, 198);

                    // 添加控件
                    this.Controls.Add(newPage2);
                }
            }
            else
            {
                this.Controls.RemoveByKey("KuaiJieJianHead");
                this.Controls.RemoveByKey("KuaiJieJian");
            }
        }
    }
}
