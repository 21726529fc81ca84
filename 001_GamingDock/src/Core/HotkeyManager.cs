/*
 * Keeps the global hotkey list in a JSON file and runs one background thread that owns every
 * registration. That thread registers the enabled hotkeys, then blocks in a message loop that
 * dispatches presses and re-registers when Save posts a private reload message. Start blocks until
 * the first registration pass is done. Stop posts WM_QUIT and joins the thread, which unregisters
 * on its way out. Each press sets a shared busy flag, so presses that arrive while a refresh is
 * pending are skipped.
 */
using System.Runtime.InteropServices;
using MilaZa.Models;
using Newtonsoft.Json;

namespace MilaZa.Core;

/// <summary>
/// 全局快捷键：配置存于程序旁的 KuaiJieJian.json；在专用线程上用 RegisterHotKey 注册线程级热键（hWnd 为空），
/// GetMessage 收到 WM_HOTKEY 后经 Tools.HotkeyExecutor 下发到当前显示器，再通知主窗体刷新快捷键涉及的页面
/// </summary>
public static class HotkeyManager
{
    private const uint WM_QUIT = 0x0012;
    private const uint WM_HOTKEY = 0x0312;
    private const uint WM_APP_RELOAD = 0x8001; // 配置改动后在热键线程上重新注册
    /// <summary>
    /// Modifier bits expected by RegisterHotKey. MOD_NOREPEAT stops repeated WM_HOTKEY messages
    /// while the key is held down.
    /// </summary>
    private const uint MOD_ALT = 0x1, MOD_CONTROL = 0x2, MOD_SHIFT = 0x4, MOD_NOREPEAT = 0x4000;

