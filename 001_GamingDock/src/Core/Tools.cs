/*
 * Static helpers for a monitor-control WinForms app. They save and load monitor ids in text files
 * beside the executable, restyle controls as enabled or greyed out, translate between combo-box
 * texts and device codes, and read the monitor's packed status over VCP. UnifiedMappingHelper is
 * the hub: its per-table forward and reverse dictionaries back SetComboValue, GetComboValue,
 * ToMonitorStatus and GetSceneModes, and a ReComboBox's Tag names the table to use. When
 * AppState.IsPublic is set, status reads first write 0x51 and strip a "vcp(...)" wrapper from the
 * reply; both paths then pass hex bytes to MonitorParser.Parse. HotkeyExecutor reads a VCP value,
 * derives the next one and writes it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Models;
using Newtonsoft.Json;
using static MilaZa.Core.Tools;
using static MilaZa.Core.Tools.UnifiedMappingHelper;
using static MilaZa.Core.PublicEnum;

namespace MilaZa.Core
{
    public static class Tools
    {
        //生成8~20位的随机账号（大小写字母和数字）
        public static string GenerateRandomAccountEnhanced()
        {
            // Next's upper bound is exclusive, so length is 8 to 20 inclusive.
            Random random = new Random();
            int length = random.Next(8, 21);

            // Positions 0, 1 and 2 are filled first with one uppercase letter, one lowercase
            // letter and one digit, so every result holds all three kinds. The minimum length of 8
            // leaves room for them.
            char[] chars = new char[length];
            // 确保至少有1个字母,1个大写，1个小写,1个数字
            chars[0] = "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[random.Next(26)];
            chars[1] = "abcdefghijklmnopqrstuvwxyz"[random.Next(26)];
            chars[2] = "0123456789"[random.Next(10)];

            // 填充剩余位置
            for (int i = 3; i < length; i++)
            {
                // The remaining positions draw from all 62 letters and digits, so repeated
                // characters are allowed.
                chars[i] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"[random.Next(62)];
            }

            // 随机打乱字符顺序
            for (int i = 0; i < length; i++)
            {
                // Each position is swapped with a random position, possibly itself, which moves
                // the three guaranteed characters away from the front. For example, with length 8,
                // i=0 and j=5 puts the uppercase letter at index 5.
                int j = random.Next(length);
                (chars[i], chars[j]) = (chars[j], chars[i]);
            }
            return new string(chars);
        }

        //获取显示器id
        public static string GetmonitorId()
        {
            // Returns the in-memory current display id from AppState, not the value saved in
            // SelectedMonitor.txt.
            return AppState.CurrentDisplayId;
        }

        // 保存显示器ID到配置文件
        public static void SaveSelectedMonitorId(string id)
        {
            try
            {
                // The file sits in the application base directory and WriteAllText replaces any
                // earlier content, so only the latest id is kept. I/O errors are logged and
                // swallowed, so callers get no signal of failure.
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelectedMonitor.txt");
                File.WriteAllText(filePath, id);
                LogHelper.Info($"已保存显示器ID: {id}");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"保存显示器ID失败: {ex.Message}");
            }
        }

        // 保存"上次选择的HKC显示器"ID到配置文件（用于"所有显示器"退出后恢复）
        public static void SaveLastGartetroMonitorId(string id)
        {
            try
            {
                // Kept in a separate file from SelectedMonitor.txt, so the earlier choice survives
                // while the selection is switched to all monitors and can be restored afterwards.
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastGartetroMonitor.txt");
                File.WriteAllText(filePath, id);
                LogHelper.Info($"已保存上次HKC显示器ID: {id}");
            }
            catch (Exception ex)
            {
                LogHelper.Error($"保存上次HKC显示器ID失败: {ex.Message}");
            }
        }

        // 读取保存的显示器ID
        public static string LoadSelectedMonitorId()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelectedMonitor.txt");
                if (File.Exists(filePath))
                {
                    // Trim drops surrounding whitespace or a trailing newline, so the id compares
                    // equal to what SaveSelectedMonitorId wrote.
                    string id = File.ReadAllText(filePath).Trim();
                    LogHelper.Info($"读取到保存的显示器ID: {id}");
                    return id;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"读取显示器ID失败: {ex.Message}");
            }
            // An empty string stands for both "no file" and "read failed"; callers cannot tell the
            // two apart.
            return string.Empty;
        }

        // 读取上次保存的HKC显示器ID（用于恢复"所有显示器"前的状态）
        public static string LoadLastGartetroMonitorId()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastGartetroMonitor.txt");
                if (File.Exists(filePath))
                {
                    // Trimmed the same way as in LoadSelectedMonitorId; a missing file or a read
                    // error ends with the empty string below.
                    string id = File.ReadAllText(filePath).Trim();
                    LogHelper.Info($"读取到上次HKC显示器ID: {id}");
                    return id;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"读取上次HKC显示器ID失败: {ex.Message}");
            }
            return string.Empty;
        }

        /// <summary>
        /// 重低音（DarkEnhance）安全转换：兼顾符号字节与无符号字节的解析
        /// </summary>
        /// <param name="raw">0x6B 原始字节值</param>
        /// <returns>范围 [-10, +10]，0=关</returns>
        public static int ConvertDarkBoost(int raw)
        {
            // Tries up to three readings of the byte in turn and returns the first that lands in
            // -10..10, where 0 means off.
            const int MIN = -10, MAX = 10;
            // Two's-complement reading: 250 becomes -6 and is returned at once, while 5 stays 5.
            int val = raw > 127 ? raw - 256 : raw;
            if (val >= MIN && val <= MAX)
                return val;

            // 再尝试 7bit 符号格式
            if ((raw & 0x80) != 0)
            {
                // Sign-and-magnitude reading, tried only when bit 7 is set: 0x85 (133) gives val
                // -123, which is out of range, but cand = -(0x05) = -5 is returned. When neither
                // reading fits, val is clamped: 50 gives 10, and 200 gives val -56 and cand -72,
                // so the result is -10.
                int cand = -(raw & 0x7F);
                if (cand >= MIN && cand <= MAX)
                    return cand;
            }

            // 兜底：限制在范围内
            return Math.Max(MIN, Math.Min(MAX, val));
        }

        // 1. 统一启用方法
        public static void SetControlToEnabledStyle(params Control[] controls)
        {
            // A null or empty params array does nothing.
            if (controls == null || controls.Length == 0)
                return;

            foreach (Control control in controls)
            {
                // Null and disposed entries are skipped, so one bad control does not stop the rest
                // of the list.
                if (control == null || control.IsDisposed)
                    continue;

                if (control.InvokeRequired)
                {
                    try
                    {
                        // BeginInvoke queues the styling on the control's UI thread and returns
                        // immediately, so the control may still look unchanged when this method
                        // returns. Exceptions from queueing are swallowed.
                        control.BeginInvoke(new Action(() => ApplyEnabledStyle(control)));
                    }
                    catch
                    {
                        // 忽略无效控件异常
                    }
                    // Skipping the direct call keeps a cross-thread control from being touched on
                    // this thread.
                    continue;
                }

                // On the UI thread the style is applied synchronously.
                ApplyEnabledStyle(control);
            }
        }

        // 2. 统一禁用方法
        public static void SetControlToDisabledStyle(params Control[] controls)
        {
            // Same flow as SetControlToEnabledStyle, but queues or applies ApplyDisabledStyle
            // instead.
            if (controls == null || controls.Length == 0)
                return;

            foreach (Control control in controls)
            {
                if (control == null || control.IsDisposed)
                    continue;

                if (control.InvokeRequired)
                {
                    try
                    {
                        control.BeginInvoke(new Action(() => ApplyDisabledStyle(control)));
                    }
                    catch
                    {
                        // 忽略无效控件异常
                    }
                    continue;
                }

                ApplyDisabledStyle(control);
            }
        }

        // 内部方法：应用启用样式
        private static void ApplyEnabledStyle(Control control)
        {
            // Checked again because a delegate queued by BeginInvoke may run after the control has
            // been disposed.
            if (control == null || control.IsDisposed)
                return;

            // Enabled is set for every control. The type checks below only add visual styling, and
            // they are independent ifs, not else-ifs.
            control.Enabled = true;

            if (control is ReComboBox cb)
            {
                // IsHui false is the non-grey look for these custom controls; ApplyDisabledStyle
                // sets it back to true.
                cb.IsHui = false;
            }
            if (control is Label lbl)
            {
                // White text is the counterpart of the grey 184,184,184 used by
                // ApplyDisabledStyle.
                lbl.ForeColor = Color.White;
            }
            if (control is GradientSlider slider)
            {
                slider.IsHui = false;
            }

            // 若为 PictureBox 则染成白色
            if (control is PictureBox pb)
            {
                // Icons are recoloured rather than swapped, so one image serves both states.
                ApplyPictureBoxColor(pb, Color.White);
            }
        }

        // 内部方法：应用禁用样式
        private static void ApplyDisabledStyle(Control control)
        {
            if (control == null || control.IsDisposed)
                return;

            // Disabling also blocks user input, not only the look.
            control.Enabled = false;

            // IsHui true gives the grey look, and the combo's name is logged on each disable.
            if (control is ReComboBox cb)
            {
                cb.IsHui = true;
                LogHelper.Info($"ReComboBox: {cb.Name}");
            }
            if (control is Label lbl)
            {
                // The same grey (184,184,184) is used for labels and icons, so disabled items
                // match.
                lbl.ForeColor = Color.FromArgb(184, 184, 184);
            }
            if (control is GradientSlider slider)
            {
                slider.IsHui = true;
            }
            if (control is PictureBox pb)
            {
                ApplyPictureBoxColor(pb, Color.FromArgb(184, 184, 184));
            }
        }

        // 将 PictureBox 里的像素染成 targetColor，保留原 alpha，完全透明的部分保持透明
        private static void ApplyPictureBoxColor(PictureBox pb, Color target)
        {
            // Does nothing when there is no PictureBox or no image.
            if (pb?.Image == null) return;

            // Works on a copy made by the Bitmap constructor from the current image; the original
            // is disposed afterwards.
            Bitmap bmp = new Bitmap(pb.Image);
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Each pixel keeps its alpha and takes the target's RGB. For example, a red
                    // pixel with alpha 128 and a white target becomes (128, 255, 255, 255), and
                    // alpha-0 pixels stay invisible. GetPixel and SetPixel run once per pixel, so
                    // the cost grows with image area.
                    Color original = bmp.GetPixel(x, y);
                    // 保留原像素的 alpha
                    bmp.SetPixel(x, y, Color.FromArgb(original.A, target));
                }
            }
            // The old image is disposed before the recoloured copy is assigned, so any other
            // holder of a reference to the old image must not draw it afterwards.
            pb.Image?.Dispose();
            pb.Image = bmp;
        }

        //设置某个控件的visible属性为false
        public static void SetControlToInvisible(Control control)
        {
            // A null control is ignored.
            if (control is null) return;

            if (control.InvokeRequired)
            {
                // Off the UI thread the change is queued and applied later.
                control.BeginInvoke(new Action(() => { control.Visible = false; }));
            }
            else
            {
                control.Visible = false;
            }
        }

        // 公共方法：根据需求调用统一的禁用或者启用方法
        public static void SetControlState(Control ctrl, bool enabled)
        {
            // Passes the single control into the params methods, so it gets their null and
            // disposed handling.
            if (enabled)
                SetControlToEnabledStyle(ctrl);
            else
                SetControlToDisabledStyle(ctrl);
        }

        /// <summary>
        /// 将 monitorNameList 里的名称和产品编码按 id 回填到 monitorCodeList 里每个显示器。
        /// 按 id 找不到名称时使用 model 作为名称。
        /// </summary>
        /// <param name="monitors">monitorCodeList（全部显示器信息）</param>
        /// <param name="nameList">monitorNameList（带 id 的显示器名称列表）</param>
        /// <returns>合并了名称之后的 monitorCodeList</returns>
        public static List<MonitorInfo> MergeMonitorName(
            List<MonitorInfo> monitors,
            List<MonitorNameInfo> nameList)
        {
            // Null or empty input is returned as is, with no names merged.
            if (monitors == null || monitors.Count == 0)
                return monitors;

            // Name entries with a null or empty id are dropped. Two entries with the same
            // non-empty id make ToDictionary throw ArgumentException.
            var dict = (nameList ?? new List<MonitorNameInfo>())
                .Where(x => !string.IsNullOrEmpty(x.id))
                .ToDictionary(x => x.id, x => x);

            foreach (var m in monitors)
            {
                if (m == null)
                    continue;

                // 默认使用 model 作为名称
                string displayName = m.model;

                // 按 id 精确匹配名称
                if (!string.IsNullOrEmpty(m.id) &&
                    dict.TryGetValue(m.id, out var infoById) &&
                    !string.IsNullOrEmpty(infoById.name))
                    displayName = infoById.name;

                // Example: a monitor with id "A" and model "M1" gets name "X" when entry "A" has
                // name "X", and "M1" when there is no entry or its name is empty. product_code is
                // overwritten only when the matching entry has a non-empty one; otherwise the
                // monitor keeps its own.
                m.name = displayName;

                // 按 id 精确匹配产品编码
                if (!string.IsNullOrEmpty(m.id) &&
                    dict.TryGetValue(m.id, out var infoByCode) &&
                    !string.IsNullOrEmpty(infoByCode.product_code))
                    m.product_code = infoByCode.product_code;
            }

            // Monitors are updated in place; the returned list is the same instance that was
            // passed in.
            return monitors;
        }

        /// <summary>
        /// Maps specific combo-box control names to UnifiedMappingHelper table names; any other
        /// name gives null.
        /// </summary>
        public static string GetModelNameByName(string controlName)
        {
            switch (controlName)
            {
                case "reComboBox2": return "BlueLightModel";
                case "reComboBox3": return "ODTimeModel";
                case "reComboBox4": return "HDRModel";
                case "reComboBox5": return "DICModel";
                case "reComboBox9": return "ColorModel";
                default: return null;
            }
        }

        //设置下拉框里的值和焦点
        public static void SetComboValue(ReComboBox combo, int value)
        {
            // Tag carries the mapping table name. For example, Tag "ODTimeModel" with value 0x06
            // selects "高速". Without a Tag nothing changes.
            if (combo.Tag == null) return;

            string key = UnifiedMappingHelper.GetKey(
                combo.Tag.ToString(),
                value);

            // GetKey returns "" for an unknown code, so the current selection is left as is.
            if (!string.IsNullOrEmpty(key))
            {
                combo.SelectedText = key;
            }
        }

        //读取下拉框的值
        public static int? GetComboValue(ReComboBox combo)
        {
            // Reverse of SetComboValue: the selected text is looked up in the table named by Tag,
            // so "高速" under "ODTimeModel" gives 6.
            if (combo.Tag == null) return null;
            if (UnifiedMappingHelper.TryGetValue(
                combo.Tag.ToString(),
                combo.SelectedText,
                out int value))
            {
                return value;
            }
            // null means there is no Tag or the text is not in that table, so callers can tell it
            // apart from a real code.
            return null;
        }

        /// <summary>
        /// Pre-order depth-first walk: each control is listed before its descendants, so a form
        /// holding a panel with a button yields [panel, button]. parent itself is not included.
        /// </summary>
        public static List<Control> GetAllControls(Control parent)
        {
            List<Control> allControls = new List<Control>();

            foreach (Control control in parent.Controls)
            {
                allControls.Add(control);
                if (control.HasChildren)
                {
                    allControls.AddRange(GetAllControls(control));
                }
            }

            return allControls;
        }


        /// <summary>
        /// Inverse of GetUserModeNumber for 1..3; any other number gives "未知模式".
        /// </summary>
        public static string GetUserModeDescription(int userMode)
        {
            switch (userMode)
            {
                case 1:
                    return "用户模式一";
                case 2:
                    return "用户模式二";
                case 3:
                    return "用户模式三";
                default:
                    return "未知模式";
            }
        }


        /// <summary>
        /// Matches the string exactly. "未知模式" or any other text gives 0, and 0 maps back to "未知模式".
        /// </summary>
        public static int GetUserModeNumber(string scene)
        {
            switch (scene)
            {
                case "用户模式一":
                    return 1;
                case "用户模式二":
                    return 2;
                case "用户模式三":
                    return 3;
                default:
                    return 0;
            }
        }

        //将SceneProfile转换为MonitorStatus
        public static MonitorStatus ToMonitorStatus(SceneProfile scene)
        {
            // A null scene yields null rather than a status filled with defaults.
            if (scene == null)
                return null;

            // Numeric fields are copied directly, and text settings become device codes through
            // UnifiedMappingHelper.GetValue. For example, Gamma "2.2" gives 0x05 and ColorModel
            // "暖色" gives 5; an unknown or empty text gives 0.
            return new MonitorStatus
            {
                Brightness = scene.Brightness,
                Contrast = scene.Contrast,
                Clarity = scene.Clarity,
                Saturation = scene.Saturation,
                DarkEnhance = scene.DarkEnhance,

                Gamma = UnifiedMappingHelper.GetValue("GamaModel", scene.Gamma),
                ColorTemp = UnifiedMappingHelper.GetValue("ColorModel", scene.ColorModel),
                DIC = UnifiedMappingHelper.GetValue("DICModel", scene.DICMode),
                LowBlue = UnifiedMappingHelper.GetValue("BlueLightModel", scene.LowBlueLight),
                OD = UnifiedMappingHelper.GetValue("ODTimeModel", scene.ODTime)
            };
        }

        /// <summary>
        /// Only an awaitable pause of delay ms (200 by default); it sends nothing to the monitor.
        /// </summary>
        public static async Task WaitMonitorApplyAsync(int delay = 200)
        {
            await Task.Delay(delay);
        }

        /// <summary>
        /// Each rule whose isBlocked is true adds its reason to the result, in argument order. With
        /// no blocked rules, Reasons stays as the new MutexCheckResult created it.
        /// </summary>
        public static MutexCheckResult CheckMutex(params (bool isBlocked, string reason)[] rules)
        {
            var result = new MutexCheckResult();
            foreach (var r in rules)
            {
                if (r.isBlocked)
                {
                    result.Reasons.Add(r.reason);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the codes one after another on the calling thread, sleeping 100 ms after each read
        /// including the last. Three codes therefore block for at least 300 ms plus read time. A
        /// repeated code is read twice and the later value wins.
        /// </summary>
        public static Dictionary<int, int> BatchReadVcp(string monitorId, params int[] codes)
        {
            var result = new Dictionary<int, int>();

            foreach (var code in codes)
            {
                result[code] = GartetroSdk.GetVcpValue(monitorId, code);

                Thread.Sleep(100); // 50~100ms，显示器必须
            }

            return result;
        }

        /// <summary>
        /// Keeps the first and last characters and stars the rest, so "abcdef" gives "a****f". Null
        /// or empty input is returned unchanged.
        /// </summary>
        public static string MaskAccount(string account)
        {
            if (string.IsNullOrEmpty(account))
                return account;

            // One or two characters give the first character plus one star: both "a" and "ab" give
            // "a*".
            if (account.Length <= 2)
                return account[0] + "*";

            return account.Substring(0, 1) + new string('*', account.Length - 2) + account.Substring(account.Length - 1);
        }


        // 正式读取：ASCII解析（核心），快速超时，双通道支持（公共0xE3 / 私有0x59）
        public static async Task<MonitorStatus> GetStatusAsync(string monitorId, int pollIntervalMs = 50, int timeoutMs = 2000)
        {
            // Started before the 0x51 write and its 400 ms pause, so that pause counts against
            // timeoutMs. With the default 2000 ms, about 1600 ms remain for polling.
            var sw = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                // ① 公共协议：必须先写0x51激活通道
                if (AppState.IsPublic)
                {
                    // Public path: the 0x51 write happens once per call, before polling. If it
                    // fails, the method returns null without polling.
                    if (!GartetroSdk.HkcMonitorSetWinVcpValue(monitorId, 0x51, 2))
                    {
                        LogHelper.Warn("【公共协议】写0x51失败");
                        return null;
                    }
                    LogHelper.Info("【公共协议】已写入0x51，进入WinAbility模式");
                    // Gives the monitor time after the 0x51 write before the first WinAbility
                    // read.
                    await Task.Delay(400);
                }

                // ② 轮询循环
                while (sw.ElapsedMilliseconds < timeoutMs)
                {
                    // Each attempt is wrapped, so a failed SDK call or a bad hex token
                    // (FormatException from Convert.ToByte) is logged and retried instead of
                    // ending the loop.
                    try
                    {
                        string raw;
                        if (AppState.IsPublic)
                        {
                            // 公共协议：必须做vcp(...)封装
                            raw = GartetroSdk.GetMonitorWinAbility(monitorId);
                            // Empty replies wait pollIntervalMs and try again until the timeout.
                            if (string.IsNullOrWhiteSpace(raw))
                            {
                                LogHelper.Warn("【公共协议】raw为空");
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }
                            LogHelper.Info($"【公共协议】raw={raw}");

                            // Keeps the text between the first "vcp(" and the last ")", so "x
                            // vcp(01 A0 FF) y" gives "01 A0 FF". Missing markers, or a ")" before
                            // "vcp(", count as a bad reply and are retried.
                            var start = raw.IndexOf("vcp(");
                            var end = raw.LastIndexOf(")");
                            if (start < 0 || end < 0 || end <= start)
                            {
                                LogHelper.Warn("【公共协议】格式异常");
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            // start + 4 skips the four characters of "vcp(".
                            var vcpData = raw.Substring(start + 4, end - (start + 4));
                            LogHelper.Info($"【公共协议】vcpData={vcpData}");

                            var parts = vcpData.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            LogHelper.Info($"【公共协议】长度={parts.Length}");
                            // Replies with fewer than 17 tokens are treated as incomplete and
                            // polled again.
                            if (parts.Length < 17)
                            {
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            // Each token is parsed as hex, so "A0" becomes 160. A non-hex token,
                            // or one above FF, throws and is caught below.
                            var bytes = parts.Select(s => Convert.ToByte(s, 16)).ToArray();
                            LogHelper.Info($"【公共协议】bytes={string.Join(",", bytes)}");

                            // The first complete reply is parsed and returned; no second read
                            // confirms it.
                            var status = MonitorParser.Parse(bytes);
                            LogHelper.Info($"【公共协议】解析成功：{JsonConvert.SerializeObject(status)}");
                            return status;
                        }
                        else
                        {
                            // 私有协议：0x59 纯16进制（无vcp封装）
                            raw = GartetroSdk.GetVcpStringValue(monitorId, 0x59);
                            // Private path: the 0x59 string has no wrapper, so it is split
                            // directly. The same 17-token minimum and hex parsing follow.
                            if (string.IsNullOrWhiteSpace(raw))
                            {
                                LogHelper.Warn("【私有协议】raw为空");
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }
                            LogHelper.Info($"【私有协议】raw={raw}");

                            var parts = raw.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            LogHelper.Info($"【私有协议】长度={parts.Length}");
                            if (parts.Length < 17)
                            {
                                await Task.Delay(pollIntervalMs);
                                continue;
                            }

                            var bytes = parts.Select(s => Convert.ToByte(s, 16)).ToArray();
                            LogHelper.Info($"【私有协议】bytes={string.Join(",", bytes)}");

                            var status = MonitorParser.Parse(bytes);
                            LogHelper.Info($"【私有协议】解析成功：{JsonConvert.SerializeObject(status)}");
                            return status;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Warn($"轮询异常：{ex.Message}");
                    }

                    // Reached only after an exception; every other retry path waits and continues
                    // on its own.
                    await Task.Delay(pollIntervalMs); // 按轮询间隔等待
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"整体异常：{ex.Message}");
            }

            // null means the activation write failed, the timeout passed without a complete reply,
            // or an exception escaped the loop.
            return null;
        }

        /// <summary>
        /// 获取场景列表字典类型Dictionary<int, string>，用来表示场景的具体值和场景的名称，并按照当前显示器支持的模式过滤掉了不支持的场景。
        /// </summary>
        public static Dictionary<int, string> GetSceneModes()
        {
            // This list sets both which scene codes may appear and the order they are added to the
            // result. A code the monitor supports but which is absent here is never offered.
            List<int> allModes = new List<int>
            {
                1, 2, 3, 4, 5, 6, 7, 11, 21, 23,
                12, 8, 9, 10, 16, 17, 13, 14, 15, 22,
                24, 25, 32, 33, 34, 35, 36, 37, 38, 18,
                19, 20
            };

                // 创建从代码到名称的字典
                Dictionary<int, string> result = new Dictionary<int, string>();

                // 确保 AppState.MonitorAbility 和其属性不为空
                if (AppState.MonitorAbility == null || AppState.MonitorAbility.SupportModes == null)
                    return result; // 返回空字典

                // 只处理在允许列表中的模式
                foreach (var mode in allModes)
                {
                    // 没有名称的模式（如 33）不列出
                    if (AppState.MonitorAbility.SupportModes.Contains(mode) && UnifiedMappingHelper.GetKey("DisplayModel", mode) != "")
                    {
                        // A mode is kept only when the monitor reports it in SupportModes and
                        // DisplayModel has a name for it. 33 has no name, so GetKey returns "" and
                        // it is skipped.
                        result[mode] = UnifiedMappingHelper.GetKey("DisplayModel", mode);
                    }
                }

                // Empty when MonitorAbility or SupportModes is null, or when nothing matches.
                return result;

        }

        /// <summary>
        /// 公共和私有通用
        /// 从显示器读取当前状态并解析为 MonitorStatus
        /// </summary>
        /// <param name="monitorId">显示器ID</param>
        /// <returns>解析后的显示器状态，如果读取失败则返回 null</returns>
        public static async Task<MonitorStatus> ReadMonitorStatusAsync(string monitorId)
        {
            // Makes a single attempt, unlike GetStatusAsync's polling loop: any empty, malformed
            // or short reply returns null at once.
            try
            {
                //公共协议必须激活一次能力协议通道，必须写入0x51，只需写一次即可
                if (AppState.IsPublic)
                {
                    // SDK calls run through Task.Run, so the blocking I/O does not hold the
                    // caller's thread.
                    bool activated = await Task.Run(() =>
                            GartetroSdk.HkcMonitorSetWinVcpValue(monitorId, 0x51, 0x02));

                    if (!activated)
                    {
                        LogHelper.Warn("【公共协议】写0x51失败");
                        return null;
                    }

                    LogHelper.Info("【公共协议】已写入0x51，进入WinAbility模式");
                    // Same 400 ms settling pause as GetStatusAsync before reading WinAbility.
                    await Task.Delay(400);
                }


                // 读取状态：公共协议读WinAbility，私有协议读0x59
                string readStatus;
                if (AppState.IsPublic)
                { 
                    // The public path reads WinAbility text and the private path reads the 0x59
                    // string; both are parsed by the shared code below.
                    readStatus = await Task.Run(() => GartetroSdk.GetMonitorWinAbility(monitorId));
                }
                else
                { 
                    readStatus = await Task.Run(() => GartetroSdk.GetVcpStringValue(monitorId, 0x59));
                }

                // Empty or whitespace replies from either path return null.
                if (string.IsNullOrWhiteSpace(readStatus))
                {
                    LogHelper.Warn("读取显示器状态失败，raw为空");
                    return null;
                }

                LogHelper.Info($"【读取状态】raw={readStatus}");

                if (AppState.IsPublic)
                {
                    //公共数据使用GetMonitorWinAbility，返回的数据带vcp标签，不能直接解析
                    //公共协议返回值处理
                    var start = readStatus.IndexOf("vcp(");
                    // Same unwrapping as GetStatusAsync: the text between the first "vcp(" and the
                    // last ")".
                    var end = readStatus.LastIndexOf(")");

                    if (start < 0 || end < 0 || end <= start)
                    {
                        LogHelper.Warn("【公共协议】格式异常");
                        return null;
                    }

                    // After this, the public reply has the same bare hex-token form as the private
                    // one.
                    readStatus = readStatus.Substring(start + 4, end - (start + 4));
                }

                //无公共和私有内容区分
                // 按空格分割成字节数组
                var parts = readStatus.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                
                // Needs at least 25 tokens here, more than the 17 GetStatusAsync accepts, so a
                // reply GetStatusAsync would parse may be rejected here.
                if (parts.Length < 25)
                {
                    LogHelper.Warn($"【读取状态】数据长度不足：{parts.Length}");
                    return null;
                }

                // 使用MonitorParser解析
                var status = MonitorParser.Parse(parts.Select(s => Convert.ToByte(s, 16)).ToArray());

                // Reached only when every token parsed as hex; a bad token throws and is caught
                // below.
                LogHelper.Info($"【读取状态】解析成功：{JsonConvert.SerializeObject(status)}");

                return status;
            }
            catch (Exception ex)
            {
                // Logs the whole exception, including the stack trace, not just the message.
                LogHelper.Error($"【读取状态】异常：{ex}");
                return null;
            }
        }

        /// <summary>
        /// True for 0x01 and for 0x03 to 0x05, which are "开启" and the three levels in the DICModel
        /// table. 0x02 ("关闭") and any other value give false.
        /// </summary>
        public static bool IsDicEnabled(int val1D)
        {

            return val1D == 0x01 ||  // 开启
                   val1D == 0x03 ||  // 一档
                   val1D == 0x04 ||  // 二档
                   val1D == 0x05;    // 三档

        }

        public static class TimeIntervalConverter
        {
            /// <summary>
            /// Builds display text from the enum member's name: the first run of digits plus "min".
            /// A name containing 30 gives "30min", a name without digits gives just "min", and 关闭
            /// maps to "关闭".
            /// </summary>
            public static string ToText(TimeIntervalEnum e)
            {
                if (e == TimeIntervalEnum.关闭)
                    return "关闭";
                string result = Regex.Match(e.ToString(), @"\d+").Value;
                return $"{result}min";
            }

            /// <summary>
            /// Reverse direction, from display text to an enum member name: "30min" gives "MIN30",
            /// and text without digits, such as "关闭", gives "MIN".
            /// </summary>
            public static string ToName(string text)
            {
                string result = Regex.Match(text, @"\d+").Value;
                return $"MIN{result}";
            }
        }

        public static class StopWatchConverter
        {
            /// <summary>
            /// Same scheme with seconds: the first digit run of the member's name plus "s", and 关闭
            /// maps to "关闭".
            /// </summary>
            public static string ToText(StopWatchEnum e)
            {
                if (e == StopWatchEnum.关闭)
                    return "关闭";

                string result = Regex.Match(e.ToString(), @"\d+").Value;
                return $"{result}s";
            }

            /// <summary>
            /// "45s" gives "S45"; text without digits gives "S".
            /// </summary>
            public static string ToName(string text)
            {
                string result = Regex.Match(text, @"\d+").Value;
                return $"S{result}";
            }
        }

        /// <summary>
        /// 统一的映射工具类 - 整合所有映射转换功能，便于扩展
        /// </summary>
        public static class UnifiedMappingHelper
        {
            // 字段映射字典 - 一次性初始化所有映射
            private static readonly Dictionary<string, Dictionary<string, int>> _mappingDictionary;
            /// <summary>
            /// Built from _mappingDictionary as code-to-text per table, so GetKey and TryGetKey can
            /// look up by code.
            /// </summary>
            private static readonly Dictionary<string, Dictionary<int, string>> _reverseMappingDictionary;

            /// <summary>
            /// 静态构造函数 - 一次性初始化所有映射
            /// </summary>
            static UnifiedMappingHelper()
            {
                // The static constructor runs once before the first use of any member, so both
                // dictionaries are ready before any lookup.
                _mappingDictionary = new Dictionary<string, Dictionary<string, int>>
                {
                    ["DisplayModel"] = new Dictionary<string, int>
                    {
                        {"标准模式", 1},     //标准模式
                        {"FPS模式", 2},    //FPS模式
                        {"RPG模式", 3},    //RPG模式
                        {"RCG模式", 4},    //RCG模式
                        {"电影模式", 5},   //电影模式
                        {"护眼模式", 6},   //护眼模式
                        {"阅读模式", 7},   //阅读模式
                        {"玩家模式1", 18},  //玩家模式1
                        {"玩家模式2", 19},  //玩家模式2
                        {"玩家模式3", 20},  //玩家模式3
                        {"For Mac", 12},    //For Mac
                        {"E-Book", 11},     //E - Book
                        {"黑白模式2.0", 21}, //黑白模式2.0
                        {"CAD/CAM模式", 22}, //CAD/CAM模式
                        {"暗房模式", 23},   //暗房模式
                        {"编程模式", 24},   //编程模式
                        {"DCI-P3", 8},     //DCI - P3
                        {"sRGB", 9},       //sRGB
                        {"Adobe RGB", 10},  //Adobe RGB
                        {"DICOM", 16},      //DICOM
                        {"Display-P3", 17}, //Display-P3
                        {"BT.2020", 13},    //BT.2020
                        {"ProPhoto RGB", 14},//ProPhoto RGB
                        {"NTSC", 15},       //NTSC
                        {"Photography (P3-D65)", 25},                 //Photography(P3 - D65)
                        {"Design & Print (P3-D50)", 32},              //Design&Print(P3 - D50)
                        {"Digital Cinema (P3-DCI)", 34},              //Digital Cinema(P3 - DCI)
                        {"Digital Cinema (P3-D65)", 35},              //Digital Cinema(P3 - D65)
                        {"HDTV Video (BT.709-BT.1886)", 36},          //HDTV Video(BT.709 - BT.1886)
                        {"Rec.709", 37},          //Rec.709
                        {"Internet & Web (sRGB)", 38}             //Internet & Web(sRGB)
                    },
                    ["ODTimeModel"] = new Dictionary<string, int>
                    {
                        {"关闭", 0x01},     //关闭
                        {"普通", 0x02},     //普通
                        {"快速", 0x03},    //快速
                        {"高速", 0x06},    //高速
                        {"极速", 0x04},   //极速
                        {"自定义", 0x05}   //自定义
                    },
                    ["HDRModel"] = new Dictionary<string, int>
                    {
                        {"游戏模式", 0x01},     //游戏模式
                        {"电影模式", 0x02},    //电影模式
                        {"开启", 0x03},    //开启
                        {"关闭", 0x04},      //关闭
                        {"自动", 0x05},     //自动
                        {"HDR400", 0x06},     //HDR400
                        {"HDR600", 0x07},      //HDR600
                        {"HDR1000", 0x08},  //HDR1000
                        {"HDR1400", 0x09},  //HDR1400
                        {"HDR_PQ_DCI", 0x10}, //HDR_PQ_DCI
                        {"HDR_PQ_BT2020", 0x11},  //HDR_PQ_BT2020
                        {"HDR_HLG_REC2100", 0x12}, //HDR_HLG_REC2100
                        {"HDR_HLG_DCI", 0x13}, //HDR_HLG_DCI
                        {"HDR_Dolby_Vision", 0x14}, //HDR_Dolby_Vision
                    },
                    ["DICModel"] = new Dictionary<string, int>
                    {
                        {"开启", 0x01},     //开启
                        {"关闭", 0x02},    //关闭
                        {"一档", 0x03},    //一档
                        {"二档", 0x04},    //二档
                        {"三档", 0x05}    //三档
                    },
                    ["BlueLightModel"] = new Dictionary<string, int>
                    {
                        {"关闭", 0x01},        //关闭
                        {"1级", 0x02},        //1级
                        {"2级", 0x03},        //2级
                        {"3级", 0x04},        //3级
                        {"4级", 0x05}         //4级
                    },
                    ["ColorModel"] = new Dictionary<string, int>
                    {
                        {"标准", 11},        //标准
                        {"暖色", 5},        //暖色
                        {"冷色", 8},        //冷色
                        {"冷白色", 1},      //冷白色
                        {"自定义", 12}       //自定义
                    },
                    ["WindowSizeModel"] = new Dictionary<string, int>
                    {
                        {"小", 0x01},        //小
                        {"中", 0x02},        //中
                        {"大", 0x03}         //大
                    },
                    ["GlassSizeModel"] = new Dictionary<string, int>
                    {
                        {"小", 0x01},        //小
                        {"中", 0x02},        //中
                        {"大", 0x03}         //大
                    },
                    ["JuJiLocationModel"] = new Dictionary<string, int>
                    {
                        {"自动", 0x01},        //自动
                        {"居中", 0x02},        //居中
                        {"左中", 0x03},        //左中
                        {"右中", 0x04}         //右中
                    },
                    ["MultiplierModel"] = new Dictionary<string, int>
                    {
                        {"1.5倍", 0x01},        //1.5倍
                        {"2.0倍", 0x02},        //2.0倍
                        {"4.0倍", 0x03},        //4.0倍
                        {"8.0倍", 0x04}         //8.0倍
                    },
                    ["CrosshairColorModel"] = new Dictionary<string, int>
                    {
                        {"白", 0x09},        //白
                        {"红", 0x01},        //红
                        {"橙", 0x02},        //橙
                        {"黄", 0x03},        //黄
                        {"绿", 0x04},        //绿
                        {"青", 0x05},        //青
                        {"蓝", 0x06},        //蓝
                        {"紫", 0x07},        //紫
                        {"自动", 0x08}       //自动
                    },
                    ["MoveDirectionModel"] = new Dictionary<string, int>
                    {
                        {"向上移动", 0x01},        //向上移动
                        {"向下移动", 0x02},        //向下移动
                        {"向左移动", 0x03},        //向左移动
                        {"向右移动", 0x04}         //向右移动
                    },
                    ["CrosshairIconModel"] = new Dictionary<string, int>
                    {
                        {"1", 0x01},        //1
                        {"2", 0x02},        //2
                        {"3", 0x03},        //3
                        {"4", 0x04},        //4
                        {"关闭", 0x05}      //关闭
                    },
                    ["LightModelModel"] = new Dictionary<string, int>
                    {
                        {"静态红", 0x01},        //静态红
                        {"静态蓝", 0x03},        //静态蓝
                        {"静态绿", 0x02},        //静态绿
                        {"呼吸灯", 0x04},        //呼吸灯
                        {"跑马灯", 0x05},        //跑马灯
                        {"炫彩灯", 0x06},        //炫彩灯
                        {"光声同步", 0x07},        //光声同步
                        {"光色同步", 0x08},        //光色同步
                        {"关闭", 0x09}        //关闭
                    },
                    ["ScreenSizeModel"] = new Dictionary<string, int>
                    {
                        {"自动", 0x01},        //自动
                        {"16:9", 0x02},        //16:9
                        {"16:10", 0x03},       //16:10
                        {"4:3", 0x04},         //4:3
                        {"1:1", 0x05},         //1:1
                        {"24.5\"", 0x06},      //24.5"
                        {"17\"（4:3）", 0x07},   //17"（4:3）
                        {"19\"（4:3）", 0x08},   //19"（4:3）
                        {"19W\"（16:10）", 0x09}, //19W"（16:10）
                        {"21.5\"（16:9）", 0x10}, //21.5"（16:9）
                        {"21.5W\"（16:10）", 0x11}, //21.5W"（16:10）
                        {"23\"（16:9）", 0x12},  //23"（16:9）
                        {"23.6\"（16:9）", 0x13}  //23.6"（16:9）
                    },
                    ["InputSourceModel"] = new Dictionary<string, int>
                    {
                        {"HDMI1", 0x11},
                        {"HDMI2", 0x12},
                        {"DP1", 0x0F},
                        {"DP2", 0x0E}, // DP2:0x0E
                        {"Type-C", 0x15} // 右侧 Type-C 口：0x15 类型输入（0x13 为前置OPS Type-C）
                    },
                    ["SignalSourceModel"] = new Dictionary<string, int>
                    {
                        {"HDMI1", 0x11},
                        {"HDMI2", 0x12},
                        {"DP1", 0x0F},
                        {"DP2", 0x0E}, // DP2:0x0E
                        {"Type-C", 0x15} // 右侧 Type-C 口：0x15 类型输入（0x13 为前置OPS Type-C）
                    },
                    ["PixelCleanupModel"] = new Dictionary<string, int>
                    {
                        {"关闭", 0x01},
                        {"四小时", 0x02},       
                        {"八小时", 0x03},         
                        {"十二小时", 0x04},
                    },
                    ["KVMModel"] = new Dictionary<string, int>
                    {
                        {"USB-B", 0x01},
                        {"Type-C", 0x02},
                        {"自动", 0x03},         
                        {"KVM-Type-C USB3.0 EN", 0x04},
                    },
                    ["LocationModel"] = new Dictionary<string, int>
                    {
                        {"左上", 0x01},        //左上
                        {"右上", 0x02},        //右上
                        {"左下", 0x03},        //左下
                        {"右下", 0x04}         //右下
                    },
                    ["RefreshLocationModel"] = new Dictionary<string, int>
                    {
                        {"左上", 0x01},        //左上
                        {"右上", 0x02},        //右上
                        {"左下", 0x03},        //左下
                        {"右下", 0x04}         //右下
                    },
                    ["TimerModel"] = new Dictionary<string, int>
                    {
                        {"15min", 0x01},        //15min
                        {"30min", 0x02},        //30min
                        {"45min", 0x03},        //45min
                        {"60min", 0x04}         //60min
                    },
                    ["StopwatchModel"] = new Dictionary<string, int>
                    {
                        {"15s", 0x01},        //15s
                        {"30s", 0x02},        //30s
                        {"45s", 0x03},        //45s
                        {"60s", 0x04},        //60s
                        {"90s", 0x05},        //90s
                        {"120s", 0x06},       //120s
                        {"关闭", 0x07}       //关闭
                    },
                    ["LanguageModel"] = new Dictionary<string, int>
                    {
                        {"简体中文", 0x01},        //简体中文
                        {"English", 0x02}          //English
                    },
                    ["GamaModel"] = new Dictionary<string, int>
                    {
                        {"1", 0x01},        //1
                        {"2", 0x02},        //2
                        {"1.8", 0x03},       //1.8
                        {"2.0", 0x04},        //2.0
                        {"2.2", 0x05},        //2.2
                        {"2.4", 0x06},        //2.4
                        {"2.6", 0x07}         //2.6
                    },
                    ["PIPModel"] = new Dictionary<string, int>
                    {
                        {"画中画", 0x01},        //画中画
                        {"双分屏", 0x02},        //双分屏
                        {"关闭", 0x03}         //关闭
                    },
                    ["PipSizeModel"] = new Dictionary<string, int>
                    {
                        {"小", 0x01},        //小
                        {"中", 0x02},        //中
                        {"大", 0x03}         //大
                    }
                };

                // 创建反向映射字典
                _reverseMappingDictionary = new Dictionary<string, Dictionary<int, string>>();
                foreach (var mappingType in _mappingDictionary)
                {
                    // ToDictionary throws ArgumentException if two texts in one table share a
                    // code. In the static constructor that surfaces as TypeInitializationException
                    // on first use, so codes must stay distinct within each table.
                    _reverseMappingDictionary[mappingType.Key] = mappingType.Value.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
                }
            }

            /// <summary>
            /// 通过映射类型和键获取值
            /// </summary>
            /// <param name="mappingType">映射类型</param>
            /// <param name="key">键</param>
            /// <returns>对应的值</returns>
            public static int GetValue(string mappingType, string key)
            {
                // Both an unknown table and an unknown text give 0. No table here uses 0 as a
                // code, so 0 can be read as "not found".
                if (_mappingDictionary.TryGetValue(mappingType, out var mapping) && mapping.TryGetValue(key, out var value))
                {
                    return value;
                }
                return 0; // 默认值为0x00
            }

            /// <summary>
            /// 通过映射类型和值获取键
            /// </summary>
            /// <param name="mappingType">映射类型</param>
            /// <param name="value">值</param>
            /// <returns>对应的键</returns>
            public static string GetKey(string mappingType, int value)
            {
                // For example, GetKey("DICModel", 3) gives "一档". An unknown table or code gives ""
                // rather than null.
                try
                {
                    // 通过反向映射查找键
                    if (_reverseMappingDictionary.TryGetValue(mappingType, out var reverseMapping) && reverseMapping.TryGetValue(value, out var key))
                    {
                        return key;
                    }
                    return ""; // 默认值为空
                }
                catch (Exception)
                {
                    return ""; // 异常时返回空
                }
            }

            /// <summary>
            /// 尝试通过映射类型和键获取值
            /// </summary>
            /// <param name="mappingType">映射类型</param>
            /// <param name="key">键</param>
            /// <param name="value">输出的值</param>
            /// <returns>如果找到返回true，否则返回false</returns>
            public static bool TryGetValue(string mappingType, string key, out int value)
            {
                // value is 0 whenever false is returned.
                value = 0;
                return _mappingDictionary.TryGetValue(mappingType, out var mapping) && mapping.TryGetValue(key, out value);
            }

            /// <summary>
            /// 尝试通过映射类型和值获取键
            /// </summary>
            /// <param name="mappingType">映射类型</param>
            /// <param name="value">值</param>
            /// <param name="key">输出的键</param>
            /// <returns>如果找到返回true，否则返回false</returns>
            public static bool TryGetKey(string mappingType, int value, out string key)
            {
                // key is null on failure, unlike GetKey, which returns "".
                key = null;
                return _reverseMappingDictionary.TryGetValue(mappingType, out var reverseMapping) && reverseMapping.TryGetValue(value, out key);
            }

            // 支持动态添加新的映射类型
            public static void AddMappingType(string mappingType, Dictionary<string, int> mapping)
            {
                // Replaces any existing table of that name. The caller's dictionary object is
                // stored, but the reverse table is a snapshot, so later edits to that object do
                // not reach lookups by code.
                _mappingDictionary[mappingType] = mapping;
                _reverseMappingDictionary[mappingType] = mapping.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
            }

            public static void AddMapping(string mappingType, string key, int value)
            {
                // Creates an empty table for a new type name.
                if (!_mappingDictionary.ContainsKey(mappingType))
                {
                    _mappingDictionary[mappingType] = new Dictionary<string, int>();
                }
                // An existing text is overwritten with the new code.
                _mappingDictionary[mappingType][key] = value;

                // The whole reverse table is rebuilt on each call. If the new code already belongs
                // to another text in the table, ToDictionary throws after the forward table has
                // already changed.
                _reverseMappingDictionary[mappingType] = _mappingDictionary[mappingType].ToDictionary(
                    kvp => kvp.Value, kvp => kvp.Key);
            }

        }

        #region 具体映射类
        /// <summary>
        /// Holds the same three sizes and codes as the WindowSizeModel and GlassSizeModel tables,
        /// in its own pair of dictionaries.
        /// </summary>
        public static class JuJiSizeMappingHelper
        {
            private static readonly Dictionary<string, int> SizeToValueMap = new Dictionary<string, int>
            {
                {"小", 0x01},
                {"中", 0x02},
                {"大", 0x03}
            };

            private static readonly Dictionary<int, string> ValueToSizeMap = new Dictionary<int, string>
            {
                {0x01, "小"},
                {0x02, "中"},
                {0x03, "大"}
            };

            public static int GetValue(string size)
            {
                // Unknown size text gives 0 instead of throwing.
                if (SizeToValueMap.TryGetValue(size, out var value))
                    return value;

                return 0;
            }

            public static string GetSize(int value)
            {
                if (ValueToSizeMap.TryGetValue(value, out var size))
                    return size;

                // An unknown code throws; 5, for example, gives a message containing "0x05".
                throw new ArgumentException($"未找到值 0x{value:X2} 的映射");
            }

            public static bool TryGetValue(string size, out int value)
            {
                return SizeToValueMap.TryGetValue(size, out value);
            }

            public static bool TryGetSize(int value, out string size)
            {
                return ValueToSizeMap.TryGetValue(value, out size);
            }
        }

        /// <summary>
        /// 倍数映射辅助类 - 合成显示倍数
        /// </summary>
        public static class JuJiMultiplierMappingHelper
        {
            /// <summary>
            /// Holds the same texts and codes as the MultiplierModel table.
            /// </summary>
            private static readonly Dictionary<string, int> MultiplierToValueMap = new Dictionary<string, int>
            {
                {"1.5倍", 0x01},
                {"2.0倍", 0x02},
                {"4.0倍", 0x03},
                {"8.0倍", 0x04}
            };

            private static readonly Dictionary<int, string> ValueToMultiplierMap = new Dictionary<int, string>
            {
                {0x01, "1.5倍"},
                {0x02, "2.0倍"},
                {0x03, "4.0倍"},
                {0x04, "8.0倍"}
            };

            public static int GetValue(string multiplier)
            {
                if (MultiplierToValueMap.TryGetValue(multiplier, out var value))
                    return value;

                // Unknown text throws here, unlike JuJiSizeMappingHelper.GetValue, which returns
                // 0; TryGetValue avoids the exception.
                throw new ArgumentException($"未找到倍数 '{multiplier}' 的映射");
            }

            public static string GetMultiplier(int value)
            {
                if (ValueToMultiplierMap.TryGetValue(value, out var multiplier))
                    return multiplier;

                // An unknown code throws; TryGetMultiplier returns false instead.
                throw new ArgumentException($"未找到值 0x{value:X2} 的映射");
            }

            public static bool TryGetValue(string multiplier, out int value)
            {
                return MultiplierToValueMap.TryGetValue(multiplier, out value);
            }

            public static bool TryGetMultiplier(int value, out string multiplier)
            {
                return ValueToMultiplierMap.TryGetValue(value, out multiplier);
            }


        }

        /// <summary>
        /// 对齐方式映射辅助类 - 合成显示对齐方式
        /// </summary>
        public static class JuJiLocationMappingHelper
        {
            /// <summary>
            /// Holds the same texts and codes as the JuJiLocationModel table.
            /// </summary>
            private static readonly Dictionary<string, int> LocationToValueMap = new Dictionary<string, int>
            {
                {"自动", 0x01},
                {"居中", 0x02},
                {"左中", 0x03},
                {"右中", 0x04}
            };

            private static readonly Dictionary<int, string> ValueToLocation = new Dictionary<int, string>
            {
                {0x01, "自动"},
                {0x02, "居中"},
                {0x03, "左中"},
                {0x04, "右中"}
            };

            public static int GetValue(string alignment)
            {
                if (LocationToValueMap.TryGetValue(alignment, out var value))
                    return value;

                // Unknown text throws; TryGetValue returns false instead.
                throw new ArgumentException($"未找到对齐方式 '{alignment}' 的映射");
            }

            public static string GetLocation(int value)
            {
                if (ValueToLocation.TryGetValue(value, out var alignment))
                    return alignment;

                // An unknown code gives "" instead of throwing.
                return "";
            }

            public static bool TryGetValue(string alignment, out int value)
            {
                return LocationToValueMap.TryGetValue(alignment, out value);
            }

            public static bool TryGetLocation(int value, out string alignment)
            {
                return ValueToLocation.TryGetValue(value, out alignment);
            }
        }
        #endregion

        /// <summary>
        /// 热键执行器（VCP级实现）
        /// </summary>
        public static class HotkeyExecutor
        {
            /// <summary>
            /// 全局热键总开关
            /// </summary>
            public static bool GlobalEnabled { get; set; } = true;

            public static void Execute(string monitorId, HotkeyItem item)
            {
                // GlobalEnabled and the item's Enabled must both be true; otherwise nothing is
                // read or written.
                if (!GlobalEnabled || !item.Enabled)
                    return;

                // Action types without a case here do nothing.
                switch (item.ActionType)
                {
                    case HotkeyActionType.Toggle:
                        Toggle(monitorId, item);
                        break;

                    case HotkeyActionType.Increase:
                        Change(monitorId, item, item.Step);
                        break;

                    case HotkeyActionType.Decrease:
                        Change(monitorId, item, -item.Step);
                        break;

                    case HotkeyActionType.CycleForward:
                        Cycle(monitorId, item, true);
                        break;

                    case HotkeyActionType.CycleBackward:
                        Cycle(monitorId, item, false);
                        break;

                    case HotkeyActionType.Execute:
                        // Writes 1 to the item's code without reading it first.
                        GartetroSdk.SetVcpValue(monitorId, item.VcpCode, 1);
                        break;
                }
            }

            private static void Toggle(string monitorId, HotkeyItem item)
            {
                int current = GartetroSdk.GetVcpValue(monitorId, item.VcpCode);
                // 1 becomes 2, and any other current value, including 2 or 0, becomes 1.
                int next = current == 1 ? 2 : 1;
                GartetroSdk.SetVcpValue(monitorId, item.VcpCode, next);
            }

            private static void Change(string monitorId, HotkeyItem item, int delta)
            {
                int current = GartetroSdk.GetVcpValue(monitorId, item.VcpCode);
                // The sum is clamped to 0..100 whatever the code: current 95 with Step 10 gives
                // 100, and current 3 with Decrease and Step 10 gives 0.
                int value = Math.Clamp(current + delta, 0, 100);
                GartetroSdk.SetVcpValue(monitorId, item.VcpCode, value);
            }

            private static void Cycle(string monitorId, HotkeyItem item, bool forward)
            {
                int current = GartetroSdk.GetVcpValue(monitorId, item.VcpCode);
                var values = item.CycleValues;
                // A current value not in CycleValues starts from index 0. With values {1,3,5} and
                // current 7, forward picks 3 and backward picks 5.
                int idx = Array.IndexOf(values, current);
                if (idx < 0) idx = 0;

                // Adding values.Length before % keeps the backward index non-negative: with
                // {1,3,5} and current 1, (0-1+3)%3 = 2 picks 5, and forward from 5 wraps to 1.
                // CycleValues must be non-empty, because zero length makes % throw
                // DivideByZeroException.
                idx = forward
                    ? (idx + 1) % values.Length
                    : (idx - 1 + values.Length) % values.Length;

                GartetroSdk.SetVcpValue(monitorId, item.VcpCode, values[idx]);
            }
        }


    }
}
