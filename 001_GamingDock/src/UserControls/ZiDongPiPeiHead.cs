/*
 * Header strip with a single "自动匹配" tab. Clicking the tab marks it selected and adds a ZiDongPiPei
 * panel to this control's parent. The panel is looked up by name first, so repeated clicks never
 * add a second one.
 */
using MilaZa.Core;
using MilaZa.Models;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MilaZa.UserControls
{
    public partial class ZiDongPiPeiHead : UserControl
    {
        public ZiDongPiPeiHead()
        {
            AutoScaleMode = AutoScaleMode.Inherit;
            InitializeComponent();
        }

        private void tiButton2_Click(object sender, EventArgs e)
        {
            tiButton2.IsSelectesd = true;
            openzidongpipei(true);//打开自动匹配
        }

        /// <summary>
        /// The false branch removes the panel by the same name; this class only ever calls with
        /// true.
        /// </summary>
        private void openzidongpipei(bool status)
        {
            if (status)
            {
                // 添加设置界面
                if (this.Parent.Controls.Find("ZiDongPiPei", true).Length == 0)
                {
                    ZiDongPiPei pipei = new ZiDongPiPei();
                    pipei.Name = "ZiDongPiPei";
                    pipei.Location = new Point(270, 98 + 100);
                    this.Parent.Controls.Add(pipei);
                }
            }
            else
            {
                // 如果头部显示游戏助手，则移除设置界面
                if (this.Parent.Controls.Find("ZiDongPiPei", true).Length != 0)
                {
                    this.Parent.Controls.RemoveByKey("ZiDongPiPei");
                }
            }
        }
    }
}
