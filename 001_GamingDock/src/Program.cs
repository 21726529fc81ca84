/*
 * Starts the desktop app. Main first loads the power schedule into the shared ApiContext, then
 * starts global hotkeys, then runs the main form, minimized when any argument equals "reboot", and
 * stops hotkeys once the message loop ends. ShowFormInForeground raises any live form.
 */
using MilaZa.Core;

namespace MilaZa
{
    /// <summary>
    /// 程序全局上下文：云端接口、快捷键刷新通知、托盘状态
    /// </summary>
    public class ApiContext
    {
        // 快捷键执行中标记（Interlocked 按 ref 使用，必须是字段）
        public int ShortcutBusy;

        // 快捷键执行后通知主窗体刷新当前页（参数为快捷键命令）
        public Action<string> ShortcutRefreshRequested;

        // 主窗体是否已缩小到托盘
        public bool issmall;

        public AppApiClient AppApi { get; set; } = new AppApiClient();

        // 休眠/关机定时任务引擎（启动时按 power.json 开始，软件设置页修改后重载）
        public PowerTaskEngine PowerEngine { get; } = new PowerTaskEngine();
    }

    internal static class Program
    {
        public static ApiContext ApiContext { get; set; } = new ApiContext();

        /// <summary>
        /// 应用程序的主入口点。参数 reboot 表示随 Windows 开机自启（AutoStartHelper 写入），此时直接缩小启动。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The match ignores case, so "REBOOT" anywhere in the arguments also starts minimized.
            bool reboot = args.Any(a => string.Equals(a, "reboot", StringComparison.OrdinalIgnoreCase));
            LogHelper.Info($"程序启动，参数：{string.Join(" ", args)}");

            // The power schedule is applied before hotkeys start and before the main form is
            // built.
            ApiContext.PowerEngine.Reload(PowerConfigService.Load());
            HotkeyManager.Start();
            var mainForm = new GARTETROMain(true);
            if (reboot)
            {
                mainForm.WindowState = FormWindowState.Minimized;
            }
            Application.Run(mainForm);
            // This runs only after Application.Run returns, so hotkeys stay registered for as long
            // as the main form is open.
            HotkeyManager.Stop();
        }

        /// <summary>
        /// 把窗体带到前台并激活
        /// </summary>
        public static void ShowFormInForeground(Form form)
        {
            // Returns quietly for null or disposed forms, because using a disposed form would
            // throw ObjectDisposedException.
            if (form == null || form.IsDisposed)
            {
                return;
            }

            // Setting TopMost on and then off lifts the window above others without leaving it
            // pinned on top.
            form.TopMost = true;
            form.BringToFront();
            form.Activate();
            form.TopMost = false;
        }
    }
}
