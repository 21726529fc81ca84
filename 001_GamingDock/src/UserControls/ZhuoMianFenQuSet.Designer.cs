namespace MilaZa.UserControls
{
    partial class ZhuoMianFenQuSet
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.fenQuCheckBox1 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox2 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox3 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox4 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox5 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox6 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox7 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox8 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox9 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox10 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox11 = new MilaZa.Controls.FenQuCheckBox();
            this.fenQuCheckBox12 = new MilaZa.Controls.FenQuCheckBox();
            this.reButton1 = new MilaZa.Controls.ReButton();
            this.reButton2 = new MilaZa.Controls.ReButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = MilaZa.Core.FontManager.CreateRegular(10.5F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(32, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(149, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "选择您喜欢的分屏布局";
            // 
            // fenQuCheckBox1
            // 
            this.fenQuCheckBox1.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox1.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.zuoyou2;
            this.fenQuCheckBox1.IsChecked = false;
            this.fenQuCheckBox1.Location = new System.Drawing.Point(94, 82);
            this.fenQuCheckBox1.Name = "fenQuCheckBox1";
            this.fenQuCheckBox1.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox1.TabIndex = 1;
            this.fenQuCheckBox1.Text = "fenQuCheckBox1";
            this.fenQuCheckBox1.Click += new System.EventHandler(this.fenQuCheckBox1_Click);
            // 
            // fenQuCheckBox2
            // 
            this.fenQuCheckBox2.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox2.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.shangxia2;
            this.fenQuCheckBox2.IsChecked = false;
            this.fenQuCheckBox2.Location = new System.Drawing.Point(363, 82);
            this.fenQuCheckBox2.Name = "fenQuCheckBox2";
            this.fenQuCheckBox2.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox2.TabIndex = 2;
            this.fenQuCheckBox2.Text = "fenQuCheckBox2";
            this.fenQuCheckBox2.Click += new System.EventHandler(this.fenQuCheckBox2_Click);
            // 
            // fenQuCheckBox3
            // 
            this.fenQuCheckBox3.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox3.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.zuo1you2;
            this.fenQuCheckBox3.IsChecked = false;
            this.fenQuCheckBox3.Location = new System.Drawing.Point(632, 82);
            this.fenQuCheckBox3.Name = "fenQuCheckBox3";
            this.fenQuCheckBox3.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox3.TabIndex = 3;
            this.fenQuCheckBox3.Text = "fenQuCheckBox3";
            this.fenQuCheckBox3.Click += new System.EventHandler(this.fenQuCheckBox3_Click);
            // 
            // fenQuCheckBox4
            // 
            this.fenQuCheckBox4.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox4.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.zuo2you1;
            this.fenQuCheckBox4.IsChecked = false;
            this.fenQuCheckBox4.Location = new System.Drawing.Point(901, 82);
            this.fenQuCheckBox4.Name = "fenQuCheckBox4";
            this.fenQuCheckBox4.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox4.TabIndex = 4;
            this.fenQuCheckBox4.Text = "fenQuCheckBox4";
            this.fenQuCheckBox4.Click += new System.EventHandler(this.fenQuCheckBox4_Click);
            // 
            // fenQuCheckBox5
            // 
            this.fenQuCheckBox5.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox5.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.shangzhongxia3;
            this.fenQuCheckBox5.IsChecked = false;
            this.fenQuCheckBox5.Location = new System.Drawing.Point(901, 189);
            this.fenQuCheckBox5.Name = "fenQuCheckBox5";
            this.fenQuCheckBox5.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox5.TabIndex = 8;
            this.fenQuCheckBox5.Text = "fenQuCheckBox5";
            this.fenQuCheckBox5.Click += new System.EventHandler(this.fenQuCheckBox5_Click);
            // 
            // fenQuCheckBox6
            // 
            this.fenQuCheckBox6.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox6.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.zuozhongyou3;
            this.fenQuCheckBox6.IsChecked = false;
            this.fenQuCheckBox6.Location = new System.Drawing.Point(632, 189);
            this.fenQuCheckBox6.Name = "fenQuCheckBox6";
            this.fenQuCheckBox6.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox6.TabIndex = 7;
            this.fenQuCheckBox6.Text = "fenQuCheckBox6";
            this.fenQuCheckBox6.Click += new System.EventHandler(this.fenQuCheckBox6_Click);
            // 
            // fenQuCheckBox7
            // 
            this.fenQuCheckBox7.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox7.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.zuoyouhalfxia1;
            this.fenQuCheckBox7.IsChecked = false;
            this.fenQuCheckBox7.Location = new System.Drawing.Point(363, 189);
            this.fenQuCheckBox7.Name = "fenQuCheckBox7";
            this.fenQuCheckBox7.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox7.TabIndex = 6;
            this.fenQuCheckBox7.Text = "fenQuCheckBox7";
            this.fenQuCheckBox7.Click += new System.EventHandler(this.fenQuCheckBox7_Click);
            // 
            // fenQuCheckBox8
            // 
            this.fenQuCheckBox8.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox8.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.shang1zuoyouhalf;
            this.fenQuCheckBox8.IsChecked = false;
            this.fenQuCheckBox8.Location = new System.Drawing.Point(94, 189);
            this.fenQuCheckBox8.Name = "fenQuCheckBox8";
            this.fenQuCheckBox8.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox8.TabIndex = 5;
            this.fenQuCheckBox8.Text = "fenQuCheckBox8";
            this.fenQuCheckBox8.Click += new System.EventHandler(this.fenQuCheckBox8_Click);
            // 
            // fenQuCheckBox9
            // 
            this.fenQuCheckBox9.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox9.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.zuoyishangxiahalf;
            this.fenQuCheckBox9.IsChecked = false;
            this.fenQuCheckBox9.Location = new System.Drawing.Point(901, 295);
            this.fenQuCheckBox9.Name = "fenQuCheckBox9";
            this.fenQuCheckBox9.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox9.TabIndex = 12;
            this.fenQuCheckBox9.Text = "fenQuCheckBox9";
            this.fenQuCheckBox9.Click += new System.EventHandler(this.fenQuCheckBox9_Click);
            // 
            // fenQuCheckBox10
            // 
            this.fenQuCheckBox10.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox10.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.you1shangxiahalf;
            this.fenQuCheckBox10.IsChecked = false;
            this.fenQuCheckBox10.Location = new System.Drawing.Point(632, 295);
            this.fenQuCheckBox10.Name = "fenQuCheckBox10";
            this.fenQuCheckBox10.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox10.TabIndex = 11;
            this.fenQuCheckBox10.Text = "fenQuCheckBox10";
            this.fenQuCheckBox10.Click += new System.EventHandler(this.fenQuCheckBox10_Click);
            // 
            // fenQuCheckBox11
            // 
            this.fenQuCheckBox11.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox11.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.shang2xia1;
            this.fenQuCheckBox11.IsChecked = false;
            this.fenQuCheckBox11.Location = new System.Drawing.Point(363, 295);
            this.fenQuCheckBox11.Name = "fenQuCheckBox11";
            this.fenQuCheckBox11.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox11.TabIndex = 10;
            this.fenQuCheckBox11.Text = "fenQuCheckBox11";
            this.fenQuCheckBox11.Click += new System.EventHandler(this.fenQuCheckBox11_Click);
            // 
            // fenQuCheckBox12
            // 
            this.fenQuCheckBox12.BackColor = System.Drawing.Color.Transparent;
            this.fenQuCheckBox12.Fenqu = MilaZa.Controls.FenQuCheckBox.FenQuType.shang1xia2;
            this.fenQuCheckBox12.IsChecked = false;
            this.fenQuCheckBox12.Location = new System.Drawing.Point(94, 295);
            this.fenQuCheckBox12.Name = "fenQuCheckBox12";
            this.fenQuCheckBox12.Size = new System.Drawing.Size(260, 90);
            this.fenQuCheckBox12.TabIndex = 9;
            this.fenQuCheckBox12.Text = "fenQuCheckBox12";
            this.fenQuCheckBox12.Click += new System.EventHandler(this.fenQuCheckBox12_Click);
            // 
            // reButton1
            // 
            this.reButton1.Icon = null;
            this.reButton1.LabelText = "  分区";
            this.reButton1.Location = new System.Drawing.Point(1067, 428);
            this.reButton1.Name = "reButton1";
            this.reButton1.Size = new System.Drawing.Size(94, 36);
            this.reButton1.TabIndex = 37;
            this.reButton1.Text = "reButton1";
            this.reButton1.Click += new System.EventHandler(this.reButton1_Click);
            // 
            // reButton2
            // 
            this.reButton2.Icon = null;
            this.reButton2.LabelText = "关闭分区";
            this.reButton2.Location = new System.Drawing.Point(938, 428);
            this.reButton2.Name = "reButton2";
            this.reButton2.Size = new System.Drawing.Size(94, 36);
            this.reButton2.TabIndex = 38;
            this.reButton2.Text = "reButton2";
            this.reButton2.Click += new System.EventHandler(this.reButton2_Click);
            // 
            // ZhuoMianFenQuSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(30, 166, 166, 166);
            this.Controls.Add(this.reButton2);
            this.Controls.Add(this.reButton1);
            this.Controls.Add(this.fenQuCheckBox9);
            this.Controls.Add(this.fenQuCheckBox10);
            this.Controls.Add(this.fenQuCheckBox11);
            this.Controls.Add(this.fenQuCheckBox12);
            this.Controls.Add(this.fenQuCheckBox5);
            this.Controls.Add(this.fenQuCheckBox6);
            this.Controls.Add(this.fenQuCheckBox7);
            this.Controls.Add(this.fenQuCheckBox8);
            this.Controls.Add(this.fenQuCheckBox4);
            this.Controls.Add(this.fenQuCheckBox3);
            this.Controls.Add(this.fenQuCheckBox2);
            this.Controls.Add(this.fenQuCheckBox1);
            this.Controls.Add(this.label1);
            this.Name = "ZhuoMianFenQuSet";
            this.Size = new System.Drawing.Size(1259, 503);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox1;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox2;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox3;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox4;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox5;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox6;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox7;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox8;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox9;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox10;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox11;
        private MilaZa.Controls.FenQuCheckBox fenQuCheckBox12;
        private MilaZa.Controls.ReButton reButton1;
        private MilaZa.Controls.ReButton reButton2;
    }
}
