/*
 * Shows a header strip of three tab buttons, each switching a settings page hosted beside this
 * control in its parent. Each click handler goes through ShowSubPageWithLoadingAsync: a loading
 * form opens, the clicked button is marked selected, and one page is shown while the other two are
 * hidden. The PIP and KVM tabs then ask their page to refresh from the device, and the PIP tab
 * also asks the main form for an extend-mode prompt. The loading form closes afterwards, even on
 * failure.
 */
using MilaZa.Controls;
using MilaZa.Core;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MilaZa.UserControls
{
    public class ZhuoMianFenQuHead : UserControl
    {
        private System.ComponentModel.IContainer components;
        private TiButton tiButton2;
        private TiButton tiButton1;
        private PictureBox pictureBox3;
        private TiButton tiButton3;

        public ZhuoMianFenQuHead()
        {
            this.AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
        }

        /// <summary>
        /// Selects the ZhuoMianFenQuSet tab. No refresh callback is passed, so only the 50 ms pause
        /// runs before the loading form closes.
        /// </summary>
        private async void tiButton2_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(() =>
            {
                tiButton2.IsSelectesd = true;
                tiButton1.IsSelectesd = false;
                tiButton3.IsSelectesd = false;
                pipshezhi(false);
                kvmshezhi(false);
                zhuomianfenqushezhi(true);
            });
        }

        /// <summary>
        /// Shows or hides the ZhuoMianFenQuSet page by name, searching the parent and all its
        /// descendants. With true, the first call creates the page at (270, 198) and adds it to the
        /// parent. Later calls reuse the first match, making it visible and bringing it to front.
        /// With false, the page is hidden only if it exists. Parent is dereferenced unchecked, so
        /// the control must already be attached.
        /// </summary>
        private void zhuomianfenqushezhi(bool status)
        {
            if (status)
            {
                Control[] controls = this.Parent.Controls.Find("ZhuoMianFenQuSet", true);
                if (controls.Length == 0)
                {
                    // The Name set here is the key every later Find relies on. If two controls
                    // share it, only controls[0] is ever touched.
                    ZhuoMianFenQuSet zhuoMianFenQuSet = new ZhuoMianFenQuSet
                    {
                        Name = "ZhuoMianFenQuSet",
                        Location = new System.Drawing.Point(270, 198)
                    };
                    this.Parent.Controls.Add(zhuoMianFenQuSet);
                }
                else
                {
                    controls[0].Visible = true;
                    controls[0].BringToFront();
                }
            }
            else
            {
                Control[] controls = this.Parent.Controls.Find("ZhuoMianFenQuSet", true);
                if (controls.Length > 0)
                {
                    controls[0].Visible = false;
                }
            }
        }

        /// <summary>
        /// Same create-once, show or hide pattern as zhuomianfenqushezhi, keyed on the name
        /// "PipSet".
        /// </summary>
        private void pipshezhi(bool status)
        {
            if (status)
            {
                Control[] controls = this.Parent.Controls.Find("PipSet", true);
                if (controls.Length == 0)
                {
                    PipSet pipSet = new PipSet
                    {
                        Name = "PipSet",
                        Location = new System.Drawing.Point(270, 198)
                    };
                    this.Parent.Controls.Add(pipSet);
                }
                else
                {
                    controls[0].Visible = true;
                    controls[0].BringToFront();
                }
            }
            else
            {
                Control[] controls = this.Parent.Controls.Find("PipSet", true);
                if (controls.Length > 0)
                {
                    controls[0].Visible = false;
                }
            }
        }

        /// <summary>
        /// Selects the PIP/PBP tab. The refresh runs after showPage, so the page found below is the
        /// one just created or revealed.
        /// </summary>
        private async void tiButton1_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(() =>
            {
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = true;
                tiButton3.IsSelectesd = false;
                pipshezhi(true);
                kvmshezhi(false);
                zhuomianfenqushezhi(false);
            }, async () =>
            {
                // If Parent is null, the empty array makes the pattern match fail, and the device
                // refresh is skipped instead of throwing.
                Control[] found = this.Parent?.Controls.Find("PipSet", true) ?? Array.Empty<Control>();
                if (found.FirstOrDefault() is PipSet pipSet)
                {
                    await pipSet.RefreshFromDeviceAsync();
                }

                // FindForm can return null or another form type. The extend-mode prompt runs only
                // when hosted in GARTETROMain, with this handler's name passed as the caller
                // label.
                if (this.FindForm() is GARTETROMain main)
                {
                    await main.PromptExtendModeForSpecificFeatureAsync("桌面分区-PIP/PBP", nameof(ZhuoMianFenQuHead) + "." + nameof(tiButton1_Click));
                }
            });
        }

        /// <summary>
        /// Same pattern again, keyed on "KvmSet".
        /// </summary>
        private void kvmshezhi(bool status)
        {
            if (status)
            {
                Control[] controls = this.Parent.Controls.Find("KvmSet", true);
                if (controls.Length == 0)
                {
                    KvmSet kvmSet = new KvmSet
                    {
                        Name = "KvmSet",
                        Location = new System.Drawing.Point(270, 198)
                    };
                    this.Parent.Controls.Add(kvmSet);
                }
                else
                {
                    controls[0].Visible = true;
                    controls[0].BringToFront();
                }
            }
            else
            {
                Control[] controls = this.Parent.Controls.Find("KvmSet", true);
                if (controls.Length > 0)
                {
                    controls[0].Visible = false;
                }
            }
        }

        /// <summary>
        /// Selects the KVM tab, then refreshes the KvmSet page from the device. There is no
        /// extend-mode prompt here, unlike the PIP tab.
        /// </summary>
        private async void tiButton3_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(() =>
            {
                tiButton3.IsSelectesd = true;
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = false;
                pipshezhi(false);
                kvmshezhi(true);
                zhuomianfenqushezhi(false);
            }, async () =>
            {
                Control[] found = this.Parent?.Controls.Find("KvmSet", true) ?? Array.Empty<Control>();
                if (found.FirstOrDefault() is KvmSet kvmSet)
                {
                    await kvmSet.RefreshFromDeviceAsync();
                }
            });
        }

        /// <summary>
        /// Runs the visibility switch synchronously, awaits a short delay, then awaits the optional
        /// refresh. Both steps run while the loading form is shown.
        /// </summary>
        private async Task ShowSubPageWithLoadingAsync(Action showPage, Func<Task>? refreshPage = null)
        {
            var parentForm = this.FindForm();

            CenterFormClass.ShowCentered("加载中...", parentForm);
            try
            {
                showPage();
                // The awaited delay returns control to the message loop, giving the new page
                // layout a chance to paint before the refresh starts.
                await Task.Delay(50);

                if (refreshPage != null)
                {
                    await refreshPage();
                }
            }
            finally
            {
                // The finally block always closes the loading form, even if showPage or
                // refreshPage throws. The exception still surfaces in the async void click
                // handler.
                CenterFormClass.CloseLoading();
            }
        }

        /// <summary>
        /// Disposes the designer container only when disposing managed state, then lets the base
        /// release child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tiButton2 = new TiButton();
            this.tiButton1 = new TiButton();
            this.pictureBox3 = new PictureBox();
            this.tiButton3 = new TiButton();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).BeginInit();
            this.SuspendLayout();
            // 
            // tiButton2
            // 
            this.tiButton2.BackColor = System.Drawing.Color.Transparent;
            this.tiButton2.IsHead = true;
            this.tiButton2.IsSelectesd = false;
            this.tiButton2.LabelText = "桌面分区";
            this.tiButton2.Location = new System.Drawing.Point(241, 0);
            this.tiButton2.Name = "tiButton2";
            this.tiButton2.Size = new System.Drawing.Size(264, 46);
            this.tiButton2.TabIndex = 27;
            this.tiButton2.Text = "tiButton2";
            this.tiButton2.Click += new EventHandler(this.tiButton2_Click);
            // 
            // tiButton1
            // 
            this.tiButton1.BackColor = System.Drawing.Color.Transparent;
            this.tiButton1.IsHead = false;
            this.tiButton1.IsSelectesd = false;
            this.tiButton1.LabelText = "PIP/PBP";
            this.tiButton1.Location = new System.Drawing.Point(433, 0);
            this.tiButton1.Name = "tiButton1";
            this.tiButton1.Size = new System.Drawing.Size(264, 46);
            this.tiButton1.TabIndex = 26;
            this.tiButton1.Text = "tiButton1";
            this.tiButton1.Click += new EventHandler(this.tiButton1_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = MilaZa.Properties.Resources.headback;
            this.pictureBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(318, 46);
            this.pictureBox3.TabIndex = 29;
            this.pictureBox3.TabStop = false;
            // 
            // tiButton3
            // 
            this.tiButton3.BackColor = System.Drawing.Color.Transparent;
            this.tiButton3.IsHead = false;
            this.tiButton3.IsSelectesd = false;
            this.tiButton3.LabelText = "KVM";
            this.tiButton3.Location = new System.Drawing.Point(625, 0);
            this.tiButton3.Name = "tiButton3";
            this.tiButton3.Size = new System.Drawing.Size(264, 46);
            this.tiButton3.TabIndex = 30;
            this.tiButton3.Text = "tiButton3";
            this.tiButton3.Click += new EventHandler(this.tiButton3_Click);
            // 
            // ZhuoMianFenQuHead
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tiButton2);
            this.Controls.Add(this.tiButton1);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.tiButton3);
            this.Name = "ZhuoMianFenQuHead";
            this.Size = new System.Drawing.Size(1011, 46);
            ((System.ComponentModel.ISupportInitialize)this.pictureBox3).EndInit();
            this.ResumeLayout(false);
        }
    }
}
