using MilaZa.Controls;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using MilaZa.Core;

namespace MilaZa.UserControls
{
    partial class PipSet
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
            this.reComboBox1 = new MilaZa.Controls.ReComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.reComboBox2 = new MilaZa.Controls.ReComboBox();
            this.reComboBox3 = new MilaZa.Controls.ReComboBox();
            this.reButton1 = new MilaZa.Controls.ReButton();
            this.reButton2 = new MilaZa.Controls.ReButton();
            this.reComboBox5 = new MilaZa.Controls.ReComboBox();
            this.SuspendLayout();
            // 
            // reComboBox1
            // 
            this.reComboBox1.BackColor = System.Drawing.Color.Transparent;
            this.reComboBox1.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
            this.reComboBox1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.reComboBox1.BorderWidth = 1F;
            this.reComboBox1.CornerRadius = 1;
            this.reComboBox1.DropdownHeight = 170;
            this.reComboBox1.IsAutoDropDown = true;
            this.reComboBox1.IsCn = true;
            this.reComboBox1.IsHui = false;
            this.reComboBox1.IsTextMode = false;
            this.reComboBox1.IsZidingYi = false;
            this.reComboBox1.Items = new string[] {
        "左上",
        "左下",
        "右上",
        "右下"};
            this.reComboBox1.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.reComboBox1.LabelText = "左上";
            this.reComboBox1.Location = new System.Drawing.Point(1015, 223);
            this.reComboBox1.Name = "reComboBox1";
            this.reComboBox1.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.reComboBox1.SelectedIndex = 0;
            this.reComboBox1.SelectedText = "左上";
            this.reComboBox1.SeparatorColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.reComboBox1.Size = new System.Drawing.Size(220, 45);
            this.reComboBox1.SkewAngle = -1F;
            this.reComboBox1.TabIndex = 39;
            this.reComboBox1.Tag = "LocationModel";
            this.reComboBox1.Text = "reComboBox1";
            this.reComboBox1.TextColor = System.Drawing.Color.White;
            this.reComboBox1.SelectedIndexChanged += new System.EventHandler(this.ReComboBox_Common_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label14.ForeColor = System.Drawing.Color.White;
            this.label14.Location = new System.Drawing.Point(31, 240);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(37, 19);
            this.label14.TabIndex = 33;
            this.label14.Text = "位置";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label13.ForeColor = System.Drawing.Color.White;
            this.label13.Location = new System.Drawing.Point(31, 168);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(65, 19);
            this.label13.TabIndex = 32;
            this.label13.Text = "窗口尺寸";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label12.ForeColor = System.Drawing.Color.White;
            this.label12.Location = new System.Drawing.Point(31, 94);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(51, 19);
            this.label12.TabIndex = 31;
            this.label12.Text = "附窗口";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(31, 25);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 19);
            this.label10.TabIndex = 29;
            this.label10.Text = "PIP/PBP";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
            this.label6.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label6.Location = new System.Drawing.Point(15, 283);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(1220, 1);
            this.label6.TabIndex = 27;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
            this.label5.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label5.Location = new System.Drawing.Point(15, 210);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(1220, 1);
            this.label5.TabIndex = 26;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
            this.label4.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label4.Location = new System.Drawing.Point(15, 137);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(1220, 1);
            this.label4.TabIndex = 25;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(57)))), ((int)(((byte)(57)))), ((int)(((byte)(57)))));
            this.label2.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label2.Location = new System.Drawing.Point(15, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(1220, 1);
            this.label2.TabIndex = 23;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(31, 314);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 19);
            this.label7.TabIndex = 40;
            this.label7.Text = "信号切换";
            // 
            // reComboBox2
            // 
            this.reComboBox2.BackColor = System.Drawing.Color.Transparent;
            this.reComboBox2.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
            this.reComboBox2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.reComboBox2.BorderWidth = 1F;
            this.reComboBox2.CornerRadius = 1;
            this.reComboBox2.DropdownHeight = 170;
            this.reComboBox2.IsAutoDropDown = true;
            this.reComboBox2.IsCn = true;
            this.reComboBox2.IsHui = false;
            this.reComboBox2.IsTextMode = false;
            this.reComboBox2.IsZidingYi = false;
            this.reComboBox2.Items = new string[] {
        "大",
        "中",
        "小"};
            this.reComboBox2.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
            this.reComboBox2.LabelText = "大";
            this.reComboBox2.Location = new System.Drawing.Point(1015, 152);
            this.reComboBox2.Name = "reComboBox2";
            this.reComboBox2.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.reComboBox2.SelectedIndex = 0;
            this.reComboBox2.SelectedText = "大";
            this.reComboBox2.SeparatorColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.reComboBox2.Size = new System.Drawing.Size(220, 45);
            this.reComboBox2.SkewAngle = -1F;
            this.reComboBox2.TabIndex = 43;
            this.reComboBox2.Tag = "PipSizeModel";
            this.reComboBox2.Text = "reComboBox2";
            this.reComboBox2.TextColor = System.Drawing.Color.White;
            this.reComboBox2.SelectedIndexChanged += new System.EventHandler(this.ReComboBox_Common_SelectedIndexChanged);
            // 
            // reComboBox3
            // 
            this.reComboBox3.BackColor = System.Drawing.Color.Transparent;
            this.reComboBox3.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
            this.reComboBox3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.reComboBox3.BorderWidth = 1F;
            this.reComboBox3.CornerRadius = 1;
            this.reComboBox3.DropdownHeight = 170;
            this.reComboBox3.IsAutoDropDown = true;
            this.reComboBox3.IsCn = false;
            this.reComboBox3.IsHui = false;
            this.reComboBox3.IsTextMode = false;
            this.reComboBox3.IsZidingYi = false;
            this.reComboBox3.Items = new string[] {
        "HDMI1",
        "DP1"};
            this.reComboBox3.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
            this.reComboBox3.LabelText = "HDMI1";
            this.reComboBox3.Location = new System.Drawing.Point(1015, 80);
            this.reComboBox3.Name = "reComboBox3";
            this.reComboBox3.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.reComboBox3.SelectedIndex = 0;
            this.reComboBox3.SelectedText = "HDMI1";
            this.reComboBox3.SeparatorColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.reComboBox3.Size = new System.Drawing.Size(220, 45);
            this.reComboBox3.SkewAngle = -1F;
            this.reComboBox3.TabIndex = 46;
            this.reComboBox3.Tag = "InputSourceModel";
            this.reComboBox3.Text = "reComboBox3";
            this.reComboBox3.TextColor = System.Drawing.Color.White;
            this.reComboBox3.SelectedIndexChanged += new System.EventHandler(this.ReComboBox_Common_SelectedIndexChanged);
            // 
            // reButton1
            // 
            this.reButton1.Icon = null;
            this.reButton1.LabelText = "视频源切换";
            this.reButton1.Location = new System.Drawing.Point(968, 314);
            this.reButton1.Name = "reButton1";
            this.reButton1.Size = new System.Drawing.Size(108, 36);
            this.reButton1.TabIndex = 47;
            this.reButton1.Text = "reButton1";
            this.reButton1.Click += new System.EventHandler(this.reButton1_Click);
            // 
            // reButton2
            // 
            this.reButton2.Icon = null;
            this.reButton2.LabelText = "音频源切换";
            this.reButton2.Location = new System.Drawing.Point(1111, 314);
            this.reButton2.Name = "reButton2";
            this.reButton2.Size = new System.Drawing.Size(108, 36);
            this.reButton2.TabIndex = 48;
            this.reButton2.Text = "reButton2";
            this.reButton2.Click += new System.EventHandler(this.reButton2_Click);
            // 
            // reComboBox5
            // 
            this.reComboBox5.BackColor = System.Drawing.Color.Transparent;
            this.reComboBox5.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
            this.reComboBox5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.reComboBox5.BorderWidth = 1F;
            this.reComboBox5.CornerRadius = 1;
            this.reComboBox5.DropdownHeight = 170;
            this.reComboBox5.IsAutoDropDown = true;
            this.reComboBox5.IsCn = true;
            this.reComboBox5.IsHui = false;
            this.reComboBox5.IsTextMode = false;
            this.reComboBox5.IsZidingYi = false;
            this.reComboBox5.Items = new string[] {
        "画中画",
        "双分屏",
        "关闭"};
            this.reComboBox5.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
            this.reComboBox5.LabelText = "HDMI1";
            this.reComboBox5.Location = new System.Drawing.Point(1015, 9);
            this.reComboBox5.Name = "reComboBox5";
            this.reComboBox5.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.reComboBox5.SelectedIndex = 0;
            this.reComboBox5.SelectedText = "画中画";
            this.reComboBox5.SeparatorColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.reComboBox5.Size = new System.Drawing.Size(220, 45);
            this.reComboBox5.SkewAngle = -1F;
            this.reComboBox5.TabIndex = 49;
            this.reComboBox5.Tag = "PIPModel";
            this.reComboBox5.Text = "reComboBox5";
            this.reComboBox5.TextColor = System.Drawing.Color.White;
            this.reComboBox5.SelectedIndexChanged += new System.EventHandler(this.reComboBox5_SelectedIndexChanged);
            // 
            // PipSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.Controls.Add(this.reComboBox5);
            this.Controls.Add(this.reButton2);
            this.Controls.Add(this.reButton1);
            this.Controls.Add(this.reComboBox3);
            this.Controls.Add(this.reComboBox2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.reComboBox1);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Name = "PipSet";
            this.Size = new System.Drawing.Size(1259, 386);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ReComboBox reComboBox1;
        private Label label14;
        private Label label13;
        private Label label12;
        private Label label10;
        private Label label6;
        private Label label5;
        private Label label4;
        private Label label2;
        private Label label7;
        private ReComboBox reComboBox2;
        private ReComboBox reComboBox3;
        private ReButton reButton1;
        private ReButton reButton2;
        private ReComboBox reComboBox5;
    }
}
