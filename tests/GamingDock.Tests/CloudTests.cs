/*
 * Tests AppAutoMatchResolver-free cloud calls, meaning AppApiClient and SmsCodeManager, against a
 * local Python cloud server. CloudServerFixture starts the server once per class, points
 * ApiBaseUrl and SmsApiUrl at it, and reads back the SMS messages it logged. Config saves are
 * checked to be kept per sn and account, with the last save for each user mode winning. The ICC
 * lookup must return a downloadable file. The SMS tests cover the resend limit, lockout after five
 * wrong tries, expiry and gateway refusal; they reach the private code cache by reflection and
 * dismiss any message box the manager shows.
 */
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using MilaZa;
using MilaZa.Core;
using MilaZa.Models;
using Newtonsoft.Json.Linq;
using Xunit;
using static MilaZa.Models.AppDto;
using static MilaZa.Models.DisplayConfigDto;

namespace GamingDock.Tests
{
    // 启动 stubs/cloud 替身（空闲端口、临时数据目录），并把 ApiBaseUrl / SmsApiUrl 指向它
    public sealed class CloudServerFixture : IDisposable
    {
        private readonly Process _server;

        /// <summary>
        /// Each fixture gets a fresh temp directory named with a GUID, so server data from earlier
        /// runs cannot leak into these tests.
        /// </summary>
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "cloud-stub-" + Guid.NewGuid().ToString("N"));

        public string IccDir { get; }

