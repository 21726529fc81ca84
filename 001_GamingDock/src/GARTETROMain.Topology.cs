/*
 * Keeps the main window in step with monitors being connected, removed or changing display mode.
 * Win32 display-change messages and SDK hot-plug callbacks are ignored unless AppState.IsHotReboot
 * is set. Otherwise they feed a debounced queue: each notification bumps a version counter and
 * cancels the previous delayed run, and a busy flag lets only one refresh run at a time.
 * Notifications that arrive during a refresh are merged into one follow-up run. A refresh reloads
 * the monitor list and re-selects a monitor, waits until it answers, then applies its ability data
 * and redraws the page that was open. HandleDisplayChange is a separate path: it polls for the
 * previous monitor and, if it does not return, rebuilds the selector and the whole UI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.UserControls;
using Timer = System.Windows.Forms.Timer;



namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {

        private Panel panel;
        private MonitorInfo[] monitors;
        private MonitorNameInfo[] monitorNameInfos;
        /// <summary>
        /// Raised while the selector index is being set by code; HandleDisplayChange returns early
        /// while it is set.
        /// </summary>
        private bool _isInitializing = false;
        private bool _isResetting = false;
        private Timer _resetTimer;
        private MonitorAbility monitorAbility;
        private bool isAutoBackup = false;
        /// <summary>
        /// Win32 message a top-level window receives after the display resolution or monitor layout
        /// changes; WndProc reacts to it.
        /// </summary>
        private const int WM_DISPLAYCHANGE = 0x007E;
        private string currentMode;
        private int modeVcp;
        private CancellationTokenSource _applyCts;
        private bool _mainFontsScaled = false;
        private int _trayRestoreRefreshBusy = 0;
        private TiButton[] _modeButtons;
        private Panel[] _panels;
        private string _currentMonitorId;
        private int _lastRefreshRate;
        private int _lastAttrWidth;
        private int _lastAttrHeight;
        private int _lastAttrRefreshRate;
        private MonitorService _monitorService;
        private bool _isDragging;
        private bool _updatingTopStatusLayout;
        private CancellationTokenSource _autoSaveCts;
        private bool _configChanged;
        private const int WM_PAINT = 0x000F;
        private const int WM_SETREDRAW = 0x000B;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MBUTTONDBLCLK = 0x0209;
        private const int WM_MOUSEWHEEL = 0x020A;
        private const uint RDW_INVALIDATE = 0x0001;
        private const uint RDW_ERASE = 0x0004;
        private const uint RDW_ALLCHILDREN = 0x0080;
        private const uint RDW_UPDATENOW = 0x0100;
        private const uint RDW_FRAME = 0x0400;
        private List<SceneMode> allModes;
        private int publicModeCode;
        private List<SceneMode> _customModes;
        private bool isSpecialGamma;
        private Dictionary<string, ReRadioButton> gammaRadioButtonMap;
        private int userIndex;
        private QiTaSetHead _qiTaSetHead;
        private QiTaSet _qiTaSet;
        private bool _displayInitialized;
        private bool _displayInitializing;
        private bool _colorTempChanging;
        private HeaderHostPanel _topHeaderHost;
        /// <summary>
        /// 0 or 1, changed only through Interlocked; set by CompareExchange when a topology refresh
        /// starts and cleared in its finally block, so at most one refresh runs at a time.
        /// </summary>
        private int _monitorTopologyRefreshBusy;
        /// <summary>
        /// Set to 1 when a notification arrives while a refresh is busy; the finishing refresh
        /// reads and clears it, then queues exactly one follow-up.
        /// </summary>
        private int _monitorTopologyRefreshPending;
        /// <summary>
        /// Incremented for every queued notification; a running refresh compares its captured value
        /// against this counter to tell whether newer notifications have made its results stale.
        /// </summary>
        private int _monitorTopologyVersion;
        /// <summary>
        /// Owned by the queue: each new notification cancels and replaces it, so a burst of
        /// notifications collapses into the delayed run of the last one.
        /// </summary>
        private CancellationTokenSource _monitorTopologyChangeCts;
        private int _displayChangeRefreshBusy;
        private CancellationTokenSource _displayChangeRefreshCts;
        private readonly DesktopSnapAssistService _desktopSnapAssistService;
        private bool _nonGartetroAutoSelectionActive;
        private bool _nonGartetroPromptVisible;
        private int _displayModePromptBusy;
        private int _pipExtendSwitchBusy;
        private byte moshizhiling;
        private Bitmap _backgroundImage;
        private Bitmap _cachedBackground;
        private bool issmall;
        private Loading loading;
        private bool _isRefreshing;
        /// <summary>
        /// Read-only view of issmall for callers outside the form.
        /// </summary>
        public bool IsTrayMinimized => issmall;
        public event EventHandler StartupReady;

        private IContainer components;
        private Button min;
        private Button close;
        private PictureBox pictureBox1;
        private ModernComboBox modernComboBox2;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private PictureBox pictureBox2;
        private Label label6;
        private Panel panel1;
        private LightLabel lightLabel1;
        private Panel panel2;
        private Xieline xieline1;
        private Xieline xieline2;
        private LightLabel lightLabel2;
        private LightLabel lightLabel5;
        private Xieline xieline4;
        private LightLabel lightLabel4;
        private Xieline xieline3;
        private LightLabel lightLabel3;
        private TiButton tiButton1;
        private TiButton tiButton3;
        private PictureBox pictureBox3;
        private TiButton tiButton4;
        private TiButton tiButton5;
        private MenuButton menuButton1;
        private Panel panel3;
        private MenuButton menuButton2;
        private MenuButton menuButton3;
        private MenuButton menuButton6;
        private MenuButton menuButton5;
        private MenuButton menuButton4;
        private Panel panel4;
        private LightLabel lightLabel6;
        private LightLabel lightLabel8;
        private LightLabel lightLabel7;
        private ReComboBox reComboBox1;
        private Panel panel5;
        private PictureBox pictureBox4;
        private Panel panel6;
        private Label label7;
        private GradientSlider gradientSlider1;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private GradientSlider gradientSlider2;
        private PictureBox pictureBox5;
        private GradientSlider gradientSlider3;
        private Label label12;
        private Label label13;
        private PictureBox pictureBox6;
        private ReRadioButton reRadioButton1;
        private ReRadioButton reRadioButton2;
        private Label label14;
        private PictureBox pictureBox7;
        private ReRadioButton reRadioButton5;
        private ReRadioButton reRadioButton4;
        private ReRadioButton reRadioButton3;
        private Label label15;
        private Label label18;
        private Label label19;
        private GradientSlider gradientSlider5;
        private PictureBox pictureBox9;
        private Panel panel7;
        private Panel panel8;
        private ReComboBox reComboBox2;
        private Label label16;
        private PictureBox pictureBox8;
        private Panel panel9;
        private ReComboBox reComboBox3;
        private Label label17;
        private PictureBox pictureBox10;
        private Label label20;
        private Label label21;
        private GradientSlider gradientSlider4;
        private PictureBox pictureBox11;
        private Panel panel10;
        private Label label22;
        private ReComboBox reComboBox5;
        private Label label24;
        private PictureBox pictureBox13;
        private ReComboBox reComboBox4;
        private Label label23;
        private PictureBox pictureBox12;
        private Panel panel11;
        private Label label25;
        private PictureBox pictureBox14;
        private Label label26;
        private PictureBox pictureBox15;
        private Label label27;
        private PictureBox pictureBox16;
        private Label label28;
        private PictureBox pictureBox17;
        private Panel panel12;
        private Label label30;
        private Label label32;
        private GradientSlider gradientSlider8;
        private Label label31;
        private GradientSlider gradientSlider7;
        private Label label29;
        private ReComboBox reComboBox9;
        private GradientSlider gradientSlider6;
        private ReButton reButton1;
        private Panel panel13;
        private LightLabel lightLabel9;
        private LightLabel lightLabel10;
        private LightLabel lightLabel11;
        private ReButton reButton3;
        private ReButton reButton4;
        private MenuButton menuButton7;
        private NotifyIcon notifyIcon1;
        private Timer timer1;
        private ReRadioButton reRadioButton6;
        private Label label33;
        private Panel panelXiuXian;
        private LightLabel lightLabel12;
        private LightLabel lightLabel13;
        private LightLabel lightLabel14;
        private LightLabel lightLabel15;
        private Panel panelChuangZuo;
        private LightLabel lightLabel16;
        private LightLabel lightLabel17;
        private LightLabel lightLabel18;
        private LightLabel lightLabel19;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        private JianBianXian jianBianXian1;
        private TiButton tiButton2;
        private PictureBox pictureBox18;
        private SmallButton smallButton1;
        private CloseButton closeButton1;
        private Label label34;
        private GradientSlider gradientSlider9;

        /// <summary>
        /// Win32 imports: SendMessage delivers a message synchronously to a window, ReleaseCapture
        /// drops mouse capture, and RedrawWindow repaints using the RDW_ flags declared above.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll", EntryPoint = "RedrawWindow")]
        private static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

        #region 处理显示变化
        protected override void WndProc(ref Message m)
        {
            // The base form handles every message first, so the display-change handling below only
            // adds work and never replaces default processing.
            base.WndProc(ref m);
           
            if (m.Msg == WM_DISPLAYCHANGE)
            {
                // With IsHotReboot false, the message is only logged; nothing is queued or stored
                // for later.
                if (!AppState.IsHotReboot)
                {
                    LogHelper.Info("[系统显示通知] 固件升级/恢复中，挂起 WM_DISPLAYCHANGE 轻量刷新");
                    return;
                }
                LogHelper.Info("[系统显示通知] 收到 WM_DISPLAYCHANGE，按当前页执行轻量刷新");
                // The refresh is queued instead of being done inside the window procedure, so this
                // message returns at once.
                QueueDisplayChangeCurrentPageRefresh();
            }
        }



        /// <summary>
        /// Tries to keep the monitor that was selected before a display change. It first polls for
        /// that monitor's id. If the monitor returns, it re-selects it and refreshes its ability
        /// data and the current page. If it does not, it rebuilds the monitor selector and
        /// reinitialises the UI for the chosen monitor.
        /// </summary>
        private async void HandleDisplayChange()
        {
            // Both values are captured before any await, because monitorId and currentText can
            // change while this method waits.
            string oldMonitorId = monitorId;
            string pageBeforeDisplayChange = currentText;
            LogHelper.Info($"HandleDisplayChange[显示器变化] 当前monitorId: {oldMonitorId}, currentPage={pageBeforeDisplayChange}, IsHotReboot={AppState.IsHotReboot}");
            if (!AppState.IsHotReboot)
            {
                return;
            }
            bool monitorBack = false;
            // Polls up to 10 times, 500 ms apart, which is about 5 seconds. An SDK exception is
            // logged and the loop goes on to the next attempt.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    bool exists = GartetroSdk.GetMonitors().Any(m => m.id == oldMonitorId);
                    LogHelper.Info($"[显示器轮询] 第{i + 1}次, exists={exists}");
                    if (exists)
                    {
                        monitorBack = true;
                        LogHelper.Info("[显示器恢复] monitorId=" + oldMonitorId);
                        break;
                    }
                }
                catch(Exception ex)
                {
                    LogHelper.Error($"[显示器轮询异常] {ex}");
                }
                await Task.Delay(500);
            }
            // ---- 分支 1：显示器恢复 有效 ----
            if (monitorBack )
            {
                LogHelper.Info("[显示器恢复] 不进行显示器切换, keepPage=" + pageBeforeDisplayChange);
                // Decided once, so the finally block closes the overlay only if this branch opened
                // it.
                bool shouldShowOverlay = CanShowTransientOverlay();
                if (shouldShowOverlay)
                {
                    CenterFormClass.ShowCentered("显示器状态更新中...", this);
                }
                try
                {
                    SelectMonitorById(oldMonitorId, false);
                    // A null MonitorInfo also fails this check; the return still runs the finally
                    // block, which closes the overlay.
                    if (AppState.MonitorInfo?.ishkc != 1)
                    {
                        LogHelper.Warn("[显示器恢复] 当前选中非HKC显示器，跳过等待、能力读取和页面刷新");
                        return;
                    }

                    // Gives the monitor time to settle before its ability is read: 2000 ms when
                    // AppState.Isspecial is set, otherwise 1000 ms.
                    await Task.Delay(AppState.Isspecial ? 2000 : 1000);
                    MonitorAbility ability = await GetOrLoadMonitorAbilityAsync(monitorId);
                    // A null ability leaves the previously applied ability and UI as they were,
                    // but the current page is still refreshed.
                    if (ability != null)
                    {
                        ApplyMonitorAbility(ability);
                        InitMonitorUI(this, AppState.MonitorAbility);
                        LogHelper.Info("[显示器恢复] 已应用显示器能力缓存");
                    }
                    else
                    {
                        LogHelper.Warn("[显示器恢复] 获取显示器能力失败，使用缓存值");
                    }

                    await RefreshCurrentPageAfterMonitorChangeAsync(pageBeforeDisplayChange);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("[显示器恢复] 刷新失败：" + ex.Message);
                }
                finally
                {
                    if (shouldShowOverlay)
                    {
                        CenterFormClass.CloseLoading();
                    }
                }
                return;
            }
            // ---- 分支 2：显示器恢复 超时 ----
            int currentCount = SystemInformation.MonitorCount;
            // Timeout branch: the old monitor did not come back, so the current monitor count is
            // recorded and the list is rebuilt.
            lastScreenCount = currentCount;

            // ---- 异常重连 → 手动切换界面 ----
            try
            {
                LogHelper.Info("切换前id" + monitorId);
                LogHelper.Info("切换信息" + AppState.CurrentName);
                // Checked inside the try block, so an initialization already in progress aborts
                // this rebuild without an error.
                if (_isInitializing) return;
                isSpecialGamma = false;

                monitors = GartetroSdk.GetMonitors();
                monitorNameInfos = GartetroSdk.GetMonitorNames();

                Tools.MergeMonitorName(monitors.ToList(), monitorNameInfos.ToList());

                Dictionary<string, int> nameCount = new Dictionary<string, int>();

                // Each display name is trimmed, stripped of newlines and NUL characters, and cut
                // to 11 characters. Repeated names get a counter, while the first keeps the plain
                // name: two monitors both named "ABC" become "ABC" and "ABC(2)".
                reComboBox1.Items = monitors.Select(m =>
                {
                    string baseName = m.name.Trim().Replace("\n", "").Replace("\0", "").Length > 11 ? m.name.Trim().Replace("\n", "").Replace("\0", "").Substring(0, 11) : m.name.Trim().Replace("\n", "").Replace("\0", "");

                    if (!nameCount.ContainsKey(baseName))
                        nameCount[baseName] = 0;

                    nameCount[baseName]++;

                    return nameCount[baseName] > 1 ? $"{baseName}({nameCount[baseName]})" : baseName;
                })
                .ToArray();

                if (monitors.Length > 0)
                {
                    // A saved selection takes priority over AppState.CurrentDisplayId; an empty
                    // saved value falls back to it.
                    string targetId = AppState.CurrentDisplayId;

                    string saved = Tools.LoadSelectedMonitorId();
                    if (!string.IsNullOrEmpty(saved))
                        targetId = saved;

                    SelectMonitorById(targetId, true);
                }

                // Uses whatever index the selection step left. An empty list or an unmatched id
                // yields an out-of-range index, which ends the method before any overlay is shown.
                var index = reComboBox1.SelectedIndex;
                if (index < 0 || index >= monitors.Length)
                    return;

                MonitorInfo monitor = monitors[index];

                // Non-HKC monitors are refused. The selector is put back to the last valid index,
                // with _isInitializing raised around the assignment.
                if (monitor.ishkc == 0)
                {
                    UiDialogHelper.ShowMessage(this, "不支持HKC以外显示器");
                    _isInitializing = true;
                    reComboBox1.SelectedIndex = _lastValidIndex; // 保留上一个有效值
                    _isInitializing = false;
                    return;
                }

                // 记录当前选择的显示器信息
                LogHelper.Info($"[切换显示器] 当前选择的显示器ID: {monitor.id}, SN: {monitor.sn}, 名称: {monitor.name}");

                // The new monitor is recorded in the form fields and in AppState, then persisted
                // both as the selected id and as the last monitor id.
                monitorId = monitor.id;
                _currentMonitorId = monitor.id;
                AppState.CurrentDisplayId = monitor.id;
                AppState.MonitorName = monitor.name;
                AppState.MonitorIndex = index; 
                AppState.MonitorInfo = monitor; // 用于后续判断(比如重启后拿回monitorId)
                Tools.SaveSelectedMonitorId(monitor.id);
                Tools.SaveLastGartetroMonitorId(monitor.id);

                CenterFormClass.ShowCentered("正在切换显示器...", this);
                // Pumps pending window messages so the overlay can paint before the long awaited
                // work begins.
                System.Windows.Forms.Application.DoEvents();

                // 使用带缓存的方法   初始化监视器能力（先尝试从缓存加载）
                var abilityResult = await GetOrLoadMonitorAbilityAsync(monitorId);

                // 无论缓存是否命中，都通过统一方法应用能力，确保 Current 和 private 字段同步
                ApplyMonitorAbility(abilityResult);
                // Runs after ApplyMonitorAbility, because it reads the private monitorAbility
                // field, which that call has just updated.
                InitColorTempUI(monitorId, monitorAbility);
                // Updated only after the ability load succeeds, so a later refusal of a non-HKC
                // monitor falls back to this monitor.
                _lastValidIndex = index;
                _lastMonitorId = monitor.id;

                // A fresh MonitorService is created for each switch and bound to the newly
                // selected monitorId.
                _monitorService = new MonitorService(monitorId);

                ApplyMonitor(monitor);

                BuildSceneModeUI(allModes);

                SetSelectedModeLabel(publicModeCode);


                InitMonitorUI(this, AppState.MonitorAbility);
                await RefreshUiAsync();
                

                TopMost = false;

                tiButton1.SendToBack();
                tiButton3.SendToBack();
                tiButton4.SendToBack();
                tiButton5.SendToBack();

                // Reads VCP code 0x26 from the monitor; -1 marks a failed read, and label1 then
                // keeps its previous text.
                int displayModel = GartetroSdk.GetVcpValue(monitorId, 0x26);
                if (displayModel != -1)
                {
                    label1.Text = Tools.UnifiedMappingHelper.GetKey("DisplayModel", displayModel);
                }

                // _lastValidIndex equals index at this point, so both labels describe the newly
                // selected monitor.
                label3.Text = GetDisplayRefreshRate(monitors[_lastValidIndex]);
                label5.Text = GetDisplayResolution(monitors[_lastValidIndex]);

                await RefreshCurrentPageAfterMonitorChangeAsync(pageBeforeDisplayChange);

                // Only the value "1" turns on auto backup; any other value leaves isAutoBackup
                // unchanged rather than clearing it.
                if (System.Configuration.ConfigurationManager.AppSettings["AutoBackup"] == "1")
                {
                    isAutoBackup = true;
                }

                reComboBox1.Enabled = true;
                CenterFormClass.CloseLoading();
            }
            catch (Exception ex)
            {
                // Any failure after the overlay opened still closes it, but state already written
                // above, such as the saved monitor id, is kept.
                LogHelper.Error("切换显示器错误：" + ex.Message);
                CenterFormClass.CloseLoading();
            }
        }
        /// <summary>
        /// Entry point for SDK hot-plug callbacks: a flag of 1 means a monitor was inserted, -1
        /// means one was removed, and any other value is logged as unknown.
        /// </summary>
        private void MonitorChangedHandler(int flag)
        {
            // BeginInvoke posts the call to the UI thread without blocking the SDK caller; all
            // later queue state is then changed on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => MonitorChangedHandler(flag)));
                return;
            }

            string eventName = flag == 1 ? "显示器插入" :
                               flag == -1 ? "显示器移除" : "未知显示器变化";

            LogHelper.Info($"[SDK显示器通知] {eventName} flag={flag}");

            if (!AppState.IsHotReboot)
            {
                LogHelper.Info($"[SDK显示器通知] 固件升级/恢复中，挂起普通热拔插刷新 flag={flag}");
                return;
            }
            QueueMonitorTopologyChanged("SDK", flag);
        }

        private void QueueMonitorTopologyChanged(string source, int? flag)
        {
            QueueMonitorTopologyChanged(source, flag, null);
        }

        /// <summary>
        /// Debounces topology notifications. It bumps the version, cancels the pending delayed run,
        /// and starts a new one. Cancel is called before Dispose so that a Task.Delay still waiting
        /// on the old token ends.
        /// </summary>
        private void QueueMonitorTopologyChanged(string source, int? flag, int? delayOverrideMs)
        {
            int version = Interlocked.Increment(ref _monitorTopologyVersion);
            _monitorTopologyChangeCts?.Cancel();
            _monitorTopologyChangeCts?.Dispose();
            _monitorTopologyChangeCts = new CancellationTokenSource();
            var token = _monitorTopologyChangeCts.Token;
            // An explicit override wins. SDK notifications use the throttle delay, and any other
            // source waits 500 ms.
            int delayMs = delayOverrideMs ?? (source == "SDK" ? GetSdkTopologyDelayMs() : 500);

            // Fire-and-forget: the returned task is discarded, so
            // RunQueuedMonitorTopologyChangedAsync logs its own exceptions.
            _ = RunQueuedMonitorTopologyChangedAsync(source, flag, delayMs, version, token);
        }

        /// <summary>
        /// Keeps SDK-triggered runs at least 1200 ms apart. If the last run started 300 ms ago, it
        /// returns 900. A negative elapsed time, as after a clock change, or one of 1200 ms or more
        /// returns 0.
        /// </summary>
        private int GetSdkTopologyDelayMs()
        {
            int elapsedMs = (int)(DateTime.UtcNow - _lastMonitorTopologyRunAt).TotalMilliseconds;
            return elapsedMs < 0 || elapsedMs >= 1200 ? 0 : 1200 - elapsedMs;
        }

        private async Task RunQueuedMonitorTopologyChangedAsync(string source, int? flag, int delayMs, int version, CancellationToken token)
        {
            try
            {
                if (delayMs > 0)
                {
                    LogHelper.Info($"[显示器变化] 延迟处理 source={source}, flag={flag}, version={version}, delay={delayMs}ms");
                    await Task.Delay(delayMs, token);
                }

                // Checked again after the delay, because a newer notification may have cancelled
                // this token without the delay throwing, for example when delayMs is 0.
                if (token.IsCancellationRequested) return;
                // The token is not passed on. Once handling starts, staleness is detected through
                // the version counter instead of through cancellation.
                await HandleMonitorTopologyChangedAsync(source, flag, version);
            }
            catch (TaskCanceledException)
            {
                // Expected whenever a newer notification cancels the wait; the cancelled run is
                // logged and nothing else happens.
                LogHelper.Info($"[显示器变化] 已取消延迟处理 source={source}, flag={flag}, version={version}");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"[显示器变化] 队列处理失败：{ex}");
            }
        }

        private async Task HandleMonitorTopologyChangedAsync(string source, int? flag, int version)
        {
            if (!AppState.IsHotReboot)
            {
                return;
            }
            // Atomically claims the busy flag. If another refresh holds it, the notification is
            // only marked pending and the running refresh will pick it up.
            if (Interlocked.CompareExchange(ref _monitorTopologyRefreshBusy, 1, 0) != 0)
            {
                Interlocked.Exchange(ref _monitorTopologyRefreshPending, 1);
                LogHelper.Info($"[显示器变化] 已有刷新任务运行，合并为待处理刷新 source={source}, flag={flag}, version={version}, displayBusy={Volatile.Read(ref _displayChangeRefreshBusy)}");
                return;
            }

            try
            {
                // Cleared before the work, so only notifications that arrive during this run
                // trigger the follow-up.
                Interlocked.Exchange(ref _monitorTopologyRefreshPending, 0);
                _lastMonitorTopologyRunAt = DateTime.UtcNow;
                // The latest version is used rather than the argument, so a run started by an
                // older queued call still counts as current until another notification arrives.
                int latestVersion = Volatile.Read(ref _monitorTopologyVersion);
                await HandleMonitorTopologyChangedCoreAsync(source, flag, latestVersion);
            }
            finally
            {
                Interlocked.Exchange(ref _monitorTopologyRefreshBusy, 0);

                // Exchange reads and clears the pending flag in one step, so several merged
                // notifications produce a single follow-up queued after 800 ms, with no flag and
                // the source of the finished run.
                if (Interlocked.Exchange(ref _monitorTopologyRefreshPending, 0) == 1)
                {
                    LogHelper.Info("[显示器变化] 刷新结束后发现新的待处理通知，等待通知稳定后补刷最终状态");
                    QueueMonitorTopologyChanged(source, null, 800);
                }
            }
        }

        /// <summary>
        /// Reloads the monitor list and selection, then works through readiness probe, ability load
        /// and page refresh. After every await it checks whether a newer notification has arrived
        /// and abandons the run if so. The overlay is shown only when CanShowTransientOverlay
        /// allows it, and the finally block closes it on every exit path.
        /// </summary>
        private async Task HandleMonitorTopologyChangedCoreAsync(string source, int? flag, int version)
        {
            string oldMonitorId = monitorId;
            string pageBeforeChange = currentText;
            bool shouldShowOverlay = CanShowTransientOverlay();
            LogHelper.Info($"[显示器变化] source={source}, flag={flag}, version={version}, oldMonitorId={oldMonitorId}, currentPage={pageBeforeChange}");
            if (shouldShowOverlay)
            {
                CenterFormClass.ShowCentered("显示器状态更新中...", this);
            }
            try
            {
                await RefreshMonitorListAndSelectionAsync(oldMonitorId);
                // The version check is repeated after each await; a stale result is dropped so it
                // cannot overwrite state from a newer notification.
                if (!IsCurrentMonitorTopologyVersion(version))
                {
                    LogHelper.Info($"[显示器变化] 显示器列表刷新结果已过期，跳过后续流程 version={version}, latest={Volatile.Read(ref _monitorTopologyVersion)}");
                    return;
                }

                if (AppState.MonitorInfo?.ishkc != 1)
                {
                    LogHelper.Warn("[显示器变化] 当前选中非HKC显示器（自动切换），跳过设备能力和页面刷新");
                    return;
                }

                // If the monitor does not answer the brightness probe, ability loading and the
                // page refresh are skipped for this run.
                if (!await WaitForMonitorReadyByBrightnessAsync(monitorId, version))
                {
                    LogHelper.Warn("[显示器变化] 亮度探测失败，显示器未就绪，跳过能力和当前页刷新 monitorId=" + monitorId);
                    return;
                }

                if (!IsCurrentMonitorTopologyVersion(version))
                {
                    LogHelper.Info($"[显示器变化] 亮度探测结果已过期，跳过能力读取 version={version}, latest={Volatile.Read(ref _monitorTopologyVersion)}");
                    return;
                }

                MonitorAbility ability = await GetOrLoadMonitorAbilityAsync(monitorId);
                if (!IsCurrentMonitorTopologyVersion(version))
                {
                    LogHelper.Info($"[显示器变化] 能力读取结果已过期，跳过UI应用 version={version}, latest={Volatile.Read(ref _monitorTopologyVersion)}");
                    return;
                }

                // A null ability, or one that fails HasValidMonitorAbility, stops the run before
                // the current page is refreshed.
                if (HasValidMonitorAbility(ability))
                {
                    ApplyMonitorAbility(ability);
                    InitMonitorUI(this, AppState.MonitorAbility);
                }
                else
                {
                    LogHelper.Warn("[显示器变化] 当前显示器能力为空或无Vcps，跳过当前页刷新 monitorId=" + monitorId);
                    return;
                }

                await RefreshCurrentPageAfterMonitorChangeAsync(pageBeforeChange);
            }
            catch (Exception ex)
            {
                LogHelper.Error("[显示器变化] 刷新失败：" + ex);
            }
            finally
            {
                if (shouldShowOverlay)
                {
                    CenterFormClass.CloseLoading();
                }
            }

        }
        // 等待显示器被插入 (通过对比 MonitorInfo 变化)
        private async Task<bool> WaitForMonitorInsertOrTimeoutAsync(int totalSeconds, int intervalMs)
        {
            // Number of polls, using integer division: 5 seconds at 500 ms gives 10 polls, and 1
            // second at 300 ms gives 3.
            int attempts = totalSeconds * 1000 / intervalMs;
            // The baseline comes from the last loaded monitors field, or is empty when that is
            // null.
            var previousMonitorIds = monitors?.Select(m => m.id).ToHashSet() ?? new HashSet<string>();
            int previousCount = monitors?.Length ?? 0;

            for (int i = 0; i < attempts; i++)
            {
                try
                {
                    // The SDK query runs on the thread pool, so the UI thread stays free between
                    // polls.
                    MonitorInfo[] newList = await Task.Run(() => GartetroSdk.GetMonitors());
                    // Counts as an insert when the count grows or any id is new, so swapping one
                    // monitor for another also matches. A removal alone never matches.
                    if (newList.Length > previousCount || newList.Any(m => !previousMonitorIds.Contains(m.id)))
                    {
                        LogHelper.Info($"[显示器插入检测] 第{i + 1}次检测到新显示器，数量: {previousCount} -> {newList.Length}");
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error("[显示器插入检测] 获取显示器列表失败：" + ex);
                }
                await Task.Delay(intervalMs);
            }
            return false;
        }

        #endregion


    }
}