    [StructLayout(LayoutKind.Sequential)]
    private struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public int x, y;
    }

    [DllImport("user32.dll")] private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);
    [DllImport("user32.dll")] private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    [DllImport("user32.dll")] private static extern int GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);
    [DllImport("user32.dll")] private static extern bool PostThreadMessage(uint idThread, uint msg, IntPtr wParam, IntPtr lParam);
    [DllImport("kernel32.dll")] private static extern uint GetCurrentThreadId();

    /// <summary>
    /// Read by callers on the UI side and by the hotkey thread. Load replaces the list reference as
    /// a whole.
    /// </summary>
    private static List<HotkeyItem> _items;
    private static Thread _thread;
    /// <summary>
    /// Zero whenever no hotkey thread is running, which Save checks before posting a reload.
    /// </summary>
    private static uint _threadId;

    public static string ConfigPath => AppDomain.CurrentDomain.BaseDirectory + "KuaiJieJian.json";

    /// <summary>
    /// 各快捷键（第 i 个的热键 id 为 i+1），首次使用时从配置文件读取
    /// </summary>
    public static List<HotkeyItem> Items => _items ?? Load();

    // 默认快捷键：命令即主窗体刷新页面用的命令
    private static List<HotkeyItem> Defaults() => new()
    {
        new HotkeyItem { Command = "qingjingmoshijia", Name = "情景模式：下一个", Key = Keys.Control | Keys.Alt | Keys.Up, Enabled = true, ActionType = HotkeyActionType.CycleForward, VcpCode = 0x26 },
        new HotkeyItem { Command = "qingjingmoshijian", Name = "情景模式：上一个", Key = Keys.Control | Keys.Alt | Keys.Down, Enabled = true, ActionType = HotkeyActionType.CycleBackward, VcpCode = 0x26 },
        new HotkeyItem { Command = "jishiqi", Name = "计时器", Key = Keys.Control | Keys.Alt | Keys.T, Enabled = true, ActionType = HotkeyActionType.CycleForward, VcpCode = 0x34 },
        new HotkeyItem { Command = "shuaxinlv", Name = "实时刷新率", Key = Keys.Control | Keys.Alt | Keys.R, Enabled = true, ActionType = HotkeyActionType.Toggle, VcpCode = (int)VCPCodes.RealTimeRefreshRate },
        new HotkeyItem { Command = "jujijing", Name = "狙击镜", Key = Keys.Control | Keys.Alt | Keys.J, Enabled = true, ActionType = HotkeyActionType.Toggle, VcpCode = 0x3A },
        new HotkeyItem { Command = "zhunxing", Name = "游戏准星", Key = Keys.Control | Keys.Alt | Keys.Z, Enabled = true, ActionType = HotkeyActionType.CycleForward, VcpCode = VCPCode.Crosshair },
    };

    /// <summary>
    /// 读取配置（没有配置文件则为默认快捷键、总开关开启）
    /// </summary>
    public static List<HotkeyItem> Load()
    {
        // With no file, or a file that deserializes to null, the defaults are used with the master
        // switch on. A file whose hotkeys list is null or empty also falls back to the defaults
        // but keeps its own isstart value.
        var model = File.Exists(ConfigPath) ? JsonConvert.DeserializeObject<KuaiJieJianModel>(File.ReadAllText(ConfigPath)) : null;
        Tools.HotkeyExecutor.GlobalEnabled = model?.isstart ?? true;
        _items = model?.hotkeys?.Count > 0 ? model.hotkeys : Defaults();
        return _items;
    }

    /// <summary>
    /// 保存配置，并让热键线程按新配置重新注册
    /// </summary>
    public static void Save()
    {
        // Items loads the file first if it has never been read, so a save without an earlier load
        // writes back the file's own list or the defaults.
        var model = new KuaiJieJianModel { isstart = Tools.HotkeyExecutor.GlobalEnabled, hotkeys = Items };
        File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(model));
        // Without a running thread there is nothing to re-register. A later Start registers from
        // Items.
        if (_threadId != 0)
        {
            PostThreadMessage(_threadId, WM_APP_RELOAD, IntPtr.Zero, IntPtr.Zero);
        }
    }

    /// <summary>
    /// 程序启动时调用：开启热键线程（只开一次），返回时快捷键已注册
    /// </summary>
    public static void Start()
    {
        // While the thread exists, a second call returns at once.
        if (_thread != null) return;
        var registered = new ManualResetEventSlim();
        _thread = new Thread(() => MessageLoop(registered)) { IsBackground = true, Name = "Hotkey" };
        _thread.Start();
        // Blocks the caller until MessageLoop has finished its first RegisterAll. The event is set
        // in a finally block, so this returns even if registration throws.
        registered.Wait();
    }

    /// <summary>
    /// 程序退出时调用：结束热键线程的消息循环（注销全部快捷键）
    /// </summary>
    public static void Stop()
    {
        if (_thread == null) return;
        // WM_QUIT makes GetMessage return 0, which ends the loop, so the thread unregisters its
        // hotkeys before Join returns.
        PostThreadMessage(_threadId, WM_QUIT, IntPtr.Zero, IntPtr.Zero);
        _thread.Join();
        _thread = null;
        _threadId = 0;
    }

    public static string KeyText(Keys key)
    {
        // Builds text such as Ctrl+Alt+T: the modifiers in a fixed Ctrl, Alt, Shift order, then
        // the enum name of the key code.
        var parts = new List<string>();
        if ((key & Keys.Control) != 0) parts.Add("Ctrl");
        if ((key & Keys.Alt) != 0) parts.Add("Alt");
        if ((key & Keys.Shift) != 0) parts.Add("Shift");
        parts.Add((key & Keys.KeyCode).ToString());
        return string.Join("+", parts);
    }

    private static void MessageLoop(ManualResetEventSlim registered)
    {
        // Recorded before registration and before Start is released, so Save and Stop can post to
        // this thread from then on.
        _threadId = GetCurrentThreadId();
        try
        {
            RegisterAll();
        }
        finally
        {
            registered.Set();
        }
        // GetMessage returns 0 for WM_QUIT and −1 on error, and both end the loop. Hotkeys
        // registered without a window arrive here as thread messages, with the hotkey id in
        // wParam.
        while (GetMessage(out MSG msg, IntPtr.Zero, 0, 0) > 0)
        {
            if (msg.message == WM_HOTKEY) Press((int)msg.wParam);
            else if (msg.message == WM_APP_RELOAD) RegisterAll();
        }
        // Unregistering happens on this thread because a hotkey registered without a window
        // belongs to the thread that registered it.
        for (int i = 0; i < Items.Count; i++)
        {
            UnregisterHotKey(IntPtr.Zero, i + 1);
        }
    }

    // 总开关关闭或单个快捷键关闭时不注册，按键留给其他程序
    private static void RegisterAll()
    {
        var items = Items;
        for (int i = 0; i < items.Count; i++)
        {
            // Every id is cleared first, so a reload starts from nothing registered.
            UnregisterHotKey(IntPtr.Zero, i + 1);
        }
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            // Disabled entries keep their slot, so an id always equals the list index plus 1.
            if (!Tools.HotkeyExecutor.GlobalEnabled || !item.Enabled) continue;
            // Keys keeps the modifiers in its high bits and the key code in its low bits. They are
            // split here into Win32 modifier flags and a virtual-key code, so Ctrl+Alt+Up gives
            // mods 0x3 plus MOD_NOREPEAT.
            uint mods = ((item.Key & Keys.Control) != 0 ? MOD_CONTROL : 0) | ((item.Key & Keys.Alt) != 0 ? MOD_ALT : 0) | ((item.Key & Keys.Shift) != 0 ? MOD_SHIFT : 0);
            if (!RegisterHotKey(IntPtr.Zero, i + 1, mods | MOD_NOREPEAT, (uint)(item.Key & Keys.KeyCode)))
            {
                LogHelper.Warn($"快捷键注册失败（可能已被占用）：{item.Name} {KeyText(item.Key)}");
            }
        }
    }

    // 准星设置开启时的准星：记忆的（zhunxing.dat）显示器支持就用它，否则显示器支持的第一个（1～4）
    private static int CrosshairOnValue()
    {
        // Without monitor ability data the option list is empty, and the method returns 0.
        var options = AppState.MonitorAbility?.GetVcp(VCPCode.Crosshair)?.Options ?? new List<int>();
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zhunxing.dat");
        // For example, a saved 3 is used only if the monitor lists 3. Otherwise, options {2, 4}
        // give 2.
        if (File.Exists(path) && int.TryParse(File.ReadAllText(path), out int value) && value is >= 1 and <= 4 && options.Contains(value)) return value;
        return Enumerable.Range(1, 4).FirstOrDefault(options.Contains);
    }

    private static void Press(int id)
    {
        var items = Items;
        // Ids outside 1..Count are ignored.
        if (id < 1 || id > items.Count) return;
        var item = items[id - 1];
        // The flag is set atomically. If it was already 1, an earlier press's refresh is still
        // pending, and this press is skipped.
        if (Interlocked.Exchange(ref Program.ApiContext.ShortcutBusy, 1) == 1)
        {
            LogHelper.Info($"快捷键 {item.Name} 忽略：上一个快捷键的刷新尚未完成");
            return;
        }
        try
        {
            LogHelper.Info($"快捷键按下：{item.Name} {KeyText(item.Key)}");
            // 计时器、游戏准星在“开启值 ↔ 关闭值”间切换（取值同计时设置、准星设置页），其余为当前显示器的情景模式
            item.CycleValues = item.Command switch
            {
                "jishiqi" => new[] { Tools.UnifiedMappingHelper.GetValue("TimerModel", "15min"), (int)PublicEnum.TimeIntervalEnum.关闭 },
                "zhunxing" => new[] { CrosshairOnValue(), (int)CrosshairType.XHAIRNONE },
                _ => AppState.SceneModes.Select(m => (int)m.zhiling).ToArray(),
            };
            // Runs the action on the monitor id that Tools reports as current, using the
            // CycleValues filled in just above.
            Tools.HotkeyExecutor.Execute(Tools.GetmonitorId(), item);
        }
        catch (Exception ex)
        {
            LogHelper.Error($"快捷键 {item.Name} 执行失败：{ex}");
            // No refresh will run after a failure, so the flag is cleared here.
            Interlocked.Exchange(ref Program.ApiContext.ShortcutBusy, 0);
            return;
        }

        // The callback runs on this hotkey thread. When a callback exists, the busy flag is left
        // set for the refresh side to clear. Without one it is cleared at once, so the next press
        // is accepted.
        var refresh = Program.ApiContext.ShortcutRefreshRequested;
        if (refresh != null) refresh(item.Command);
        else Interlocked.Exchange(ref Program.ApiContext.ShortcutBusy, 0);
    }
}
