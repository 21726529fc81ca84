namespace MilaZa.UserControls
{
    partial class QiTaSetHead
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            tiButton2 = new MilaZa.Controls.TiButton();
            tiButton1 = new MilaZa.Controls.TiButton();
            pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            SuspendLayout();
            // 
            // tiButton2
            // 
            tiButton2.BackColor = System.Drawing.Color.Transparent;
            tiButton2.IsHead = true;
            tiButton2.IsSelectesd = false;
            tiButton2.LabelText = "其他设置";
            tiButton2.Location = new System.Drawing.Point(241, 0);
            tiButton2.Name = "tiButton2";
            tiButton2.Size = new System.Drawing.Size(264, 46);
            tiButton2.TabIndex = 27;
            tiButton2.Text = "tiButton2";
            tiButton2.Click += tiButton2_Click;
            // 
            // tiButton1
            // 
            tiButton1.BackColor = System.Drawing.Color.Transparent;
            tiButton1.IsHead = false;
            tiButton1.IsSelectesd = false;
            tiButton1.LabelText = "固件升级";
            tiButton1.Location = new System.Drawing.Point(433, 0);
            tiButton1.Name = "tiButton1";
            tiButton1.Size = new System.Drawing.Size(264, 46);
            tiButton1.TabIndex = 26;
            tiButton1.Text = "tiButton1";
            tiButton1.Click += tiButton1_Click;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = Properties.Resources.headback;
            pictureBox3.Location = new System.Drawing.Point(0, 0);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new System.Drawing.Size(318, 46);
            pictureBox3.TabIndex = 29;
            pictureBox3.TabStop = false;
            // 
            // QiTaSetHead
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(tiButton2);
            Controls.Add(tiButton1);
            Controls.Add(pictureBox3);
            Name = "QiTaSetHead";
            Size = new System.Drawing.Size(1011, 46);
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private Controls.TiButton tiButton2;
        private Controls.TiButton tiButton1;
        private System.Windows.Forms.PictureBox pictureBox3;
    }
}
