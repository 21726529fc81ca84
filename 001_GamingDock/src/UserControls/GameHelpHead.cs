/*
 * Acts as a tab strip over five settings sub-pages that live in the parent container, not inside
 * this control. Each button click runs ShowSubPageWithLoadingAsync, which shows a loading message
 * and then runs a show delegate. That delegate marks the clicked button as selected, shows its
 * page (creating the page on first use) and hides the other four pages. After a short pause the
 * visible page is asked to refresh from the device. Pages are found by their Name through a
 * recursive search of Parent.Controls, so the name given at creation must match the name used in
 * every later lookup.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MilaZa.UserControls
{
    public partial class GameHelpHead : UserControl
    {
        /// <summary>
        /// Counts page switches across all five buttons so that only the newest switch closes the
        /// loading message. For example, clicking one tab takes number 1, and clicking another tab
        /// before the first refresh ends takes number 2. The first finally block then sees 1 ≠ 2
        /// and leaves the message open, and the second one closes it.
        /// </summary>
        private int _subPageSwitchVersion;

        public GameHelpHead()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
        }
        /// <summary>
        /// Opens the DisplaySet page. The refresh delegate runs only after showPage has created or
        /// shown that page, so its lookup can find it.
        /// </summary>
        private async void tiButton2_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(
                showPage: () =>
                {
                    tiButton2.IsSelectesd = true;
                    tiButton1.IsSelectesd = false;
                    tiButton3.IsSelectesd = false;
                    tiButton4.IsSelectesd = false;
                    tiButton5.IsSelectesd = false;

                    // The target page is shown before the others are hidden. Every page that
                    // exists gets an explicit visibility, so only the selected page stays visible.
                    opendisplayset(true);
                    opentimeset(false);
                    openzhunxingset(false);
                    openjujiset(false);
                    openfenweidengset(false);
                },
                refreshPage: async () =>
                {
                    // If there is no parent, or no control named DisplaySet of that type, the
                    // pattern match fails and the device refresh is skipped.
                    if (Parent?.Controls.Find("DisplaySet", true).FirstOrDefault() is DisplaySet page)
                    {
                        await page.RefreshFromDeviceAsync();
                    }
                });
        }

        /// <summary>
        /// Shows or hides the DisplaySet page. Hiding only sets Visible to false and does not
        /// remove or dispose the page. The same instance, with its state, is reused the next time
        /// it is shown.
        /// </summary>
        private void opendisplayset(bool status)
        {
            if (status)
            {
                // Passing true searches nested containers as well. Only the first match is used
                // after this, so a second control with the same name would be ignored.
                var displaysetpage= Parent.Controls.Find("DisplaySet", true);
                if (displaysetpage.Length == 0)
                {
                    DisplaySet newpage = new DisplaySet();
                    newpage.Name = "DisplaySet";
                    // All five pages use this same point in the parent's coordinates, so they
                    // stack on top of each other. Visibility and BringToFront decide which one is
                    // seen.
                    newpage.Location = new Point(270, 198);
                    Parent.Controls.Add(newpage);
                }
                else
                {
                    displaysetpage[0].Visible = true;
                    displaysetpage[0].BringToFront();
                }
            }
            else
            {
                var displaysetpage= Parent.Controls.Find("DisplaySet", true);
                if (displaysetpage.Length != 0)
                {
                    displaysetpage[0].Visible = false;
                }
            }

        }
        /// <summary>
        /// Opens the TimeSet page in the same way as the DisplaySet button, changing only which
        /// flag and page are set to true.
        /// </summary>
        private async void tiButton1_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(
                showPage: () =>
                {
                    tiButton2.IsSelectesd = false;
                    tiButton1.IsSelectesd = true;
                    tiButton3.IsSelectesd = false;
                    tiButton4.IsSelectesd = false;
                    tiButton5.IsSelectesd = false;

                    opendisplayset(false);
                    opentimeset(true);
                    openzhunxingset(false);
                    openjujiset(false);
                    openfenweidengset(false);
                },
                refreshPage: async () =>
                {
                    if (Parent?.Controls.Find("TimeSet", true).FirstOrDefault() is TimeSet page)
                    {
                        await page.RefreshFromDeviceAsync();
                    }
                });
        }
        /// <summary>
        /// Shows or hides the TimeSet page. It is created and added to Parent on first show,
        /// brought to the front on later shows, and only hidden otherwise.
        /// </summary>
        private void opentimeset(bool status)
        {
            if (status)
            {
                var timesetpage=Parent.Controls.Find("TimeSet", true);
                if (timesetpage.Length == 0)
                {
                    TimeSet newpage = new TimeSet();
                    newpage.Name = "TimeSet";
                    newpage.Location = new Point(270, 198);
                    Parent.Controls.Add(newpage);
                }
                else
                {
                    timesetpage[0].Visible = true;
                    timesetpage[0].BringToFront();
                }
            }
            else
            {
                var timesetpage = Parent.Controls.Find("TimeSet", true);
                if (timesetpage.Length != 0)
                {
                    timesetpage[0].Visible = false;
                }
            }

        }
        /// <summary>
        /// Opens the ZhunXingSet page, then refreshes it from the device once it is in place.
        /// </summary>
        private async void tiButton3_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(
                showPage: () =>
                {
                    tiButton2.IsSelectesd = false;
                    tiButton1.IsSelectesd = false;
                    tiButton3.IsSelectesd = true;
                    tiButton4.IsSelectesd = false;
                    tiButton5.IsSelectesd = false;

                    opendisplayset(false);
                    opentimeset(false);
                    openzhunxingset(true);
                    openjujiset(false);
                    openfenweidengset(false);
                },
                refreshPage: async () =>
                {
                    if (Parent?.Controls.Find("ZhunXingSet", true).FirstOrDefault() is ZhunXingSet page)
                    {
                        await page.RefreshFromDeviceAsync();
                    }
                });
        }
        /// <summary>
        /// Shows or hides the ZhunXingSet page. The name set on creation must match the string
        /// passed to Find here and in tiButton3_Click.
        /// </summary>
        private void openzhunxingset(bool status)
        {
            if (status)
            {
                var zhunxiangpage= Parent.Controls.Find("ZhunXingSet",true);
                if (zhunxiangpage.Length == 0)
                {
                    ZhunXingSet newpage = new ZhunXingSet();
                    newpage.Name = "ZhunXingSet";
                    newpage.Location = new Point(270, 198);
                    Parent.Controls.Add(newpage);
                }
                else
                {
                    zhunxiangpage[0].Visible = true;
                    zhunxiangpage[0].BringToFront();
                }
            }
            else
            {
                var zhunxiangpage= Parent.Controls.Find("ZhunXingSet", true);
                if (zhunxiangpage.Length != 0)
                {
                    zhunxiangpage[0].Visible = false;
                }
            }

        }
        /// <summary>
        /// Opens the JuJiSet page, then refreshes it from the device once it is in place.
        /// </summary>
        private async void tiButton4_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(
                showPage: () =>
                {
                    tiButton2.IsSelectesd = false;
                    tiButton1.IsSelectesd = false;
                    tiButton3.IsSelectesd = false;
                    tiButton4.IsSelectesd = true;
                    tiButton5.IsSelectesd = false;

                    opendisplayset(false);
                    opentimeset(false);
                    openzhunxingset(false);
                    openjujiset(true);
                    openfenweidengset(false);
                },
                refreshPage: async () =>
                {
                    if (Parent?.Controls.Find("JuJiSet", true).FirstOrDefault() is JuJiSet page)
                    {
                        await page.RefreshFromDeviceAsync();
                    }
                });
        }
        /// <summary>
        /// Shows or hides the JuJiSet page, following the same create, show or hide rules as the
        /// other four page helpers.
        /// </summary>
        private void openjujiset(bool status)
        {
            if (status)
            {
                var jujipage= Parent.Controls.Find("JuJiSet", true);
                if (jujipage.Length == 0)
                {
                    JuJiSet newpage = new JuJiSet();
                    newpage.Name = "JuJiSet";
                    newpage.Location = new Point(270, 198);
                    Parent.Controls.Add(newpage);
                }
                else
                {
                    jujipage[0].Visible = true;
                    jujipage[0].BringToFront();
                }
            }
            else
            {
                var jujipage= Parent.Controls.Find("JuJiSet", true);
                if (jujipage.Length != 0)
                {
                    jujipage[0].Visible = false;
                }
            }

        }
        /// <summary>
        /// Opens the FenWeiDengSet page, then refreshes it from the device once it is in place.
        /// </summary>
        private async void tiButton5_Click(object sender, EventArgs e)
        {
            await ShowSubPageWithLoadingAsync(
                showPage: () =>
                {
                    tiButton2.IsSelectesd = false;
                    tiButton1.IsSelectesd = false;
                    tiButton3.IsSelectesd = false;
                    tiButton4.IsSelectesd = false;
                    tiButton5.IsSelectesd = true;

                    opendisplayset(false);
                    opentimeset(false);
                    openzhunxingset(false);
                    openjujiset(false);
                    openfenweidengset(true);
                },
                refreshPage: async () =>
                {
                    if (Parent?.Controls.Find("FenWeiDengSet", true).FirstOrDefault() is FenWeiDengSet page)
                    {
                        await page.RefreshFromDeviceAsync();
                    }
                });
        }
        /// <summary>
        /// Shows or hides the FenWeiDengSet page. When the page is hidden and not found, nothing
        /// happens.
        /// </summary>
        private void openfenweidengset(bool status)
        {
            if (status)
            {
                var fenweidengpage= Parent.Controls.Find("FenWeiDengSet", true);
                if (fenweidengpage.Length == 0)
                {
                    FenWeiDengSet newpage = new FenWeiDengSet();
                    newpage.Name = "FenWeiDengSet";
                    newpage.Location = new Point(270, 198);
                    Parent.Controls.Add(newpage);
                }
                else
                {
                    fenweidengpage[0].Visible = true;
                    fenweidengpage[0].BringToFront();
                }
            }
            else
            {
                var fenweidengpage= Parent.Controls.Find("FenWeiDengSet", true);
                if (fenweidengpage.Length != 0)
                {
                    fenweidengpage[0].Visible = false;
                }
            }

        }
        /// <summary>
        /// Runs one tab switch inside a loading message. showPage runs on the calling thread, and
        /// refreshPage is optional and skipped when null. The finally block closes the message
        /// whether the switch succeeds or throws, but only when no newer switch has started.
        /// </summary>
        private async Task ShowSubPageWithLoadingAsync(Action showPage, Func<Task> refreshPage = null)
        {
            // The pre-increment gives this call its own number, which the finally block compares
            // against the shared counter.
            int switchVersion = ++_subPageSwitchVersion;
            var parentForm = FindForm();
            Core.CenterFormClass.ShowCentered("加载中...", parentForm);
            try
            {
                showPage();
                // Awaiting here gives the UI thread a turn before the device refresh begins.
                await Task.Delay(50);
                if (refreshPage != null)
                {
                    // While this await is pending, another click can start a new switch and raise
                    // _subPageSwitchVersion.
                    await refreshPage();
                }
            }
            finally
            {
                // An older switch that finishes late leaves the loading message alone, so the
                // newer switch's message is not closed while that switch is still running.
                if (switchVersion == _subPageSwitchVersion)
                {
                    Core.CenterFormClass.CloseLoading();
                }
            }
        }
    }
}
