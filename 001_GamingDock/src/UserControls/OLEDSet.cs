/*
 * Shows OLED monitor settings: four on/off VCP features plus a pixel-cleanup drop-down on VCP
 * 0x3F. The constructor builds the rows and then reads the monitor once through
 * RefreshFromDeviceAsync, keeping the result as InitialLoadTask; later re-reads also go through
 * that method. RefreshMonitorStatus raises _isInitializing while it updates the UI, so selection
 * changes it causes are not written back. Only user clicks and selections call
 * GartetroSdk.SetVcpValue for the monitor from Tools.GetmonitorId.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;

// ============================================================================
// 文件：OLEDSet.cs
// 说明：
//      OLED 设置控件（主窗体在显示器能力含 0x4E/0x4F/0x3D/0x3E/0x3F 之一时才打开）
//      1. 开关项：开为 0x01、关为 0x02（与 GartetroSdk 各 …Enabled 的写法一致）；
//      2. 像素清洁：下拉项取自显示器能力中 0x3F 的可选值，按 PixelCleanupModel 显示；
//      3. 显示器没有的项置灰；刷新时只更新界面，不下发，用户操作时才下发。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// OLED 设置控件。
    /// </summary>
    public class OLEDSet : UserControl
    {
        /// <summary>
        /// 开关项：VCP 码与名称。
        /// </summary>
        private static readonly (int Code, string Name)[] KaiGuanXiang =
        {
            (0x4E, "像素位移"),
            (0x4F, "屏幕保护"),
            (0x3D, "任务栏检测"),
            (0x3E, "边框检测")
        };

        /// <summary>
        /// 像素清洁（PixelCleanupModel：关闭/四小时/八小时/十二小时）。
        /// </summary>
        private const int PixelCleanupVcp = 0x3F;

        /// <summary>
        /// UI刷新中标志,防止SelectedIndexChanged触发下发。
        /// </summary>
        bool _isInitializing = false;

        /// <summary>
        /// The DPI scale factor stays 1 until the first handle creation computes it.
        /// </summary>
        private float scale = 1;

        /// <summary>
        /// This flag limits the font adjustment to the first HandleCreated event, because a handle
        /// can be recreated and would otherwise shrink the fonts again.
        /// </summary>
        private bool isfirst = true;

        /// <summary>
        /// 各项名称（最后一个是像素清洁）
        /// </summary>
        private readonly List<Label> labels = new List<Label>();

        /// <summary>
        /// 开关项的开关，与 KaiGuanXiang 一一对应
        /// </summary>
        private readonly List<OpenClose> openCloses = new List<OpenClose>();

        /// <summary>
        /// 像素清洁
        /// </summary>
        private ReComboBox reComboBox1;

        /// <summary>
        /// 页面创建时的首次读取（主窗体切页时等待它）。
        /// </summary>
        public Task InitialLoadTask { get; }

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public OLEDSet()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();

            // 句柄创建完成后计算DPI缩放并初始化字体
            this.HandleCreated += (s, e) =>
            {
                if (isfirst)
                {
                    using (Graphics graphics = this.CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(graphics);
                    }

                    // A single font is shared by all labels, sized from the first label divided by
                    // the DPI scale; for example, 10.5 at a scale of 1.25 gives 8.4.
                    Font font = FontManager.CreateRegular(labels[0].Font.Size / scale, FontStyle.Regular);
                    foreach (Label label in labels)
                    {
                        label.Font = font;
                    }

                    isfirst = false;
                }
            };

            // The device is read synchronously here, before any handle exists.
            InitialLoadTask = RefreshFromDeviceAsync();
        }

        /// <summary>
        /// 开关点击：此时 IsOpen 仍是点击前的状态。
        /// </summary>
        private void openClose_Click(object sender, EventArgs e)
        {
            var openClose = (OpenClose)sender;
            // IsOpen is still the pre-click state: a switch that was on writes 0x02 (off), and one
            // that was off writes 0x01 (on). Tag holds the VCP code assigned when the row was
            // built.
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), (int)openClose.Tag, openClose.IsOpen ? 0x02 : 0x01));
        }

        /// <summary>
        /// 像素清洁下拉选择变化。
        /// </summary>
        private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selections set by RefreshMonitorStatus return here, so refreshing never writes to
            // the monitor.
            if (_isInitializing)
            {
                return;
            }
            // The displayed text is mapped back to its VCP value through the same
            // PixelCleanupModel mapping that produced the item texts.
            int value = Tools.UnifiedMappingHelper.GetValue("PixelCleanupModel", reComboBox1.SelectedText);
            GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(Tools.GetmonitorId(), PixelCleanupVcp, value));
        }

        /// <summary>
        /// 从显示器刷新各项状态，只更新UI,不触发下发。
        /// </summary>
        private void RefreshMonitorStatus()
        {
            // Exceptions are caught below, so execution reaches the reset at the end.
            _isInitializing = true;
            try
            {
                string monitorId = Tools.GetmonitorId();
                for (int i = 0; i < KaiGuanXiang.Length; i++)
                {
                    // An unsupported feature is shown off and greyed, and the monitor is not
                    // queried for it.
                    if (!VCPUtil.IsSettingSupported(KaiGuanXiang[i].Code))
                    {
                        openCloses[i].IsOpen = false;
                        Tools.SetControlToDisabledStyle(labels[i], openCloses[i]);
                        continue;
                    }
                    Tools.SetControlToEnabledStyle(labels[i], openCloses[i]);
                    // Only 0x01 counts as on; any other reading, such as 0x02 or 0, shows the
                    // switch as off.
                    openCloses[i].IsOpen = GartetroSdk.GetVcpValue(monitorId, KaiGuanXiang[i].Code) == 0x01;
                }

                // 像素清洁：下拉项来自显示器能力
                var option = AppState.MonitorAbility?.GetVcp(PixelCleanupVcp);
                // When there is no ability data or no options, the drop-down is greyed and its
                // existing items are left unchanged.
                if (option == null || option.Options.Count == 0)
                {
                    // labels[4], the entry after the four switch labels, is the pixel-cleanup
                    // label.
                    Tools.SetControlToDisabledStyle(labels[KaiGuanXiang.Length], reComboBox1);
                }
                else
                {
                    Tools.SetControlToEnabledStyle(labels[KaiGuanXiang.Length], reComboBox1);
                    reComboBox1.Items = option.Options
                        .Select(opt =>
                        {
                            string key = Tools.UnifiedMappingHelper.GetKey("PixelCleanupModel", opt);
                            // An option with no mapping is shown in hex; for example, a value of 5
                            // displays as 未知(05).
                            return string.IsNullOrEmpty(key) ? $"未知({opt:X2})" : key;
                        })
                        .ToArray();
                    string current = Tools.UnifiedMappingHelper.GetKey("PixelCleanupModel", GartetroSdk.GetVcpValue(monitorId, PixelCleanupVcp));
                    // If the current value has no mapping, the previous selection is kept.
                    if (!string.IsNullOrEmpty(current))
                    {
                        reComboBox1.SelectedText = current;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("[OLED设置刷新异常] " + ex.Message);
            }
            _isInitializing = false;
        }

        /// <summary>
        /// 主窗体调用的统一刷新方法（显示器切换、托盘恢复后）。
        /// </summary>
        public Task RefreshFromDeviceAsync()
        {
            // This runs synchronously on the caller's thread and returns an already completed
            // task, so InitialLoadTask is finished when the constructor returns.
            RefreshMonitorStatus();
            return Task.CompletedTask;
        }

        /// <summary>
        /// 初始化页面控件：每项一行（名称在左，开关或下拉框在右），行间分隔线。
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            int count = KaiGuanXiang.Length + 1;
            for (int i = 0; i < count; i++)
            {
                int y = 22 + i * 67;
                var label = new Label
                {
                    AutoSize = true,
                    BackColor = Color.Transparent,
                    Font = new Font("思源黑体 CN Regular", 10.5F),
                    ForeColor = Color.White,
                    Location = new Point(18, y),
                    Name = "label" + (i + 1),
                    Text = i < KaiGuanXiang.Length ? KaiGuanXiang[i].Name : "像素清洁"
                };
                labels.Add(label);
                Controls.Add(label);
                if (i < KaiGuanXiang.Length)
                {
                    var openClose = new OpenClose
                    {
                        BackColor = Color.Transparent,
                        BorderRadius = 10,
                        Location = new Point(1170, y),
                        Name = "openClose" + (i + 1),
                        Size = new Size(55, 23),
                        Tag = KaiGuanXiang[i].Code
                    };
                    openClose.Click += openClose_Click;
                    openCloses.Add(openClose);
                    Controls.Add(openClose);
                }
                if (i < count - 1)
                {
                    Controls.Add(new Label
                    {
                        BackColor = Color.FromArgb(57, 57, 57),
                        Location = new Point(18, y + 45),
                        Size = new Size(1220, 1)
                    });
                }
            }

            reComboBox1 = new ReComboBox
            {
                BackColor = Color.Transparent,
                BackgroundColor = Color.FromArgb(16, 16, 16),
                BorderColor = Color.FromArgb(59, 59, 59),
                BorderWidth = 1F,
                CornerRadius = 1,
                DropdownHeight = 170,
                IsAutoDropDown = true,
                LabelFont = new Font("思源黑体 CN Medium", 10F),
                Location = new Point(1005, labels[count - 1].Top - 12),
                Name = "reComboBox1",
                SelectedFont = new Font("思源黑体 CN Medium", 12F),
                SeparatorColor = Color.FromArgb(80, 80, 80),
                Size = new Size(220, 45),
                SkewAngle = -1F,
                TextColor = Color.White
            };
            reComboBox1.SelectedIndexChanged += reComboBox1_SelectedIndexChanged;
            Controls.Add(reComboBox1);

            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(30, 166, 166, 166);
            Name = "OLEDSet";
            Size = new Size(1259, 22 + count * 67);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
