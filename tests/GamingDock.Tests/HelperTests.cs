/*
 * Exercises helper classes and GartetroSdk calls that no page covers. TipClass and
 * SmsCodeCountdown run under OnUi and are timed with Pump; the conversion, error-code and mapping
 * helpers are called directly. OsHelper and ProcessFinder are checked against the real registry
 * and a real child process, creating what is missing and removing it in finally. The SDK tests
 * change monitor values, resolution, rotation, main monitor and ICC use on G27 and Oled, then put
 * them back. The constructor resets the SDK and AppState's protocol flags before each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Services;
using Newtonsoft.Json.Linq;
using Xunit;
using static GamingDock.Tests.MainFormHost;
using static MilaZa.Core.PublicEnum;

namespace GamingDock.Tests
{
    // 没有页面调用的公共帮助类：提示框、验证码倒计时、类型转换、固件错误码、系统版本、进程查找、
    // Tools 的换算与映射，以及替身 SDK 上没有页面用到的调用（分辨率、旋转、HDR、ICC、窗口配置）
    public class HelperTests
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";   // HKC，私有协议
        private const string Oled = @"\\.\DISPLAY2\Monitor0";  // HKC，只有公共协议

        public HelperTests()
        {
            GartetroSdk.InitSdk();
            AppState.ForceProtocol = 0;
            AppState.IsPublic = false;
        }

        [Fact]
        public void TipClass_draws_on_the_desktop_and_hides_itself_after_its_redraws() => OnUi(() =>
        {
            // Show stores the text, takes the desktop DC and marks the tip visible; these private
            // fields are read through reflection.
            var tip = new TipClass();
            tip.Show("亮度 80");
            Assert.True(Get<bool>(tip, "_isVisible"));
            Assert.NotEqual(IntPtr.Zero, Get<IntPtr>(tip, "_desktopHdc"));
            Assert.Equal("亮度 80", Get<string>(tip, "_tipText"));
            tip.SetPosition(new System.Drawing.Point(300, 200));

            // 每秒重画一次，三次之后自己收起并释放桌面 DC
            Assert.False(Pump(() => !Get<bool>(tip, "_isVisible"), 2500));
            Assert.True(Pump(() => !Get<bool>(tip, "_isVisible"), 5000));
            Assert.Equal(IntPtr.Zero, Get<IntPtr>(tip, "_desktopHdc"));

            // 收起后再显示，重新数三次
            tip.Show("亮度 60");
            Assert.False(Pump(() => !Get<bool>(tip, "_isVisible"), 2500));
            tip.Dispose();
        });

        [Fact]
        public void SmsCodeCountdown_locks_the_button_counts_down_and_unlocks_on_expiry() => OnUi(() =>
        {
            using var box = new TextBoxWithButton();
            // A 2-second countdown: Start disables the button and shows the remaining seconds with
            // an s suffix.
            var countdown = new SmsCodeCountdown(box, 2);
            countdown.Start();
            Assert.False(box.InnerButtonEnabled);
            Assert.Equal("2s", box.ButtonText);

            // 倒计时中再点发送不重新计时
            Assert.True(Pump(() => box.ButtonText == "1s", 3000));
            // A second Start during the count is ignored, so the text stays 1s.
            countdown.Start();
            Assert.Equal("1s", box.ButtonText);

            Assert.True(Pump(() => box.InnerButtonEnabled, 3000));
            Assert.Equal("发送验证码", box.ButtonText);
            countdown.Start();   // 到期后可以再发
            Assert.Equal("2s", box.ButtonText);
            Assert.True(Pump(() => box.InnerButtonEnabled, 4000));
        });

        [Fact]
        public void ConvertHelper_converts_and_falls_back_to_the_default_on_bad_input()
        {
            Assert.Equal(42, "42".ToInt());
            // Each converter returns its fallback argument when parsing fails.
            Assert.Equal(5, "abc".ToInt(5));
            Assert.Equal(7L, DBNull.Value.ToLong(7));
            Assert.Equal(1.5m, "1.5".ToDecimal());
            // 伽玛3 maps to 2.2, while 伽玛9 has no mapping and gives the fallback -1.
            Assert.Equal(2.2, "伽玛3".ToDouble());   // OSD 伽玛档位名
            Assert.Equal(-1.0, "伽玛9".ToDouble(-1));
            // ToBool tolerates spaces around True. "0" is false even with a true default, and
            // unparseable text takes the default.
            Assert.True(" True ".ToBool());
            Assert.False("0".ToBool(true));
            Assert.True("maybe".ToBool(true));
            // null becomes the empty string, a bad Guid gives Guid.Empty, and a bad date gives
            // DateTime.MinValue.
            Assert.Equal("", ((object)null).ToStr());
            Assert.Equal(Guid.Empty, "not-a-guid".ToGuid());
            Assert.Equal(new DateTime(2024, 5, 1), "2024-05-01".ToDateTime());
            Assert.Equal(DateTime.MinValue, "昨天".ToDateTime());
            // ToEnum ignores case (s45 gives S45) and returns the default for a name the enum
            // lacks, such as S5.
            Assert.Equal(StopWatchEnum.S45, "s45".ToEnum(StopWatchEnum.关闭));
            Assert.Equal(StopWatchEnum.关闭, "S5".ToEnum(StopWatchEnum.关闭));
        }

        [Fact]
        public void Realtek_result_names_known_and_unknown_error_codes()
        {
            // Code 0 is success; the chip and storage arguments do not appear in the name or
            // message checked here.
            var ok = RealtekFirmwareUpgradeResult.FromCode(0, 1, "RTD2785", "ospi");
            Assert.True(ok.success);
            Assert.Equal("SUCCESS", ok.codeName);

            var failed = RealtekFirmwareUpgradeResult.FromCode(0x100007, 1, "RTD2785", "ospi");
            Assert.False(failed.success);
            Assert.Equal("_ERROR_LOAD_DLL_FAIL", failed.codeName);
            // The message puts the code in upper-case hex with 0x and the name in brackets.
            Assert.Equal("Realtek 固件烧录失败：0x100007 (_ERROR_LOAD_DLL_FAIL)", failed.message);

            // 0x10000A is not in the code table, so it is named UNKNOWN_ERROR.
            Assert.Equal("Realtek 固件烧录失败：0x10000A (UNKNOWN_ERROR)", RealtekFirmwareUpgradeResult.FromCode(0x10000A, 1, "RTD2785", "emmc").message);
        }

        [Fact]
        public void OsHelper_reads_name_version_and_build_from_the_registry_else_unknown()
        {
            const string path = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            // On Windows the real key is used and only the build part is checked, because name and
            // version differ per machine.
            using (var existing = Registry.LocalMachine.OpenSubKey(path))
                if (existing != null)
                {
                    // Windows：真实的键
                    Assert.Contains($"(Build {existing.GetValue("CurrentBuild")})", OsHelper.GetWindowsVersion());
                    return;
                }

            // Mono 的注册表里没有这台“Windows”：读不到为“未知系统”；写入一台的值，用后删掉
            Assert.Equal("未知系统", OsHelper.GetWindowsVersion());
            // Finds the shallowest of the three keys that does not exist yet, so finally deletes
            // only what this test created. First cannot throw, because the full path is known to
            // be missing.
            string created = new[] { @"SOFTWARE\Microsoft", @"SOFTWARE\Microsoft\Windows NT", path }
                .First(k => { using var x = Registry.LocalMachine.OpenSubKey(k); return x == null; });
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(path))
                {
                    key.SetValue("ProductName", "Windows 10 Pro");
                    key.SetValue("ReleaseId", "2009");
                    key.SetValue("CurrentBuild", "19045");
                    // Without DisplayVersion, the version part comes from ReleaseId: 2009.
                    Assert.Equal("Windows 10 Pro 2009 (Build 19045)", OsHelper.GetWindowsVersion());
                    key.SetValue("DisplayVersion", "22H2");   // 新系统以 DisplayVersion 为准
                }
                // Once DisplayVersion is set, 22H2 replaces 2009 in the string.
                Assert.Equal("Windows 10 Pro 22H2 (Build 19045)", OsHelper.GetWindowsVersion());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(created);
            }
        }

        [Fact]
        public void ProcessFinder_finds_a_running_program_by_its_path_ignoring_case()
        {
            // 拷一份 sleep 到独有的路径，按路径找到的就是它
            string exe = Path.Combine(Path.GetTempPath(), "GamingDockFinder" + Guid.NewGuid().ToString("N").Substring(0, 8));
            File.Copy("/bin/sleep", exe);
            // Mono 的 ProcessName 不取自进程快照：扫描中途别的进程退出时，catch 里的日志行会抛异常，重扫一遍
            int Find(string path)
            {
                // Up to five InvalidOperationExceptions are swallowed; at i = 5 the filter is
                // false, so a sixth failure propagates.
                for (int i = 0; ; i++)
                    try { return ProcessFinder.FindProcessByFilePath(path); }
                    catch (InvalidOperationException) when (i < 5) { }
            }
            // The argument 30 keeps the process alive long enough for the polling below.
            using var process = Process.Start(exe, "30");
            try
            {
                int found = 0;
                // Polls up to 30 times, 100 ms apart, because the new process may not be listed at
                // once. The path is upper-cased to prove case is ignored.
                for (int i = 0; i < 30 && found != process.Id; i++, Thread.Sleep(100))
                    found = Find(exe.ToUpperInvariant());
                Assert.Equal(process.Id, found);
            }
            finally
            {
                process.Kill();
                process.WaitForExit();
                File.Delete(exe);
            }
            // After kill and exit, nothing runs from the path and the result is 0.
            Assert.Equal(0, Find(exe));
        }

        [Fact]
        public void Timer_stopwatch_and_scope_texts_map_to_the_codes_written_to_the_monitor()
        {
            Assert.Equal("30min", Tools.TimeIntervalConverter.ToText(TimeIntervalEnum.MIN30));
            Assert.Equal("关闭", Tools.StopWatchConverter.ToText(StopWatchEnum.关闭));
            try
            {
                // 30min is converted to the name SetTimer accepts and read back as 2, the same
                // code the timer page writes.
                Assert.True(GartetroSdk.SetTimer(G27, Tools.TimeIntervalConverter.ToName("30min")));
                Assert.Equal(2, GartetroSdk.GetTimer(G27));
                // S45 goes from enum to text to name and lands on 0x35 as 3.
                Assert.True(GartetroSdk.SetStopWatch(G27, Tools.StopWatchConverter.ToName(Tools.StopWatchConverter.ToText(StopWatchEnum.S45))));
                Assert.Equal(3, GartetroSdk.GetVcpValue(G27, 0x35));

                Assert.True(GartetroSdk.SetJuJiSize(G27, "大"));
                Assert.Equal("大", Tools.JuJiSizeMappingHelper.GetSize(GartetroSdk.GetJuJiSize(G27)));
                Assert.True(GartetroSdk.SetJuJiMultiplier(G27, "4.0倍"));
                Assert.Equal("4.0倍", Tools.JuJiMultiplierMappingHelper.GetMultiplier(GartetroSdk.GetJuJiMultiplier(G27)));
                Assert.True(GartetroSdk.SetJuJiLocation(G27, "左中"));
                Assert.Equal("左中", Tools.JuJiLocationMappingHelper.GetLocation(GartetroSdk.GetJuJiLocation(G27)));

                // 没有的倍数不写入显示器
                Assert.Throws<ArgumentException>(() => GartetroSdk.SetJuJiMultiplier(G27, "3.0倍"));
                Assert.Equal(3, GartetroSdk.GetJuJiMultiplier(G27));
            }
            finally
            {
                // Writes fixed start values for every code touched here rather than values read at
                // the start.
                foreach (var (code, start) in new[] { (0x34, 7), (0x35, 7), (0x3B, 1), (0x3C, 1), (0x95, 1) })
                    GartetroSdk.SetVcpValue(G27, code, start);
            }
        }

        /// <summary>
        /// GetWindow returns JSON for the monitor's screen, and width, height, rotation and main
        /// are read from it.
        /// </summary>
        private static JObject Screen(string id) => JObject.Parse(GartetroSdk.GetWindow(id));

        [Fact]
        public void Sdk_resolution_and_rotation_are_written_then_read_back_and_refused_when_not_offered()
        {
            // Cleared so that the list below comes from the monitor and not from what an earlier
            // call cached.
            GartetroSdk.ClearResolutionCache(Oled);
            Assert.Equal(new[] { "3840x2160", "2560x1440", "1920x1080" }, GartetroSdk.GetResolutions(Oled));
            // A blank id gives an empty list rather than an exception.
            Assert.Empty(GartetroSdk.GetResolutions(" "));
            try
            {
                Assert.True(GartetroSdk.SetResolution(Oled, "2560x1440"));
                Assert.Equal(2560, (int)Screen(Oled)["width"]);
                // 1024x768 is not offered, so it is refused and the height stays 1440.
                Assert.False(GartetroSdk.SetResolution(Oled, "1024x768"));
                Assert.Equal(1440, (int)Screen(Oled)["height"]);

                Assert.True(GartetroSdk.SetScreenRotation(Oled, 1));
                Assert.Equal(1, (int)Screen(Oled)["rotation"]);
                Assert.False(GartetroSdk.SetScreenRotation(Oled, 4));

                // Making Oled main clears main on G27.
                Assert.True(GartetroSdk.SetMainMonitor(Oled));
                Assert.Equal(1, (int)Screen(Oled)["main"]);
                Assert.Equal(0, (int)Screen(G27)["main"]);
            }
            finally
            {
                // Puts back Oled at 3840x2160 unrotated, with G27 as main monitor.
                GartetroSdk.SetResolution(Oled, "3840x2160");
                GartetroSdk.SetScreenRotation(Oled, 0);
                GartetroSdk.SetMainMonitor(G27);
            }
        }

        [Fact]
        public void Sdk_hdr_icc_and_window_config_reach_the_monitor()
        {
            try
            {
                // true writes 1 to 0x55 and false writes 2, not 0.
                Assert.True(GartetroSdk.SetHdr(G27, true));
                Assert.Equal(1, GartetroSdk.GetVcpValue(G27, 0x55));
                Assert.True(GartetroSdk.SetHdr(G27, false));
                Assert.Equal(2, GartetroSdk.GetVcpValue(G27, 0x55));

                // ICC：文件要存在才用得上
                string icc = Path.GetTempFileName();
                Assert.True(GartetroSdk.HkcMonitorSetUseICCProfile(Oled, 1));
                Assert.True(GartetroSdk.HkcMonitorUseICCProfile(Oled, icc));
                File.Delete(icc);
                Assert.False(GartetroSdk.HkcMonitorUseICCProfile(Oled, icc));

                // Window configs are kept per window title as raw strings; an unknown title gives
                // the empty string.
                GartetroSdk.SetWindowConfig("英雄联盟", "{\"mode\":2}");
                Assert.Equal("{\"mode\":2}", GartetroSdk.GetWindowConfig("英雄联盟"));
                Assert.Equal("", GartetroSdk.GetWindowConfig("没有配置的窗口"));
            }
            finally
            {
                // Turns ICC use off again even when an assertion failed.
                GartetroSdk.HkcMonitorSetUseICCProfile(Oled, 0);
            }
        }
    }
}
