/*
 * Main-form partial for the window shell: header sizing and dragging, label-driven re-layout of
 * the status row, a hover-opened device menu with a delayed hide, monitor selection by id, and
 * monitor ability loading. Abilities, and the protocol flag they were read with, are cached per
 * monitor id in two dictionaries. AppState.IsPublic is set from whichever source supplied a valid
 * ability. The flags _isDragging and _updatingTopStatusLayout block re-entry, and _isInitializing
 * is held true while the selected index is set silently.
 */
using MilaZa.Core;
using MilaZa.Models;

namespace MilaZa
{
    /// <summary>
    /// 主窗体外壳：启动入口、顶部状态栏、设备菜单、窗口拖动，以及显示器能力的统一应用
    /// </summary>
    public partial class GARTETROMain : Form, IMessageFilter
    {
        // 启动入口：先显示设备选择页（显示器 / 键盘 / 鼠标 / 耳机 / 手柄）
        private void InitializeStartup()
        {
            CreatePanel();
            showhide();
        }

        // 顶部栏随窗体宽度铺满，状态区占据 Logo 与设备选择之后的剩余宽度
        private void ApplyTopHeaderGeometry()
        {
            _topHeaderHost.Width = ClientSize.Width;
            // panel1 reaches the right edge: a client width of 1280 with panel1.Left at 400 gives
            // panel1 a width of 880.
            panel1.Width = _topHeaderHost.Width - panel1.Left;
        }

        // 顶部栏空白处按下左键拖动窗口
        private void InitializeTopHeaderDragBehavior()
        {
            _topHeaderHost.MouseDown += (s, e) => BeginWindowDrag(e);
            panel1.MouseDown += (s, e) => BeginWindowDrag(e);
        }

        private void BeginWindowDrag(MouseEventArgs e)
        {
            // Only the left button starts a drag, and a request made while one is in progress is
            // dropped.
            if (e.Button != MouseButtons.Left || _isDragging)
            {
                return;
            }

            _isDragging = true;
            try
            {
                // Capture is released first so the control that took the mouse-down stops holding
                // the mouse before the caption click is simulated.
                ReleaseCapture();
                SendMessage(Handle, 0xA1, 0x2, 0); // WM_NCLBUTTONDOWN + HTCAPTION
            }
            finally
            {
                _isDragging = false;
            }
        }

        // 模式 / 刷新率 / 分辨率文字变化时重新排版顶部状态
        private void RegisterTopStatusLayoutHandlers()
        {
            foreach (var label in new[] { label1, label2, label3, label4, label5, label6 })
            {
                // Any text change in the six labels re-runs the layout, so longer values push the
                // following pairs right.
                label.TextChanged += (s, e) => RefreshTopStatusLayout();
            }
        }

        private void RefreshTopStatusLayout()
        {
            // Guards against re-entry and against calls made before panel1 exists.
            if (_updatingTopStatusLayout || panel1 == null)
            {
                return;
            }

            _updatingTopStatusLayout = true;
            try
            {
                // Pairs are placed left to right from x = 10: each value sits 2 px after its
                // caption, and the next caption 24 px after that value. E.g. a 40 px caption at 10
                // puts its value at 52, and a 60 px value starts the next caption at 136.
                int x = 10;
                foreach (var (caption, value) in new[] { (label2, label1), (label4, label3), (label6, label5) })
                {
                    caption.Left = x;
                    value.Left = caption.Right + 2;
                    x = value.Right + 24;
                }
            }
            finally
            {
                _updatingTopStatusLayout = false;
            }
        }

        // 鼠标移到设备下拉框时展开设备菜单，离开设备下拉框和菜单后延时收起
        private void InitializeDeviceMenuBehavior()
        {
            // Each 300 ms tick checks both the combo box and the open menu, so moving from one to
            // the other keeps the menu open; it hides only when the cursor is over neither.
            _deviceMenuHideTimer.Interval = 300;
            _deviceMenuHideTimer.Tick += (s, e) =>
            {
                if (!IsCursorOver(modernComboBox2) && !IsCursorOver(panel2))
                {
                    HideDeviceMenu();
                }
            };
            modernComboBox2.MouseEnter += (s, e) =>
            {
                // Entering cancels any pending hide before showing the menu above its siblings.
                _deviceMenuHideTimer.Stop();
                panel2.Visible = true;
                panel2.BringToFront();
            };
            modernComboBox2.MouseLeave += (s, e) => _deviceMenuHideTimer.Start();
            panel2.MouseLeave += (s, e) => _deviceMenuHideTimer.Start();
        }

