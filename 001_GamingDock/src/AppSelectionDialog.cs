/*
 * Modal picker that fills a single-column list with the applications returned by
 * StartMenuAppProvider. It preselects any entry whose ProcessName matches the name passed to the
 * constructor. OK and double-click both go through QueDing, which maps the selected list index
 * back into the apps list. Browse instead builds a StartMenuAppInfo from the chosen .exe path.
 * Either way SelectedApp is set and the dialog closes with DialogResult.OK; Cancel closes without
 * setting SelectedApp.
 */
using MilaZa.Controls;
using MilaZa.Core;

namespace MilaZa
{
    /// <summary>
    /// 选择应用程序：列出开始菜单中的应用（StartMenuAppProvider），或浏览选择 .exe；确定后由 SelectedApp 返回
    /// </summary>
    public class AppSelectionDialog : Form
    {
        private readonly ListView listView1 = new ListView();
        private readonly ImageList imageList1 = new ImageList();
        private readonly Label label1 = new Label();
        private readonly ReButton reButton1 = new ReButton();
        private readonly ReButton reButton2 = new ReButton();
        private readonly ReButton reButton3 = new ReButton();
        private readonly OpenFileDialog openFileDialog1 = new OpenFileDialog();
        /// <summary>
        /// Starts as an empty list, so a provider call that throws leaves nothing to iterate
        /// instead of null.
        /// </summary>
        private IReadOnlyList<StartMenuAppInfo> apps = Array.Empty<StartMenuAppInfo>();

        public StartMenuAppInfo SelectedApp { get; private set; }

        public AppSelectionDialog(string initialProcessName)
        {
            Text = "选择应用程序";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 520);
            BackColor = ThemeColors.BackgroundDark;
            ForeColor = Color.White;
            Font = FontManager.CreateRegular(10F);
            AppIconHelper.ApplyTo(this);

            imageList1.ImageSize = new Size(24, 24);
            imageList1.ColorDepth = ColorDepth.Depth32Bit;
            listView1.View = View.Details;
            listView1.HeaderStyle = ColumnHeaderStyle.None;
            listView1.FullRowSelect = true;
            listView1.MultiSelect = false;
            listView1.HideSelection = false;
            listView1.BorderStyle = BorderStyle.FixedSingle;
            listView1.BackColor = ThemeColors.BackgroundDarker;
            listView1.ForeColor = Color.White;
            listView1.SmallImageList = imageList1;
            listView1.Location = new Point(15, 15);
            listView1.Size = new Size(430, 440);
            listView1.Columns.Add("应用程序", 405);
            listView1.DoubleClick += (s, e) => QueDing();

            label1.ForeColor = ThemeColors.MutedText;
            label1.BackColor = ThemeColors.BackgroundDarker;
            label1.TextAlign = ContentAlignment.MiddleCenter;
            // Placed over the middle of the list and shown only when the list is empty. The
            // BringToFront call below keeps it above the list, which is added to Controls after
            // it.
            label1.Bounds = new Rectangle(25, 180, 410, 60);
            label1.Text = "未找到开始菜单中的应用程序，请点击“浏览”选择 .exe 文件";
            label1.Visible = false;

            reButton1.LabelText = "浏览";
            reButton1.Bounds = new Rectangle(15, 470, 90, 34);
            reButton1.Click += reButton1_Click;
            reButton2.LabelText = "确定";
            reButton2.Bounds = new Rectangle(255, 470, 90, 34);
            reButton2.Click += (s, e) => QueDing();
            reButton3.LabelText = "取消";
            reButton3.Bounds = new Rectangle(355, 470, 90, 34);
            // Setting DialogResult on a form shown modally closes it.
            reButton3.Click += (s, e) => DialogResult = DialogResult.Cancel;

            openFileDialog1.Filter = "应用程序|*.exe";
            Controls.Add(label1);
            Controls.Add(listView1);
            Controls.Add(reButton1);
            Controls.Add(reButton2);
            Controls.Add(reButton3);
            label1.BringToFront();

            // Runs last because it fills listView1 and toggles label1, both configured above.
            LoadApps(initialProcessName);
        }

        private void LoadApps(string initialProcessName)
        {
            try
            {
                apps = StartMenuAppProvider.GetApps();
            }
            catch (Exception ex)
            {
                LogHelper.Warn("读取开始菜单应用程序失败：" + ex.Message);
            }

            foreach (var app in apps)
            {
                // -1 means the item has no image. Icons are only ever appended, so a new icon's
                // index is Count - 1; for example, the third icon added gets index 2.
                int imageIndex = -1;
                if (app.IconImage != null)
                {
                    imageList1.Images.Add(app.IconImage);
                    imageIndex = imageList1.Images.Count - 1;
                }
                var item = listView1.Items.Add(app.DisplayName, imageIndex);
                // Process names are compared case-insensitively, so an initial name of "game.exe"
                // preselects an entry whose ProcessName is "Game.exe".
                if (!string.IsNullOrEmpty(initialProcessName) && string.Equals(app.ProcessName, initialProcessName, StringComparison.OrdinalIgnoreCase))
                {
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
            // The hint shows only when nothing was loaded, including the case where the provider
            // threw.
            label1.Visible = apps.Count == 0;
        }

        private void QueDing()
        {
            // With no selection it returns without closing, so the dialog stays open.
            if (listView1.SelectedIndices.Count == 0)
            {
                return;
            }
            // Items were added in the same order as apps, so a list index is also an index into
            // apps.
            SelectedApp = apps[listView1.SelectedIndices[0]];
            DialogResult = DialogResult.OK;
        }

        private void reButton1_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // The browsed file becomes DisplayName (name without extension), ProcessName (name
                // with extension) and LaunchTarget (full path). For example, C:\Games\Foo.exe
                // gives Foo, Foo.exe and the full path.
                SelectedApp = new StartMenuAppInfo
                {
                    DisplayName = Path.GetFileNameWithoutExtension(openFileDialog1.FileName),
                    ProcessName = Path.GetFileName(openFileDialog1.FileName),
                    LaunchTarget = openFileDialog1.FileName
                };
                DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These two are not in Controls, so disposing the form's child controls does not
                // reach them.
                imageList1.Dispose();
                openFileDialog1.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
