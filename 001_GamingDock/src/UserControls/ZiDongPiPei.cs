/*
 * Edits and saves a list of up to five rows, each pairing an application with a display mode, plus
 * an on/off flag, all stored as JSON in ZiDongPiPei.json in the application's base directory. The
 * constructor builds the designer layout and then calls GetAppList. GetAppList fills the
 * designer's row with the first saved entry and calls addcontrol for each later one. Every method
 * finds rows through the shared control name "yingyongchengxu", not through a field. The save
 * button and the switch both rebuild the whole model from the rows on screen, convert each mode
 * name to a numeric code and overwrite the file. Turning the switch off also sets the monitor back
 * to mode 1.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using Application = System.Windows.Forms.Application;

namespace MilaZa.UserControls
{
    public partial class ZiDongPiPei : UserControl
    {
        /// <summary>
        /// DPI factor read once the window handle exists; it stays 1 until then.
        /// </summary>
        private float scale = 1f;
        /// <summary>
        /// Limits the font rescale to the first HandleCreated; a recreated handle would otherwise
        /// divide the already divided size a second time.
        /// </summary>
        private bool isfirst = true;
        public ZiDongPiPei()
        {
            AutoScaleMode = AutoScaleMode.Inherit;
            InitializeComponent();
            // Saved rows are loaded before any handle exists, while the layout is still the
            // designer one, so addcontrol can measure from the first row's size and position.
            GetAppList();
            this.HandleCreated += (s, e) =>
            {
                if (isfirst)
                {
                    // CreateGraphics needs a window handle, which is why the scale is read here
                    // and not in the constructor.
                    using (Graphics graphics = CreateGraphics())
                    {
                        scale = ZiShiYingHelp.GetDPIScaleFactor(graphics); // 缩放比例

                    }
                    // The designer size is divided by the DPI factor, e.g. 10.5 at a factor of 1.5
                    // becomes 7; one font instance is then shared by all four labels.
                    var ziti = FontManager.CreateRegular(label9.Font.Size / scale);
                    label1.Font = ziti;
                    label2.Font = ziti;
                    label3.Font = ziti;
                    label9.Font = ziti;

                    isfirst = false;
                }

            };
        }
        /// <summary>
        /// addcontrol enforces the five-row limit and moves both buttons down.
        /// </summary>
        private void addAppButton1_Click(object sender, EventArgs e)
        {
            var appRows = this.Controls.Find("yingyongchengxu", true);
            addcontrol();
        }
        /// <summary>
        /// Nothing happens when the file is missing, deserializes to null or holds an empty list,
        /// so the switch keeps its designer value false. The first entry fills the designer row;
        /// each later entry first creates a row through addcontrol.
        /// </summary>
        private void GetAppList()
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + "ZiDongPiPei.json";
            if (File.Exists(path))
            {
                var text = File.ReadAllText(path); ;
                var model = JsonConvert.DeserializeObject<ZiDongPiPeiModel>(text);
                if (model != null && model.applist != null && model.applist.Count > 0)
                {
                    openClose1.IsOpen = model.isstart;
                    // index only tells the first entry apart; after the first pass it stays at 2.
                    int index = 1;
                    foreach (var item in model.applist)
                    {
                        if (index == 1)
                        {
                            // At this point only the designer row carries this name, so the first
                            // match is that row.
                            var appjk = this.Controls.Find("yingyongchengxu", true)[0] as yingyongchengxu;

                            appjk.AppName = item.appname;
                            appjk.AppDisplayName = item.appdisplayname;
                            appjk.AppPath = item.apppath;
                            appjk.ModeName = item.moshiname;
                            index++;
                        }
                        else
                        {
                            addcontrol();
                            var appjk1 = this.Controls.Find("yingyongchengxu", true);
                            // The last match is taken as the row addcontrol has just appended to
                            // Controls.
                            var appjk = appjk1[appjk1.Length - 1] as yingyongchengxu;

                            appjk.AppName = item.appname;
                            appjk.AppDisplayName = item.appdisplayname;
                            appjk.AppPath = item.apppath;
                            appjk.ModeName = item.moshiname;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// The new row copies the first row's size, and its position is derived from how many rows
        /// already exist.
        /// </summary>
        private void addcontrol()
        {
            var kongjian = this.Controls.Find("yingyongchengxu", true);
            //1.查找主界面有几个添加的界面
            if (kongjian.Length < 5)
            {
                yingyongchengxu yingyongchengxu = new yingyongchengxu();
                yingyongchengxu.Name = "yingyongchengxu";
                yingyongchengxu.Width = kongjian[0].Width;
                yingyongchengxu.Height = kongjian[0].Height;
                // Rows sit 100 pixels apart from the first row's Y. With two rows and the first at
                // Y 91, the third goes to 91 + 200 = 291 and both buttons move to 91 + 300 = 391.
                yingyongchengxu.Location = new Point(kongjian[0].Location.X, kongjian.Length * 100 + kongjian[0].Location.Y);
                this.Controls.Add(yingyongchengxu);
                addAppButton1.Location = new Point(addAppButton1.Location.X, (kongjian.Length + 1) * 100 + kongjian[0].Location.Y);
                addAppButton2.Location = new Point(addAppButton2.Location.X, (kongjian.Length + 1) * 100 + kongjian[0].Location.Y);
                // Up to the fourth row, 106 pixels are left under the buttons; adding the fifth
                // row leaves 20. Example: buttons at 391 give a height of 391 + 42 + 106 = 539.
                if (kongjian.Length < 4)
                {
                    this.Height = addAppButton1.Location.Y + addAppButton1.Height + 106;//设置主界面的长度
                }
                else
                {
                    this.Height = addAppButton1.Location.Y + addAppButton1.Height + 20;
                }
            }
            else
            {
                // With five rows present, nothing is added and the layout is left unchanged.
                MessageBox.Show("最多只能添加5个应用程序！");
            }

        }

        /// <summary>
        /// Saves the rows together with the switch's current state. If two rows name the same
        /// application, nothing is written and the old file stays as it was.
        /// </summary>
        private void addAppButton2_Click(object sender, EventArgs e)
        {
            ZiDongPiPeiModel model = new ZiDongPiPeiModel();
            var path = AppDomain.CurrentDomain.BaseDirectory + "ZiDongPiPei.json";
            if (!File.Exists(path))
            {
                // File.Create returns an open stream, so it is closed at once and WriteAllText can
                // open the file later.
                File.Create(path).Close();
            }
            model.isstart = openClose1.IsOpen;
            List<Applist> applist = new List<Applist>();
            var appRows = this.Controls.Find("yingyongchengxu", true);

            foreach (var itemyingyongchengxu in appRows)
            {
                var app = itemyingyongchengxu as yingyongchengxu;
                Applist list = new Applist();
                list.appname = app.AppName;
                // The match name is built from the name, display name and path, and stored beside
                // them; GetAppList never reads it back.
                list.appmatchname = AppAutoMatchResolver.BuildMatchName(app.AppName, app.AppDisplayName, app.AppPath);
                list.appdisplayname = app.AppDisplayName;
                list.apppath = app.AppPath;
                list.moshiname = app.ModeName;

                // Fixed names get fixed codes that do not follow list order, e.g. "标准模式" gives 1
                // and "Adobe RGB" gives 10. Any other name is looked up in the DisplayModel
                // mapping and the result is cast to byte.
                switch (app.ModeName)
                {
                    case "标准模式": list.moshizhiling = 1; break;

                    case "FPS模式": list.moshizhiling = 2; break;

                    case "RPG模式": list.moshizhiling = 3; break;

                    case "RCG模式": list.moshizhiling = 4; break;

                    case "电影模式": list.moshizhiling = 5; break;

                    case "护眼模式": list.moshizhiling = 6; break;

                    case "阅读模式": list.moshizhiling = 7; break;

                    case "For Mac": list.moshizhiling = 12; break;

                    case "E-Book": list.moshizhiling = 11; break;

                    case "黑白模式2.0": list.moshizhiling = 21; break;

                    case "CAD/CAM模式": list.moshizhiling = 22; break;

                    case "暗房模式": list.moshizhiling = 23; break;

                    case "编程模式": list.moshizhiling = 24; break;

                    case "DCI-P3": list.moshizhiling = 8; break;

                    case "sRGB": list.moshizhiling = 9; break;

                    case "Adobe RGB": list.moshizhiling = 10; break;                  

                    case "DICOM": list.moshizhiling = 16; break;

                    case "Display-P3": list.moshizhiling = 17; break;
                                                          
                    case "BT.2020": list.moshizhiling = 13; break;

                    case "ProPhoto RGB": list.moshizhiling = 14; break;

                    case "NTSC": list.moshizhiling = 15; break;
                            
                    case "摄影(P3-D65)": list.moshizhiling = 25; break;

                    case "设计打印(P3-D50)": list.moshizhiling = 32; break;

                    case "摄影2(P3-D65)": list.moshizhiling = 33; break;

                    case "电影(P3-DCI)": list.moshizhiling = 34; break;

                    case "电影(P3-D65)": list.moshizhiling = 35; break;

                    case "HDTV视频": list.moshizhiling = 36; break;

                    case "Rec.709": list.moshizhiling = 37; break;

                    case "Web(sRGB)": list.moshizhiling = 38; break;

                    case "用户模式一": list.moshizhiling = 18; break;

                    case "用户模式二": list.moshizhiling = 19; break;

                    case "用户模式三": list.moshizhiling = 20; break;
                    // 下拉框的名称来自 DisplayModel 映射（如 玩家模式1、Photography (P3-D65)），上面没有的按映射取值
                    default: list.moshizhiling = (byte)Tools.UnifiedMappingHelper.GetValue("DisplayModel", app.ModeName); break;


                }
                applist.Add(list);
            }




            // Rows are grouped by their normalized name, so "Game.exe" and "game" count as the
            // same application. Blank rows and the "请选择" placeholder normalize to empty, and empty
            // keys never count as duplicates.
            if (applist.GroupBy(item => NormalizeAppIdentity(item.appname)).Where(group => !string.IsNullOrWhiteSpace(group.Key) && group.Count() > 1).ToList().Count > 0)
            {
                MessageBox.Show("存在重复的应用程序，请检查后重新保存！");
                return;
            }
            model.applist = applist;

            //保存文件
            var jsonfile = JsonConvert.SerializeObject(model);
            File.WriteAllText(path, jsonfile);
            MessageBox.Show("配置保存成功！");
        }

        /// <summary>
        /// Key used to detect duplicates. Example: "C:\Games\Foo.EXE" becomes "foo"; an empty
        /// result means no application was chosen.
        /// </summary>
        private static string NormalizeAppIdentity(string? appName)
        {
            if (string.IsNullOrWhiteSpace(appName) || appName == "请选择")
            {
                return string.Empty;
            }

            return Path.GetFileNameWithoutExtension(appName).Trim().ToLowerInvariant();
        }

        /// <summary>
        /// openstatus is the opposite of IsOpen as read at this point, and it is the flag that gets
        /// saved.
        /// </summary>
        private void openClose1_Click(object sender, EventArgs e)
        {
            bool openstatus = false;
            //0.判断上一次是开启还是关闭，再判断现在是开启还是关闭
            if (openClose1.IsOpen == false)
            {
                openstatus = true;
            }
            else
            {
                openstatus = false;
            }
            // Rows are collected just as in addAppButton2_Click, so the file matches the on-screen
            // list along with the new flag.
            ZiDongPiPeiModel model = new ZiDongPiPeiModel();
            var path = AppDomain.CurrentDomain.BaseDirectory + "ZiDongPiPei.json";
            if (!File.Exists(path))
            {
                File.Create(path).Close();
            }
            model.isstart = openstatus;
            List<Applist> applist = new List<Applist>();
            var appRows = this.Controls.Find("yingyongchengxu", true);

            foreach (var itemyingyongchengxu in appRows)
            {
                var app = itemyingyongchengxu as yingyongchengxu;
                Applist list = new Applist();
                list.appname = app.AppName;
                list.appmatchname = AppAutoMatchResolver.BuildMatchName(app.AppName, app.AppDisplayName, app.AppPath);
                list.appdisplayname = app.AppDisplayName;
                list.apppath = app.AppPath;
                list.moshiname = app.ModeName;

                switch (app.ModeName)
                {
                    case "标准模式": list.moshizhiling = 1; break;

                    case "FPS模式": list.moshizhiling = 2; break;

                    case "RPG模式": list.moshizhiling = 3; break;

                    case "RCG模式": list.moshizhiling = 4; break;

                    case "电影模式": list.moshizhiling = 5; break;

                    case "护眼模式": list.moshizhiling = 6; break;

                    case "阅读模式": list.moshizhiling = 7; break;

                    case "For Mac": list.moshizhiling = 12; break;

                    case "E-Book": list.moshizhiling = 11; break;

                    case "黑白模式2.0": list.moshizhiling = 21; break;

                    case "CAD/CAM模式": list.moshizhiling = 22; break;

                    case "暗房模式": list.moshizhiling = 23; break;

                    case "编程模式": list.moshizhiling = 24; break;

                    case "DCI-P3": list.moshizhiling = 8; break;

                    case "sRGB": list.moshizhiling = 9; break;

                    case "Adobe RGB": list.moshizhiling = 10; break;

                    case "DICOM": list.moshizhiling = 16; break;

                    case "Display-P3": list.moshizhiling = 17; break;

                    case "BT.2020": list.moshizhiling = 13; break;

                    case "ProPhoto RGB": list.moshizhiling = 14; break;

                    case "NTSC": list.moshizhiling = 15; break;

                    case "摄影(P3-D65)": list.moshizhiling = 25; break;

                    case "设计打印(P3-D50)": list.moshizhiling = 32; break;

                    case "摄影2(P3-D65)": list.moshizhiling = 33; break;

                    case "电影(P3-DCI)": list.moshizhiling = 34; break;

                    case "电影(P3-D65)": list.moshizhiling = 35; break;

                    case "HDTV视频": list.moshizhiling = 36; break;

                    case "Rec.709": list.moshizhiling = 37; break;

                    case "Web(sRGB)": list.moshizhiling = 38; break;

                    case "用户模式一": list.moshizhiling = 18; break;

                    case "用户模式二": list.moshizhiling = 19; break;

                    case "用户模式三": list.moshizhiling = 20; break;
                    // 下拉框的名称来自 DisplayModel 映射（如 玩家模式1、Photography (P3-D65)），上面没有的按映射取值
                    default: list.moshizhiling = (byte)Tools.UnifiedMappingHelper.GetValue("DisplayModel", app.ModeName); break;


                }
                applist.Add(list);
            }




            // 关闭时照常保存（重复的应用程序到开启时再拦）
            if (openstatus && applist.GroupBy(item => NormalizeAppIdentity(item.appname)).Where(group => !string.IsNullOrWhiteSpace(group.Key) && group.Count() > 1).ToList().Count > 0)
            {
                // Duplicates block only switching on. The switch is forced back to off and nothing
                // is written, so the previous file stays.
                MessageBox.Show("存在重复的应用程序，请检查后重新保存！");
                openClose1.IsOpen = false;
                return;
            }
            model.applist = applist;
            var jsonfile = JsonConvert.SerializeObject(model);
            File.WriteAllText(path, jsonfile);
            // Only switching off touches the monitor; switching on just saves.
            if (!model.isstart)
            {
                RestoreDefaultSceneMode();
            }
        }

        /// <summary>
        /// 关闭自动匹配后，将显示器恢复为默认标准模式（VCP 38 = 0x01）。
        /// </summary>
        private void RestoreDefaultSceneMode()
        {
            // Reads VCP code 0x26 first and writes 1 only if it differs. The UI refresh fires when
            // the mode is already 1 or the write succeeds, not after a failed write. A missing
            // monitor ID and any exception are only logged.
            try
            {
                var monitorId = Tools.GetmonitorId();
                if (string.IsNullOrWhiteSpace(monitorId))
                {
                    LogHelper.Warn("自动匹配关闭后恢复默认模式失败：未获取到显示器ID");
                    return;
                }

                var currentMode = GartetroSdk.GetVcpValue(monitorId, 0x26);
                if (currentMode == 1)
                {
                    LogHelper.Info("自动匹配关闭后当前已是标准模式，无需切换");
                    UiEvents.OnRefreshUI?.Invoke();
                    return;
                }

                LogHelper.Info("自动匹配关闭，开始恢复默认标准模式(0x01)");
                var result = GartetroSdk.SetVcpValue(monitorId, 0x26, 1);
                LogHelper.Info($"自动匹配关闭后恢复标准模式结果: {result}");
                if (result)
                {
                    UiEvents.OnRefreshUI?.Invoke();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("自动匹配关闭后恢复标准模式异常：" + ex);
            }
        }
    }
}
