/*
 * Collects several desktop helpers in one place: sending monitor VCP values, reading the Windows
 * version, timed sleep and shutdown, finding a process by its file path, shared enums, saving and
 * loading scene profiles, and a countdown for a verification-code button. MonitorService funnels
 * all three of its setters (plain, throttled and stepped) into one dispatcher, keeping per-code
 * state in dictionaries guarded by two lock objects. PowerTaskEngine keeps a PowerConfig in
 * memory, checks it on a one-second WinForms timer, and writes changes back through
 * PowerConfigService whenever a countdown fires or is cancelled. ShutdownManager and
 * PowerConfigService.Shutdown both work by starting the system shutdown command with built
 * argument strings, while scene profiles move between local JSON files, exported files and a
 * remote configuration API.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using MilaZa.Controls;
using MilaZa.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using static MilaZa.Core.PowerConfigService;


namespace MilaZa.Core
{
    /// <summary>
    /// Wraps one monitor, named by the id passed to the constructor. SetVcpRealtime and
    /// SetVcpSmooth both end in SetVcp, so every write goes through the same dispatcher.
    /// </summary>
    public class MonitorService
    {
        /// <summary>
        /// Created and owned by this instance. It runs the queued writes, and CancelAll is passed
        /// straight to it.
        /// </summary>
        private readonly MonitorCommandDispatcher _dispatcher;
        private readonly string _monitorId;
        /// <summary>
        /// Holds the newest value per VCP code that has not been sent yet; if a code is present
        /// here, a realtime loop still has a value to send.
        /// </summary>
        private readonly Dictionary<byte, int> _latestValues = new();
        /// <summary>
        /// Marks codes that already have a running realtime loop, so further calls only store a
        /// value instead of starting a second loop.
        /// </summary>
        private readonly Dictionary<byte, bool> _isRealtimeRunning = new();
        private readonly object _realtimeLock = new();
        /// <summary>
        /// Starts at 1 and afterwards holds whatever status value the dispatcher last reported
        /// through OnStatusChanged.
        /// </summary>
        public int Status { get; private set; } = 1;

        public MonitorService(String monitorId)
        {
            _monitorId = monitorId;
            _dispatcher = new();
            // The handler can run on whatever thread the dispatcher raises the event from, so
            // Status may change at any time relative to callers.
            _dispatcher.OnStatusChanged += s =>
            {
                Status = s;
            };
        }

        /// <summary>
        /// 普通设置 - 队列顺序执行
        /// </summary>
        public void SetVcp(byte code, int value)
        {
            // The work is queued rather than run here, so SetVcp returns at once. The SDK call is
            // moved onto the thread pool with Task.Run, and AutoSave runs only after that call has
            // finished.
            _dispatcher.Enqueue(async () =>
            {
                await Task.Run(() =>
                {
                    GartetroSdk.SetVcpValue(_monitorId, code, value);
                });
                AutoSave(code, value);
            });
        }

        /// <summary>
        /// DDC调节事件自动保存
        /// </summary>
        private void AutoSave(byte code, int value)
        {
            // Writes the code and value to the debug log only; nothing is saved to disk here.
            LogHelper.Debug($"保存: {_monitorId} Code:{code} Value:{value}");
        }

        /// <summary>
        /// 调节停止后，取消后续队列命令（防止弹回）
        /// </summary>
        public void CancelAll()
        {
            // Drops queued writes that have not run yet, so values left over from a drag are not
            // applied after the user has let go.
            _dispatcher.CancelAll();
        }

        /// <summary>
        /// 实时不卡：滑块拖动专用 自动节流 + 最新值优先
        /// </summary>
        public void SetVcpRealtime(byte code, int value, int intervalMs = 80)
        {
            // The value is stored first, then the running flag is checked under the same lock.
            // Example with an 80 ms interval: calls with 10, 20 and 30 arrive close together. The
            // first call starts the loop, which sends 10; 20 and then 30 overwrite the pending
            // entry, and after the delay the loop sends only 30.
            lock (_realtimeLock)
            {
                _latestValues[code] = value;   // 始终保存最新值
                if (_isRealtimeRunning.ContainsKey(code) && _isRealtimeRunning[code])
                    return;

                _isRealtimeRunning[code] = true;
            }

            // Runs once per burst of calls for a code and ends when a full interval passes with no
            // new value.
            Task.Run(async () =>
            {
                while (true)
                {
                    int v;
                    lock (_realtimeLock)
                    {
                        v = _latestValues[code];
                        // The entry is removed after it is read, so after the delay a missing
                        // entry means no newer value came in.
                        _latestValues.Remove(code);
                    }

                    // SetVcp only queues the write, so the interval spaces out the queued writes,
                    // not finished SDK calls.
                    SetVcp(code, v);
                    await Task.Delay(intervalMs);

                    lock (_realtimeLock)
                    {
                        // The flag is cleared under the same lock that callers use for their
                        // check. Either a caller sees the loop still running and its value gets
                        // picked up, or the loop has already stopped and the caller starts a new
                        // one, so no value is lost in between.
                        if (!_latestValues.ContainsKey(code))
                        {
                            _isRealtimeRunning[code] = false;
                            break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// The value the smooth path believes the monitor holds for each code. It is read from the
        /// SDK once per code and after that changed only by the smooth loop, never by SetVcp or
        /// SetVcpRealtime.
        /// </summary>
        private readonly Dictionary<byte, int> _currentValues = new();
        /// <summary>
        /// The latest target requested per code. A new call while a loop runs just replaces it, and
        /// the loop heads for the new value.
        /// </summary>
        private readonly Dictionary<byte, int> _targetValues = new();
        private readonly Dictionary<byte, bool> _isSmoothRunning = new();
        private readonly object _smoothLock = new();

        /// <summary>
        /// 平滑调节 - 锁防重叠 + 半固定步进 + 逐步逼近最终值
        /// </summary>
        public void SetVcpSmooth(byte code, int targetValue, int step = 5, int intervalMs = 60)
        {
            // Only the first call for a code starts a loop; later calls update the target and
            // return.
            lock (_smoothLock)
            {
                _targetValues[code] = targetValue;
                if (_isSmoothRunning.ContainsKey(code) && _isSmoothRunning[code])
                    return;

                _isSmoothRunning[code] = true;
            }

            Task.Run(async () =>
            {
                while (true)
                {
                    // 获取当前值和目标值
                    int current, target;
                    lock (_smoothLock)
                    {
                        if (!_currentValues.ContainsKey(code))
                            _currentValues[code] = GartetroSdk.GetVcpValue(_monitorId, code);

                        current = _currentValues[code];
                        target = _targetValues[code];
                    }

                    // 已到达目标值，直接结束
                    if (current == target)
                    {
                        // The loop ends only when it finds the cached value equal to the target,
                        // and it clears the running flag under the lock so a later call can start
                        // a new loop.
                        lock (_smoothLock)
                        {
                            _isSmoothRunning[code] = false;
                        }
                        break;
                    }

                    // 按步进逼近目标值
                    int next;
                    // Moves at most step units per pass and never overshoots the target. Example:
                    // current 40, target 52, step 5 gives 45, then 50, then 52, after which the
                    // next pass sees equality and stops, so three writes are made.
                    if (current < target)
                        next = Math.Min(current + step, target);
                    else
                        next = Math.Max(current - step, target);

                    // Queues the write through the same dispatcher as the plain setter, so
                    // CancelAll can also drop pending smooth steps.
                    SetVcp(code, next);

                    lock (_smoothLock)
                    {
                        // The cache is updated as soon as the write is queued, not when it
                        // completes.
                        _currentValues[code] = next;
                    }

                    await Task.Delay(intervalMs);
                }
            });
        }
    }

    /// <summary>
    /// Builds a readable Windows version string from the registry.
    /// </summary>
    public static class OsHelper
    {
        /// <summary>
        /// 获取操作系统版本（ProductName + DisplayVersion + Build）
        /// 读取失败时返回“未知系统”
        /// </summary>
        public static string GetWindowsVersion()
        {
            // Any exception while reading the registry gives the same fallback text as a missing
            // key.
            try
            {
                using RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                if (key == null)
                    return "未知系统";

                // 基础信息
                string productName = key.GetValue("ProductName")?.ToString(); // Windows 10/11 专业版
                string releaseId = key.GetValue("ReleaseId")?.ToString();      // 2004 / 20H2 / 23H2
                string displayVersion = key.GetValue("DisplayVersion")?.ToString(); // 23H2/22H2
                string buildNumber = key.GetValue("CurrentBuild")?.ToString(); // 19045 / 22631

                // DisplayVersion is used when present, otherwise ReleaseId. Values that are
                // missing show as empty text, so the result can still have empty parts without
                // falling back.
                return $"{productName} {displayVersion ?? releaseId} (Build {buildNumber})";
            }
            catch
            {
                return "未知系统";
            }
        }
    }


}

namespace MilaZa.Core
{
    /// <summary>
    /// 电源管理配置模型
    /// </summary>
    public class PowerConfig
    {
        // 是否总开关
        public bool Enabled { get; set; } = false;

        // 休眠倒计时（分钟）
        public int SleepCountdownMinutes { get; set; } = 0;

        // 关机倒计时（分钟）
        public int ShutdownCountdownMinutes { get; set; } = 0;

        // ==============================
        // 定时关机
        // ==============================

        // 是否开启定时关机
        public bool EnableFixedShutdownTime { get; set; } = false;

        // 关机时间：小时
        public int ShutdownHour { get; set; } = 0;

        // 关机时间：分钟
        public int ShutdownMinute { get; set; } = 0;

        // ==============================
        // 按周生效
        // ==============================
        public List<DayOfWeek> EnableDays { get; set; } = new();
    }

    /// <summary>
    /// Stores PowerConfig as indented JSON and holds the native sleep call and the immediate
    /// shutdown used by PowerTaskEngine.
    /// </summary>
    public static class PowerConfigService
    {
        /// <summary>
        /// The file sits next to the executable, not in a per-user folder.
        /// </summary>
        private static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "power.json");

        /// <summary>
        /// 保存配置
        /// </summary>
        public static void Save(PowerConfig config)
        {
            // Ensures the folder exists before writing; the whole file is overwritten on each
            // save.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
            string json = System.Text.Json.JsonSerializer.Serialize(config, new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true
            });
            File.WriteAllText(ConfigPath, json);
        }

        /// <summary>
        /// 加载配置
        /// </summary>
        public static PowerConfig Load()
        {
            // If there is no file, a new PowerConfig is returned with everything off and all
            // countdowns at 0. Nothing is written to disk in that case.
            if (!File.Exists(ConfigPath))
                return new PowerConfig();

            string json = File.ReadAllText(ConfigPath);
            return System.Text.Json.JsonSerializer.Deserialize<PowerConfig>(json)!;
        }

        /// <summary>
        /// 立即关机
        /// </summary>
        public static void Shutdown()
        {
            // Starts an immediate shutdown with no delay and no hidden window; the started process
            // is not waited for.
            Process.Start(new ProcessStartInfo
            {
                FileName = "shutdown",
                Arguments = "/s /t 0",
                CreateNoWindow = true,
                UseShellExecute = false
            });
        }

        /// <summary>
        /// Windows 系统休眠 API
        /// </summary>
        public static class PowerApi
        {
            /// <summary>
            /// Native call into PowrProf.dll. The first argument picks hibernate (true) or sleep
            /// (false).
            /// </summary>
            [DllImport("PowrProf.dll", SetLastError = true)]
            public static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);
        }
    }
}

namespace MilaZa.Core
{
    /// <summary>
    /// 电源任务核心引擎
    /// 支持：倒计时休眠、倒计时关机、定时关机
    /// </summary>
    public class PowerTaskEngine
    {
        /// <summary>
        /// Set by Reload. The timer only starts inside Reload, so TimerTick always has a config to
        /// read.
        /// </summary>
        private PowerConfig _config;

        /// <summary>
        /// Absolute times at which the countdowns fire. Null means that countdown is not armed.
        /// </summary>
        private DateTime? _sleepTargetTime;
        private DateTime? _shutdownTargetTime;

        // 上一次检查的时刻：定时关机在两次检查之间越过目标时刻即执行
        private DateTime _lastTick;

        /// <summary>
        /// 休眠剩余时间
        /// </summary>
        public TimeSpan? SleepRemaining
        {
            // Gives null both when no countdown is armed and when the target time has passed but
            // the next tick has not yet handled it.
            get
            {
                if (_sleepTargetTime == null) return null;
                var d = _sleepTargetTime.Value - DateTime.Now;
                return d > TimeSpan.Zero ? d : null;
            }
        }

        /// <summary>
        /// 关机剩余时间
        /// </summary>
        public TimeSpan? ShutdownRemaining
        {
            get
            {
                if (_shutdownTargetTime == null) return null;
                var d = _shutdownTargetTime.Value - DateTime.Now;
                return d > TimeSpan.Zero ? d : null;
            }
        }

        /// <summary>
        /// 核心定时器（每秒检查一次）
        /// </summary>
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 1000 };

        /// <summary>
        /// Only connects the handler; the timer stays stopped until Reload is called with an
        /// enabled config.
        /// </summary>
        public PowerTaskEngine()
        {
            _timer.Tick += TimerTick;
        }

        /// <summary>
        /// 重载配置 + 启动任务
        /// </summary>
        public void Reload(PowerConfig config)
        {
            // Each call restarts the countdowns from now instead of keeping earlier targets.
            // Example: SleepCountdownMinutes 30 at 21:00 arms sleep for 21:30, and reloading at
            // 21:10 moves it to 21:40.
            _config = config;

            if (!_config.Enabled)
            {
                StopInternal();
                return;
            }

            var now = DateTime.Now;
            // Resetting the last tick means the fixed-time check after a reload reacts only to
            // times crossed after the reload.
            _lastTick = now;

            // ==============================
            // 生成倒计时目标时间
            // ==============================
            if (_config.SleepCountdownMinutes > 0)
                _sleepTargetTime = now.AddMinutes(_config.SleepCountdownMinutes);
            else
                _sleepTargetTime = null;

            // A value of 0 or below turns off the shutdown countdown and clears any earlier
            // target.
            if (_config.ShutdownCountdownMinutes > 0)
                _shutdownTargetTime = now.AddMinutes(_config.ShutdownCountdownMinutes);
            else
                _shutdownTargetTime = null;

            // 启动定时器
            if (!_timer.Enabled)
                _timer.Start();
        }

        /// <summary>
        /// 内部停止
        /// </summary>
        private void StopInternal()
        {
            // Stops polling and disarms both countdowns. The config object stays assigned.
            _timer.Stop();
            _sleepTargetTime = null;
            _shutdownTargetTime = null;
        }

        /// <summary>
        /// 核心轮询逻辑，每秒检查
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            // The last-tick time is moved forward before any early return, so each check covers
            // only the span since the previous tick, even on days that are filtered out.
            var now = DateTime.Now;
            var last = _lastTick;
            _lastTick = now;

            // An empty EnableDays list means every day counts. On a day that is not listed, armed
            // countdowns are not fired; they wait for the first tick on a listed day.
            if (!_config.Enabled) return;

            // 按周几限制
            if (_config.EnableDays != null && _config.EnableDays.Any())
                if (!_config.EnableDays.Contains(now.DayOfWeek))
                    return;

            // ==============================
            // 倒计时 → 休眠（执行完自动清零配置）
            // ==============================
            if (_sleepTargetTime.HasValue && now >= _sleepTargetTime.Value)
            {
                // The countdown is cleared and saved before the machine sleeps, so the same
                // countdown is not armed again from the file later.
                _config.SleepCountdownMinutes = 0;
                PowerConfigService.Save(_config);

                // Requests sleep, not hibernation; the call returns only after the system has
                // suspended and woken again.
                PowerApi.SetSuspendState(false, true, true);
                // Cleared after the call returns, so the sleep countdown fires only once.
                _sleepTargetTime = null;
            }

            // ==============================
            // 倒计时 → 关机（执行完自动清零配置）
            // ==============================
            if (_shutdownTargetTime.HasValue && now >= _shutdownTargetTime.Value)
            {
                // Same order as for sleep: clear and save the countdown first, then shut down.
                _config.ShutdownCountdownMinutes = 0;
                PowerConfigService.Save(_config);

                Shutdown();
                _shutdownTargetTime = null;
            }

            // ==============================
            // 定时关机
            // ==============================
            if (_config.EnableFixedShutdownTime)
            {
                // The target is always today's date at the set hour and minute, so it never rolls
                // over to the next day.
                var target = DateTime.Today
                    .AddHours(_config.ShutdownHour)
                    .AddMinutes(_config.ShutdownMinute);

                if (now >= target && last < target)
                {
                    // Fires only when the set time falls between the previous tick and this one.
                    // Example with 23:30: ticks at 23:29:59.6 and 23:30:00.6 trigger once, and a
                    // 23:30 that passed while the timer was stopped never triggers.
                    Shutdown();
                }
            }
        }

        /// <summary>
        /// 取消休眠倒计时
        /// </summary>
        public void CancelSleep()
        {
            // Works even before Reload has run; the config is cleared and saved only when one
            // exists.
            _sleepTargetTime = null;

            // 同步清空配置 + 保存
            if (_config != null)
            {
                _config.SleepCountdownMinutes = 0;
                PowerConfigService.Save(_config);
            }
        }

        /// <summary>
        /// 取消关机倒计时
        /// </summary>
        public void CancelShutdown()
        {
            // Same as CancelSleep, but for the shutdown countdown and its saved minutes.
            _shutdownTargetTime = null;

            // 同步清空配置 + 保存
            if (_config != null)
            {
                _config.ShutdownCountdownMinutes = 0;
                PowerConfigService.Save(_config);
            }
        }
    }
}

namespace MilaZa.Core
{
    /// <summary>
    /// Looks for a running process whose main executable path equals the given path.
    /// </summary>
    public class ProcessFinder
    {
        public static int FindProcessByFilePath(string filePath)
        {
            // Returns the id of the first match, ignoring letter case. It returns 0 when nothing
            // matches.
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                try
                {
                    // Reading MainModule can throw for processes this one is not allowed to
                    // inspect; the catch logs the problem and moves on to the next process.
                    if (process.MainModule != null && process.MainModule.FileName.Equals(filePath, StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine($"找到进程: {process.ProcessName}, ID: {process.Id}");
                        return process.Id;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"无法访问进程 {process.ProcessName}: {ex.Message}");
                }
            }
            Console.WriteLine("没有找到匹配的进程。");
            return 0;
        }
    }
}

namespace MilaZa.Core
{
    /// <summary>
    /// Holds nested enums with explicit numeric values. The class itself has no state.
    /// </summary>
    public class PublicEnum
    {
        public PublicEnum()
        {
        }

        public enum BlueLightStatus
        {
            关闭 = 1,
            一级 = 2,
            二级 = 3,
            三级 = 4,
            四级 = 5
        }


        public enum DICStatus
        {
            开启 = 1,
            关闭 = 2,
            一档 = 3,
            二档 = 4,
            三档 = 5
        }

        public enum HDRModelEnum
        {

            游戏模式 = 1,
            电影模式 = 2,
            开启 = 3,
            关闭 = 4,
            自动 = 5,
            HDR400 = 6,
            HDR600 = 7,
            HDR1000 = 8,
            HDR1400 = 9,
            HDR_PQ_DCI = 16,
            HDR_PQ_BT2020 = 17,
            HDR_HLG_REC2100 = 18,
            HDR_HLG_DCI = 19,
            HDR_Dolby_Vision = 20,

        }

        /// <summary>
        /// The values are not in declaration order: 高速 is 6 and 极速 is 4, so ordering by position
        /// and ordering by value give different results.
        /// </summary>
        public enum ResponseTimeStatus
        {
            关闭 = 1,
            普通 = 2,
            快速 = 3,
            高速 = 6,
            极速 = 4,
            自定义 = 5
        }

        public enum StopWatchEnum
        {
            S15 = 1,
            S30 = 2,
            S45 = 3,
            S60 = 4,
            S90 = 5,
            S120 = 6,
            关闭 = 7
        }

        public enum TimeIntervalEnum
        {
            MIN15 = 1,
            MIN30 = 2,
            MIN45 = 3,
            MIN60 = 4,
            MIN90 = 5,
            MIN120 = 6,
            关闭 = 7
        }

        public enum AntiflickerMode
        {
            Ant = 1,
            FastClear = 2,
            EarlyWake = 3,
        }

        public enum LoginType
        {
            WeChat = 1,
            Sms = 2,

            WXBanDing = 3
        }



        public enum NoticeMsgEnum
        {
            NoticeMsg = 1,
            SmsCaptcha = 2
        }






        /// <summary>
        /// No explicit values are given, so Shutdown is 0 and Sleep is 1.
        /// </summary>
        public enum PowerTaskType
        {
            Shutdown,//关机
            Sleep,   //休眠
        }
    }
}

namespace MilaZa.Core
{
    // ==============================
    // 全项目统一路径管理（单一入口）
    // ==============================
    public static class SceneProfilePath
    {
        // APPData 统一目录
        public static string BaseDir => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "GartetroMonitorTool",
            "Scenes");

        // 普通模式路径（用户1-4）
        public static string GetPath(int userIndex)
            => Path.Combine(BaseDir, $"user_scene_{userIndex}.json");


        /// <summary>
        /// Work files are kept next to the executable, while GetPath uses AppData, so the same
        /// index maps to two different files.
        /// </summary>
        public static string WorkConfigPath(int userIndex) =>
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"sceneMode_{userIndex}.json");
    }
}

namespace MilaZa.Core
{
    /// <summary>
    /// Reads and writes SceneProfile JSON with Newtonsoft in three places: the AppData user scene
    /// files, the work files next to the executable, and the remote config API.
    /// </summary>
    public static class SceneProfileService
    {
        /// <summary>
        /// Only Export takes this lock, so other saves are not ordered against it.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// 保存本地配置
        /// </summary>
        /// <param name="userIndex"></param>
        /// <param name="profile"></param>
        public static void Save(int userIndex, SceneProfile profile)
        {
            // Creates the AppData Scenes folder when needed; the file for the index is
            // overwritten.
            Directory.CreateDirectory(SceneProfilePath.BaseDir);

            string json = JsonConvert.SerializeObject(profile, Newtonsoft.Json.Formatting.Indented);
            File.WriteAllText(SceneProfilePath.GetPath(userIndex), json, Encoding.UTF8);
        }

        /// <summary>
        /// 获取本地情景模式
        /// </summary>
        /// <param name="userIndex"></param>
        /// <returns></returns>
        public static SceneProfile? Load(int userIndex)
        {
            // Returns null when the file is missing. Unreadable or bad JSON surfaces as an
            // exception.
            string path = SceneProfilePath.GetPath(userIndex);
            if (!File.Exists(path)) return null;

            string json = File.ReadAllText(path, Encoding.UTF8);
            return JsonConvert.DeserializeObject<SceneProfile>(json);
        }

        /// <summary>
        /// The JSON is built before SaveWorkConfig sets ModeId, so the exported file keeps the
        /// caller's ModeId, while the work file and the profile object get modelIndex.
        /// </summary>
        public static void Export(SceneProfile profile, string targetPath, int modelIndex)
        {

            // A null profile throws before anything is written.
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            // 序列化对象为 JSON 字符串
            string json = JsonConvert.SerializeObject(profile, Newtonsoft.Json.Formatting.Indented);

            lock (lockObject)
            {
                try
                {
                    // 将 JSON 字符串写入文件
                    File.WriteAllText(targetPath, json, Encoding.UTF8);
                    SaveWorkConfig(profile, modelIndex);
                }
                catch (Exception ex)
                {
                    // 输出文件写入失败原因，交给调用方提示“导出失败”
                    Console.WriteLine($"Export failed: {ex.Message}");
                    // After logging, the exception is rethrown unchanged so the caller can report
                    // the failed export.
                    throw;
                }
            }
        }


        /// <summary>
        /// A missing file throws FileNotFoundException before the try block, so it is not wrapped.
        /// </summary>
        public static SceneProfile Import(string sourcePath)
        {
            if (!File.Exists(sourcePath))
                throw new FileNotFoundException($"源文件 {sourcePath} 不存在");

            try
            {
                // 读取文件内容
                string jsonContent = File.ReadAllText(sourcePath);

                // 使用 Newtonsoft.Json 反序列化
                return JsonConvert.DeserializeObject<SceneProfile>(jsonContent);
            }
            catch (Exception ex)
            {
                // Any read or parse error is wrapped in a plain Exception that carries only the
                // message text of the cause.
                throw new Exception($"文件读取或反序列化失败: {ex.Message}");
            }
        }



        /// <summary>
        /// 加载配置
        /// </summary>
        /// <returns></returns>
        public static SceneProfile LoadWorkConfig(int userIndex)
        {
            // Reads the work file next to the executable for this index.
            string savePath = SceneProfilePath.WorkConfigPath(userIndex);
            // 如果文件不存在，返回 null
            if (!File.Exists(savePath))
            {
                return null;
            }

            // 读取 JSON 文件内容
            string json = File.ReadAllText(savePath);

            // 如果 JSON 内容为空，则返回 null
            if (string.IsNullOrEmpty(json))
            {
                // An empty file counts the same as a missing one and gives null.
                return null;
            }

            // 反序列化 JSON 到 SceneProfile 对象
            return JsonConvert.DeserializeObject<SceneProfile>(json);
        }


        /// <summary>
        /// Changes the passed object itself: ModeId is set to userIndex before it is written.
        /// </summary>
        public static void SaveWorkConfig(SceneProfile config, int userIndex)
        {

            config.ModeId = userIndex;
            string json = JsonConvert.SerializeObject(config, Newtonsoft.Json.Formatting.Indented);
            // 将 JSON 写入文件
            File.WriteAllText(SceneProfilePath.WorkConfigPath(userIndex), json);
        }


        /// <summary>
        /// 从接口获取情景模式
        /// </summary>
        /// <param name="userIndex"></param>
        /// <returns></returns>
        public static async Task<SceneProfile?> LoadNetWorkConfigBack(int userIndex)
        {
            // 1. 调用接口获取数据
            var response = await Program.ApiContext.AppApi.GetConfigsAsync(new DisplayConfigDto.GetConfigRequest
            {
                sn = AppState.SN,
                uaccount = AppState.CurrentName
            });

            // 2. 判断响应和数据是否为空
            if (response?.data == null)
            {
                // In this version, exceptions from the request are not caught, while an empty
                // response gives null.
                return null; // 没有数据
            }

            // 3. 遍历 JSON 列表，查找匹配场景
            var targetConfig = response.data
                                  .FirstOrDefault(x => x.scene == ("用户模式" + userIndex.ToString()));

            // A scene matches only when its text is the fixed prefix followed by the index, for
            // example index 2 with the prefix plus "2". The first match wins.
            if (targetConfig == null)
            {
                return null; // 没有匹配模式
            }

            // 4. 找到匹配模式，返回 SceneProfile
            try
            {
                // A profile that cannot be parsed is logged and gives null instead of an
                // exception.
                return JsonConvert.DeserializeObject<SceneProfile>(targetConfig.profile);
            }
            catch (Exception ex)
            {
                LogHelper.Error("反序列化配置失败：" + ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Matches on the numeric userMode field and tells failures apart: network or
        /// empty-response problems throw, missing data or no match gives null, and a parse failure
        /// throws.
        /// </summary>
        public static async Task<SceneProfile?> LoadNetWorkConfig(int userIndex)
        {
            ApiResponse<List<DisplayConfigDto.ConfigItem>?> response;

            try
            {
                response = await Program.ApiContext.AppApi.GetConfigsAsync(new DisplayConfigDto.GetConfigRequest
                {
                    sn = AppState.SN,
                    uaccount = AppState.CurrentName
                });
            }
            catch (Exception ex)
            {
                // 网络异常
                LogHelper.Error("请求配置接口失败（网络异常）：" + ex);
                // Logs the full exception, then rethrows it as the inner exception of a generic
                // one.
                throw new Exception("网络请求失败", ex);
            }

            if (response == null)
            {
                LogHelper.Error("接口返回为空");
                throw new Exception("服务器无响应");
            }

            if (response.data == null)
            {
                LogHelper.Warn("接口返回 data 为空");
                // Missing data is treated as having no saved configs, not as an error.
                return null;
            }

            var targetConfig = response.data
                .FirstOrDefault(x => x.userMode == userIndex);

            if (targetConfig == null)
            {
                LogHelper.Warn($"未找到用户模式{userIndex}配置");
                return null;
            }

            LogHelper.Info("接口返回情景模式值：" + targetConfig.profile);

            try
            {
                // The raw profile text has already been logged above, so a parse failure can be
                // compared with what the server sent.
                return JsonConvert.DeserializeObject<SceneProfile>(targetConfig.profile);
            }
            catch (Exception ex)
            {
                LogHelper.Error("反序列化配置失败：" + ex);
                throw new Exception("配置数据解析失败", ex);
            }
        }







    }
}

namespace MilaZa.Core
{
    /// <summary>
    /// The property defaults (on, 30, 60, all seven days) differ from CreateDefaultConfig, which
    /// sets everything off; what you get depends on how the object is created.
    /// </summary>
    public class ShutdownConfig
    {
        public bool MasterSwitch { get; set; } = true;
        public int StandbyTimer { get; set; } = 30;
        public int ShutdownTimer { get; set; } = 60;
        public int Hour { get; set; }
        public int Minute { get; set; }
        public List<DayOfWeek> EnabledDays { get; set; } = new List<DayOfWeek>
        {
            DayOfWeek.Monday,
            DayOfWeek.Tuesday,
            DayOfWeek.Wednesday,
            DayOfWeek.Thursday,
            DayOfWeek.Friday,
            DayOfWeek.Saturday,
            DayOfWeek.Sunday
        };
    }

    /// <summary>
    /// 关机配置管理器，用于保存和加载关机及待机设置
    /// </summary>
    public static class ShutdownConfigManager
    {
        /// <summary>
        /// Stored next to the executable.
        /// </summary>
        private static readonly string ConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShutdownSettings.json");
        /// <summary>
        /// Enums are written as names, so EnabledDays appears as day names rather than numbers, and
        /// null values are left out.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter() },
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull // 忽略空值
        };

        /// <summary>
        /// Any serialization or write error becomes InvalidOperationException, with the cause kept
        /// as the inner exception.
        /// </summary>
        public static void SaveConfig(ShutdownConfig config)
        {
            try
            {
                string json = System.Text.Json.JsonSerializer.Serialize(config, JsonOptions);
                File.WriteAllText(ConfigFilePath, json);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("保存配置文件失败: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Only a missing file gives CreateDefaultConfig. A file that leaves out properties keeps
        /// the class defaults for them instead.
        /// </summary>
        public static ShutdownConfig LoadConfig()
        {
            try
            {
                if (!File.Exists(ConfigFilePath))
                {
                    // 返回默认配置
                    return CreateDefaultConfig();
                }

                string json = File.ReadAllText(ConfigFilePath);
                return System.Text.Json.JsonSerializer.Deserialize<ShutdownConfig>(json, JsonOptions);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("加载配置文件失败: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Used only when no file exists: master switch off, timers and time at 0, and no days.
        /// </summary>
        private static ShutdownConfig CreateDefaultConfig()
        {
            return new ShutdownConfig
            {
                MasterSwitch = false,
                StandbyTimer = 0,
                ShutdownTimer = 0,
                Hour = 0,
                Minute = 0,
                EnabledDays = new List<DayOfWeek>()
            };
        }

        public static string GetConfigFilePath()
        {
            return ConfigFilePath;
        }
    }

    /// <summary>
    /// Every method builds an argument string for the shutdown command and passes it to
    /// ExecuteShutdownCommand.
    /// </summary>
    public class ShutdownManager
    {
        // 待机
        // forceClose 强制关闭
        /// <summary>
        /// 安排在指定的延迟后进入待机
        /// </summary>
        /// <param name="delayMinutes">延迟时间（分钟）</param>
        /// <param name="forceClose">是否强制关闭所有应用程序</param>
        public static void StandbyAfter(int delayMinutes, bool forceClose = true)
        {
            // Minutes become seconds for /t. Example: 5 minutes with forceClose gives "/h /t 300
            // /f".
            int delaySeconds = delayMinutes * 60;
            string arguments = $"/h /t {delaySeconds}";

            if (forceClose)
            {
                arguments += " /f";
            }

            ExecuteShutdownCommand(arguments);
        }

        // 关机

        /// <summary>
        /// 安排在指定的延迟后关闭计算机
        /// </summary>
        /// <param name="delayMinutes">延迟时间（分钟）</param>
        /// <param name="forceClose">是否强制关闭所有应用程序</param>
        public static void ShutdownAfter(int delayMinutes, bool forceClose = true)
        {
            // Example: 10 minutes without forceClose gives "/s /t 600".
            int delaySeconds = delayMinutes * 60;
            string arguments = $"/s /t {delaySeconds}";

            if (forceClose)
            {
                arguments += " /f";
            }

            ExecuteShutdownCommand(arguments);
        }


        /// <summary>
        /// 这段代码的作用是根据传入的目标时间计算出距离当前时间的秒数，
        /// 然后将其转换为整数。如果目标时间已经过去或者是当前时间，
        /// 方法会抛出一个异常提示。最后，它会构造并执行一个带有计算出的
        /// 延迟时间的关机或强制关闭命令
        /// </summary>
        /// <param name="targetTime"></param>
        /// <param name="forceClose"></param>
        /// <exception cref="ArgumentException"></exception>
        public static void ShutdownAt(DateTime targetTime, bool forceClose = true)
        {
            // 计算当前时间与目标时间之间的差异
            TimeSpan delay = targetTime - DateTime.Now;

            // 确保目标时间是未来的时间点
            if (delay.TotalSeconds <= 0)
            {
                // A zero or negative delay throws. A positive delay has its fraction cut off when
                // turned into whole seconds, so 90.7 seconds becomes /t 90.
                throw new ArgumentException("指定的关机时间必须是一个未来的时间。");
            }

            // 将延迟时间转换为秒并存储为整数
            int delaySeconds = (int)delay.TotalSeconds;

            // 构造关机参数
            string arguments = $"/s /t {delaySeconds}";

            // 如果需要强制关闭，则添加相应的参数
            if (forceClose)
            {
                arguments += " /f";
            }

            // 执行关机命令
            ExecuteShutdownCommand(arguments);
        }

        /// <summary>
        /// 选择定时关机
        /// 安排当天在指定的时间自动关机
        /// 如果时间已过，则直接返回（不会触发关机）
        /// 如果今天不在启用的日期内，则直接返回（不会触发关机）
        /// </summary>
        /// <param name="shutdownTime">指定的时间（24小时制，例如：new TimeSpan(5, 30, 0) 表示凌晨 5:30）</param>
        /// <param name="enabledDays">允许执行关机的星期</param>
        /// <param name="forceClose">是否强制关闭程序（默认启用）</param>
        public static void TryShutdownToday(TimeSpan shutdownTime, IReadOnlyCollection<DayOfWeek> enabledDays, bool forceClose = true)
        {

            // Example: Wednesday is enabled, now is 22:15 and shutdownTime is 23:00, so ShutdownAt
            // gets today at 23:00 and passes /t 2700.
            DateTime now = DateTime.Now;

            if (!enabledDays.Contains(now.DayOfWeek))
            {
                return;  // 今天不在启用的日期内，直接返回
            }

            // 计算今天的目标时间
            DateTime todayTargetTime = now.Date + shutdownTime;

            // A time equal to now also returns here, so ShutdownAt's exception is not reached
            // through this path.
            if (todayTargetTime <= now)
            {
                return;  // 时间已过，直接返回
            }

            // 安排关机
            ShutdownAt(todayTargetTime, forceClose);
        }


        /// <summary>
        /// 重新启动计算机
        /// </summary>
        /// <param name="forceClose">是否强制关闭所有应用程序</param>
        public static void Restart(bool forceClose = true)
        {
            // Restarts with no delay.
            string arguments = "/r /t 0";

            if (forceClose)
            {
                arguments += " /f";
            }

            ExecuteShutdownCommand(arguments);
        }

        /// <summary>
        /// 取消已安排的关机或重启
        /// </summary>
        public static void CancelShutdown()
        {
            // Passes only /a, with no force flag.
            ExecuteShutdownCommand("/a");
        }

        /// <summary>
        /// 执行shutdown命令
        /// </summary>
        /// <param name="arguments">命令行参数</param>
        private static void ExecuteShutdownCommand(string arguments)
        {
            try
            {
                // Starts the command with default settings and does not wait for it. A failure to
                // start is wrapped in InvalidOperationException.
                Process.Start("shutdown", arguments);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("执行关机命令失败: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// 检查当前是否存在安排的关机或重启任务
        /// </summary>
        /// <returns>如果存在则返回true，否则返回false</returns>
        public static bool IsShutdownPending()
        {
            // Runs the command with /a and decides from its text output; any exception makes it
            // return false.
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.FileName = "shutdown.exe";
                    process.StartInfo.Arguments = "/a";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardOutput = true;  // 重定向标准输出
                    process.StartInfo.RedirectStandardError = true;  // 重定向标准错误
                    process.StartInfo.CreateNoWindow = true;

                    process.Start();

                    // 捕获输出和错误
                    string output = process.StandardOutput.ReadToEnd();
                    string error = process.StandardError.ReadToEnd();

                    // Both streams are read to the end before waiting, so the output is complete
                    // when it is checked.
                    process.WaitForExit();

                    // 检查输出是否包含 "没有关机" 字符串，表示无计划
                    if (output.Contains("没有关机") || error.Contains("没有关机"))
                    {
                        // Only that fixed text in either stream means false; any other output,
                        // including an empty one, is taken as a pending task.
                        return false;
                    }

                    // 否则，认为有计划的关机任务
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("查询关机状态时发生错误: " + ex.Message);
                return false;
            }
        }


    }
}

namespace MilaZa.Core
{
    /// <summary>
    /// Turns the inner button of a TextBoxWithButton into a per-second countdown and gives back the
    /// button once it reaches zero.
    /// </summary>
    public class SmsCodeCountdown
    {
        private readonly TextBoxWithButton _control;
        private readonly int _seconds;

        private int _remainingSeconds;
        private System.Windows.Forms.Timer? _timer;

        public SmsCodeCountdown(TextBoxWithButton control, int seconds = 60)
        {
            _control = control;
            _seconds = seconds;
        }

        /// <summary>
        /// 开始倒计时
        /// </summary>
        public void Start()
        {
            // A second Start while counting does nothing, so the countdown is not reset.
            if (_timer != null)return;

            _remainingSeconds = _seconds;
            _control.InnerButtonEnabled = false;

            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 1000;
            _timer.Tick += Timer_Tick;
            _timer.Start();

            // The full count is shown at once, before the first tick.
            UpdateText();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Example with 60: the button shows 60s and then 59s down to 1s. On the tick that
            // reaches 0, Stop runs instead of showing 0s.
            _remainingSeconds--;

            if (_remainingSeconds <= 0)
            {
                Stop();
                return;
            }

            UpdateText();
        }

        private void UpdateText()
        {
            _control.ButtonText = $"{_remainingSeconds}s";
        }

        private void Stop()
        {
            // Reached only from a tick, so the timer is always set here. It is cleared so that
            // Start can run again.
            _timer!.Stop();
            _timer!.Dispose();
            _timer = null;

            // Puts the original label back and turns the button on again.
            _control.ButtonText = "发送验证码";
            _control.InnerButtonEnabled = true;
        }
    }
}
