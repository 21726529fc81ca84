/*
 * Drives the main form's settings pages and the device settings on them. A menu click hides every
 * page through its show/hide method and shows one, between BeginPageSwitch and EndPageSwitch. The
 * shown page's load task goes into _pendingPageLoadTask, and the loading overlay stays up until
 * that task finishes. Setting handlers turn the selected text into a value, send it through
 * GartetroSdk and call AutoSaveConfig for currentMode; most skip this while _isInitializing is
 * set. Tray-icon clicks restore the window, force a full repaint, then refresh the current page
 * once rendering and any pending page load are done.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.UserControls;
using System;

namespace MilaZa;

public partial class GARTETROMain : Form, IMessageFilter
{
	private async void menuButton6_Click(object sender, EventArgs e)
	{
		// Clicking the page that is already open does nothing, so no overlay flashes and no reload
		// starts.
		if (menuButton6.IsSelected && currentText == "其他设置")
		{
			return;
		}
		CenterFormClass.ShowCentered("加载中...", this);
		// Yielding on the UI thread lets the overlay paint before the synchronous page switch
		// below blocks the message loop.
		await Task.Yield();
		// Reset so an earlier page's load task is not awaited here; qitashezhi replaces it with
		// this page's task.
		_pendingPageLoadTask = Task.CompletedTask;
		// EndPageSwitch sits in finally so the pairing holds even if one of the page methods
		// throws.
		BeginPageSwitch();
		try
		{
			currentText = "其他设置";
			menuButton1.IsSelected = false;
			menuButton2.IsSelected = false;
			menuButton3.IsSelected = false;
			menuButton4.IsSelected = false;
			menuButton5.IsSelected = false;
			menuButton6.IsSelected = true;
			menuButton7.IsSelected = false;
			// Each page method is called with false before the chosen one gets true, so only one
			// page stays visible.
			qingjingmoshi(status: false);
			qingjingmoshiteshu(status: false);
			youxifuzhu(status: false);
			zidongpipei(status: false);
			kuaijiejian(status: false);
			oledshezhi(status: false);
			ruanjianshezhi(status: false);
			zhuomianfenqushezhi(status: false);
			qitashezhi(status: true);
		}
		finally
		{
			EndPageSwitch();
		}
		// Awaited after EndPageSwitch, so the switch is closed while device loading goes on and
		// the overlay remains until it ends.
		await _pendingPageLoadTask;
		await PromptExtendModeForPageIfNeededAsync("其他设置", "menuButton6_Click");
		CenterFormClass.CloseLoading();
	}

	/// <summary>
	/// Keeps the head and body controls in fields and reuses them. Hiding only clears Visible, and
	/// an instance is rebuilt only when it is null or disposed. The whole body runs inside
	/// SuspendLayout, with ResumeLayout in finally, so the changes are laid out once.
	/// </summary>
	private void qitashezhi(bool status)
	{
		SuspendLayout();
		try
		{
			if (status)
			{
				if (_qiTaSetHead == null || _qiTaSetHead.IsDisposed)
				{
					// The tiButton2 lookup indexes [0], so a head without that control throws
					// instead of returning null.
					_qiTaSetHead = new QiTaSetHead
					{
						Name = "QiTaSetHead",
						Location = new System.Drawing.Point(0, 113)
					};
					((_qiTaSetHead.Controls.Find("tiButton2", true)[0] as TiButton) ?? throw new InvalidOperationException()).IsSelectesd = true;
					Controls.Add(_qiTaSetHead);
				}
				else if (_qiTaSetHead.Parent == null)
				{
					Controls.Add(_qiTaSetHead);
				}
				_qiTaSetHead.Visible = true;
				// Records whether the body is new, which picks the load task below.
				bool qiTaSetCreated = false;
				if (_qiTaSet == null || _qiTaSet.IsDisposed)
				{
					_qiTaSet = new QiTaSet
					{
						Name = "QiTaSet",
						Location = new System.Drawing.Point(270, 198)
					};
					Controls.Add(_qiTaSet);
					qiTaSetCreated = true;
				}
				else if (_qiTaSet.Parent == null)
				{
					Controls.Add(_qiTaSet);
				}
				// Controls.Find searches recursively, so every control named GuJianShengJi at any
				// depth is hidden.
				foreach (System.Windows.Forms.Control item in Controls.Find("GuJianShengJi", true))
				{
					item.Visible = false;
				}
				_qiTaSet.Visible = true;
				// A new QiTaSet already starts its own first load, so its InitialLoadTask is used;
				// a reused one must re-read the device through RefreshFromDeviceAsync.
				Task task = ((!qiTaSetCreated) ? _qiTaSet.RefreshFromDeviceAsync() : _qiTaSet.InitialLoadTask);
				// Stored so menuButton6_Click awaits the device load before closing the overlay.
				_pendingPageLoadTask = task;
				// Not awaited; it takes the same load task and label5's current text.
				RefreshQiTaSetAspectRatioOneToOneWhenReadyAsync(task, label5.Text);
			}
			else
			{
				// Only hidden, so the next show finds the instances and refreshes them instead of
				// rebuilding.
				if (_qiTaSetHead != null && !_qiTaSetHead.IsDisposed)
				{
					_qiTaSetHead.Visible = false;
				}
				if (_qiTaSet != null && !_qiTaSet.IsDisposed)
				{
					_qiTaSet.Visible = false;
				}
				foreach (System.Windows.Forms.Control item2 in Controls.Find("GuJianShengJi", true))
				{
					item2.Visible = false;
				}
			}
		}
		finally
		{
			ResumeLayout(performLayout: true);
		}
	}

	/// <summary>
	/// The highlight changes at once, but the device command runs only on a real mode change. For
	/// example, with currentMode "RPG模式", clicking this calls getmoshi("FPS模式", true) and then
	/// action 38 with value 2. The RPG and RCG labels below send 3 and 4.
	/// </summary>
	private async void lightLabel6_Click(object sender, EventArgs e)
	{
		lightLabel6.IsLighted = true;
		lightLabel7.IsLighted = false;
		lightLabel8.IsLighted = false;
		if (currentMode != "FPS模式")
		{
			getmoshi("FPS模式", true);
			await ExecuteActionAndRefreshUiAsync(monitorId, 38, 2);
		}
	}

	private async void lightLabel7_Click(object sender, EventArgs e)
	{
		lightLabel6.IsLighted = false;
		lightLabel7.IsLighted = true;
		lightLabel8.IsLighted = false;
		if (currentMode != "RPG模式")
		{
			getmoshi("RPG模式", true);
			await ExecuteActionAndRefreshUiAsync(monitorId, 38, 3);
		}
	}

	private async void lightLabel8_Click(object sender, EventArgs e)
	{
		lightLabel6.IsLighted = false;
		lightLabel7.IsLighted = false;
		lightLabel8.IsLighted = true;
		if (currentMode != "RCG模式")
		{
			getmoshi("RCG模式", true);
			await ExecuteActionAndRefreshUiAsync(monitorId, 38, 4);
		}
	}

	/// <summary>
	/// The six radio buttons are kept exclusive by hand. Buttons 1 and 2 map their trimmed label
	/// text through the "GamaModel" table and write the result to VCP code 35.
	/// </summary>
	private void reRadioButton1_Click(object sender, EventArgs e)
	{
		reRadioButton1.IsChecked = true;
		reRadioButton2.IsChecked = false;
		reRadioButton3.IsChecked = false;
		reRadioButton4.IsChecked = false;
		reRadioButton5.IsChecked = false;
		reRadioButton6.IsChecked = false;
		int value = Tools.UnifiedMappingHelper.GetValue("GamaModel", reRadioButton1.LabelText.Trim());
		GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 35, value));
		AutoSaveConfig(currentMode);
	}

	private void reRadioButton2_Click(object sender, EventArgs e)
	{
		reRadioButton1.IsChecked = false;
		reRadioButton2.IsChecked = true;
		reRadioButton3.IsChecked = false;
		reRadioButton4.IsChecked = false;
		reRadioButton5.IsChecked = false;
		reRadioButton6.IsChecked = false;
		int value = Tools.UnifiedMappingHelper.GetValue("GamaModel", reRadioButton2.LabelText.Trim());
		GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 35, value));
		AutoSaveConfig(currentMode);
	}

	/// <summary>
	/// Buttons 3 to 5 do not use the mapping table: their label text is converted to a double and
	/// sent through SetGamma.
	/// </summary>
	private void reRadioButton3_Click(object sender, EventArgs e)
	{
		reRadioButton1.IsChecked = false;
		reRadioButton2.IsChecked = false;
		reRadioButton3.IsChecked = true;
		reRadioButton4.IsChecked = false;
		reRadioButton5.IsChecked = false;
		reRadioButton6.IsChecked = false;
		GartetroSdk.ResultMessage(GartetroSdk.SetGamma(monitorId, ConvertHelper.ToDouble(reRadioButton3.LabelText, 0d)));
		AutoSaveConfig(currentMode);
	}

	private void reRadioButton4_Click(object sender, EventArgs e)
	{
		reRadioButton1.IsChecked = false;
		reRadioButton2.IsChecked = false;
		reRadioButton3.IsChecked = false;
		reRadioButton4.IsChecked = true;
		reRadioButton5.IsChecked = false;
		reRadioButton6.IsChecked = false;
		GartetroSdk.ResultMessage(GartetroSdk.SetGamma(monitorId, ConvertHelper.ToDouble(reRadioButton4.LabelText, 0d)));
		AutoSaveConfig(currentMode);
	}

	private void reRadioButton5_Click(object sender, EventArgs e)
	{
		reRadioButton1.IsChecked = false;
		reRadioButton2.IsChecked = false;
		reRadioButton3.IsChecked = false;
		reRadioButton4.IsChecked = false;
		reRadioButton5.IsChecked = true;
		reRadioButton6.IsChecked = false;
		GartetroSdk.ResultMessage(GartetroSdk.SetGamma(monitorId, ConvertHelper.ToDouble(reRadioButton5.LabelText, 0d)));
		AutoSaveConfig(currentMode);
	}

	/// <summary>
	/// The order is reversed: lightLabel11 selects user mode 1, lightLabel10 mode 2 and lightLabel9
	/// mode 3.
	/// </summary>
	private async void lightLabel11_Click(object sender, EventArgs e)
	{
		await SwitchUserModeAsync(1);
	}

	private async void lightLabel10_Click(object sender, EventArgs e)
	{
		await SwitchUserModeAsync(2);
	}

	private async void lightLabel9_Click(object sender, EventArgs e)
	{
		await SwitchUserModeAsync(3);
	}

	/// <summary>
	/// Shows or hides these three controls as one group.
	/// </summary>
	private void qingjingzidingyi(bool status)
	{
		panel13.Visible = status;
		reButton3.Visible = status;
		reButton4.Visible = status;
	}

	/// <summary>
	/// Indexes 0 to 4 set devicetype; any other index leaves it unchanged. Only "显示器" goes on to
	/// showhide. Every other type shows a notice and sets the index back to 0; if that raises this
	/// event again, index 0 then leads to showhide.
	/// </summary>
	private void modernComboBox2_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (modernComboBox2.SelectedIndex == 0)
		{
			devicetype = "显示器";
		}
		else if (modernComboBox2.SelectedIndex == 1)
		{
			devicetype = "手柄";
		}
		else if (modernComboBox2.SelectedIndex == 2)
		{
			devicetype = "键盘";
		}
		else if (modernComboBox2.SelectedIndex == 3)
		{
			devicetype = "鼠标";
		}
		else if (modernComboBox2.SelectedIndex == 4)
		{
			devicetype = "耳机";
		}
		if (devicetype == "显示器")
		{
			showhide();
			return;
		}
		MessageBox.Show("当前设备类型为" + devicetype + "，部分功能正在开发中，敬请期待！");
		modernComboBox2.SelectedIndex = 0;
	}

	private void pictureBox3_Click(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Maps the text through "BlueLightModel", writes it to VCP code 1, and passes "滤蓝光" to
	/// ResultMessage.
	/// </summary>
	private void reComboBox2_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!_isInitializing)
		{
			int value = Tools.UnifiedMappingHelper.GetValue("BlueLightModel", reComboBox2.SelectedText);
			GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 1, value), "滤蓝光");
			AutoSaveConfig(currentMode);
		}
	}

	/// <summary>
	/// For "自定义" it shows gradientSlider9 and label34 and moves six controls down by 20 px; for
	/// example pictureBox12 goes from (16,181) to (16,201). Any other choice hides them and puts
	/// the controls back at fixed positions.
	/// </summary>
	private void reComboBox3_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		string value = reComboBox3.SelectedText;
		if (value == "自定义")
		{
			gradientSlider9.Visible = true;
			label34.Visible = true;
			pictureBox12.Location = new System.Drawing.Point(pictureBox12.Location.X, pictureBox12.Location.Y + 20);
			pictureBox13.Location = new System.Drawing.Point(pictureBox13.Location.X, pictureBox13.Location.Y + 20);
			label23.Location = new System.Drawing.Point(label23.Location.X, label23.Location.Y + 20);
			label24.Location = new System.Drawing.Point(label24.Location.X, label24.Location.Y + 20);
			reComboBox4.Location = new System.Drawing.Point(reComboBox4.Location.X, reComboBox4.Location.Y + 20);
			reComboBox5.Location = new System.Drawing.Point(reComboBox5.Location.X, reComboBox5.Location.Y + 20);
		}
		else
		{
			gradientSlider9.Visible = false;
			label34.Visible = false;
			pictureBox12.Location = new System.Drawing.Point(16, 181);
			pictureBox13.Location = new System.Drawing.Point(16, 248);
			label23.Location = new System.Drawing.Point(43, 182);
			label24.Location = new System.Drawing.Point(43, 249);
			reComboBox4.Location = new System.Drawing.Point(164, 173);
			reComboBox5.Location = new System.Drawing.Point(164, 237);
		}
		// value was read on the UI thread before this, so the background SDK call and
		// AutoSaveConfig do not touch the combo box.
		Task.Run(delegate
		{
			GartetroSdk.ResultMessage(GartetroSdk.SetResponseTime(monitorId, value));
			AutoSaveConfig(currentMode);
		});
	}

	/// <summary>
	/// _colorTempChanging blocks re-entry while a switch is running. It is set before the yield, so
	/// a second change made during the wait returns at once. The slider values are copied on the UI
	/// thread first, to serve as fallback RGB for the background work.
	/// </summary>
	private async void reComboBox9_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		if (_colorTempChanging)
		{
			return;
		}
		string modelName = reComboBox9.SelectedText;
		bool isCustomColor = modelName == "自定义";
		int fallbackRed = gradientSlider6.Value;
		int fallbackGreen = gradientSlider7.Value;
		int fallbackBlue = gradientSlider8.Value;
		_colorTempChanging = true;
		SetColorTempLoadingState(loading: true);
		CenterFormClass.ShowCentered(isCustomColor ? "色温加载中..." : "设置中...", this);
		await Task.Yield();
		try
		{
			// The SDK work runs on the thread pool; after this await, the lines below run back on
			// the UI thread and update the controls.
			ColorTempChangeResult changeResult = await Task.Run(async () => await SwitchColorModelCoreAsync());
			ApplyColorTempControlState(isCustomColor);
			ApplyColorRgbToUi(changeResult.RgbValues);
			AutoSaveConfig(currentMode);
			if (changeResult.ShouldSaveCache)
			{
				SaveColorTempValues(changeResult.CacheColorTemp, changeResult.ValidRgbValues.Item1, changeResult.ValidRgbValues.Item2, changeResult.ValidRgbValues.Item3);
			}
		}
		catch (Exception ex)
		{
			LogHelper.Error("[色温] 切换色温失败：" + ex);
		}
		finally
		{
			// These run after success and after failure alike: controls are re-enabled, the slider
			// state is reapplied, the overlay is closed and the guard is cleared.
			SetColorTempLoadingState(loading: false);
			ApplyColorTempControlState(isCustomColor);
			CenterFormClass.CloseLoading();
			_colorTempChanging = false;
		}
		// Sends the model, then waits 300 ms before reading RGB. "自定义" reads RGB from the device,
		// using the fallbacks. A preset first uses the RGB cached for its mapped colour
		// temperature. On a cache miss it reads the device, and ShouldSaveCache is true only when
		// all three read channels pass IsValidColorRgb, so only valid reads are cached.
		async Task<ColorTempChangeResult> SwitchColorModelCoreAsync()
		{
			GartetroSdk.ResultMessage(GartetroSdk.SettColorModel(monitorId, modelName));
			await Task.Delay(300);
			if (isCustomColor)
			{
				return new ColorTempChangeResult
				{
					RgbValues = ReadColorRgbFromDevice(fallbackRed, fallbackGreen, fallbackBlue)
				};
			}
			int colorTemp = Tools.UnifiedMappingHelper.GetValue("ColorModel", modelName);
			(int, int, int)? savedRgb = LoadColorTempValues(colorTemp);
			if (savedRgb.HasValue)
			{
				return new ColorTempChangeResult
				{
					RgbValues = savedRgb.Value
				};
			}
			(int, int, int) rgbValues = TryReadColorRgbFromDevice(out (int, int, int) validRgbValues) ? validRgbValues : ReadColorRgbFromDevice(fallbackRed, fallbackGreen, fallbackBlue);
			return new ColorTempChangeResult
			{
				RgbValues = rgbValues,
				CacheColorTemp = colorTemp,
				ValidRgbValues = validRgbValues,
				ShouldSaveCache = IsValidColorRgb(validRgbValues.Item1) && IsValidColorRgb(validRgbValues.Item2) && IsValidColorRgb(validRgbValues.Item3)
			};
		}
	}

	/// <summary>
	/// Disables the colour combo box and the three RGB sliders while a change is running.
	/// ApplyColorTempControlState runs after it in finally and sets the sliders' final Enabled.
	/// </summary>
	private void SetColorTempLoadingState(bool loading)
	{
		reComboBox9.Enabled = !loading;
		gradientSlider6.Enabled = !loading;
		gradientSlider7.Enabled = !loading;
		gradientSlider8.Enabled = !loading;
	}

	/// <summary>
	/// The RGB sliders can be edited only for the custom model; IsHui is always the opposite of
	/// Enabled, and huifu or zhihui is applied to match.
	/// </summary>
	private void ApplyColorTempControlState(bool isCustomColor)
	{
		gradientSlider6.Enabled = isCustomColor;
		gradientSlider6.IsHui = !isCustomColor;
		gradientSlider7.Enabled = isCustomColor;
		gradientSlider7.IsHui = !isCustomColor;
		gradientSlider8.Enabled = isCustomColor;
		gradientSlider8.IsHui = !isCustomColor;
		if (isCustomColor)
		{
			huifu(gradientSlider6);
			huifu(gradientSlider7);
			huifu(gradientSlider8);
		}
		else
		{
			zhihui(gradientSlider6);
			zhihui(gradientSlider7);
			zhihui(gradientSlider8);
		}
	}

	/// <summary>
	/// Only a GuardEye reading of exactly 1 counts as on. It then writes 2 and returns true so the
	/// caller can wait; readings such as 0 or 2 return false with no write.
	/// </summary>
	private bool CloseEyeProtectionIfActive(string sourceName)
	{
		if (GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.GuardEye) != 1)
		{
			return false;
		}
		LogHelper.Info(sourceName + "开启前检测到护目镜开启，先关闭护目镜");
		GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, (int)VCPCodes.GuardEye, 2));
		return true;
	}

	/// <summary>
	/// On VCP code 29, the readings -1 and 2 count as inactive; any other value, for example 1, is
	/// logged and code 29 is set to 2.
	/// </summary>
	private bool CloseDicIfActive(string sourceName)
	{
		int vcpValue = GartetroSdk.GetVcpValue(monitorId, 29);
		if (vcpValue == -1 || vcpValue == 2)
		{
			return false;
		}
		LogHelper.Info(sourceName + "开启前检测到DIC开启，先关闭DIC");
		GartetroSdk.ResultMessage(GartetroSdk.SetVcpValue(monitorId, 29, 2));
		return true;
	}

	/// <summary>
	/// Waits 300 ms only after something was switched off, before the next command is sent.
	/// </summary>
	private async Task DelayIfConflictClosedAsync(bool closed)
	{
		if (closed)
		{
			await Task.Delay(300);
		}
	}

	/// <summary>
	/// A mapped HDR value of 4 skips the conflict checks. The non-short-circuit | makes both checks
	/// run; with || the eye protection would stay on whenever DIC had just been closed.
	/// </summary>
	private async void reComboBox4_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		if (Tools.UnifiedMappingHelper.GetValue("HDRModel", reComboBox4.SelectedText) != 4)
		{
			bool closed = CloseDicIfActive("HDR") | CloseEyeProtectionIfActive("HDR");
			await DelayIfConflictClosedAsync(closed);
		}
		// Sets ForceProtocol to 1 in the non-public build and 2 in the public one, before the HDR
		// call.
		AppState.ForceProtocol = ((!AppState.IsPublic) ? 1 : 2);
		LogHelper.Info("HDR设置强制协议，AppState.ForceProtocol = " + AppState.ForceProtocol);
		string modelName = reComboBox4.SelectedText;
		// modelName is read on the UI thread so the thread-pool call does not touch the combo box.
		// No device state is read back afterwards.
		GartetroSdk.ResultMessage(await Task.Run(() => GartetroSdk.SetHDRModel(monitorId, modelName)));
		AutoSaveConfig(currentMode);
		LogHelper.Info("HDR设置完成，等待热拔插/系统通知统一刷新，不立即回读设备状态");
	}

	/// <summary>
	/// Writes the same code 29 that CloseDicIfActive checks; a mapped value of 2 skips closing eye
	/// protection first. The monitor id comes from Tools.GetmonitorId() instead of the monitorId
	/// field.
	/// </summary>
	private async void reComboBox5_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		int value = Tools.UnifiedMappingHelper.GetValue("DICModel", reComboBox5.SelectedText);
		if (value != 2)
		{
			bool closed = CloseEyeProtectionIfActive("DIC");
			await DelayIfConflictClosedAsync(closed);
		}
		GartetroSdk.ResultMessage(await Task.Run(() => GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 29, value)));
		AutoSaveConfig(currentMode);
		LogHelper.Info("DIC设置完成，等待热拔插/系统通知统一刷新，不立即回读设备状态");
	}

	/// <summary>
	/// The overlay covers the whole action, from sending action 87 with value 1 to the UI refresh.
	/// </summary>
	private async void reButton1_Click(object sender, EventArgs e)
	{
		CenterFormClass.ShowCentered("模式切换中...", this);
		await ExecuteActionAndRefreshUiAsync(monitorId, 87, 1);
		CenterFormClass.CloseLoading();
	}

	/// <summary>
	/// Codes 78, 79, 61, 62 and 63 are checked first. The page opens if at least one is supported;
	/// otherwise a warning appears before any overlay or page switch. After that it follows the
	/// same switch steps as menuButton6_Click.
	/// </summary>
	private async void menuButton7_Click(object sender, EventArgs e)
	{
		if (menuButton7.IsSelected && currentText == "OLED设置")
		{
			return;
		}
		bool pixelShiftSupported = VCPUtil.IsSettingSupported(78);
		bool screenSaverSupported = VCPUtil.IsSettingSupported(79);
		bool taskbarDetectSupported = VCPUtil.IsSettingSupported(61);
		bool borderDetectSupported = VCPUtil.IsSettingSupported(62);
		bool pixelCleanupSupported = VCPUtil.IsSettingSupported(63);
		if (!pixelShiftSupported && !screenSaverSupported && !taskbarDetectSupported && !borderDetectSupported && !pixelCleanupSupported)
		{
			UiDialogHelper.ShowMessage(this, "当前显示器不支持OLED设置。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}
		CenterFormClass.ShowCentered("加载中...", this);
		await Task.Yield();
		_pendingPageLoadTask = Task.CompletedTask;
		BeginPageSwitch();
		try
		{
			currentText = "OLED设置";
			menuButton1.IsSelected = false;
			menuButton2.IsSelected = false;
			menuButton3.IsSelected = false;
			menuButton4.IsSelected = false;
			menuButton5.IsSelected = false;
			menuButton6.IsSelected = false;
			menuButton7.IsSelected = true;
			qingjingmoshi(status: false);
			qingjingmoshiteshu(status: false);
			youxifuzhu(status: false);
			zidongpipei(status: false);
			qitashezhi(status: false);
			kuaijiejian(status: false);
			oledshezhi(status: true);
			ruanjianshezhi(status: false);
			zhuomianfenqushezhi(status: false);
		}
		finally
		{
			EndPageSwitch();
		}
		await _pendingPageLoadTask;
		CenterFormClass.CloseLoading();
	}

	/// <summary>
	/// Unlike qitashezhi, it finds the controls by name and removes them on hide, so a show after a
	/// hide builds new instances. A new OLEDSet supplies its InitialLoadTask. A found one supplies
	/// its existing InitialLoadTask, which may already be done, or a completed task.
	/// </summary>
	private void oledshezhi(bool status)
	{
		if (status)
		{
			if (Controls.Find("OLEDSetHead", true).Length == 0)
			{
				OLEDSetHead oLEDSetHead = new OLEDSetHead
				{
					Name = "OLEDSetHead",
					Location = new System.Drawing.Point(0, 113)
				};
				((oLEDSetHead.Controls.Find("tiButton2", true)[0] as TiButton) ?? throw new InvalidOperationException()).IsSelectesd = true;
				Controls.Add(oLEDSetHead);
			}
			if (Controls.Find("OLEDSet", true).Length == 0)
			{
				OLEDSet oLEDSet = new OLEDSet
				{
					Name = "OLEDSet",
					Location = new System.Drawing.Point(270, 198)
				};
				Controls.Add(oLEDSet);
				_pendingPageLoadTask = oLEDSet.InitialLoadTask;
			}
			else
			{
				OLEDSet oLEDSet2 = Controls.Find("OLEDSet", true).FirstOrDefault() as OLEDSet;
				_pendingPageLoadTask = oLEDSet2?.InitialLoadTask ?? Task.CompletedTask;
			}
		}
		else
		{
			Controls.RemoveByKey("OLEDSetHead");
			Controls.RemoveByKey("OLEDSet");
		}
	}

	/// <summary>
	/// Opens the software page directly: no overlay, no BeginPageSwitch, and no page load task to
	/// await. It clears every menu selection and also hides four panels.
	/// </summary>
	private void pictureBox2_Click(object sender, EventArgs e)
	{
		currentText = "软件设置";
		menuButton1.IsSelected = false;
		menuButton2.IsSelected = false;
		menuButton3.IsSelected = false;
		menuButton4.IsSelected = false;
		menuButton5.IsSelected = false;
		menuButton6.IsSelected = false;
		menuButton7.IsSelected = false;
		panel4.Visible = false;
		panel13.Visible = false;
		panelXiuXian.Visible = false;
		panelChuangZuo.Visible = false;
		qingjingmoshi(status: false);
		youxifuzhu(status: false);
		zidongpipei(status: false);
		qitashezhi(status: false);
		kuaijiejian(status: false);
		oledshezhi(status: false);
		ruanjianshezhi(status: true);
		zhuomianfenqushezhi(status: false);
	}

	/// <summary>
	/// Same create-by-name and remove-on-hide pattern as oledshezhi, but it sets no pending load
	/// task.
	/// </summary>
	private void ruanjianshezhi(bool status)
	{
		if (status)
		{
			if (Controls.Find("RuanJianSetHead", true).Length == 0)
			{
				RuanJianSetHead ruanJianSetHead = new RuanJianSetHead
				{
					Name = "RuanJianSetHead",
					Location = new System.Drawing.Point(0, 113)
				};
				((ruanJianSetHead.Controls.Find("tiButton2", true)[0] as TiButton) ?? throw new InvalidOperationException()).IsSelectesd = true;
				Controls.Add(ruanJianSetHead);
			}
			if (Controls.Find("RuanJianSet", true).Length == 0)
			{
				RuanJianSet ruanJianSet = new RuanJianSet
				{
					Name = "RuanJianSet",
					Location = new System.Drawing.Point(270, 198)
				};
				Controls.Add(ruanJianSet);
			}
		}
		else
		{
			Controls.RemoveByKey("RuanJianSetHead");
			Controls.RemoveByKey("RuanJianSet");
		}
	}

	private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
	{
		ShowMainWindowInForeground();
	}

	/// <summary>
	/// Only a left click restores the window; the double-click handler above restores it for any
	/// button.
	/// </summary>
	private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			ShowMainWindowInForeground();
		}
	}

	/// <summary>
	/// Calls from other threads are posted to the UI thread, and this call returns at once. The
	/// issmall flag is cleared on both the form and ApiContext. The window leaves the minimized
	/// state before Show. The refresh task is discarded, but it catches and logs its own errors.
	/// </summary>
	public void ShowMainWindowInForeground()
	{
		if (InvokeRequired)
		{
			BeginInvoke(ShowMainWindowInForeground);
			return;
		}
		issmall = false;
		Program.ApiContext.issmall = false;
		smallButton1.ResetVisualState();
		ShowInTaskbar = true;
		if (base.WindowState == FormWindowState.Minimized)
		{
			base.WindowState = FormWindowState.Normal;
		}
		Show();
		Program.ShowFormInForeground(this);
		ForceFullRedrawForTrayRestore();
		_ = RefreshCurrentPageAfterTrayRestoreWhenReadyAsync();
	}

	/// <summary>
	/// Returns early when there is no live handle, since RedrawWindow needs base.Handle. The
	/// RDW_ALLCHILDREN and RDW_UPDATENOW flags make the whole window tree, frame included, repaint
	/// synchronously.
	/// </summary>
	private void ForceFullRedrawForTrayRestore()
	{
		if (base.IsDisposed || !base.IsHandleCreated)
		{
			return;
		}
		_backgroundDirty = true;
		RefreshTopStatusLayout();
		panel1?.Invalidate(invalidateChildren: true);
		panel2?.Invalidate(invalidateChildren: true);
		modernComboBox2?.Invalidate();
		Invalidate(invalidateChildren: true);
		RedrawWindow(base.Handle, IntPtr.Zero, IntPtr.Zero, RDW_INVALIDATE | RDW_ERASE | RDW_FRAME | RDW_ALLCHILDREN | RDW_UPDATENOW);
		Update();
	}

	private bool CanShowTransientOverlay()
	{
		return CenterFormClass.CanShowTransientUi(this);
	}

	/// <summary>
	/// Calls from other threads re-post themselves onto the UI thread. After the dialog closes, the
	/// form is activated only if it is still visible and not minimized.
	/// </summary>
	private void ShowOwnedHotplugWarning(string message)
	{
		if (InvokeRequired)
		{
			BeginInvoke((Action)delegate
			{
				ShowOwnedHotplugWarning(message);
			});
		}
		else
		{
			UiDialogHelper.ShowMessage(this, message, "", MessageBoxButtons.OK, MessageBoxIcon.None);
			if (!IsDisposed && Visible && base.WindowState != FormWindowState.Minimized)
			{
				Activate();
			}
		}
	}

	/// <summary>
	/// Catches everything because ShowMainWindowInForeground discards this task and would never see
	/// a failure.
	/// </summary>
	private async Task RefreshCurrentPageAfterTrayRestoreWhenReadyAsync()
	{
		try
		{
			await WaitForTrayRestoreRenderAsync();
			await RefreshCurrentPageAfterTrayRestoreAsync();
		}
		catch (Exception ex)
		{
			LogHelper.Error("[托盘恢复] 等待窗口渲染后刷新失败：" + ex);
		}
	}

	/// <summary>
	/// The yield lets the restored window paint first. Off the UI thread, an empty delegate is sent
	/// round through the message queue so UI work already queued runs first. The pending task is
	/// copied into a local so a later page switch does not change what is awaited. A failed load is
	/// logged, not thrown, so the refresh still runs.
	/// </summary>
	private async Task WaitForTrayRestoreRenderAsync()
	{
		if (!IsHandleCreated || IsDisposed)
		{
			return;
		}
		await Task.Yield();
		if (InvokeRequired)
		{
			await InvokeAsyncSafe(delegate
			{
			});
		}
		Task? pendingPageLoadTask = _pendingPageLoadTask;
		if (pendingPageLoadTask != null && !pendingPageLoadTask.IsCompleted)
		{
			try
			{
				await pendingPageLoadTask;
			}
			catch (Exception ex)
			{
				LogHelper.Error("[托盘恢复] 等待当前页面加载失败：" + ex);
			}
		}
	}

	/// <summary>
	/// Returns a completed task when there is no live handle, since BeginInvoke cannot be used
	/// then. RunContinuationsAsynchronously stops awaiting code from running inside the UI
	/// callback, and exceptions from the action are passed to the returned task.
	/// </summary>
	private Task InvokeAsyncSafe(Action action)
	{
		if (!IsHandleCreated || IsDisposed)
		{
			return Task.CompletedTask;
		}
		TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
		BeginInvoke((Action)delegate
		{
			try
			{
				action();
				tcs.TrySetResult(result: true);
			}
			catch (Exception exception)
			{
				tcs.TrySetException(exception);
			}
		});
		return tcs.Task;
	}
}