        public CloudServerFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "cloud", "cloud_server.py"))) dir = dir.Parent;
            IccDir = Path.Combine(dir.FullName, "stubs", "cloud", "icc");

            // Passes port 0 and the data directory; the server's first line on stdout reports the
            // address it is listening on.
            _server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(dir.FullName, "stubs", "cloud", "cloud_server.py")}\" 0 \"{DataDir}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Stderr is read asynchronously so that a full error pipe cannot stall the server.
            _server.BeginErrorReadLine();
            string url = _server.StandardOutput.ReadLine().Substring("listening on ".Length);

            // 测试进程读的是 GamingDock.Tests.dll.config。Mono 每次读 AppSettings 都由已载入的配置新建只读集合，
            // 所以把两项写进已载入配置的 appSettings 节（Mono 的 ClientConfigurationSystem.Configuration）
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var settings = ((Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system)).AppSettings.Settings;
            // Removing the keys first replaces any earlier values, such as the ApiBaseUrl that
            // AutoMatchTests may have added.
            foreach (var key in new[] { "ApiBaseUrl", "SmsApiUrl" }) settings.Remove(key);
            settings.Add("ApiBaseUrl", url + "api/");
            settings.Add("SmsApiUrl", url + "sms/send");
        }

        // 替身记下的短信（sms.log 每行一条）
        public List<JObject> SmsSent(string phone) =>
            !File.Exists(Path.Combine(DataDir, "sms.log")) ? new List<JObject>() :
            File.ReadAllLines(Path.Combine(DataDir, "sms.log")).Select(JObject.Parse).Where(x => (string)x["phone"] == phone).ToList();

        public void Dispose()
        {
            // The server is killed and waited on before its data directory is deleted.
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }

    public class CloudTests : IClassFixture<CloudServerFixture>
    {
        private readonly CloudServerFixture _cloud;

        public CloudTests(CloudServerFixture cloud) => _cloud = cloud;

        /// <summary>
        /// Builds a type-2 save for monitor GD27 whose scene name is "用户模式" followed by the user
        /// mode number.
        /// </summary>
        private static SaveConfigRequest Mode(string sn, string account, int userMode, string profile) => new SaveConfigRequest
        {
            sn = sn, uaccount = account, type = 2, monitor = "GD27", monitorType = "", scene = "用户模式" + userMode, profile = profile, userMode = userMode
        };

        [Fact]
        public async Task Saved_user_modes_come_back_for_that_sn_and_account_only()
        {
            var api = new AppApiClient();
            Assert.Equal(200, (await api.SaveConfigAsync(Mode("SN-A", "13800000000", 1, "{\"Brightness\":10}"))).code);
            await api.SaveConfigAsync(Mode("SN-A", "13800000000", 2, "{\"Brightness\":20}"));
            await api.SaveConfigAsync(Mode("SN-A", "other", 1, "{\"Brightness\":30}"));
            await api.SaveConfigAsync(Mode("SN-B", "13800000000", 1, "{\"Brightness\":40}"));
            // Saving SN-A, account 13800000000, mode 1 a second time replaces the value 10 with
            // 50; the saves for the other account and the other SN must not come back.
            await api.SaveConfigAsync(Mode("SN-A", "13800000000", 1, "{\"Brightness\":50}"));

            var response = await api.GetConfigsAsync(new GetConfigRequest { sn = "SN-A", uaccount = "13800000000" });

            Assert.Equal(200, response.code);
            Assert.Equal(new[] { "{\"Brightness\":50}", "{\"Brightness\":20}" },
                response.data.OrderBy(x => x.userMode).Select(x => x.profile));
            Assert.Equal("用户模式1", response.data.Single(x => x.userMode == 1).scene);
        }

        [Fact]
        public async Task Icc_lookup_returns_the_served_file_and_an_unknown_key_its_error()
        {
            var api = new AppApiClient();

            var response = await api.GetIccVersionAsync(new IccKeyRequest { iccKey = "GamingDock" });
            var missing = await api.GetIccVersionAsync(new IccKeyRequest { iccKey = "NoSuchKey" });

            Assert.Equal(200, response.code);
            var url = response.data[0].appFile;
            Assert.StartsWith("http://127.0.0.1:", url);
            using (var client = new System.Net.WebClient())
            {
                // The downloaded bytes must equal the server's GamingDock.icc file exactly.
                Assert.Equal(File.ReadAllBytes(Path.Combine(_cloud.IccDir, "GamingDock.icc")), await client.DownloadDataTaskAsync(url));
            }
            Assert.NotEqual(200, missing.code);
            Assert.False(string.IsNullOrEmpty(missing.message));
        }

        /// <summary>
        /// SmsCodeManager's private static cache is keyed by phone; tests edit ExpireTime in it to
        /// age a code without waiting.
        /// </summary>
        private static Dictionary<string, SmsCodeState> SmsCache =>
            (Dictionary<string, SmsCodeState>)typeof(SmsCodeManager).GetField("_cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        // SmsCodeManager 拒绝时弹 MessageBox：在后台线程发送，提示框出现就替用户点掉
        private static async Task<bool> Send(string phone)
        {
            // Sends on a pool thread so that this loop stays free to watch for a message box and
            // close it.
            var send = Task.Run(() => SmsCodeManager.SendAsync(phone));
            var sw = Stopwatch.StartNew();
            while (!send.IsCompleted && sw.Elapsed < TimeSpan.FromSeconds(20))
            {
                // A message box is recognised as an open form whose type is nested in MessageBox
                // and whose handle already exists.
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().DeclaringType == typeof(MessageBox) && f.IsHandleCreated);
                if (box != null)
                {
                    // Closes through BeginInvoke so that the close runs on the thread that owns
                    // the box.
                    box.BeginInvoke(new Action(box.Close));
                    break;
                }
                await Task.Delay(50);
            }
            // Allows another 20 seconds after the box is closed and throws TimeoutException if the
            // send still has not finished.
            if (await Task.WhenAny(send, Task.Delay(TimeSpan.FromSeconds(20))) != send) throw new TimeoutException("提示框未关掉");
            return await send;
        }

        [Fact]
        public async Task Sent_code_is_recorded_and_verifies_once_and_a_wrong_one_is_refused()
        {
            const string phone = "13900000001";

            Assert.True(await Send(phone));

            string code = (string)_cloud.SmsSent(phone).Single()["code"];
            Assert.Matches("^[0-9]{6}$", code);
            // Builds a six-digit code that always differs from the real one, so this first check
            // is always wrong.
            Assert.False(SmsCodeManager.Verify(phone, code == "123456" ? "654321" : "123456"));
            Assert.True(SmsCodeManager.Verify(phone, code));
            // A code that has been verified is used up, so checking the same code again fails.
            Assert.False(SmsCodeManager.Verify(phone, code));
        }

        [Fact]
        public async Task Resend_within_a_minute_is_refused_and_allowed_after_it()
        {
            const string phone = "13900000002";
            Assert.True(await Send(phone));

            Assert.False(await Send(phone));
            Assert.Single(_cloud.SmsSent(phone));

            // 上一条发出已过一分钟（过期时间 5 分钟）
            SmsCache[phone].ExpireTime = DateTime.Now.AddMinutes(4).AddSeconds(-1);
            // With four minutes minus one second left of the five-minute lifetime, the first code
            // was sent just over a minute ago, so a resend is allowed.
            Assert.True(await Send(phone));
            var sent = _cloud.SmsSent(phone);
            Assert.Equal(2, sent.Count);
            Assert.True(SmsCodeManager.Verify(phone, (string)sent[1]["code"]));
        }

        [Fact]
        public async Task Code_is_refused_after_five_wrong_tries_or_once_expired()
        {
            const string fourWrong = "13900000003", fiveWrong = "13900000004", expired = "13900000005";
            foreach (var phone in new[] { fourWrong, fiveWrong, expired })
            {
                Assert.True(await Send(phone));
            }
            string Code(string phone) => (string)_cloud.SmsSent(phone).Single()["code"];
            string Wrong(string phone) => Code(phone) == "000000" ? "111111" : "000000";

            // Four wrong tries still leave the real code usable; after five, even the right code
            // is refused, as the asserts below show.
            for (int i = 0; i < 4; i++) Assert.False(SmsCodeManager.Verify(fourWrong, Wrong(fourWrong)));
            for (int i = 0; i < 5; i++) Assert.False(SmsCodeManager.Verify(fiveWrong, Wrong(fiveWrong)));
            // Moving ExpireTime one second into the past expires the code immediately.
            SmsCache[expired].ExpireTime = DateTime.Now.AddSeconds(-1);

            Assert.True(SmsCodeManager.Verify(fourWrong, Code(fourWrong)));
            Assert.False(SmsCodeManager.Verify(fiveWrong, Code(fiveWrong)));
            Assert.False(SmsCodeManager.Verify(expired, Code(expired)));
        }

        [Fact]
        public async Task Gateway_refusal_is_reported_and_no_code_is_kept()
        {
            const string phone = "12345";

            // The server refuses this number, so Send returns false, nothing is logged and no
            // cache entry is kept.
            Assert.False(await Send(phone));

            Assert.Empty(_cloud.SmsSent(phone));
            Assert.False(SmsCache.ContainsKey(phone));
        }
    }
}
