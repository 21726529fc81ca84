using MilaZa.Controls;

namespace MilaZa.UserControls
{
    partial class ZiDongPiPei
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Controls.OpenClose openClose1;
        private Label label9;
        private Label label1;
        private Label label2;
        private Label label3;
        private yingyongchengxu yingyongchengxu;
        private AddAppButton addAppButton1;
        private AddAppButton addAppButton2;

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

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            openClose1 = new OpenClose();
            label9 = new Label();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            yingyongchengxu = new yingyongchengxu();
            addAppButton1 = new AddAppButton();
            addAppButton2 = new AddAppButton();
            SuspendLayout();
            // 
            // openClose1
            // 
            openClose1.BackColor = Color.Transparent;
            openClose1.BorderRadius = 10;
            openClose1.IsOpen = false;
            openClose1.Location = new Point(1170, 20);
            openClose1.Name = "openClose1";
            openClose1.Size = new Size(55, 23);
            openClose1.TabIndex = 18;
            openClose1.Text = "openClose1";
            openClose1.Click += openClose1_Click;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.BackColor = Color.Transparent;
            label9.Font = Core.FontManager.CreateRegular(10.5F);
            label9.ForeColor = Color.White;
            label9.Location = new Point(23, 20);
            label9.Name = "label9";
            label9.Size = new Size(70, 19);
            label9.TabIndex = 17;
            label9.Text = "开启/关闭";
            // 
            // label1
            // 
            label1.BackColor = Color.FromArgb(57, 57, 57);
            label1.Font = Core.FontManager.CreateRegular(10.5F);
            label1.Location = new Point(16, 54);
            label1.Name = "label1";
            label1.Size = new Size(1220, 1);
            label1.TabIndex = 16;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = Color.Transparent;
            label2.Font = Core.FontManager.CreateRegular(10.5F);
            label2.ForeColor = Color.FromArgb(142, 142, 142);
            label2.Location = new Point(124, 20);
            label2.Name = "label2";
            label2.Size = new Size(751, 19);
            label2.TabIndex = 19;
            label2.Text = "开启后，当电脑切换到到下列的软件时，显示器将自动切换到设置的对应模式（关闭则退回到标准模式）";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = Color.Transparent;
            label3.Font = Core.FontManager.CreateRegular(10.5F);
            label3.ForeColor = Color.White;
            label3.Location = new Point(23, 103);
            label3.Name = "label3";
            label3.Size = new Size(65, 19);
            label3.TabIndex = 20;
            label3.Text = "应用程序";
            // 
            // yingyongchengxu
            // 
            yingyongchengxu.AppName = "请选择";
            yingyongchengxu.BackColor = Color.Transparent;
            yingyongchengxu.Location = new Point(94, 91);
            yingyongchengxu.ModeName = "标准模式";
            yingyongchengxu.Name = "yingyongchengxu";
            yingyongchengxu.Size = new Size(870, 100);
            yingyongchengxu.TabIndex = 21;
            // 
            // addAppButton1
            // 
            addAppButton1.BackColor = Color.Transparent;
            addAppButton1.Icon = MilaZa.Properties.Resources.tianjia;
            addAppButton1.Location = new Point(94, 235);
            addAppButton1.Name = "addAppButton1";
            addAppButton1.Size = new Size(210, 42);
            addAppButton1.TabIndex = 22;
            addAppButton1.Text = "addAppButton1";
            addAppButton1.TextLabel = "添加应用程序";
            addAppButton1.Click += addAppButton1_Click;
            // 
            // addAppButton2
            // 
            addAppButton2.BackColor = Color.Transparent;
            addAppButton2.Icon = MilaZa.Properties.Resources.tianjia;
            addAppButton2.Location = new Point(369, 235);
            addAppButton2.Name = "addAppButton2";
            addAppButton2.Size = new Size(210, 42);
            addAppButton2.TabIndex = 23;
            addAppButton2.Text = "addAppButton2";
            addAppButton2.TextLabel = "保存配置";
            addAppButton2.Click += addAppButton2_Click;
            // 
            // ZiDongPiPei
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(30, 166, 166, 166);
            Controls.Add(addAppButton2);
            Controls.Add(addAppButton1);
            Controls.Add(yingyongchengxu);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(openClose1);
            Controls.Add(label9);
            Controls.Add(label1);
            Name = "ZiDongPiPei";
            Size = new Size(1259, 340);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
