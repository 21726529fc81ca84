/*
 * Tests the desktop zone layouts, the PIP/PBP page and the KVM page against GartetroSdk's monitor
 * G27, in a collection that does not run in parallel. Each test starts from a freshly initialised
 * SDK, with G27 as the current display and its parsed capabilities, and Dispose sets 0x57 back to
 * 1. Pages are hosted in a main form or a plain form and clicked through OnClick, and their async
 * work is awaited with Run and Pump. VcpWrites finds which VCP codes were written by parsing the
 * log lines appended during an action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.Services;
using MilaZa.UserControls;
using MilaZa.Views.DeskAssistCs;
using Newtonsoft.Json;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 显示器的 VCP 值、AppState、拓扑文件都是进程级的：本组单独跑，不与其他测试并行
    [CollectionDefinition("桌面分区", DisableParallelization = true)]
    public class DesktopPartitionCollection { }

    // 桌面分区（jobs.md 第 10 项）：ZhuoMianFenQuSet 的分区布局与提示层，PipSet 的 PIP/PBP 与信号切换，KvmSet 的 0x31。
    // 页面的 async 处理的续体回到界面线程上跑，测试抽消息等它；写了哪些 VCP 从程序日志（GartetroSdk 每次写都记一行）读
    [Collection("桌面分区")]
    public class DesktopPartitionTests : IDisposable
    {
        private const string G27 = @"\\.\DISPLAY1\Monitor0";
        /// <summary>
        /// Topology file in the output directory; the PIP test writes "clone" to it and deletes it
        /// when done.
        /// </summary>
        private static readonly string TopologyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "display-topology.txt");

        public DesktopPartitionTests()
        {
            GartetroSdk.InitSdk();
            // Resets AppState that other tests share, so that leftover protocol or public flags do
            // not change page behaviour.
            AppState.ForceProtocol = 0;
            AppState.IsPublic = false;
            AppState.CurrentDisplayId = G27;
            // The parsed capability string tells the pages which PIP and KVM options this monitor
            // offers.
            AppState.MonitorAbility = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(G27));
        }

        public void Dispose()
        {
            GartetroSdk.SetVcpValue(G27, 0x57, 1);   // 恢复起始值
            AppState.ForceProtocol = 0;
        }

        private static T Find<T>(Control page, string name) where T : Control => (T)page.Controls.Find(name, true)[0];

        // 与鼠标点击走同一条路：OnClick 触发 Click 事件（设计器接上的处理）
        private static void Click(Control page, string name)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Find<Control>(page, name), new object[] { EventArgs.Empty });
        }

        // 从下拉列表点选一项（列表点选即设 SelectedIndex）
        private static void Pick(Control page, string combo, string item)
        {
            var box = Find<ReComboBox>(page, combo);
            // Sets SelectedIndex directly, as a list pick does; an item that is not in Items gives
            // -1.
            box.SelectedIndex = Array.IndexOf(box.Items, item);
        }

        /// <summary>
        /// The log file for today's date, where GartetroSdk writes one line for each VCP write.
        /// </summary>
        private static string LogFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", $"{DateTime.Now:yyyy-MM-dd}.log");

        private static long LogLength => File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;

        private static string LogSince(long start)
        {
            // FileShare.ReadWrite allows reading while the logger still holds the file open for
            // writing.
            using (var fs = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Starting at the length recorded before the action means only the lines appended
                // since then are read.
                fs.Seek(start, SeekOrigin.Begin);
                return new StreamReader(fs, Encoding.UTF8).ReadToEnd();
            }
        }

        // act 期间程序写到显示器的 VCP，按先后为 "3A=1" 这样的串
        private static List<string> VcpWrites(Action act)
        {
            long start = LogLength;
            act();
            // Captures the hex code and the decimal value in parentheses. For example, "Code: 0x3A
            // … Value: 0x01 (1)" becomes "3A=1"; PadLeft turns a one-digit code such as "E" into
            // "0E".
            return Regex.Matches(LogSince(start), @"设置显示器 VCP 数值.*Code: 0x([0-9A-F]+) .*Value: 0x[0-9A-F]+ \((-?\d+)\)")
                .Cast<Match>().Select(m => m.Groups[1].Value.PadLeft(2, '0') + "=" + m.Groups[2].Value).ToList();
        }

        private static void AssertZonesShown(GARTETROMain main, FenQuCheckBox.FenQuType type)
        {
            // The expected zones come from the same layout table that the service draws.
            var layout = DesktopSnapAssistLayouts.GetLayout(type);
            var area = Screen.FromControl(main).WorkingArea;
            var shown = Application.OpenForms.Cast<Form>()
                .Where(f => f.Visible && f.GetType().DeclaringType == typeof(DesktopSnapAssistService)).ToList();
            Assert.True(main.DesktopSnapAssistService.IsVisible);
            Assert.Equal(layout.Zones.Count * 5, shown.Count);   // 每个分区四条边框和一个编号块
            foreach (var zone in layout.Zones)
            {
                // Converts a zone's grid span into a screen point. For example, ColStart 1 and
                // ColEnd 3 give Left + Width·2/12, which is one sixth of the way across.
                var centre = new System.Drawing.Point(area.Left + area.Width * (zone.ColStart + zone.ColEnd - 2) / 12,
                    area.Top + area.Height * (zone.RowStart + zone.RowEnd - 2) / 12);
                // Every zone centre must fall inside at least one visible overlay window.
                Assert.Contains(shown, f => f.Bounds.Contains(centre));
            }
        }

        [Fact]
        public void Chosen_layout_is_saved_to_FenQu_json_and_its_zones_are_shown_over_the_screen_until_closed() => OnUi(() =>
        {
            // The path is concatenated rather than built with Path.Combine, matching the path the
            // page writes.
            string fenqu = AppDomain.CurrentDomain.BaseDirectory + "FenQu.json";   // 页面写读的同一路径
            File.Delete(fenqu);
            using (var main = new GARTETROMain(false))
            {
                var page = new ZhuoMianFenQuSet { Name = "ZhuoMianFenQuSet" };
                main.Controls.Add(page);

                Click(page, "fenQuCheckBox3");   // 左 1 右 2
                // Clicking a layout box saves it straight away, without turning on partitioning.
                var saved = JsonConvert.DeserializeObject<FenQuModel>(File.ReadAllText(fenqu)).fenqu.Single();
                Assert.Equal("fenQuCheckBox3", saved.controlname);
                Assert.Equal("zuo1you2", saved.fenqutype);
                Assert.False(main.DesktopSnapAssistService.IsVisible);

                Click(page, "reButton1");        // 分区
                AssertZonesShown(main, FenQuCheckBox.FenQuType.zuo1you2);
                // Changing the layout while the overlay is shown replaces it with the three-column
                // zones.
                Click(page, "fenQuCheckBox6");   // 显示中换布局：提示层跟着换
                AssertZonesShown(main, FenQuCheckBox.FenQuType.zuozhongyou3);

                Click(page, "reButton2");        // 关闭分区
                Assert.False(main.DesktopSnapAssistService.IsVisible);
                // Closing must dispose the overlay forms, not just hide them.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().DeclaringType == typeof(DesktopSnapAssistService));
            }

            using (var reopened = new ZhuoMianFenQuSet())
            {
                // A new page restores the last saved choice, fenQuCheckBox6, and clears the
                // earlier one.
                Assert.True(Find<FenQuCheckBox>(reopened, "fenQuCheckBox6").IsChecked);
                Assert.False(Find<FenQuCheckBox>(reopened, "fenQuCheckBox3").IsChecked);
            }
        });

        [Fact]
        public void Turning_PIP_on_turns_the_sniper_scope_off_first_then_sets_0x25_and_the_clone_topology_ends_extended() => OnUi(() =>
        {
            // The topology starts as clone so the test can see the page end it as extend.
            File.WriteAllText(TopologyFile, "clone\n");
            try
            {
                Assert.True(GartetroSdk.SetVcpValue(G27, 0x3A, 2));   // 狙击镜开
                using (var main = new GARTETROMain(false))
                {
                    var page = new PipSet { Name = "PipSet" };
                    main.Controls.Add(page);
                    // Waits for the page's first read from the device before acting.
                    Run(page.RefreshFromDeviceAsync());

                    long start = LogLength;
                    var writes = VcpWrites(() =>
                    {
                        Pick(page, "reComboBox5", "画中画");
                        // 遮罩 12 秒后切扩展模式（HandlePipModeSwitchWithOverlayAsync），等这个 async void 处理走完
                        Assert.True(Pump(() => LogSince(start).Contains("[PIP切换扩展模式] 强制切换扩展模式结果"), 20000));
                        // Pumps another 100 ms so that any remaining continuations finish inside
                        // the VcpWrites window.
                        Pump(() => false, 100);
                    });

                    // The sniper scope (0x3A) is switched off before PIP (0x25) is set, and no
                    // other VCP is written.
                    Assert.Equal(new[] { "3A=1", "25=1" }, writes);
                    Assert.Equal(WindowsDisplayTopology.Extend, WindowsDisplayTopologyService.GetCurrentTopology());
                    Assert.Equal(1, GartetroSdk.GetVcpValue(G27, 0x25));
                }
            }
            finally
            {
                File.Delete(TopologyFile);
            }
        });

        [Fact]
        public void Video_source_swap_writes_0x2E_1_and_audio_swap_0x2E_2() => OnUi(() =>
        {
            Assert.True(GartetroSdk.SetVcpValue(G27, 0x25, 1));   // 画中画开
            Assert.True(GartetroSdk.SetVcpValue(G27, 0x2E, 2));
            using (var form = new Form())
            {
                var page = new PipSet();
                form.Controls.Add(page);

                long start = LogLength;
                Click(page, "reButton1");   // 视频源切换
                // The video source button writes 0x2E = 1.
                Assert.Equal(1, GartetroSdk.GetVcpValue(G27, 0x2E));
                // 等页面回读副窗口输入源（0x29）做完，免得它落到别的测试里
                Assert.True(Pump(() => LogSince(start).Contains("读取副窗口输入源 0x29="), 5000));
                // Pumps another 100 ms so that the last continuations of the read-back finish
                // here.
                Pump(() => false, 100);

                Click(page, "reButton2");   // 音频源切换
                // 0x2E was 1 after the video swap, so the value 2 here comes from the audio
                // button.
                Assert.Equal(2, GartetroSdk.GetVcpValue(G27, 0x2E));
            }
        });

        [Fact]
        public void Choosing_a_KVM_port_sets_0x31() => OnUi(() =>
        {
            using (var form = new Form())
            {
                var page = new KvmSet();
                form.Controls.Add(page);
                Run(page.RefreshFromDeviceAsync());

                Pick(page, "reComboBox1", "Type-C");
                // Picking Type-C writes 0x31 = 2.
                Assert.Equal(2, GartetroSdk.GetVcpValue(G27, 0x31));
            }
        });

        [Fact]
        public void Opening_the_PIP_and_KVM_pages_writes_nothing() => OnUi(() =>
        {
            Assert.True(GartetroSdk.SetVcpValue(G27, 0x25, 1));   // 画中画开：页面还要填尺寸、位置、副窗口输入源
            var writes = VcpWrites(() =>
            {
                using (var form = new Form())
                {
                    var pip = new PipSet();
                    var kvm = new KvmSet();
                    form.Controls.Add(pip);
                    form.Controls.Add(kvm);
                    Run(pip.RefreshFromDeviceAsync());
                    Run(kvm.RefreshFromDeviceAsync());
                }
                // 只有双分屏的显示器：构造时 PIP 下拉框的选中项从设计器的“画中画”变成第一项“双分屏”
                AppState.MonitorAbility = VCPUtil.ParseStorageInfo(GartetroSdk.GetMonitorAbility(G27).Replace("25(01 02 03)", "25(02 03)"));
                // The page is built and disposed only, to show that its constructor's reselection
                // writes nothing.
                new PipSet().Dispose();
            });
            // Neither refreshing the pages nor constructing them may write any VCP.
            Assert.Empty(writes);
        });
    }
}
