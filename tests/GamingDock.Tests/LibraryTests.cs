/*
 * Runs the JallaRo firmware library end to end against a simulated scaler. Each flash test builds
 * a firmware file with the Python generator, runs RENNOVIAIspTask on it, and checks the completion
 * result and the text its handlers print. FlashCapturingOutput wraps Flash and points Console.Out
 * at a StringWriter, so progress lines and messages can be asserted on. Scaler reads the
 * generator's scaler.txt, so expected names and versions follow the simulated device instead of
 * being hard-coded. The last tests cover a raw DDC/CI read on GraphicCardI2CCtrl, the WinIOLib
 * delay and INI read/write through AccessIni.
 */
using System.Diagnostics;
using System.Text;
using JallaRo;
using RENNOVIA;
using WinISP;
using WinISP.BaseClass;
using Xunit;

namespace GamingDock.Tests
{
    // JallaRo：RENNOVIA 固件烧录（经 GraphicCardI2CCtrl 到 stubs/GraphicsCardCtrl 的模拟定标器）、WinIOLib 延时、INI
    [Collection("JallaRo")]
    public class LibraryTests
    {
        // README「Library example」里的同一段代码
        static bool Flash(string binPath)
        {
            var isp = new RENNOVIAIspTask(RENNOVIAIspTask.FW_OPT.FW_OPT_1);
            var monitors = isp.getMonitorList();
            // Fails early when no monitor is listed or index 0 cannot be connected. The null check
            // comes first, so Count is never read on a null list.
            if (monitors == null || monitors.Count == 0 || !isp.SetConnectMonitorIndex(0))
                return false;

            // The run is asynchronous and only the completion handler sets this event, so Wait
            // below blocks with no timeout until the task reports its result.
            var done = new ManualResetEventSlim();
            bool ok = false;
            isp._ProgressChangedHandler += progress => Console.WriteLine($"{progress}%");
            isp._ShowMessageHandler += (level, msg) => Console.WriteLine(msg);
            // ok is written before Set, so once Wait returns it holds the reported result.
            isp._IspTaskCompletedHandler += (result, msg) => { ok = result; done.Set(); };
            isp.RunIspAsycn(binPath);
            done.Wait();
            return ok;
        }