        private static bool IsCursorOver(Control control)
        {
            // A hidden control never counts as hovered; the screen cursor is converted to client
            // coordinates before the bounds test.
            return control.Visible && control.ClientRectangle.Contains(control.PointToClient(Cursor.Position));
        }

        private void HideDeviceMenu()
        {
            _deviceMenuHideTimer.Stop();
            panel2.Visible = false;
        }

        // 设备选择页显示时，隐藏显示器相关的所有控件（与 showhide 中显示的一一对应）
        private void HideDisplayDetailControls()
        {
            foreach (Control control in new Control[]
            {
                modernComboBox2, label1, label2, label3, label4, label5, label6, pictureBox2, pictureBox3,
                tiButton1, tiButton2, tiButton3, tiButton4, tiButton5,
                panel3, panel4, panel5, panel8, panel9, panel11, panel13, panelXiuXian, panelChuangZuo,
                reButton1, reButton3, reButton4, jianBianXian1, pictureBox18
            })
            {
                control.Visible = false;
            }
            // Hiding the menu here also stops its timer.
            HideDeviceMenu();
        }

        private void ApplyAppIcon()
        {
            AppIconHelper.ApplyTo(this);
            // The tray icon copies the form icon, so it has to be set after AppIconHelper applies
            // it.
            notifyIcon1.Icon = Icon;
        }

        // 按 id 选中显示器；找不到时选第一个。raiseSelectionChanged 为 false 时只同步选中项，不触发切换流程
        private void SelectMonitorById(string monitorId, bool raiseSelectionChanged)
        {
            // With no monitors nothing is selected, and the stored last index and id keep their
            // old values.
            if (monitors == null || monitors.Length == 0)
            {
                return;
            }

            // An unknown id makes FindIndex return -1, which Math.Max turns into 0, the first
            // monitor.
            int index = Math.Max(0, Array.FindIndex(monitors, m => m.id == monitorId));
            if (raiseSelectionChanged)
            {
                reComboBox1.SelectedIndex = index;
                return;
            }

            // Because the selection is set silently, the last valid index and id are recorded here
            // by hand so they match it.
            _isInitializing = true;
            reComboBox1.SelectedIndex = index;
            _isInitializing = false;
            _lastValidIndex = index;
            _lastMonitorId = monitors[index].id;
        }

        private bool IsCurrentMonitorTopologyVersion(int version)
        {
            // Volatile.Read sees the latest version written by any thread; a version captured
            // before a later topology change compares unequal.
            return version == Volatile.Read(ref _monitorTopologyVersion);
        }

        // 统一应用显示器能力：窗体字段与 AppState 同步
        private void ApplyMonitorAbility(MonitorAbility ability)
        {
            monitorAbility = ability;
            AppState.MonitorAbility = ability;
        }

        private bool HasValidMonitorAbility(MonitorAbility ability)
        {
            // An ability with no VCPs, such as one parsed from a string without vcp(, counts as
            // invalid.
            return ability?.Vcps != null && ability.Vcps.Count > 0;
        }

        // 能力命中缓存时，恢复该显示器读取能力时使用的协议（公有 / 私有）
        private void ApplyMonitorProtocol(string monitorId)
        {
            // Without a cached entry, AppState.IsPublic is left unchanged.
            if (_monitorProtocolCache.TryGetValue(monitorId, out var isPublic))
            {
                AppState.IsPublic = isPublic;
            }
        }

        private MonitorAbility GetOrLoadMonitorAbility(string monitorId)
        {
            // Only a valid cached ability is used; an empty cached entry falls through to a fresh
            // load.
            if (_monitorAbilityCache.TryGetValue(monitorId, out var cachedAbility) && HasValidMonitorAbility(cachedAbility))
            {
                ApplyMonitorProtocol(monitorId);
                return cachedAbility;
            }

            MonitorAbilityLoadResult loaded = LoadMonitorAbilityWithProtocol(monitorId);
            // An invalid load is returned but not cached and leaves AppState.IsPublic unchanged,
            // so the next call loads again.
            if (HasValidMonitorAbility(loaded.Ability))
            {
                _monitorAbilityCache[monitorId] = loaded.Ability;
                _monitorProtocolCache[monitorId] = loaded.IsPublic;
                AppState.IsPublic = loaded.IsPublic;
            }

            return loaded.Ability;
        }
    }
}
