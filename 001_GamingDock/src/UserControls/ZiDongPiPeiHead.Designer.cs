using MilaZa.Controls;

namespace MilaZa.UserControls
{
    partial class ZiDongPiPeiHead
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TiButton tiButton2;
        private System.Windows.Forms.PictureBox pictureBox3;

        /// <summary>
        ///  Clean up any resources being used.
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

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tiButton2 = new TiButton();
            pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            SuspendLayout();
            // 
            // tiButton2
            // 
            tiButton2.BackColor = Color.Transparent;
            tiButton2.IsHead = true;
            tiButton2.IsSelectesd = false;
            tiButton2.LabelText = "自动匹配";
            tiButton2.Location = new Point(241, 0);
            tiButton2.Name = "tiButton2";
            tiButton2.Size = new Size(264, 46);
            tiButton2.TabIndex = 24;
            tiButton2.Text = "tiButton2";
            tiButton2.Click += tiButton2_Click;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = MilaZa.Properties.Resources.headback;
            pictureBox3.Location = new Point(0, 0);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(318, 46);
            pictureBox3.TabIndex = 25;
            pictureBox3.TabStop = false;
            // 
            // ZiDongPiPeiHead
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(tiButton2);
            Controls.Add(pictureBox3);
            Name = "ZiDongPiPeiHead";
            Size = new Size(1011, 46);
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
