/*
 * Loads and refreshes the monitor-settings page of the main form: it builds the scene-mode list,
 * starts the SDK, subscribes to device events and fills every control from a status read back from
 * the monitor. BindToUI is the central step. It reads a MonitorStatus plus several live VCP
 * values, decides per control whether a support check or a conflict check should disable it, and
 * writes values into sliders, labels, combo boxes and gamma radio buttons. RefreshUiAsync wraps it
 * by locking the controls, waiting, polling for the status and unlocking in a finally block.
 * Colour-temperature RGB comes from the device, a saved file or the current slider values, in that
 * fallback chain.
 */
using MilaZa.Controls;
using MilaZa.Core;
using static MilaZa.Core.Tools;
using MilaZa.Models;
using Microsoft.Win32;
using JallaRo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using static System.Net.Mime.MediaTypeNames;
using static System.Net.WebRequestMethods;
using static System.Windows.Forms.AxHost;
using SystemBrushes = System.Drawing.SystemBrushes;

namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Startup order matters: the mode table and its UI are built first, then the SDK is
        /// initialised and hooked before the first RefreshUiAsync reads the device. Mode codes are
        /// not sequential and list order is not code order; for example "E-Book模式" has Code 11 but
        /// comes eighth, after Code 7. BuildSceneModeUI receives the list in this order.
        /// </summary>
        private async Task GARTETROMain_LoadAsync()
        {
            // ---------- 常量 ----------
            allModes = new List<SceneMode>
                {
                    new SceneMode { Code = 1,  Name = "标准模式",     Group = "标准模式", iscn = true },
                    new SceneMode { Code = 2,  Name = "FPS模式",     Group = "游戏模式", iscn = true },
                    new SceneMode { Code = 3,  Name = "RPG模式",     Group = "游戏模式", iscn = true },
                    new SceneMode { Code = 4,  Name = "RCG模式",     Group = "游戏模式", iscn = true },
                    new SceneMode { Code = 5,  Name = "电影模式",     Group = "休闲模式", iscn = true },
                    new SceneMode { Code = 6,  Name = "护眼模式",     Group = "休闲模式", iscn = true },
                    new SceneMode { Code = 7,  Name = "阅读模式",     Group = "休闲模式", iscn = true },
                    new SceneMode { Code = 11, Name = "E-Book模式",   Group = "休闲模式", iscn = true },
                    new SceneMode { Code = 21, Name = "黑白模式2.0",  Group = "休闲模式", iscn = true },
                    new SceneMode { Code = 23, Name = "暗房模式",     Group = "休闲模式", iscn = true },
                    new SceneMode { Code = 12, Name = "For Mac",      Group = "休闲模式", iscn = false },
                    new SceneMode { Code = 8,  Name = "DCI-P3",       Group = "创作模式", iscn = false },
                    new SceneMode { Code = 9,  Name = "sRGB",         Group = "创作模式", iscn = false },
                    new SceneMode { Code = 10, Name = "Adobe RGB",    Group = "创作模式", iscn = false },
                    new SceneMode { Code = 16, Name = "DICOM",        Group = "创作模式", iscn = false },
                    new SceneMode { Code = 17, Name = "Display-P3",   Group = "创作模式", iscn = false },
                    new SceneMode { Code = 13, Name = "BT.2020",      Group = "创作模式", iscn = false },
                    new SceneMode { Code = 14, Name = "ProPhoto RGB", Group = "创作模式", iscn = false },
                    new SceneMode { Code = 15, Name = "NTSC",         Group = "创作模式", iscn = false },
                    new SceneMode { Code = 22, Name = "CAD/CAM模式",  Group = "创作模式", iscn = false },
                    new SceneMode { Code = 24, Name = "编程模式",     Group = "创作模式", iscn = true },
                    new SceneMode { Code = 25, Name = "摄影(P3-D65)", Group = "创作模式", iscn = true },
                    new SceneMode { Code = 32, Name = "设计打印(P3-D50)",   Group = "创作模式", iscn = true },
                    new SceneMode { Code = 33, Name = "摄影2(P3-D65)", Group = "创作模式", iscn = true },
                    new SceneMode { Code = 34, Name = "电影(P3-DCI)", Group = "创作模式", iscn = true },
                    new SceneMode { Code = 35, Name = "电影(P3-D65)", Group = "创作模式", iscn = true },
                    new SceneMode { Code = 36, Name = "HDTV视频", Group = "创作模式", iscn = true },
                    new SceneMode { Code = 37, Name = "Rec.709", Group = "创作模式", iscn = false },
                    new SceneMode { Code = 38, Name = "Web(sRGB)", Group = "创作模式", iscn = false },
                    new SceneMode { Code = 18, Name = "用户模式一",   Group = "自定义模式", iscn = true },
                    new SceneMode { Code = 19, Name = "用户模式二",   Group = "自定义模式", iscn = true },
                    new SceneMode { Code = 20, Name = "用户模式三",   Group = "自定义模式", iscn = true }
                };

            BuildSceneModeUI(allModes);
            // Marks the mode given by publicModeCode as selected, right after the mode buttons
            // exist.
            SetSelectedModeLabel(publicModeCode);

            // ---------- SDK 初始化 ----------
            GartetroSdk.InitSdk();
            // The hook is started and the attribute-change handler is attached before the first
            // refresh awaits, so device notifications raised during that refresh are not missed.
            GartetroSdk.StartHook();

            // ---------- 绑定事件 ----------
            GartetroSdk.OnMonitorAttrChanged += GartetroSdk_OnMonitorAttrChanged;

            // The first status read and bind happen here, before _monitorService is created and
            // before the sliders are bound below.
            await RefreshUiAsync();
            // ---------- 初始化 MonitorService ----------
            _monitorService = new MonitorService(monitorId);

            // ---------- UI 控件初始化 ----------
            BindSlider(gradientSlider1, label8, 0x10, 10, 120);
            // Each call pairs a slider with the label that shows its value, plus three numbers
            // passed straight to BindSlider. They are listed as they stand.
            BindSlider(gradientSlider2, label11, 18, 10, 120);
            BindSlider(gradientSlider3, label13, 135, 1, 120);
            BindSlider(gradientSlider5, label19, 132, 10, 120);
            BindSlider(gradientSlider4, label21, 152, 1, 120);
            BindSlider(gradientSlider6, label29, 22, 10, 120);
            BindSlider(gradientSlider7, label31, 24, 10, 120);
            BindSlider(gradientSlider8, label32, 26, 10, 120);
            BindSlider(gradientSlider9, label34, 30, 10, 120);
            // Drops the always-on-top state once loading has reached this point.
            TopMost = false;
            #region 顶部菜单栏置底
            // Moves the four top menu buttons behind overlapping controls. tiButton2 is not sent
            // back.
            tiButton1.SendToBack();
            tiButton3.SendToBack();
            tiButton4.SendToBack();
            tiButton5.SendToBack();
            #endregion
            // Only the exact string "1" turns auto-backup on. A missing key reads as null, and any
            // other value leaves isAutoBackup unchanged rather than setting it to false.
            string autoBackup = System.Configuration.ConfigurationManager.AppSettings["AutoBackup"];
            if (autoBackup == "1") { isAutoBackup = true; }
            // ===== 事件订阅 =====
            UiEvents.OnRefreshUI += RefreshUI;

            // These subscriptions are added on every call of this method, so calling it twice
            // would attach each handler twice.
            GartetroSdk.OnMonitorChanged += MonitorChangedHandler;

            GartetroSdk.OnWindowChanged += MonitorOnWindowChanged;


        }

        #region 恢复默认参数
        /// <summary>
        /// Puts the picture controls back to their neutral values. Each slider write is followed by
        /// a manual label update, because the label text is set here rather than derived from the
        /// slider.
        /// </summary>
        private void ResetParameters()
        {
            // The flag is held for the whole batch of writes and cleared only at the end. BindToUI
            // uses the same flag while it fills controls.
            _isInitializing = true;

            //1. 系统配色 自定义
            reRadioButton1.IsChecked = false;
            // All six gamma buttons are unchecked first, so exactly one is checked after
            // reRadioButton1 is set below. In the non-special gamma map, reRadioButton1 stands for
            // "1.8".
            reRadioButton2.IsChecked = false;
            reRadioButton3.IsChecked = false;
            reRadioButton4.IsChecked = false;
            reRadioButton5.IsChecked = false;
            reRadioButton6.IsChecked = false;

            // 2. 亮度/对比度/清晰度 = 0
            gradientSlider1.Value = 0;
            label8.Text = gradientSlider1.Value.ToString();
            gradientSlider2.Value = 0;
            label11.Text = gradientSlider2.Value.ToString();
            gradientSlider3.Value = 0;
            label13.Text = gradientSlider3.Value.ToString();

            // 3. Gamma = 1.8
            reRadioButton1.IsChecked = true;

            // 4. 暗部增强 = 0
            gradientSlider4.Value = 0;
            label21.Text = gradientSlider4.Value.ToString();

            // 5. AMA、HDR、HDR效果、区域控光 = 关闭
            reComboBox3.SelectedIndex = 0;
            // Index 0 is treated as the "off" entry for these combo boxes, as the section comment
            // states.
            reComboBox4.SelectedIndex = 0;
            reComboBox5.SelectedIndex = 0;

            // 6. 饱和度 = 0
            gradientSlider5.Value = 0;
            label19.Text = gradientSlider5.Value.ToString();


            // 7. 蓝光调节、色温 = 关闭
            reComboBox2.SelectedIndex = 0;
            reComboBox9.SelectedIndex = 0;

            // 8. 色温画面调整 = 0
            gradientSlider6.Value = 0;
            label29.Text = gradientSlider6.Value.ToString();
            gradientSlider7.Value = 0;
            label31.Text = gradientSlider7.Value.ToString();
            gradientSlider8.Value = 0;
            label32.Text = gradientSlider8.Value.ToString();


            // gradientSlider9 (custom overdrive) and reComboBox5's companions are not reset here;
            // only the listed controls return to defaults.
            _isInitializing = false;
        }
        #endregion



        #region 初始化 
        /// <summary>
        /// Disables or re-enables a fixed set of controls directly, with no memory of each
        /// control's previous state. Re-enabling therefore turns every listed control on, even one
        /// that was off before.
        /// </summary>
        private void SetUiResettingBack(bool resetting)
        {
            // BeginInvoke queues the call on the UI thread and returns at once, so a caller on
            // another thread continues before the controls have actually changed.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetUiResettingBack(resetting)));
                return;
            }

            _isResetting = resetting;

            //// Slider
            gradientSlider1.Enabled = !resetting;
            gradientSlider2.Enabled = !resetting;
            gradientSlider3.Enabled = !resetting;
            gradientSlider4.Enabled = !resetting;
            gradientSlider5.Enabled = !resetting;

            //// ComboBox
            reComboBox9.Enabled = !resetting;
            modernComboBox2.Enabled = !resetting;

            //// RadioButton
            reRadioButton1.Enabled = !resetting;
            reRadioButton2.Enabled = !resetting;
            reRadioButton3.Enabled = !resetting;
            reRadioButton4.Enabled = !resetting;
            reRadioButton5.Enabled = !resetting;
            reRadioButton6.Enabled = !resetting;

            //// 按钮类（统一处理）
            tiButton1.Enabled = !resetting;
            tiButton2.Enabled = !resetting;
            tiButton3.Enabled = !resetting;
            tiButton4.Enabled = !resetting;
            tiButton5.Enabled = !resetting;

            menuButton1.Enabled = !resetting;
            menuButton2.Enabled = !resetting;
            menuButton3.Enabled = !resetting;
            menuButton4.Enabled = !resetting;
            menuButton5.Enabled = !resetting;
            menuButton6.Enabled = !resetting;
            menuButton7.Enabled = !resetting;


            reButton1.Enabled = !resetting;
        }
        /// <summary>
        /// Sets the shared _isResetting flag and lets UpdateControlEnabled recompute each control
        /// in the controls collection. The control's final state comes from that helper, not
        /// directly from the argument.
        /// </summary>
        private void SetUiResetting(bool resetting)
        {
            _isResetting = resetting;
            foreach (var c in controls)
            {
                UpdateControlEnabled(c);
            }
        }
        /// <summary>
        /// Disables a fixed control set while remembering each control's prior Enabled value in
        /// _enabledCache, then restores exactly those values. The cache doubles as the "currently
        /// disabled" marker: it is non-empty only between a disable call and the matching restore.
        /// </summary>
        private void SetUiResetting2(bool resetting)
        {
            // Marshals to the UI thread asynchronously, so _enabledCache is only touched on the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => SetUiResetting2(resetting)));
                return;
            }
            // 未开始却误调「恢复」：直接忽略（保险）
            if (!resetting && _enabledCache.Count == 0)
                return;
            // 已经在禁用状态，又要禁用 → 忽略
            if (resetting && _enabledCache.Count > 0)
                return;
            // The two guards above make the calls idempotent. A second disable would otherwise
            // overwrite the saved states with false, so a later restore would leave everything
            // disabled.
            _isResetting = resetting;

            // gradientSlider1 is not in this list, so brightness keeps whatever state BindToUI
            // gave it.
            var controls = new Control[]
            {
                gradientSlider2,
                gradientSlider3,
                gradientSlider4,
                gradientSlider5,

                reComboBox2, reComboBox3, reComboBox4, reComboBox5, reComboBox9,
                modernComboBox2,

                reRadioButton1, reRadioButton2, reRadioButton3, reRadioButton4, reRadioButton5, reRadioButton6,

                tiButton1, tiButton2, tiButton3, tiButton4, tiButton5,

                menuButton1, menuButton2, menuButton3, menuButton4,
                menuButton5, menuButton6, menuButton7,
                reButton1
            };

            if (resetting)
            {
                foreach (var c in controls)
                {
                    if (c == null) continue;

                    // Only the first saved value per control is kept, which preserves the state
                    // from before any disabling.
                    if (!_enabledCache.ContainsKey(c))
                    {
                        // Example: if reComboBox3 was already disabled by a conflict, false is
                        // cached here, and the restore puts it back to false rather than true.
                        _enabledCache[c] = c.Enabled;
                    }

                    c.Enabled = false;
                }
            }
            else
            {
                foreach (var c in controls)
                {
                    if (c == null) continue;

                    // A control with no cached entry is enabled as a fallback, shown by the line
                    // below.
                    if (_enabledCache.TryGetValue(c, out bool old))
                    {
                        c.Enabled = old;
                    }
                    else
                    {
                        c.Enabled = true; // 兜底
                    }


                }
                // Clearing the cache re-arms the guards: the next disable is accepted and a stray
                // restore is ignored.
                _enabledCache.Clear();
            }
        }
        /// <summary>
        /// Starts or restarts a 3-second watchdog. If the device has not answered by then, the
        /// resetting state is ended and a warning is shown.
        /// </summary>
        private void StartResetTimeout()
        {
            // 3 秒未出结果，强制退出恢复中
            if (_resetTimer == null)
            {
                // The timer and its Tick handler are created once and reused, so repeated calls
                // never stack extra handlers.
                _resetTimer = new System.Windows.Forms.Timer();
                _resetTimer.Interval = 3000;
                // A Windows Forms timer ticks on the UI thread, so the label and controls can be
                // changed here without Invoke. The timer stops itself, so the check runs once per
                // start.
                _resetTimer.Tick += (s, e) =>
                {
                    _resetTimer.Stop();
                    // If the reset already finished and cleared _isResetting, the tick does
                    // nothing.
                    if (_isResetting)
                    {
                        label33.Text = "设备响应较慢，参数可能未完全同步";
                        label33.ForeColor = System.Drawing.Color.Red;
                        SetUiResetting(false);
                    }
                };
            }

            // Stop then Start restarts the full 3000 ms countdown. Calling this again after 2 s
            // gives another 3 s from that moment.
            _resetTimer.Stop();
            _resetTimer.Start();
        }

        /// <summary>
        /// Fills every control from one MonitorStatus plus direct VCP reads. For each feature it
        /// combines a support check with a conflict check from Tools.CheckMutex, records the result
        /// in _businessDisabled and applies it through UpdateControlEnabled, then writes the value.
        /// </summary>
        private void BindToUI(MonitorStatus status)
        {

            // Both flags are raised before any control is written and lowered together near the
            // end of the method.
            _isInitializing = true;
            _isResetting = true;
            // Maps the device gamma code to the text key used to find a radio button. Example:
            // Gamma 5 gives "2.2", which is reRadioButton3 in the normal map. In the special map
            // "2.2" has no entry, so no button gets checked.
            var gammaMap = new Dictionary<int, string>
            {
                {1,"1"},{2,"2"},{3,"1.8"},{4,"2.0"},{5,"2.2"},{6,"2.4"},{7,"2.6"}
            };
            // With isSpecialGamma only two buttons are mapped, for codes 1 and 2. The other
            // buttons are never checked by the gamma step below.
            if (isSpecialGamma)
            {
                gammaRadioButtonMap = new Dictionary<string, ReRadioButton>
                {
                    ["1"] = reRadioButton1,
                    ["2"] = reRadioButton2,
                };
            }
            else
            {
                gammaRadioButtonMap = new Dictionary<string, ReRadioButton>
                {
                    ["1.8"] = reRadioButton1,
                    ["2.0"] = reRadioButton2,
                    ["2.2"] = reRadioButton3,
                    ["2.4"] = reRadioButton4,
                    ["2.6"] = reRadioButton5,
                };
            }

            // A null status shows an error box and returns before any control is written.
            if (status == null)
            {
                MessageBox.Show("获取用户情景模式失败！");
                return;
            }

            // ---------- 线程安全 ----------
            if (InvokeRequired)
            {
                // Re-runs the whole method on the UI thread and blocks until it finishes. The maps
                // above are rebuilt in that second call.
                Invoke(new Action(() => BindToUI(status)));
                return;
            }

            //控制禁用
            int curHDR = status.HDR;
            // These are live reads. A value of -1 is treated throughout as "not read", and each
            // conflict condition below excludes -1 so that a failed read never counts as a
            // conflict.
            int readDIC = GartetroSdk.GetVcpValue(monitorId, 0x1D);
            int curWindowsHDR = status.WindowsHDR;
            int curFreesync = status.FreeSync;
            int curSniperScope = status.SniperScope;
            int CurPIP = status.PIP;
            // The live PIP read replaces the value taken from status just above, so every later
            // PIP check uses the device value.
            CurPIP = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.PipMode); //pip 
            int curMPRT_FlickerBoost = status.MPRT_FlickerBoost; // FPS模式下获取闪灭速晰
            int CurAspectRatio = status.AspectRatio;
            // Brightness is locked if any one of these holds: the setting is unsupported, Windows
            // HDR is on, the DIC value disables it, or GuardEye reads exactly 1.
            bool isBrightnessSupported = VCPUtil.IsSettingSupported(0x10); // 亮度是否支持
            bool displayWindowsHDR = curWindowsHDR == 1;
            bool isDicDisabledBrightness = Tools.IsDicEnabled(readDIC);
            bool isLightnessDisabled = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.GuardEye) == 1; // 护目镜模式下亮度需要禁用

            bool allDisabled = !isBrightnessSupported || displayWindowsHDR || isDicDisabledBrightness || isLightnessDisabled;
            LogHelper.Info("亮度是否支持：" + isBrightnessSupported);
            LogHelper.Info("WindowsHDR值：" + displayWindowsHDR);
            LogHelper.Info("DIC值：" + readDIC);
            LogHelper.Info("DIC是否禁用亮度：" + isDicDisabledBrightness);
            LogHelper.Info("护目镜是否禁用亮度：" + isLightnessDisabled);
            // The disabled branch records the three brightness controls as business-disabled and
            // styles them grey. The enabled branch removes them and restores only the slider's
            // look.
            if (allDisabled)
            {
                AddBusinessDisabled(new Control[] { pictureBox4, label9, gradientSlider1 });
                Tools.SetControlToDisabledStyle(pictureBox4);
                Tools.SetControlToDisabledStyle(label9);
                Tools.SetControlToDisabledStyle(gradientSlider1);
            }
            else
            {
                RemoveBusinessDisabled(new Control[] { pictureBox4, label9, gradientSlider1 });
                huifu(gradientSlider1);
                Tools.SetControlToEnabledStyle(gradientSlider1);
            }

            // ---------- 基础数值 ----------
            gradientSlider1.Value = status.Brightness;
            label8.Text = status.Brightness.ToString();

            gradientSlider2.Value = status.Contrast;
            label11.Text = status.Contrast.ToString();

            gradientSlider3.Value = status.Clarity;
            label13.Text = status.Clarity.ToString();

            gradientSlider5.Value = status.Saturation;
            label19.Text = status.Saturation.ToString();

            // ---------- Gamma ----------
            foreach (var r in gammaRadioButtonMap.Values)
                r.IsChecked = false;
            // Every mapped button is unchecked first. If either lookup fails, the gamma group
            // stays fully unchecked instead of keeping a stale choice.
            if (gammaMap.TryGetValue(status.Gamma, out var gv) &&
                gammaRadioButtonMap.TryGetValue(gv, out var rb))
            {
                rb.IsChecked = true;
            }

            // ---------- 暗部增强 ----------
            bool isSupportDarkBoost = VCPUtil.IsSettingSupported(0x98);
            // Each pair is a condition and the reason text that gets logged when the check reports
            // a hit. Example: readDIC 2 and CurPIP 3 pass, but Windows HDR at 1 hits. The
            // FlickerBoost condition only applies while currentMode is "FPS模式".
            var darkBoostMutex = Tools.CheckMutex(
            (readDIC != -1 && readDIC != 2, "DIC/MPRT状态异常(0x1D=" + readDIC + ")"),
            (CurPIP != -1 && CurPIP != 3, "PIP/PBP未关闭(0x25=" + CurPIP + ")"),
            (curMPRT_FlickerBoost != -1 && curMPRT_FlickerBoost == 1 && currentMode == "FPS模式", "闪灭速晰开启(FPS模式下0x1F=1)"),
            (curWindowsHDR != -1 && curWindowsHDR == 1, "HDR状态异常(0x55=" + curWindowsHDR + ")"
            ));
            bool isDarkBoostDisabled = darkBoostMutex.IsHit;

            if (darkBoostMutex.IsHit)
            {
                LogHelper.Warn($"[互斥命中] Code=0x98 原因: {darkBoostMutex}");
            }

            // The slider goes into _businessDisabled and IsHui together, so UpdateControlEnabled
            // and the grey look stay in step.
            if (!isSupportDarkBoost || isDarkBoostDisabled)
            {
                _businessDisabled.Add(gradientSlider4);
                gradientSlider4.IsHui = true;
            }
            else
            {
                _businessDisabled.Remove(gradientSlider4);
                gradientSlider4.IsHui = false;
            }
            UpdateControlEnabled(gradientSlider4);
            // The raw DarkEnhance value goes through Tools.ConvertDarkBoost before display, so the
            // slider shows the converted number, not the device number.
            int barkboost = Tools.ConvertDarkBoost(status.DarkEnhance);
            gradientSlider4.Value = barkboost;
            label21.Text = barkboost.ToString();

            // ---------- 响应时间 ----------
            bool isOverdriveSupported = VCPUtil.IsSettingSupported(0x1C);
            // Overdrive is blocked by DIC not equal to 2, aspect ratio 7, or Windows HDR on. Each
            // check is skipped when its value is -1.
            var odMutex = Tools.CheckMutex(
            (readDIC != -1 && readDIC != 2, "MPRT未关闭(0x1D=" + readDIC + ")"),
            (CurAspectRatio != -1 && CurAspectRatio == 7, "图像比例异常(0x24=" + CurAspectRatio + ")"),
            (curWindowsHDR != -1 && curWindowsHDR == 1, "HDR状态异常(0x55=" + curWindowsHDR + ")")
                );
            bool odDisabled = odMutex.IsHit;
            if (odMutex.IsHit)
            {
                LogHelper.Warn($"[互斥命中] Code=0x1C 原因: {odMutex}");
            }
            if (!isOverdriveSupported || odDisabled)
            {
                _businessDisabled.Add(reComboBox3);
            }
            else
            {
                _businessDisabled.Remove(reComboBox3);
            }
            UpdateControlEnabled(reComboBox3);
            // The combo is filled only when a live 0x1C read succeeds, but the shown text comes
            // from status.OD. On a failed read, the combo and the layout below stay as they were.
            int curOD = GartetroSdk.GetVcpValue(monitorId, 0x1C);
            if (curOD != -1)
            {
                var odText = UnifiedMappingHelper.GetKey("ODTimeModel", status.OD);
                reComboBox3.SelectedText = odText;
                // 先收起、回原位，自定义时再下移：每次刷新都从原位算起
                gradientSlider9.Visible = false;
                label34.Visible = false;
                // Controls return to fixed base positions on every refresh before any shift.
                // Without this, each refresh in custom mode would push them another 20 px down.
                pictureBox12.Location = new Point(16, 181);
                pictureBox13.Location = new Point(16, 248);
                label23.Location = new Point(43, 182);
                label24.Location = new Point(43, 249);
                reComboBox4.Location = new Point(164, 173);
                reComboBox5.Location = new Point(164, 237);
                // "自定义" (custom) shows the custom overdrive slider with the live 0x1E value and
                // moves the controls below it down to make room.
                if (odText == "自定义")
                {
                    gradientSlider9.Visible = true;
                    label34.Visible = true;
                    var od = GartetroSdk.GetVcpValue(monitorId, 0x1E);
                    gradientSlider9.Value = od;
                    label34.Text = od.ToString();
                    // Example: pictureBox12 moves from y 181 to 201, and reComboBox4 from 173 to
                    // 193.
                    pictureBox12.Location = new Point(pictureBox12.Location.X, pictureBox12.Location.Y + 20);
                    pictureBox13.Location = new Point(pictureBox13.Location.X, pictureBox13.Location.Y + 20);
                    label23.Location = new Point(label23.Location.X, label23.Location.Y + 20);
                    label24.Location = new Point(label24.Location.X, label24.Location.Y + 20);
                    reComboBox4.Location = new Point(reComboBox4.Location.X, reComboBox4.Location.Y + 20);
                    reComboBox5.Location = new Point(reComboBox5.Location.X, reComboBox5.Location.Y + 20);

                }
            }

            // ---------- HDR ----------
            var hdrSupported = VCPUtil.IsSettingSupported(0x21);
            // hdr comes from status, while curWindowsHDR, also from status, is used elsewhere;
            // both test WindowsHDR == 1.
            var hdr = status.WindowsHDR == 1;
            // ---------- 可用性 ----------
            var hdrMutex = Tools.CheckMutex(
              (curSniperScope != -1 && curSniperScope == 2, "狙击镜开启(0x3A=2)"),
              (CurPIP != -1 && CurPIP != 3, "PIP/PBP未关闭(0x25=" + CurPIP + ")"),
              (hdr, "WINDOWS HDR模式打开")
              );
            // The HDR combo is blocked by sniper scope value 2, PIP not equal to 3, or Windows HDR
            // on. The hdr term has no -1 guard because it is already a bool.
            bool hdrDisabled = hdrMutex.IsHit;
            if (hdrMutex.IsHit)
            {
                LogHelper.Warn($"[互斥命中] Code=0x21 原因: {hdrMutex}");
            }
            if (!hdrSupported || hdrDisabled)
            {
                _businessDisabled.Add(reComboBox4);
            }
            else
            {
                _businessDisabled.Remove(reComboBox4);
            }
            UpdateControlEnabled(reComboBox4);
            // An HDR value of 0 is shown using mapping key 4 instead of key 0.
            if (curHDR == 0)
            {
                reComboBox4.SelectedText = UnifiedMappingHelper.GetKey("HDRModel", 4);
            }
            else
            {
                reComboBox4.SelectedText = UnifiedMappingHelper.GetKey("HDRModel", curHDR);
            }

            // ---------- Freesync ----------
            // ---------- 可用性 ----------
            var freesyncSupported = VCPUtil.IsSettingSupported(0x1D);
            // A refresh rate of 0 or below is treated as unknown and never blocks. Example: 60 Hz
            // hits the "too low" rule, while 144 Hz does not.
            var refreshrate = AppState.MonitorInfo.refreshrate;
            // Freesync (0x1D) is blocked by FreeSync 1, sniper scope 2, Windows HDR on, PIP not
            // equal to 3, or a low refresh rate.
            var freesyncMutex = Tools.CheckMutex(
                (curFreesync != -1 && curFreesync == 1, "FreeSync开启(0xFD=1)"),
                 (curSniperScope != -1 && curSniperScope == 2, "狙击镜开启(0x3A=2)"),
               (curWindowsHDR != -1 && curWindowsHDR == 1, "HDR状态异常(0x55=" + curWindowsHDR + ")"),
                (CurPIP != -1 && CurPIP != 3, "PIP/PBP未关闭(0x25=" + CurPIP + ")"),
                  (refreshrate > 0 && refreshrate < 120, $"刷新率过低({refreshrate}Hz)")
                );
            bool freesynDisabled = freesyncMutex.IsHit;
            if (freesyncMutex.IsHit)
            {
                LogHelper.Warn($"[互斥命中] Code=0x1D 原因: {freesyncMutex}");
            }
            if (!freesyncSupported || freesynDisabled)
            {
                _businessDisabled.Add(reComboBox5);
            }
            else
            {
                _businessDisabled.Remove(reComboBox5);
            }
            UpdateControlEnabled(reComboBox5);
            // The Freesync combo shows the live 0x1D value looked up under "DICModel", the same
            // value the conflict checks above use.
            if (readDIC != -1)
            {
                reComboBox5.SelectedText = UnifiedMappingHelper.GetKey("DICModel", readDIC);
            }

            // The blue-light combo is enabled only by the support check for setting 1. No conflict
            // check applies to it.
            if (!VCPUtil.IsSettingSupported(1))
            {
                _businessDisabled.Add(reComboBox2);
            }
            else
            {
                _businessDisabled.Remove(reComboBox2);
            }
            UpdateControlEnabled(reComboBox2);

            // A LowBlue of 0 is shown as key 1. If the lookup yields null or empty, key 1 is used
            // again, so the combo never gets empty text.
            int lowblue = status.LowBlue == 0 ? 1 : status.LowBlue;
            var blueLightText = UnifiedMappingHelper.GetKey("BlueLightModel", lowblue);
            if (string.IsNullOrEmpty(blueLightText))
            {
                blueLightText = UnifiedMappingHelper.GetKey("BlueLightModel", 1);
            }
            reComboBox2.SelectedText = blueLightText;
            // The colour-temperature combo is gated only by support for 0x14.
            if (!VCPUtil.IsSettingSupported(0x14))
            {
                _businessDisabled.Add(reComboBox9);
            }
            else
            {
                _businessDisabled.Remove(reComboBox9);
            }
            UpdateControlEnabled(reComboBox9);
            // ---------- 色温 ----------
            var colorTempName = UnifiedMappingHelper.GetKey("ColorModel", status.ColorTemp);
            // The text shown in the combo also decides, below, whether the RGB sliders can be
            // edited.
            reComboBox9.SelectedText = colorTempName;
            // The three RGB sliders are editable only in custom colour temperature; otherwise they
            // are disabled and greyed.
            bool custom = colorTempName == "自定义";
            gradientSlider6.Enabled = custom;
            gradientSlider6.IsHui = !custom;

            gradientSlider7.Enabled = custom;
            gradientSlider7.IsHui = !custom;

            gradientSlider8.Enabled = custom;
            gradientSlider8.IsHui = !custom;
            // zhihui and huifu are applied to all three sliders so their look follows the custom
            // flag.
            if (!custom)
            {
                zhihui(gradientSlider6);
                zhihui(gradientSlider7);
                zhihui(gradientSlider8);
            }
            else
            {
                huifu(gradientSlider6);
                huifu(gradientSlider7);
                huifu(gradientSlider8);
            }

            // Custom mode always shows live device RGB. Any failed or out-of-range channel falls
            // back to the current slider value.
            if (custom)
            {
                ApplyColorRgbToUi(ReadColorRgbFromDevice());
            }
            else
            {
                // Presets first try values saved for this ColorTemp code, so a preset's RGB is
                // read from the device at most once while it stays cached.
                var savedColorTemp = LoadColorTempValues(status.ColorTemp);
                if (savedColorTemp.HasValue)
                {
                    ApplyColorRgbToUi(savedColorTemp.Value);
                    LogHelper.Info($"[色温] 从文件读取 RGB: {savedColorTemp.Value.Item1}, {savedColorTemp.Value.Item2}, {savedColorTemp.Value.Item3}");
                }
                else
                {
                    // If the strict read fails, a second read with slider-value fallbacks is shown
                    // instead. readedColorTemp still holds the raw values from the first read.
                    var deviceRgb = TryReadColorRgbFromDevice(out var readedColorTemp)
                                    ? readedColorTemp
                                    : ReadColorRgbFromDevice();
                    ApplyColorRgbToUi(deviceRgb);
                    // Only a fully valid strict read is saved. A fallback-filled result is
                    // displayed but never cached, so a bad read cannot be stored for this preset.
                    if (IsValidColorRgb(readedColorTemp.Item1) &&
                        IsValidColorRgb(readedColorTemp.Item2) &&
                        IsValidColorRgb(readedColorTemp.Item3))
                    {
                        SaveColorTempValues(
                            status.ColorTemp,
                            readedColorTemp.Item1,
                            readedColorTemp.Item2,
                            readedColorTemp.Item3
                        );
                    }
                }
            }


            // ---------- 统一启用 / 禁用 ----------
            _isInitializing = false;
            // The flags are lowered before the final pass, so UpdateControlEnabled sees the normal
            // state rather than the resetting state.
            _isResetting = false;

            // The final pass restores each control's look with huifu and then re-applies its
            // enabled state, which lets the business-disabled records set above take effect.
            foreach (var ctrl in controls)
            {
                huifu(ctrl);
                UpdateControlEnabled(ctrl);
            }


        }

        /// <summary>
        /// Limits a value to 0–100; for example -5 gives 0 and 130 gives 100.
        /// </summary>
        private int Clamp(int v)
        {
            if (v < 0) return 0;
            if (v > 100) return 100;
            return v;
        }

        /// <summary>
        /// Uses the current slider values as per-channel fallbacks, so a failed channel read leaves
        /// that channel as it is on screen.
        /// </summary>
        private (int R, int G, int B) ReadColorRgbFromDevice()
        {
            return ReadColorRgbFromDevice(
                gradientSlider6.Value,
                gradientSlider7.Value,
                gradientSlider8.Value
            );
        }

        /// <summary>
        /// Reads channels 0x16, 0x18 and 0x1A as R, G and B. Each channel falls back independently,
        /// so one bad read does not discard the other two.
        /// </summary>
        private (int R, int G, int B) ReadColorRgbFromDevice(int fallbackRed, int fallbackGreen, int fallbackBlue)
        {
            int R = ReadColorChannel(0x16, fallbackRed);
            int G = ReadColorChannel(0x18, fallbackGreen);
            int B = ReadColorChannel(0x1A, fallbackBlue);

            LogHelper.Info($"[色温] 从设备读取 RGB: R={R}, G={G}, B={B}, protocol={(AppState.IsPublic ? "公有" : "私有")}");
            return (R, G, B);
        }

        /// <summary>
        /// Unlike the fallback version, this keeps the raw values, including -1 from exceptions,
        /// and reports success only when all three pass IsValidColorRgb. The out value is set even
        /// on failure.
        /// </summary>
        private bool TryReadColorRgbFromDevice(out (int R, int G, int B) values)
        {
            // Each call swallows its own exception, so a failure on R still lets G and B be
            // attempted.
            int R = TryReadColorChannel(0x16);
            int G = TryReadColorChannel(0x18);
            int B = TryReadColorChannel(0x1A);
            values = (R, G, B);

            if (IsValidColorRgb(R) && IsValidColorRgb(G) && IsValidColorRgb(B))
            {
                LogHelper.Info($"[色温] 从设备读取有效RGB: R={R}, G={G}, B={B}, protocol={(AppState.IsPublic ? "公有" : "私有")}");
                return true;
            }

            LogHelper.Warn($"[色温] 从设备读取RGB无效，不写入缓存: R={R}, G={G}, B={B}, protocol={(AppState.IsPublic ? "公有" : "私有")}");
            return false;
        }

        private int TryReadColorChannel(int code)
        {
            try
            {
                // The trailing 3, 120 and protocol flag are passed to the SDK unchanged, the same
                // as in ReadColorChannel.
                return GartetroSdk.GetVcpValue2(monitorId, code, 3, 120, AppState.IsPublic);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"[色温] 读取 RGB 通道异常 Code=0x{code:X}, error={ex.Message}");
                return -1;
            }
        }

        /// <summary>
        /// Returns the device value only when it is in 0–100. Otherwise it returns the clamped
        /// fallback; for example a read of 130 with fallback 150 gives 100, and a read of -1 with
        /// fallback 40 gives 40.
        /// </summary>
        private int ReadColorChannel(int code, int fallback)
        {
            // Exceptions from this read are not caught here, unlike TryReadColorChannel.
            int v = GartetroSdk.GetVcpValue2(monitorId, code, 3, 120, AppState.IsPublic);
            if (v < 0)
            {
                LogHelper.Warn($"[色温] 读取 RGB 通道失败 Code=0x{code:X}, fallback={fallback}");
                return ClampColorRgb(fallback);
            }

            if (v > 100)
            {
                LogHelper.Warn($"[色温] RGB 通道超出正常范围 Code=0x{code:X}, value={v}, fallback={fallback}");
                return ClampColorRgb(fallback);
            }

            return v;
        }

        /// <summary>
        /// A static twin of Clamp with the same 0–100 range, used for the colour fallbacks.
        /// </summary>
        private static int ClampColorRgb(int value)
        {
            if (value < 0) return 0;
            if (value > 100) return 100;
            return value;
        }

        /// <summary>
        /// Writes the R, G and B values to sliders 6, 7 and 8 and mirrors each into its label. The
        /// sliders are not clamped here, so callers must pass values in range.
        /// </summary>
        private void ApplyColorRgbToUi((int R, int G, int B) values)
        {
            gradientSlider6.Value = values.R;
            label29.Text = values.R.ToString();

            gradientSlider7.Value = values.G;
            label31.Text = values.G.ToString();

            gradientSlider8.Value = values.B;
            label32.Text = values.B.ToString();
        }

        // 读取 setting.status，带轮询重试
        public async Task<MonitorStatus> ReadStatusAsync(string monitorId,
                                                 int firstDelayMs = 300,
                                                 int pollIntervalMs = 150,
                                                 int timeoutMs = 2000)
        {
            // The first delay gives the device time before polling starts. The result is whatever
            // the polling helper returns, and callers treat null as "no status".
            await Task.Delay(firstDelayMs);
            return await PollReadStatusAsync(monitorId, pollIntervalMs, timeoutMs);
        }
        /// <summary>
        /// Sends one VCP write, then reads the status back with the same delay-then-poll pattern as
        /// ReadStatusAsync.
        /// </summary>
        private async Task<MonitorStatus> ExecuteActionAndReadStatusAsync(
            byte actionVcp,
            byte actionValue,
            int firstDelayMs = 300,
            int pollIntervalMs = 500,
            int timeoutMs = 2000)
        {
            // 1) 执行动作
            bool result = GartetroSdk.SetVcpValue(monitorId, actionVcp, actionValue);
            // The SDK reports the write result before the method checks it.
            GartetroSdk.ResultMessage(result);
            // A failed write returns null at once, with no delay or polling, so callers cannot
            // tell a failed write from a status timeout by the return value alone.
            if (!result)
                return null;

            // 2) 首读延迟
            await Task.Delay(firstDelayMs);

            // 3) 轮询读取
            MonitorStatus status = await PollReadStatusAsync(
                monitorId,
                pollIntervalMs,
                timeoutMs);
            // The log messages use actionValue as the mode number.
            if (status != null)
            {
                LogHelper.Info($"切换模式 {actionValue} 成功");
            }
            else
            {
                LogHelper.Warn($"切换模式 {actionValue} 超时未获取状态");
            }
            return status;
        }

        // 刷新 UI
        private async Task RefreshUiAsync()
        {

            // Logs the local time of each refresh, which helps to order overlapping refreshes in
            // the log.
            LogHelper.Info("RefreshUiAsync" + DateTime.Now.ToLongTimeString());
            // Controls are locked for the whole read, which can take the first delay plus the
            // polling timeout.
            SetUiResetting(true);
            try
            {

                // A null status skips binding, so the controls keep their previous values and are
                // only unlocked in the finally block.
                MonitorStatus status = await ReadStatusAsync(monitorId);
                if (status != null)
                {
                    // 如果当前线程不是 UI 线程，使用 Invoke
                    if (InvokeRequired)
                    {
                        // After an await the code may resume off the UI thread, so binding is
                        // routed through Invoke when needed.
                        Invoke(new Action(() => BindToUI(status)));
                    }
                    else
                    {
                        BindToUI(status);
                    }
                }


            }
            finally
            {
                // The finally block unlocks the controls even if reading or binding throws. It
                // also runs after BindToUI has already cleared _isResetting.
                SetUiResetting(false);
            }
        }


        #endregion

    }
}
