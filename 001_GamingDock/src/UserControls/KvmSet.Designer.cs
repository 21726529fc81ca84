namespace MilaZa.UserControls
{
    partial class KvmSet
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
            openClose1 = new Controls.OpenClose();
            label10 = new Label();
            label9 = new Label();
            label1 = new Label();
            reComboBox1 = new Controls.ReComboBox();
            SuspendLayout();
            // 
            // openClose1
            // 
            openClose1.BackColor = Color.Transparent;
            openClose1.BorderRadius = 10;
            openClose1.IsOpen = false;
            openClose1.Location = new Point(1170, 17);
            openClose1.Name = "openClose1";
            openClose1.Size = new Size(55, 23);
            openClose1.TabIndex = 20;
            openClose1.Text = "openClose1";
            openClose1.Visible = false;
            openClose1.Click += openClose1_Click;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.BackColor = Color.Transparent;
            label10.Font = new Font("思源黑体 CN Regular", 10.5F);
            label10.ForeColor = Color.White;
            label10.Location = new Point(32, 84);
            label10.Name = "label10";
            label10.Size = new Size(37, 19);
            label10.TabIndex = 19;
            label10.Text = "模式";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.BackColor = Color.Transparent;
            label9.Font = new Font("思源黑体 CN Regular", 10.5F);
            label9.ForeColor = Color.White;
            label9.Location = new Point(32, 17);
            label9.Name = "label9";
            label9.Size = new Size(70, 19);
            label9.TabIndex = 18;
            label9.Text = "开启/关闭";
            label9.Visible = false;
            // 
            // label1
            // 
            label1.BackColor = Color.FromArgb(57, 57, 57);
            label1.Font = new Font("思源黑体 CN Regular", 10.5F);
            label1.Location = new Point(16, 51);
            label1.Name = "label1";
            label1.Size = new Size(1220, 1);
            label1.TabIndex = 17;
            // 
            // reComboBox1
            // 
            reComboBox1.BackColor = Color.Transparent;
            reComboBox1.BackgroundColor = Color.FromArgb(16, 16, 16);
            reComboBox1.BorderColor = Color.FromArgb(59, 59, 59);
            reComboBox1.BorderWidth = 1F;
            reComboBox1.CornerRadius = 1;
            reComboBox1.DropdownHeight = 170;
            reComboBox1.IsAutoDropDown = true;
            reComboBox1.IsTextMode = false;
            reComboBox1.Items = new string[]
    {
        "自动",
        "USB",
        "Type-C",
        "KVM-Type-C USB3.0 EN"
    };
            reComboBox1.LabelFont = new Font("思源黑体 CN Regular", 10F);
            reComboBox1.LabelText = "自动";
            reComboBox1.Location = new Point(1005, 68);
            reComboBox1.Name = "reComboBox1";
            reComboBox1.SelectedFont = new Font("思源黑体 CN Regular", 12F);
            reComboBox1.SelectedIndex = 0;
            reComboBox1.SelectedText = "自动";
            reComboBox1.SeparatorColor = Color.FromArgb(80, 80, 80);
            reComboBox1.Size = new Size(220, 45);
            reComboBox1.SkewAngle = -1F;
            reComboBox1.TabIndex = 22;
            reComboBox1.Text = "reComboBox1";
            reComboBox1.TextColor = Color.White;
            reComboBox1.SelectedIndexChanged += reComboBox1_SelectedIndexChanged;
            // 
            // KvmSet
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(30, 166, 166, 166);
            Controls.Add(reComboBox1);
            Controls.Add(openClose1);
            Controls.Add(label10);
            Controls.Add(label9);
            Controls.Add(label1);
            Name = "KvmSet";
            Size = new Size(1259, 694);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private Controls.OpenClose openClose1;
        private Label label10;
        private Label label9;
        private Label label1;
        private Controls.ReComboBox reComboBox1;
    }
}
