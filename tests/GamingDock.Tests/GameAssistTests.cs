/*
 * Drives the game-assist pages through their own event handlers and checks the VCP values that
 * reach G27 through GartetroSdk. Each test seeds codes with Set, builds a page and calls
 * RefreshFromDeviceAsync where the page reads the monitor. It then clicks controls or sets
 * SelectedText and reads the codes back. Writes that arrive later are awaited with WaitVcp. The
 * constructor points AppState at G27 with its parsed capabilities and deletes the pages' memory
 * files, so every test starts with no remembered icon, colour or effect.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.UserControls;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 游戏辅助各页（显示设置、计时、准星、狙击镜、氛围灯）经页面自己的处理程序对模拟 HKC 显示器读写。
    // 这些测试改模拟显示器的值和 AppState，单独运行（不与其他测试类并行），结束时写 0x57 恢复起始值。
    [CollectionDefinition("GameAssist", DisableParallelization = true)]
    public class GameAssistCollection { }

    [Collection("GameAssist")]
    public class GameAssistTests : IDisposable
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";

        public GameAssistTests()
        {
            GartetroSdk.InitSdk();
            AppState.ForceProtocol = 0;
            AppState.IsPublic = false;
            AppState.CurrentDisplayId = G27;
            AppState.MonitorAbility = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(G27));
            // Without these files the pages fall back to their default choices; tests that need a
            // remembered value write the file themselves.
            File.Delete(Dat("zhunxing.dat"));
            File.Delete(Dat("zhunxingcolor.dat"));
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "fenwei.dat");   // 页面按此拼路径
        }

        /// <summary>
        /// xUnit calls this after every test, including failed ones.
        /// </summary>
        public void Dispose() => GartetroSdk.SetVcpValue(G27, 0x57, 1);

        private static string Dat(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

        private static int Vcp(int code) => GartetroSdk.GetVcpValue(G27, code);

        /// <summary>
        /// Asserting here makes a failed seed show up at the write instead of at a later
        /// comparison.
        /// </summary>
        private static void Set(int code, int value) => Assert.True(GartetroSdk.SetVcpValue(G27, code, value));

        // 与鼠标点击相同：控件的 OnClick 触发页面挂的 Click 处理程序（OpenClose 随后自己翻转）
        private static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Returns the last value read even if the wait timed out, so the caller's Assert.Equal
        /// shows the actual value.
        /// </summary>
        private static int WaitVcp(int code, int expected)
        {
            Pump(() => Vcp(code) == expected, 5000);   // 防抖/后台下发：最多等 5 秒
            return Vcp(code);
        }

        [Fact]
        public void DisplaySet_switch_writes_its_code_and_refresh_shows_values_changed_behind_its_back() => OnUi(() =>
        {
            // Both seeded to 2 before the page exists; after refresh, the refresh switch is off
            // and the location combo is greyed (IsHui).
            Set(0x32, 2);
            Set(0x2C, 2);
            var page = new DisplaySet();
            Run(page.RefreshFromDeviceAsync());
            var refresh = Get<OpenClose>(page, "openClose1");
            var location = Get<ReComboBox>(page, "reComboBox1");
            Assert.False(refresh.IsOpen);
            Assert.True(location.IsHui);

            // openClose3 writes 1 to 0xFD immediately, without waiting.
            Click(Get<OpenClose>(page, "openClose3"));
            Assert.Equal(1, Vcp(0xFD));
            // Turning the refresh switch on writes 1 to 0x32 and un-greys the combo; choosing 右下
            // then writes 4 to 0x33.
            Click(refresh);
            Assert.Equal(1, Vcp(0x32));
            Assert.False(location.IsHui);
            location.SelectedText = "右下";
            Assert.Equal(4, Vcp(0x33));

            // All three codes change behind the page's back, and the second refresh must pick up
            // every one of them.
            Set(0x32, 2);
            Set(0x2C, 1);
            Set(0x33, 2);
            Run(page.RefreshFromDeviceAsync());
            Assert.False(refresh.IsOpen);
            Assert.True(location.IsHui);
            Assert.Equal("右上", location.SelectedText);
            Assert.True(Get<OpenClose>(page, "openClose5").IsOpen);
            Assert.Equal(2, Vcp(0x33));   // 刷新只更新界面，不下发
        });

        [Fact]
        public void TimeSet_timer_on_with_30min_writes_its_code_off_writes_7_and_refresh_maps_the_code_back() => OnUi(() =>
        {
            // 7 is the value the final off-click writes, so the timer starts off.
            Set(0x34, 7);
            // The page is built while another monitor is current, so refresh must read the monitor
            // that is current at refresh time, not the one at construction.
            AppState.CurrentDisplayId = @"\\.\DISPLAY2\Monitor0";   // 页面建好后才换到 G27
            var page = new TimeSet();
            AppState.CurrentDisplayId = G27;
            Run(page.RefreshFromDeviceAsync());
            var timer = Get<OpenClose>(page, "openClose1");
            var minutes = Get<ReComboBox>(page, "reComboBox1");
            Assert.False(timer.IsOpen);

            // Switching on and choosing 30min writes 2 to 0x34 some time later, hence WaitVcp.
            Click(timer);
            minutes.SelectedText = "30min";
            Assert.Equal(2, WaitVcp(0x34, 2));

            // Code 4 shows as 60min after refresh.
            Set(0x34, 4);
            Run(page.RefreshFromDeviceAsync());
            Assert.Equal("60min", minutes.SelectedText);

            Click(timer);
            Assert.Equal(7, WaitVcp(0x34, 7));
        });

        [Fact]
        public void ZhunXingSet_icon_and_colour_reach_the_monitor_and_come_back_on_a_reopened_page() => OnUi(() =>
        {
            // 5 is the value the off-click writes in the next test, so the crosshair switch reads
            // as off.
            Set(0x36, 5);
            var page = new ZhunXingSet();
            Run(page.RefreshFromDeviceAsync());
            Assert.False(Get<OpenClose>(page, "openClose1").IsOpen);

            Click(Get<OpenClose>(page, "openClose1"));
            Assert.Equal(1, WaitVcp(0x36, 1));
            Click(Get<ZhunXingSelexted>(page, "zhunXingSelexted3"));
            Assert.Equal(3, WaitVcp(0x36, 3));
            // Colour choices are told apart by their integer Tag; Tag 4 is written to 0x37 as it
            // is.
            var green = Get<Panel>(page, "panelColors").Controls.OfType<ZhunXingSelexted>().Single(c => (int)c.Tag == 4);
            Click(green);
            Assert.Equal(4, Vcp(0x37));

            // A new page instance has nothing of its own, so what it shows after refresh must come
            // from the monitor.
            var reopened = new ZhunXingSet();
            Run(reopened.RefreshFromDeviceAsync());
            Assert.True(Get<OpenClose>(reopened, "openClose1").IsOpen);
            Assert.True(Get<ZhunXingSelexted>(reopened, "zhunXingSelexted3").IsSelected);
            Assert.Equal(new[] { 4 }, Get<Panel>(reopened, "panelColors").Controls.OfType<ZhunXingSelexted>()
                .Where(c => c.IsSelected).Select(c => (int)c.Tag));
        });

        [Fact]
        public void ZhunXingSet_turning_on_restores_the_icon_kept_in_zhunxing_dat_else_the_first_supported_one() => OnUi(() =>
        {
            // With "4" remembered, turning on writes icon 4 rather than the first one.
            File.WriteAllText(Dat("zhunxing.dat"), "4");
            Set(0x36, 5);
            var page = new ZhunXingSet();
            Run(page.RefreshFromDeviceAsync());
            Click(Get<OpenClose>(page, "openClose1"));
            Assert.Equal(4, WaitVcp(0x36, 4));
            Pump(() => !Get<bool>(page, "_isUpdating"), 5000);          // 开启的写入完成后才放开开关

            Click(Get<OpenClose>(page, "openClose1"));
            Assert.Equal(5, WaitVcp(0x36, 5));
            Pump(() => !Get<bool>(page, "_isUpdating"), 5000);
            Assert.Equal("4", File.ReadAllText(Dat("zhunxing.dat")));   // 关闭不覆盖记忆

            File.WriteAllText(Dat("zhunxing.dat"), "9");                // 显示器不支持的记忆值
            Click(Get<OpenClose>(page, "openClose1"));
            // The unsupported 9 falls back to icon 1, and the file is rewritten to match.
            Assert.Equal(1, WaitVcp(0x36, 1));
            Assert.Equal("1", File.ReadAllText(Dat("zhunxing.dat")));
        });

        [Fact]
        public void JuJiSet_refuses_the_scope_while_DIC_is_on_and_turns_it_on_when_DIC_is_off() => OnUi(() =>
        {
            // 0x1D at 1 is the DIC-on state that disables the scope; 0x3A at 1 is the scope-off
            // value.
            Set(0x1D, 1);
            Set(0x3A, 1);
            var page = new JuJiSet();
            Run(page.RefreshFromDeviceAsync());
            var scope = Get<OpenClose>(page, "openClose1");
            Assert.False(scope.Enabled);

            // 页面未刷新时开启：处理程序自己读 DIC，提示后保持关闭
            scope.Enabled = true;
            // The handler shows a modal message box; this timer closes every open form after 200
            // ms so Click can return. It can tick because the modal loop pumps this thread's
            // messages.
            using (var closer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
                closer.Start();
                Click(scope);
            }
            Assert.False(scope.IsOpen);
            // Nothing was written: 0x3A still holds the off value.
            Assert.Equal(1, Vcp(0x3A));

            Set(0x1D, 2);
            Run(page.RefreshFromDeviceAsync());
            Assert.True(scope.Enabled);
            Click(scope);
            Assert.Equal(2, WaitVcp(0x3A, 2));
            // Waits for the page's private _isInitializing flag to clear before changing the
            // combo; 大 is then expected to write 3 to 0x3B.
            Pump(() => !Get<bool>(page, "_isInitializing"), 5000);
            Get<ReComboBox>(page, "reComboBox1").SelectedText = "大";
            Assert.Equal(3, WaitVcp(0x3B, 3));
        });

        [Theory]
        [InlineData(0x25, 1)]   // PIP
        [InlineData(0x1B, 1)]   // 护目镜
        [InlineData(0xFD, 1)]   // FreeSync
        [InlineData(0x55, 1)]   // Windows HDR
        public void JuJiSet_is_greyed_while_a_conflicting_setting_is_on(int code, int on) => OnUi(() =>
        {
            // Any single one of these codes at 1 is enough to leave the scope switch disabled
            // after refresh.
            Set(code, on);
            var page = new JuJiSet();
            Run(page.RefreshFromDeviceAsync());
            Assert.False(Get<OpenClose>(page, "openClose1").Enabled);
        });

        [Fact]
        public void FenWeiDengSet_effect_sets_0x89_and_is_restored_from_fenwei_dat_when_turned_on_again() => OnUi(() =>
        {
            // 9 is what the off-click writes back later, so the light starts off.
            Set(0x89, 9);
            var page = new FenWeiDengSet();
            var light = Get<OpenClose>(page, "openClose1");
            // No fenwei.dat exists yet, so turning on writes the default effect 5.
            Click(light);
            Assert.Equal(5, Vcp(0x89));

            Click(Get<ZhunXingSelexted>(page, "zhunXingSelexted2"));
            Assert.Equal(2, Vcp(0x89));
            Click(light);
            Assert.Equal(9, Vcp(0x89));
            // The path comes from the page's private fenweipath field, so the test reads the same
            // file the page wrote.
            Assert.Equal("2", File.ReadAllText(Get<string>(page, "fenweipath")));

            // Turning on again restores effect 2 from the file and marks its choice selected.
            Click(light);
            Assert.Equal(2, Vcp(0x89));
            Assert.True(Get<ZhunXingSelexted>(page, "zhunXingSelexted2").IsSelected);
        });
    }
}
