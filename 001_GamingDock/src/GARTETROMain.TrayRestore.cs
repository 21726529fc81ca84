/*
 * Keeps the main form's current page in sync with the device in three situations: when the window
 * comes back from the tray, when the selected monitor changes, and after a system display-change
 * notification. The tray path first repairs and checks the page, then refreshes the top status bar
 * and restacks the page's controls. It may show a "刷新中..." overlay, then runs a page-specific data
 * refresh and ends with the extend-mode prompt. The monitor-change path rebuilds the page shell
 * through RestoreCurrentPageUiShell instead of checking readiness. The display-change path is
 * debounced and applies only to the "游戏辅助" DisplaySet page. All paths key off currentText and find
 * pages by control name. They coordinate through int busy flags read and written with Interlocked
 * or Volatile.
 */
using MilaZa.Core;
using static MilaZa.Core.Tools;
using MilaZa.Models;
using MilaZa.Properties;
using MilaZa.UserControls;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Refreshes the data of the page named by currentText without rebuilding it. The overlay
        /// and the extend-mode prompt wrap the page-specific switch.
        /// </summary>
        private async Task RefreshCurrentPageAfterTrayRestoreAsync()
        {
            // Exchange returns the previous value, so a call arriving while another is running
            // sees 1 and leaves at once. This return sits outside the try, so it never clears the
            // flag owned by the running call.
            if (Interlocked.Exchange(ref _trayRestoreRefreshBusy, 1) == 1)
            {
                return;
            }

            // Records whether this run opened the overlay, so the finally block closes only an
            // overlay it showed itself.
            bool openedOverlay = false;

            try
            {
                await Task.Delay(50);

                // The form may have been disposed during the delay. Returning here is inside the
                // try, so finally still clears the busy flag.
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }

                LogHelper.Info("[托盘恢复] 刷新当前页: " + currentText);
                // Repair runs before the readiness check, so the check sees whatever
                // EnsureGameAssistPageForRestore or EnsureDesktopPartitionDefaultSubPage produced.
                EnsureCurrentPageUiIntegrityForRestore();
                // A page that is not ready gets nothing, not even the top status refresh. Pages
                // outside the five listed cases always count as ready.
                if (!IsCurrentPageReadyForTrayRestore())
                {
                    LogHelper.Info("[托盘恢复] 当前页控件未就绪，跳过刷新，避免重建页面");
                    return;
                }
                await RefreshTopStatusForTrayRestoreAsync();
                KeepCurrentPageControlsOnTopForTrayRestore();

                // The overlay decision can differ from readiness. On "桌面分区" with only
                // ZhuoMianFenQuSet visible, the page is ready but no overlay shows, yet
                // RefreshVisibleDesktopPartitionPageAsync still runs. A page such as "快捷键" is
                // ready but gets no overlay and no switch case.
                bool shouldShowOverlay = ShouldShowTrayRestoreOverlayForCurrentPage();

                if (shouldShowOverlay)
                {
                    CenterFormClass.ShowCentered("刷新中...", this);
                    openedOverlay = true;
                    // Yielding lets queued window messages, such as painting the overlay, run
                    // before the device refresh continues.
                    await Task.Yield();
                }

                LogHelper.Info("[托盘恢复] 当前页控件保持完整，仅按需刷新数据");

                switch (currentText)
                {
                    case "情景模式":
                        LogHelper.Info("[托盘恢复] 情景模式控件正常，仅刷新设备数据");
                        await RefreshSceneModePageOnlyAsync();
                        break;
                    case "游戏辅助":
                        LogHelper.Info("[托盘恢复] 游戏辅助控件正常，仅刷新当前子页数据");
                        await RefreshVisibleGameAssistPageAsync();
                        break;
                    case "桌面分区":
                        LogHelper.Info("[托盘恢复] 桌面分区控件正常，仅刷新当前子页数据");
                        await RefreshVisibleDesktopPartitionPageAsync();
                        break;
                    case "其他设置":
                        if (_qiTaSet != null && !_qiTaSet.IsDisposed && _qiTaSet.Visible)
                        {
                            await _qiTaSet.RefreshFromDeviceAsync();
                        }
                        break;
                    case "OLED设置":
                        // Controls.Find searches every nested child by Name. The as-cast yields
                        // null when the found control is another type, which skips the refresh.
                        OLEDSet oledSetUc = Controls.Find("OLEDSet", true).FirstOrDefault() as OLEDSet;
                        if (oledSetUc != null)
                        {
                            await oledSetUc.RefreshFromDeviceAsync();
                        }
                        break;
                }

                // Runs for every page that passed the readiness check, after its data refresh, and
                // passes this method's name along.
                await PromptExtendModeForCurrentFeaturePageIfNeededAsync("RefreshCurrentPageAfterTrayRestoreAsync");

                if (!shouldShowOverlay)
                {
                    LogHelper.Info("[托盘恢复] 当前页无需设备刷新或蒙版");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("[托盘恢复] 刷新当前页失败：" + ex);
            }
            finally
            {
                if (openedOverlay)
                {
                    CenterFormClass.CloseLoading();
                }

                // The flag is cleared last, after the overlay closes, so a new tray refresh cannot
                // start while this one's overlay is still up.
                Interlocked.Exchange(ref _trayRestoreRefreshBusy, 0);
            }
        }

        /// <summary>
        /// Only "游戏辅助" and "桌面分区" get page repair; every other page is left as it is.
        /// </summary>
        private void EnsureCurrentPageUiIntegrityForRestore()
        {
            switch (currentText)
            {
                case "游戏辅助":
                    EnsureGameAssistPageForRestore();
                    break;

                case "桌面分区":
                    EnsureDesktopPartitionDefaultSubPage();
                    break;
            }
        }

        private bool ShouldShowTrayRestoreOverlayForCurrentPage()
        {
            switch (currentText)
            {
                case "情景模式":
                    return IsSceneModePageReadyForTrayRestore();

                case "游戏辅助":
                    return IsGameAssistPageReadyForTrayRestore();

                case "桌面分区":
                    return IsDesktopPartitionDeviceSubPageReadyForTrayRestore();

                case "其他设置":
                    return _qiTaSet != null && !_qiTaSet.IsDisposed && _qiTaSet.Visible;

                case "OLED设置":
                    OLEDSet oledSetUc = Controls.Find("OLEDSet", true).FirstOrDefault() as OLEDSet;
                    return oledSetUc != null && !oledSetUc.IsDisposed && oledSetUc.Visible;

                default:
                    return false;
            }
        }
        private void KeepCurrentPageControlsOnTopForTrayRestore()
        {
            // "桌面分区" has its own restacking helper. Every page other than it and "游戏辅助" returns
            // with no z-order change.
            if (string.Equals(currentText, "桌面分区"))
            {
                KeepDesktopPartitionControlsOnTopForTrayRestore();
                return;
            }

            if (!string.Equals(currentText, "游戏辅助"))
            {
                return;
            }

            Control displaySetUc = Controls.Find("DisplaySet", true).FirstOrDefault();
            Control timeSetUc = Controls.Find("TimeSet", true).FirstOrDefault();
            Control zhunxingSetUc = Controls.Find("ZhunXingSet", true).FirstOrDefault();
            Control jujiSetUc = Controls.Find("JuJiSet", true).FirstOrDefault();
            Control fenweidengSetUc = Controls.Find("FenWeiDengSet", true).FirstOrDefault();

            // The first visible control in this fixed order wins. If DisplaySet and TimeSet both
            // report Visible, DisplaySet is the one brought to front.
            Control activeGameAssistPageUc =
                displaySetUc != null && displaySetUc.Visible ? displaySetUc :
                timeSetUc != null && timeSetUc.Visible ? timeSetUc :
                zhunxingSetUc != null && zhunxingSetUc.Visible ? zhunxingSetUc :
                jujiSetUc != null && jujiSetUc.Visible ? jujiSetUc :
                fenweidengSetUc != null && fenweidengSetUc.Visible ? fenweidengSetUc :
                null;

            if (activeGameAssistPageUc != null && !activeGameAssistPageUc.IsDisposed)
            {
                activeGameAssistPageUc.Visible = true;
                activeGameAssistPageUc.BringToFront();
                LogHelper.Info($"[托盘恢复] 游戏辅助当前子页置顶: {activeGameAssistPageUc.Name}, controls={activeGameAssistPageUc.Controls.Count}");
            }

            // The head is brought to front after the sub page, then pictureBox18 after the head.
            // The final stacking is pictureBox18 above the head, and the head above the sub page.
            Control gameHelpHead = Controls.Find("GameHelpHead", true).FirstOrDefault();
            if (gameHelpHead != null && !gameHelpHead.IsDisposed)
            {
                gameHelpHead.Visible = true;
                gameHelpHead.BringToFront();
                pictureBox18.BringToFront();
            }
        }

        /// <summary>
        /// Gates the whole tray refresh. Unknown or unlisted pages return true, so they still get
        /// the top status refresh and the extend-mode prompt.
        /// </summary>
        private bool IsCurrentPageReadyForTrayRestore()
        {
            switch (currentText)
            {
                case "情景模式":
                    return IsSceneModePageReadyForTrayRestore();

                case "游戏辅助":
                    return IsGameAssistPageReadyForTrayRestore();

                case "桌面分区":
                    return IsDesktopPartitionPageReadyForTrayRestore();

                case "其他设置":
                    return _qiTaSet != null && !_qiTaSet.IsDisposed && _qiTaSet.Visible;

                case "OLED设置":
                    OLEDSet oledSetUc = Controls.Find("OLEDSet", true).FirstOrDefault() as OLEDSet;
                    return oledSetUc != null && !oledSetUc.IsDisposed && oledSetUc.Visible;

                default:
                    return true;
            }
        }
        private bool IsGameAssistPageReadyForTrayRestore()
        {
            if (!string.Equals(currentText, "游戏辅助"))
            {
                return false;
            }

            // A missing or hidden GameHelpHead means the page shell is gone, so the sub pages are
            // not checked.
            GameHelpHead gameHelpHead = Controls.Find("GameHelpHead", true).FirstOrDefault() as GameHelpHead;
            if (gameHelpHead == null || gameHelpHead.IsDisposed || !gameHelpHead.Visible)
            {
                return false;
            }

            string[] subPageNames =
            {
                "DisplaySet",
                "TimeSet",
                "ZhunXingSet",
                "JuJiSet",
                "FenWeiDengSet"
            };

            // Select is lazy and FirstOrDefault stops at the first match. A visible sub page with
            // zero child controls counts as not built.
            Control activePage = subPageNames
                .Select(name => Controls.Find(name, true).FirstOrDefault())
                .FirstOrDefault(ctrl =>
                    ctrl != null && !ctrl.IsDisposed && ctrl.Visible && ctrl.Controls.Count > 0);

            return activePage != null;
        }

        private bool IsDesktopPartitionPageReadyForTrayRestore()
        {
            if (!string.Equals(currentText, "桌面分区"))
            {
                return false;
            }

            Control head = Controls.Find("ZhuoMianFenQuHead", true).FirstOrDefault();
            if (head == null || head.IsDisposed || !head.Visible)
            {
                return false;
            }

            string[] subPageNames =
            {
                "ZhuoMianFenQuSet",
                "PipSet",
                "KvmSet"
            };

            // Same rule as the game assist check: some sub page must be present, not disposed,
            // visible and holding at least one child control.
            Control activePage = subPageNames
                .Select(name => Controls.Find(name, true).FirstOrDefault())
                .FirstOrDefault(ctrl =>
                    ctrl != null && !ctrl.IsDisposed && ctrl.Visible && ctrl.Controls.Count > 0);

            return activePage != null;
        }

        /// <summary>
        /// Narrows desktop partition readiness to the PipSet or KvmSet sub pages. Only those two
        /// lead to a tray overlay; a visible ZhuoMianFenQuSet alone gives false.
        /// </summary>
        private bool IsDesktopPartitionDeviceSubPageReadyForTrayRestore()
        {
            if (!IsDesktopPartitionPageReadyForTrayRestore())
            {
                return false;
            }

            Control pipSetUc = Controls.Find("PipSet", true).FirstOrDefault();
            Control kvmSetUc = Controls.Find("KvmSet", true).FirstOrDefault();

            if (pipSetUc != null &&
                pipSetUc.Visible)
            {
                return true;
            }

            return kvmSetUc != null &&
                   kvmSetUc.Visible;
        }

        private void KeepDesktopPartitionControlsOnTopForTrayRestore()
        {
            Control zhuomianSetUc = Controls.Find("ZhuoMianFenQuSet", true).FirstOrDefault();
            Control pipSetUc = Controls.Find("PipSet", true).FirstOrDefault();
            Control kvmSetUc = Controls.Find("KvmSet", true).FirstOrDefault();

            // The priority here is PipSet, then KvmSet, then ZhuoMianFenQuSet, which differs from
            // the order of the readiness array.
            Control activePageUc =
                pipSetUc != null && pipSetUc.Visible ? pipSetUc :
                kvmSetUc != null && kvmSetUc.Visible ? kvmSetUc :
                zhuomianSetUc != null && zhuomianSetUc.Visible ? zhuomianSetUc :
                null;

            if (activePageUc != null && !activePageUc.IsDisposed)
            {
                activePageUc.Visible = true;
                activePageUc.BringToFront();
                LogHelper.Info($"[托盘恢复] 桌面分区当前子页置顶: {activePageUc.Name}, controls={activePageUc.Controls.Count}");
            }

            Control head = Controls.Find("ZhuoMianFenQuHead", true).FirstOrDefault();
            if (head != null && !head.IsDisposed)
            {
                head.Visible = true;
                head.BringToFront();
            }
        }

        private bool IsSceneModePageReadyForTrayRestore()
        {
            if (!string.Equals(currentText, "情景模式"))
            {
                return false;
            }

            // In WinForms, Visible reads false when any parent is hidden, so a hidden scene-mode
            // container makes this false as well.
            return panel5.Visible &&
                   panel8.Visible &&
                   panel9.Visible &&
                   panel11.Visible &&
                   reButton1.Visible;
        }

        private async Task RefreshSceneModePageOnlyAsync()
        {
            // The SDK read runs on the thread pool. The await returns to the UI context before the
            // labels are touched.
            int newVal = await Task.Run(() =>
            {
                return GartetroSdk.GetVcpValue(monitorId, 38);
            });

            // -1 is treated as no reading, and then the mode label is left untouched. The status
            // read below still runs.
            if (newVal != -1)
            {
                string txt = UnifiedMappingHelper.GetKey("DisplayModel", newVal);
                if (!string.IsNullOrEmpty(txt))
                {
                    // changed is computed before the assignments; computing it after them would
                    // always give false. Example: stored code 3, device returns 3 and label1
                    // already shows the mapped text, so changed is false and getmoshi and
                    // SetSelectedModeLabel are skipped.
                    bool changed = newVal != publicModeCode || !string.Equals(label1.Text, txt, StringComparison.Ordinal);

                    publicModeCode = newVal;
                    label1.Text = txt;
                    currentMode = txt;

                    if (changed)
                    {
                        getmoshi(txt, true);
                        SetSelectedModeLabel(newVal);
                    }
                }
            }

            // A null status leaves the bound controls as they were.
            MonitorStatus status = await ReadStatusAsync(monitorId, 300, 150, 2000);
            if (status != null)
            {
                BindToUI(status);
            }
        }

        /// <summary>
        /// Unlike the tray path, this has no busy flag and no readiness gate. It rebuilds the page
        /// shell first and then reloads data for pageName rather than currentText.
        /// </summary>
        private async Task RefreshCurrentPageAfterMonitorChangeAsync(string pageName)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            LogHelper.Info("[显示器变化] 刷新当前页: " + pageName);

            RestoreCurrentPageUiShell(pageName);

            await RefreshMonitorHeaderAsync();

            switch (pageName)
            {
                case "情景模式":
                    // Scene mode here goes through LoadSceneModeAsync(false) rather than the
                    // lighter RefreshSceneModePageOnlyAsync used after a tray restore.
                    await LoadSceneModeAsync(false);
                    break;

                case "游戏辅助":
                    await RefreshVisibleGameAssistPageAsync();
                    break;

                case "桌面分区":
                    await RefreshVisibleDesktopPartitionPageAsync();
                    break;

                case "其他设置":
                    // Unlike the tray path, this does not require the control to be visible.
                    if (_qiTaSet != null && !_qiTaSet.IsDisposed)
                    {
                        await _qiTaSet.RefreshFromDeviceAsync();
                    }
                    break;

                case "OLED设置":
                    OLEDSet oledSetUc = Controls.Find("OLEDSet", true).FirstOrDefault() as OLEDSet;
                    if (oledSetUc != null)
                    {
                        await oledSetUc.RefreshFromDeviceAsync();
                    }
                    break;

                default:
                    LogHelper.Info("[显示器变化] 当前页无需设备刷新: " + pageName);
                    break;
            }

            await PromptExtendModeForPageIfNeededAsync(pageName, "RefreshCurrentPageAfterMonitorChangeAsync");
        }

        /// <summary>
        /// Debounces display-change notifications. Each call cancels the pending run and starts a
        /// new one with a fresh token.
        /// </summary>
        private void QueueDisplayChangeCurrentPageRefresh()
        {
            // Proceeds only when AppState.IsHotReboot is true. Otherwise nothing is queued.
            if (!AppState.IsHotReboot)
            {
                LogHelper.Info("[系统显示通知] 固件升级/恢复中，跳过轻量刷新入队");
                return;
            }

            if (!IsGameAssistDisplaySetActive())
            {
                LogHelper.Info("[系统显示通知] 当前不是游戏辅助-显示设置，跳过轻量刷新 currentPage=" + currentText);
                return;
            }
            // Example: three notifications within 600 ms. The first two delays throw
            // TaskCanceledException and only the third run goes on to refresh.
            _displayChangeRefreshCts?.Cancel();
            _displayChangeRefreshCts = new CancellationTokenSource();
            CancellationToken token = _displayChangeRefreshCts.Token;

            // Fire-and-forget: exceptions are handled inside the called method, not by this
            // caller.
            _ = RunDisplayChangeCurrentPageRefreshAsync(token);
        }
        private async Task RunDisplayChangeCurrentPageRefreshAsync(CancellationToken token)
        {
            try
            {
                await Task.Delay(600, token);

                if (token.IsCancellationRequested || IsDisposed || !IsHandleCreated)
                {
                    return;
                }

                // The lighter refresh yields to the monitor topology flow and to the tray restore
                // refresh. Both flags are only read here, not taken.
                if (Volatile.Read(ref _monitorTopologyRefreshBusy) != 0)
                {
                    LogHelper.Info($"[系统显示通知] SDK显示器变化流程正在运行，跳过轻量刷新 topologyBusy={Volatile.Read(ref _monitorTopologyRefreshBusy)}, displayBusy={Volatile.Read(ref _displayChangeRefreshBusy)}");
                    return;
                }

                if (Volatile.Read(ref _trayRestoreRefreshBusy) != 0)
                {
                    LogHelper.Info("[系统显示通知] 托盘恢复刷新正在运行，跳过轻量刷新");
                    return;
                }

                // Checked again because the user may have left the DisplaySet page during the
                // delay.
                if (!IsGameAssistDisplaySetActive())
                {
                    return;
                }
                // A null MonitorInfo gives null through ?., which is not 1, so the refresh is
                // skipped.
                if (AppState.MonitorInfo?.ishkc != 1)
                {
                    LogHelper.Info("[系统显示通知] 当前选中非HKC显示器，跳过轻量刷新 monitorId=" + monitorId + ", currentPage=" + currentText);
                    return;
                }
                // The flag is taken only after every skip check passes, and a second concurrent
                // run returns here.
                if (Interlocked.Exchange(ref _displayChangeRefreshBusy, 1) == 1)
                {
                    return;
                }

                bool shouldShowOverlay = CanShowTransientOverlay();

                if (shouldShowOverlay)
                {
                    CenterFormClass.ShowCentered("刷新中...", this);
                    await Task.Yield();
                }

                // The inner finally releases the overlay and the flag even when
                // RefreshDisplaySetPageOnlyAsync throws. The exception then reaches the outer
                // catch and is logged.
                try
                {
                    LogHelper.Info("[系统显示通知] 轻量刷新游戏辅助-显示设置");
                    await RefreshDisplaySetPageOnlyAsync();
                }
                finally
                {
                    if (shouldShowOverlay)
                    {
                        CenterFormClass.CloseLoading();
                    }

                    Interlocked.Exchange(ref _displayChangeRefreshBusy, 0);
                }
            }
            catch (TaskCanceledException)
            {
                LogHelper.Info("[系统显示通知] 轻量刷新已取消");
            }
            catch (Exception ex)
            {
                LogHelper.Error("[系统显示通知] 轻量刷新失败：" + ex);
                Interlocked.Exchange(ref _displayChangeRefreshBusy, 0);
            }
        }
        /// <summary>
        /// Needs only a visible DisplaySet, whereas IsGameAssistDisplaySetReadyForTrayRestore also
        /// requires it to be undisposed and to have child controls.
        /// </summary>
        private bool IsGameAssistDisplaySetActive()
        {
            if (!string.Equals(currentText, "游戏辅助"))
            {
                return false;
            }

            DisplaySet displaySet = Controls.Find("DisplaySet", true).FirstOrDefault() as DisplaySet;
            return displaySet != null && displaySet.Visible;
        }
        private bool IsGameAssistDisplaySetReadyForTrayRestore()
        {
            if (!string.Equals(currentText, "游戏辅助"))
                return false;

            DisplaySet displaySet = Controls.Find("DisplaySet", true).FirstOrDefault() as DisplaySet;

            return displaySet != null &&
                   !displaySet.IsDisposed &&
                   displaySet.Visible &&
                   displaySet.Controls.Count > 0;
        }
        private async Task RefreshDisplaySetPageOnlyAsync()
        {
            DisplaySet displaySet = Controls.Find("DisplaySet", true).FirstOrDefault() as DisplaySet;
            if (displaySet != null && displaySet.Visible)
            {
                await displaySet.RefreshFromDeviceAsync();
            }
        }
        /// <summary>
        /// Runs synchronously on the caller's thread and returns an already-completed task. Unlike
        /// RefreshSceneModePageOnlyAsync, it assigns the mode without change detection and does not
        /// call getmoshi.
        /// </summary>
        private Task RefreshMonitorHeaderAsync()
        {
            try
            {
                int newVal = GartetroSdk.GetVcpValue(monitorId, 38);
                if (newVal != -1)
                {
                    string txt = UnifiedMappingHelper.GetKey("DisplayModel", newVal);
                    if (!string.IsNullOrEmpty(txt))
                    {
                        label1.Text = txt;
                        currentMode = txt;
                        publicModeCode = newVal;
                    }
                }
                // Cached attributes are reused only when they were stored for the same monitorId
                // and all three are positive. Otherwise the resolution area keeps its current
                // text.
                if (_lastAttrMonitorId == monitorId &&
                    _lastAttrWidth > 0 &&
                    _lastAttrHeight > 0 &&
                    _lastAttrRefreshRate > 0)
                {
                    UpdateMonitorUI(_lastAttrWidth, _lastAttrHeight, _lastAttrRefreshRate);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers carry on with their page refresh.
                LogHelper.Error("[托盘恢复] 刷新顶部显示器信息失败：" + ex);
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Restores only the top status bar and header data. It does not touch the left menu panel
        /// or switch pages.
        /// </summary>
        private async Task RefreshTopStatusForTrayRestoreAsync()
        {
            modernComboBox2.Visible = true;
            modernComboBox2.Enabled = true;

            label1.Visible = true;
            label2.Visible = true;
            label3.Visible = true;
            label4.Visible = true;
            label5.Visible = true;
            label6.Visible = true;
            pictureBox2.Visible = true;

            HideDeviceMenu();

            await RefreshMonitorHeaderAsync();

            // Layout is recomputed after the header text changes, so labels of new lengths are
            // repositioned.
            RefreshTopStatusLayout();
            PerformLayout();
            panel1?.Invalidate();
        }
        private void RestoreCurrentPageUiShell(string pageName = null)
        {
            if (IsDisposed)
            {
                return;
            }

            // A null or blank pageName falls back to currentText.
            string targetPageName = string.IsNullOrWhiteSpace(pageName)
                ? currentText
                : pageName;

            // For any devicetype other than "显示器", nothing is restored, not even the top status
            // bar.
            if (devicetype != "显示器")
            {
                return;
            }

            // 只恢复顶部状态栏，不恢复左侧功能菜单。
            // 左侧菜单仍然由 panel.Visible = false 隐藏。
            panel.Visible = false;

            modernComboBox2.Visible = true;
            modernComboBox2.Enabled = true;

            label1.Visible = true;
            label2.Visible = true;
            label3.Visible = true;
            label4.Visible = true;
            label5.Visible = true;
            label6.Visible = true;
            pictureBox2.Visible = true;

            HideDeviceMenu();
            // Selection is applied before the page switch, so the menu highlight matches the
            // target page even when its case does nothing.
            ApplyCurrentPageMenuSelection(targetPageName);

            switch (targetPageName)
            {
                case "情景模式":
                    // Scene mode is the only case that turns qingjingmoshi on. Every other listed
                    // page turns qingjingmoshi and qingjingmoshiteshu off before enabling its own
                    // view.
                    qingjingmoshi(true);
                    break;

                case "游戏辅助":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    EnsureGameAssistPageForRestore();
                    break;

                case "自动匹配":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    zidongpipei(true);
                    break;

                case "桌面分区":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    zhuomianfenqushezhi(true);
                    EnsureDesktopPartitionDefaultSubPage();
                    break;

                case "快捷键":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    kuaijiejian(true);
                    break;

                case "其他设置":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    qitashezhi(true);
                    break;

                case "OLED设置":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    oledshezhi(true);
                    break;

                case "软件设置":
                    qingjingmoshi(false);
                    qingjingmoshiteshu(false);
                    ruanjianshezhi(true);
                    break;

                // An unknown page name leaves page visibility alone, but the menu selection and
                // layout refresh still apply.
                default:
                    break;
            }

            RefreshTopStatusLayout();
            PerformLayout();
            Invalidate(true);
        }

        /// <summary>
        /// At most one button ends up selected. "软件设置" and unknown names leave all seven
        /// deselected.
        /// </summary>
        private void ApplyCurrentPageMenuSelection(string pageName)
        {
            menuButton1.IsSelected = pageName == "情景模式";
            menuButton2.IsSelected = pageName == "游戏辅助";
            menuButton3.IsSelected = pageName == "自动匹配";
            menuButton4.IsSelected = pageName == "桌面分区";
            menuButton5.IsSelected = pageName == "快捷键";
            menuButton6.IsSelected = pageName == "其他设置";
            menuButton7.IsSelected = pageName == "OLED设置";
        }
    }
}
