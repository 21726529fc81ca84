namespace MilaZa.UserControls
{
    partial class KuaiJieJianHead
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
            tiButton2 = new Controls.TiButton();
            pictureBox3 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            SuspendLayout();
            // 
            // tiButton2
            // 
            tiButton2.BackColor = Color.Transparent;
            tiButton2.IsHead = true;
            tiButton2.IsSelectesd = false;
            tiButton2.LabelText = "快捷键";
            tiButton2.Location = new Point(241, 0);
            tiButton2.Name = "tiButton2";
            tiButton2.Size = new Size(264, 46);
            tiButton2.TabIndex = 27;
            tiButton2.Text = "tiButton2";
            // 
            // pictureBox3
            // 
            pictureBox3.Image = Properties.Resources.headback;
            pictureBox3.Location = new Point(0, 0);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(318, 46);
            pictureBox3.TabIndex = 29;
            pictureBox3.TabStop = false;
            // 
            // KuaiJieJianHead
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(tiButton2);
            Controls.Add(pictureBox3);
            Name = "KuaiJieJianHead";
            Size = new Size(1011, 46);
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private Controls.TiButton tiButton2;
        private PictureBox pictureBox3;
    }
}
