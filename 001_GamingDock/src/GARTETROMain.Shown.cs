using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Web;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.Properties;
using MilaZa.Services;
namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Static, so one set is shared by every instance of this form for the life of the process.
        /// </summary>
        private static HashSet<string> _firmwareErrorShown = new HashSet<string>();

        private sealed class MonitorAbilityLoadResult
        {
            public MonitorAbility Ability { get; set; }
            public bool IsPublic { get; set; }
        }

        private sealed class ColorTempSettingsState
        {
            /// <summary>
            /// Keys compare case-insensitively, so keys that differ only in letter case share one
            /// entry.
            /// </summary>
            public Dictionary<string, ColorTempMonitorSettings> Monitors { get; set; } =
                new Dictionary<string, ColorTempMonitorSettings>(StringComparer.OrdinalIgnoreCase);
        }

        private sealed class ColorTempMonitorSettings
        {
            /// <summary>
            /// Color temperature keys follow the same case-insensitive rule.
            /// </summary>
            public Dictionary<string, ColorTempRgbSettings> ColorTemperatures { get; set; } =
                new Dictionary<string, ColorTempRgbSettings>(StringComparer.OrdinalIgnoreCase);
        }

        private sealed class ColorTempRgbSettings
        {
            public int Red { get; set; }
            public int Green { get; set; }
            public int Blue { get; set; }
            public string UpdatedAt { get; set; } = string.Empty;
        }

        private sealed class ColorTempChangeResult
        {
            public (int R, int G, int B) RgbValues { get; set; }
            public int CacheColorTemp { get; set; }
            public (int R, int G, int B) ValidRgbValues { get; set; }
            public bool ShouldSaveCache { get; set; }
        }

        /// <summary>
        /// Runs once, because the handler unsubscribes itself before doing any work.
        /// </summary>
        private async void GARTETROMain_Shown(object sender, EventArgs e)
        {
            Shown -= GARTETROMain_Shown;
            if (UseStartupOverlay)
                CenterFormClass.ShowCentered("系统正在初始化...", this);

            // Yielding lets the form and the overlay paint before the synchronous initialization
            // occupies the UI thread.
            await Task.Yield();

            try
            {
                InitializeStartup();

                // UI 不刷新就不会真正先出现
                PerformLayout();
                Invalidate(true);
                Update();
                // The second yield lets messages queued by the forced paint run before
                // StartupReady subscribers start their work.
                await Task.Yield();
            }
            catch (Exception ex)
            {
                LogHelper.Error("GARTETROMain 启动入口页初始化失败：" + ex);
                // Rethrowing from an async void handler raises the exception on the UI
                // synchronization context, and StartupReady is then never raised.
                throw;
            }
            finally
            {
                // The overlay is closed whether initialization succeeds or fails.
                if (UseStartupOverlay)
                    CenterFormClass.CloseLoading();
            }

            StartupReady?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// values is dynamic, so a missing member or an incompatible type throws at run time and
        /// lands in the catch below. Controls updated before the failure keep their new values.
        /// Each reading is clamped into its slider's range: with Minimum 0 and Maximum 100, a
        /// Brightness of 130 becomes 100, and the label shows the clamped value.
        /// </summary>
        private void ApplyDisplayValuesToUi(dynamic values)
        {
            try
            {
                // 亮度
                if (gradientSlider1 != null)
                {
                    gradientSlider1.Value = Math.Max(
                        gradientSlider1.Minimum,
                        Math.Min(gradientSlider1.Maximum, values.Brightness)
                    );

                    label8.Text = gradientSlider1.Value.ToString();
                }

                // 对比度
                if (gradientSlider2 != null)
                {
                    gradientSlider2.Value = Math.Max(
                        gradientSlider2.Minimum,
                        Math.Min(gradientSlider2.Maximum, values.Contrast)
                    );

                    label11.Text = gradientSlider2.Value.ToString();
                }

                // 锐度
                if (gradientSlider3 != null)
                {
                    gradientSlider3.Value = Math.Max(
                        gradientSlider3.Minimum,
                        Math.Min(gradientSlider3.Maximum, values.Sharpness)
                    );

                    label13.Text = gradientSlider3.Value.ToString();
                }

                // Gamma：设备值 1~7 转为界面按钮值
                var gamma = new Dictionary<int, string>
        {
            {1, "1.0"},
            {2, "2.0"},
            {3, "1.8"},
            {4, "2.0"},
            {5, "2.2"},
            {6, "2.4"},
            {7, "2.6"}
        };

                var gammaRadioButtons = new Dictionary<string, ReRadioButton>
        {
            {"1.0", reRadioButton6},
            {"1.8", reRadioButton1},
            {"2.0", reRadioButton2},
            {"2.2", reRadioButton3},
            {"2.4", reRadioButton4},
            {"2.6", reRadioButton5}
        };

                // Every button is cleared first, so a device gamma outside 1..7 leaves no button
                // checked. Device values 2 and 4 both select the 2.0 button.
                foreach (var item in gammaRadioButtons.Values)
                {
                    if (item != null)
                        item.IsChecked = false;
                }

                if (
                    gamma.TryGetValue(values.Gamma, out string gammaKey) &&
                    gammaRadioButtons.ContainsKey(gammaKey) &&
                    gammaRadioButtons[gammaKey] != null
                )
                {
                    gammaRadioButtons[gammaKey].IsChecked = true;
                }

                // 暗部增强
                if (gradientSlider4 != null)
                {
                    // The label shows the converted value before clamping, so it can differ from
                    // the slider position when the conversion falls outside the slider range.
                    int darkBoostUi = Tools.ConvertDarkBoost(values.DarkField);

                    gradientSlider4.Value = Math.Max(
                        gradientSlider4.Minimum,
                        Math.Min(gradientSlider4.Maximum, darkBoostUi)
                    );

                    label21.Text = darkBoostUi.ToString();
                }

                // 饱和度
                if (gradientSlider5 != null)
                {
                    gradientSlider5.Value = Math.Max(
                        gradientSlider5.Minimum,
                        Math.Min(gradientSlider5.Maximum, values.Saturation)
                    );

                    label19.Text = gradientSlider5.Value.ToString();
                }

                // 红
                if (gradientSlider6 != null)
                {
                    gradientSlider6.Value = Math.Max(
                        gradientSlider6.Minimum,
                        Math.Min(gradientSlider6.Maximum, values.Red)
                    );

                    label29.Text = gradientSlider6.Value.ToString();
                }

                // 绿
                if (gradientSlider7 != null)
                {
                    gradientSlider7.Value = Math.Max(
                        gradientSlider7.Minimum,
                        Math.Min(gradientSlider7.Maximum, values.Green)
                    );

                    label31.Text = gradientSlider7.Value.ToString();
                }

                // 蓝
                if (gradientSlider8 != null)
                {
                    gradientSlider8.Value = Math.Max(
                        gradientSlider8.Minimum,
                        Math.Min(gradientSlider8.Maximum, values.Blue)
                    );

                    label32.Text = gradientSlider8.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown to the user and are not rethrown.
                UiDialogHelper.ShowMessage(this, "刷新 UI 失败：" + ex.Message);
            }
        }
    }
}
