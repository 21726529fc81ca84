/*
 * Drives the real main form's scene-mode page against the simulated monitor G27 and reads the
 * monitor's VCP values back to check what each click, drag or combo choice wrote. Each test runs
 * inside OnUi and starts the form with Start, which writes 0x26 = 1 before the form appears. Each
 * test ends with Stop in finally, so the next test finds the same starting monitor even after a
 * failed assert. Writes that land later are awaited with Pump and a condition on the monitor.
 * Private fields and methods are reached by name through Get and Call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using Newtonsoft.Json.Linq;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 情景模式页（任务 4–7）：主窗体在 xvfb 下真的显示，经页面上的控件操作模拟显示器 G27Q，
    // 再从显示器读回 VCP；异步流程靠在本线程上泵消息推进
    public class SceneTests : IClassFixture<CloudServerFixture>
    {
        /// <summary>
        /// Device path of the simulated monitor; SdkTests and ShortcutTests use the same one, so
        /// values left on it carry between classes.
        /// </summary>
        private const string G27 = @"\\.\DISPLAY1\Monitor0";
        private readonly CloudServerFixture _cloud;

        public SceneTests(CloudServerFixture cloud)
        {
            _cloud = cloud;
            // xUnit builds a new instance for every test, so each test gets a freshly built
            // client, created after the fixture's server is up.
            Program.ApiContext.AppApi = new AppApiClient(); // 指向本测试的云端替身
        }

        /// <summary>
        /// Reads straight from the monitor through the SDK, not from any control, so asserts see
        /// what was actually written.
        /// </summary>
        private static int Vcp(int code) => GartetroSdk.GetVcpValue(G27, code);

        // 点一个模式标签（BuildSceneModeUI 按显示器 0x26 能力生成）
        private static LightLabel ClickMode(GARTETROMain form, int code)
        {
            // Single throws when no label or more than one label has the code; mode 1 has no
            // label, so ClickMode(form, 1) would fail here.
            var label = Get<System.Collections.Generic.List<LightLabel>>(form, "_allLabels").Single(l => ((SceneMode)l.Tag).Code == code);
            On(label, "OnClick");
            // Callers check the monitor right after ClickMode returns, so Idle is called before
            // returning.
            Idle();
            return label;
        }

        // 拖滑块：按下、拖到 x、松开（GradientSlider 按位置定值）
        private static void Drag(GradientSlider slider, int x)
        {
            // Down and up happen at the same x with no move in between, so the value comes from
            // the press position alone, e.g. Width / 4 for a quarter of the way along.
            On(slider, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
            On(slider, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0));
        }

        private static GARTETROMain Start()
        {
            GartetroSdk.InitSdk();
            // Mode 1 is set before the form is shown, so the page is built with no user mode
            // current and no label lit.
            GartetroSdk.SetVcpValue(G27, 0x26, 1);
            return MainFormHost.Start(G27);
        }

        private static void Stop(GARTETROMain form)
        {
            MainFormHost.Stop(form);
            // The 0x57 reset comes before the 0x26 write, so the mode ends at 1 whatever the reset
            // does to it.
            GartetroSdk.SetVcpValue(G27, 0x57, 1); // 起始值（0x26 除外）
            GartetroSdk.SetVcpValue(G27, 0x26, 1);
        }

        private static void Set(ReComboBox combo, string text)
        {
            // Items are picked by their shown text, such as "自定义" or "开启", so a renamed item
            // breaks the matching test.
            combo.SelectedText = text;
            Idle();
        }

        [Fact]
        public void A_mode_click_writes_0x26_and_lights_its_label_reset_writes_0x57_user_modes_show_import_export() => OnUi(() =>
        {
            var form = Start();
            try
            {
                var labels = Get<System.Collections.Generic.List<LightLabel>>(form, "_allLabels");
                // The monitor's mode list 1–7, 18, 19, 20 yields these nine labels, with 18–20
                // written in hex; mode 1 gets none.
                Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 0x12, 0x13, 0x14 }, labels.Select(l => ((SceneMode)l.Tag).Code)); // 显示器 0x26 能力（标准模式无标签）

                var rpg = ClickMode(form, 3);
                Assert.Equal(3, Vcp(0x26));
                Assert.Equal("RPG模式", Get<Label>(form, "label1").Text);
                // Only the clicked label is lit; a label left lit by a previous mode would add a
                // second element.
                Assert.Equal(new[] { rpg }, labels.Where(l => l.IsLighted));

                // Brightness is moved away from 80 so the reset below has something to change.
                GartetroSdk.SetVcpValue(G27, 0x10, 20);
                On(Get<ReButton>(form, "reButton1"), "OnClick");
                Idle();
                Assert.Equal(80, Vcp(0x10)); // 0x57 恢复出厂值
                // The slider follows the monitor after the reset, not only the VCP.
                Assert.Equal(80, Get<GradientSlider>(form, "gradientSlider1").Value);

                ClickMode(form, 0x13);
                Assert.Equal(0x13, Vcp(0x26));
                Assert.Equal("用户模式2", Get<Label>(form, "label1").Text);
                // reButton4 exports and reButton3 imports, as the export/import test shows; both
                // are visible once a user mode is current.
                Assert.True(Get<ReButton>(form, "reButton3").Visible && Get<ReButton>(form, "reButton4").Visible);

                // 显示器上换到用户模式1后刷新：记下的是点亮的 1，不是熄灭的 2
                GartetroSdk.SetVcpValue(G27, 0x26, 0x12);
                // The private refresh returns a Task, which is passed to Run; the mode is changed
                // on the monitor only, so the page must read it back itself.
                Run((System.Threading.Tasks.Task)Call(form, "RefreshSceneModePageOnlyAsync"));
                // modelIndex is the user-mode number: 0x12 gives 1, and 0x13 gives 2, matching
                // ModeId 2 in the import test.
                Assert.Equal(1, Get<int>(form, "modelIndex"));
            }
            finally
            {
                Stop(form);
            }
        });

        [Fact]
        public void Sliders_gamma_colour_temperature_blue_light_response_time_and_HDR_write_their_VCPs() => OnUi(() =>
        {
            var form = Start();
            try
            {
                var brightness = Get<GradientSlider>(form, "gradientSlider1");
                Drag(brightness, brightness.Width / 4);
                // The value must differ from the default 80, so a drag that changed nothing cannot
                // pass just because 0x10 already equals the slider.
                Assert.True(Pump(() => Vcp(0x10) == brightness.Value && brightness.Value != 80), "亮度未写入 0x10");
                Assert.Equal(brightness.Value.ToString(), Get<Label>(form, "label8").Text);

                On(Get<ReRadioButton>(form, "reRadioButton1"), "OnClick");
                Assert.Equal(3, Vcp(0x23)); // 1.8
                On(Get<ReRadioButton>(form, "reRadioButton4"), "OnClick");
                Assert.Equal(6, Vcp(0x23)); // 2.4（SetGamma）

                // The file is deleted first, so the serial number checked below can only come from
                // this run's colour-temperature choice.
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ColorTempSettings.json"));
                Set(Get<ReComboBox>(form, "reComboBox9"), "自定义");
                Assert.Equal(0x0C, Vcp(0x14));
                // The custom choice writes 0x0C to 0x14 and unlocks the RGB sliders; choosing warm
                // (0x14 = 5) locks them again.
                Assert.True(Get<GradientSlider>(form, "gradientSlider6").Enabled && Get<GradientSlider>(form, "gradientSlider8").Enabled);
                var red = Get<GradientSlider>(form, "gradientSlider6");
                Drag(red, red.Width / 3);
                Assert.True(Pump(() => Vcp(0x16) == red.Value), "红色未写入 0x16");
                Set(Get<ReComboBox>(form, "reComboBox9"), "暖色");
                Assert.Equal(5, Vcp(0x14));
                Assert.False(red.Enabled);
                // The file holds the same string that the cloud upload sends as sn.
                Assert.Contains("HKCG27Q2401000123", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ColorTempSettings.json")));

                Set(Get<ReComboBox>(form, "reComboBox2"), "2级");
                Assert.Equal(3, Vcp(0x01));

                // The custom OD value is read before the choice, so the next checks can prove that
                // choosing custom leaves it alone.
                int customOd = Vcp(0x1E);
                Set(Get<ReComboBox>(form, "reComboBox3"), "自定义");
                Assert.True(Pump(() => Vcp(0x1C) == 5), "响应时间未写入 0x1C");
                // Pump returns false when 0x1E never changes during the 1000 wait, which is what
                // the test requires.
                Assert.False(Pump(() => Vcp(0x1E) != customOd, 1000), "选自定义改掉了自定义 OD");
                var od = Get<GradientSlider>(form, "gradientSlider9");
                Assert.True(od.Visible);
                Drag(od, od.Width / 2);
                Assert.True(Pump(() => Vcp(0x1E) == od.Value && od.Value > 0), "自定义 OD 未写入 0x1E");
                // 刷新两次，下面一行只下移一次；显示器换成非自定义后刷新，滑块收起、回原位
                Run((System.Threading.Tasks.Task)Call(form, "RefreshUiAsync"));
                Run((System.Threading.Tasks.Task)Call(form, "RefreshUiAsync"));
                // Two refreshes in a row must move label23 down by 20 only once, from 182 to 202.
                Assert.Equal(182 + 20, Get<Label>(form, "label23").Top);
                GartetroSdk.SetVcpValue(G27, 0x1C, 1);
                Run((System.Threading.Tasks.Task)Call(form, "RefreshUiAsync"));
                // Writing 1 to 0x1C directly on the monitor leaves response time off custom, so
                // the refresh must hide the OD slider and put label23 back to 182.
                Assert.Equal((false, 182), (od.Visible, Get<Label>(form, "label23").Top));

                Set(Get<ReComboBox>(form, "reComboBox4"), "开启");
                Assert.True(Pump(() => Vcp(0x21) == 3), "HDR 未写入 0x21");
            }
            finally
            {
                Stop(form);
            }
        });

        [Fact]
        public void With_DIC_on_the_controls_CheckMutex_forbids_are_greyed_and_come_back_with_DIC_off() => OnUi(() =>
        {
            var form = Start();
            try
            {
                // These controls are the ones that DIC forbids: brightness, gradientSlider4 and
                // the response-time combo; gradientSlider2 must stay usable.
                var greyed = new Control[] { Get<GradientSlider>(form, "gradientSlider1"), Get<GradientSlider>(form, "gradientSlider4"), Get<ReComboBox>(form, "reComboBox3") };
                Assert.All(greyed, c => Assert.True(c.Enabled));

                Set(Get<ReComboBox>(form, "reComboBox5"), "开启");
                Assert.True(Pump(() => Vcp(0x1D) == 1), "DIC 未写入 0x1D");
                // The greying only appears after the form rebinds, so a mode is clicked to trigger
                // it.
                ClickMode(form, 2); // 切换模式后读回状态并绑定
                Assert.All(greyed, c => Assert.False(c.Enabled));
                Assert.True(Get<GradientSlider>(form, "gradientSlider2").Enabled);

                Set(Get<ReComboBox>(form, "reComboBox5"), "关闭");
                Assert.True(Pump(() => Vcp(0x1D) == 2), "DIC 未关闭");
                ClickMode(form, 3);
                Assert.All(greyed, c => Assert.True(c.Enabled));
            }
            finally
            {
                Stop(form);
            }
        });

        [Fact]
        public void A_user_mode_exported_to_a_file_and_imported_on_another_user_mode_is_applied_to_the_monitor() => OnUi(() =>
        {
            var form = Start();
            // A Guid-based name keeps parallel or repeated runs from sharing the export file.
            string path = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                // Values are written on the monitor before user mode 1 is clicked, so the export
                // holds what the form read back: 33, 70, gamma code 6 shown as "2.4", and 0x14 = 5
                // shown as "暖色".
                GartetroSdk.SetVcpValue(G27, 0x10, 33);
                GartetroSdk.SetVcpValue(G27, 0x12, 70);
                GartetroSdk.SetVcpValue(G27, 0x23, 6);
                GartetroSdk.SetVcpValue(G27, 0x14, 5);
                ClickMode(form, 0x12);
                // AnswerDialogs answers the save dialog with path and returns the message shown
                // afterwards.
                Assert.Equal("导出成功", AnswerDialogs(() => On(Get<ReButton>(form, "reButton4"), "OnClick"), path));
                var saved = JObject.Parse(File.ReadAllText(path));
                Assert.Equal(33, (int)saved["Brightness"]);
                Assert.Equal("2.4", (string)saved["Gamma"]);
                Assert.Equal("暖色", (string)saved["ColorModel"]);

                // A factory reset before importing means the values checked next must come from
                // the file, not from what is left on the monitor.
                GartetroSdk.SetVcpValue(G27, 0x57, 1);
                ClickMode(form, 0x13);
                Assert.Equal("导入成功", AnswerDialogs(() => On(Get<ReButton>(form, "reButton3"), "OnClick"), path));
                // Importing into user mode 2 keeps the monitor on 0x13 rather than switching to
                // the mode the file came from.
                Assert.Equal(0x13, Vcp(0x26));
                Assert.Equal(new[] { 33, 70, 6, 5 }, new[] { Vcp(0x10), Vcp(0x12), Vcp(0x23), Vcp(0x14) });
                Assert.Equal(33, Get<GradientSlider>(form, "gradientSlider1").Value);
                // The imported profile is also stored as the work config for user mode 2.
                Assert.Equal(2, (int)JObject.Parse(File.ReadAllText(SceneProfilePath.WorkConfigPath(2)))["ModeId"]);
            }
            finally
            {
                Stop(form);
                File.Delete(path);
            }
        });

        [Fact]
        public void With_AutoBackup_a_brightness_change_in_a_user_mode_is_uploaded_and_the_cloud_load_brings_it_back() => OnUi(() =>
        {
            var form = Start();
            try
            {
                // isAutoBackup is private, so it is switched on by reflection before the mode
                // click that would use it.
                form.GetType().GetField("isAutoBackup", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, true);
                ClickMode(form, 0x12);
                var brightness = Get<GradientSlider>(form, "gradientSlider1");
                Drag(brightness, brightness.Width / 4);
                int uploaded = brightness.Value;

                string configs = Path.Combine(_cloud.DataDir, "configs.json");
                // Each entry's profile is itself a JSON string, so it is parsed a second time to
                // read Brightness; polling continues until the upload lands in the fixture's data
                // directory.
                Assert.True(Pump(() => File.Exists(configs) && JArray.Parse(File.ReadAllText(configs)).Any(c =>
                    (int)c["userMode"] == 1 && (string)c["sn"] == "HKCG27Q2401000123" && (int)JObject.Parse((string)c["profile"])["Brightness"] == uploaded)), "用户模式1未上传");

                ClickMode(form, 0x13);
                // 90 is written while user mode 2 is current, so returning to mode 1 would show 90
                // if the form trusted the monitor instead of the cloud copy.
                GartetroSdk.SetVcpValue(G27, 0x10, 90);
                ClickMode(form, 0x12);
                Assert.Equal(uploaded, brightness.Value); // 来自云端，不是显示器的 90
                Assert.Equal(0x12, Vcp(0x26));
            }
            finally
            {
                Stop(form);
            }
        });
    }
}
