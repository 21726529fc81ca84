/*
 * Builds the hotkey settings page: a master switch tied to Tools.HotkeyExecutor.GlobalEnabled,
 * then one row per HotkeyManager.Items entry with a read-only key box and a per-item switch. Each
 * row's handlers capture that row's item, so any edit writes straight into the item and then calls
 * HotkeyManager.Save. New key combinations are taken from the box's KeyDown event through
 * ChangeKey.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;

namespace MilaZa.UserControls
{
    /// <summary>
    /// 快捷键页：总开关与各快捷键的组合键、开关；改动即保存到 KuaiJieJian.json 并重新注册
    /// </summary>
    public class KuaiJieJian : UserControl
    {
        private readonly OpenClose openClose1 = new OpenClose();

        public KuaiJieJian()
        {
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.FromArgb(30, 166, 166, 166);
            // The height is 100 plus 60 per item, matching rows that start at y = 80 and step by
            // 60; for example, 5 items give a height of 400.
            Size = new Size(1259, 100 + HotkeyManager.Items.Count * 60);

            AddLabel("开启/关闭", Color.White, new Point(23, 20));
            AddLabel("开启后，在任何界面按下列组合键即可直接调节显示器；点击组合键框后按下新的组合键即可修改", Color.FromArgb(142, 142, 142), new Point(124, 20));
            Controls.Add(new Label { BackColor = Color.FromArgb(57, 57, 57), Location = new Point(16, 54), Size = new Size(1220, 1) });

            openClose1.Location = new Point(1170, 20);
            openClose1.IsOpen = Tools.HotkeyExecutor.GlobalEnabled;
            openClose1.Click += (s, e) =>
            {
                // The switch state is negated because the handler treats IsOpen as the state
                // before the click, as openClose_Click in OLEDSet also does.
                Tools.HotkeyExecutor.GlobalEnabled = !openClose1.IsOpen;
                HotkeyManager.Save();
            };
            Controls.Add(openClose1);

            int y = 80;
            foreach (var item in HotkeyManager.Items)
            {
                AddLabel(item.Name, Color.White, new Point(23, y + 4));

                var keyBox = new TextBox
                {
                    Name = "keyBox_" + item.Command,
                    ReadOnly = true,
                    Cursor = Cursors.Hand,
                    BorderStyle = BorderStyle.FixedSingle,
                    BackColor = ThemeColors.BackgroundDarker,
                    ForeColor = Color.White,
                    Font = FontManager.CreateRegular(10.5F),
                    Text = HotkeyManager.KeyText(item.Key),
                    Location = new Point(300, y),
                    Size = new Size(260, 30),
                };
                // The lambda captures this iteration's item and keyBox. Because the box is
                // read-only, key presses reach ChangeKey and never edit the text directly.
                keyBox.KeyDown += (s, e) => ChangeKey(item, keyBox, e);
                Controls.Add(keyBox);

                var kaiguan = new OpenClose { Name = "openClose_" + item.Command, IsOpen = item.Enabled, Location = new Point(1170, y + 2) };
                kaiguan.Click += (s, e) =>
                {
                    // As with the master switch, the item takes the opposite of the pre-click
                    // IsOpen value.
                    item.Enabled = !kaiguan.IsOpen;
                    HotkeyManager.Save();
                };
                Controls.Add(kaiguan);
                y += 60;
            }
        }

        private void AddLabel(string text, Color color, Point location)
        {
            Controls.Add(new Label
            {
                AutoSize = true,
                BackColor = Color.Transparent,
                Font = FontManager.CreateRegular(10.5F),
                ForeColor = color,
                Location = location,
                Text = text,
            });
        }

        // 按下的组合键须带 Ctrl 或 Alt（单键会占用正常输入），只按修饰键时等待
        private static void ChangeKey(HotkeyItem item, TextBox keyBox, KeyEventArgs e)
        {
            // The key is suppressed even when the combination is rejected below, so it never
            // produces a character.
            e.SuppressKeyPress = true;
            // Pressing Ctrl alone gives KeyCode ControlKey and waits for the next key. Shift+A has
            // neither Ctrl nor Alt and is ignored. Ctrl+Shift+F5 passes the check.
            if (e.KeyCode is Keys.ControlKey or Keys.ShiftKey or Keys.Menu || (e.Modifiers & (Keys.Control | Keys.Alt)) == 0)
            {
                return;
            }

            // KeyData holds the key code plus its modifier flags, so the whole combination is
            // stored.
            item.Key = e.KeyData;
            keyBox.Text = HotkeyManager.KeyText(item.Key);
            LogHelper.Info($"快捷键修改：{item.Name} {keyBox.Text}");
            HotkeyManager.Save();
        }
    }
}
