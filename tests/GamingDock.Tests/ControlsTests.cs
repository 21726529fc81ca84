/*
 * Drives the custom-drawn controls with real window messages. ShowForm puts controls on a visible
 * 800x500 form at the screen origin. At walks down the child controls to the deepest one under a
 * form point. Send turns that point into the target's client coordinates, calls WndProc by
 * reflection, and then pumps events. The tests cover ReComboBox opening, picking and closing, its
 * SelectedText rules, the order of GradientSlider events during a drag, OpenClose click behaviour,
 * and loading images and icons from assembly resources.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MilaZa.Controls;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 自绘控件的鼠标操作：窗体真的显示出来（xvfb 下），按窗体坐标找到点中的控件，
    // 把 WM_LBUTTONDOWN / WM_MOUSEMOVE / WM_LBUTTONUP 送进它的窗口过程（与系统投递鼠标消息走同一条路）
    public class ControlsTests
    {
        /// <summary>
        /// Win32 mouse message ids, plus the MK_LBUTTON key flag that is carried in wParam.
        /// </summary>
        private const int WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, MK_LBUTTON = 1;

        private static readonly MethodInfo WndProc =
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private static Form ShowForm(params Control[] controls)
        {
            // Manual start at (0,0) keeps the form's position on screen predictable.
            var form = new Form { ClientSize = new Size(800, 500), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
            form.Controls.AddRange(controls);
            form.Show();
            // DoEvents lets the form finish showing and create its child handles before any
            // message is sent.
            Application.DoEvents();
            return form;
        }

        private static Control At(Control parent, Point p)
        {
            Control child = parent.GetChildAtPoint(p);
            // Recurses with the point shifted into each child's coordinates. For example, form
            // point (200,70) over a combo box at (100,50) becomes (100,20) inside it.
            return child == null ? parent : At(child, new Point(p.X - child.Left, p.Y - child.Top));
        }

        private static void Send(Form form, int msg, Point formPoint, int keys, Control target = null)
        {
            // An explicit target keeps a drag going to one control even when the point lies
            // outside it.
            target ??= At(form, formPoint);
            Point local = target.PointToClient(form.PointToScreen(formPoint));
            // lParam packs the client Y coordinate into the high word and X into the low 16 bits,
            // as Win32 mouse messages expect.
            var m = Message.Create(target.Handle, msg, (IntPtr)keys, (IntPtr)((local.Y << 16) | (local.X & 0xFFFF)));
            WndProc.Invoke(target, new object[] { m });
            Application.DoEvents();
        }

        private static void Click(Form form, Point formPoint)
        {
            Control target = At(form, formPoint);
            // Finds the control once, so that the down and the up messages reach the same target,
            // as they do in a real click.
            Send(form, WM_LBUTTONDOWN, formPoint, MK_LBUTTON, target);
            Send(form, WM_LBUTTONUP, formPoint, 0, target);
        }

        [Fact]
        public void ReComboBox_click_opens_list_and_picking_an_item_raises_SelectedIndexChanged_with_it() => OnUi(() =>
        {
            var combo = new ReComboBox
            {
                Items = new[] { "自动", "USB", "Type-C", "KVM-Type-C USB3.0 EN" },
                Location = new Point(100, 50),
                Size = new Size(220, 45)
            };
            combo.SelectedIndex = 0;
            var seen = new List<string>();
            combo.SelectedIndexChanged += (s, e) => seen.Add(combo.SelectedIndex + ":" + combo.SelectedText);
            using (Form form = ShowForm(combo))
            {
                // (200,70) lies inside the combo box, which sits at (100,50) with size 220x45.
                Click(form, new Point(200, 70));
                Assert.True(combo.DroppedDown);

                // 列表在框下方，逐项等高：点第三项的中间
                Control list = At(form, new Point(200, 100));
                Assert.NotSame(combo, list);
                int itemHeight = list.Height / combo.Items.Length;
                // Item height is the list height divided by 4 items, so the middle of the third
                // item is Top plus 2.5 item heights.
                Click(form, new Point(200, list.Top + itemHeight * 2 + itemHeight / 2));

                Assert.Equal(new[] { "2:Type-C" }, seen);
                Assert.False(combo.DroppedDown);
                Assert.Equal("Type-C", combo.LabelText);
            }

            // 列表开着时关窗：窗体先释放列表、再释放本框，之后的点击不再经过已释放列表的消息过滤器
            var open = new ReComboBox { Items = new[] { "开启", "关闭" }, Location = new Point(100, 50), Size = new Size(220, 45) };
            Form closing = ShowForm(open);
            Click(closing, new Point(200, 70));
            Assert.True(open.DroppedDown);
            closing.Close();
            Assert.True(closing.IsDisposed);
            var down = Message.Create(IntPtr.Zero, WM_LBUTTONDOWN, IntPtr.Zero, IntPtr.Zero);
            // FilterMessage returning false shows that no message filter is still catching clicks
            // after the form has closed.
            Assert.False(Application.FilterMessage(ref down));
        });

        [Fact]
        public void ReComboBox_SelectedText_selects_by_text_and_shows_unknown_text_with_no_index() => OnUi(() =>
        {
            var combo = new ReComboBox { Items = new[] { "画中画", "双分屏", "关闭" } };
            combo.SelectedIndex = 0;
            int raised = 0;
            combo.SelectedIndexChanged += (s, e) => raised++;

            combo.SelectedText = "关闭";
            Assert.Equal(2, combo.SelectedIndex);
            // Setting the same text a second time must not raise the event again.
            combo.SelectedText = "关闭";
            Assert.Equal(1, raised);

            // Text that is not in Items gives index -1, is shown as the label, and still raises
            // the event.
            combo.SelectedText = "不支持";
            Assert.Equal(-1, combo.SelectedIndex);
            Assert.Equal("不支持", combo.LabelText);
            Assert.Equal(2, raised);
        });

        [Fact]
        public void GradientSlider_drag_raises_MouseDown_then_ValueChanged_then_MouseUp_with_the_final_value() => OnUi(() =>
        {
            var slider = new GradientSlider { Minimum = 0, Maximum = 100, Location = new Point(50, 50), Size = new Size(212, 18) };
            slider.Value = 50;
            var log = new List<string>();
            slider.MouseDown += (s, e) => log.Add("down");
            slider.ValueChanged += (s, e) => log.Add("value " + slider.Value);
            slider.MouseUp += (s, e) => log.Add("up " + slider.Value);
            using (Form form = ShowForm(slider))
            {
                // 圆钮 12 像素：可拖范围 x = 6..206（相对控件），每 2 像素 1 格
                Send(form, WM_LBUTTONDOWN, new Point(50 + 26, 59), MK_LBUTTON);
                // A move to x offset 106 is 100 pixels past the start at 6, which is 50 at two
                // pixels per step, after the press at 26 gave 10.
                Send(form, WM_MOUSEMOVE, new Point(50 + 106, 59), MK_LBUTTON);
                // Offset 400 lies past the slider, so the move is sent to the slider directly and
                // the value clamps at Maximum, 100.
                Send(form, WM_MOUSEMOVE, new Point(50 + 400, 59), MK_LBUTTON, slider);
                Send(form, WM_LBUTTONUP, new Point(50 + 400, 59), 0, slider);
            }
            // MouseDown must come before any ValueChanged, and MouseUp must report the final
            // value.
            Assert.Equal(new[] { "down", "value 10", "value 50", "value 100", "up 100" }, log);
        });

        [Fact]
        public void OpenClose_click_is_seen_with_the_old_state_then_flips_unless_the_handler_set_it() => OnUi(() =>
        {
            var toggle = new OpenClose { Location = new Point(20, 20) };
            var seen = new List<bool>();
            bool refuse = false;
            toggle.Click += (s, e) =>
            {
                // The handler sees IsOpen before the control flips it.
                seen.Add(toggle.IsOpen);
                if (refuse && !toggle.IsOpen)
                    toggle.IsOpen = false; // 如 JuJiSet：DIC 已开，保持关闭
            };
            using (Form form = ShowForm(toggle))
            {
                Click(form, new Point(30, 30));
                Assert.True(toggle.IsOpen);
                Click(form, new Point(30, 30));
                Assert.False(toggle.IsOpen);
                refuse = true;
                // With refuse set, the handler assigns false while IsOpen is still false, and the
                // control then stays off instead of flipping.
                Click(form, new Point(30, 30));
                Assert.False(toggle.IsOpen);
            }
            Assert.Equal(new[] { false, true, false }, seen);
        });

        // resx 里的图片/图标要靠 GenerateResourceUsePreserializedResources + System.Resources.Extensions 才能在 Linux 上编进去、在 Mono 下读出
        [Fact]
        public void Images_and_icons_load_from_the_assembly_resources() => OnUi(() =>
        {
            // The Loading form's icon and the headback image are read and their sizes checked,
            // which proves that the resources decoded.
            var icon = (Icon)new System.ComponentModel.ComponentResourceManager(typeof(MilaZa.Loading)).GetObject("$this.Icon");
            Assert.Equal(16, icon.Width);
            Assert.Equal(318, MilaZa.Properties.Resources.headback.Width);
            using (var png = typeof(ReComboBox).Assembly.GetManifestResourceStream("MilaZa.Resources.xianshiqi.png"))
                Assert.NotNull(Image.FromStream(png));
        });
    }
}
