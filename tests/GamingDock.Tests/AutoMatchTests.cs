/*
 * Tests automatic scene matching. A ZiDongPiPei page is given one rule row, and its switch writes
 * the rule file. The main form's private MonitorOnWindowChanged, reached by reflection, reads that
 * file and sets VCP 0x26 on G27 through GartetroSdk when the foreground app matches.
 * AppAutoMatchResolver's name matching is also checked directly. The constructor deletes both
 * rule-file paths so that each test starts with no rules, and every test body runs on the UI
 * thread through OnUi.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.UserControls;
using Newtonsoft.Json;
using Xunit;
using static GamingDock.Tests.MainFormHost;

namespace GamingDock.Tests
{
    // 自动匹配（jobs.md 第 9 项）：ZiDongPiPei 页写规则，前台窗口变化时主窗体按规则切 0x26
    public class AutoMatchTests
    {
        /// <summary>
        /// The same device path is used as AppState.CurrentDisplayId and as the form's monitorId,
        /// so the page, the form and the SDK all address one monitor.
        /// </summary>
        private const string G27 = @"\\.\DISPLAY1\Monitor0";
        // 页面按 BaseDirectory + 文件名 写，主窗体按 Path.Combine 读：程序里 BaseDirectory 以分隔符结尾，两者是同一文件；
        // 测试宿主的 BaseDirectory 不带结尾分隔符，所以这里读页面写的文件，并把它放到主窗体读的位置
        private static readonly string RuleFile = AppDomain.CurrentDomain.BaseDirectory + "ZiDongPiPei.json";
        private static readonly string FormRuleFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZiDongPiPei.json");

        public AutoMatchTests()
        {
            File.Delete(RuleFile);      // 页面从上次的规则文件载入开关和各行，每个测试从没有规则开始
            File.Delete(FormRuleFile);
        }

        // 主窗体构造时用 Program.ApiContext，其云端客户端要 App.config 的 ApiBaseUrl。测试进程读的是 GamingDock.Tests.dll.config，
        // 没有这一项时照 CloudTests 的办法补进已载入的配置（CloudTests 之后会换成它自己的地址）
        private static void EnsureApiBaseUrl()
        {
            // An ApiBaseUrl that already exists, for example one CloudServerFixture put in, is
            // left as it is.
            if (ConfigurationManager.AppSettings["ApiBaseUrl"] != null) return;
            // Reads ConfigurationManager's private configSystem and adds the key to its loaded
            // Configuration, because the public AppSettings collection is read-only at runtime.
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((System.Configuration.Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system))
                .AppSettings.Settings.Add("ApiBaseUrl", "http://127.0.0.1:18520/api/");
        }

        private static ZiDongPiPei PageWithRow(string appPath, string modeName)
        {
            var page = new ZiDongPiPei();
            // Fills the first row the page's designer created; the page later turns ModeName into
            // the saved moshizhiling, for example "FPS模式" into 2.
            var row = (yingyongchengxu)page.Controls.Find("yingyongchengxu", true)[0];
            row.AppPath = appPath;
            row.AppName = Path.GetFileName(appPath);
            row.ModeName = modeName;
            return page;
        }

        // 点开关（OpenClose 先触发页面的 Click 处理，再翻转），页面据此写 ZiDongPiPei.json
        private static void ClickSwitch(ZiDongPiPei page)
        {
            var openClose = (OpenClose)page.Controls.Find("openClose1", true)[0];
            // Calls the protected OnClick so that the Click event runs exactly as it would for a
            // mouse click.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(openClose, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void Rule_saved_by_the_page_switches_0x26_when_its_app_comes_to_front_and_switch_off_restores_standard() => OnUi(() =>
        {
            GartetroSdk.InitSdk();
            AppState.CurrentDisplayId = G27;
            AppState.MonitorIndex = 0;
            // 0x26 starts at 1, so a later value of 2 can only have been set by the rule.
            Assert.True(GartetroSdk.SetVcpValue(G27, 0x26, 1));

            var page = PageWithRow("/opt/games/DeltaForce.exe", "FPS模式");
            ClickSwitch(page);   // 开
            var saved = JsonConvert.DeserializeObject<ZiDongPiPeiModel>(File.ReadAllText(RuleFile));
            Assert.True(saved.isstart);
            Assert.Equal(2, saved.applist.Single().moshizhiling);
            // The copy is needed only when the two paths differ, which happens when BaseDirectory
            // has no trailing separator.
            if (FormRuleFile != RuleFile) File.Copy(RuleFile, FormRuleFile, true);

            EnsureApiBaseUrl();
            using (var form = new GARTETROMain(false))
            {
                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // Injects the private monitorId and monitors fields so that the window-change
                // handler targets G27.
                typeof(GARTETROMain).GetField("monitorId", flags).SetValue(form, G27);
                typeof(GARTETROMain).GetField("monitors", flags).SetValue(form, GartetroSdk.GetMonitors().ToArray());
                var onWindowChanged = typeof(GARTETROMain).GetMethod("MonitorOnWindowChanged", flags);
                int refreshed = 0;
                Action refresh = () => refreshed++;
                UiEvents.OnRefreshUI += refresh;
                try
                {
                    // A title that matches no rule must leave 0x26 at 1 and must not raise
                    // OnRefreshUI.
                    onWindowChanged.Invoke(form, new object[] { "记事本", "{}" });
                    Assert.Equal(1, GartetroSdk.GetVcpValue(G27, 0x26));
                    Assert.Equal(0, refreshed);

                    // "DeltaForce" matches the rule built from DeltaForce.exe, so 0x26 becomes 2
                    // and the refresh fires exactly once.
                    onWindowChanged.Invoke(form, new object[] { "DeltaForce", "{}" });
                    Assert.Equal(2, GartetroSdk.GetVcpValue(G27, 0x26));
                    Assert.Equal(1, refreshed);
                }
                finally
                {
                    // Unsubscribes in finally because OnRefreshUI is a static field shared by
                    // every test in the process.
                    UiEvents.OnRefreshUI -= refresh;
                }
            }

            // Switching off saves isstart as false and, as the next asserts check, puts 0x26 back
            // to 1.
            ClickSwitch(page);   // 关
            Assert.False(JsonConvert.DeserializeObject<ZiDongPiPeiModel>(File.ReadAllText(RuleFile)).isstart);
            Assert.Equal(1, GartetroSdk.GetVcpValue(G27, 0x26));
        });

        [Fact]
        public void Modes_named_only_in_the_DisplayModel_mapping_are_saved_with_their_code() => OnUi(() =>
        {
            var page = PageWithRow(@"C:\Games\Player.exe", "玩家模式1");
            ClickSwitch(page);   // 开：只写文件，不碰显示器
            // "玩家模式1" is saved as code 18 even though only the DisplayModel mapping names it.
            Assert.Equal(18, JsonConvert.DeserializeObject<ZiDongPiPeiModel>(File.ReadAllText(RuleFile)).applist.Single().moshizhiling);
        });

        [Fact]
        public void Rules_match_by_exe_name_display_name_or_title_and_unchosen_rows_match_nothing() => OnUi(() =>
        {
            var rule = new Applist
            {
                appname = "cs2.exe",
                appdisplayname = "Counter-Strike 2",
                apppath = @"C:\Steam\game\bin\win64\cs2.exe",
                appmatchname = AppAutoMatchResolver.BuildMatchName("cs2.exe", "Counter-Strike 2", @"C:\Steam\game\bin\win64\cs2.exe")
            };
            // For these inputs the match name is the exe name without its extension.
            Assert.Equal("cs2", rule.appmatchname);
            // Matching ignores case and accepts the exe name, a title that contains the display
            // name, or the full path.
            Assert.True(AppAutoMatchResolver.IsMatch("cs2.exe", rule));
            Assert.True(AppAutoMatchResolver.IsMatch("counter-strike 2 - Direct3D 11", rule));
            Assert.True(AppAutoMatchResolver.IsMatch(@"C:\Steam\game\bin\win64\CS2.EXE", rule));
            Assert.False(AppAutoMatchResolver.IsMatch("记事本", rule));
            Assert.False(AppAutoMatchResolver.IsMatch("", rule));

            var unchosen = new Applist { appname = "请选择", appdisplayname = "请选择", apppath = "" };
            unchosen.appmatchname = AppAutoMatchResolver.BuildMatchName(unchosen.appname, unchosen.appdisplayname, unchosen.apppath);
            // A row still showing the "请选择" placeholder yields no candidates, so it can never
            // match, not even the text "请选择".
            Assert.Empty(AppAutoMatchResolver.EnumerateMatchCandidates(unchosen));
            Assert.False(AppAutoMatchResolver.IsMatch("请选择", unchosen));
        });
    }
}