        static (bool ok, string output) FlashCapturingOutput(string binPath)
        {
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is process-wide, so redirecting it catches the lines the handlers
            // print. The finally puts the original writer back even if Flash throws.
            Console.SetOut(output);
            try
            {
                // The tuple is built after Flash returns, so ToString sees every line written
                // during the run.
                return (Flash(binPath), output.ToString());
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        // stubs/GraphicsCardCtrl/make_firmware.py（README 里造测试固件的办法）
        internal static string MakeFirmware(string dir, string scalerFile = null)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder one level at a time until it finds the
            // folder holding the generator script. TrimEnd('/') is needed because GetDirectoryName
            // on a path ending in '/' returns the same folder.
            while (!File.Exists(Path.Combine(root, "stubs", "GraphicsCardCtrl", "make_firmware.py")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            // Passes the output folder and, only when one is given, a scaler file as a third
            // argument. Both paths are quoted so that spaces survive.
            var psi = new ProcessStartInfo("python3", $"\"{Path.Combine(root, "stubs", "GraphicsCardCtrl", "make_firmware.py")}\" \"{dir}\" {(scalerFile == null ? "" : "\"" + scalerFile + "\"")}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using var p = Process.Start(psi);
            // The generator prints the firmware path on stdout. Reading to the end before
            // WaitForExit keeps the child from blocking on a full pipe.
            var path = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            // A nonzero exit fails the test here, instead of a later flash failing on a missing
            // file.
            Assert.Equal(0, p.ExitCode);
            return path;
        }

        static string ScalerFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scaler.txt");

        /// <summary>
        /// scaler.txt holds key=value lines. Splitting on the first '=' only keeps any '=' inside a
        /// value, and First throws if the key is absent.
        /// </summary>
        static string Scaler(string key) => File.ReadAllLines(ScalerFile)
            .Select(l => l.Split(new[] { '=' }, 2)).First(kv => kv[0] == key)[1];

        static string TempDir()
        {
            // Each call gets a new GUID-named folder, so files generated by different tests and
            // runs stay apart.
            var dir = Path.Combine(Path.GetTempPath(), "jallaro-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void A_valid_firmware_file_flashes_to_completion_with_progress_to_100()
        {
            var bin = MakeFirmware(TempDir());

            var (ok, output) = FlashCapturingOutput(bin);

            // The captured output is the assertion message, so a failure shows what the library
            // printed.
            Assert.True(ok, output);
            Assert.Contains("100%", output);
            Assert.Contains("Update firmware success", output);
        }

        [Fact]
        public void Files_that_do_not_match_are_refused_with_their_message()
        {
            var dir = TempDir();
            var bin = MakeFirmware(dir);
            var name = Path.GetFileNameWithoutExtension(bin);
            // The copy's name differs only in its four-digit suffix: a name ending in 0000 gets
            // 0001, and any other gets 0000, so it never equals the original's. The bytes are
            // identical, so the refusal can only come from the name.
            var wrongSum = name.EndsWith("0000") ? "0001" : "0000";
            var wrongName = Path.Combine(dir, "firmware_" + wrongSum + ".bin");
            File.Copy(bin, wrongName);

            var (ok, output) = FlashCapturingOutput(wrongName);
            Assert.False(ok);
            Assert.Contains("File checksum is not matched! Update abort!", output);

            // 固件头的 model 名与定标器的不同
            var otherScaler = Path.Combine(dir, "other-scaler.txt");
            // Copies scaler.txt with only the model line replaced, then generates firmware from
            // that copy. Its header then names OTHER-MODEL, while the simulated scaler keeps its
            // own model.
            File.WriteAllLines(otherScaler, File.ReadAllLines(ScalerFile).Select(l => l.StartsWith("model=") ? "model=OTHER-MODEL" : l));
            var otherModel = MakeFirmware(TempDir(), otherScaler);

            (ok, output) = FlashCapturingOutput(otherModel);
            Assert.False(ok);
            // The expected text puts the connected device's model first and the file's model
            // second.
            Assert.Contains("dev model name [" + Scaler("model") + "] is not match [OTHER-MODEL]", output);
        }

        [Fact]
        public void A_last_data_byte_on_a_4KB_boundary_is_flashed_in_a_sector_of_its_own()
        {
            var bin = MakeFirmware(TempDir());
            var data = File.ReadAllBytes(bin);
            // 0x42000 starts a 4 KB sector, so the whole sector 0x42000–0x42FFF must be sent. The
            // count reported is therefore 0x43000, which the string concatenation below prints in
            // decimal as 274432.
            Array.Resize(ref data, 0x42001);   // 补 0 字节（和不变）：最后一个非 0xFF 字节在 0x42000，正落在 4 KB 边界上
            File.WriteAllBytes(bin, data);

            var (ok, output) = FlashCapturingOutput(bin);

            Assert.True(ok, output);
            Assert.Contains("Sent Bytes : " + 0x43000 + ",", output);
        }

        [Fact]
        public void A_run_that_throws_reports_failure_and_the_next_run_of_the_same_task_goes_ahead()
        {
            // 固件头的 FW 版本只有 1 个字符：FW_OPT_1 比较版本时抛出异常
            var dir = TempDir();
            var shortVersion = Path.Combine(dir, "short-version.txt");
            // Only the fwversion line changes, to a single character; the rest of scaler.txt is
            // kept.
            File.WriteAllLines(shortVersion, File.ReadAllLines(ScalerFile).Select(l => l.StartsWith("fwversion=") ? "fwversion=1" : l));
            var isp = new RENNOVIAIspTask(RENNOVIAIspTask.FW_OPT.FW_OPT_1);
            Assert.NotEmpty(isp.getMonitorList());
            Assert.True(isp.SetConnectMonitorIndex(0));
            var messages = new List<string>();
            var results = new List<bool>();
            // A semaphore rather than a one-shot event, so each of the two completions releases
            // one Wait.
            var done = new SemaphoreSlim(0);
            isp._ShowMessageHandler += (level, msg) => messages.Add(msg);
            isp._IspTaskCompletedHandler += (result, msg) => { results.Add(result); done.Release(); };

            isp.RunIspAsycn(MakeFirmware(dir, shortVersion));
            Assert.True(done.Wait(30000), "第一次烧录没有结束");
            // The second run starts on the same task object only after the first has reported.
            // This shows the task is usable again after a run that threw.
            isp.RunIspAsycn(MakeFirmware(TempDir()));
            Assert.True(done.Wait(60000), string.Join("\n", messages));
            // Results arrive in run order: false from the throwing run, then true from the normal
            // one.
            Assert.Equal(new[] { false, true }, results);
        }

        [Fact]
        public void DDC_Get_reads_return_the_connected_scalers_names_and_version()
        {
            var isp = new RENNOVIAIspTask(RENNOVIAIspTask.FW_OPT.FW_OPT_1);
            // The simulated device lists exactly one monitor, whose name comes from scaler.txt.
            Assert.Equal(new[] { Scaler("monitor") }, isp.getMonitorList());
            Assert.True(isp.SetConnectMonitorIndex(0));

            // Each getter fills its ref argument and returns whether the read worked.
            string fw = "", model = "", panel = "", board = "", chip = "";
            Assert.True(isp.DDC_GetFWVersion(ref fw));
            Assert.True(isp.DDC_GetDordariaIspModelName(ref model));
            Assert.True(isp.DDC_GetDordariaPanelName(ref panel));
            Assert.True(isp.DDC_GetDordariaBoardName(ref board));
            Assert.True(isp.DDC_GetDordariaChipName(ref chip));
            Assert.Equal(new[] { Scaler("fwversion"), Scaler("model"), Scaler("panel"), Scaler("board"), Scaler("chip") },
                new[] { fw, model, panel, board, chip });

            // 没有接上的第 2 台：连不上，报它的消息
            var messages = new List<string>();
            isp._ShowMessageHandler += (level, msg) => messages.Add(msg);
            // No device sits behind index 1, so connecting fails and a message starting with the
            // connect-failure text is raised.
            Assert.False(isp.SetConnectMonitorIndex(1));
            Assert.Contains(messages, m => m.StartsWith("Connect RENNOVIA device fail!"));
            // Index 0 can still be connected after the failed attempt.
            Assert.True(isp.SetConnectMonitorIndex(0));
        }

        [Fact]
        public void ReadData_without_a_command_array_reads_the_reply_at_the_DDC_CI_read_address()
        {
            var i2c = new GraphicCardI2CCtrl();
            // The last byte is the XOR of the five bytes before it, serving as the message
            // checksum.
            Assert.True(i2c.WriteData(new byte[] { 0x6E, 0x51, 0x82, 0xCC, 0xA9, 0x6E ^ 0x51 ^ 0x82 ^ 0xCC ^ 0xA9 }));   // CC A9：读工具标志
            var reply = new byte[4];

            // ReadData is given only a buffer and no command array; the reply's first two bytes
            // must be 0x6E and 0x81.
            Assert.True(i2c.ReadData(reply));
            Assert.Equal(new byte[] { 0x6E, 0x81 }, reply.Take(2));
        }

        [Fact]
        public void WinIOLib_DelayMs_waits_about_as_long_as_asked()
        {
            // An untimed 1 ms call runs first, so any one-time setup cost of the delay stays out
            // of the measurement.
            WinIOLib.DelayMs(1);
            var sw = Stopwatch.StartNew();
            WinIOLib.DelayMs(300);
            var ratio = sw.Elapsed.TotalMilliseconds / 300;

            // A ratio of 0.95 to 1.5 means the 300 ms delay must take between 285 and 450 ms.
            Assert.InRange(ratio, 0.95, 1.5);
        }

        [Fact]
        public void AccessIni_writes_a_key_and_reads_it_back_from_the_file()
        {
            var file = Path.Combine(TempDir(), "setting.ini");
            // The file starts with one existing section, so the writes below cover both adding a
            // new section and replacing a key in an existing one.
            File.WriteAllText(file, "[Other]\nKey=1\n");

            AccessIni.WritePrivateProfileString("固件", "路径", @"D:\fw\update.bin", file);
            AccessIni.WritePrivateProfileString("Other", "Key", "2", file);

            Assert.Equal(@"D:\fw\update.bin", AccessIni.GetProfileString("固件", "路径", file).ToString());
            Assert.Equal("2", AccessIni.GetProfileString("Other", "Key", file).ToString());
            // A key that is not in the file reads back as an empty string.
            Assert.Equal("", AccessIni.GetProfileString("Other", "Missing", file).ToString());
            // The new section is appended after the existing one and the existing key is replaced
            // in place. Lines end in \n, and the non-ASCII section and key names come back intact
            // when read as UTF-8.
            Assert.Equal("[Other]\nKey=2\n[固件]\n路径=D:\\fw\\update.bin\n", File.ReadAllText(file, Encoding.UTF8));
        }
    }
}
