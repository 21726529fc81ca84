using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

// ============================================================================
// 文件：OLEDSetHead.cs
// 功能：OLED设置头部导航控件
// 说明：
//      1. 用于OLED设置页面顶部标题区域；
//      2. 支持背景图片显示；
//      3. 支持按钮选中状态。
// ============================================================================

namespace MilaZa.UserControls
{
    /// <summary>
    /// OLED设置头部控件
    /// </summary>
    public class OLEDSetHead : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        private MilaZa.Controls.TiButton tiButton2;
        private System.Windows.Forms.PictureBox pictureBox3;

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public OLEDSetHead()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            InitializeComponent();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">
        /// 是否释放托管资源
        /// </param>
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
        /// 初始化页面组件
        /// </summary>
        private void InitializeComponent()
        {
            this.tiButton2 = new MilaZa.Controls.TiButton();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // tiButton2
            // 
            this.tiButton2.BackColor = System.Drawing.Color.Transparent;
            this.tiButton2.IsHead = true;
            this.tiButton2.IsSelectesd = false;
            this.tiButton2.LabelText = "OLED设置";
            this.tiButton2.Location = new System.Drawing.Point(241, 0);
            this.tiButton2.Name = "tiButton2";
            this.tiButton2.Size = new System.Drawing.Size(264, 46);
            this.tiButton2.TabIndex = 27;
            this.tiButton2.Text = "tiButton2";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::MilaZa.Properties.Resources.headback;
            this.pictureBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(318, 46);
            this.pictureBox3.TabIndex = 29;
            this.pictureBox3.TabStop = false;
            // 
            // OLEDSetHead
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tiButton2);
            this.Controls.Add(this.pictureBox3);
            this.Name = "OLEDSetHead";
            this.Size = new System.Drawing.Size(1011, 46);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
