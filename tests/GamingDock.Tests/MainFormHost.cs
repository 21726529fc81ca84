/*
 * Runs the real main form inside tests on one shared UI thread, started when the test assembly
 * loads. OnUi sends a test body to that thread and rethrows its exception on the caller. Pump,
 * Run, Idle and AnswerDialogs move asynchronous page work, overlays and dialogs forward by
 * processing that thread's messages until a condition holds or a timeout passes. Get, Call and On
 * reach private fields, methods and protected event raisers through reflection. ShowPicker,
 * OpenDisplay and Start prepare the saved-monitor files and walk the form to a page; Stop closes
 * the form and detaches its SDK callbacks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Controls;
using MilaZa.Core;
using Xunit;

namespace GamingDock.Tests
{
    // 在测试里把主窗体当程序那样跑：xvfb 下真的显示，异步流程靠在界面线程上泵消息推进
    internal static class MainFormHost
    {
        /// <summary>
        /// GetField returns null for an unknown name, so a misspelled field name throws a
        /// NullReferenceException here.
        /// </summary>
        public static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        public static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        /// <summary>
        /// Calls a protected raiser such as OnClick directly, passing EventArgs.Empty when no
        /// argument is given.
        /// </summary>
        public static void On(Control c, string onEvent, EventArgs e = null) =>
            c.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e ?? EventArgs.Empty });

        // 整个测试进程只有一个界面线程，同程序一样；界面测试都在它上面跑
        // （Mono 的 WindowsFormsSynchronizationContext 把 await 的续体投递到首个用到它的线程）
        private static readonly Control UiThread = StartUiThread();

        // 测试程序集一载入就起界面线程，赶在任何测试建控件之前（Mono 的 Control 构造时装上同步上下文）
        [ModuleInitializer]
        internal static void StartWithTheTests() => RuntimeHelpers.RunClassConstructor(typeof(MainFormHost).TypeHandle);

        private static Control StartUiThread()
        {
            Control ui = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // Creating the control's handle on this thread is what lets Invoke from other
                // threads run code here.
                ui = new Control();
                ui.CreateControl();
                // Signalled only after the handle exists, so UiThread is never handed out before
                // Invoke can use it.
                ready.Set();
                // The message loop keeps the thread alive; IsBackground lets the process exit
                // without stopping it.
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return ui;
        }

        public static void OnUi(Action test)
        {
            Exception error = null;
            // Invoke runs the body synchronously on the UI thread. The exception is caught there
            // and rethrown on the test thread, with its original stack trace kept by
            // ExceptionDispatchInfo.
            UiThread.Invoke((Action)(() =>
            {
                try { test(); }
                catch (Exception e) { error = e; }
            }));
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        // 在界面线程上处理消息，直到条件成立或超时
        public static bool Pump(Func<bool> done, int ms = 15000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < until)
            {
                // DoEvents runs pending messages, including continuations posted by await; the
                // loop then sleeps 10 ms between checks.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked once more after the loop, so one met on the last pass still
            // counts. False means the timeout ran out first.
            return done();
        }

        // 等页面的异步操作在界面线程上走完
        public static void Run(Task task)
        {
            Assert.True(Pump(() => task.IsCompleted), "异步操作未完成");
            // GetResult rethrows the task's exception, if there is one, so a faulted page
            // operation fails the test.
            task.GetAwaiter().GetResult();
        }

        // 等“模式切换中/设置中”遮罩关掉
        public static void Idle() =>
            Assert.True(Pump(() => !Application.OpenForms.OfType<LoadingOverlay>().Any(o => o.Visible && o.Owner?.IsDisposed == false)), "操作未完成");

        // 打开的文件对话框里填上路径并确定，随后的提示框记下文字并关掉
        public static string AnswerDialogs(Action open, string path = null)
        {
            string text = null;
            // A Forms timer ticks on the UI thread even while open() sits in a modal dialog's
            // loop. That lets it answer dialogs that would otherwise block the call below.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        // The text comes from the message box form's private msgbox_text field; it
                        // is null if that field does not exist.
                        text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as string;
                        f.Close();
                    }
                    else if (f.AcceptButton != null && f.ActiveControl is ComboBox name && path != null)
                    {
                        // A form with an accept button and a focused combo box is treated as the
                        // file dialog. path is cleared after use, so the dialog is filled and
                        // confirmed only once.
                        name.Text = path;
                        path = null;
                        f.AcceptButton.PerformClick();
                    }
                }
            };
            timer.Start();
            open();
            // Returns the last message text, or null if no message box appeared within 10 seconds.
            Pump(() => text != null, 10000);
            timer.Dispose();
            return text;
        }

        // 启动到设备选择页；savedMonitorId 为上次选中的显示器（null：没有保存过）
        public static GARTETROMain ShowPicker(string savedMonitorId)
        {
            GartetroSdk.InitSdk();
            AppState.CurrentDisplayId = null;
            // Clearing the current display and both saved-monitor files makes each start
            // independent of earlier tests. When an id is given, it is written back instead of
            // deleted.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastGartetroMonitor.txt"));
            if (savedMonitorId == null) File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelectedMonitor.txt"));
            else Tools.SaveSelectedMonitorId(savedMonitorId);

            var form = new GARTETROMain(true) { UseStartupOverlay = false };
            form.Show();
            // The picker counts as shown once the private panel is visible.
            Assert.True(Pump(() => Get<Panel>(form, "panel")?.Visible == true), "设备选择页未出现");
            return form;
        }

        /// <summary>
        /// Single throws unless exactly one tile has this text.
        /// </summary>
        public static GlowingParallelogram Tile(GARTETROMain form, string text) =>
            Get<Panel>(form, "panel").Controls.OfType<GlowingParallelogram>().Single(t => t.DisplayText == text);

        // 设备选择页上点“显示器”，等情景模式页加载完
        public static GARTETROMain Start(string savedMonitorId) => OpenDisplay(ShowPicker(savedMonitorId));

        public static GARTETROMain OpenDisplay(GARTETROMain form)
        {
            On(Tile(form, "显示器"), "OnClick");
            // The display page counts as loaded once the picker panel is hidden and the form no
            // longer flags display initialization.
            Assert.True(Pump(() => !Get<Panel>(form, "panel").Visible && !Get<bool>(form, "_displayInitializing")), "显示器页未加载完");
            Idle();
            return form;
        }

        public static void Stop(GARTETROMain form)
        {
            form.Close();
            // After disposal, each static delegate field of GartetroSdk is rebuilt without the
            // delegates whose target is the form. Aggregate with a null seed leaves the field null
            // when none remain.
            form.Dispose();
            // 程序关窗即退出，不解除 SDK 回调；测试里解除，免得回调落到已释放的窗体
            foreach (var f in typeof(GartetroSdk).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                f.SetValue(null, ((Delegate)f.GetValue(null))?.GetInvocationList().Where(d => d.Target != form).Aggregate((Delegate)null, Delegate.Combine));
        }
    }
}
