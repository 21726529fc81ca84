/*
 * Hosts part of the main window's monitor handling, its custom painting and its startup wiring. On
 * a hotplug, the code waits for a known monitor id to reappear, reloads the SDK monitor and name
 * lists, builds unique combo labels, and picks a monitor through a fixed priority chain. It then
 * pushes that choice into AppState and the cached id fields. When the chosen monitor's ishkc is
 * not 1, an application-wide message filter swallows mouse input on most of the form and shows a
 * prompt instead. A window-change callback reads rules from a JSON file next to the executable and
 * sets VCP 0x26 on the current monitor when a window title matches. The background is painted from
 * a cached bitmap that is rebuilt whenever a dirty flag is set by resize, move or
 * RefreshBackground.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Polls the SDK monitor list until preferredMonitorId shows up, sleeping intervalMs after
        /// each miss, for at most maxAttempts polls. A match breaks out at once without the
        /// trailing delay. An exception from GetMonitors is logged and counts as a miss. The method
        /// returns nothing either way, so a caller cannot tell whether the id was found or the
        /// attempts simply ran out. For example, maxAttempts 5 and intervalMs 400 wait at most
        /// about 2 s plus the SDK calls.
        /// </summary>
        private async System.Threading.Tasks.Task WaitForPreferredMonitorAsync(string preferredMonitorId, int maxAttempts, int intervalMs)
        {
            // With no id to look for, the method still waits one interval, so callers get the same
            // minimum pause as with an id.
            if (string.IsNullOrWhiteSpace(preferredMonitorId))
            {
                await System.Threading.Tasks.Task.Delay(intervalMs);
                return;
            }

            for (int i = 0; i < maxAttempts; i++)
            {
                try
                {
                    // GetMonitors runs on the thread pool so the blocking SDK enumeration does not
                    // stall the calling thread.
                    var monitors = await System.Threading.Tasks.Task.Run(MilaZa.Core.GartetroSdk.GetMonitors);
                    var oldMonitorExists = monitors.Any(m => m.id == preferredMonitorId);
                    MilaZa.Core.LogHelper.Info($"[显示器插入等待] 第{i + 1}次, oldMonitorExists={oldMonitorExists}");

                    if (oldMonitorExists)
                    {
                        break;
                    }
                }
                catch (System.Exception ex)
                {
                    MilaZa.Core.LogHelper.Error("[显示器插入等待] 获取显示器列表失败：" + ex);
                }

                await System.Threading.Tasks.Task.Delay(intervalMs);
            }
        }

        /// <summary>
        /// Treats a monitor as ready once reading VCP 0x10, brightness in the MCCS table, returns a
        /// value from 0 to 100. It tries up to 8 probes, waiting 1500 ms after each failed one,
        /// including the last, so the worst case is about 12 s plus probe time. It returns false
        /// early whenever the topology version moves on.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> WaitForMonitorReadyByBrightnessAsync(string monitorId, int version)
        {
            bool? preferredPublic = null;
            // A protocol choice remembered for this id is passed as a hint. Without one, null lets
            // the SDK choose, and the probe reports back which protocol it used.
            if (!string.IsNullOrWhiteSpace(monitorId) &&
                _monitorProtocolCache.TryGetValue(monitorId, out var cachedPublicProtocol))
            {
                preferredPublic = cachedPublicProtocol;
            }

            for (int i = 0; i < 8; i++)
            {
                // Checked both before and after the background probe, because a newer hotplug can
                // start while the probe is running. Its result must then be thrown away rather
                // than reported as ready.
                if (!IsCurrentMonitorTopologyVersion(version))
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 亮度探测已过期，停止探测 version={version}, latest={Volatile.Read(ref _monitorTopologyVersion)}");
                    return false;
                }

                var probeResult = await System.Threading.Tasks.Task.Run(() =>
                {
                    bool usedPublic;
                    var value = MilaZa.Core.GartetroSdk.GetVcpValueForProbe(monitorId, 0x10, preferredPublic, out usedPublic);
                    return (Value: value, UsedPublic: usedPublic);
                });

                if (!IsCurrentMonitorTopologyVersion(version))
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 亮度探测结果已过期，丢弃结果 version={version}, latest={Volatile.Read(ref _monitorTopologyVersion)}");
                    return false;
                }

                var val = probeResult.Value;
                var usedPublicProtocol = probeResult.UsedPublic;
                // A negative value or anything above 100 counts as not ready, so an error value
                // such as -1 keeps the loop going.
                bool ready = val >= 0 && val <= 100;
                MilaZa.Core.LogHelper.Info($"[显示器变化] 亮度探测 第{i + 1}次, monitorId={monitorId}, protocol={(usedPublicProtocol ? "公有" : "私有")}, value={val}, ready={ready}");

                if (ready)
                {
                    return true;
                }

                await System.Threading.Tasks.Task.Delay(1500);
            }

            return false;
        }



        /// <summary>
        /// Trims the ends, then strips newline, carriage return, tab and NUL everywhere. NUL is not
        /// whitespace to Trim, so "ABC \0" becomes "ABC " with the space kept. A null or empty name
        /// gives an empty string.
        /// </summary>
        private string NormalizeMonitorName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            return name
                .Trim()
                .Replace("\n", "")
                .Replace("\r", "")
                .Replace("\t", "")
                .Replace("\0", "");
        }

        /// <summary>
        /// Reloads the monitor list on a worker thread, rebuilds the combo labels and reselects a
        /// monitor. preferredMonitorId goes first into FindMonitorIndexForHotplug's priority chain.
        /// The chosen monitor becomes the new MonitorService target and is saved as the selected
        /// id.
        /// </summary>
        private async System.Threading.Tasks.Task RefreshMonitorListAndSelectionAsync(string preferredMonitorId)
        {
            var monitorData = await System.Threading.Tasks.Task.Run(() =>
            {
                // A null result from either SDK call becomes an empty array, so the merge and the
                // code after it never see null.
                var monitorList = MilaZa.Core.GartetroSdk.GetMonitors() ?? System.Array.Empty<MilaZa.Core.MonitorInfo>();
                var monitorNameList = MilaZa.Core.GartetroSdk.GetMonitorNames() ?? System.Array.Empty<MilaZa.Core.MonitorNameInfo>();
                MilaZa.Core.Tools.MergeMonitorName(monitorList.ToList(), monitorNameList.ToList());
                return (Monitors: monitorList, Names: monitorNameList);
            });

            monitors = monitorData.Monitors;
            monitorNameInfos = monitorData.Names;

            // With no monitors, every piece of selection state is cleared: combo items and index,
            // the cached ids, last attributes, AppState and the input lock. Later code that checks
            // for empty ids then sees a consistent "nothing selected" state.
            if (monitors == null || monitors.Length == 0)
            {
                MilaZa.Core.LogHelper.Warn("[显示器变化] 未检测到显示器");
                reComboBox1.Items = System.Array.Empty<string>();
                reComboBox1.SelectedIndex = -1;
                _lastValidIndex = -1;
                _lastMonitorId = string.Empty;
                monitorId = string.Empty;
                _currentMonitorId = string.Empty;
                UpdateLastAttrFromMonitorInfo(null, "RefreshMonitorListAndSelectionAsync:empty");
                AppState.MonitorInfo = null;
                AppState.CurrentDisplayId = string.Empty;
                AppState.MonitorName = string.Empty;
                ClearNonGartetroAutoSelectionState("RefreshMonitorListAndSelectionAsync:empty");
                return;
            }

            // Counts labels after truncation, so names that only differ past 11 characters also
            // get numbered. The first occurrence stays bare and later ones get "(2)", "(3)" and so
            // on. For example, two monitors named "ABCDEFGHIJKLM" give "ABCDEFGHIJK" and
            // "ABCDEFGHIJK(2)".
            var nameCount = new System.Collections.Generic.Dictionary<string, int>();
            reComboBox1.Items = monitors.Select(m =>
            {
                var normalized = NormalizeMonitorName(m.name);
                if (normalized.Length > 11)
                {
                    normalized = normalized.Substring(0, 11);
                }

                if (!nameCount.ContainsKey(normalized))
                {
                    nameCount[normalized] = 0;
                }

                nameCount[normalized]++;
                return nameCount[normalized] > 1 ? $"{normalized}({nameCount[normalized]})" : normalized;
            }).ToArray();

            var savedMonitorId = MilaZa.Core.Tools.LoadSelectedMonitorId();
            var lastGartetroMonitorId = MilaZa.Core.Tools.LoadLastGartetroMonitorId();
            // For a non-empty list the finder returns 0 at worst, never -1, so this branch always
            // runs here. The monitor is not applied (applyMonitor false); only state and the combo
            // are updated.
            var selectedIndex = FindMonitorIndexForHotplug(preferredMonitorId, savedMonitorId, lastGartetroMonitorId);
            if (selectedIndex >= 0)
            {
                ApplySelectedMonitorIndex(selectedIndex, applyMonitor: false);
            }

            // _lastValidIndex was just set by ApplySelectedMonitorIndex, so this block acts on the
            // new selection. The range check guards the case where the list shrank.
            if (_lastValidIndex >= 0 && _lastValidIndex < monitors.Length)
            {
                var currentMonitor = monitors[_lastValidIndex];
                _monitorService = new MilaZa.Core.MonitorService(currentMonitor.id);
                MilaZa.Core.Tools.SaveSelectedMonitorId(currentMonitor.id);
                // The last ishkc id is only overwritten by a monitor whose ishkc is 1. Choosing
                // another monitor leaves the earlier value in place for the next hotplug.
                if (currentMonitor.ishkc == 1)
                {
                    MilaZa.Core.Tools.SaveLastGartetroMonitorId(currentMonitor.id);
                }
                MilaZa.Core.LogHelper.Info($"[显示器变化] 当前选中显示器 id={currentMonitor.id}, name={currentMonitor.name}");
            }
        }

        /// <summary>
        /// Picks an index in this order. First, the preferred id if its ishkc is 1. Then the last
        /// saved ishkc id, present at all. Then the saved selected id if its ishkc is 1. Then the
        /// first monitor with ishkc 1. Then the preferred id with any ishkc value, then the saved
        /// id with any value, then index 0. Returns -1 only for a null or empty list.
        /// </summary>
        private int FindMonitorIndexForHotplug(string preferredMonitorId, string savedMonitorId, string lastGartetroMonitorId)
        {
            if (monitors == null || monitors.Length == 0)
            {
                return -1;
            }

            var currentIndex = -1;
            if (!string.IsNullOrWhiteSpace(preferredMonitorId))
            {
                currentIndex = Array.FindIndex(monitors, m => m.id == preferredMonitorId);
                if (currentIndex >= 0 && monitors[currentIndex].ishkc == 1)
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 保持当前HKC选中显示器 id={preferredMonitorId}, index={currentIndex}");
                    return currentIndex;
                }
            }

            // Unlike the preferred and saved ids, this id is not checked for ishkc 1 again. Being
            // present is enough, since it was only saved for a monitor whose ishkc was 1.
            if (!string.IsNullOrWhiteSpace(lastGartetroMonitorId))
            {
                currentIndex = Array.FindIndex(monitors, m => m.id == lastGartetroMonitorId);
                if (currentIndex >= 0)
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 使用上次HKC显示器 id={lastGartetroMonitorId}, index={currentIndex}");
                    return currentIndex;
                }
            }

            if (!string.IsNullOrWhiteSpace(savedMonitorId))
            {
                currentIndex = Array.FindIndex(monitors, m => m.id == savedMonitorId);
                if (currentIndex >= 0 && monitors[currentIndex].ishkc == 1)
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 使用保存的HKC显示器 id={savedMonitorId}, index={currentIndex}");
                    return currentIndex;
                }
            }

            // Only reached when none of the remembered ids points at a monitor with ishkc 1. For
            // example, with ishkc values [0, 1, 1] and no usable ids, this returns 1.
            currentIndex = Array.FindIndex(monitors, m => m.ishkc == 1);
            if (currentIndex >= 0)
            {
                MilaZa.Core.LogHelper.Info($"[显示器变化] 使用第一个HKC显示器 id={monitors[currentIndex].id}, index={currentIndex}");
                return currentIndex;
            }

            if (!string.IsNullOrWhiteSpace(preferredMonitorId))
            {
                currentIndex = Array.FindIndex(monitors, m => m.id == preferredMonitorId);
                if (currentIndex >= 0)
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 无HKC可选，保持当前非HKC显示器 id={preferredMonitorId}, index={currentIndex}");
                    return currentIndex;
                }
            }

            if (!string.IsNullOrWhiteSpace(savedMonitorId))
            {
                currentIndex = Array.FindIndex(monitors, m => m.id == savedMonitorId);
                if (currentIndex >= 0)
                {
                    MilaZa.Core.LogHelper.Info($"[显示器变化] 无HKC可选，使用保存的非HKC显示器 id={savedMonitorId}, index={currentIndex}");
                    return currentIndex;
                }
            }

            MilaZa.Core.LogHelper.Info("[显示器变化] 未检测到HKC显示器，使用第一个显示器并跳过HKC能力刷新");
            return 0;
        }

        /// <summary>
        /// Makes monitors[index] current across AppState, the combo and the cached id fields, then
        /// updates the input lock for that monitor. An index out of range, or a null list, returns
        /// without changing anything.
        /// </summary>
        private void ApplySelectedMonitorIndex(int index, bool applyMonitor = true)
        {
            if (monitors == null || index < 0 || index >= monitors.Length)
            {
                return;
            }

            var currentMonitor = monitors[index];
            AppState.CurrentDisplayId = currentMonitor.id;
            AppState.MonitorName = currentMonitor.name;
            AppState.MonitorIndex = index;
            AppState.MonitorInfo = currentMonitor;
            AppState.Gpu = currentMonitor.gpu;
            AppState.GpuType = currentMonitor.gputype;
            AppState.Os = OsHelper.GetWindowsVersion();

            // _isInitializing is raised only while the combo index and cached ids change, and
            // lowered before the lock update and the optional ApplyMonitor.
            _isInitializing = true;
            reComboBox1.SelectedIndex = index;
            _lastValidIndex = index;
            _lastMonitorId = currentMonitor.id;
            monitorId = currentMonitor.id;
            _currentMonitorId = currentMonitor.id;
            UpdateLastAttrFromMonitorInfo(currentMonitor, "ApplySelectedMonitorIndex");
            _isInitializing = false;
            // A monitor whose ishkc is not 1 turns the global input lock on, and any other monitor
            // turns it off. Every selection made through here therefore leaves the lock matching
            // the selected monitor.
            SetNonGartetroAutoSelectionState(currentMonitor, "ApplySelectedMonitorIndex");

            if (applyMonitor)
            {
                ApplyMonitor(currentMonitor);
            }
        }



        private string devicetype = "";

        private string monitorId = string.Empty;
        private int modelIndex = 1;
        private string prevMode = "其他模式";

        /// <summary>
        /// Initial and maximum count of 1, so at most one holder at a time.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _applyLock = new System.Threading.SemaphoreSlim(1, 1);

        float scale = 1f;



        string _lastAttrMonitorId = string.Empty;
        private readonly Dictionary<string, MonitorAbility> _monitorAbilityCache = new Dictionary<string, MonitorAbility>();
        /// <summary>
        /// Per-monitor protocol hint, used as preferredPublic in the brightness probe.
        /// </summary>
        private readonly Dictionary<string, bool> _monitorProtocolCache = new Dictionary<string, bool>();
        private int _lastSentValue = -1;
        private DateTime _lastSendTime = DateTime.MinValue;
        /// <summary>
        /// Keyed by VCP code, so each code keeps its own last value and send time.
        /// </summary>
        private readonly Dictionary<byte, int> _lastSentValues = new Dictionary<byte, int>();
        private readonly Dictionary<byte, DateTime> _lastSendTimes = new Dictionary<byte, DateTime>();

        private readonly HashSet<Control> _draggingControls = new HashSet<Control>();

        private int _lastValidIndex = -1;

        private string _lastMonitorId = string.Empty;

        private Dictionary<Control, bool> _enabledCache = new Dictionary<Control, bool>();


        /// <summary>
        /// Taken once when the form is built, from the screen count at that moment.
        /// </summary>
        private int lastScreenCount = Screen.AllScreens.Length;

        private Dictionary<int, int> _lastValues = new Dictionary<int, int>();

        private List<LightLabel> _allLabels = new List<LightLabel>();

        private HashSet<Control> _businessDisabled = new HashSet<Control>();

        private string currentText = string.Empty;

        private Task _pendingPageLoadTask = Task.CompletedTask;

        private readonly System.Windows.Forms.Timer _deviceMenuHideTimer = new System.Windows.Forms.Timer();

        private DateTime _lastMonitorTopologyRunAt = DateTime.MinValue;

        /// <summary>
        /// Ordinal comparer, so page keys that differ only in case count as different pages.
        /// </summary>
        private readonly HashSet<string> _displayModePromptedPages = new HashSet<string>(StringComparer.Ordinal);

        public bool UseStartupOverlay { get; set; } = true;

        string processName = "";

        /// <summary>
        /// Runs on each window change reported by the callback. It re-reads the rule file every
        /// time, and without it, with an empty file, or with the master switch off, it quietly does
        /// nothing. It then matches the trimmed title against applist and sets VCP 0x26 to the
        /// matched rule's mode. Afterwards it refreshes the rate, resolution and mode labels.
        /// </summary>
        private void MonitorOnWindowChanged(string title, string info)
        {
            // Invoke blocks the calling thread until the UI thread has handled the change, so the
            // labels are only touched on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    MonitorOnWindowChanged(title, info);
                }));
                return;
            }

            try
            {
                string ruleFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZiDongPiPei.json");
                if (!File.Exists(ruleFilePath))
                {
                    return;
                }

                string json = File.ReadAllText(ruleFilePath);
                if (string.IsNullOrWhiteSpace(json))
                {
                    return;
                }

                var ruleResult = JsonConvert.DeserializeObject<ZiDongPiPeiModel>(json);
                if (ruleResult == null)
                {
                    return;
                }

                if (!ruleResult.isstart)
                {
                    return;
                }
                LogHelper.Info("================ 窗口变化开始 ================");
                LogHelper.Info($"窗口标题: {title}");
                LogHelper.Info($"窗口信息: {info}");
                LogHelper.Info($"当前显示器ID: {monitorId}");
                LogHelper.Info($"配置文件路径: {ruleFilePath}");
                LogHelper.Info($"自动匹配总开关: {ruleResult.isstart}");

                if (ruleResult.applist == null || ruleResult.applist.Count == 0)
                {
                    LogHelper.Info("applist 为空");
                    return;
                }

                int currentMode = MilaZa.Core.GartetroSdk.GetVcpValue(monitorId, 0x26);
                LogHelper.Info($"读取当前显示模式(VCP 0x26): {currentMode}");

                // The cached mode is reset from the live monitor before the duplicate check, so
                // the check compares against the real current mode. A failed read of -1 is cached
                // as 0.
                moshizhiling = currentMode == -1 ? (byte)0 : Convert.ToByte(currentMode);
                LogHelper.Info($"当前缓存模式值: {moshizhiling}");

                string windowTitle = title?.Trim() ?? string.Empty;
                LogHelper.Info($"用于匹配的窗口标题: {windowTitle}");
                var appRule = ruleResult.applist.Find(m => AppAutoMatchResolver.IsMatch(windowTitle, m));

                if (appRule == null)
                {
                    LogHelper.Info($"未匹配到应用: {windowTitle}");
                    return;
                }

                LogHelper.Info($"匹配成功 APP: {appRule.appname}");
                LogHelper.Info($"匹配候选: {string.Join(", ", AppAutoMatchResolver.EnumerateMatchCandidates(appRule))}");
                LogHelper.Info($"目标模式值: {appRule.moshizhiling}");

                // Skips only when both the app and the mode are unchanged. For example, if the
                // same app is still active but the monitor was switched to another mode by hand,
                // the rule is applied again.
                if (processName == appRule.appname && moshizhiling == appRule.moshizhiling)
                {
                    LogHelper.Info("应用和模式均未变化，跳过设置");
                    return;
                }

                // The app and target mode are recorded before setting anything. A following event
                // for the same app whose mode already matches is then skipped, even if this
                // attempt fails below.
                processName = appRule.appname;
                moshizhiling = appRule.moshizhiling;

                // The app differs but the monitor is already in the target mode. No VCP write is
                // needed, and the recorded app has already been updated above.
                if (currentMode == appRule.moshizhiling)
                {
                    LogHelper.Info("当前显示模式已是目标模式，无需设置");
                    return;
                }

                LogHelper.Info($"开始设置显示模式: {appRule.moshizhiling}");

                // 如果目标模式不是 2，并且眼护理已开启，先关闭眼护理
                if (appRule.moshizhiling != 2 && CloseEyeProtectionIfActive("情景模式"))
                {
                    Task.Delay(300).Wait();
                }

                bool result = MilaZa.Core.GartetroSdk.SetVcpValue(monitorId, 0x26, appRule.moshizhiling);

                LogHelper.Info($"SetVcpValue 返回结果: {result}");

                if (!result)
                {
                    LogHelper.Info("设置显示模式失败");
                    return;
                }

                LogHelper.Info("设置显示模式成功");

                // The refresh rate and resolution are read again after the mode change, for the
                // monitor at AppState.MonitorIndex.
                var refreshRate = GetDisplayRefreshRate(monitors[AppState.MonitorIndex]);
                var resolution = GetDisplayResolution(monitors[AppState.MonitorIndex]);

                label3.Text = refreshRate;
                label5.Text = resolution;

                LogHelper.Info($"刷新率: {refreshRate}");
                LogHelper.Info($"分辨率: {resolution}");

                // The numeric mode is turned into display text through the "DisplayModel" mapping.
                string modeName = MilaZa.Core.Tools.UnifiedMappingHelper.GetKey("DisplayModel", appRule.moshizhiling);

                LogHelper.Info($"映射后的显示模式文本: {modeName}");
                label1.Text = modeName;

                MilaZa.Models.UiEvents.OnRefreshUI?.Invoke();
                LogHelper.Info("UI 更新完成");
                LogHelper.Info("================ 窗口变化结束 ================");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"MonitorOnWindowChanged 异常: {ex}");
            }
        }



        /// <summary>
        /// Fills the whole client area with BackColor. OnPaint then draws the cached bitmap over
        /// it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }

        /// <summary>
        /// Reuses the cached bitmap while it is clean. Otherwise it rebuilds it first. If the
        /// rebuild bails out (no image or a zero size), the previous bitmap, if any, is drawn
        /// instead.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_cachedBackground != null && !_backgroundDirty)
            {
                // 直接绘制缓存
                e.Graphics.DrawImage(_cachedBackground, 0, 0);
            }
            else
            {
                // 需要更新缓存
                UpdateBackgroundCache(e.Graphics);
                if (_cachedBackground != null)
                    e.Graphics.DrawImage(_cachedBackground, 0, 0);
            }

            base.OnPaint(e);
        }



        /// <summary>
        /// A new size makes the cached bitmap the wrong size, so it is marked dirty and a repaint
        /// is requested.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _backgroundDirty = true; // 标记需要重绘
            RefreshTopStatusLayout();
            Invalidate();
        }

        /// <summary>
        /// Only marks the cache dirty. The rebuild waits for the next paint, because a move alone
        /// does not request one here.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            _backgroundDirty = true;
        }

        /// <summary>
        /// Builds a client-sized bitmap: BackColor first, then the background image at its own
        /// pixel size, pinned to the top-left. Any area past the image stays BackColor, and any
        /// image part beyond the client size is cut off. On an early return the dirty flag stays
        /// set, so the next paint tries again.
        /// </summary>
        private void UpdateBackgroundCache(Graphics g)
        {
            if (_backgroundImage == null || ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;

            // The old bitmap is disposed before it is replaced, so each rebuild does not leave a
            // GDI bitmap behind.
            _cachedBackground?.Dispose();
            _cachedBackground = new Bitmap(ClientSize.Width, ClientSize.Height, g);

            using (Graphics bufferGraphics = Graphics.FromImage(_cachedBackground))
            {
                bufferGraphics.SmoothingMode = SmoothingMode.HighQuality;
                bufferGraphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                bufferGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                bufferGraphics.CompositingQuality = CompositingQuality.HighQuality;

                bufferGraphics.Clear(BackColor);

                // 绘制原始背景图片（完全不缩放）
                if (_backgroundImage != null)
                {
                    int x = 0;  // 固定左侧
                    int y = 0;  // 固定顶部

                    int width = _backgroundImage.Width;
                    int height = _backgroundImage.Height;

                    bufferGraphics.DrawImage(_backgroundImage, new Rectangle(x, y, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
                }
            }

            _backgroundDirty = false;
        }

        /// <summary>
        /// Lets other code force a rebuild of the background cache on the next paint.
        /// </summary>
        public void RefreshBackground()
        {
            _backgroundDirty = true;
            Invalidate(); // 触发重绘
        }


        /// <summary>
        /// Loads the background from resources. If that fails it shows the error and falls back to
        /// a 1×1 bitmap, so painting still has a non-null image.
        /// </summary>
        private void LoadBackgroundImage()
        {
            try
            {
                _backgroundImage = Resources.bg;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("加载背景图片失败: " + ex.Message);
                _backgroundImage = new Bitmap(1, 1);
            }
        }

        bool _backgroundDirty = true;

        private bool isloading = true;

        /// <summary>
        /// Sets double buffering and user painting before the designer controls exist. Next come
        /// the designer layout, the header host that takes over some designer controls, and the
        /// event hooks. The message filter and the shortcut callback are registered here and undone
        /// in the FormClosed handler.
        /// </summary>
        public GARTETROMain(bool islogin)
        {
            DoubleBuffered = true;    // 开启窗体双缓冲
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();
            LoadBackgroundImage();

            AutoScaleMode = AutoScaleMode.Dpi;

            InitializeComponent();
            InitializeMainSceneComboBindings();
            _desktopSnapAssistService = new DesktopSnapAssistService(this);
            InitializeTopHeaderHost();
            ApplyTopHeaderGeometry();
            InitializeTopHeaderDragBehavior();
            this.min.Visible = false;
            this.min.Enabled = false;
            this.close.Visible = false;
            this.close.Enabled = false;
            pictureBox2.Cursor = Cursors.Hand;
            RegisterTopStatusLayoutHandlers();
            InitializeDeviceMenuBehavior();
            ApplyAppIcon();
            Load -= GARTETROMain_Load;
            notifyIcon1.MouseClick += notifyIcon1_MouseClick;
            Program.ApiContext.ShortcutRefreshRequested = HandleShortcutRefreshRequested;
            // Registers this form as a filter for every message the application's message loop
            // handles, which is what lets PreFilterMessage block clicks.
            Application.AddMessageFilter(this);
            FormClosed += (_, _) =>
            {
                // Delegate equality compares target and method, so the shared callback is only
                // cleared if it still points at this form's handler and not one set later by other
                // code.
                if (Program.ApiContext.ShortcutRefreshRequested == new Action<string>(HandleShortcutRefreshRequested))
                {
                    Program.ApiContext.ShortcutRefreshRequested = null;
                }
                Application.RemoveMessageFilter(this);
                _deviceMenuHideTimer.Stop();
                _deviceMenuHideTimer.Dispose();
                _desktopSnapAssistService.Dispose();
            };

            Program.ApiContext.issmall = issmall;
            // The mode buttons and panels are gathered into arrays in a fixed order, so
            // index-based code pairs each button with its panel position.
            _modeButtons = new TiButton[] { tiButton1, tiButton2, tiButton3, tiButton4, tiButton5 };
            _panels = new Panel[] { panel13, panel4, panelXiuXian, panelChuangZuo };
            Shown += GARTETROMain_Shown;
        }

        /// <summary>
        /// Each Tag holds the mapping key for its combo's options, matching the kind of key GetKey
        /// takes for display modes.
        /// </summary>
        private void InitializeMainSceneComboBindings()
        {
            reComboBox2.Tag = "BlueLightModel";
            reComboBox3.Tag = "ODTimeModel";
            reComboBox4.Tag = "HDRModel";
            reComboBox5.Tag = "DICModel";
            reComboBox9.Tag = "ColorModel";
        }

        internal DesktopSnapAssistService DesktopSnapAssistService
        {
            get { return _desktopSnapAssistService; }
        }

        /// <summary>
        /// Returning true swallows the message. That only happens while the input lock is on, for a
        /// blocked mouse message, aimed at a control inside this form, and outside the allowed
        /// controls. In that case a prompt is shown instead of the click taking effect. Everything
        /// else returns false and goes through as usual.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (!IsNonGartetroAutoSelectionActive())
            {
                return false;
            }

            if (!IsBlockedMouseMessage(m.Msg))
            {
                return false;
            }

            Control targetControl = Control.FromHandle(m.HWnd);
            // Controls of other windows, including the prompt dialog itself, are never blocked,
            // because their FindForm is not this form.
            if (targetControl == null || (targetControl != this && targetControl.FindForm() != this))
            {
                return false;
            }

            if (IsAllowedInNonGartetroState(targetControl))
            {
                return false;
            }

            ShowNonGartetroUnsupportedPrompt();
            return true;
        }

        private bool IsNonGartetroAutoSelectionActive()
        {
            // The AppState check is a second guard: once the current monitor's ishkc is 1 the lock
            // is ignored even if the flag is still set. A null MonitorInfo does not count as 1, so
            // then the flag alone decides.
            return _nonGartetroAutoSelectionActive && AppState.MonitorInfo?.ishkc != 1;
        }

        /// <summary>
        /// Button downs, double-clicks, left button up and the wheel are blocked. Right and middle
        /// button up and mouse moves still pass.
        /// </summary>
        private static bool IsBlockedMouseMessage(int message)
        {
            return message == WM_LBUTTONDOWN ||
                   message == 0x0202 || // 抬起也拦：Mono 在 WM_LBUTTONUP 上触发 Click
                   message == WM_LBUTTONDBLCLK ||
                   message == WM_RBUTTONDOWN ||
                   message == WM_RBUTTONDBLCLK ||
                   message == WM_MBUTTONDOWN ||
                   message == WM_MBUTTONDBLCLK ||
                   message == WM_MOUSEWHEEL;
        }

        /// <summary>
        /// Walks up the parent chain, so child windows of the monitor combo and of the close and
        /// minimise buttons are also allowed. The user can still switch monitors or leave the
        /// window while the lock is on.
        /// </summary>
        private bool IsAllowedInNonGartetroState(Control control)
        {
            for (Control current = control; current != null; current = current.Parent)
            {
                if (ReferenceEquals(current, reComboBox1))
                {
                    return true;
                }

                if (ReferenceEquals(current, closeButton1) ||
                    ReferenceEquals(current, smallButton1) ||
                    ReferenceEquals(current, close) ||
                    ReferenceEquals(current, min))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns the lock on for a non-null monitor whose ishkc is not 1, and off otherwise. It
        /// returns early when nothing changes, so the log only records transitions.
        /// </summary>
        private void SetNonGartetroAutoSelectionState(MonitorInfo monitor, string source)
        {
            var shouldLock = monitor != null && monitor.ishkc != 1;
            if (_nonGartetroAutoSelectionActive == shouldLock)
            {
                return;
            }

            _nonGartetroAutoSelectionActive = shouldLock;
            if (!shouldLock)
            {
                LogHelper.Info("[非HKC限制] 当前显示器为HKC或手动切回HKC，解除全局不支持状态 source=" + source);
                return;
            }

            LogHelper.Info($"[非HKC限制] 自动选中非HKC显示器，进入全局不支持状态 source={source}, monitorId={monitor?.id}, name={monitor?.name}");
        }

        private void ClearNonGartetroAutoSelectionState(string source)
        {
            if (!_nonGartetroAutoSelectionActive)
            {
                return;
            }

            _nonGartetroAutoSelectionActive = false;
            LogHelper.Info("[非HKC限制] 解除全局不支持状态 source=" + source);
        }

        /// <summary>
        /// The visible flag stops a burst of clicks from stacking dialogs. BeginInvoke lets
        /// PreFilterMessage return before the modal dialog opens, and finally clears the flag even
        /// if showing the dialog throws.
        /// </summary>
        private void ShowNonGartetroUnsupportedPrompt()
        {
            if (_nonGartetroPromptVisible || IsDisposed)
            {
                return;
            }

            _nonGartetroPromptVisible = true;
            BeginInvoke(new Action(() =>
            {
                try
                {
                    UiDialogHelper.ShowMessage(this, "当前选择的是非HKC显示器，不支持该功能。请在显示器下拉框中选择HKC显示器。", "", MessageBoxButtons.OK, MessageBoxIcon.None);
                }
                finally
                {
                    _nonGartetroPromptVisible = false;
                }
            }));
        }

        /// <summary>
        /// Creates a 43-pixel strip at the top of the form, stretched to its width, and moves the
        /// top-bar controls into it. A second call returns early, so controls are never moved
        /// twice.
        /// </summary>
        private void InitializeTopHeaderHost()
        {
            if (_topHeaderHost != null)
            {
                return;
            }

            _topHeaderHost = new HeaderHostPanel
            {
                Name = "topHeaderHost",
                Location = new Point(0, 0),
                Size = new Size(ClientSize.Width, 43),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };

            // Layout is suspended around adding the host and reparenting children, so the form is
            // laid out once at the end rather than after each move.
            SuspendLayout();
            _topHeaderHost.SuspendLayout();
            Controls.Add(_topHeaderHost);
            _topHeaderHost.BringToFront();

            MoveControlToTopHeaderHost(modernComboBox2);
            MoveControlToTopHeaderHost(panel1);
            pictureBox1.BringToFront();

            panel1.BackColor = _topHeaderHost.BackColor;
            modernComboBox2.BackColor = _topHeaderHost.BackColor;
            modernComboBox2.BackgroundColor = _topHeaderHost.BackColor;

            EnableDoubleBuffer(_topHeaderHost);
            EnableDoubleBuffer(panel1);

            _topHeaderHost.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Reparents a control into the header host while keeping it in the same place on screen.
        /// The old position is turned into screen coordinates and then made relative to the form's
        /// client origin. That is correct only because the host sits at (0,0) of the form.
        /// </summary>
        private void MoveControlToTopHeaderHost(Control control)
        {
            if (control == null || ReferenceEquals(control.Parent, _topHeaderHost))
            {
                return;
            }

            Point location = control.Parent == null
                ? control.Location
                : control.Parent.PointToScreen(control.Location);
            Point hostOrigin = PointToScreen(Point.Empty);
            control.Parent = _topHeaderHost;
            control.Location = new Point(location.X - hostOrigin.X, location.Y - hostOrigin.Y);
        }


    }
}
