/*
 * Checks hotkeys that HotkeyManager loads and saves and that Tools.HotkeyExecutor applies to the
 * simulated G27 monitor. Key presses are sent by appending "hotkey <keys>" lines to a control file
 * next to the assembly. The constructor and Dispose both delete HotkeyManager.ConfigPath and
 * reload, so every test starts from default items and leaves none of its saved changes behind. The
 * constructor also pins the private protocol and adds ApiBaseUrl to the in-memory configuration
 * when it is missing. Tests that change monitor values write the old values back before returning.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Core;
using MilaZa.Models;
using Xunit;

namespace GamingDock.Tests
{
    // 快捷键：KuaiJieJian.json 的快捷键经 Tools.HotkeyExecutor 作用于模拟显示器，按键经 libwin32stub.so 的 RegisterHotKey/GetMessage 送达
    // 改进程内的配置、AppState 和模拟显示器的值：不与其他测试并行
    [CollectionDefinition("Shortcut", DisableParallelization = true)]
    public class ShortcutCollection { }

    [Collection("Shortcut")]
    public class ShortcutTests : IDisposable
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";

        public ShortcutTests()
        {
            GartetroSdk.InitSdk();
            AppState.ForceProtocol = 0;
            AppState.IsPublic = false;
            File.Delete(HotkeyManager.ConfigPath);
            HotkeyManager.Load();

            // Program.ApiContext 新建 AppApiClient 时要读 ApiBaseUrl：测试进程的配置里还没有时配上程序 App.config 的值（做法同 CloudServerFixture）
            if (ConfigurationManager.AppSettings["ApiBaseUrl"] == null)
            {
                // Reflection reaches ConfigurationManager's private configSystem field and its
                // non-public Configuration property; the key is added to the in-memory settings
                // only, and no file is written.
                var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                ((Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system))
                    .AppSettings.Settings.Add("ApiBaseUrl", "http://127.0.0.1:18520/api/");
            }
        }

        public void Dispose()
        {
            File.Delete(HotkeyManager.ConfigPath);
            HotkeyManager.Load();
        }

        /// <summary>
        /// Single throws when the command is missing or duplicated in the loaded items.
        /// </summary>
        private static HotkeyItem Item(string command) => HotkeyManager.Items.Single(i => i.Command == command);

        private static int Vcp(int code) => GartetroSdk.GetVcpValue(G27, code);

        private static void Press(string keys)
        {
            string control = Path.Combine(Path.GetDirectoryName(typeof(HotkeyManager).Assembly.Location), "win32_control.txt");
            File.AppendAllText(control, "hotkey " + keys + "\n");
        }

        [Fact]
        public void Pressed_shortcuts_change_the_monitor_and_ask_the_form_to_refresh_their_page()
        {
            AppState.MonitorAbility = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(G27));
            var modes = AppState.MonitorAbility.SupportModes;
            AppState.CurrentDisplayId = G27;
            // SceneModes is built from the monitor's own mode list; every code, up to 20, fits in
            // the byte zhiling.
            AppState.SceneModes = modes.Select(m => new QingJingModel { zhiling = (byte)m }).ToList();
            int mode = Vcp(0x26), crosshair = Vcp(0x36), timer = Vcp(0x34);
            var commands = new BlockingCollection<string>();
            // Stands in for the form: it records each refresh command and clears ShortcutBusy, so
            // the next press is handled.
            Program.ApiContext.ShortcutRefreshRequested = command =>
            {
                commands.Add(command);
                Interlocked.Exchange(ref Program.ApiContext.ShortcutBusy, 0);
            };
            string remembered = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zhunxing.dat");
            File.WriteAllText(remembered, "2");   // 准星设置记忆的准星
            GartetroSdk.SetVcpValue(G27, 0x36, 3);   // 准星显示中
            GartetroSdk.SetVcpValue(G27, 0x34, 3);   // 计时器在走（45min）
            // Disabled and saved before Start, so Ctrl+Alt+T is not registered when the listener
            // begins.
            Item("jishiqi").Enabled = false;   // 页面上关掉计时器快捷键
            HotkeyManager.Save();
            HotkeyManager.Start();
            try
            {
                Press("Ctrl+Alt+Up");
                Assert.True(commands.TryTake(out string command, 5000));
                Assert.Equal("qingjingmoshijia", command);
                // The next mode wraps around the list: with modes 1–7, 18, 19, 20, a current 20
                // has index 9, and (9 + 1) % 10 = 0 gives 1.
                Assert.Equal(modes[(modes.IndexOf(mode) + 1) % modes.Count], Vcp(0x26));

                Press("Ctrl+Alt+T");   // 已关闭：没有注册，按下无效
                // Because the T press has no effect, the next command taken must come from Z.
                Press("Ctrl+Alt+Z");
                Assert.True(commands.TryTake(out command, 5000));
                Assert.Equal("zhunxing", command);
                Assert.Equal(5, Vcp(0x36));   // 隐藏准星
                // Hiding the crosshair leaves the running timer alone.
                Assert.Equal(3, Vcp(0x34));
                Press("Ctrl+Alt+Z");
                Assert.True(commands.TryTake(out command, 5000));
                Assert.Equal(2, Vcp(0x36));   // 再按显示记忆的准星

                // Saving while the listener runs is enough for T to respond on the next press.
                Item("jishiqi").Enabled = true;
                HotkeyManager.Save();
                Press("Ctrl+Alt+T");
                Assert.True(commands.TryTake(out command, 5000));
                Assert.Equal("jishiqi", command);
                Assert.Equal(7, Vcp(0x34));   // 停止计时
                Press("Ctrl+Alt+T");
                Assert.True(commands.TryTake(out command, 5000));
                Assert.Equal(1, Vcp(0x34));   // 再按按计时设置的 15min 开始
            }
            finally
            {
                HotkeyManager.Stop();   // 线程停在 GetMessage 里时测试的 AppDomain 卸载不了
                Program.ApiContext.ShortcutRefreshRequested = null;
                GartetroSdk.SetVcpValue(G27, 0x26, mode);
                GartetroSdk.SetVcpValue(G27, 0x36, crosshair);
                GartetroSdk.SetVcpValue(G27, 0x34, timer);
                File.Delete(remembered);
            }
        }

        [Fact]
        public void Scene_mode_shortcuts_wrap_at_both_ends_of_the_mode_list()
        {
            int mode = Vcp(0x26);
            // A short list makes both wraps easy to check: up from 18 gives 1, and down from 1
            // gives 18.
            var modes = new[] { 1, 2, 3, 18 };
            var up = Item("qingjingmoshijia");
            var down = Item("qingjingmoshijian");
            // Both items share one array; Execute is called directly, with no key press or
            // listener involved.
            up.CycleValues = down.CycleValues = modes;

            GartetroSdk.SetVcpValue(G27, 0x26, 18);
            Tools.HotkeyExecutor.Execute(G27, up);
            Assert.Equal(1, Vcp(0x26));
            Tools.HotkeyExecutor.Execute(G27, down);
            Assert.Equal(18, Vcp(0x26));
            GartetroSdk.SetVcpValue(G27, 0x26, mode);
        }

        [Fact]
        public void A_switched_off_shortcut_or_global_switch_leaves_the_monitor_alone()
        {
            var scope = Item("jujijing");
            int before = Vcp(0x3A);

            // A disabled item writes nothing, and turning off the global switch writes nothing
            // even for an enabled item.
            scope.Enabled = false;
            Tools.HotkeyExecutor.Execute(G27, scope);
            Assert.Equal(before, Vcp(0x3A));

            scope.Enabled = true;
            Tools.HotkeyExecutor.GlobalEnabled = false;
            Tools.HotkeyExecutor.Execute(G27, scope);
            Assert.Equal(before, Vcp(0x3A));

            Tools.HotkeyExecutor.GlobalEnabled = true;
            Tools.HotkeyExecutor.Execute(G27, scope);
            // With both switches on, 0x3A toggles between 1 and 2: before 1 gives 2, and any other
            // value gives 1.
            Assert.Equal(before == 1 ? 2 : 1, Vcp(0x3A));
            GartetroSdk.SetVcpValue(G27, 0x3A, before);
        }

        [Fact]
        public void Saved_keys_and_switches_come_back_after_a_restart()
        {
            // Keys combine as flags, and KeyText renders this combination as "Ctrl+Shift+F9".
            Item("jishiqi").Key = Keys.Control | Keys.Shift | Keys.F9;
            Item("zhunxing").Enabled = false;
            Tools.HotkeyExecutor.GlobalEnabled = false;
            HotkeyManager.Save();

            // Load reads back the saved file; the global switch is saved along with the items.
            HotkeyManager.Load();
            Assert.False(Tools.HotkeyExecutor.GlobalEnabled);
            Assert.Equal("Ctrl+Shift+F9", HotkeyManager.KeyText(Item("jishiqi").Key));
            Assert.False(Item("zhunxing").Enabled);
            // Fields this test never changed still come back with their values, such as
            // CycleBackward for the down item and 0x36 for the crosshair.
            Assert.Equal(HotkeyActionType.CycleBackward, Item("qingjingmoshijian").ActionType);
            Assert.Equal(0x36, Item("zhunxing").VcpCode);
        }
    }
}
