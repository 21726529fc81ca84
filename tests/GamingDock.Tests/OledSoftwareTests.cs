/*
 * Tests the OLED settings page, the software settings page, and the power and shutdown helpers.
 * They run against the simulated SDK, the current user's Run key, power.json and the action log in
 * the program folder. WithOledValuesRestored and WithPowerJsonRestored snapshot that state before
 * a test body and restore it in finally. SelectMonitor repeats what the main form does when a
 * monitor is chosen. Timed power actions are triggered by setting the engine's private target or
 * last-tick field, then waiting for a new line in the action log.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MilaZa;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.UserControls;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 这些测试改 AppState、OLED 显示器的值、power.json 与 Mono 注册表：与其他测试错开，不并行
    [CollectionDefinition("OledSoftware", DisableParallelization = true)]
    public class OledSoftwareCollection
    {
    }

    // OLED 设置页（对替身 SDK 的 OLED 显示器，公共协议）、软件设置页（开机自启、定时任务）、关机帮助类
    [Collection("OledSoftware")]
    public class OledSoftwareTests
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";   // 没有 OLED 码
        private const string Oled = @"\\.\DISPLAY2\Monitor0";  // 有 0x3D/0x3E/0x3F/0x4E/0x4F，只有公共协议
        /// <summary>
        /// The five OLED codes whose values each OLED test saves and restores.
        /// </summary>
        private static readonly int[] OledCodes = { 0x4E, 0x4F, 0x3D, 0x3E, 0x3F };

        /// <summary>
        /// Resolved from the main assembly's location, so power.json and the action log are found
        /// beside the program rather than in the current directory.
        /// </summary>
        private static readonly string Dir = Path.GetDirectoryName(typeof(GARTETROMain).Assembly.Location);
        private static readonly string PowerJson = Path.Combine(Dir, "power.json");
        private static readonly string ActionsLog = Path.Combine(Dir, "system-actions.log");

        /// <summary>
        /// Control.OnClick is protected, so it is fetched once by reflection and can then be
        /// invoked on any control.
        /// </summary>
        private static readonly MethodInfo OnClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);

        public OledSoftwareTests()
        {
            GartetroSdk.InitSdk();
            // Program 的全局上下文建 AppApiClient 要读 ApiBaseUrl：测试进程的配置里没有时补上（不会去连）
            if (ConfigurationManager.AppSettings["ApiBaseUrl"] == null)
            {
                // ConfigurationManager has no public way to add an app setting, so the value goes
                // into the in-memory configuration held by its private configSystem field.
                var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                ((Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system))
                    .AppSettings.Settings.Add("ApiBaseUrl", "http://127.0.0.1:18520/api/");
            }
        }

        private static void Click(Control control) => OnClick.Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Searches nested controls too; Single fails the test unless exactly one control has the
        /// name.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// A missing log counts as no actions, so counts taken before the first action start at
        /// zero.
        /// </summary>
        private static string[] Actions() => File.Exists(ActionsLog) ? File.ReadAllLines(ActionsLog) : new string[0];

        // 像主窗体选中显示器那样：读能力（OLED 走公共协议）、设为当前显示器
        private static void SelectMonitor(string id)
        {
            AppState.ForceProtocol = 0;
            AppState.MonitorAbility = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(id));
            AppState.CurrentDisplayId = id;
        }

        private static void WithOledValuesRestored(Action test)
        {
            SelectMonitor(Oled);
            // Snapshot of the five OLED values, taken before the body runs.
            var saved = OledCodes.ToDictionary(c => c, c => GartetroSdk.GetVcpValue(Oled, c));
            try
            {
                test();
            }
            finally
            {
                // The body may leave another monitor selected, so OLED is selected again before
                // its values are written back. IsPublic is also reset.
                SelectMonitor(Oled);
                foreach (var kv in saved) GartetroSdk.SetVcpValue(Oled, kv.Key, kv.Value);
                AppState.IsPublic = false;
            }
        }

        private static void WithPowerJsonRestored(Action test)
        {
            string saved = File.Exists(PowerJson) ? File.ReadAllText(PowerJson) : null;
            try
            {
                test();
            }
            finally
            {
                // Reloading with a default PowerConfig drops any countdown the body started; the
                // file is then restored, or deleted if there was none before.
                Program.ApiContext.PowerEngine.Reload(new PowerConfig());
                if (saved == null) File.Delete(PowerJson); else File.WriteAllText(PowerJson, saved);
            }
        }

        [Fact]
        public void OLEDSet_shows_the_monitors_OLED_values_and_writes_its_choices_to_the_codes() => OnUi(() =>
        {
            WithOledValuesRestored(() =>
            {
                // Preset before the page is built, so the first load must read 0x4F as on and 0x3F
                // as 3.
                Assert.True(GartetroSdk.SetVcpValue(Oled, 0x4F, 1));
                Assert.True(GartetroSdk.SetVcpValue(Oled, 0x3F, 3));
                using var page = new OLEDSet();
                // The initial load has already finished during construction, so the values are
                // checked without pumping.
                Assert.True(page.InitialLoadTask.IsCompleted);
                var pixelShift = Find<OpenClose>(page, "openClose1");        // 0x4E
                var pixelCleanup = Find<ReComboBox>(page, "reComboBox1");    // 0x3F
                Assert.False(pixelShift.IsOpen);
                Assert.True(Find<OpenClose>(page, "openClose2").IsOpen);     // 0x4F = 1 开
                Assert.Equal(new[] { "关闭", "四小时", "八小时", "十二小时" }, pixelCleanup.Items);
                // Item index i stands for value i + 1. Value 3 shows index 2, 八小时, and choosing
                // 十二小时 (index 3) below writes 4.
                Assert.Equal("八小时", pixelCleanup.SelectedText);

                Click(pixelShift);
                Assert.True(pixelShift.IsOpen);
                // The switch writes 1 when turned on and 2 when turned off.
                Assert.Equal(1, GartetroSdk.GetVcpValue(Oled, 0x4E));
                Click(pixelShift);
                Assert.Equal(2, GartetroSdk.GetVcpValue(Oled, 0x4E));
                pixelCleanup.SelectedText = "十二小时";
                Assert.Equal(4, GartetroSdk.GetVcpValue(Oled, 0x3F));

                // 显示器上的值变了，刷新读回
                Assert.True(GartetroSdk.SetVcpValue(Oled, 0x3D, 1));
                // Run pumps until the refresh completes; the third switch, for 0x3D, must then
                // show on.
                Run(page.RefreshFromDeviceAsync());
                Assert.True(Find<OpenClose>(page, "openClose3").IsOpen);
            });
        });

        [Fact]
        public void OLED_menu_opens_the_page_only_for_a_monitor_with_OLED_codes_else_shows_the_message() => OnUi(() =>
        {
            // The handler is private, so it is called by reflection with the form as sender.
            var menuButton7Click = typeof(GARTETROMain).GetMethod("menuButton7_Click", BindingFlags.Instance | BindingFlags.NonPublic);
            WithOledValuesRestored(() =>
            {
                using var form = new GARTETROMain(true);

                // 没有 OLED 码：弹“当前显示器不支持OLED设置。”，不开页面（弹框由定时器关掉）
                SelectMonitor(G27);
                var captions = new List<string>();
                // The prompt is modal and blocks the Invoke below. This timer ticks inside the
                // modal loop, records the caption of any modal form other than the main one, and
                // closes it.
                using (var closer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    closer.Tick += (s, e) =>
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Modal).ToList())
                        {
                            captions.Add(f.Text);
                            f.Close();
                        }
                    };
                    closer.Start();
                    menuButton7Click.Invoke(form, new object[] { form, EventArgs.Empty });
                }
                // Exactly one prompt, captioned 提示, and no OLEDSet control anywhere in the form.
                Assert.Equal(new[] { "提示" }, captions);
                Assert.Empty(form.Controls.Find("OLEDSet", true));

                // 有 OLED 码：OLED 头部（选中）与页面
                SelectMonitor(Oled);
                menuButton7Click.Invoke(form, new object[] { form, EventArgs.Empty });
                // The page is added asynchronously, so the test pumps until one OLEDSet control
                // exists. The header's second button must then be the selected one.
                Assert.True(Pump(() => form.Controls.Find("OLEDSet", true).Length == 1));
                Assert.True(Find<TiButton>(Find<OLEDSetHead>(form, "OLEDSetHead"), "tiButton2").IsSelectesd);
            });
        });

        [Fact]
        public void RuanJianSet_autostart_writes_the_Run_value_with_reboot_and_removes_it() => OnUi(() =>
        {
            const string run = @"Software\Microsoft\Windows\CurrentVersion\Run";
            object saved;
            // CreateSubKey opens the Run key, creating it if absent, so the existing autostart
            // value can be saved even in an empty registry.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(run)) saved = key.GetValue("Gaming_Dock");
            try
            {
                // Autostart is disabled first, so the page starts with its switch off.
                AutoStartHelper.Disable();
                using var page = new RuanJianSet();
                var autostart = Find<OpenClose>(page, "openClose1");
                Assert.False(autostart.IsOpen);

                Click(autostart);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(run))
                {
                    // The value is the quoted executable path followed by the reboot argument.
                    Assert.Equal($"\"{Application.ExecutablePath}\" reboot", key.GetValue("Gaming_Dock"));
                }
                Assert.True(AutoStartHelper.IsEnabled());

                Click(autostart);
                Assert.False(AutoStartHelper.IsEnabled());
                Assert.False(autostart.IsOpen);
            }
            finally
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(run);
                // The saved value is put back; if there was none, the test's value is deleted,
                // with no error if it is already gone.
                if (saved == null) key.DeleteValue("Gaming_Dock", false); else key.SetValue("Gaming_Dock", saved);
            }
        });

        [Fact]
        public void RuanJianSet_sleep_countdown_reaches_SetSuspendState_and_is_cleared_from_power_json() => OnUi(() =>
        {
            WithPowerJsonRestored(() =>
            {
                // Starting without power.json, so nothing saved by earlier runs is loaded.
                File.Delete(PowerJson);
                using var form = new Form();
                // The page is hosted in a form and is disposed with that form at the end.
                var page = new RuanJianSet();
                form.Controls.Add(page);
                Click(Find<OpenClose>(page, "openClose2"));                 // 定时任务开
                var sleep = Find<ReComboBox>(page, "reComboBox1");
                sleep.SelectedText = "1分钟";
                Assert.Equal(1, PowerConfigService.Load().SleepCountdownMinutes);
                // One minute was just set, so 55 to 60 seconds remain, depending on how long the
                // steps above took.
                Assert.InRange(Program.ApiContext.PowerEngine.SleepRemaining.Value.TotalSeconds, 55, 60);

                // 引擎按 DateTime.Now 与目标时刻比较：把目标时刻拨到现在，等于过了这一分钟
                typeof(PowerTaskEngine).GetField("_sleepTargetTime", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(Program.ApiContext.PowerEngine, (DateTime?)DateTime.Now);
                // Counted before the trigger, so only a line written afterwards ends the wait.
                int before = Actions().Length;
                Assert.True(Pump(() => Actions().Length > before));
                Assert.Contains("SetSuspendState hibernate=0 forceCritical=1 disableWakeEvent=1", Actions().Last());
                // After firing, the sleep countdown is cleared to 0 in power.json, while the
                // timed-task switch stays enabled.
                Assert.Equal(0, PowerConfigService.Load().SleepCountdownMinutes);
                Assert.True(PowerConfigService.Load().Enabled);
                Assert.True(Pump(() => sleep.SelectedText == "关闭"));   // 页面随之显示“关闭”
            });
        });

        [Fact]
        public void Power_countdown_waits_on_a_day_not_enabled_is_cleared_by_cancel_and_stops_when_switched_off() => OnUi(() =>
        {
            WithPowerJsonRestored(() =>
            {
                var engine = Program.ApiContext.PowerEngine;
                // Enabled only on tomorrow's weekday, so the sleep that is due must not fire
                // today.
                var config = new PowerConfig
                {
                    Enabled = true,
                    SleepCountdownMinutes = 1,
                    ShutdownCountdownMinutes = 30,
                    EnableDays = { DateTime.Now.AddDays(1).DayOfWeek }
                };
                PowerConfigService.Save(config);
                engine.Reload(config);
                typeof(PowerTaskEngine).GetField("_sleepTargetTime", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(engine, (DateTime?)DateTime.Now);
                int before = Actions().Length;
                // Pump returns false when 1.5 seconds pass with no new action, and the saved sleep
                // countdown is still 1.
                Assert.False(Pump(() => Actions().Length > before, 1500));
                Assert.Equal(1, PowerConfigService.Load().SleepCountdownMinutes);

                // CancelShutdown clears only the shutdown countdown, both in memory and in
                // power.json; the sleep countdown stays.
                engine.CancelShutdown();
                Assert.Null(engine.ShutdownRemaining);
                Assert.Equal(0, PowerConfigService.Load().ShutdownCountdownMinutes);
                Assert.Equal(1, PowerConfigService.Load().SleepCountdownMinutes);

                config.ShutdownCountdownMinutes = 30;
                config.Enabled = false;
                // With Enabled false, reloading a config that has a shutdown countdown starts
                // none, and nothing has been logged since the count was taken.
                engine.Reload(config);
                Assert.Null(engine.ShutdownRemaining);
                Assert.Equal(before, Actions().Length);

                // 定时关机：上次检查在关机时刻前半秒，这次已过了几秒（错过那一秒的窗口）也关机
                var fixedTime = DateTime.Now.AddSeconds(-5);
                engine.Reload(new PowerConfig { Enabled = true, EnableFixedShutdownTime = true, ShutdownHour = fixedTime.Hour, ShutdownMinute = fixedTime.Minute });
                // The last tick is set 500 ms before the shutdown minute begins, and now is
                // already past that minute. For example, at 10:20:03 the target is 10:19 and the
                // last tick 10:18:59.5, and crossing the target between ticks must still shut
                // down.
                typeof(PowerTaskEngine).GetField("_lastTick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(engine, DateTime.Today.AddHours(fixedTime.Hour).AddMinutes(fixedTime.Minute).AddMilliseconds(-500));
                Assert.True(Pump(() => Actions().Skip(before).Any(a => a.EndsWith("shutdown /s /t 0"))));
            });
        });

        [Fact]
        public void ShutdownManager_schedules_through_shutdown_and_cancels_it() => OnUi(() =>
        {
            // 只经过程序目录里的 shutdown 替身（当前目录或 PATH 最前），绝不是本机的
            Assert.True(File.Exists(Path.Combine(Environment.CurrentDirectory, "shutdown")) ||
                        Environment.GetEnvironmentVariable("PATH").Split(':')[0] == Dir);
            // The shutdown command marks a scheduled shutdown with this file; it is deleted first,
            // so the wait below sees a new one.
            string pending = Path.Combine(Dir, "shutdown-pending");
            File.Delete(pending);

            // Five minutes are logged as 300 seconds with /f, and the marker file appears while
            // the shutdown is scheduled.
            ShutdownManager.ShutdownAfter(5);
            Assert.True(Pump(() => File.Exists(pending)));
            Assert.Contains(Actions(), a => a.EndsWith("shutdown /s /t 300 /f"));
            // Cancelling removes the marker, after which IsShutdownPending reports false.
            ShutdownManager.CancelShutdown();
            Assert.True(Pump(() => !File.Exists(pending)));
            Assert.False(ShutdownManager.IsShutdownPending());
            int logged = Actions().Length;
            ShutdownManager.StandbyAfter(1);
            // One minute of standby is logged as a /h command with 60 seconds.
            Assert.True(Pump(() => Actions().Skip(logged).Any(a => a.EndsWith("shutdown /h /t 60 /f"))));

            // A time already in the past is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => ShutdownManager.ShutdownAt(DateTime.Now.AddMinutes(-1)));
            int before = Actions().Length;
            // Neither call may schedule anything: the first time has already passed today, and the
            // second is an hour ahead but only tomorrow's weekday is enabled. 300 ms is allowed
            // for any command to be logged.
            ShutdownManager.TryShutdownToday(DateTime.Now.AddMinutes(-1).TimeOfDay, new[] { DateTime.Now.DayOfWeek });
            ShutdownManager.TryShutdownToday(DateTime.Now.AddHours(1).TimeOfDay, new[] { DateTime.Now.AddDays(1).DayOfWeek });
            Thread.Sleep(300);
            Assert.Equal(before, Actions().Length);
        });

        [Fact]
        public void ShutdownConfigManager_saves_days_by_name_and_loads_them_else_an_all_off_default() => OnUi(() =>
        {
            string path = ShutdownConfigManager.GetConfigFilePath();
            File.Delete(path);
            try
            {
                var loaded = ShutdownConfigManager.LoadConfig();
                // With no file, loading gives a default with the master switch off and no days.
                Assert.False(loaded.MasterSwitch);
                Assert.Empty(loaded.EnabledDays);

                var config = new ShutdownConfig { StandbyTimer = 15, Hour = 23, Minute = 30, EnabledDays = new List<DayOfWeek> { DayOfWeek.Friday, DayOfWeek.Saturday } };
                ShutdownConfigManager.SaveConfig(config);
                // Days are written by name, so the JSON holds "Friday" rather than a number.
                Assert.Contains("\"Friday\"", File.ReadAllText(path));
                loaded = ShutdownConfigManager.LoadConfig();
                // MasterSwitch and ShutdownTimer were never set on the saved object, yet they load
                // back as true and 60; the fields that were set round-trip unchanged.
                Assert.True(loaded.MasterSwitch);
                Assert.Equal((15, 60, 23, 30), (loaded.StandbyTimer, loaded.ShutdownTimer, loaded.Hour, loaded.Minute));
                Assert.Equal(new[] { DayOfWeek.Friday, DayOfWeek.Saturday }, loaded.EnabledDays.ToArray());
            }
            finally
            {
                File.Delete(path);
            }
        });
    }
}
