/*
 * A settings panel of twelve layout tiles and two buttons that remembers one chosen desktop split
 * layout and drives the host form's snap-assist overlay. The constructor reads the saved choice
 * from a JSON file beside the executable and re-checks the matching tiles by control name. A tile
 * click goes through SelectLayout, which leaves at most that tile checked, rewrites the file
 * through FenquPeiZhi and, if the overlay is already showing, re-shows or hides it. The buttons
 * show the overlay for the checked tile or hide it, and fenQuModel and fenqupath are the shared
 * state behind the saving.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Views.DeskAssistCs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MilaZa.UserControls
{
    public partial class ZhuoMianFenQuSet : UserControl
    {
        string fenqupath = AppDomain.CurrentDomain.BaseDirectory + "FenQu.json";
        /// <summary>
        /// Starts with an empty list so FenquPeiZhi can clear, add and remove even when no file has
        /// been read.
        /// </summary>
        Models.FenQuModel fenQuModel = new Models.FenQuModel() { fenqu = new List<Models.Fenqu>() };
        string monitorId = "";
        float scale = 1;
        bool isfirst = true;
        public ZhuoMianFenQuSet()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
            monitorId = Tools.GetmonitorId();
            // A new file is created empty and the model keeps its empty list; nothing is written
            // until a tile is clicked.
            if (!System.IO.File.Exists(fenqupath))
            {
                System.IO.File.Create(fenqupath).Close();
            }
            else
            {
                fenQuModel = JsonConvert.DeserializeObject<Models.FenQuModel>(System.IO.File.ReadAllText(fenqupath));
                // A null result from deserialization resets the model to a fresh empty list
                // instead of leaving it null.
                if (fenQuModel != null)
                {
                    if (fenQuModel.fenqu == null)
                        fenQuModel.fenqu = new List<Models.Fenqu>();
                    // Controls.Find searches nested children by Name, so this has to run after
                    // InitializeComponent sets the names. Saved names that match no control are
                    // skipped but stay in the model, and several saved entries can check several
                    // tiles.
                    for (int i = 0; i < fenQuModel.fenqu.Count; i++)
                    {
                        Control[] ctls = Controls.Find(fenQuModel.fenqu[i].controlname, true);
                        if (ctls.Length > 0)
                        {
                            if (ctls[0] is Controls.FenQuCheckBox && ctls[0] != null)
                            {
                                Controls.FenQuCheckBox cb = ctls[0] as Controls.FenQuCheckBox;
                                cb.IsChecked = true;
                            }
                        }
                    }
                }
                else
                {
                    fenQuModel = new Models.FenQuModel() { fenqu = new List<Models.Fenqu>() };
                }
            }
            // HandleCreated can fire again if the handle is recreated, and isfirst makes sure the
            // label font is divided only once. For example, 10.5 at a scale of 1.5 becomes 7.
            HandleCreated += (s, e) =>
            {
                if (isfirst)
                {
                    using (Graphics g = CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(g);
                    }
                    Font newFont = FontManager.CreateRegular(label1.Font.Size / scale, FontStyle.Regular);
                    label1.Font = newFont;
                    isfirst = false;
                }
            };
        }
        /// <summary>
        /// Checking replaces the whole list with one entry holding the control name and the layout
        /// enum's name. Unchecking removes entries with that name, and the full model is then
        /// rewritten to the file.
        /// </summary>
        void FenquPeiZhi(bool status, Controls.FenQuCheckBox fqcb)//无所谓全选部选 布局只要一条 不然会看起来很难看
        {
            if (status == true)
            {
                fenQuModel.fenqu.Clear();
                fenQuModel.fenqu.Add(new Models.Fenqu() { controlname = fqcb.Name, fenqutype = fqcb.Fenqu.ToString() });
            }
            else
                fenQuModel.fenqu.RemoveAll((Models.Fenqu f) => { return f.controlname == fqcb.Name; });
            System.IO.File.WriteAllText(fenqupath, JsonConvert.SerializeObject(fenQuModel));
        }

        private void SelectLayout(Controls.FenQuCheckBox target)
        {
            DesktopSnapAssistService snapAssistService = GetSnapAssistService();
            Controls.FenQuCheckBox[] items = GetLayoutCheckBoxes();
            // The new state is read before the loop, because the loop changes target.IsChecked.
            // Clicking an already checked tile gives false, so every tile ends up unchecked, its
            // entry is removed and a visible overlay is hidden.
            bool checkedValue = !target.IsChecked;

            foreach (Controls.FenQuCheckBox item in items)
            {
                item.IsChecked = ReferenceEquals(item, target) && checkedValue;
            }

            FenquPeiZhi(checkedValue, target);
            // The overlay is updated only when it is already visible. If no layout maps to the
            // enum value, nothing more happens.
            if (checkedValue && snapAssistService?.IsVisible == true)
            {
                DesktopSnapAssistLayout layout = DesktopSnapAssistLayouts.GetLayout(target.Fenqu);
                if (layout != null)
                {
                    snapAssistService.Show(layout, 30000);
                    return;
                }
            }
            else if (!checkedValue && snapAssistService?.IsVisible == true)
            {
                snapAssistService.Hide();
            }
        }

        private DesktopSnapAssistService GetSnapAssistService()
        {
            // Gives null when this control is not inside that form, and every caller checks for
            // null.
            return (FindForm() as GARTETROMain)?.DesktopSnapAssistService;
        }

        private Controls.FenQuCheckBox[] GetLayoutCheckBoxes()
        {
            // Array order decides which tile GetSelectedLayoutCheckBox returns when more than one
            // is checked after loading.
            return new[]
            {
                fenQuCheckBox1,
                fenQuCheckBox2,
                fenQuCheckBox3,
                fenQuCheckBox4,
                fenQuCheckBox5,
                fenQuCheckBox6,
                fenQuCheckBox7,
                fenQuCheckBox8,
                fenQuCheckBox9,
                fenQuCheckBox10,
                fenQuCheckBox11,
                fenQuCheckBox12
            };
        }

        private Controls.FenQuCheckBox GetSelectedLayoutCheckBox()
        {
            return GetLayoutCheckBoxes().FirstOrDefault(item => item.IsChecked);
        }

        private void fenQuCheckBox1_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox1);
        }

        private void fenQuCheckBox2_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox2);
        }

        private void fenQuCheckBox3_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox3);
        }

        private void fenQuCheckBox4_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox4);
        }

        private void fenQuCheckBox8_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox8);
        }

        private void fenQuCheckBox7_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox7);
        }

        private void fenQuCheckBox6_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox6);
        }

        private void fenQuCheckBox5_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox5);
        }

        private void fenQuCheckBox12_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox12);
        }

        private void fenQuCheckBox11_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox11);
        }

        private void fenQuCheckBox10_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox10);
        }

        private void fenQuCheckBox9_Click(object sender, EventArgs e)
        {
            SelectLayout(fenQuCheckBox9);
        }

        /// <summary>
        /// Shows the overlay for the checked tile whether or not it is visible now. It returns
        /// quietly when there is no service or no mapped layout, and any exception is swallowed by
        /// the empty catch.
        /// </summary>
        private void reButton1_Click(object sender, EventArgs e)
        {
            try
            {
                DesktopSnapAssistService snapAssistService = GetSnapAssistService();
                if (snapAssistService == null)
                {
                    return;
                }

                Controls.FenQuCheckBox selectedCheckBox = GetSelectedLayoutCheckBox();
                if (selectedCheckBox == null)
                {
                    MessageBox.Show("请先选择分区布局");
                    return;
                }

                DesktopSnapAssistLayout layout = DesktopSnapAssistLayouts.GetLayout(selectedCheckBox.Fenqu);
                if (layout == null)
                {
                    return;
                }

                snapAssistService.Show(layout, 30000);
            }
            catch { }
        }

        private void reButton2_Click(object sender, EventArgs e)
        {
            // Hides the overlay only when the host form provides the service.
            GetSnapAssistService()?.Hide();
        }
    }
}
