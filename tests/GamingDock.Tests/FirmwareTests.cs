/*
 * Tests the firmware-upgrade path and the other-settings page against the monitors that
 * GartetroSdk reports. Every test reads or changes static AppState, so the constructor
 * re-initialises the SDK and resets the protocol flags before each one. Tests that change
 * CurrentDisplayId or MonitorIndex restore them in finally blocks. The flashing test hosts
 * GuJianShengJi in a shown form and pumps UI messages until the flash task completes. The resolver
 * tests call RennoviaFirmwareTargetMatcher, DisplayDeviceResolver and
 * FirmwareUpgradeTargetResolver directly, and the QiTaSet test records three VCP values first and
 * writes them back at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Services;
using MilaZa.UserControls;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 固件升级页：目标显示器 → RENNOVIA 设备 → RENNOVIAIspTask → stubs/GraphicsCardCtrl 的模拟定标器；其他设置页的 VCP 绑定
    [Collection("JallaRo")]
    public class FirmwareTests
    {
        /// <summary>
        /// Monitor ids as the SDK lists them: the display output path followed by a monitor suffix.
        /// </summary>
        private const string G27 = @"\\.\DISPLAY1\Monitor0";
        private const string Oled = @"\\.\DISPLAY2\Monitor0";

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test and clears
        /// ForceProtocol and IsPublic whatever an earlier test left.
        /// </summary>
        public FirmwareTests()
        {
            GartetroSdk.InitSdk();
            AppState.ForceProtocol = 0;
            AppState.IsPublic = false;
        }

        /// <summary>
        /// Searches the whole control tree; Single throws when the name is missing or appears
        /// twice, so a renamed designer control fails loudly.
        /// </summary>
        private static T Find<T>(Control page, string name) where T : Control => (T)page.Controls.Find(name, true).Single();

        // 页面放进显示出来的窗体、在本线程上跑界面消息：烧录的进度、消息和完成都经界面线程回来，同程序里一样
        private static T Pump<T>(Task<T> task, Action duringRun = null)
        {
            Assert.True(MainFormHost.Pump(() => { duringRun?.Invoke(); return task.IsCompleted; }), "烧录未结束");
            return task.Result;
        }

        [Fact]
        public void Firmware_page_flashes_the_current_monitor_refuses_closing_while_it_burns_and_refuses_a_wrong_file() => OnUi(() =>
        {
            // A fresh temporary directory for each run keeps the generated firmware files from
            // colliding with earlier runs.
            var dir = Path.Combine(Path.GetTempPath(), "gujian-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var bin = LibraryTests.MakeFirmware(dir);
            // The target is chosen from AppState, so the id is set before the page is created and
            // restored in finally.
            string savedId = AppState.CurrentDisplayId;
            AppState.CurrentDisplayId = G27;
            using var form = new Form { ClientSize = new System.Drawing.Size(1280, 300) };
            try
            {
                var page = new GuJianShengJi();
                form.Controls.Add(page);
                form.Show();
                // label4 shows the resolved target: display name, source output in brackets, then
                // the serial number.
                Assert.Equal("HKC G27Q（DISPLAY1）    SN：HKCG27Q2401000123", Find<Label>(page, "label4").Text);

                // OR-ed on every pump tick, so one moment with both IsClose and IsHotReboot false
                // during the burn is enough; after the burn both must be true again.
                bool closeRefused = false;
                // The second argument is only the failure message: whatever label9 says when the
                // flash reports false.
                Assert.True(Pump(page.FlashAsync(bin), () => closeRefused |= !AppState.IsClose && !AppState.IsHotReboot),
                    Find<Label>(page, "label9").Text);
                Assert.True(closeRefused);
                Assert.True(AppState.IsClose && AppState.IsHotReboot);
                Assert.Equal(100, Find<ProgressBar>(page, "progressBar1").Value);
                Assert.StartsWith("Update firmware success", Find<Label>(page, "label9").Text);

                // The same bytes under the other of the _0000/_0001 names. The page then reports a
                // checksum mismatch, so the name suffix is part of what gets checked.
                var wrongSum = Path.Combine(dir, bin.EndsWith("_0000.bin") ? "firmware_0001.bin" : "firmware_0000.bin");
                File.Copy(bin, wrongSum);
                Assert.False(Pump(page.FlashAsync(wrongSum)));
                // Lets the label update posted by the failed flash run before the label is read.
                Application.DoEvents();
                Assert.Equal("File checksum is not matched! Update abort!", Find<Label>(page, "label9").Text);
                // A refused file leaves closing allowed.
                Assert.True(AppState.IsClose);
            }
            finally
            {
                AppState.CurrentDisplayId = savedId;
            }
        });

        /// <summary>
        /// Index 1 on output DISPLAY2; the matcher test varies it with with-expressions.
        /// </summary>
        private static readonly FirmwareUpgradeTarget Target =
            new FirmwareUpgradeTarget(@"\\.\DISPLAY2\Monitor0", "Generic PnP Monitor", 1, @"\\.\DISPLAY2", "HKC OLED M27", "SN");

        [Fact]
        public void Matcher_takes_the_device_named_after_the_source_else_the_only_device_else_the_monitor_index()
        {
            // "RN (display-2)" matches DISPLAY2 despite the lower case and the hyphen, so it wins
            // at index 1 over the DISPLAY1 entry and the unnamed one.
            var bySource = RennoviaFirmwareTargetMatcher.Resolve(Target, new[] { "RN (DISPLAY1)", "RN (display-2)", "RN" });
            Assert.Equal((1, "sourceName"), (bySource.deviceIndex, bySource.matchStrategy));
            // DISPLAY1 不认 DISPLAY10
            Assert.Equal(1, RennoviaFirmwareTargetMatcher.Resolve(Target with { sourceName = @"\\.\DISPLAY1" }, new[] { "RN (DISPLAY10)", "RN (DISPLAY1)" }).deviceIndex);

            // No name matches and there is exactly one device, so index 0 is taken whatever the
            // monitor index is.
            var single = RennoviaFirmwareTargetMatcher.Resolve(Target, new[] { "HKC MG27Q" });
            Assert.Equal((0, "single-device", "HKC MG27Q"), (single.deviceIndex, single.matchStrategy, single.deviceName));

            // Two devices and neither names a display, so monitorIndex 1 becomes the device index.
            var legacy = RennoviaFirmwareTargetMatcher.Resolve(Target, new[] { "HKC MG27Q", "HKC M27" });
            Assert.Equal((1, "legacy-index"), (legacy.deviceIndex, legacy.matchStrategy));

            // 名字对不上、下标又越界：给出的下标不在设备列表里，页面据此拒绝烧录
            var outOfRange = RennoviaFirmwareTargetMatcher.Resolve(Target with { monitorIndex = 2 }, new[] { "A", "B" });
            // The out-of-range result keeps index 2 and uses the target's monitor name as
            // deviceName.
            Assert.Equal((2, "legacy-index-out-of-range", "Generic PnP Monitor"), (outOfRange.deviceIndex, outOfRange.matchStrategy, outOfRange.deviceName));
            // An empty device list gets its own strategy name instead of an index result.
            Assert.Equal("legacy-index-empty-list", RennoviaFirmwareTargetMatcher.Resolve(Target, new string[0]).matchStrategy);
        }

        [Fact]
        public void Source_names_normalize_to_the_display_and_an_id_without_a_display_has_no_output()
        {
            // The source name is trimmed and upper-cased and loses its \Monitor0 suffix; a bare
            // DISPLAYn gets the \\.\ prefix. Other names are only trimmed, and null becomes the
            // empty string.
            Assert.Equal(@"\\.\DISPLAY3", DisplayDeviceResolver.NormalizeSourceName(@" \\.\display3\Monitor0 "));
            Assert.Equal(@"\\.\DISPLAY12", DisplayDeviceResolver.NormalizeSourceName("DISPLAY12"));
            Assert.Equal("USB-C Dock", DisplayDeviceResolver.NormalizeSourceName(" USB-C Dock "));
            Assert.Equal(string.Empty, DisplayDeviceResolver.NormalizeSourceName(null));

            // An id with no entry in the map gives null, and so does a null id.
            Assert.Null(DisplayDeviceResolver.ResolveByMonitorId("MONITOR\\HKC2715", new Dictionary<string, MonitorInfo>()));
            Assert.Null(DisplayDeviceResolver.ResolveByMonitorId(null, new Dictionary<string, MonitorInfo>()));
        }


        [Fact]
        public void Target_is_the_current_monitor_else_the_saved_index_else_the_first_hkc_with_its_display_output()
        {
            // Both statics are saved so that later tests see the original selection.
            string savedId = AppState.CurrentDisplayId;
            int savedIndex = AppState.MonitorIndex;
            try
            {
                AppState.CurrentDisplayId = Oled;
                var oled = FirmwareUpgradeTargetResolver.ResolveCurrent();
                Assert.Equal((Oled, 1, @"\\.\DISPLAY2", "HKC OLED M27", "HKCM27O2403000456"),
                    (oled.monitorId, oled.monitorIndex, oled.sourceName, oled.displayName, oled.sn));

                // This id is not in the monitor list, so MonitorIndex 2 decides the target; its
                // display name comes from the model.
                AppState.CurrentDisplayId = @"\\.\DISPLAY9\Monitor0";
                AppState.MonitorIndex = 2;
                var dell = FirmwareUpgradeTargetResolver.ResolveCurrent();
                Assert.Equal((2, @"\\.\DISPLAY3", "DELL P2419H"), (dell.monitorIndex, dell.sourceName, dell.displayName));   // 无 EDID 名：取型号

                // With an index past the list, the fallback is G27.
                AppState.MonitorIndex = 99;
                Assert.Equal(G27, FirmwareUpgradeTargetResolver.ResolveCurrent().monitorId);
            }
            finally
            {
                AppState.CurrentDisplayId = savedId;
                AppState.MonitorIndex = savedIndex;
            }
        }

        [Fact]
        public void QiTaSet_shows_the_monitors_choices_writes_them_to_their_vcp_codes_and_offers_1to1_only_below_the_native_resolution() => OnUi(() =>
        {
            string savedId = AppState.CurrentDisplayId;
            // The three codes are read before anything changes, so the finally block can write
            // back exactly these values.
            var start = new[] { 0x24, 0x60, 0xCC }.ToDictionary(code => code, code => GartetroSdk.GetVcpValue(G27, code));
            AppState.CurrentDisplayId = G27;
            // MonitorAbility is parsed from the monitor's capability data; the page takes the
            // choices it offers from it.
            AppState.MonitorAbility = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(G27));
            try
            {
                var page = new QiTaSet();
                // The page loads its values asynchronously, and the assertions need that load
                // finished.
                Run(page.InitialLoadTask);
                var aspect = (ReComboBox)page.Controls.Find("reComboBox1", true)[0];
                var source = (ReComboBox)page.Controls.Find("reComboBox2", true)[0];
                var language = (ReComboBox)page.Controls.Find("reComboBox3", true)[0];
                Assert.Equal(new[] { "DP1", "HDMI1", "HDMI2", "Type-C" }, source.Items);
                // The selected source must be the key mapped from the value read at the start,
                // meaning the page shows the monitor's current input.
                Assert.Equal(Tools.UnifiedMappingHelper.GetKey("SignalSourceModel", start[0x60]), source.SelectedText);

                // The resolution string is compared with the native one: an equal resolution gives
                // no 1:1 entry, a smaller one adds it.
                Run(page.RefreshAspectRatioOneToOneAvailabilityAsync("2560x1440"));
                Assert.Equal(new[] { "自动", "16:9", "16:10", "4:3" }, aspect.Items);
                Run(page.RefreshAspectRatioOneToOneAvailabilityAsync("1920x1080"));
                Assert.Contains("1:1", aspect.Items);

                // Setting SelectedText fires the page handlers, which write at once, so the
                // read-back below needs no waiting: 1:1 gives 0x05 on 0x24 and HDMI2 gives 0x12 on
                // 0x60.
                aspect.SelectedText = "1:1";
                source.SelectedText = "HDMI2";
                // Always picks the language that is not selected now, so a write really happens.
                language.SelectedText = language.SelectedText == "English" ? "简体中文" : "English";
                Assert.Equal(new[] { 0x05, 0x12, Tools.UnifiedMappingHelper.GetValue("LanguageModel", language.SelectedText) },
                    new[] { 0x24, 0x60, 0xCC }.Select(code => GartetroSdk.GetVcpValue(G27, code)));
            }
            finally
            {
                // Restores the recorded values even when an assertion fails.
                foreach (var kv in start) GartetroSdk.SetVcpValue(G27, kv.Key, kv.Value);
                AppState.CurrentDisplayId = savedId;
            }
        });
    }
}
