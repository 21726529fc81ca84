/*
 * Drives the main form on the shared UI thread against the SDK's three simulated monitors: two HKC
 * models and one DELL, identified by the display ids below. Tests start at the device picker or go
 * straight to the display page. They then read private combo boxes and labels to check the
 * selected monitor's mode, refresh rate, resolution and capability-driven options. Choosing the
 * DELL monitor is expected to be refused with a prompt. Each test closes its form through Stop in
 * a finally block.
 */
using System;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 主窗体：启动进入设备选择页 → 显示器 → 显示器列表与能力；窗口与托盘；非 HKC 显示器时的点击锁定
    public class MainFormTests
    {
        /// <summary>
        /// The ids follow the order of the monitor combo's items: G27 is index 0, Oled index 1 and
        /// Dell index 2.
        /// </summary>
        private const string G27 = @"\\.\DISPLAY1\Monitor0";
        private const string Oled = @"\\.\DISPLAY2\Monitor0";
        private const string Dell = @"\\.\DISPLAY3\Monitor0";

        [Fact]
        public void Start_shows_the_device_picker_then_the_monitors_with_the_HKC_monitors_mode_rate_and_abilities() => OnUi(() =>
        {
            var form = ShowPicker(null);
            try
            {
                // The keyboard tile only shows a prompt; AnswerDialogs closes it and returns its
                // text.
                Assert.Contains("开发中", AnswerDialogs(() => On(Tile(form, "键盘"), "OnClick")));

                OpenDisplay(form);
                var combo = Get<ReComboBox>(form, "reComboBox1");
                Assert.Equal(new[] { "HKC G27Q", "HKC OLED M2", "DELL P2419H" }, combo.Items);
                Assert.Equal(0, combo.SelectedIndex);
                // The model label must show the mapping key for the value the SDK reports for VCP
                // code 0x26 on G27.
                Assert.Equal(Tools.UnifiedMappingHelper.GetKey("DisplayModel", GartetroSdk.GetVcpValue(G27, 0x26)), Get<Label>(form, "label1").Text);
                Assert.Equal("165Hz", Get<Label>(form, "label3").Text);
                Assert.Equal("2560x1440", Get<Label>(form, "label5").Text);
                // 能力决定的下拉项：色温 0x14 的五个选项
                Assert.Equal(new[] { "冷白色", "暖色", "冷色", "标准", "自定义" }, Get<ReComboBox>(form, "reComboBox9").Items);
            }
            finally
            {
                Stop(form);
            }
        });

        [Fact]
        public void A_non_HKC_monitor_is_refused_another_HKC_monitor_reloads_and_is_restored_next_start() => OnUi(() =>
        {
            var form = Start(null);
            var combo = Get<ReComboBox>(form, "reComboBox1");
            try
            {
                // Selecting DELL raises the refusal prompt, and the selection returns to index 0.
                Assert.Equal("不支持HKC以外显示器", AnswerDialogs(() => combo.SelectedIndex = 2));
                Assert.Equal(0, combo.SelectedIndex);

                combo.SelectedIndex = 1;
                // The resolution changing to 3840x2160 marks the reload for OLED; Idle then waits
                // for its overlay to close before the rate is checked.
                Assert.True(Pump(() => Get<Label>(form, "label5").Text == "3840x2160"), "切换到 OLED 后未重新加载");
                Idle();
                Assert.Equal("240Hz", Get<Label>(form, "label3").Text);
                // The choice is saved, and the second start below depends on it.
                Assert.Equal(Oled, Tools.LoadSelectedMonitorId());
            }
            finally
            {
                Stop(form);
            }

            // Starting with the OLED id saved must select index 1 and load that monitor's page.
            form = Start(Oled);
            try
            {
                Assert.Equal(1, Get<ReComboBox>(form, "reComboBox1").SelectedIndex);
                Assert.Equal("3840x2160", Get<Label>(form, "label5").Text);
            }
            finally
            {
                Stop(form);
            }
        });

        [Fact]
        public void Started_on_a_saved_non_HKC_monitor_choosing_an_HKC_one_loads_the_page_for_it() => OnUi(() =>
        {
            var form = Start(Dell);   // 启动时跳过了加载
            try
            {
                // With DELL saved, no page was loaded, so picking index 0 must trigger the first
                // load.
                Get<ReComboBox>(form, "reComboBox1").SelectedIndex = 0;
                Assert.True(Pump(() => Get<Label>(form, "label5").Text == "2560x1440"), "切换到 G27Q 后未加载");
                Idle();
                Assert.Equal("165Hz", Get<Label>(form, "label3").Text);
            }
            finally
            {
                Stop(form);
            }
        });

        [Fact]
        public void Minimise_hides_to_tray_restore_shows_it_and_a_lone_non_HKC_monitor_locks_clicks() => OnUi(() =>
        {
            var form = Start(G27);
            try
            {
                // smallButton1 sends the form to the tray: it is hidden and IsTrayMinimized is
                // set.
                On(Get<SmallButton>(form, "smallButton1"), "OnClick");
                Assert.False(form.Visible);
                Assert.True(form.IsTrayMinimized);
                form.ShowMainWindowInForeground();
                // The restore is awaited by pumping until the form is visible in normal state.
                Assert.True(Pump(() => form.Visible && form.WindowState == FormWindowState.Normal));
                Assert.False(form.IsTrayMinimized);
                Idle();

                // 热插拔后自动选中非 HKC 显示器（热插拔流程所走的 ApplySelectedMonitorIndex）：
                // 除显示器下拉框和窗口按钮外的点击被拦下
                Call(form, "ApplySelectedMonitorIndex", 2, false);
                // A left-button-down message (0x0201) aimed at a menu button. PreFilterMessage
                // returning true means the form swallows it.
                var down = Message.Create(Get<MenuButton>(form, "menuButton2").Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                Assert.True(form.PreFilterMessage(ref down));
                var onCombo = Message.Create(Get<ReComboBox>(form, "reComboBox1").Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                // The same message on the monitor combo passes through, so another monitor can
                // still be picked.
                Assert.False(form.PreFilterMessage(ref onCombo));
                // Nothing is opened here. This waits up to 10 seconds for a message box and closes
                // any that appears, so none outlives the form.
                AnswerDialogs(() => { });
            }
            finally
            {
                Stop(form);
            }
        });
    }
}
