/*
 * Switches between two pages placed in the parent container: one for other settings and one for
 * firmware upgrade. Each page is created the first time it is requested and only has its
 * visibility toggled after that. A click shows a loading popup, sets the selected state of both
 * buttons, shows one page and hides the other. For the settings page, it then waits for that page
 * to reload from the device before the popup closes.
 */
using MilaZa.Core;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MilaZa.UserControls
{
    public partial class QiTaSetHead : UserControl
    {
        public QiTaSetHead()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
        }

        private async void tiButton2_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(
                () =>
                {
                    tiButton2.IsSelectesd = true;
                    tiButton1.IsSelectesd = false;
                    qitaset(true);
                    gujianshengji(false);
                },
                async () =>
                {
                    // This runs after showPage, so the page already exists if Parent was set; Find
                    // matches by Name, which is why creation assigns it.
                    if (Parent?.Controls.Find("QiTaSet", true).FirstOrDefault() is QiTaSet qitaSet)
                    {
                        await qitaSet.RefreshFromDeviceAsync();
                    }
                });
        }

        /// <summary>
        /// Both pages sit at (270, 198), so hiding one while showing the other keeps them from
        /// overlapping; without a Parent nothing happens.
        /// </summary>
        private void qitaset(bool status)
        {
            if (Parent == null)
                return;

            if (status)
            {
                var controls = Parent.Controls.Find("QiTaSet", true);
                // The first request adds a new page; later requests make the first match visible
                // instead of adding a duplicate.
                if (controls.Length == 0)
                {
                    QiTaSet qitaSet = new QiTaSet();
                    qitaSet.Name = "QiTaSet";
                    qitaSet.Location = new System.Drawing.Point(270, 198);
                    Parent.Controls.Add(qitaSet);
                }
                else
                {
                    controls[0].Visible = true;
                }
            }
            else
            {
                var controls = Parent.Controls.Find("QiTaSet", true);
                if (controls.Length > 0)
                {
                    controls[0].Visible = false;
                }
            }
        }

        private async void tiButton1_Click(object sender, EventArgs e)
        {
            // No refresh delegate is passed, so the firmware page is shown without reloading
            // anything.
            await ShowSubPageWithLoadingAsync(() =>
            {
                tiButton2.IsSelectesd = false;
                tiButton1.IsSelectesd = true;
                qitaset(false);
                gujianshengji(true);
            });
        }

        /// <summary>
        /// Same create-or-toggle logic as qitaset, keyed on the name "GuJianShengJi".
        /// </summary>
        private void gujianshengji(bool status)
        {
            if (Parent == null)
                return;

            if (status)
            {
                var controls = Parent.Controls.Find("GuJianShengJi", true);
                if (controls.Length == 0)
                {
                    GuJianShengJi gujianshengji = new GuJianShengJi();
                    gujianshengji.Name = "GuJianShengJi";
                    gujianshengji.Location = new System.Drawing.Point(270, 198);
                    Parent.Controls.Add(gujianshengji);
                }
                else
                {
                    controls[0].Visible = true;
                }
            }
            else
            {
                var controls = Parent.Controls.Find("GuJianShengJi", true);
                if (controls.Length > 0)
                {
                    controls[0].Visible = false;
                }
            }
        }

        private async Task ShowSubPageWithLoadingAsync(Action showPage, Func<Task> refreshPage = null)
        {
            var owner = this.FindForm();
            CenterFormClass.ShowCentered("加载中...", owner);
            try
            {
                showPage.Invoke();
                // Yielding briefly lets queued layout and paint messages run before the refresh
                // starts.
                await Task.Delay(50);
                if (refreshPage != null)
                {
                    await refreshPage();
                }
            }
            finally
            {
                // This sits in finally, so the popup closes even if showPage or refreshPage
                // throws.
                CenterFormClass.CloseLoading();
            }
        }
    }
}
