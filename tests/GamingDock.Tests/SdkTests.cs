/*
 * Exercises the GartetroSdk wrapper against three simulated monitors: one that answers the private
 * protocol, one that only speaks the public protocol, and one with no EDID name. The protocol
 * choice lives in static AppState fields, which UseProtocol resets because reading an ability can
 * flip IsPublic. Plug, unplug, window and attribute callbacks are raised by appending lines to a
 * control file next to the assembly, so those tests poll with WaitFor. Values written here stay on
 * the simulated monitors, and the last test puts the public monitor's resolution back for the
 * tests that depend on it.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MilaZa.Core;
using Xunit;

namespace GamingDock.Tests
{
    // 经 GartetroSdk 对替身 libgartetro_sdk.so 的模拟显示器（stubs/gartetro_sdk/monitors.txt）
    public class SdkTests
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";   // HKC，私有协议
        private const string Oled = @"\\.\DISPLAY2\Monitor0";  // HKC，只有公共协议
        private const string Dell = @"\\.\DISPLAY3\Monitor0";  // 非 HKC，无 EDID 名称

        public SdkTests()
        {
            // xUnit creates a new instance per test, so the SDK is initialised before every test.
            GartetroSdk.InitSdk();
        }

        private static void UseProtocol(bool isPublic)
        {
            // Both fields are static and shared, so every test sets them before reading, e.g.
            // after the public-only monitor has left IsPublic true.
            AppState.ForceProtocol = 0;
            AppState.IsPublic = isPublic;
        }

        private static bool WaitFor(Func<bool> done)
        {
            // Polls up to 50 times, 100 ms apart (about 5 s), then checks once more so a state
            // reached on the last sleep still counts.
            for (int i = 0; i < 50 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void Monitors_are_listed_with_edid_names_merged_else_model()
        {
            // Names come from the EDID list when it has one for the id; the third monitor has none
            // and gets its model string instead.
            var monitors = Tools.MergeMonitorName(GartetroSdk.GetMonitors().ToList(), GartetroSdk.GetMonitorNames().ToList());

            var g27 = monitors.Single(m => m.id == G27);
            Assert.Equal("HKC G27Q", g27.name);
            Assert.Equal(1, g27.ishkc);
            Assert.Equal("2560x1440", g27.resolution);
            Assert.Equal(165, g27.refreshrate);
            var dell = monitors.Single(m => m.id == Dell);
            Assert.Equal("DELL P2419H", dell.name);
            Assert.Equal(0, dell.ishkc);
        }

        [Fact]
        public void Ability_is_read_privately_else_publicly_after_0x51_and_parsed()
        {
            UseProtocol(false);
            // The private read succeeds for G27, so IsPublic stays false.
            var g27 = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(G27));
            Assert.False(AppState.IsPublic);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 18, 19, 20 }, g27.SupportModes);
            Assert.Equal(new[] { 0x01, 0x05, 0x08, 0x0B, 0x0C }, g27.GetVcp(0x14).Options);

            // The public-only monitor falls back to the public protocol, which sets IsPublic and
            // leaves 0x51 reading 1.
            var oled = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(Oled));
            Assert.True(AppState.IsPublic);
            Assert.Equal(1, GartetroSdk.GetVcpValue(Oled, 0x51));
            Assert.NotNull(oled.GetVcp(0x4E));

            // IsSettingSupported and GetOverclockVcpCode read AppState.MonitorAbility, so it must
            // be set first; for this monitor the overclock code is 0x4D.
            AppState.MonitorAbility = oled;
            Assert.True(VCPUtil.IsSettingSupported(0x10));
            Assert.False(VCPUtil.IsSettingSupported(0x25));
            Assert.Equal(0x4D, VCPUtil.GetOverclockVcpCode());
        }

        [Fact]
        public async Task Writes_on_each_protocol_read_back_and_show_in_the_status()
        {
            UseProtocol(false);
            Assert.True(GartetroSdk.SetVcpValue(G27, 0x10, 33));
            Assert.True(GartetroSdk.SetVcpValue(G27, 0x98, -3));   // 私有协议把 -3 写成 131
            Assert.Equal(33, GartetroSdk.GetVcpValue(G27, 0x10));
            var status = await Tools.ReadMonitorStatusAsync(G27);
            Assert.Equal(33, status.Brightness);
            // ConvertDarkBoost turns the stored 131 back into -3.
            Assert.Equal(-3, Tools.ConvertDarkBoost(status.DarkEnhance));
            Assert.Equal(3, status.PIP);

            UseProtocol(true);
            Assert.True(GartetroSdk.SetVcpValue(Oled, 0x12, 44));
            Assert.Equal(44, GartetroSdk.GetVcpValue(Oled, 0x12));
            Assert.Equal("44", GartetroSdk.GetVcpStringValue(Oled, 0x12));
            status = await Tools.ReadMonitorStatusAsync(Oled);
            Assert.Equal(44, status.Contrast);
            Assert.Equal(1, status.FreeSync);
            Assert.Equal(-1, status.PIP);   // 该显示器没有 PIP
            // Switches back to the private protocol because AppState is shared with later tests.
            UseProtocol(false);
        }

        [Fact]
        public void MonitorService_SetVcp_reaches_the_monitor()
        {
            UseProtocol(false);
            // SetVcp does not finish before it returns, so the value is polled for.
            new MonitorService(G27).SetVcp(0x87, 7);
            Assert.True(WaitFor(() => GartetroSdk.GetVcpValue(G27, 0x87) == 7));

            // 平滑调节第一次就从显示器当前值逼近目标
            new MonitorService(G27).SetVcpSmooth(0x87, 17);
            Assert.True(WaitFor(() => GartetroSdk.GetVcpValue(G27, 0x87) == 17));
        }

        [Fact]
        public void Control_file_raises_window_plug_and_attr_callbacks()
        {
            var seen = new ConcurrentQueue<string>();
            // The handlers only record strings; the asserts compare against these exact formats,
            // e.g. "attr <id> 2560x1440@144".
            GartetroSdk.OnWindowChanged += (title, info) => seen.Enqueue("window " + title);
            GartetroSdk.OnMonitorChanged += flag => seen.Enqueue("monitor " + flag);
            GartetroSdk.OnMonitorAttrChanged += (id, w, h, hz) => seen.Enqueue($"attr {id} {w}x{h}@{hz}");
            GartetroSdk.StartHook();
            string control = Path.Combine(Path.GetDirectoryName(typeof(GartetroSdk).Assembly.Location), "gartetro_control.txt");

            // An unplug line produces "monitor -1" and drops the id from GetMonitors; a plug line
            // produces "monitor 1" and brings it back.
            File.AppendAllText(control, "window 英雄联盟 - Steam\nunplug " + Dell + "\n");
            // On failure the message lists every callback seen so far.
            Assert.True(WaitFor(() => seen.Contains("monitor -1")), string.Join("|", seen));
            Assert.Contains("window 英雄联盟 - Steam", seen);
            Assert.DoesNotContain(GartetroSdk.GetMonitors(), m => m.id == Dell);

            File.AppendAllText(control, "plug " + Dell + "\nattr " + Oled + " 2560 1440 144\n");
            Assert.True(WaitFor(() => seen.Contains($"attr {Oled} 2560x1440@144")));
            Assert.Contains("monitor 1", seen);
            Assert.Contains(GartetroSdk.GetMonitors(), m => m.id == Dell);
            File.AppendAllText(control, "attr " + Oled + " 3840 2160 240\n");   // 还原起始分辨率，其他测试按它判断
            Assert.True(WaitFor(() => seen.Contains($"attr {Oled} 3840x2160@240")));
            GartetroSdk.StopHook();
        }
    }
}
