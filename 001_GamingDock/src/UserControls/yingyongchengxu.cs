/*
 * Holds one row that pairs an application (process name, display name, launch path) with a display
 * mode taken from the monitor's VCP options. The application comes either from AppSelectionDialog,
 * opened by clicking reComboBox9, or from the browse button's file dialog. Each path updates all
 * three fields together and shows the display name in reComboBox9. "请选择" marks an unset
 * application throughout. Deleting a row re-lays-out the sibling rows and the two add buttons in
 * the parent, and is refused when only one row is left.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using static MilaZa.Core.AppState;

namespace MilaZa.UserControls
{
    public partial class yingyongchengxu : UserControl
    {
        public yingyongchengxu()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();

            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;

            // Replaces the designer's fixed mode list with the options reported in
            // AppState.MonitorAbility.
            InitSingleComboBox(reComboBox1, AppState.MonitorAbility);
            // The app combo's list holds only the placeholder; the real choice is made in the
            // dialog opened by reComboBox9_Click.
            reComboBox9.SuppressDropdownOnClick = true;
            reComboBox9.Click += reComboBox9_Click;

            GetApp();
        }

        /// <summary>
        /// Both names start at the "请选择" marker and appPath starts empty until an application is
        /// chosen.
        /// </summary>
        private string appProcessName = "请选择";
        private string appDisplayName = "请选择";
        private string appPath = string.Empty;

        public string AppName
        {
            get { return appProcessName; }
            set
            {
                // A blank value resets to the marker. The display name is derived only while it is
                // still unset, so setting "game.exe" on a fresh row shows "game".
                appProcessName = string.IsNullOrWhiteSpace(value) ? "请选择" : value;
                if (string.IsNullOrWhiteSpace(appDisplayName) || appDisplayName == "请选择")
                {
                    appDisplayName = GetDefaultDisplayName(appProcessName);
                }
                reComboBox9.SelectedText = appDisplayName;
            }
        }

        public string AppDisplayName
        {
            get { return appDisplayName; }
            set
            {
                // A blank display name falls back to the name derived from the current process
                // name.
                appDisplayName = string.IsNullOrWhiteSpace(value) ? GetDefaultDisplayName(appProcessName) : value;
                reComboBox9.SelectedText = appDisplayName;
            }
        }

        public string AppPath
        {
            get { return appPath; }
            set { appPath = value ?? string.Empty; }
        }

        public string ModeName
        {
            get { return reComboBox1.SelectedText; }
            set { reComboBox1.SelectedText = value; }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Find searches recursively by control Name, so a count above one means another row
            // will remain after this one is removed.
            if (Parent.Controls.Find("yingyongchengxu", true).Length > 1)
            {
                // This row is excluded from the list, so only the remaining rows are repositioned.
                // The first goes to Y=91 and each later one sits 100 below it. With three
                // remaining rows that gives 91, 191 and 291, the add buttons go to 3*100+91=391,
                // and the parent height becomes 391 plus the button height plus 106.
                Visible = false;
                List<Control> list = Parent.Controls.Find("yingyongchengxu", true).ToList();
                list.Remove(this);
                Control[] rows = list.ToArray();
                for (int i = 0; i < rows.Length; i++)
                {
                    if (i == 0)
                    {
                        rows[i].Location = new Point(rows[i].Location.X, 91);
                    }
                    else
                    {
                        rows[i].Location = new Point(rows[i].Location.X, i * 100 + rows[0].Location.Y);
                    }
                    if (i == rows.Length - 1)
                    {
                        rows[i].Location = new Point(rows[i].Location.X, i * 100 + rows[0].Location.Y);
                        AddAppButton addAppButton1 = Parent.Controls.Find("addAppButton1", true)[0] as AddAppButton;
                        addAppButton1.Location = new Point(addAppButton1.Location.X, rows.Length * 100 + rows[0].Location.Y);
                        AddAppButton addAppButton2 = Parent.Controls.Find("addAppButton2", true)[0] as AddAppButton;
                        addAppButton2.Location = new Point(addAppButton2.Location.X, rows.Length * 100 + rows[0].Location.Y);
                        Parent.Height = addAppButton1.Location.Y + addAppButton1.Height + 106;
                    }
                }
                // Removal and disposal come last because the layout loop above still reads Parent.
                Parent.Controls.Remove(this);
                Dispose();
                return;
            }
            MessageBox.Show("至少保留一个应用程序！");
        }



        private  void GetApp()
        {
            reComboBox9.Items = new[] { "请选择" };
            reComboBox9.SelectedText = appDisplayName;
        }

        private void reComboBox9_Click(object sender, EventArgs e)
        {
            // The marker is passed as an empty string, so the dialog receives no preselection.
            using (AppSelectionDialog dialog = new AppSelectionDialog(appProcessName == "请选择" ? string.Empty : appProcessName))
            {
                // Cancelling or confirming without a selection leaves the current application
                // unchanged.
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK || dialog.SelectedApp == null)
                {
                    return;
                }

                SetSelectedApp(dialog.SelectedApp);
            }
        }

        private void SetSelectedApp(StartMenuAppInfo app)
        {
            appProcessName = app.ProcessName;
            appDisplayName = string.IsNullOrWhiteSpace(app.DisplayName) ? GetDefaultDisplayName(app.ProcessName) : app.DisplayName;
            appPath = app.LaunchTarget ?? string.Empty;
            reComboBox9.SelectedText = appDisplayName;
        }

        private static string GetDefaultDisplayName(string processName)
        {
            if (string.IsNullOrWhiteSpace(processName) || processName == "请选择")
            {
                return "请选择";
            }

            // Strips the folder and extension, so "C:\\Games\\game.exe" becomes "game".
            return Path.GetFileNameWithoutExtension(processName);
        }

        private void reButton1_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The process name keeps the extension and the display name drops it.
                appPath = openFileDialog1.FileName;
                appProcessName = Path.GetFileName(openFileDialog1.FileName);
                appDisplayName = Path.GetFileNameWithoutExtension(openFileDialog1.FileName);
                reComboBox9.SelectedText = appDisplayName;
            }
        }

        #region VCP 读取与初始化
        private void InitSingleComboBox(ReComboBox combo, MonitorAbility ability)
        {
            try
            {
                if (combo == null || ability == null)
                {
                    return;
                }

                // Only the VCP entry with code 0x26 supplies the mode list. A missing entry or one
                // with no options disables the combo.
                int vcpCode = 0x26;
                var vcp = ability.Vcps.FirstOrDefault(v => v.Code == vcpCode);

                if (vcp == null || vcp.Options.Count == 0)
                {
                    Tools.SetControlToDisabledStyle(combo);
                    return;
                }

                var items = vcp.Options.Select(opt =>
                {
                    var mappingName = Tools.UnifiedMappingHelper.GetKey("DisplayModel", opt);
                    // Options without a mapping are shown as 未知 plus two hex digits, so option 10
                    // becomes "未知(0A)".
                    return string.IsNullOrEmpty(mappingName) ? $"未知({opt:X2})" : mappingName;
                }).ToList();

                combo.Items = items.ToArray();
                // The first mode is selected and the combo is enabled again in case it was
                // disabled earlier.
                combo.SelectedIndex = items.Count > 0 ? 0 : -1;
                combo.Enabled = true;
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the combo keeps whatever it showed before.
                LogHelper.Error($"初始化单个下拉框异常：{ex.Message}");
            }
        }
        #endregion
    }
}
