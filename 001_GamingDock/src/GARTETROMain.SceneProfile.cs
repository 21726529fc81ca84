/*
 * Imports, exports and applies scene profiles for the main form, talking to the monitor through
 * GartetroSdk VCP reads and writes keyed by monitorId. Import saves a JSON scene into the current
 * user mode, writes the mode to VCP 0x26, then writes the parameters and binds them to the
 * controls. Export builds a profile mostly from control values through ReadWinFromDevice, while
 * ReadFromDevice builds one from VCP reads, and UnifiedMappingHelper converts between mode names
 * and numeric codes in both directions. ApplySceneAsync refreshes the sliders first, cancels any
 * earlier apply and serializes device writes through _applyLock with the form disabled. Choosing a
 * monitor in reComboBox1 rebinds monitorId, AppState and the monitor service, reloads capabilities
 * and scene modes, and resets the page to the scene-mode view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using MilaZa.Core;
using System.Text.Json;
using MilaZa.Controls;
using Microsoft.Win32;
using MilaZa.Models;
using Newtonsoft.Json;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using System.Net.Http;
using System.Security.Cryptography;
using static MilaZa.GARTETROMain;
using System.Runtime.CompilerServices;

namespace MilaZa
{
    /// <summary>
    /// 程序主窗体，负责整个显示器控制应用程序的用户界面和交互逻辑
    /// 包含显示器枚举、参数调整、场景模式管理、配置导入导出等核心功能
    /// </summary>
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// 导入情景配置，用于从文件加载显示器参数配置
        /// 将导入的配置写入显示器，并保存到本地数据库
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private async void reButton3_Click(object sender, EventArgs e)
        {
            // Import needs a user-mode slot to save into, and modelIndex 0 means none is selected,
            // so the handler stops before any dialog opens.
            if (modelIndex == 0)
            {
                MessageBox.Show("导入失败,请先选择用户模式"); return;
            }
            // The using block disposes the dialog on every exit, including the early returns
            // inside it.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "导入情景模式";
                dialog.Filter = "情景配置 (*.json)|*.json";
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // 1. 从文件读取
                        var scene = SceneProfileService.Import(dialog.FileName);
                        // A null scene means the file could not be turned into a profile, and at
                        // this point nothing has been saved or written yet.
                        if (scene == null)
                        {
                            MessageBox.Show("导入失败");
                            return;
                        }

                        // 2. 保存到当前用户模式
                        SceneProfileService.SaveWorkConfig(scene, modelIndex);

                        // ⭐ 3. 只写入用户模式（硬件）
                        int workMode = GetVcpValueByMode(modelIndex);

                        // The && short-circuits, so CloseEyeProtectionIfActive is only called when
                        // the target work mode is not 2; for mode 2 hasConflict is false and no
                        // delay follows.
                        bool hasConflict = workMode != 2 && CloseEyeProtectionIfActive("情景模式");
                        // The delay only happens when a conflict was actually closed, and it comes
                        // before the mode write below.
                        await DelayIfConflictClosedAsync(hasConflict);
                        // The mode value goes to VCP 0x26 before ApplyMonitorStatus and
                        // WriteColor, so the parameter writes follow the mode change.
                        var result = GartetroSdk.SetVcpValue(monitorId, 0x26, workMode);
                        // The SDK result is reported with an empty context string.
                        GartetroSdk.ResultMessage(result, "");

                        // 4. 同步模式编号（必须）
                        var modeName = $"用户模式{modelIndex}";
                        // 5. 先刷新 UI（只更新后台状态）
                        SetUiResetting(true);
                        // SetModeLight goes through SafeInvoke, the same way BindToUI does further
                        // down.
                        SafeInvoke(() =>
                        {
                            SetModeLight(modelIndex);
                        });
                        // For example, modelIndex 2 gives "用户模式2", and that name is both stored in
                        // prevMode and passed to getmoshi.
                        prevMode = modeName;   // 在此记录切换点
                        getmoshi(modeName, true);
                        qingjingzidingyi(true);
                        var config = MilaZa.Core.Tools.ToMonitorStatus(scene);
                        // If the scene cannot be converted, parameters are reset and no success
                        // message appears; the finally block still clears the resetting flag.
                        if (config == null)
                        {
                            ResetParameters();
                            return;
                        }
                        // The device is written with the converted status and the colors before
                        // BindToUI, so the controls show values after the hardware writes.
                        ApplyMonitorStatus(config);
                        // CancellationToken.None means this color write cannot be cancelled.
                        WriteColor(scene, CancellationToken.None);
                        SafeInvoke(() =>
                        {
                            BindToUI(config);
                        });
                        MessageBox.Show("导入成功", "提示",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from reading, saving or writing lands here, and the steps
                        // already completed, such as the saved config and the 0x26 write, stay as
                        // they are.
                        MessageBox.Show("导入失败：" + ex.Message);
                    }
                    finally
                    {
                        // This runs on every exit from the try, including the early returns and an
                        // exception thrown before SetUiResetting(true), so the resetting flag
                        // always ends up false.
                        SetUiResetting(false);
                    }
                }
            }
        }

        /// <summary>
        /// 导出情景配置，用于将当前显示器参数配置保存到文件
        /// 从当前用户模式读取配置并导出为JSON格式
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void reButton4_Click(object sender, EventArgs e)
        {
            // The dialog is disposed when the handler leaves the using block.
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "导出情景模式";
                dialog.Filter = "情景配置 (*.json)|*.json";
                // The default name carries the mode index; for example, modelIndex 3 suggests
                // "user_scene_3.json".
                dialog.FileName = "user_scene_" + modelIndex + ".json";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The profile comes from ReadWinFromDevice, so the file reflects what the
                        // form currently shows rather than a full device read; modelIndex is
                        // passed along with it.
                        SceneProfileService.Export(ReadWinFromDevice(), dialog.FileName, modelIndex);

                        MessageBox.Show("导出成功", "提示",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from collecting the values or writing the file is shown
                        // with its message.
                        MessageBox.Show("导出失败：" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 应用场景模式参数到显示器
        /// 使用异步并行处理提高性能，自动取消旧任务确保最新结果
        /// </summary>
        /// <param name="profile">要应用的场景模式配置</param>
        public async Task ApplySceneAsync(SceneProfile profile)
        {
            // A null profile returns before the UI, the token source or the lock is touched.
            if (profile == null) return;

            // The sliders are updated before waiting for the lock, so they show the newest profile
            // even if a later call supersedes this one.
            UpdateUI(profile); // 先更新 UI

            // 取消旧任务
            _applyCts?.Cancel();
            // Each call cancels the previous source and installs its own, so an earlier call that
            // is still waiting on the lock or writing sees its token cancelled.
            _applyCts = new CancellationTokenSource();
            var ct = _applyCts.Token;
            // This tracks lock ownership separately, because cancellation can arrive while
            // WaitAsync is still pending.
            bool acquired = false;

            try
            {
                // WaitAsync(ct) throws OperationCanceledException if a newer call cancels during
                // the wait, so at most one call runs the device writes at a time.
                await _applyLock.WaitAsync(ct);
                acquired = true;

                // The form is disabled only after the lock is held, which pairs it with the
                // EnableUI call in finally.
                DisableUI();

                // ct goes to Task.Run, which skips the start if it is already cancelled, and to
                // ApplyInternal, which can stop between writes.
                await Task.Run(() => ApplyInternal(profile, ct), ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is how a superseded call ends, so it is only written to the
                // console; any other exception propagates to the awaiting caller.
                Console.WriteLine("旧任务被取消");
            }
            finally
            {
                // 等锁时就被取消的，没拿到锁也没禁用界面
                if (acquired)
                {
                    // Releasing the lock lets the next waiting ApplySceneAsync call proceed.
                    _applyLock.Release();
                    EnableUI();
                }
            }
        }

        /// <summary>
        /// 内部应用配置逻辑
        /// 按照特定顺序应用各项显示器参数
        /// </summary>
        /// <param name="profile">要应用的场景配置</param>
        /// <param name="token">取消令牌，用于支持任务取消</param>
        private void ApplyInternalIfChanged(SceneProfile profile, CancellationToken token)
        {
            // 注意顺序：先影响全局亮度/色彩的放前面

            // 亮度
            WriteIfChanged(0x10, profile.Brightness, token);

            // 对比度
            WriteIfChanged(0x12, profile.Contrast, token);

            // 清晰度
            WriteIfChanged(0x87, profile.Clarity, token);

            // Gamma
            WriteGamma(profile.Gamma, token);

            // 暗部增强
            WriteIfChanged(0x98, profile.DarkEnhance, token);

            // ODTime
            int odValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("ODTimeModel", profile.ODTime);
            // The OD mode name is mapped to its numeric code, and WriteIfChanged skips the write
            // when the monitor already reports that code.
            WriteIfChanged(0x1C, odValue, token);

            // HDR
            int hdrValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("HDRModel", profile.HDRModel);
            // The HDR mode name is mapped the same way before the conditional write to 0x21.
            WriteIfChanged(0x21, hdrValue, token);

            // DIC
            int dicValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("DICModel", profile.DICMode);
            // The DIC mode name becomes its numeric code before the conditional write to 0x1D.
            WriteIfChanged(0x1D, dicValue, token);

            // 饱和度
            WriteIfChanged(0x84, profile.Saturation, token);

            // 蓝光
            int blueValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("BlueLightModel", profile.LowBlueLight);
            // The low-blue-light mode name is mapped and written to 0x01, just before the color
            // step, which comes last.
            WriteIfChanged(0x01, blueValue, token);

            // 色温 & RGB
            WriteColor(profile, token);
        }

        /// <summary>
        /// 仅在值发生变化时写入显示器参数，避免不必要的写入操作
        /// </summary>
        /// <param name="code">参数代码</param>
        /// <param name="targetValue">目标值</param>
        /// <param name="token">取消令牌</param>
        private void WriteIfChanged(int code, int targetValue, CancellationToken token)
        {
            // Cancellation is checked once per parameter, so a cancel takes effect before the next
            // read and never interrupts a write in progress.
            token.ThrowIfCancellationRequested();

            // Each parameter costs one read. For example, if brightness reads 50 and the target is
            // 50, nothing is written and there is no pause; a target of 70 writes and then sleeps.
            int curValue = GartetroSdk.GetVcpValue(monitorId, code);
            if (curValue != targetValue)
            {
                // Only real writes are followed by the 40 ms pause before the next parameter, so
                // values that already match add no delay.
                GartetroSdk.SetVcpValue(monitorId, code, targetValue);

                //  写入后小延迟
                Thread.Sleep(40);
            }
        }

        /// <summary>
        /// 写入Gamma参数到显示器
        /// </summary>
        /// <param name="gammaString">Gamma值字符串</param>
        /// <param name="token">取消令牌</param>
        private void WriteGamma(string gammaString, CancellationToken token)
        {
            // A null or empty gamma text leaves the device gamma untouched.
            if (string.IsNullOrEmpty(gammaString)) return;

            // The dictionary maps device gamma codes to the text labels a profile stores, and the
            // lookup below searches it by value.
            var gammaMap = new Dictionary<int, string>
            {
                { 0x03, "1.8" },
                { 0x04, "2.0" },
                { 0x05, "2.2" },
                { 0x06, "2.4" },
                { 0x07, "2.6" }
            };

            // The reverse lookup turns "2.2" into code 0x05, while unmatched text yields the
            // default pair (0, null).
            var gammaCode = gammaMap.FirstOrDefault(x => x.Value == gammaString);
            // No entry has key 0, so comparing against the default pair reliably detects a miss;
            // for example, "1.9" writes nothing.
            if (!gammaCode.Equals(default(KeyValuePair<int, string>)))
                WriteIfChanged(0x23, gammaCode.Key, token);
        }

        /// <summary>
        /// 写入色彩参数到显示器
        /// </summary>
        /// <param name="profile">场景配置</param>
        /// <param name="token">取消令牌</param>
        private void WriteColorIfChanged(SceneProfile profile, CancellationToken token)
        {
            // The color mode name is mapped to its code and written to 0x14 before any channel
            // gains.
            int tempValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("ColorModel", profile.ColorModel);
            WriteIfChanged(0x14, tempValue, token);

            // Red, Green and Blue are written to 0x16, 0x18 and 0x1A only when the mapped color
            // code is 0x0C; for any other code the profile's channel values are ignored.
            if (tempValue == 0x0C)
            {
                WriteIfChanged(0x16, profile.Red, token);
                WriteIfChanged(0x18, profile.Green, token);
                WriteIfChanged(0x1A, profile.Blue, token);
            }
        }

        /// <summary>
        /// 根据场景配置更新UI控件值，在UI线程上安全地更新界面显示
        /// </summary>
        /// <param name="profile">场景配置</param>
        private void UpdateUI(SceneProfile profile)
        {
            // Invoke runs this synchronously on the UI thread and re-enters the method, so the
            // caller waits until the controls are set.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => UpdateUI(profile)));
                return;
            }
            // Only the five numeric sliders and their labels are refreshed here; the gamma
            // buttons, combo boxes and RGB sliders keep their current state.
            gradientSlider1.Value = profile.Brightness;
            label8.Text = profile.Brightness.ToString();

            gradientSlider2.Value = profile.Contrast;
            label11.Text = profile.Contrast.ToString();

            gradientSlider3.Value = profile.Clarity;
            label13.Text = profile.Clarity.ToString();

            // DarkEnhance passes through ConvertDarkBoost before display, whereas brightness,
            // contrast, clarity and saturation go to their sliders unchanged.
            int darkDb = MilaZa.Core.Tools.ConvertDarkBoost(profile.DarkEnhance);

            // The label shows the same converted number as the slider.
            gradientSlider4.Value = darkDb;
            label21.Text = darkDb.ToString();

            gradientSlider5.Value = profile.Saturation;
            label19.Text = profile.Saturation.ToString();
        }

        /// <summary>
        /// 禁用UI控件，防止在配置应用过程中用户进行其他操作
        /// </summary>
        private void DisableUI()
        {
            // Invoke blocks until the UI thread has run it, so the form is already disabled when
            // ApplySceneAsync starts the device writes.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(DisableUI));
                return;
            }
            // Disabling the form also disables every child control.
            this.Enabled = false;
        }

        /// <summary>
        /// 启用UI控件，配置应用完成后允许用户进行其他操作
        /// </summary>
        private void EnableUI()
        {
            // Like DisableUI, this is marshalled synchronously to the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(EnableUI));
                return;
            }
            // Re-enabling the form restores input to its child controls.
            this.Enabled = true;
        }

        /// <summary>
        /// 应用显示器参数到硬件
        /// 直接写入显示器配置，不进行平滑过渡
        /// </summary>
        /// <param name="profile">要应用的场景模式配置</param>
        private void Apply(SceneProfile profile)
        {
            // The dictionary maps device gamma codes to labels and is searched by value to find
            // the code to write.
            var gammaMap = new Dictionary<int, string>
                 {
                    { 3, "1.8" },
                    { 4, "2.0" },
                    { 5, "2.2" },
                    { 6, "2.4" },
                    { 7, "2.6" }
                  };

            // This second map links each gamma label to the radio button that represents it.
            var radioButtonMap = new Dictionary<string, ReRadioButton>
             {
                { "1.8",reRadioButton1   },
                { "2.0", reRadioButton2   },
                { "2.2", reRadioButton3    },
                { "2.4", reRadioButton4  },
                { "2.6", reRadioButton5 }
             };
            // A null profile returns here, after both maps are built but before any write.
            if (profile == null) return;
            //亮度
            GartetroSdk.SetVcpValue(monitorId, 0x10, profile.Brightness);
            // Each parameter is written to the device and then its slider is set; unlike
            // WriteIfChanged, every value is written regardless of the current device value and
            // without any delay.
            gradientSlider1.Value = profile.Brightness;
            // The label text is read back from the slider rather than from the profile.
            label8.Text = gradientSlider1.Value.ToString();
            //对比度
            GartetroSdk.SetVcpValue(monitorId, 0x12, profile.Contrast);
            gradientSlider2.Value = profile.Contrast;
            label11.Text = gradientSlider2.Value.ToString();
            //清晰度
            GartetroSdk.SetVcpValue(monitorId, 0x87, profile.Clarity);
            gradientSlider3.Value = profile.Clarity;
            label13.Text = gradientSlider3.Value.ToString();
            //gamma
            var selectedItem = gammaMap.FirstOrDefault(pair => pair.Value == profile.Gamma);

            // 检查是否找到匹配项
            if (!selectedItem.Equals(default(KeyValuePair<int, string>)))
            {
                // hexValue only feeds the console line below.
                int hexValue = selectedItem.Key;
                // 如果需要以十六进制字符串显示：
                Console.WriteLine($"Gamma 值 {profile.Gamma} 对应的代码是 0x{hexValue:X2}");
                // Gamma is written only on a match; for example, "2.4" writes 0x06, and unknown
                // text writes nothing.
                GartetroSdk.SetVcpValue(monitorId, 0x23, selectedItem.Key);
            }
            // The null check is needed because Dictionary.ContainsKey throws on a null key; the
            // radio button is checked independently of whether the write happened.
            if (profile.Gamma != null && radioButtonMap.ContainsKey(profile.Gamma))
            {
                var radio = radioButtonMap[profile.Gamma];
                radio.IsChecked = true;
            }
            //暗部增强
            GartetroSdk.SetVcpValue(monitorId, 0x98, profile.DarkEnhance);
            // Here the raw DarkEnhance value goes to the slider, with no ConvertDarkBoost step as
            // in UpdateUI.
            gradientSlider4.Value = profile.DarkEnhance;
            label21.Text = gradientSlider4.Value.ToString();
            //od
            int odValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("ODTimeModel", profile.ODTime);
            // The mapped OD code is written to 0x1C whatever it is.
            GartetroSdk.SetVcpValue(monitorId, 0x1c, odValue);
            // OD code 5 leaves reComboBox3 unchanged and writes the profile's ODValue to 0x1E,
            // matching ReadFromDevice, which reads 0x1E only for that code; any other code shows
            // its mode name.
            if (odValue != 5)
            {
                string odMode = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("ODTimeModel", odValue);
                reComboBox3.SelectedText = odMode;
            }
            else
            {
                GartetroSdk.SetVcpValue(monitorId, 0x1E, profile.ODValue);
            }
            //HDR
            int hdrValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("HDRModel", profile.HDRModel);
            GartetroSdk.SetVcpValue(monitorId, 0x21, hdrValue);
            // The combo text is the name mapped back from the numeric code, not the profile's own
            // string.
            reComboBox4.SelectedText = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("HDRModel", hdrValue);
            //DIC
            int dicValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("DICModel", profile.DICMode);
            GartetroSdk.SetVcpValue(monitorId, 0x1d, dicValue);
            // DIC follows the same pattern: write the mapped code, then show the name that maps
            // back from it.
            reComboBox5.SelectedText = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("DICModel", dicValue);
            //饱和度
            GartetroSdk.SetVcpValue(monitorId, 0x84, profile.Saturation);
            // Saturation is written directly, with its slider and label following.
            gradientSlider5.Value = profile.Saturation;
            label19.Text = gradientSlider5.Value.ToString();
            //蓝光
            int blueValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("BlueLightModel", profile.LowBlueLight);
            GartetroSdk.SetVcpValue(monitorId, 0x01, blueValue);
            // The blue-light combo shows the name for the code that was written.
            reComboBox2.SelectedText = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("BlueLightModel", blueValue);
            //色度
            int colorValue = MilaZa.Core.Tools.UnifiedMappingHelper.GetValue("ColorModel", profile.ColorModel);
            // The color code is written to 0x14 before the branch decides between the mode name
            // and the channel gains.
            GartetroSdk.SetVcpValue(monitorId, 0x14, colorValue);
            // For any code other than 0x0C only the mode name is shown; for 0x0C the three gains
            // are written and then read back.
            if (colorValue != 0x0C)
            {
                string colorMode = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("ColorModel", colorValue);
                reComboBox9.SelectedText = colorMode;
            }
            else
            {
                GartetroSdk.SetVcpValue(monitorId, 0x16, profile.Red);
                GartetroSdk.SetVcpValue(monitorId, 0x18, profile.Green);
                GartetroSdk.SetVcpValue(monitorId, 0x1a, profile.Blue);
                // The sliders show the values read back from the device after the writes, not the
                // profile's numbers.
                int red = GartetroSdk.GetVcpValue(monitorId, 0x16);
                gradientSlider6.Value = red;
                label29.Text = gradientSlider6.Value.ToString();
                int green = GartetroSdk.GetVcpValue(monitorId, 0x18);
                gradientSlider7.Value = green;
                label31.Text = gradientSlider7.Value.ToString();
                int blue = GartetroSdk.GetVcpValue(monitorId, 0x1a);
                gradientSlider8.Value = blue;
                label32.Text = gradientSlider8.Value.ToString();
            }
        }

        /// <summary>
        /// 从显示器硬件读取当前配置
        /// 将显示器当前参数转换为SceneProfile对象并返回
        /// </summary>
        /// <returns>包含当前显示器配置的SceneProfile对象</returns>
        private SceneProfile ReadFromDevice()
        {
            //gamma
            var gammaMap = new Dictionary<int, string>
            {
                { 3, "1.8" },
                { 4, "2.0" },
                { 5, "2.2" },
                { 6, "2.4" },
                { 7, "2.6" }
            };
            // Fields that are not read below keep their defaults, such as ODValue when the OD code
            // is not 5, and Red, Green and Blue when the color code is not 0x0C.
            SceneProfile SceneInfo = new SceneProfile();
            //亮度
            SceneInfo.Brightness = GartetroSdk.GetVcpValue(monitorId, 0x10);
            //对比度
            SceneInfo.Contrast = GartetroSdk.GetVcpValue(monitorId, 0x12);
            //清晰度
            SceneInfo.Clarity = GartetroSdk.GetVcpValue(monitorId, 0x87);
            //饱和度
            SceneInfo.Saturation = GartetroSdk.GetVcpValue(monitorId, 0x84);
            //gamma
            int gammaValue = GartetroSdk.GetVcpValue(monitorId, 0x23);
            // Gamma codes outside 3 to 7 leave Gamma null, which WriteGamma and Apply then skip.
            if (gammaMap.TryGetValue(gammaValue, out string gammaMode))
            {
                SceneInfo.Gamma = gammaMode;
            }
            else
            {
                // 可根据需求处理无效值
                SceneInfo.Gamma = null;
            }
            //暗部增强// 动态暗部增强
            SceneInfo.DarkEnhance = GartetroSdk.GetVcpValue(monitorId, 0x98);
            //od
            // 获取当前值
            int odvalue = GartetroSdk.GetVcpValue(monitorId, 0x1c);
            // 直接从映射获取模式名
            SceneInfo.ODTime = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("ODTimeModel", odvalue);

            // 自定义模式才读取VCP 30
            if (odvalue == 5)
            {
                // The extra OD value is read only for code 5, mirroring Apply's write to 0x1E.
                SceneInfo.ODValue = GartetroSdk.GetVcpValue(monitorId, 0x1E);
            }
            //HDR
            int hdrvalue = GartetroSdk.GetVcpValue(monitorId, 0x21);
            // The HDR code is stored as its mode name, as returned by GetKey for that value.
            SceneInfo.HDRModel = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("HDRModel", hdrvalue);
            //DIC
            int dicvalue = GartetroSdk.GetVcpValue(monitorId, 0x1d);
            // The DIC code is likewise turned into a name.
            SceneInfo.DICMode = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("DICModel", dicvalue);
            //蓝光
            int bluevalue = GartetroSdk.GetVcpValue(monitorId, 0x01);
            // The blue-light code is stored as its mapped name.
            SceneInfo.LowBlueLight = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("BlueLightModel", bluevalue);
            //色温
            int colorvalue = GartetroSdk.GetVcpValue(monitorId, 0x14);
            // The profile stores the color mode name, while the numeric code is still needed for
            // the test below.
            SceneInfo.ColorModel = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("ColorModel", colorvalue);

            // The channel gains are read only for code 0x0C, matching the condition Apply uses to
            // write them.
            if (colorvalue == 0x0C)
            {
                SceneInfo.Red = GartetroSdk.GetVcpValue(monitorId, 0x16);
                SceneInfo.Green = GartetroSdk.GetVcpValue(monitorId, 0x18);
                SceneInfo.Blue = GartetroSdk.GetVcpValue(monitorId, 0x1a);
            }
            // The caller receives a fresh profile built from device reads.
            return SceneInfo;
        }

        /// <summary>
        /// 从Windows端UI控件读取当前配置
        /// 将界面上的选择转换为SceneProfile对象用于导出或验证
        /// </summary>
        /// <returns>包含当前界面配置的SceneProfile对象</returns>
        private SceneProfile ReadWinFromDevice()
        {
            //gamma
            var gammaMap = new Dictionary<int, string>();
            gammaMap.Add(1, "1");
            gammaMap.Add(2, "2");
            gammaMap.Add(3, "1.8");
            gammaMap.Add(4, "2.0");
            gammaMap.Add(5, "2.2");
            gammaMap.Add(6, "2.4");
            gammaMap.Add(7, "2.6");
            // isSpecialGamma decides what the first buttons mean: "1" and "2" on buttons 1 and 2,
            // or otherwise the five standard values; the gammaRadioButtonMap field is replaced on
            // each call.
            if (isSpecialGamma)
            {
                gammaRadioButtonMap = new Dictionary<string, ReRadioButton>
                {
                     ["1"] = reRadioButton1,
                     ["2"] = reRadioButton2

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
                     ["2.6"] = reRadioButton5

                };
            }
            // Most values come from the controls, but dark enhance is the exception and is read
            // from the device through VCP 0x98.
            SceneProfile SceneInfo = new SceneProfile();
            //亮度
            SceneInfo.Brightness = gradientSlider1.Value;
            //对比度
            SceneInfo.Contrast = gradientSlider2.Value;
            //清晰度
            SceneInfo.Clarity = gradientSlider3.Value;
            //饱和度
            SceneInfo.Saturation = gradientSlider5.Value;
            //gamma
            var selectedEntry = gammaRadioButtonMap.FirstOrDefault(kv => kv.Value.IsChecked);

            // With no button checked, FirstOrDefault gives a pair whose Value is null, so Gamma
            // stays unset; for example, with isSpecialGamma true and button 2 checked, Gamma
            // becomes "2".
            if (selectedEntry.Value != null)
            {
                // The map key is the stored gamma label.
                SceneInfo.Gamma = selectedEntry.Key;    // 直接取 Key
                string gammaValueText = selectedEntry.Value.Text;
            }
            //暗部增强// 动态暗部增强
            SceneInfo.DarkEnhance = GartetroSdk.GetVcpValue(monitorId, 0x98);
            //od
            SceneInfo.ODTime = reComboBox3.SelectedText;
            //HDR
            SceneInfo.HDRModel = reComboBox4.SelectedText;
            //DIC
            SceneInfo.DICMode = reComboBox5.SelectedText;
            //蓝光

            SceneInfo.LowBlueLight = reComboBox2.SelectedText;
            //色温

            SceneInfo.ColorModel = reComboBox9.SelectedText;

            // The RGB sliders are copied only when the color combo reads "自定义"; otherwise the
            // channel fields keep their defaults.
            if (SceneInfo.ColorModel == "自定义")
            {
                SceneInfo.Red = gradientSlider6.Value;
                SceneInfo.Green = gradientSlider7.Value;
                SceneInfo.Blue = gradientSlider8.Value;
            }

            // The returned profile is what Export writes.
            return SceneInfo;
        }

        /// <summary>
        /// 处理窗体鼠标按下事件，启用窗体拖动功能
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">鼠标事件参数</param>
        private void GARTETROMain_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing the mouse on the form surface starts a window drag.
            BeginWindowDrag(e);
        }
        // timer1 的 Tick 事件（设计器已绑定），无需处理
        private void timer1_Tick(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 处理显示器切换事件
        /// 当用户选择不同的显示器时，更新当前显示器配置和UI显示
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private async void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

            // This log runs before the guard checks, so every change event is recorded.
            LogHelper.Info("切换前id" + AppState.CurrentDisplayId);
            try
            {
                LogHelper.Info("reComboBox1_SelectedIndexChanged切换前id" + monitorId);
                LogHelper.Info("reComboBox1_SelectedIndexChanged切换信息" + AppState.CurrentName);
                // _isInitializing blocks programmatic index changes, such as the restore below,
                // from re-running this handler.
                if (_isInitializing) return;
                // The flag is reset before the index is validated, so even a rejected or ignored
                // selection clears it.
                isSpecialGamma = false;
                int index = reComboBox1.SelectedIndex;

                // An out-of-range index, such as -1 when the selection is cleared, is ignored.
                if (index < 0 || index >= monitors.Length)
                    return;
                var monitor = monitors[index];


                // Choosing the same monitor id again skips the whole refresh, while an empty id on
                // either side always refreshes.
                if (!string.IsNullOrEmpty(monitor.id) && !string.IsNullOrEmpty(_lastMonitorId) && monitor.id == _lastMonitorId)
                {
                    LogHelper.Info("显示器id未变化，跳过刷新");
                    return;
                }
                // A monitor with ishkc 0 is refused: the previous valid index is restored under
                // _isInitializing so the handler does not re-enter, and monitorId stays unchanged.
                if (monitor.ishkc == 0)
                {
                    UiDialogHelper.ShowMessage(this, "不支持HKC以外显示器", "", MessageBoxButtons.OK, MessageBoxIcon.None);
                    _isInitializing = true;
                    reComboBox1.SelectedIndex = _lastValidIndex;
                    _isInitializing = false;
                    return;
                }
                LogHelper.Info($"[切换显示器] 当前选择的显示器ID: {monitor.id}, SN: {monitor.sn}, 名称: {monitor.name}");
                // The same id is stored in monitorId, _currentMonitorId and AppState, so code
                // reading any of them sees the new monitor.
                monitorId = monitor.id;
                _currentMonitorId = monitor.id;
                AppState.CurrentDisplayId = monitor.id;
                AppState.MonitorName = monitor.name;
                AppState.MonitorIndex = index;
                AppState.MonitorInfo = monitor;
                LogHelper.Info("切换后新的id" + AppState.CurrentDisplayId);
                ClearNonGartetroAutoSelectionState("manual-gartetro-selection");
                Tools.SaveSelectedMonitorId(monitor.id);
                // The choice is persisted through Tools before the slower loading steps begin.
                Tools.SaveLastGartetroMonitorId(monitor.id);
                // ✅ 显示等待弹窗
                CenterFormClass.ShowCentered("正在切换显示器...", this);
                // The loading popup stays open while the ability data is awaited.
                var ability = await GetOrLoadMonitorAbilityAsync(monitorId);

                ApplyMonitorAbility(ability);

                // InitColorTempUI receives the monitorAbility field right after
                // ApplyMonitorAbility has run.
                InitColorTempUI(monitorId, monitorAbility);


                var sceneModes = Tools.GetSceneModes();


                for (int i = 0; i < sceneModes.Count; i++)
                {
                    // Ids start at 1 in dictionary order, and Convert.ToByte throws for keys
                    // outside 0 to 255, which the catch below would log.
                    AppState.SceneModes.Add(new QingJingModel() { Id = i + 1, name = sceneModes.ElementAt(i).Value, zhiling = System.Convert.ToByte(sceneModes.ElementAt(i).Key) });
                }
                // The restore target and the last id are updated only after ability and scene
                // modes have loaded, so an earlier failure keeps the previous ones.
                _lastValidIndex = index;
                _lastMonitorId = monitor.id;
                // 创建新的监控器服务实例
                _monitorService = new MonitorService(monitorId);
                ApplyMonitor(monitor);
                if (allModes == null) await GARTETROMain_LoadAsync();   // 启动时选中的是非HKC显示器，跳过了加载，这里补上
                // The mode buttons are rebuilt from allModes, which the line above loads if it is
                // still null.
                BuildSceneModeUI(allModes);
                SetSelectedModeLabel(publicModeCode);
                InitMonitorUI(this, AppState.MonitorAbility);

                // 刷新UI显示（可选）
                await RefreshUiAsync();
                // The window stops being topmost once the switch has progressed this far.
                base.TopMost = false;
                tiButton1.SendToBack();
                tiButton3.SendToBack();
                tiButton4.SendToBack();
                tiButton5.SendToBack();
                // A reply of -1 is treated as a failed read, and label1 keeps its previous text,
                // which getmoshi uses further down.
                int displayModel = GartetroSdk.GetVcpValue(monitorId, 0x26);
                if (displayModel != -1)
                {
                    string dispMode = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("DisplayModel", displayModel);
                    label1.Text = dispMode;
                }

                // _lastValidIndex equals index here, so both labels describe the newly chosen
                // monitor.
                label3.Text = GetDisplayRefreshRate(monitors[_lastValidIndex]);
                label5.Text = GetDisplayResolution(monitors[_lastValidIndex]);

                // Only the first menu button is shown as selected, matching the scene-mode page
                // opened below.
                menuButton1.IsSelected = true;
                menuButton2.IsSelected = false;
                menuButton3.IsSelected = false;
                menuButton4.IsSelected = false;
                menuButton5.IsSelected = false;
                menuButton6.IsSelected = false;
                menuButton7.IsSelected = false;

                // The scene-mode page is shown while the other panels, the import and export
                // buttons and the other sections are hidden.
                qingjingmoshi(true);
                panel4.Visible = false;
                panelXiuXian.Visible = false;
                panelChuangZuo.Visible = false;
                panel13.Visible = false;
                reButton3.Visible = false;
                reButton4.Visible = false;
                youxifuzhu(false);
                zidongpipei(false);
                qitashezhi(false);
                kuaijiejian(false);
                oledshezhi(false);
                ruanjianshezhi(false);
                zhuomianfenqushezhi(false);
                // The mode name in label1, just refreshed from 0x26 when that read succeeded,
                // selects the current mode.
                getmoshi(label1.Text, true);
                await PromptExtendModeForPageIfNeededAsync("情景模式", "InitDefaultSceneMode");
                // This setting can only turn isAutoBackup on; a value other than "1" leaves it as
                // it was.
                if (ConfigurationManager.AppSettings["AutoBackup"] == "1") { isAutoBackup = true; }
                reComboBox1.Enabled = true;
                // ✅ 关闭等待弹窗
                CenterFormClass.CloseLoading();
            }
            catch (Exception ex)
            {
                // Any failure is logged and the popup is closed, and whatever UI state was already
                // updated stays as it is.
                LogHelper.Error("切换显示器错误：" + ex.Message);
                CenterFormClass.CloseLoading();
            }
        }

        /// <summary>
        /// 处理第六个Gamma单选按钮的点击事件
        /// 清除其他Gamma按钮的选中状态，然后按该按钮标注的数值设置Gamma
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void reRadioButton6_Click(object sender, EventArgs e)
        {
            // The other gamma buttons are cleared by hand before this one is checked.
            reRadioButton1.IsChecked = false;
            reRadioButton2.IsChecked = false;
            reRadioButton3.IsChecked = false;
            reRadioButton4.IsChecked = false;
            reRadioButton5.IsChecked = false;
            reRadioButton6.IsChecked = true;

            // LabelText is parsed as a double, with 0.0 if parsing fails, and sent through
            // SetGamma instead of the coded 0x23 writes used elsewhere in this file.
            GartetroSdk.ResultMessage(GartetroSdk.SetGamma(monitorId, ConvertHelper.ToDouble(reRadioButton6.LabelText, 0.0)), "");

            // The configuration for currentMode is saved after the gamma write.
            AutoSaveConfig(currentMode);
        }

        /// <summary>
        /// The Load event forwards to GARTETROMain_LoadAsync, the same routine the monitor switch
        /// calls when allModes is still null.
        /// </summary>
        private async void GARTETROMain_Load(object sender, EventArgs e)
        {
            await GARTETROMain_LoadAsync();
        }
    }
}
