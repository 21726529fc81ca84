/*
 * A borderless loading form with two display modes chosen by the constructor. In text mode, a 200
 * ms timer appends dots to a caption and resets it to the prompt after a few ticks. In spinner
 * mode, a 16 ms timer advances an angle and repaints. Each repaint draws a darkened background
 * snapshot, if one was given, and then a spinner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MilaZa.Core;
using Timer = System.Windows.Forms.Timer;

namespace MilaZa
{
    public class Loading : Form
    {
        private int loadingAngle;
        private bool useSpinnerStyle;
        private Image backgroundSnapshot;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Timer timer1;
        public Loading(string _tishi = "系统正在初始化.", bool loginStyle = false, Image snapshot = null)
        {
            SetStyle(
                ControlStyles.ResizeRedraw |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.UserPaint,
                true);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            InitializeComponent();
            // The Load handler copies this prompt into the label, so the first text shown is the
            // prompt and not the designer default.
            this.tishi = _tishi;
            AppIconHelper.ApplyTo(this);
            if (loginStyle)
            {
                useSpinnerStyle = true;
                backgroundSnapshot = snapshot;
                timer1.Interval = 16;
                this.ClientSize = new Size(
                    400,545
                );
                this.BackColor = Color.FromArgb(25,25,25);
                this.ShowInTaskbar = true;
                label1.Visible = false;
                // In spinner mode the form takes ownership of the snapshot and disposes it when it
                // closes.
                this.FormClosed += (s, e) =>
                {
                    backgroundSnapshot?.Dispose();
                };
            }
        }

        private int dian=1;
        private string tishi = "系统正在初始化.";
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (useSpinnerStyle)
            {
                // Each tick adds 8 degrees, so one full turn takes 45 ticks, about 720 ms at 16 ms
                // per tick.
                loadingAngle = (loadingAngle + 8) % 360;
                this.Invalidate();
                return;
            }
            this.label1.Text += ".";
            dian++;
            // The default prompt ends in one dot, so the caption grows to 2, 3 and 4 dots. On the
            // fourth tick the fifth dot is replaced by the prompt in the same tick, so it never
            // shows.
            if (dian > 4)
            {
                dian = 1;
                this.label1.Text = tishi;
            }
        }

        private void Loading_Load(object sender, EventArgs e)
        {
            this.label1.Text = this.tishi;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!useSpinnerStyle)
                return;
            if (backgroundSnapshot != null)
            {
                e.Graphics.DrawImage(backgroundSnapshot, ClientRectangle);
                // Alpha 82 of 255 lays black over the snapshot at about one third opacity.
                using (var overlay = new SolidBrush(Color.FromArgb(82, 0, 0, 0)))
                    e.Graphics.FillRectangle(overlay, ClientRectangle);
            }

            LoadingSpinnerPainter.Draw(
                e.Graphics,
                ClientSize.Width / 2,
                ClientSize.Height / 2 - ScaleValue(10),
                loadingAngle,
                e.Graphics.GetDPIScaleFactor() // Mono 的 WinForms 没有 DeviceDpi
            );
        }

        private int ScaleValue(int value)
        {
            using var g = CreateGraphics();
            return (int)Math.Round(value * g.GetDPIScaleFactor());
        }

        protected override void Dispose(bool disposing)
        {
            // The timer was created inside components, so disposing it here also stops the ticks.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Loading));
            this.label1 = new Label();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(35, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(95, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "系统正在初始化.";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // Loading
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(30, 30, 30);
            this.ClientSize = new Size(346, 82);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "Loading";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Gaming Dock";
            this.Load += new EventHandler(this.Loading_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
