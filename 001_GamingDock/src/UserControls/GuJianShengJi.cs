using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using JallaRo;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Services;

// ============================================================================
// 文件：GuJianShengJi.cs
// 说明：
//      固件升级（RENNOVIA）：定位当前显示器（FirmwareUpgradeTargetResolver），
//      在 JallaRo 的设备列表里找到它（RennoviaFirmwareTargetMatcher），
//      用户选择固件文件后经 RENNOVIAIspTask 烧录，显示进度与消息。
//      烧录期间 AppState.IsClose/IsHotReboot 置 false：窗口不可关闭、挂起热插拔刷新。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// 固件升级控件。
    /// </summary>
    public class GuJianShengJi : UserControl
    {
        private float scale = 1;

        private bool isfirst = true;

        /// <summary>
        /// 用户选择的固件文件。
        /// </summary>
        private string _firmwarePath = string.Empty;

        /// <summary>
        /// 烧录过程中的最后一条消息。
        /// </summary>
        private string _lastMessage = string.Empty;

        private RENNOVIAIspTask _isp;

        /// <summary>
        /// 正在进行的烧录（完成时给出结果）。
        /// </summary>
        private PendingFirmwareRestoreContext _operation;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 分隔线
        /// </summary>
        private Label label1;

        private Label label2;

        /// <summary>
        /// 当前显示器
        /// </summary>
        private Label label3;

        private Label label4;

        /// <summary>
        /// 固件文件
        /// </summary>
        private Label label5;

        private Label label6;

        /// <summary>
        /// 升级进度
        /// </summary>
        private Label label7;

        private Label label8;

        /// <summary>
        /// 烧录消息
        /// </summary>
        private Label label9;

        private ProgressBar progressBar1;

        /// <summary>
        /// 选择文件
        /// </summary>
        private ReButton reButton1;

        /// <summary>
        /// 开始升级
        /// </summary>
        private ReButton reButton2;

        public GuJianShengJi()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();

            this.HandleCreated += (s, e) =>
            {
                // The handle can be recreated, so the font is only applied on the first creation.
                if (isfirst)
                {
                    using (System.Drawing.Graphics graphics = this.CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(graphics);
                    }

                    // One font is shared by labels 3–9, sized back by the DPI factor: for example,
                    // 15.75 with scale 1.5 gives 10.5.
                    System.Drawing.Font font = FontManager.CreateRegular(this.label3.Font.Size / scale);
                    // Only labels 3–9 are restyled, because label1 and label2 are separator lines;
                    // a name that is not found is skipped.
                    for (int i = 3; i <= 9; i++)
                    {
                        Control[] found = Controls.Find("label" + i, true);
                        if (found.Length > 0)
                        {
                            found[0].Font = font;
                        }
                    }

                    isfirst = false;
                }
            };

            // 每次显示时重新定位当前显示器（可能已切换）
            this.VisibleChanged += (s, e) =>
            {
                if (Visible)
                {
                    ShowCurrentTarget();
                }
            };
            // Fills label4 before the first VisibleChanged.
            ShowCurrentTarget();
        }

        /// <summary>
        /// 显示当前显示器；找不到时返回 null。
        /// </summary>
        private FirmwareUpgradeTarget ShowCurrentTarget()
        {
            try
            {
                var target = FirmwareUpgradeTargetResolver.ResolveCurrent();
                string name = string.IsNullOrEmpty(target.displayName) ? target.monitorName : target.displayName;
                // A source name such as \\.\DISPLAY1 is shown as DISPLAY1.
                label4.Text = string.IsNullOrEmpty(target.sourceName)
                    ? $"{name}    SN：{target.sn}"
                    : $"{name}（{target.sourceName.Replace(@"\\.\", string.Empty)}）    SN：{target.sn}";
                return target;
            }
            catch (Exception ex)
            {
                LogHelper.Warn("[固件升级] 定位当前显示器失败：" + ex.Message);
                label4.Text = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 选择固件文件。
        /// </summary>
        private void reButton1_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "选择固件文件";
                dialog.Filter = "固件文件 (*.bin)|*.bin";
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _firmwarePath = dialog.FileName;
                    label6.Text = _firmwarePath;
                }
            }
        }

        /// <summary>
        /// 开始升级。
        /// </summary>
        private async void reButton2_Click(object sender, EventArgs e)
        {
            // Checked again here because the file may have been moved after it was chosen.
            if (string.IsNullOrWhiteSpace(_firmwarePath) || !File.Exists(_firmwarePath))
            {
                MessageBox.Show("请先选择固件文件。");
                return;
            }

            bool result = await FlashAsync(_firmwarePath);
            MessageBox.Show(result ? "固件升级成功。" : "固件升级失败：" + _lastMessage);
        }

        /// <summary>
        /// 把固件烧录到当前显示器，返回是否成功。
        /// </summary>
        internal async Task<bool> FlashAsync(string binPath)
        {
            // Cleared so the failure popup shows only this run's messages.
            _lastMessage = string.Empty;
            ShowProgress(0);
            var target = ShowCurrentTarget();
            if (target == null)
            {
                // On failure label4 already holds the exception message from ShowCurrentTarget.
                ShowMessage(label4.Text);
                return false;
            }

            // The buttons stay disabled for the whole run; the outer finally re-enables them on
            // every return path.
            Tools.SetControlToDisabledStyle(reButton1, reButton2);
            try
            {
                // 一个页面只建一个烧录任务：JallaRo 的显卡控制句柄是静态的，各实例共用，最后一个实例析构时释放它
                if (_isp == null)
                {
                    _isp = new RENNOVIAIspTask(RENNOVIAIspTask.FW_OPT.FW_OPT_1);
                    _isp._ShowMessageHandler += (level, msg) => ShowMessage(msg);
                    _isp._ProgressChangedHandler += progress => ShowProgress(progress);
                    // Registered only once, but it completes whichever run is stored in _operation
                    // at that moment; TrySetResult ignores a second completion for the same run.
                    _isp._IspTaskCompletedHandler += (result, msg) => _operation?.Completion.TrySetResult(result);
                }
                var isp = _isp;

                // A null list is treated as empty, so the range check below rejects any index.
                List<string> devices = isp.getMonitorList() ?? new List<string>();
                var device = RennoviaFirmwareTargetMatcher.Resolve(target, devices);
                LogHelper.Info($"[固件升级] RENNOVIA 设备：{RennoviaFirmwareTargetMatcher.FormatDeviceList(devices)}，" +
                    $"选中 [{device.deviceIndex}] {device.deviceName}（{device.matchStrategy}）");
                if (device.deviceIndex < 0 || device.deviceIndex >= devices.Count)
                {
                    ShowMessage("未找到当前显示器的 RENNOVIA 固件升级通道。");
                    return false;
                }
                if (!isp.SetConnectMonitorIndex((byte)device.deviceIndex))
                {
                    return false;
                }

                // The local copy keeps the awaited task tied to this run even if _operation is
                // replaced later.
                var operation = _operation = new PendingFirmwareRestoreContext(Guid.NewGuid().ToString("N"), "RENNOVIA", target, target.sn);
                LogHelper.Info($"[固件升级] 开始烧录 operationId={operation.operationId}, monitorId={target.monitorId}, sn={operation.serialNumber}, file={binPath}");

                // While these flags are false the window cannot close and hot-plug refresh is
                // paused; the inner finally restores them even if RunIspAsycn throws.
                AppState.IsClose = false;
                AppState.IsHotReboot = false;
                try
                {
                    isp.RunIspAsycn(binPath);
                    bool result = await operation.Completion.Task;
                    LogHelper.Info($"[固件升级] 烧录结束 operationId={operation.operationId}, result={result}, message={_lastMessage}");
                    return result;
                }
                finally
                {
                    AppState.IsClose = true;
                    AppState.IsHotReboot = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("[固件升级] 烧录异常：" + ex);
                ShowMessage(ex.Message);
                return false;
            }
            finally
            {
                Tools.SetControlToEnabledStyle(reButton1, reButton2);
            }
        }

        private void ShowMessage(string msg)
        {
            // Newlines are flattened so a message fits one label and one log line; a null message
            // becomes empty.
            _lastMessage = msg?.Replace("\n", " ").Trim() ?? string.Empty;
            LogHelper.Info("[固件升级] " + _lastMessage);
            RunOnUi(() => label9.Text = _lastMessage);
        }

        private void ShowProgress(int progress)
        {
            RunOnUi(() =>
            {
                // ProgressBar.Value throws outside 0–100, so only the bar is clamped; the label
                // shows the raw value (120 gives a full bar and "120%").
                progressBar1.Value = Math.Max(0, Math.Min(100, progress));
                label8.Text = progress + "%";
            });
        }

        /// <summary>
        /// 烧录消息来自后台线程：回到界面线程更新。
        /// </summary>
        private void RunOnUi(Action action)
        {
            // Handlers can fire after the control is disposed; nothing is updated then.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke does not block the background thread that raised the event.
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            label8 = new Label();
            label9 = new Label();
            progressBar1 = new ProgressBar();
            reButton1 = new ReButton();
            reButton2 = new ReButton();
            SuspendLayout();
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label1.Location = new System.Drawing.Point(18, 75);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(1220, 1);
            label1.TabIndex = 1;
            // 
            // label2
            // 
            label2.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
            label2.Location = new System.Drawing.Point(18, 150);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(1220, 1);
            label2.TabIndex = 2;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label3.ForeColor = System.Drawing.Color.White;
            label3.Location = new System.Drawing.Point(18, 28);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(79, 19);
            label3.TabIndex = 3;
            label3.Text = "当前显示器";
            // 
            // label4
            // 
            label4.BackColor = System.Drawing.Color.Transparent;
            label4.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(160, 28);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(1065, 24);
            label4.TabIndex = 4;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(18, 103);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(65, 19);
            label5.TabIndex = 5;
            label5.Text = "固件文件";
            // 
            // label6
            // 
            label6.AutoEllipsis = true;
            label6.BackColor = System.Drawing.Color.Transparent;
            label6.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label6.ForeColor = System.Drawing.Color.White;
            label6.Location = new System.Drawing.Point(160, 103);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(930, 24);
            label6.TabIndex = 6;
            label6.Text = "未选择";
            // 
            // reButton1
            // 
            reButton1.ForeColor = System.Drawing.Color.White;
            reButton1.LabelText = "选择文件";
            reButton1.Location = new System.Drawing.Point(1117, 95);
            reButton1.Name = "reButton1";
            reButton1.Size = new System.Drawing.Size(108, 36);
            reButton1.TabIndex = 7;
            reButton1.Click += reButton1_Click;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.BackColor = System.Drawing.Color.Transparent;
            label7.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label7.ForeColor = System.Drawing.Color.White;
            label7.Location = new System.Drawing.Point(18, 178);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(65, 19);
            label7.TabIndex = 8;
            label7.Text = "升级进度";
            // 
            // progressBar1
            // 
            progressBar1.BackColor = System.Drawing.Color.FromArgb(16, 16, 16);
            progressBar1.ForeColor = System.Drawing.Color.FromArgb(230, 46, 46);
            progressBar1.Location = new System.Drawing.Point(160, 180);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(930, 16);
            progressBar1.TabIndex = 9;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.BackColor = System.Drawing.Color.Transparent;
            label8.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label8.ForeColor = System.Drawing.Color.White;
            label8.Location = new System.Drawing.Point(1117, 178);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(27, 19);
            label8.TabIndex = 10;
            label8.Text = "0%";
            // 
            // label9
            // 
            label9.BackColor = System.Drawing.Color.Transparent;
            label9.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label9.ForeColor = System.Drawing.Color.FromArgb(166, 166, 166);
            label9.Location = new System.Drawing.Point(160, 215);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(930, 45);
            label9.TabIndex = 11;
            // 
            // reButton2
            // 
            reButton2.ForeColor = System.Drawing.Color.White;
            reButton2.LabelText = "开始升级";
            reButton2.Location = new System.Drawing.Point(1117, 220);
            reButton2.Name = "reButton2";
            reButton2.Size = new System.Drawing.Size(108, 36);
            reButton2.TabIndex = 12;
            reButton2.Click += reButton2_Click;
            // 
            // GuJianShengJi
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(30, 166, 166, 166);
            Controls.Add(reButton2);
            Controls.Add(label9);
            Controls.Add(label8);
            Controls.Add(progressBar1);
            Controls.Add(label7);
            Controls.Add(reButton1);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "GuJianShengJi";
            Size = new System.Drawing.Size(1259, 280);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
