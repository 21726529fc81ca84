/*
 * Shows three monitor settings (aspect ratio, signal source, OSD language) as drop-downs. Each
 * list's options come from the monitor's capability list, and its selection mirrors the monitor's
 * current value. Binding runs with _isInitializing set, so the SelectedIndexChanged handlers do
 * nothing during it; otherwise they map the chosen text back to a value and write it with
 * SetVcpValue. The constructor runs the refresh synchronously and stores an already-completed
 * InitialLoadTask. A separate call, made with a resolution string, decides whether 1:1 may be
 * offered and rebinds only the aspect-ratio list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;

// ============================================================================
// 文件：QiTaSet.cs
// 说明：
//      其他设置：图像比例（0x24，ScreenSizeModel）、信号源（0x60，SignalSourceModel）、
//      OSD 语言（0xCC，LanguageModel）。
//      1. 下拉框的选项取自显示器能力，刷新时只更新UI,不触发下发；
//      2. 用户选择时才下发；
//      3. 1:1 只在当前分辨率低于显示器最高分辨率时可选（主窗体在分辨率变化时刷新）。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// 其他设置控件。
    /// </summary>
    public class QiTaSet : UserControl
    {
        private const int AspectRatioVcp = 0x24;   // 图像比例
        private const int SignalSourceVcp = 0x60;  // 信号源
        private const int LanguageVcp = 0xCC;      // OSD 语言

        /// <summary>
        /// UI刷新中标志,防止SelectedIndexChanged触发下发。
        /// </summary>
        bool _isInitializing = false;

        /// <summary>
        /// 当前分辨率下 1:1 是否可选。
        /// </summary>
        bool _oneToOneAvailable = true;

        /// <summary>
        /// DPI factor that the designer font size is divided by, e.g. 10.5 / 1.5 = 7 points passed
        /// to FontManager.
        /// </summary>
        private float scale = 1;

        /// <summary>
        /// Monitor id used by every get and set call; re-read on each full refresh, but not by the
        /// resolution-triggered rebind.
        /// </summary>
        string monitorId = string.Empty;

        /// <summary>
        /// Keeps the HandleCreated setup to a single run, since a WinForms handle can be recreated.
        /// </summary>
        private bool isfirst = true;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 分隔线
        /// </summary>
        private Label label1;

        /// <summary>
        /// Second separator line, drawn between the signal-source and language rows.
        /// </summary>
        private Label label2;

        /// <summary>
        /// 图像比例
        /// </summary>
        private Label label3;

        /// <summary>
        /// 信号源
        /// </summary>
        private Label label4;

        /// <summary>
        /// 语言
        /// </summary>
        private Label label5;

        /// <summary>
        /// Aspect-ratio list, rebuilt both by the full refresh and by the 1:1 availability refresh.
        /// </summary>
        private ReComboBox reComboBox1;

        private ReComboBox reComboBox2;

        private ReComboBox reComboBox3;

        /// <summary>
        /// 首次加载（主窗体新建页面后等待它）。
        /// </summary>
        public Task InitialLoadTask { get; }

        public QiTaSet()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
            monitorId = Tools.GetmonitorId();

            // 句柄创建完成后计算DPI缩放并初始化字体
            this.HandleCreated += (s, e) =>
            {
                if (isfirst)
                {
                    // CreateGraphics needs a window handle, which is why this runs in
                    // HandleCreated; the Graphics is disposed as soon as the factor is read.
                    using (System.Drawing.Graphics graphics = this.CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(graphics);
                    }

                    // One font instance is shared by all three title labels.
                    System.Drawing.Font font = FontManager.CreateRegular(
                        this.label3.Font.Size / scale,
                        System.Drawing.FontStyle.Regular);
                    label3.Font = font;
                    label4.Font = font;
                    label5.Font = font;
                    isfirst = false;
                }
            };

            // The refresh finishes before this line returns, so callers awaiting the task continue
            // immediately.
            InitialLoadTask = RefreshFromDeviceAsync();
        }

        /// <summary>
        /// The model name passed here must match the one used in BindComboByVcp, or the displayed
        /// text will not map back to a value.
        /// </summary>
        private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetVcpFromCombo(reComboBox1, AspectRatioVcp, "ScreenSizeModel");
        }

        private void reComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetVcpFromCombo(reComboBox2, SignalSourceVcp, "SignalSourceModel");
        }

        private void reComboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetVcpFromCombo(reComboBox3, LanguageVcp, "LanguageModel");
        }

        /// <summary>
        /// 用户选择后下发对应 VCP。
        /// </summary>
        private void SetVcpFromCombo(ReComboBox combo, int vcpCode, string modelName)
        {
            // Set while items and SelectedIndex are assigned in code, so programmatic selection
            // never writes to the monitor.
            if (_isInitializing)
            {
                return;
            }
            // Maps the displayed key back to a VCP value through the same model that produced it;
            // 未知(..) entries have no key in that model.
            int value = Tools.UnifiedMappingHelper.GetValue(modelName, combo.SelectedText);
            LogHelper.Info($"[其他设置] 0x{vcpCode:X2} -> {combo.SelectedText}({value})");
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, vcpCode, value), string.Empty);
        }

        /// <summary>
        /// 从显示器刷新三项设置。此方法只更新UI,不触发下发。
        /// </summary>
        private void RefreshMonitorStatus()
        {
            // The flag covers all three bindings and is cleared in finally, so user choices are
            // sent again even after a binding throws.
            _isInitializing = true;
            try
            {
                monitorId = Tools.GetmonitorId();
                BindComboByVcp(label3, reComboBox1, AspectRatioVcp, "ScreenSizeModel");
                BindComboByVcp(label4, reComboBox2, SignalSourceVcp, "SignalSourceModel");
                BindComboByVcp(label5, reComboBox3, LanguageVcp, "LanguageModel");
            }
            catch (Exception ex)
            {
                // Only the message is logged; lists bound before the failure keep their new items,
                // and later ones keep their old items.
                LogHelper.Error("[其他设置刷新异常] " + ex.Message);
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Wraps the synchronous refresh in a completed Task so callers can await it.
        /// </summary>
        public Task RefreshFromDeviceAsync()
        {
            RefreshMonitorStatus();
            return Task.CompletedTask;
        }

        /// <summary>
        /// 分辨率变化后刷新 1:1 是否可选：当前分辨率低于显示器最高分辨率时才可选。
        /// </summary>
        public Task RefreshAspectRatioOneToOneAvailabilityAsync(string resolutionText)
        {
            // The highest resolution is the entry with the largest pixel area. Unparsable entries
            // become Size.Empty (area 0), and an empty list yields the default Size, which is also
            // empty.
            var native = GartetroSdk.GetResolutions(monitorId)
                .Select(ParseResolution)
                .OrderByDescending(size => size.Width * size.Height)
                .FirstOrDefault();
            var current = ParseResolution(resolutionText);
            // 1:1 stays allowed when either size is unknown; otherwise the current area must be
            // strictly smaller, e.g. 1920x1080 (2,073,600) against 2560x1440 (3,686,400) allows
            // it, while equal sizes do not.
            _oneToOneAvailable = native.IsEmpty || current.IsEmpty
                || current.Width * current.Height < native.Width * native.Height;
            LogHelper.Info($"[其他设置] 分辨率 {resolutionText}，最高分辨率 {native.Width}x{native.Height}，1:1 {(_oneToOneAvailable ? "可选" : "不可选")}");

            // Only the aspect-ratio list is rebound, under the same flag, so dropping 1:1 and
            // reselecting write nothing; with no catch here, exceptions reach the caller after the
            // flag is reset.
            _isInitializing = true;
            try
            {
                BindComboByVcp(label3, reComboBox1, AspectRatioVcp, "ScreenSizeModel");
            }
            finally
            {
                _isInitializing = false;
            }
            return Task.CompletedTask;
        }

        private static System.Drawing.Size ParseResolution(string text)
        {
            // Accepts 3–5 digit width and height joined by x, X, ×, or *, optionally spaced,
            // anywhere in the text, e.g. "2560 x 1440" gives 2560x1440; null or non-matching text
            // gives Size.Empty.
            var match = Regex.Match(text ?? string.Empty, @"(?<w>\d{3,5})\s*[xX×*]\s*(?<h>\d{3,5})");
            return match.Success
                ? new System.Drawing.Size(int.Parse(match.Groups["w"].Value), int.Parse(match.Groups["h"].Value))
                : System.Drawing.Size.Empty;
        }

        /// <summary>
        /// 用显示器能力里该 VCP 的可选值填下拉框，并选中显示器当前值；不支持时禁用。
        /// </summary>
        private void BindComboByVcp(Label label, ReComboBox combo, int vcpCode, string modelName)
        {
            // A missing capability record, or one with no options, greys out the row and leaves
            // its list as it was.
            var vcpOption = AppState.MonitorAbility?.GetVcp(vcpCode);
            if (vcpOption == null || vcpOption.Options == null || vcpOption.Options.Count == 0)
            {
                Tools.SetControlToDisabledStyle(label, combo);
                return;
            }
            Tools.SetControlToEnabledStyle(label, combo);

            // Each option is shown by its mapping key, or otherwise as 未知 plus two hex digits,
            // e.g. an unmapped 0x11 shows 未知(11).
            List<string> displayItems = vcpOption.Options
                .Select(opt =>
                {
                    string key = Tools.UnifiedMappingHelper.GetKey(modelName, opt);
                    return !string.IsNullOrEmpty(key) ? key : $"未知({opt:X2})";
                })
                .ToList();
            if (vcpCode == AspectRatioVcp && !_oneToOneAvailable)
            {
                // Remove drops only the first "1:1" entry.
                displayItems.Remove("1:1");
            }
            combo.Items = displayItems.ToArray();

            int value = GartetroSdk.GetVcpValue(monitorId, vcpCode);
            int index = displayItems.IndexOf(Tools.UnifiedMappingHelper.GetKey(modelName, value));
            // A current value that is not in the list, including a 1:1 value just removed, selects
            // the first item instead.
            combo.SelectedIndex = index >= 0 ? index : 0;
        }

        /// <summary>
        /// 释放控件资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// Fixed layout: three rows 75px apart, each with a title at x=18 and a list at x=1005,
        /// split by two 1px lines.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            reComboBox1 = new ReComboBox();
            reComboBox2 = new ReComboBox();
            reComboBox3 = new ReComboBox();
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
            label3.Size = new System.Drawing.Size(65, 19);
            label3.TabIndex = 3;
            label3.Text = "图像比例";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.BackColor = System.Drawing.Color.Transparent;
            label4.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(18, 103);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(51, 19);
            label4.TabIndex = 4;
            label4.Text = "信号源";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(18, 178);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(37, 19);
            label5.TabIndex = 5;
            label5.Text = "语言";
            // 
            // reComboBox1
            // 
            reComboBox1.BackColor = System.Drawing.Color.Transparent;
            reComboBox1.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
            reComboBox1.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
            reComboBox1.IsTextMode = false;
            reComboBox1.LabelFont = new System.Drawing.Font("思源黑体 CN Medium", 10F);
            reComboBox1.Location = new System.Drawing.Point(1005, 15);
            reComboBox1.Name = "reComboBox1";
            reComboBox1.SelectedFont = new System.Drawing.Font("思源黑体 CN Medium", 12F);
            reComboBox1.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
            reComboBox1.Size = new System.Drawing.Size(220, 45);
            reComboBox1.SkewAngle = -1F;
            reComboBox1.TabIndex = 6;
            reComboBox1.TextColor = System.Drawing.Color.White;
            reComboBox1.SelectedIndexChanged += reComboBox1_SelectedIndexChanged;
            // 
            // reComboBox2
            // 
            reComboBox2.BackColor = System.Drawing.Color.Transparent;
            reComboBox2.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
            reComboBox2.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
            reComboBox2.IsTextMode = false;
            reComboBox2.LabelFont = new System.Drawing.Font("思源黑体 CN Medium", 10F);
            reComboBox2.Location = new System.Drawing.Point(1005, 90);
            reComboBox2.Name = "reComboBox2";
            reComboBox2.SelectedFont = new System.Drawing.Font("思源黑体 CN Medium", 12F);
            reComboBox2.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
            reComboBox2.Size = new System.Drawing.Size(220, 45);
            reComboBox2.SkewAngle = -1F;
            reComboBox2.TabIndex = 7;
            reComboBox2.TextColor = System.Drawing.Color.White;
            reComboBox2.SelectedIndexChanged += reComboBox2_SelectedIndexChanged;
            // 
            // reComboBox3
            // 
            reComboBox3.BackColor = System.Drawing.Color.Transparent;
            reComboBox3.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
            reComboBox3.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
            reComboBox3.IsTextMode = false;
            reComboBox3.LabelFont = new System.Drawing.Font("思源黑体 CN Medium", 10F);
            reComboBox3.Location = new System.Drawing.Point(1005, 165);
            reComboBox3.Name = "reComboBox3";
            reComboBox3.SelectedFont = new System.Drawing.Font("思源黑体 CN Medium", 12F);
            reComboBox3.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
            reComboBox3.Size = new System.Drawing.Size(220, 45);
            reComboBox3.SkewAngle = -1F;
            reComboBox3.TabIndex = 8;
            reComboBox3.TextColor = System.Drawing.Color.White;
            reComboBox3.SelectedIndexChanged += reComboBox3_SelectedIndexChanged;
            // 
            // QiTaSet
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(30, 166, 166, 166);
            Controls.Add(reComboBox3);
            Controls.Add(reComboBox2);
            Controls.Add(reComboBox1);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "QiTaSet";
            Size = new System.Drawing.Size(1259, 230);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
