/*
 * Builds a software-settings page in code, row by row. Its startup switch is backed by the Run
 * entry through AutoStartHelper, and its timed-power rows are backed by PowerConfigService. Each
 * timed-power change loads the whole config, applies one field, saves it and passes it to the
 * running PowerEngine. LoadConfig writes the saved state into the controls with _isInitializing
 * set, so the change events it raises save nothing. A one-second timer runs only while the page
 * has a parent; it shows the remaining countdown times and reloads the controls when the engine
 * has no countdown for a list that still shows a duration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;

// ============================================================================
// 文件：RuanJianSet.cs
// 说明：
//      软件设置控件（顶部齿轮进入）
//      1. 开机自启：AutoStartHelper 写入/删除 Run 项（启动参数 reboot）；
//      2. 定时任务：休眠倒计时、关机倒计时、定时关机及生效日期，存入 power.json（PowerConfigService），
//         并交给程序的 PowerTaskEngine 执行；倒计时执行后引擎自动清零配置。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// 软件设置控件。
    /// </summary>
    public class RuanJianSet : UserControl
    {
        /// <summary>
        /// 界面刷新中标志,防止选择事件保存配置。
        /// </summary>
        bool _isInitializing = false;

        /// <summary>
        /// DPI factor that the first title's font size is divided by, e.g. 10.5 / 1.25 = 8.4.
        /// </summary>
        private float scale = 1;

        /// <summary>
        /// Keeps the HandleCreated font setup to a single run across handle recreation.
        /// </summary>
        private bool isfirst = true;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Row titles collected by HangBiaoTi; the font setup reads labels[0], which
        /// InitializeComponent fills before any handle exists.
        /// </summary>
        private readonly List<Label> labels = new List<Label>();

        /// <summary>
        /// 开机自启
        /// </summary>
        private OpenClose openClose1;

        /// <summary>
        /// 定时任务总开关
        /// </summary>
        private OpenClose openClose2;

        /// <summary>
        /// 定时关机
        /// </summary>
        private OpenClose openClose3;

        /// <summary>
        /// 休眠倒计时 / 关机倒计时
        /// </summary>
        private ReComboBox reComboBox1;

        /// <summary>
        /// Shutdown countdown; it shares the minute list with reComboBox1, where index 0 is 关闭.
        /// </summary>
        private ReComboBox reComboBox2;

        /// <summary>
        /// 关机时间：时 / 分
        /// </summary>
        private ReComboBox reComboBox3;

        /// <summary>
        /// Minute of the fixed shutdown time, 00–59, paired with the hour list reComboBox3 (00–23).
        /// </summary>
        private ReComboBox reComboBox4;

        /// <summary>
        /// 休眠 / 关机剩余时间
        /// </summary>
        private Label label8;

        /// <summary>
        /// Remaining shutdown countdown; blank when the engine reports none.
        /// </summary>
        private Label label9;

        /// <summary>
        /// 生效日期（周一到周日）
        /// </summary>
        private readonly List<CheckBox> checkBoxes = new List<CheckBox>();

        /// <summary>
        /// 每秒刷新剩余时间
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public RuanJianSet()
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

                    // One font instance is derived from the first title and assigned to every row
                    // title.
                    Font font = FontManager.CreateRegular(labels[0].Font.Size / scale, FontStyle.Regular);
                    foreach (Label label in labels)
                    {
                        label.Font = font;
                    }

                    isfirst = false;
                }
            };

            // 页面在主窗体上时才刷新剩余时间
            this.ParentChanged += (s, e) => timer1.Enabled = Parent != null;

            // Startup state is read from the Run entry, not from power.json, and LoadConfig does
            // not touch this switch.
            openClose1.IsOpen = AutoStartHelper.IsEnabled();
            LoadConfig();
        }

        /// <summary>
        /// 按 power.json 显示定时任务设置（只更新界面，不保存）。
        /// </summary>
        private void LoadConfig()
        {
            // Set so that the change events raised by the assignments below return without saving.
            _isInitializing = true;
            PowerConfig config = PowerConfigService.Load();
            openClose2.IsOpen = config.Enabled;
            // 0 shows 关闭 and any positive value shows the same text as the list items, e.g. 30
            // gives 30分钟.
            reComboBox1.SelectedText = FenZhongText(config.SleepCountdownMinutes);
            reComboBox2.SelectedText = FenZhongText(config.ShutdownCountdownMinutes);
            openClose3.IsOpen = config.EnableFixedShutdownTime;
            reComboBox3.SelectedText = config.ShutdownHour.ToString("00");
            reComboBox4.SelectedText = config.ShutdownMinute.ToString("00");
            foreach (CheckBox checkBox in checkBoxes)
            {
                // Tags are (i+1)%7 for 周一…周日, so Monday is 1 and 周日 is DayOfWeek.Sunday (0);
                // matching is by day, not by position.
                checkBox.Checked = config.EnableDays.Contains((DayOfWeek)checkBox.Tag);
            }
            _isInitializing = false;
        }

        private static string FenZhongText(int minutes) => minutes > 0 ? $"{minutes}分钟" : "关闭";

        /// <summary>
        /// Takes the first run of digits, so "90分钟" gives 90, while "关闭" gives an empty match and
        /// TryParse falls back to 0.
        /// </summary>
        private static int FenZhong(string text) => int.TryParse(Regex.Match(text, @"\d+").Value, out int minutes) ? minutes : 0;

        /// <summary>
        /// 修改一项定时任务设置：保存 power.json 并让引擎按新配置重新开始。
        /// </summary>
        private void SavePowerConfig(Action<PowerConfig> change)
        {
            if (_isInitializing)
            {
                return;
            }
            // The config is reloaded from disk each time, so only the field set by change differs
            // from the saved file; the engine then receives that same object.
            PowerConfig config = PowerConfigService.Load();
            change(config);
            PowerConfigService.Save(config);
            Program.ApiContext.PowerEngine.Reload(config);
            LogHelper.Info($"定时任务已保存：开关={config.Enabled}，休眠={config.SleepCountdownMinutes}分钟，关机={config.ShutdownCountdownMinutes}分钟，" +
                $"定时关机={config.EnableFixedShutdownTime} {config.ShutdownHour:00}:{config.ShutdownMinute:00}，生效日期={string.Join(",", config.EnableDays)}");
        }

        /// <summary>
        /// 开机自启开关点击（此时 IsOpen 仍是点击前的状态）。
        /// </summary>
        private void openClose1_Click(object sender, EventArgs e)
        {
            // Open before the click means the user is switching startup off, so the Run entry is
            // removed; closed means it is added.
            if (openClose1.IsOpen)
            {
                AutoStartHelper.Disable();
            }
            else
            {
                AutoStartHelper.Enable();
            }
        }

        private void openClose2_Click(object sender, EventArgs e)
        {
            // The switch is flipped first, and the lambda reads the new state when SavePowerConfig
            // runs it.
            openClose2.IsOpen = !openClose2.IsOpen;
            SavePowerConfig(c => c.Enabled = openClose2.IsOpen);
        }

        private void openClose3_Click(object sender, EventArgs e)
        {
            openClose3.IsOpen = !openClose3.IsOpen;
            SavePowerConfig(c => c.EnableFixedShutdownTime = openClose3.IsOpen);
        }

        /// <summary>
        /// 休眠倒计时：选“关闭”即取消倒计时。
        /// </summary>
        private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing)
            {
                return;
            }
            // 关闭 gives 0, which cancels the running sleep countdown but saves nothing, so the
            // stored minutes stay as they were.
            int minutes = FenZhong(reComboBox1.SelectedText);
            if (minutes == 0)
            {
                Program.ApiContext.PowerEngine.CancelSleep();
                return;
            }
            SavePowerConfig(c => c.SleepCountdownMinutes = minutes);
        }

        /// <summary>
        /// 关机倒计时：选“关闭”即取消倒计时。
        /// </summary>
        private void reComboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isInitializing)
            {
                return;
            }
            // Same as the sleep list: 关闭 cancels the countdown without saving.
            int minutes = FenZhong(reComboBox2.SelectedText);
            if (minutes == 0)
            {
                Program.ApiContext.PowerEngine.CancelShutdown();
                return;
            }
            SavePowerConfig(c => c.ShutdownCountdownMinutes = minutes);
        }

        private void reComboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The parse sits inside the lambda, so it runs only after SavePowerConfig's
            // _isInitializing check; items are two-digit strings, so it gives 0–23.
            SavePowerConfig(c => c.ShutdownHour = int.Parse(reComboBox3.SelectedText));
        }

        private void reComboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {
            SavePowerConfig(c => c.ShutdownMinute = int.Parse(reComboBox4.SelectedText));
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilds the full day list from every box on each change, in 周一-to-周日 order.
            SavePowerConfig(c => c.EnableDays = checkBoxes.Where(x => x.Checked).Select(x => (DayOfWeek)x.Tag).ToList());
        }

        /// <summary>
        /// 显示剩余时间；倒计时执行后引擎已把配置清零并保存，下拉框随之显示“关闭”。
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            PowerTaskEngine engine = Program.ApiContext.PowerEngine;
            // A null remaining time clears the label; otherwise e.g. 90 minutes shows 剩余 01:30:00.
            // The hh part omits days, which is enough for the 120-minute maximum.
            label8.Text = engine.SleepRemaining is TimeSpan sleep ? "剩余 " + sleep.ToString(@"hh\:mm\:ss") : "";
            label9.Text = engine.ShutdownRemaining is TimeSpan shutdown ? "剩余 " + shutdown.ToString(@"hh\:mm\:ss") : "";
            // A list that still shows a duration while the engine runs no such countdown causes a
            // reload from power.json on every tick until the two agree.
            if ((engine.SleepRemaining == null && reComboBox1.SelectedIndex > 0) || (engine.ShutdownRemaining == null && reComboBox2.SelectedIndex > 0))
            {
                LoadConfig();
            }
        }

        /// <summary>
        /// 释放控件资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns timer1, so disposing it also releases the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// 新建一行的名称（每行高 67，行间分隔线）。
        /// </summary>
        private int HangBiaoTi(int row, string text)
        {
            // Row n starts at 22 + 67n, e.g. row 3 at 223; every row after the first gets a 1px
            // separator at y = 67n, 22px above its title.
            int y = 22 + row * 67;
            var label = new Label
            {
                AutoSize = true,
                BackColor = Color.Transparent,
                Font = new Font("思源黑体 CN Regular", 10.5F),
                ForeColor = Color.White,
                Location = new Point(18, y),
                Text = text
            };
            labels.Add(label);
            Controls.Add(label);
            if (row > 0)
            {
                Controls.Add(new Label { BackColor = Color.FromArgb(57, 57, 57), Location = new Point(18, y - 22), Size = new Size(1220, 1) });
            }
            // Callers use the returned y to place the row's switch, list or remaining-time label.
            return y;
        }

        /// <summary>
        /// Switch at the right edge on the row's y; the click handler is attached before the switch
        /// is added.
        /// </summary>
        private OpenClose XinKaiGuan(string name, int y, EventHandler click)
        {
            var openClose = new OpenClose
            {
                BackColor = Color.Transparent,
                BorderRadius = 10,
                Location = new Point(1170, y),
                Name = name,
                Size = new Size(55, 23)
            };
            openClose.Click += click;
            Controls.Add(openClose);
            return openClose;
        }

        /// <summary>
        /// Shared styling for every list on this page; callers pass the items, position, width and
        /// change handler.
        /// </summary>
        private ReComboBox XinXiaLa(string name, string[] items, Point location, int width, EventHandler changed)
        {
            var comboBox = new ReComboBox
            {
                BackColor = Color.Transparent,
                BackgroundColor = Color.FromArgb(16, 16, 16),
                BorderColor = Color.FromArgb(59, 59, 59),
                BorderWidth = 1F,
                CornerRadius = 1,
                DropdownHeight = 170,
                IsAutoDropDown = true,
                Items = items,
                LabelFont = new Font("思源黑体 CN Medium", 10F),
                Location = location,
                Name = name,
                SelectedFont = new Font("思源黑体 CN Medium", 12F),
                SeparatorColor = Color.FromArgb(80, 80, 80),
                Size = new Size(width, 45),
                SkewAngle = -1F,
                TextColor = Color.White
            };
            comboBox.SelectedIndexChanged += changed;
            Controls.Add(comboBox);
            return comboBox;
        }

        /// <summary>
        /// Grey remaining-time label placed left of the list on the same row.
        /// </summary>
        private Label XinShengYu(int y)
        {
            var label = new Label { BackColor = Color.Transparent, ForeColor = Color.FromArgb(184, 184, 184), Location = new Point(820, y), Size = new Size(170, 20) };
            Controls.Add(label);
            return label;
        }

        /// <summary>
        /// 初始化软件设置页面的界面控件。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();
            string[] fenZhong = { "关闭", "1分钟", "5分钟", "10分钟", "15分钟", "30分钟", "60分钟", "90分钟", "120分钟" };

            openClose1 = XinKaiGuan("openClose1", HangBiaoTi(0, "开机自启"), openClose1_Click);
            openClose2 = XinKaiGuan("openClose2", HangBiaoTi(1, "定时任务"), openClose2_Click);
            int y = HangBiaoTi(2, "休眠倒计时");
            reComboBox1 = XinXiaLa("reComboBox1", fenZhong, new Point(1005, y - 12), 220, reComboBox1_SelectedIndexChanged);
            label8 = XinShengYu(y);
            y = HangBiaoTi(3, "关机倒计时");
            reComboBox2 = XinXiaLa("reComboBox2", fenZhong, new Point(1005, y - 12), 220, reComboBox2_SelectedIndexChanged);
            label9 = XinShengYu(y);
            openClose3 = XinKaiGuan("openClose3", HangBiaoTi(4, "定时关机"), openClose3_Click);
            y = HangBiaoTi(5, "关机时间");
            reComboBox3 = XinXiaLa("reComboBox3", Enumerable.Range(0, 24).Select(h => h.ToString("00")).ToArray(), new Point(1005, y - 12), 105, reComboBox3_SelectedIndexChanged);
            reComboBox4 = XinXiaLa("reComboBox4", Enumerable.Range(0, 60).Select(m => m.ToString("00")).ToArray(), new Point(1120, y - 12), 105, reComboBox4_SelectedIndexChanged);
            y = HangBiaoTi(6, "生效日期");
            string[] zhou = { "周一", "周二", "周三", "周四", "周五", "周六", "周日" };
            for (int i = 0; i < zhou.Length; i++)
            {
                var checkBox = new CheckBox
                {
                    AutoSize = true,
                    BackColor = Color.Transparent,
                    ForeColor = Color.White,
                    Location = new Point(720 + i * 72, y - 2),
                    Tag = (DayOfWeek)((i + 1) % 7),
                    Text = zhou[i]
                };
                checkBox.CheckedChanged += checkBox_CheckedChanged;
                checkBoxes.Add(checkBox);
                Controls.Add(checkBox);
            }

            timer1 = new System.Windows.Forms.Timer(components) { Interval = 1000 };
            timer1.Tick += timer1_Tick;

            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(30, 166, 166, 166);
            Name = "RuanJianSet";
            Size = new Size(1259, 22 + 7 * 67);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
