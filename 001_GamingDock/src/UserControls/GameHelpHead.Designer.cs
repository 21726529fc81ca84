namespace MilaZa.UserControls
{
    partial class GameHelpHead
    {
        private System.ComponentModel.IContainer components = null;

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
            this.tiButton2 = new MilaZa.Controls.TiButton();
            this.tiButton1 = new MilaZa.Controls.TiButton();
            this.tiButton3 = new MilaZa.Controls.TiButton();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.tiButton4 = new MilaZa.Controls.TiButton();
            this.tiButton5 = new MilaZa.Controls.TiButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // tiButton2
            // 
            this.tiButton2.BackColor = System.Drawing.Color.Transparent;
            this.tiButton2.IsHead = true;
            this.tiButton2.IsSelectesd = false;
            this.tiButton2.LabelText = "显示设置";
            this.tiButton2.Location = new System.Drawing.Point(241, 0);
            this.tiButton2.Name = "tiButton2";
            this.tiButton2.Size = new System.Drawing.Size(264, 46);
            this.tiButton2.TabIndex = 21;
            this.tiButton2.Text = "tiButton2";
            this.tiButton2.Click += new System.EventHandler(this.tiButton2_Click);
            // 
            // tiButton1
            // 
            this.tiButton1.BackColor = System.Drawing.Color.Transparent;
            this.tiButton1.IsHead = false;
            this.tiButton1.IsSelectesd = false;
            this.tiButton1.LabelText = "计时设置";
            this.tiButton1.Location = new System.Drawing.Point(436, 0);
            this.tiButton1.Name = "tiButton1";
            this.tiButton1.Size = new System.Drawing.Size(264, 46);
            this.tiButton1.TabIndex = 20;
            this.tiButton1.Text = "tiButton1";
            this.tiButton1.Click += new System.EventHandler(this.tiButton1_Click);
            // 
            // tiButton3
            // 
            this.tiButton3.BackColor = System.Drawing.Color.Transparent;
            this.tiButton3.IsHead = false;
            this.tiButton3.IsSelectesd = false;
            this.tiButton3.LabelText = "准星设置";
            this.tiButton3.Location = new System.Drawing.Point(628, 0);
            this.tiButton3.Name = "tiButton3";
            this.tiButton3.Size = new System.Drawing.Size(264, 46);
            this.tiButton3.TabIndex = 22;
            this.tiButton3.Text = "tiButton3";
            this.tiButton3.Click += new System.EventHandler(this.tiButton3_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = MilaZa.Properties.Resources.headback;
            this.pictureBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(318, 46);
            this.pictureBox3.TabIndex = 23;
            this.pictureBox3.TabStop = false;
            // 
            // tiButton4
            // 
            this.tiButton4.BackColor = System.Drawing.Color.Transparent;
            this.tiButton4.IsHead = false;
            this.tiButton4.IsSelectesd = false;
            this.tiButton4.LabelText = "狙击镜设置";
            this.tiButton4.Location = new System.Drawing.Point(820, 0);
            this.tiButton4.Name = "tiButton4";
            this.tiButton4.Size = new System.Drawing.Size(264, 46);
            this.tiButton4.TabIndex = 24;
            this.tiButton4.Text = "tiButton4";
            this.tiButton4.Click += new System.EventHandler(this.tiButton4_Click);
            // 
            // tiButton5
            // 
            this.tiButton5.BackColor = System.Drawing.Color.Transparent;
            this.tiButton5.IsHead = false;
            this.tiButton5.IsSelectesd = false;
            this.tiButton5.LabelText = "氛围灯设置";
            this.tiButton5.Location = new System.Drawing.Point(1012, 0);
            this.tiButton5.Name = "tiButton5";
            this.tiButton5.Size = new System.Drawing.Size(264, 46);
            this.tiButton5.TabIndex = 25;
            this.tiButton5.Text = "tiButton5";
            this.tiButton5.Click += new System.EventHandler(this.tiButton5_Click);
            // 
            // GameHelpHead
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tiButton2);
            this.Controls.Add(this.tiButton1);
            this.Controls.Add(this.tiButton3);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.tiButton4);
            this.Controls.Add(this.tiButton5);
            this.Name = "GameHelpHead";
            this.Size = new System.Drawing.Size(1550, 46);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private MilaZa.Controls.TiButton tiButton2;
        private MilaZa.Controls.TiButton tiButton1;
        private MilaZa.Controls.TiButton tiButton3;
        private System.Windows.Forms.PictureBox pictureBox3;
        private MilaZa.Controls.TiButton tiButton4;
        private MilaZa.Controls.TiButton tiButton5;
    }
}
