using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Controls;
using MilaZa.Core;
using Xunit;

namespace GamingDock.Tests
{
    // 主窗体：启动进入设备选择页 → 显示器 → 显示器列表与能力；窗口与托盘；非 HKC 显示器时的点击锁定。
    // 窗体在 xvfb 下真的显示，异步流程靠在本线程上泵消息推进
    public class MainFormTests
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";
        private const string Oled = @"\\.\DISPLAY2\Monitor0";
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        private static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        private static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        private static void Raise(Control c, string onEvent) =>
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });

        // 本线程当 UI 线程：await 之后的续体排进这里由 Pump 执行
        // （Mono 的 WindowsFormsSynchronizationContext 投递到首个建它的线程，可能是先跑的别的测试的线程）
        private sealed class UiContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<Action> Posts = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state) => Posts.Enqueue(() => d(state));
        }

        private static readonly UiContext Ui = new UiContext();

        private static bool Pump(Func<bool> done, int ms = 20000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                SynchronizationContext.SetSynchronizationContext(Ui);
                while (Ui.Posts.TryDequeue(out Action post)) post();
                Thread.Sleep(10);
            }
            SynchronizationContext.SetSynchronizationContext(Ui);
            return done();
        }

        // 弹出的提示框（模态）出现后记下其文字并关掉
        private static string AnswerMessageBox(Action open)
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (box == null) return;
                text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) as string;
                box.Close();
            };
            timer.Start();
            open();
            Pump(() => text != null, 5000);
            timer.Dispose();
            return text;
        }

        private static GARTETROMain StartOnDisplay(string savedMonitorId)
        {
            GartetroSdk.InitSdk();
            AppState.CurrentDisplayId = null;
            File.Delete(Path.Combine(Dir, "LastGartetroMonitor.txt"));
            if (savedMonitorId == null) File.Delete(Path.Combine(Dir, "SelectedMonitor.txt"));
            else Tools.SaveSelectedMonitorId(savedMonitorId);

            var form = new GARTETROMain(true) { UseStartupOverlay = false };
            SynchronizationContext.SetSynchronizationContext(Ui);
            form.Show();
            Assert.True(Pump(() => Get<Panel>(form, "panel")?.Visible == true), "设备选择页未出现");

            var tiles = Get<Panel>(form, "panel").Controls.OfType<GlowingParallelogram>().ToList();
            Assert.Equal(new[] { "显示器", "键盘", "鼠标", "耳机", "手柄" }.OrderBy(t => t), tiles.Select(t => t.DisplayText).OrderBy(t => t));
            Assert.Contains("开发中", AnswerMessageBox(() => Raise(tiles.Single(t => t.DisplayText == "键盘"), "OnClick")));

            Raise(tiles.Single(t => t.DisplayText == "显示器"), "OnClick");
            Assert.True(Pump(() => !Get<Panel>(form, "panel").Visible && !Get<bool>(form, "_displayInitializing")), "显示器页未加载完");
            return form;
        }

        private static void Close(GARTETROMain form)
        {
            form.Close();
            form.Dispose();
        }

        [Fact]
        public void Start_shows_the_device_picker_then_the_monitors_with_the_HKC_monitors_mode_rate_and_abilities()
        {
            var form = StartOnDisplay(null);
            try
            {
                var combo = Get<ReComboBox>(form, "reComboBox1");
                Assert.Equal(new[] { "HKC G27Q", "HKC OLED M2", "DELL P2419H" }, combo.Items);
                Assert.Equal(0, combo.SelectedIndex);
                Assert.Equal(Tools.UnifiedMappingHelper.GetKey("DisplayModel", GartetroSdk.GetVcpValue(G27, 0x26)), Get<Label>(form, "label1").Text);
                Assert.Equal("165Hz", Get<Label>(form, "label3").Text);
                Assert.Equal("2560x1440", Get<Label>(form, "label5").Text);
                // 能力决定的下拉项：色温 0x14 的五个选项
                Assert.Equal(new[] { "冷白色", "暖色", "冷色", "标准", "自定义" }, Get<ReComboBox>(form, "reComboBox9").Items);
            }
            finally
            {
                Close(form);
            }
        }

        [Fact]
        public void A_non_HKC_monitor_is_refused_another_HKC_monitor_reloads_and_is_restored_next_start()
        {
            var form = StartOnDisplay(null);
            var combo = Get<ReComboBox>(form, "reComboBox1");
            try
            {
                Assert.Equal("不支持HKC以外显示器", AnswerMessageBox(() => combo.SelectedIndex = 2));
                Assert.Equal(0, combo.SelectedIndex);

                combo.SelectedIndex = 1;
                Assert.True(Pump(() => Get<Label>(form, "label5").Text == "3840x2160"), "切换到 OLED 后未重新加载");
                Assert.Equal("240Hz", Get<Label>(form, "label3").Text);
                Assert.Equal(Oled, Tools.LoadSelectedMonitorId());
            }
            finally
            {
                Close(form);
            }

            form = StartOnDisplay(Oled);
            try
            {
                Assert.Equal(1, Get<ReComboBox>(form, "reComboBox1").SelectedIndex);
                Assert.Equal("3840x2160", Get<Label>(form, "label5").Text);
            }
            finally
            {
                Close(form);
            }
        }

        [Fact]
        public void Minimise_hides_to_tray_restore_shows_it_and_a_lone_non_HKC_monitor_locks_clicks()
        {
            var form = StartOnDisplay(G27);
            try
            {
                Raise(Get<SmallButton>(form, "smallButton1"), "OnClick");
                Assert.False(form.Visible);
                Assert.True(form.IsTrayMinimized);
                form.ShowMainWindowInForeground();
                Assert.True(Pump(() => form.Visible && form.WindowState == FormWindowState.Normal));
                Assert.False(form.IsTrayMinimized);

                // 热插拔后自动选中非 HKC 显示器（热插拔流程所走的 ApplySelectedMonitorIndex）：
                // 除显示器下拉框和窗口按钮外的点击被拦下
                Call(form, "ApplySelectedMonitorIndex", 2, false);
                var down = Message.Create(Get<MenuButton>(form, "menuButton2").Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                Assert.True(form.PreFilterMessage(ref down));
                var onCombo = Message.Create(Get<ReComboBox>(form, "reComboBox1").Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                Assert.False(form.PreFilterMessage(ref onCombo));
                AnswerMessageBox(() => { });
            }
            finally
            {
                Close(form);
            }
        }
    }
}
