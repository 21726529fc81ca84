/*
 * Builds the device picker and the monitor page of the main form, and applies a selected monitor
 * to the form and to AppState. ApplyMonitor stores the monitor's identity first. Only when ishkc
 * is 1 does it go on to load the monitor's ability, refresh the labels and read the current
 * display mode from VCP 0x26. getmoshiBack maps a mode name to a mode code and to one highlighted
 * group button and panel, after ResetAllModeUI has cleared them all. CreatePanel builds the
 * full-screen picker once, and its monitor tile starts ShowDisplayEntryAsync. That method guards
 * against re-entry, initializes the display, switches the page through showhide and then loads the
 * scene mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using MilaZa.Core;
using MilaZa.Models;
using Newtonsoft.Json;
using MilaZa.Controls;

namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Returns the ability for a monitor, preferring the per-monitor cache. A blank id returns
        /// the shared AppState.MonitorAbility and leaves the cache alone. A cached entry is used
        /// only if it still passes HasValidMonitorAbility. Otherwise both caches drop the id and
        /// the SDK is queried again on the thread pool.
        /// </summary>
        private async Task<MonitorAbility> GetOrLoadMonitorAbilityAsync(string monitorId)
        {
            // Whitespace counts as blank, so an id like "  " also falls back to the shared
            // ability.
            if (string.IsNullOrWhiteSpace(monitorId))
            {
                return AppState.MonitorAbility;
            }

            // Both conditions must hold. An entry that exists but no longer validates falls
            // through and is reloaded, not returned.
            if (_monitorAbilityCache.TryGetValue(monitorId, out var cachedAbility) &&
                HasValidMonitorAbility(cachedAbility))
            {
                // The protocol is reapplied before returning, so the protocol state follows the
                // monitor whose cached ability is handed back.
                ApplyMonitorProtocol(monitorId);
                LogHelper.Info($"[显示器能力缓存] 命中 monitorId={monitorId}");
                return cachedAbility;
            }

            // 只有能力包含可用信息时才加入缓存，避免缓存空壳数据。
            _monitorAbilityCache.Remove(monitorId);
            // The protocol entry is removed together with the ability, so both dictionaries keep
            // the same set of ids.
            _monitorProtocolCache.Remove(monitorId);
            // The SDK call blocks, so it runs on a worker thread. By default the await resumes on
            // the captured context, where the cache writes below then happen.
            MonitorAbilityLoadResult loaded = await Task.Run(() =>
                LoadMonitorAbilityWithProtocol(monitorId));

            // An invalid result is still returned to the caller but is not cached, so the next
            // call for this id queries the SDK again.
            if (HasValidMonitorAbility(loaded.Ability))
            {
                _monitorAbilityCache[monitorId] = loaded.Ability;
                _monitorProtocolCache[monitorId] = loaded.IsPublic;
                // AppState.IsPublic is overwritten only on a valid load. After an invalid load it
                // keeps its earlier value.
                AppState.IsPublic = loaded.IsPublic;
                LogHelper.Info($"[显示器能力缓存] 已加载 monitorId={monitorId}, protocol={(loaded.IsPublic ? "公有" : "私有")}");
            }

            return loaded.Ability;
        }

        /// <summary>
        /// Runs on the worker thread. It pairs the parsed ability with the AppState.IsPublic value
        /// read right after the SDK call returns.
        /// </summary>
        private MonitorAbilityLoadResult LoadMonitorAbilityWithProtocol(string monitorId)
        {
            string jsonStr = GartetroSdk.GetMonitorAbility(monitorId);
            bool isPublic = AppState.IsPublic;
            // Parses the SDK's JSON string into a MonitorAbility. Whether the result is usable is
            // judged by the caller, not here.
            MonitorAbility ability = VCPUtil.ParseStorageInfo(jsonStr);
            return new MonitorAbilityLoadResult { Ability = ability, IsPublic = isPublic };
        }

        /// <summary>
        /// Makes the given monitor current. A null monitor is logged and ignored. Its identity is
        /// copied into the form fields and AppState before the HKC check, so even a non-HKC monitor
        /// becomes the current selection.
        /// </summary>
        private void ApplyMonitor(MonitorInfo monitor)
        {
            if (monitor == null)
            {
                LogHelper.Warn("[显示器应用] monitor为空，跳过");
                return;
            }

            // 先同步状态
            this.monitorId = monitor.id;
            // The id is stored in three places: this.monitorId, _currentMonitorId and
            // AppState.CurrentDisplayId.
            _currentMonitorId = monitor.id;

            AppState.CurrentDisplayId = monitor.id;
            AppState.SN = monitor.sn;
            AppState.MonitorName = monitor.name;
            AppState.MonitorInfo = monitor;

            // Any ishkc value other than 1 returns here. The labels then keep whatever the
            // previously applied monitor showed.
            if (monitor.ishkc != 1)
            {
                LogHelper.Warn(
                    $"[显示器应用] 当前选中非HKC显示器，跳过能力读取、VCP读取和UI刷新 monitorId={monitor.id}, name={monitor.name}");
                return;
            }

            // 再读取能力
            var ability = GetOrLoadMonitorAbility(monitorId);
            ApplyMonitorAbility(ability);
            // The log line and InitColorTempUI both use the monitorAbility field, not the local
            // ability variable.
            LogHelper.Info($"第一次记录能力{JsonConvert.SerializeObject(monitorAbility)}");
            InitColorTempUI(monitorId, monitorAbility);

            // 刷新率
            label3.Text = GetDisplayRefreshRate(monitors[_lastValidIndex]);

            label5.Text = GetDisplayResolution(monitors[_lastValidIndex]);
            LogHelper.Info($"判断{JsonConvert.SerializeObject(monitor, Formatting.Indented)}");
            // 查询当前显示模式并回填
            try
            {
                // VCP code 0x26 holds the display mode. A result of -1 leaves label1 and
                // publicModeCode unchanged. Any exception is swallowed, so a failed read likewise
                // leaves the mode label as it was.
                int modeVcp = GartetroSdk.GetVcpValue(monitorId, 0x26);
                if (modeVcp != -1)
                {
                    // Turns the numeric mode code into its display name through the "DisplayModel"
                    // mapping table.
                    string modelStatus = Tools.UnifiedMappingHelper.GetKey("DisplayModel", modeVcp);
                    // 显示模式
                    label1.Text = modelStatus;
                    publicModeCode = modeVcp;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates a new Loading window on each call. It is shown owned by this form, kept topmost
        /// and left out of the taskbar. Refresh paints it at once instead of waiting for a paint
        /// message.
        /// </summary>
        private void ShowInitialLoading()
        {
            loading = new Loading("系统正在初始化.", false, null);
            loading.TopMost = true;
            loading.ShowInTaskbar = false;
            loading.Show(this);
            loading.Refresh();
        }

        private void CloseInitialLoading()
        {
            // Returns early if the window was never shown or is already disposed, so repeated
            // calls do no harm.
            if (loading == null || loading.IsDisposed)
            {
                return;
            }

            loading.Close();
            loading.Dispose();
            // Clearing the field makes any later call return at the null check.
            loading = null;
        }

        /// <summary>
        /// Syncs the UI to a mode name. The checks are independent ifs, not else-ifs. An unknown
        /// name still sets currentMode and label1 but leaves modeVcp and the buttons as they were.
        /// Example: "RPG模式" sets modeVcp 3, clears everything, then selects tiButton1 and shows
        /// panel4.
        /// </summary>
        private void getmoshiBack(string modelstatus)
        {
            currentMode = modelstatus;
            label1.Text = modelstatus;
            if (modelstatus == "标准模式")
            {
                // Standard mode is code 1. Its button tiButton2 has no sub-panel to show.
                modeVcp = 1;

                ResetAllModeUI();

                tiButton2.IsSelectesd = true;
            }

            // Codes 2 to 4 (FPS, RPG, RCG) share tiButton1 and panel4.
            if (modelstatus == "FPS模式")
            {
                modeVcp = 2;

                ResetAllModeUI();

                tiButton1.IsSelectesd = true;
                panel4.Visible = true;
            }

            if (modelstatus == "RPG模式")
            {
                modeVcp = 3;
                ResetAllModeUI();

                tiButton1.IsSelectesd = true;
                panel4.Visible = true;
            }

            if (modelstatus == "RCG模式")
            {
                modeVcp = 4;
                ResetAllModeUI();

                tiButton1.IsSelectesd = true;
                panel4.Visible = true;
            }

            // Codes 5 to 7, plus 12 for ForMac, share tiButton3 and panelXiuXian.
            if (modelstatus == "电影模式")
            {
                modeVcp = 5;
                ResetAllModeUI();

                tiButton3.IsSelectesd = true;
                panelXiuXian.Visible = true;
            }

            if (modelstatus == "护眼模式")
            {
                modeVcp = 6;
                ResetAllModeUI();

                tiButton3.IsSelectesd = true;
                panelXiuXian.Visible = true;
            }

            if (modelstatus == "阅读模式")
            {
                modeVcp = 7;
                ResetAllModeUI();

                tiButton3.IsSelectesd = true;
                panelXiuXian.Visible = true;
            }

            if (modelstatus == "ForMac")
            {
                modeVcp = 12;
                ResetAllModeUI();

                tiButton3.IsSelectesd = true;
                panelXiuXian.Visible = true;
            }

            // Codes 8, 9, 10 and 16 share tiButton4 and panelChuangZuo. Only DCI-P3 and sRGB also
            // light a sub-label, lightLabel16 and lightLabel17.
            if (modelstatus == "DCI-P3")
            {
                modeVcp = 8;
                ResetAllModeUI();

                tiButton4.IsSelectesd = true;
                panelChuangZuo.Visible = true;
                lightLabel16.IsLighted = true;
            }

            if (modelstatus == "sRGB")
            {
                modeVcp = 9;
                ResetAllModeUI();

                tiButton4.IsSelectesd = true;
                panelChuangZuo.Visible = true;
                lightLabel17.IsLighted = true;
            }

            if (modelstatus == "AdobeRGB")
            {
                modeVcp = 10;
                ResetAllModeUI();

                tiButton4.IsSelectesd = true;
                panelChuangZuo.Visible = true;
            }

            if (modelstatus == "DICOM")
            {
                modeVcp = 16;
                ResetAllModeUI();

                tiButton4.IsSelectesd = true;
                panelChuangZuo.Visible = true;
            }


            // This name and the next three do not set modeVcp and do not call ResetAllModeUI. They
            // select tiButton4 by hand and hide panel4, panel13 and reButton3/4. panelXiuXian and
            // panelChuangZuo keep their current visibility.
            if (modelstatus == "黑白模式2.0")
            {
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = false;
                tiButton3.IsSelectesd = false;
                tiButton4.IsSelectesd = true;
                tiButton5.IsSelectesd = false;

                panel4.Visible = false;
                panel13.Visible = false;
                reButton3.Visible = false;
                reButton4.Visible = false;
            }

            if (modelstatus == "CAD/CAM模式")
            {
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = false;
                tiButton3.IsSelectesd = false;
                tiButton4.IsSelectesd = true;
                tiButton5.IsSelectesd = false;

                panel4.Visible = false;
                panel13.Visible = false;
                reButton3.Visible = false;
                reButton4.Visible = false;
            }

            if (modelstatus == "暗房模式")
            {
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = false;
                tiButton3.IsSelectesd = false;
                tiButton4.IsSelectesd = true;
                tiButton5.IsSelectesd = false;

                panel4.Visible = false;
                panel13.Visible = false;
                reButton3.Visible = false;
                reButton4.Visible = false;
            }

            // 编程模式 also turns off lightLabel6 to lightLabel8, which the other three names here
            // leave alone.
            if (modelstatus == "编程模式")
            {
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = false;
                tiButton3.IsSelectesd = false;
                tiButton4.IsSelectesd = true;
                tiButton5.IsSelectesd = false;
                panel4.Visible = false;
                lightLabel6.IsLighted = false;
                lightLabel7.IsLighted = false;
                lightLabel8.IsLighted = false;
                panel13.Visible = false;
                reButton3.Visible = false;
                reButton4.Visible = false;
            }


            // Each user mode accepts two names. For example "用户模式二" gives code 19 and lights
            // lightLabel10. Codes 18 to 20 also show reButton3 and reButton4.
            if (modelstatus == "玩家模式1" || modelstatus == "用户模式一")
            {
                modeVcp = 18;
                ResetAllModeUI();

                tiButton5.IsSelectesd = true;
                panel13.Visible = true;
                lightLabel11.IsLighted = true;
                reButton3.Visible = true;
                reButton4.Visible = true;
            }

            if (modelstatus == "玩家模式2" || modelstatus == "用户模式二")
            {
                modeVcp = 19;
                ResetAllModeUI();

                tiButton5.IsSelectesd = true;
                panel13.Visible = true;
                lightLabel10.IsLighted = true;
                reButton3.Visible = true;
                reButton4.Visible = true;
            }

            if (modelstatus == "玩家模式3" || modelstatus == "用户模式三")
            {
                modeVcp = 20;
                ResetAllModeUI();

                tiButton5.IsSelectesd = true;
                panel13.Visible = true;
                lightLabel9.IsLighted = true;
                reButton3.Visible = true;
                reButton4.Visible = true;
            }
        }

        /// <summary>
        /// Clears every group button, group panel, sub-light and reButton3/4, so the caller can
        /// then turn on exactly one group. lightLabel16 and lightLabel17 are not touched here.
        /// </summary>
        private void ResetAllModeUI()
        {
            tiButton1.IsSelectesd = false;
            tiButton2.IsSelectesd = false;
            tiButton3.IsSelectesd = false;
            tiButton4.IsSelectesd = false;
            tiButton5.IsSelectesd = false;

            panel4.Visible = false;

            lightLabel6.IsLighted = false;
            lightLabel7.IsLighted = false;
            lightLabel8.IsLighted = false;

            panelXiuXian.Visible = false;

            panelChuangZuo.Visible = false;

            panel13.Visible = false;

            lightLabel11.IsLighted = false;
            lightLabel10.IsLighted = false;
            lightLabel9.IsLighted = false;

            reButton3.Visible = false;
            reButton4.Visible = false;
        }

        /// <summary>
        /// For each VCP code, applies the disabled style to its control when VCPUtil reports the
        /// setting as unsupported. It only ever disables; nothing here restores a control's normal
        /// style.
        /// </summary>
        private void JudgmentControl()
        {
            if (!VCPUtil.IsSettingSupported(1))
            {
                Tools.SetControlToDisabledStyle(reComboBox2);
            }

            if (!VCPUtil.IsSettingSupported(0x1C))
            {
                Tools.SetControlToDisabledStyle(reComboBox3);
            }

            if (!VCPUtil.IsSettingSupported(0x21))
            {
                Tools.SetControlToDisabledStyle(reComboBox4);
            }

            // Code 0x1D gates reComboBox5.
            var dicSupported = VCPUtil.IsSettingSupported(0x1D);
            if (!dicSupported)
            {
                Tools.SetControlToDisabledStyle(reComboBox5);
            }

            // Colour temperature, code 0x14, gates one combo box and three sliders together.
            var colorTempSupported = VCPUtil.IsSettingSupported(0x14);
            if (!colorTempSupported)
            {
                Tools.SetControlToDisabledStyle(reComboBox9);
                Tools.SetControlToDisabledStyle(gradientSlider6);
                Tools.SetControlToDisabledStyle(gradientSlider7);
                Tools.SetControlToDisabledStyle(gradientSlider8);
            }
        }

        /// <summary>
        /// Builds the picker panel only once and reuses it while it is not disposed. It starts
        /// hidden; showhide makes it visible when no device type is chosen.
        /// </summary>
        private void CreatePanel()
        {
            if (panel != null && !panel.IsDisposed)
                return;

            panel = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.Black,
                Visible = false
            };

            // DoubleBuffered is protected on Control, so it is set through reflection. The
            // null-conditional call skips the set if the property is not found.
            EnableDoubleBuffer(panel);
            // Layout is suspended while the five tiles are added, and resumed with
            // ResumeLayout(false) at the end.
            panel.SuspendLayout();

            // A left-button press anywhere on the panel drags the form. Mouse capture is released,
            // then 0xA1 (WM_NCLBUTTONDOWN) is sent with 2 (HTCAPTION), so Windows treats the press
            // as a title-bar drag.
            panel.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    ReleaseCapture();
                    SendMessage(Handle, 0xA1, 0x2, 0);
                }
            };
            // 加载设备图标（图片用从头读起、不再关闭的流：GDI+ 要求流在图片存续期间保持打开）
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            Image image11, image22, image33, image44, image55;

            // 显示器图标
            using (var stream1 =
                   assembly.GetManifestResourceStream("MilaZa.Resources.xianshiqi.png"))
            using (var ms1 = new MemoryStream())
            {
                // Each using block disposes the resource stream and the copy buffer; only the
                // byte-array copy outlives it. If a resource name is not found,
                // GetManifestResourceStream returns null and CopyTo throws.
                stream1.CopyTo(ms1);
                image11 = Image.FromStream(new MemoryStream(ms1.ToArray()));
            }

            // 键盘图标
            using (var stream2 =
                   assembly.GetManifestResourceStream("MilaZa.Resources.jianpan.png"))
            using (var ms2 = new MemoryStream())
            {
                stream2.CopyTo(ms2);
                image22 = Image.FromStream(new MemoryStream(ms2.ToArray()));
            }

            // 鼠标图标
            using (var stream3 = assembly.GetManifestResourceStream("MilaZa.Resources.shubiao.png"))
            using (var ms3 = new MemoryStream())
            {
                stream3.CopyTo(ms3);
                image33 = Image.FromStream(new MemoryStream(ms3.ToArray()));
            }

            // 耳机图标
            using (var stream4 = assembly.GetManifestResourceStream("MilaZa.Resources.erji.png"))
            using (var ms4 = new MemoryStream())
            {
                stream4.CopyTo(ms4);
                image44 = Image.FromStream(new MemoryStream(ms4.ToArray()));
            }

            // 手柄图标
            using (var stream5 = assembly.GetManifestResourceStream("MilaZa.Resources.shoubing.png"))
            using (var ms5 = new MemoryStream())
            {
                stream5.CopyTo(ms5);
                image55 = Image.FromStream(new MemoryStream(ms5.ToArray()));
            }

            // 显示器按钮
            var MonitorButton = new GlowingParallelogram
            {
                Size = new Size(300, 350),
                DisplayText = "显示器",
                DisplayImage = image11,
                DisplayGrayImage = image11,
                DisplayOldImage = image11,
                SkewAngle = 23f,
                GlowColor = Color.FromArgb(255, 60, 60),
                EdgeColor = Color.FromArgb(100, 30, 30),
                BorderThickness = 2.5f,
                CornerRadius = 6f,
                GridSize = 12f,
                GlowIntensity = 180,
                ShowGrid = true,
                ShowGlowEffect = true,
                TextAlignment = ContentAlignment.BottomCenter,
                TextFont = FontManager.CreateRegular(16, FontStyle.Bold),
                TextColor = Color.FromArgb(255, 60, 60),
                ImagePadding = new Padding(20, 20, 20, 10),
                Location = new Point(303, 280)
            };

            // devicetype and currentText are set before ShowDisplayEntryAsync starts, so showhide
            // sees "显示器". The task is discarded, so nothing here awaits it or observes its
            // exceptions.
            MonitorButton.Click += (s, e) =>
            {
                devicetype = "显示器";
                currentText = "情景模式";
                _ = ShowDisplayEntryAsync();
            };


            // 键盘按钮
            var KeyboardButton = new GlowingParallelogram
            {
                Size = new Size(300, 355),
                DisplayText = "键盘",
                DisplayImage = image22,
                DisplayGrayImage = image22,
                DisplayOldImage = image22,
                SkewAngle = 20f,
                GlowColor = Color.FromArgb(255, 60, 60),
                EdgeColor = Color.FromArgb(100, 30, 30),
                BorderThickness = 2.5f,
                CornerRadius = 6f,
                GridSize = 12f,
                GlowIntensity = 180,
                ShowGrid = true,
                ShowGlowEffect = true,
                TextAlignment = ContentAlignment.BottomCenter,
                TextFont = FontManager.CreateRegular(16, FontStyle.Bold),
                TextColor = Color.FromArgb(255, 60, 60),
                ImagePadding = new Padding(20, 20, 20, 10),
                Location = new Point(445, 280)
            };

            // The keyboard, mouse, earphone and controller tiles only show a message box; only the
            // monitor tile opens a page.
            KeyboardButton.Click += (s, e) =>
            {
                MessageBox.Show("键盘功能正在开发中，敬请期待！");
                return;
            };

            // 鼠标按钮
            var MouseButton = new GlowingParallelogram
            {
                Size = new Size(300, 360),
                DisplayText = "鼠标",
                DisplayImage = image33,
                DisplayGrayImage = image33,
                DisplayOldImage = image33,
                SkewAngle = 22f,
                GlowColor = Color.FromArgb(255, 60, 60),
                EdgeColor = Color.FromArgb(100, 30, 30),
                BorderThickness = 2.5f,
                CornerRadius = 6f,
                GridSize = 12f,
                GlowIntensity = 180,
                ShowGrid = true,
                ShowGlowEffect = true,
                TextAlignment = ContentAlignment.BottomCenter,
                TextFont = FontManager.CreateRegular(16, FontStyle.Bold),
                TextColor = Color.FromArgb(255, 60, 60),
                ImagePadding = new Padding(20, 20, 20, 10),
                Location = new Point(595, 280)
            };

            MouseButton.Click += (s, e) =>
            {
                MessageBox.Show("鼠标功能正在开发中，敬请期待！");
                return;
            };

            // 耳机按钮
            var EarphoneButton = new GlowingParallelogram
            {
                Size = new Size(300, 365),
                DisplayText = "耳机",
                DisplayImage = image44,
                DisplayGrayImage = image44,
                DisplayOldImage = image44,
                SkewAngle = 21f,
                GlowColor = Color.FromArgb(255, 60, 60),
                EdgeColor = Color.FromArgb(100, 30, 30),
                BorderThickness = 2.5f,
                CornerRadius = 6f,
                GridSize = 12f,
                GlowIntensity = 180,
                ShowGrid = true,
                ShowGlowEffect = true,
                TextAlignment = ContentAlignment.BottomCenter,
                TextFont = FontManager.CreateRegular(16, FontStyle.Bold),
                TextColor = Color.FromArgb(255, 60, 60),
                ImagePadding = new Padding(20, 20, 20, 10),
                Location = new Point(740, 280)
            };

            EarphoneButton.Click += (s, e) =>
            {
                MessageBox.Show("耳机功能正在开发中，敬请期待！");
                return;
            };

            // 手柄按钮
            var ControllerButton = new GlowingParallelogram
            {
                Size = new Size(300, 370),
                DisplayText = "手柄",
                DisplayImage = image55,
                DisplayGrayImage = image55,
                DisplayOldImage = image55,
                SkewAngle = 21f,
                GlowColor = Color.FromArgb(255, 60, 60),
                EdgeColor = Color.FromArgb(100, 30, 30),
                BorderThickness = 2.5f,
                CornerRadius = 6f,
                GridSize = 12f,
                GlowIntensity = 180,
                ShowGrid = true,
                ShowGlowEffect = true,
                TextAlignment = ContentAlignment.BottomCenter,
                TextFont = FontManager.CreateRegular(16, FontStyle.Bold),
                TextColor = Color.FromArgb(255, 60, 60),
                ImagePadding = new Padding(20, 20, 20, 10),
                Location = new Point(890, 280)
            };

            ControllerButton.Click += (s, e) =>
            {
                MessageBox.Show("手柄功能正在开发中，敬请期待！");
                return;
            };

            // 统一添加到容器
            panel.Controls.Add(ControllerButton);
            // Adding order sets the z-order: earlier-added controls sit in front. So the
            // controller tile is frontmost and the monitor tile, added last, is at the back
            // wherever the tiles overlap. They overlap because they are 300 wide but placed about
            // 145 apart.
            panel.Controls.Add(EarphoneButton);
            panel.Controls.Add(MouseButton);
            panel.Controls.Add(KeyboardButton);
            panel.Controls.Add(MonitorButton);
            
            // The panel docks to fill the whole form, so when visible it covers the detail
            // controls.
            Controls.Add(panel);
            panel.ResumeLayout(false);
        }

        private static void EnableDoubleBuffer(Control control)
        {
            typeof(Control)
                .GetProperty("DoubleBuffered",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                ?.SetValue(control, true, null);
        }


        private void min_Click(object sender, EventArgs e)
        {
        }

        private void close_Click(object sender, EventArgs e)
        {
            // Ends the whole application, not just this form.
            Application.Exit();
        }

        /// <summary>
        /// Selects the monitor entry by lighting lightLabel1 and setting combo index 0. The other
        /// four labels only show a message.
        /// </summary>
        private void lightLabel1_Click(object sender, EventArgs e)
        {
            lightLabel1.IsLighted = true;
            lightLabel2.IsLighted = false;
            lightLabel3.IsLighted = false;
            lightLabel4.IsLighted = false;
            lightLabel5.IsLighted = false;
            modernComboBox2.SelectedIndex = 0;
        }

        private void lightLabel2_Click(object sender, EventArgs e)
        {
            MessageBox.Show("手柄功能正在开发中，敬请期待！");
        }

        private void lightLabel3_Click(object sender, EventArgs e)
        {
            MessageBox.Show("键盘功能正在开发中，敬请期待！");
        }

        private void lightLabel4_Click(object sender, EventArgs e)
        {
            MessageBox.Show("鼠标功能正在开发中，敬请期待！");
        }

        private void lightLabel5_Click(object sender, EventArgs e)
        {
            MessageBox.Show("耳机功能正在开发中，敬请期待！");
        }

        /// <summary>
        /// Shows a loading window, resets the mode UI, and sends VCP 0x26 = 1 only when the mode
        /// actually changes. Then it selects tiButton2, resets the panels and closes the loading
        /// window.
        /// </summary>
        private async void tiButton2_Click(object sender, EventArgs e)
        {
            CenterFormClass.ShowCentered("加载中...", this);
            ResetModeButtons();
            qingjingzidingyi(false);
            LogHelper.Info($"monitorId是{monitorId}");

            // For example, with currentMode "FPS模式" the value is sent; with "标准模式" already
            // current, only the UI is reset.
            if (currentMode != "标准模式")
            {
                // 只有模式发生变化时才需要下发
                getmoshi("标准模式", true);
                await ExecuteActionAndRefreshUiAsync(monitorId, 0x26, 1);
            }

            ResetModeLabel();
            tiButton2.IsSelectesd = true;

            ResetPanel();

            CenterFormClass.CloseLoading();
        }

        /// <summary>
        /// This button and tiButton3 only switch the visible group and panel; they send nothing to
        /// the monitor.
        /// </summary>
        private async void tiButton1_Click(object sender, EventArgs e)
        {
            ResetModeButtons();
            tiButton1.IsSelectesd = true;

            ResetPanel();
            panel4.Visible = true;
            qingjingzidingyi(false);
        }

        private async void tiButton3_Click(object sender, EventArgs e)
        {
            ResetModeButtons();
            tiButton3.IsSelectesd = true;

            ResetPanel();
            panelXiuXian.Visible = true;
            qingjingzidingyi(false);
            
        }

        /// <summary>
        /// ResetAllModeUI runs after the group has been selected and clears it again. That is why
        /// tiButton4 and panelChuangZuo are set a second time afterwards.
        /// </summary>
        private async void tiButton4_Click(object sender, EventArgs e)
        {
            ResetModeButtons();
            tiButton4.IsSelectesd = true;

            ResetPanel();
            panelChuangZuo.Visible = true;
            qingjingzidingyi(false);
            ResetAllModeUI();

            tiButton4.IsSelectesd = true;
            panelChuangZuo.Visible = true;
        }

        /// <summary>
        /// Refuses with a message when _customModes is null or empty. Otherwise it resets
        /// modelIndex to 0 and turns off all three user-mode lights, so no user mode is highlighted
        /// yet.
        /// </summary>
        private async void tiButton5_Click(object sender, EventArgs e)
        {
            if (_customModes == null || _customModes.Count == 0)
            {
                MessageBox.Show("该显示器当前不支持自定义模式。");
                return;
            }

            // UI 互斥设置
            ResetModeButtons();
            tiButton5.IsSelectesd = true;

            ResetPanel();
            panel3.Visible = true;
            qingjingzidingyi(true);

            modelIndex = 0;
            lightLabel11.IsLighted = false;
            lightLabel10.IsLighted = false;
            lightLabel9.IsLighted = false;
        }


        // 查看设备情况，进行判断加载菜单
        private void showhide()
        {
            // Visibility changes are batched under SuspendLayout, and every branch below calls
            // ResumeLayout itself. An empty devicetype shows the picker panel in front; any other
            // value hides it and shows the shared detail controls.
            SuspendLayout();

            if (devicetype == "")
            {
                panel.Visible = true;
                HideDisplayDetailControls();
                panel.BringToFront();
                ResumeLayout(true);
                return;
            }

            // Controls shared by every device type are shown before the per-type branch runs.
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
            pictureBox3.Visible = true;
            // 模式选择按钮
            tiButton1.Visible = true;

            tiButton2.Visible = true;
            tiButton3.Visible = true;
            tiButton4.Visible = true;
            tiButton5.Visible = true;

            panel3.Visible = true;
            panel5.Visible = true;
            panel8.Visible = true;
            panel9.Visible = true;
            panel11.Visible = true;
            reButton1.Visible = true;
            jianBianXian1.Visible = true;
            pictureBox18.Visible = true;


            // Opening the monitor page resets it to defaults: menuButton1 selected, no mode button
            // selected, all mode sub-panels hidden, and every section helper called with false.
            if (devicetype == "显示器")
            {
                modernComboBox2.SelectedIndex = 0;
                lightLabel1.IsLighted = true;
                lightLabel2.IsLighted = false;
                lightLabel3.IsLighted = false;
                lightLabel4.IsLighted = false;
                lightLabel5.IsLighted = false;

                // 重置所有模式按钮状态
                tiButton1.IsSelectesd = false;
                tiButton2.IsSelectesd = false;
                tiButton3.IsSelectesd = false;
                tiButton4.IsSelectesd = false;
                tiButton5.IsSelectesd = false;

                // 重置菜单按钮状态
                menuButton1.IsSelected = true;
                menuButton2.IsSelected = false;
                menuButton3.IsSelected = false;
                menuButton4.IsSelected = false;
                menuButton5.IsSelected = false;
                menuButton6.IsSelected = false;
                menuButton7.IsSelected = false;

                // 重置面板状态
                panel4.Visible = false;
                panelXiuXian.Visible = false;
                panelChuangZuo.Visible = false;
                panel13.Visible = false;
                reButton3.Visible = false;
                reButton4.Visible = false;

                youxifuzhu(false);
                zidongpipei(false);
                qitashezhi(false);
                kuaijiejian(false);
                oledshezhi(false);
                ruanjianshezhi(false);
                zhuomianfenqushezhi(false);
                ResumeLayout();
            }
            else if (devicetype == "键盘")
            {
                // Combo indices map as 0 monitor, 1 controller, 2 keyboard, 3 mouse, 4 earphone.
                // lightLabel1 to lightLabel5 map in the same way: 1 monitor, 2 controller, 3
                // keyboard, 4 mouse, 5 earphone.
                modernComboBox2.SelectedIndex = 2;
                lightLabel1.IsLighted = false;
                lightLabel2.IsLighted = false;
                lightLabel3.IsLighted = true;
                lightLabel4.IsLighted = false;
                lightLabel5.IsLighted = false;
                ResumeLayout();
            }
            else if (devicetype == "鼠标")
            {
                modernComboBox2.SelectedIndex = 3;
                lightLabel1.IsLighted = false;
                lightLabel2.IsLighted = false;
                lightLabel3.IsLighted = false;
                lightLabel4.IsLighted = true;
                lightLabel5.IsLighted = false;
                ResumeLayout();
            }
            else if (devicetype == "耳机")
            {
                modernComboBox2.SelectedIndex = 4;
                lightLabel1.IsLighted = false;
                lightLabel2.IsLighted = false;
                lightLabel3.IsLighted = false;
                lightLabel4.IsLighted = false;
                lightLabel5.IsLighted = true;
                ResumeLayout();
            }
            else if (devicetype == "手柄")
            {
                modernComboBox2.SelectedIndex = 1;
                lightLabel1.IsLighted = false;
                lightLabel2.IsLighted = true;
                lightLabel3.IsLighted = false;
                lightLabel4.IsLighted = false;
                lightLabel5.IsLighted = false;
                ResumeLayout();
            }
        }

        /// <summary>
        /// Opens the monitor page. Display initialization finishes before showhide runs, and
        /// showhide is bracketed by BeginPageSwitch and EndPageSwitch even if it throws. The scene
        /// mode loads afterwards without a second loading window.
        /// </summary>
        private async Task ShowDisplayEntryAsync()
        {
            // A click that arrives while a load is in progress returns at once. The flag is set
            // before the first await, so a second click handled on the same UI thread always sees
            // it.
            if (_displayInitializing)
            {
                return;
            }

            _displayInitializing = true;
            CenterFormClass.ShowCentered("显示器加载中...", this);
            // Yielding lets the message loop run once, so the loading window can paint before
            // initialization starts.
            await Task.Yield();

            try
            {
                await EnsureDisplayInitializedAsync();
                BeginPageSwitch();
                try
                {
                    showhide();
                }
                finally
                {
                    EndPageSwitch();
                }

                await LoadSceneModeAsync(showLoading: false);
                await PromptExtendModeForPageIfNeededAsync("情景模式", nameof(ShowDisplayEntryAsync));
            }
            finally
            {
                // The finally block clears the guard and closes the loading window even when a
                // step throws, so the monitor tile stays usable.
                _displayInitializing = false;
                CenterFormClass.CloseLoading();
            }
        }
    }
}
