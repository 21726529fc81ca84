namespace MilaZa.UserControls
{
    partial class yingyongchengxu
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            reComboBox9 = new Controls.ReComboBox();
            reComboBox1 = new Controls.ReComboBox();
            pictureBox1 = new PictureBox();
            reButton1 = new Controls.ReButton();
            openFileDialog1 = new OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // reComboBox9
            // 
            reComboBox9.BackColor = Color.Transparent;
            reComboBox9.BackgroundColor = Color.FromArgb(16, 16, 16);
            reComboBox9.BorderColor = Color.FromArgb(59, 59, 59);
            reComboBox9.BorderWidth = 1F;
            reComboBox9.CornerRadius = 1;
            reComboBox9.DropdownHeight = 170;
            reComboBox9.IsAutoDropDown = false;
            reComboBox9.IsCn = true;
            reComboBox9.IsHui = false;
            reComboBox9.IsTextMode = true;
            reComboBox9.Items = new string[]
    {
                "请选择"
    };
            reComboBox9.LabelFont = new Font("思源黑体 CN Medium", 10F, FontStyle.Regular, GraphicsUnit.Point);
            reComboBox9.LabelText = "请选择";
            reComboBox9.Location = new Point(3, 6);
            reComboBox9.Name = "reComboBox9";
            reComboBox9.SelectedFont = new Font("思源黑体 CN Medium", 10F, FontStyle.Regular, GraphicsUnit.Point);
            reComboBox9.SelectedIndex = 0;
            reComboBox9.SelectedText = "请选择";
            reComboBox9.SeparatorColor = Color.FromArgb(80, 80, 80);
            reComboBox9.Size = new Size(350, 35);
            reComboBox9.SkewAngle = -1F;
            reComboBox9.TabIndex = 35;
            reComboBox9.Text = "reComboBox9";
            reComboBox9.TextColor = Color.White;
            // 
            // reComboBox1
            // 
            reComboBox1.BackColor = Color.Transparent;
            reComboBox1.BackgroundColor = Color.FromArgb(16, 16, 16);
            reComboBox1.BorderColor = Color.FromArgb(59, 59, 59);
            reComboBox1.BorderWidth = 1F;
            reComboBox1.CornerRadius = 1;
            reComboBox1.DropdownHeight = 230;
            reComboBox1.IsAutoDropDown = false;
            reComboBox1.IsCn = true;
            reComboBox1.IsHui = false;
            reComboBox1.IsTextMode = false;
            reComboBox1.Items = new string[]
    {
                "标准模式",
                "FPS模式",
                "RPG模式",
                "RCG模式",
                "电影模式",
                "护眼模式",
                "阅读模式",
                "For Mac",
                "E-Book",
                "黑白模式2.0",
                "CAD/CAM模式",
                "暗房模式",
                "编程模式"
    };
            reComboBox1.LabelFont = new Font("思源黑体 CN Medium", 10F, FontStyle.Regular, GraphicsUnit.Point);
            reComboBox1.LabelText = "标准模式";
            reComboBox1.Location = new Point(389, 6);
            reComboBox1.Name = "reComboBox1";
            reComboBox1.SelectedFont = new Font("思源黑体 CN Medium", 10F, FontStyle.Regular, GraphicsUnit.Point);
            reComboBox1.SelectedIndex = 0;
            reComboBox1.SelectedText = "标准模式";
            reComboBox1.SeparatorColor = Color.FromArgb(80, 80, 80);
            reComboBox1.Size = new Size(350, 35);
            reComboBox1.SkewAngle = -1F;
            reComboBox1.TabIndex = 36;
            reComboBox1.Text = "reComboBox1";
            reComboBox1.TextColor = Color.White;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.reddelete;
            pictureBox1.Location = new Point(836, 13);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(21, 21);
            pictureBox1.TabIndex = 37;
            pictureBox1.TabStop = false;
            pictureBox1.Click += pictureBox1_Click;
            // 
            // reButton1
            // 
            reButton1.Icon = null;
            reButton1.LabelText = "浏览";
            reButton1.Location = new Point(754, 10);
            reButton1.Name = "reButton1";
            reButton1.Size = new Size(57, 28);
            reButton1.TabIndex = 38;
            reButton1.Text = "reButton1";
            reButton1.Click += reButton1_Click;
            // 
            // openFileDialog1
            // 
            openFileDialog1.Filter = "应用程序|*.exe";
            // 
            // yingyongchengxu
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(reButton1);
            Controls.Add(pictureBox1);
            Controls.Add(reComboBox1);
            Controls.Add(reComboBox9);
            Name = "yingyongchengxu";
            Size = new Size(870, 50);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private Controls.ReComboBox reComboBox9;
        private Controls.ReComboBox reComboBox1;
        private PictureBox pictureBox1;
        private Controls.ReButton reButton1;
        private OpenFileDialog openFileDialog1;
    }
}
