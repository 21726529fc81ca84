/*
 * Maps the monitor's reported VCP capabilities onto the form's combo boxes and gamma radio
 * buttons, builds the clickable scene-mode labels, and sends scene and parameter writes through
 * the SDK. Scene selection starts in Mode_Click. Codes 0x12–0x14 go through SwitchUserModeAsync,
 * which loads a stored profile or falls back to reading the monitor and then binds the result to
 * the UI. Any other code goes through getmoshi and ExecuteActionAndRefreshUiAsync. ApplyInternal
 * and ApplyMonitorStatus push a whole parameter set one VCP code at a time with 30 ms pauses. The
 * methods share form state such as currentMode, modeVcp, modelIndex, monitorId and _allLabels, and
 * background continuations reach the controls through SafeInvoke.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {

        /// <summary>
        /// 初始化显示器能力映射到UI（以UI为唯一事实源）
        /// </summary>
        public void InitMonitorUI(Control form, MonitorAbility ability)
        {
            // Collects one line per combo box decision and writes them all in a single log entry
            // at the end. Each combo box is enabled and filled only when four lookups succeed: a
            // model name in Tag, a VCP code for that name, a matching capability reported by the
            // monitor, and a non-empty option list. The first failing step decides how the control
            // is left.
            List<string> mappingLogs = new List<string>();

            LogHelper.Info("初始化UI能力：" + Newtonsoft.Json.JsonConvert.SerializeObject(ability));

            // 参数控件区
            // 自动化控件区（完全动态，不写死任何VCP）
            foreach (Control control in Tools.GetAllControls(form))
            {
                // The try sits inside the loop, so an exception on one control is logged and the
                // scan carries on with the next control.
                try
                {
                    // =========================
                    // ComboBox自动映射
                    // =========================
                    if (control is ReComboBox combo)
                    {
                        // Only the five combo boxes listed in IsMainSceneCombo are mapped here;
                        // every other ReComboBox found on the form is left untouched.
                        if (!IsMainSceneCombo(combo))
                        {
                            continue;
                        }

                        if (control.Name == "reComboBox1" || control.Name == "modernComboBox2")
                            continue;
                        // 1️⃣ 唯一识别参数（放Tag里）
                        string modelName = combo.Tag as string;

                        // A combo box without a string Tag is treated as not opted into automatic
                        // binding. It keeps its current state and only a log line is added.
                        if (string.IsNullOrEmpty(modelName))
                        {
                            mappingLogs.Add($"[{combo.Name}] 跳过未标记自动绑定 | " +
                                        $"Text:{combo.Text} | " +
                                        $"Parent:{combo.Parent?.Name} | " +
                                        $"Type:{combo.GetType().Name}");

                            continue;
                        }

                        if (!VcpBindingConfig.ModelToVcp.TryGetValue(modelName, out int vcpCode))
                        {
                            // No configured VCP code for the model name: the control gets both
                            // zhihui and the disabled style.
                            zhihui(combo);
                            Tools.SetControlToDisabledStyle(combo);

                            mappingLogs.Add($"[{combo.Name}] ❌ 未找到VCP映射 Model:{modelName}");

                            continue;
                        }

                        // 4️⃣ 从显示器能力获取可用选项
                        var capability = ability.Vcps
                            .FirstOrDefault(v => v.Code == vcpCode);

                        // The code is configured but the monitor did not report it. Here only the
                        // disabled style is applied, without the zhihui call used in the other
                        // failure branches.
                        if (capability == null)
                        {

                            Tools.SetControlToDisabledStyle(combo);

                            mappingLogs.Add(
                                $"[{combo.Name}] ❌ VCP不存在 |" +
                                $"Code:0x{vcpCode:X} " +
                                $"Text:{combo.Text} | " +
                                $"Parent:{combo.Parent?.Name} | " +
                                $"Type:{combo.GetType().Name}"
                    );

                            continue;
                        }

                        if (capability.Options == null ||
                            capability.Options.Count == 0)
                        {
                            zhihui(combo);
                            Tools.SetControlToDisabledStyle(combo);

                            mappingLogs.Add($"[{combo.Name}] ❌ 无Options Code:0x{vcpCode:X}");
                            continue;
                        }

                        // Raw option values are formatted as two-digit hex for the log, e.g.
                        // options 1 and 10 give "0x01,0x0A".
                        string rawText =
                            string.Join(",", capability.Options.Select(o => $"0x{o:X2}"));

                        // 5️⃣ 全部通过统一映射工具转换
                        var uiItems = capability.Options
                            .Select(opt =>
                            {
                                // Each monitor option becomes display text through the shared
                                // mapping. Unmapped values stay visible as placeholders, e.g.
                                // option 0x0A with no key shows as "未知(0A)", so item order always
                                // follows the monitor's option order.
                                string key = Tools.UnifiedMappingHelper
                                .GetKey(modelName, opt);
                                if (string.IsNullOrEmpty(key))
                                {
                                    return $"未知({opt:X2})";
                                }
                                return key;
                            })
                            .ToList();

                        // 6️⃣ 写入UI
                        combo.Items = uiItems.ToArray();
                        // Enabling here undoes any disabled state left by an earlier call, since
                        // InitMonitorUI can run again with a new ability.
                        combo.Enabled = true;

                        combo.Tag = modelName;

                        // 7️⃣ 映射日志
                        string uiText = string.Join(",", uiItems);

                        // Success lines pair the raw hex list with the resulting UI texts, which
                        // makes mapping mismatches visible in the log.
                        mappingLogs.Add($"[{combo.Name}] ✅ Model:{modelName} Code:0x{vcpCode:X} | " +
                                        $"原始:[{rawText}] -> UI:[{uiText}]");
                    }
                    // =========================
                    // RadioButton自动匹配 显示 / 隐藏
                    // =========================
                    else if (control is ReRadioButton rb)
                    {
                        // Every radio button found is checked against the gamma capability.
                        // Visibility depends on whether its label text matches one of the
                        // monitor's gamma options after normalization.
                        string modelName = "GamaModel";

                        // 1️⃣ 根据按钮找到唯一 VCP 配置
                        if (!VcpBindingConfig.ModelToVcp.TryGetValue(modelName, out int vcpCode))
                        {
                            rb.Visible = false;
                            continue;
                        }

                        // 2️⃣ 查找显示器能力中的对应能力
                        var capability = ability.Vcps.FirstOrDefault(v => v.Code == vcpCode);
                        // When the gamma code is unmapped or reported with no options, the button
                        // is hidden rather than disabled.
                        if (capability == null || capability.Options == null || capability.Options.Count == 0)
                        {
                            rb.Visible = false;
                            continue;
                        }

                        // Both gamma buttons are relabelled on every pass, before the current
                        // button's label is read below. With exactly two options they become " 1"
                        // and " 2" and isSpecialGamma is set. With any other count they read "1.8"
                        // and "2.0".
                        if (capability?.Options?.Count == 2)
                        {
                            isSpecialGamma = true;
                            reRadioButton1.LabelText = " 1";
                            reRadioButton2.LabelText = " 2";
                        }
                        else
                        {
                            isSpecialGamma = false;
                            reRadioButton1.LabelText = "1.8";
                            reRadioButton2.LabelText = "2.0";
                        }
                        // 3️⃣ 用统一映射工具匹配 Label 和选项
                        string uiText = Normalize(rb.LabelText);

                        // The label and each option key are compared after Normalize. For example,
                        // the label "1.8" and a key "伽马1.8" both reduce to "1.8" and match. An
                        // option without a key never matches.
                        bool match = capability.Options.Any(opt =>
                        {
                            string key = Tools.UnifiedMappingHelper.GetKey(modelName, opt);
                            if (string.IsNullOrEmpty(key)) return false;
                            return Normalize(key) == uiText;
                        });

                        // 4️⃣ 根据匹配结果显示或隐藏 RadioButton
                        if (match)
                        {
                            rb.Visible = true;
                            rb.Enabled = true;
                        }
                        else
                        {
                            // A button whose label matches no option is hidden, but its Enabled
                            // state is left as it was.
                            rb.Visible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error("初始化控件异常：" + ex.Message);
                }
            }



            // Nothing is logged when no combo box produced a log line.
            if (mappingLogs.Count > 0)
            {
                LogHelper.Info("【Combo初始化结果】\n" +
                               string.Join("\n", mappingLogs));
            }
        }

        /// <summary>
        /// Reference comparison against the designer fields, so only these exact control instances
        /// count as main-scene combos.
        /// </summary>
        private bool IsMainSceneCombo(ReComboBox combo)
        {
            return combo == reComboBox2 ||
                   combo == reComboBox3 ||
                   combo == reComboBox4 ||
                   combo == reComboBox5 ||
                   combo == reComboBox9;
        }

        /// <summary>
        /// Walks up the parent chain starting from the control's parent, so the control itself is
        /// never tested. A null control, or reaching the top without finding a T, returns false.
        /// </summary>
        private static bool IsInsideControl<T>(Control control)
    where T : Control
        {
            var parent = control?.Parent;

            while (parent != null)
            {
                if (parent is T)
                    return true;

                parent = parent.Parent;
            }

            return false;
        }

        /// <summary>
        /// Strips the gamma words and symbol so that labels and mapping keys compare on their value
        /// alone. Removal is case-sensitive and happens before lowercasing, so only the exact
        /// spellings listed are removed. For example, " Gamma 2.0 " becomes "2.0". Null or empty
        /// input gives an empty string.
        /// </summary>
        private string Normalize(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;

            return text
                .Replace("伽马", "")
                .Replace("伽玛", "")
                .Replace("Gamma", "")
                .Replace("γ", "")
                .Trim()
                .ToLower();
        }

        /// <summary>
        /// 构建写入列表（仅从配置文件读取，无硬编码）
        /// </summary>
        private List<(int VcpCode, int Value)> BuildWriteList(SceneProfile profile)
        {
            // The list order is the write order used by ApplyInternal: brightness (16 = 0x10),
            // contrast (18 = 0x12) and clarity (135 = 0x87) are written first as raw profile
            // numbers.
            var list = new List<(int VcpCode, int Value)>
            {
                (16, profile.Brightness), // 亮度
                (18, profile.Contrast),   // 对比度
                (135, profile.Clarity)    // 清晰度
            };

            // 伽马
            int gammaValue = Tools.UnifiedMappingHelper.GetValue("GamaModel", profile.Gamma);
            // Gamma is stored in the profile as display text and converted to the monitor value
            // through the "GamaModel" mapping before being written to code 114 (0x72).
            list.Add((114, gammaValue));

            // 暗部增强
            list.Add((152, profile.DarkEnhance));

            // OD时间
            int odValue = Tools.UnifiedMappingHelper.GetValue("ODTimeModel", profile.ODTime);
            // OD, HDR, DIC and low-blue-light are converted from profile text the same way, each
            // with its own mapping table name. Dark enhance (152) and saturation (132) are written
            // as raw numbers.
            list.Add((28, odValue));

            // HDR
            int HDRValue = Tools.UnifiedMappingHelper.GetValue("HDRModel", profile.HDRModel);
            list.Add((33, HDRValue));

            // 显示增强
            int dicValue = Tools.UnifiedMappingHelper.GetValue("DICModel", profile.DICMode);
            list.Add((29, dicValue));

            // 饱和度
            list.Add((132, profile.Saturation));

            // 低蓝光
            int BlueLight = Tools.UnifiedMappingHelper.GetValue("BlueLightModel", profile.LowBlueLight);
            list.Add((1, BlueLight));

            return list;
        }

        /// <summary>
        /// 实际写入显示器（不带校验）
        /// </summary>
        private void ApplyInternal(SceneProfile profile, CancellationToken token)
        {
            // Writes every entry from BuildWriteList, then the color settings. A failed write is
            // logged and skipped, so one rejected code does not stop the rest.
            var list = BuildWriteList(profile);

            foreach (var (vcpCode, value) in list)
            {
                // If cancellation is already requested at the top of an iteration, this throws
                // OperationCanceledException to the caller.
                token.ThrowIfCancellationRequested();

                try
                {
                    GartetroSdk.SetVcpValue(monitorId, vcpCode, value);
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"写入失败 Code:{vcpCode:X2} → {ex.Message}");
                }

                // Serves as the 30 ms pause between writes and also as a cancellation check. If
                // the token is cancelled during the wait, the method returns quietly without
                // writing the remaining codes or the color settings.
                if (token.WaitHandle.WaitOne(30))
                    return;
            }

            WriteColor(profile, token);
        }

        /// <summary>
        /// 写入色彩参数（从配置文件读取）
        /// </summary>
        private void WriteColor(SceneProfile profile, CancellationToken token)
        {
            // Sets the color mode first (code 20). Only when the mapped color mode value equals 12
            // are the red, green and blue values sent, to codes 22, 24 and 26 in that order.
            int colorModeValue = Tools.UnifiedMappingHelper.GetValue("ColorModel", profile.ColorModel);

            GartetroSdk.SetVcpValue(monitorId, 20, colorModeValue);

            if (colorModeValue == 12)
            {
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 22, profile.Red), "");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 24, profile.Green), "");
                GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 26, profile.Blue), "");
            }
        }


        // ==============================
        // 切换用户模式（TI按钮触发）
        // ==============================
        private async Task SwitchUserModeAsync(int modeIndex)
        {
            // GetVcpValueByMode runs before the duplicate check and before the try, so an index
            // outside 1–3 throws ArgumentException straight to the caller with the UI untouched.
            // Asking for the mode already shown in currentMode returns immediately.
            string modeName = $"用户模式{modeIndex}";
            byte userVcpValue = GetVcpValueByMode(modeIndex);

            // 相同就直接返回
            if (this.currentMode == modeName) return;

            try
            {
                // Every path after this point, including the early returns, passes through the
                // finally block that calls SetUiResetting(false).
                SetUiResetting(true);

                SafeInvoke(() => SetModeLight(modeIndex));
                prevMode = modeName;
                // getmoshi stores "用户模式n" unconverted in currentMode, which is the string the
                // duplicate check above compares against on the next call.
                getmoshi(modeName);

                qingjingzidingyi(true);



                MonitorStatus status = null;
                try
                {
                    LogHelper.Info("情景模式下标" + modeIndex.ToString());
                    // Only when isAutoBackup is set is the stored profile loaded; otherwise status
                    // stays null and the monitor fallback below is used.
                    if (isAutoBackup) status = await LoadUserModeStatusAsync(modeIndex);
                }
                catch (Exception ex)
                {
                    // Exceptions from the profile load, such as a failed network request, land
                    // here. The user is warned and ResetParameters is called.
                    LogHelper.Info($"加载用户模式{modeIndex}配置失败（网络异常）：" + ex);

                    SafeInvoke(() =>
                    {
                        UiDialogHelper.ShowMessage(
                            this,
                            "加载用户模式配置失败，请检查网络连接或稍后重试。",
                            "网络错误",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    });

                    ResetParameters();
                    return;
                }

                // ✅ status为空时从显示器读取0x59并转换
                if (status == null)
                {
                    // A null status means no backup, no stored profile, or a failed conversion. In
                    // every such case the current values are read back from the monitor instead.
                    LogHelper.Warn($"用户模式{modeIndex}返回为空，尝试从显示器读取0x59数据");

                    try
                    {
                        var monitorStatus = await ReadStatusAsync(monitorId, 300, 150, 2000);

                        if (monitorStatus != null)
                        {
                            LogHelper.Info($"从显示器读取0x59数据成功：" +
                                         Newtonsoft.Json.JsonConvert.SerializeObject(monitorStatus));

                            // When the monitor read succeeds, its values are bound and the method
                            // returns early. In this branch modelIndex is not updated and no
                            // further mode command is sent.
                            SafeInvoke(() => BindToUI(monitorStatus));
                            return;
                        }
                        else
                        {
                            LogHelper.Warn($"从显示器读取0x59数据失败");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error($"读取0x59数据异常：" + ex.Message);
                    }
                    ResetParameters();
                    return;
                }

                // modelIndex is recorded only once a stored status is available.
                modelIndex = modeIndex;

                // 发送 VCP 命令（后台）
                bool closedConflict = userVcpValue != 2 && CloseEyeProtectionIfActive("情景模式");
                // When eye protection had to be switched off, this awaits a delay before the mode
                // command is sent on code 38 (0x26).
                await DelayIfConflictClosedAsync(closedConflict);
                GartetroSdk.ResultMessage(
                    GartetroSdk.SetVcpValue(monitorId, 38, userVcpValue),
                    ""
                );
                LogHelper.Info(
                    $"SwitchUserModeAsync({modeIndex})：" +
                    JsonConvert.SerializeObject(status, Formatting.Indented)
                );

                // BindToUI touches controls, so it is marshalled to the UI thread, because this
                // point can run after awaits.
                SafeInvoke(() =>
                {
                    BindToUI(status);
                });
                return;
            }
            catch (Exception ex)
            {

                LogHelper.Error($"切换用户模式{modeIndex}失败：" + ex);

                SafeInvoke(() =>
                {
                    UiDialogHelper.ShowMessage(
                        this,
                        "切换模式失败，请稍后重试。",
                        "错误",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                });

                ResetParameters();
            }
            finally
            {
                SetUiResetting(false);
            }
        }

        // 用户模式灯光
        private void SetModeLight(int modeIndex)
        {
            // Clears all three user-mode lights first, so exactly one is lit for modes 1–3 and
            // none for any other index.
            lightLabel11.IsLighted = false;
            lightLabel10.IsLighted = false;
            lightLabel9.IsLighted = false;

            switch (modeIndex)
            {
                case 1: lightLabel11.IsLighted = true; break;
                case 2: lightLabel10.IsLighted = true; break;
                case 3: lightLabel9.IsLighted = true; break;
            }
        }


        // ==============================
        // 应用显示器数据到程序（从0x59转换而来）
        // ==============================
        private void ApplyMonitorStatus(MonitorStatus status)
        {
            // Writes each stored value directly to the monitor with a blocking 30 ms sleep after
            // every write, so the calling thread is held for the whole sequence. A null status
            // does nothing.
            if (status == null) return;

            try
            {
                // 直接写值到显示器，不执行其他UI操作
                GartetroSdk.SetVcpValue(monitorId, 0x10, status.Brightness);       // 亮度
                System.Threading.Thread.Sleep(30);
                GartetroSdk.SetVcpValue(monitorId, 0x12, status.Contrast);          // 对比度
                System.Threading.Thread.Sleep(30);
                GartetroSdk.SetVcpValue(monitorId, 0x84, status.Saturation);       // 饱和度
                System.Threading.Thread.Sleep(30);
                GartetroSdk.SetVcpValue(monitorId, 0x87, status.Clarity);           // 清晰度
                System.Threading.Thread.Sleep(30);

                // Gamma（UnifiedMappingHelper转换）
                int gammaValue = status.Gamma;
                // For gamma, OD, HDR, DIC and low-blue-light a value of 0 is treated as unset and
                // skipped. Brightness, contrast, saturation, clarity and dark enhance are written
                // even when 0.
                if (gammaValue != 0)
                {
                    GartetroSdk.SetVcpValue(monitorId, 0x23, gammaValue);
                    System.Threading.Thread.Sleep(30);
                }

                GartetroSdk.SetVcpValue(monitorId, 0x98, status.DarkEnhance);       // 暗部增强
                System.Threading.Thread.Sleep(30);

                // OD（UnifiedMappingHelper转换）
                int odValue = status.OD;
                if (odValue != 0)
                {
                    GartetroSdk.SetVcpValue(monitorId, 0x1C, odValue);
                    System.Threading.Thread.Sleep(30);
                }

                // HDR（UnifiedMappingHelper转换）
                int hdrValue = status.HDR;
                if (hdrValue != 0)
                {
                    GartetroSdk.SetVcpValue(monitorId, 0x21, hdrValue);
                    System.Threading.Thread.Sleep(30);
                }

                // DIC（UnifiedMappingHelper转换）
                int dicValue = status.DIC;
                if (dicValue != 0)
                {
                    GartetroSdk.SetVcpValue(monitorId, 0x1D, dicValue);
                    System.Threading.Thread.Sleep(30);
                }

                // 低蓝光（UnifiedMappingHelper转换）
                int blueValue = status.LowBlue;
                if (blueValue != 0)
                {
                    GartetroSdk.SetVcpValue(monitorId, 0x01, blueValue);
                    System.Threading.Thread.Sleep(30);
                }

                LogHelper.Info("ApplyMonitorStatus: 配置值已发送到显示器");
            }
            catch (Exception ex)
            {
                // One try covers all writes, so an exception stops the remaining writes and is
                // only logged.
                LogHelper.Error("ApplyMonitorStatus 失败：" + ex.Message);
            }
        }

        // ==============================
        // 加载用户模式 0x59
        // ==============================

        /// <summary>
        /// 用户参数加载
        /// </summary>
        private async Task<MonitorStatus> LoadUserModeStatusAsync(int modeIndex)
        {
            // 1. 通过 SceneProfileService 加载配置
            SceneProfile profile = await SceneProfileService.LoadNetWorkConfig(modeIndex);

            // Exceptions thrown by LoadNetWorkConfig are not caught here and reach
            // SwitchUserModeAsync, which reports them as a network failure. A null profile, or a
            // conversion that throws, returns null and triggers the monitor read fallback there.
            if (profile == null)
            {
                LogHelper.Info($"");
                return null;
            }

            // 2. 将拿到的原始数据转换并返回
            try
            {
                return Tools.ToMonitorStatus(profile);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"ToMonitorStatus转换失败\r\n" +
                             $"modeIndex={modeIndex}\r\n" +
                             $"profile={(profile == null ? "null" : "not null")}\r\n" +
                             $"{ex}");
                return null;
            }
        }

        /// <summary>
        /// User mode 1, 2 or 3 maps to scene code 0x12, 0x13 or 0x14, the inverse of the Code -
        /// 0x11 step in Mode_Click. For example, mode 2 gives 0x13.
        /// </summary>
        private byte GetVcpValueByMode(int modeIndex)
        {
            return modeIndex switch
            {
                1 => 0x12,
                2 => 0x13,
                3 => 0x14,
                _ => throw new ArgumentException("无效的用户模式")
            };
        }

        // 安全的UI更新方法
        private void SafeInvoke(Action action)
        {
            // When called off the UI thread, Invoke blocks until the action has run on the UI
            // thread. On the UI thread the action runs inline.
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }
        /// <summary>
        /// 构建情景模式按钮列表，并根据支持模式动态生成显示
        /// </summary>
        public void BuildSceneModeUI(List<SceneMode> AllModes)
        {
            // Only modes listed in the monitor's SupportModes are shown. If none are supported,
            // the method returns before clearing anything, so the previous labels and panels stay
            // as they were.
            var supportedModes = AllModes.Where(m =>
                  AppState.MonitorAbility.SupportModes.Contains(m.Code)).ToList();
            if (supportedModes.Count == 0) return;

            // Clearing _allLabels along with the panels keeps SetSelected limited to labels that
            // currently exist.
            _allLabels.Clear();
            panel4.Controls.Clear();
            panelXiuXian.Controls.Clear();
            panelChuangZuo.Controls.Clear();
            panel13.Controls.Clear();

            var gameModes = supportedModes.Where(m => m.Group == "游戏模式").ToList();
            var relaxModes = supportedModes.Where(m => m.Group == "休闲模式").ToList();
            var createModes = supportedModes.Where(m => m.Group == "创作模式").ToList();
            // Custom modes are also kept in _customModes for use outside this method.
            _customModes = supportedModes.Where(m => m.Group == "自定义模式").ToList();

            FillPanel(panel4, gameModes);
            FillPanel(panelXiuXian, relaxModes);
            FillPanel(panelChuangZuo, createModes);
            FillPanel(panel13, _customModes);
        }

        /// <summary>
        /// Puts the labels in a single non-wrapping row sized 90 px per mode, e.g. three modes make
        /// a 270 px row, and then centers that row in the parent panel.
        /// </summary>
        private void FillPanel(Panel parent, List<SceneMode> modes)
        {
            if (modes == null || modes.Count == 0) return;

            parent.Controls.Clear();

            var flow = new FlowLayoutPanel
            {
                Location = new Point(0, 0),
                AutoSize = false,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Width = modes.Count * 90,
                Height = parent.Height,
                WrapContents = false,
                FlowDirection = FlowDirection.LeftToRight,
                Margin = new Padding(0),
                Padding = new Padding(0),
                BackgroundImageLayout = ImageLayout.Stretch
            };

            parent.BackgroundImageLayout = ImageLayout.Stretch;
            parent.Controls.Add(flow);

            foreach (var mode in modes)
            {
                var lbl = CreateModeLabel(mode);

                // Labels for non-Chinese names are placed 5 px above the vertical center; Chinese
                // names are placed exactly centered.
                if (!mode.iscn)
                {
                    lbl.Iscn = false;
                    lbl.Location = new Point(lbl.Location.X, (flow.Height - lbl.Height) / 2 - 5);

                }
                else
                {
                    lbl.Iscn = true;
                    lbl.Location = new Point(lbl.Location.X, (flow.Height - lbl.Height) / 2);
                }
                flow.Controls.Add(lbl);
                // Each label is registered in _allLabels so that SetSelected can light it later.
                _allLabels.Add(lbl);
            }

            // Centering uses PreferredSize, computed after all labels are added.
            flow.Location = new Point(
                (parent.Width - flow.PreferredSize.Width) / 2,
                (parent.Height - flow.PreferredSize.Height) / 2
            );
        }

        /// <summary>
        /// 创建模式标签并绑定点击事件
        /// </summary>
        private LightLabel CreateModeLabel(SceneMode mode)
        {
            // The SceneMode is kept in Tag; Mode_Click and SetSelectedModeLabel read the code and
            // name back from it.
            var lbl = new LightLabel
            {
                Text = mode.Name,
                LabelText = mode.Name,
                Tag = mode,
                Size = new Size(80, 23),
                Padding = new Padding(10, 0, 10, 0),
                BackColor = Color.Transparent,
                Cursor = Cursors.Hand
            };

            lbl.Click += Mode_Click;
            return lbl;
        }

        /// <summary>
        /// 模式按钮点击
        /// </summary>
        private async void Mode_Click(object sender, EventArgs e)
        {
            // Ignores senders that are not labels carrying a SceneMode. The loading window is
            // shown before any monitor command and closed on both branches.
            if (sender is LightLabel clickedLabel &&
                clickedLabel.Tag is SceneMode mode)
            {
                string modeName = mode.Name;
                byte vcpValue = (byte)mode.Code;

                CenterFormClass.ShowCentered(
                    "模式切换中...",
                    this);

                SetSelected(clickedLabel);

                // 判断是否是自定义模式
                if (vcpValue >= 0x12 && vcpValue <= 0x14)
                {
                    userIndex = mode.Code - 0x11;
                    modelIndex = userIndex;
                    // 设置对应模式
                    LogHelper.Info("进入自定义模式：" + userIndex.ToString());


                    bool closed = CloseEyeProtectionIfActive("情景模式");
                    await DelayIfConflictClosedAsync(closed);
                    var result = GartetroSdk.SetVcpValue(monitorId, 0x26, vcpValue);
                    LogHelper.Info($"自定义模式切换指令发送结果：{result}");

                    // 调用 SwitchUserModeAsync 处理界面和参数
                    await SwitchUserModeAsync(userIndex);

                    CenterFormClass.CloseLoading();
                    return; // 直接返回，不走普通模式逻辑
                }

                // Ordinary modes are re-sent only when the clicked code differs from modeVcp, so
                // clicking the active mode changes nothing on the monitor.
                if (modeVcp != mode.Code)
                {
                    getmoshi(modeName);
                    await ExecuteActionAndRefreshUiAsync(monitorId, 38, vcpValue);
                }

                CenterFormClass.CloseLoading();

            }
        }

        /// <summary>
        /// 设置选中标签并取消上一个
        /// </summary>
        private void SetSelected(LightLabel selected)
        {
            // Invalidates only the labels whose lit state actually changes, leaving the rest
            // undrawn.
            foreach (var lbl in _allLabels)
            {
                bool shouldBeLighted = (lbl == selected);
                if (lbl.IsLighted != shouldBeLighted)
                {
                    lbl.IsLighted = shouldBeLighted;
                    lbl.Invalidate();
                }
            }

        }
        /// <summary>
        /// 根据模式状态设置界面
        /// </summary>
        /// <param name="modelstatus"></param>
        private void getmoshi(string modelstatus, bool isUpdate = true)
        {
            // currentMode and label1 keep the name as passed in. Only the lookup copy is
            // rewritten, e.g. "玩家模式2" becomes "用户模式二", before matching against allModes.
            currentMode = modelstatus;
            label1.Text = modelstatus;

            // 1. 字符转换
            modelstatus = modelstatus.Replace("玩家模式", "用户模式")
                .Replace("1", "一")
                .Replace("2", "二")
                .Replace("3", "三");
            AppState.ModelName = modelstatus;

            if (allModes == null) return;

            // 2. 从统一字典拿模式（核心）
            var currentModel = allModes.FirstOrDefault(m => m.Name == modelstatus);
            // An unknown name leaves modeVcp and the panels unchanged.
            if (currentModel == null) return;

            modeVcp = currentModel.Code;
            // All mode panels and buttons are reset first, so only the matched group's panel ends
            // up visible. isUpdate decides whether the group's button is also marked as selected.
            ResetAllModeUI();
            // 3. 根据分组设置界面
            switch (currentModel.Group)
            {
                case "标准模式":
                    ResetPanel();
                    if (isUpdate) tiButton2.IsSelectesd = true;
                    break;

                case "游戏模式":

                    if (isUpdate) tiButton1.IsSelectesd = true;
                    panel4.Visible = true;
                    break;

                case "休闲模式":
                    if (isUpdate) tiButton3.IsSelectesd = true;
                    panelXiuXian.Visible = true;
                    break;

                case "创作模式":
                    if (isUpdate) tiButton4.IsSelectesd = true;
                    panelChuangZuo.Visible = true;
                    break;

                case "自定义模式":
                    if (isUpdate) tiButton5.IsSelectesd = true;
                    panel13.Visible = true;

                    reButton3.Visible = true;
                    reButton4.Visible = true;
                    break;
            }
        }
        // ==============================
        // 刷新情景模式 VCP(0x26) 并更新界面
        // ==============================
        private void RefreshSceneModeUI()
        {
            // Reads the active scene code from the monitor and rebuilds the group UI from it,
            // mirroring getmoshi's switch. It then re-reads all other parameters.
            try
            {
                // ✅ 读取当前显示器情景模式
                int currentSceneMode = GartetroSdk.GetVcpValue(monitorId, 38);
                // A result of -1 is treated as a failed read; the UI and publicModeCode are left
                // unchanged.
                if (currentSceneMode == -1)
                {
                    LogHelper.Error("读取情景模式 VCP(0x26)失败");
                    return;
                }

                publicModeCode = currentSceneMode;

                // 转换后显示界面
                string modelChinese = Tools.UnifiedMappingHelper.GetKey("DisplayModel", currentSceneMode);
                ResetAllModeUI();
                // ✅ 更新UI按钮高亮
                var modeInfo = allModes.FirstOrDefault(m => m.Code == currentSceneMode);
                if (modeInfo != null)
                {
                    string modelstatus = modeInfo.Name?.Replace("玩家模式", "用户模式").Replace("1", "一").Replace("2", "二").Replace("3", "三");
                    switch (modeInfo.Group)
                    {
                        case "标准模式":
                            tiButton2.IsSelectesd = true;
                            ResetPanel();
                            break;

                        case "游戏模式":

                            tiButton1.IsSelectesd = true;
                            panel4.Visible = true;
                            break;

                        case "休闲模式":
                            tiButton3.IsSelectesd = true;
                            panelXiuXian.Visible = true;
                            break;

                        case "创作模式":
                            tiButton4.IsSelectesd = true;
                            panelChuangZuo.Visible = true;
                            break;

                        case "自定义模式":
                            tiButton5.IsSelectesd = true;
                            panel13.Visible = true;
                            reButton3.Visible = true;
                            reButton4.Visible = true;
                            break;
                    }

                    currentMode = modelChinese;
                    label1.Text = modelChinese;
                    modeVcp = modeInfo.Code;

                    AppState.ModelName = modelstatus;

                }
                // ✅ 高亮当前情景模式按钮
                SetSelectedModeLabel(currentSceneMode);

                // ✅ 同时刷新其他VCP参数
                var monitorStatus = Task.Run(() => ReadStatusAsync(monitorId, 300, 150, 2000)).Result;
                if (monitorStatus != null)
                    BindToUI(monitorStatus);
            }
            catch (Exception ex)
            {
                LogHelper.Error("刷新情景模式 UI 失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 高亮当前情景模式标签
        /// </summary>
        private void SetSelectedModeLabel(int code)
        {
            // Scans every panel in _panels rather than _allLabels. When a custom-slot label
            // switches on, modelIndex is set, e.g. code 0x14 gives 3. A label that is already lit
            // does not update modelIndex.
            foreach (var panel in _panels)
            {
                foreach (var ctl in Tools.GetAllControls(panel))
                {
                    if (ctl is LightLabel lbl && lbl.Tag is SceneMode mode)
                    {
                        bool shouldBeLighted = mode.Code == code;
                        if (lbl.IsLighted != shouldBeLighted)
                        {
                            if (shouldBeLighted && mode.Code >= 0x12 && mode.Code <= 0x14)
                            {
                                modelIndex = mode.Code - 0x11;
                                LogHelper.Info("自定义模式记录" + modelIndex.ToString());
                            }

                            lbl.IsLighted = shouldBeLighted;
                            lbl.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns off every scene label in _panels and repaints only the ones that were lit.
        /// </summary>
        private void ResetModeLabel()
        {
            foreach (var panel in _panels)
            {
                foreach (var ctl in Tools.GetAllControls(panel))
                {
                    if (ctl is LightLabel lbl && lbl.Tag is SceneMode)
                    {
                        if (lbl.IsLighted)
                        {
                            lbl.IsLighted = false;
                            lbl.Invalidate();
                        }
                    }
                }
            }
        }
    }
}
