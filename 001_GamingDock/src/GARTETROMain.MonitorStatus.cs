/*
 * Reads monitor settings into the main form's controls and keeps the game-assist and
 * desktop-partition sub-pages present, visible and refreshed. Sub-pages and their head buttons are
 * looked up by control Name through Controls.Find, so the names assigned here must match the names
 * searched for. The page refresh methods stop early when IsNonGartetroAutoSelectionActive returns
 * true, wait for a page's window handle, and then await that page's RefreshFromDeviceAsync.
 * RefreshMonitorStatus and AsyncRefreshMonitorStatus both raise _isInitializing while they write
 * device values into sliders, labels and combo boxes, and lower it afterward. CheckAndDisable and
 * zhihui grey out unsupported controls, and huifu applies the enabled style using the same name
 * table.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.UserControls;
using static MilaZa.Core.Tools;

namespace MilaZa;

public partial class GARTETROMain : Form, IMessageFilter
{
	/// <summary>
	/// Decides which game-assist sub-page should show, recreating the head and the DisplaySet page
	/// when they are missing. It then makes exactly that page visible and brings it to the front,
	/// and marks the matching head button selected.
	/// </summary>
	private void EnsureGameAssistPageForRestore()
	{
		// Reuses an existing, undisposed head; otherwise creates a new one at (0,113) so the head
		// buttons below can be found.
		GameHelpHead gameHelpHead = Controls.Find("GameHelpHead", searchAllChildren: true).FirstOrDefault() as GameHelpHead;
		if (gameHelpHead == null || gameHelpHead.IsDisposed)
		{
			gameHelpHead = new GameHelpHead();
			gameHelpHead.Name = "GameHelpHead";
			gameHelpHead.Location = new Point(0, 113);
			Controls.Add(gameHelpHead);
		}
		DisplaySet displaySet = Controls.Find("DisplaySet", searchAllChildren: true).FirstOrDefault() as DisplaySet;
		TimeSet timeSet = Controls.Find("TimeSet", searchAllChildren: true).FirstOrDefault() as TimeSet;
		ZhunXingSet zhunXingSet = Controls.Find("ZhunXingSet", searchAllChildren: true).FirstOrDefault() as ZhunXingSet;
		JuJiSet juJiSet = Controls.Find("JuJiSet", searchAllChildren: true).FirstOrDefault() as JuJiSet;
		FenWeiDengSet fenWeiDengSet = Controls.Find("FenWeiDengSet", searchAllChildren: true).FirstOrDefault() as FenWeiDengSet;
		// The first visible page wins, checked in the order TimeSet, ZhunXingSet, JuJiSet,
		// FenWeiDengSet, DisplaySet. For example, if TimeSet and DisplaySet are both visible,
		// TimeSet is chosen.
		string subPageName = null;
		if (timeSet != null && timeSet.Visible)
		{
			subPageName = "TimeSet";
		}
		else if (zhunXingSet != null && zhunXingSet.Visible)
		{
			subPageName = "ZhunXingSet";
		}
		else if (juJiSet != null && juJiSet.Visible)
		{
			subPageName = "JuJiSet";
		}
		else if (fenWeiDengSet != null && fenWeiDengSet.Visible)
		{
			subPageName = "FenWeiDengSet";
		}
		else if (displaySet != null && displaySet.Visible)
		{
			subPageName = "DisplaySet";
		}
		TiButton tiButton = gameHelpHead.Controls.Find("tiButton1", searchAllChildren: true).FirstOrDefault() as TiButton;
		TiButton tiButton2 = gameHelpHead.Controls.Find("tiButton2", searchAllChildren: true).FirstOrDefault() as TiButton;
		TiButton tiButton3 = gameHelpHead.Controls.Find("tiButton3", searchAllChildren: true).FirstOrDefault() as TiButton;
		TiButton tiButton4 = gameHelpHead.Controls.Find("tiButton4", searchAllChildren: true).FirstOrDefault() as TiButton;
		TiButton tiButton5 = gameHelpHead.Controls.Find("tiButton5", searchAllChildren: true).FirstOrDefault() as TiButton;
		// With no page visible, the choice falls back to the selected head button. tiButton2 is
		// not checked, because DisplaySet is the final default. Example: no page visible and
		// tiButton4 selected gives JuJiSet.
		if (subPageName == null)
		{
			if (tiButton?.IsSelectesd ?? false)
			{
				subPageName = "TimeSet";
			}
			else if (tiButton3?.IsSelectesd ?? false)
			{
				subPageName = "ZhunXingSet";
			}
			else if (tiButton4?.IsSelectesd ?? false)
			{
				subPageName = "JuJiSet";
			}
			else if (tiButton5?.IsSelectesd ?? false)
			{
				subPageName = "FenWeiDengSet";
			}
			else
			{
				subPageName = "DisplaySet";
			}
		}
		// Only DisplaySet is rebuilt here, when it is missing, disposed or has no child controls.
		// RemoveByKey first drops any stale control with that name so the lookup finds the new
		// one. Other pages that are missing stay null and are skipped below.
		if (subPageName == "DisplaySet" && (displaySet == null || displaySet.IsDisposed || displaySet.Controls.Count == 0))
		{
			Controls.RemoveByKey("DisplaySet");
			displaySet = new DisplaySet
			{
				Name = "DisplaySet",
				Location = new Point(270, 198)
			};
			Controls.Add(displaySet);
		}
		// Each surviving page is shown only if its name equals subPageName, so at most one page
		// stays visible.
		gameHelpHead.Visible = true;
		if (displaySet != null && !displaySet.IsDisposed)
		{
			displaySet.Visible = subPageName == "DisplaySet";
			if (displaySet.Visible)
			{
				displaySet.BringToFront();
			}
		}
		if (timeSet != null && !timeSet.IsDisposed)
		{
			timeSet.Visible = subPageName == "TimeSet";
			if (timeSet.Visible)
			{
				timeSet.BringToFront();
			}
		}
		if (zhunXingSet != null && !zhunXingSet.IsDisposed)
		{
			zhunXingSet.Visible = subPageName == "ZhunXingSet";
			if (zhunXingSet.Visible)
			{
				zhunXingSet.BringToFront();
			}
		}
		if (juJiSet != null && !juJiSet.IsDisposed)
		{
			juJiSet.Visible = subPageName == "JuJiSet";
			if (juJiSet.Visible)
			{
				juJiSet.BringToFront();
			}
		}
		if (fenWeiDengSet != null && !fenWeiDengSet.IsDisposed)
		{
			fenWeiDengSet.Visible = subPageName == "FenWeiDengSet";
			if (fenWeiDengSet.Visible)
			{
				fenWeiDengSet.BringToFront();
			}
		}
		// The head and pictureBox18 are raised after the page, so they stay above it in z-order.
		gameHelpHead.BringToFront();
		pictureBox18.BringToFront();
		// Button selection is rewritten to mirror the chosen page; tiButton2 pairs with
		// DisplaySet.
		if (tiButton2 != null)
		{
			tiButton2.IsSelectesd = subPageName == "DisplaySet";
		}
		if (tiButton != null)
		{
			tiButton.IsSelectesd = subPageName == "TimeSet";
		}
		if (tiButton3 != null)
		{
			tiButton3.IsSelectesd = subPageName == "ZhunXingSet";
		}
		if (tiButton4 != null)
		{
			tiButton4.IsSelectesd = subPageName == "JuJiSet";
		}
		if (tiButton5 != null)
		{
			tiButton5.IsSelectesd = subPageName == "FenWeiDengSet";
		}
	}

	/// <summary>
	/// Adds the desktop-partition head only when none exists, with tiButton2 preselected before it
	/// is added. The [0] index requires the head to contain a tiButton2. A ZhuoMianFenQuSet page is
	/// added only when none of ZhuoMianFenQuSet, PipSet or KvmSet is present, so an existing PIP or
	/// KVM page never gets a second page beside it.
	/// </summary>
	private void EnsureDesktopPartitionDefaultSubPage()
	{
		if (Controls.Find("ZhuoMianFenQuHead", searchAllChildren: true).Length == 0)
		{
			ZhuoMianFenQuHead zhuoMianFenQuHead = new ZhuoMianFenQuHead();
			zhuoMianFenQuHead.Name = "ZhuoMianFenQuHead";
			zhuoMianFenQuHead.Location = new Point(0, 113);
			((TiButton)zhuoMianFenQuHead.Controls.Find("tiButton2", searchAllChildren: true)[0]).IsSelectesd = true;
			Controls.Add(zhuoMianFenQuHead);
		}
		if (Controls.Find("ZhuoMianFenQuSet", searchAllChildren: true).Length == 0 && Controls.Find("PipSet", searchAllChildren: true).Length == 0 && Controls.Find("KvmSet", searchAllChildren: true).Length == 0)
		{
			ZhuoMianFenQuSet zhuoMianFenQuSet = new ZhuoMianFenQuSet();
			zhuoMianFenQuSet.Name = "ZhuoMianFenQuSet";
			zhuoMianFenQuSet.Location = new Point(270, 198);
			Controls.Add(zhuoMianFenQuSet);
		}
	}

	/// <summary>
	/// When currentText equals the game-assist title, the page is restored first so that a visible
	/// sub-page exists. Only the first visible page is refreshed, in the order DisplaySet, TimeSet,
	/// JuJiSet, ZhunXingSet, FenWeiDengSet. This order differs from the order
	/// EnsureGameAssistPageForRestore uses, but after a restore only one page is visible anyway.
	/// </summary>
	private async Task RefreshVisibleGameAssistPageAsync()
	{
		if (IsNonGartetroAutoSelectionActive())
		{
			LogHelper.Warn("[非HKC限制] 当前自动选中非HKC显示器，跳过游戏辅助页面刷新");
			return;
		}
		if (string.Equals(currentText, "游戏辅助", StringComparison.Ordinal))
		{
			EnsureGameAssistPageForRestore();
		}
		if (Controls.Find("DisplaySet", searchAllChildren: true).FirstOrDefault() is DisplaySet displaySet && displaySet.Visible)
		{
			await EnsureControlReadyForRefreshAsync(displaySet);
			await displaySet.RefreshFromDeviceAsync();
		}
		else if (Controls.Find("TimeSet", searchAllChildren: true).FirstOrDefault() is TimeSet ui && ui.Visible)
		{
			await EnsureControlReadyForRefreshAsync(ui);
			await ui.RefreshFromDeviceAsync();
		}
		else if (Controls.Find("JuJiSet", searchAllChildren: true).FirstOrDefault() is JuJiSet page && page.Visible)
		{
			await EnsureControlReadyForRefreshAsync(page);
			await page.RefreshFromDeviceAsync();
		}
		else if (Controls.Find("ZhunXingSet", searchAllChildren: true).FirstOrDefault() is ZhunXingSet page2 && page2.Visible)
		{
			await EnsureControlReadyForRefreshAsync(page2);
			await page2.RefreshFromDeviceAsync();
		}
		else if (Controls.Find("FenWeiDengSet", searchAllChildren: true).FirstOrDefault() is FenWeiDengSet page3 && page3.Visible)
		{
			await EnsureControlReadyForRefreshAsync(page3);
			await page3.RefreshFromDeviceAsync();
		}
	}

	/// <summary>
	/// Refreshes whichever of PipSet or KvmSet is visible. Only the PIP path then awaits the
	/// extend-mode prompt, after the refresh has finished. If neither page is visible, nothing
	/// happens.
	/// </summary>
	private async Task RefreshVisibleDesktopPartitionPageAsync()
	{
		if (IsNonGartetroAutoSelectionActive())
		{
			LogHelper.Warn("[非HKC限制] 当前自动选中非HKC显示器，跳过桌面分区页面刷新");
			return;
		}
		if (Controls.Find("PipSet", searchAllChildren: true).FirstOrDefault() is PipSet pipSet && pipSet.Visible)
		{
			await EnsureControlReadyForRefreshAsync(pipSet);
			await pipSet.RefreshFromDeviceAsync();
			await PromptExtendModeForSpecificFeatureAsync("桌面分区-PIP/PBP", "RefreshVisibleDesktopPartitionPageAsync");
		}
		else if (Controls.Find("KvmSet", searchAllChildren: true).FirstOrDefault() is KvmSet kvmSet && kvmSet.Visible)
		{
			await EnsureControlReadyForRefreshAsync(kvmSet);
			await kvmSet.RefreshFromDeviceAsync();
		}
	}

	/// <summary>
	/// Forces handle creation, then polls up to 20 times at 25 ms, about 500 ms at most. Polling
	/// stops early once the handle exists or the control is disposed. The method returns normally
	/// even if no handle ever appears, and callers go on to refresh regardless.
	/// </summary>
	private async Task EnsureControlReadyForRefreshAsync(Control control)
	{
		if (control == null || control.IsDisposed)
		{
			return;
		}
		if (!control.IsHandleCreated)
		{
			control.CreateControl();
		}
		for (int attempt = 0; attempt < 20 && !control.IsDisposed && !control.IsHandleCreated; attempt++)
		{
			await Task.Delay(25);
		}
	}

	/// <summary>
	/// Reads every value on the calling thread, then applies them through Invoke on the form's
	/// thread. _isInitializing is cleared only inside that delegate, after all controls are
	/// written, so an exception before the delegate runs leaves it set.
	/// </summary>
	private void RefreshMonitorStatus()
	{
		_isInitializing = true;
		// Each optional feature is checked first. An unsupported feature has its controls greyed,
		// and its value below stays null so its combo box is left untouched.
		bool blueLightSupported = CheckAndDisable(1, reComboBox2);
		bool odSupported = CheckAndDisable(28, reComboBox3);
		bool hdrSupported = CheckAndDisable(33, reComboBox4);
		bool dicSupported = CheckAndDisable(29, reComboBox5);
		bool colorTempSupported = CheckAndDisable(20, reComboBox9, gradientSlider6, gradientSlider7, gradientSlider8);
		int brightness = GartetroSdk.GetVcpValue(monitorId, 16);
		int contrast = GartetroSdk.GetVcpValue(monitorId, 18);
		int clarity = GartetroSdk.GetVcpValue(monitorId, 135);
		int gamma = GartetroSdk.GetVcpValue(monitorId, 35);
		int darkBoost = GartetroSdk.GetVcpValue(monitorId, 152);
		LogHelper.Info("val98获取的值是" + darkBoost);
		int saturation = GartetroSdk.GetVcpValue(monitorId, 132);
		// null here means the value was not read, which is distinct from a device value of 0.
		int? blueLight;
		if (!blueLightSupported)
		{
			blueLight = null;
		}
		else
		{
			blueLight = GartetroSdk.GetVcpValue(monitorId, 1);
		}
		int? odTime;
		if (!odSupported)
		{
			odTime = null;
		}
		else
		{
			odTime = GartetroSdk.GetVcpValue(monitorId, 28);
		}
		int? hdr;
		if (!hdrSupported)
		{
			hdr = null;
		}
		else
		{
			hdr = GartetroSdk.GetVcpValue(monitorId, 33);
		}
		int? dic;
		if (!dicSupported)
		{
			dic = null;
		}
		else
		{
			dic = GartetroSdk.GetVcpValue(monitorId, 29);
		}
		if (colorTempSupported)
		{
			GartetroSdk.GetVcpValue(monitorId, 20);
		}
		if (colorTempSupported)
		{
			GartetroSdk.GetVcpValue(monitorId, 22);
		}
		if (colorTempSupported)
		{
			GartetroSdk.GetVcpValue(monitorId, 24);
		}
		if (colorTempSupported)
		{
			GartetroSdk.GetVcpValue(monitorId, 26);
		}
		Invoke((Action)delegate
		{
			gradientSlider1.Value = brightness;
			label8.Text = brightness.ToString();
			gradientSlider2.Value = contrast;
			label11.Text = contrast.ToString();
			gradientSlider3.Value = clarity;
			label13.Text = clarity.ToString();
			// The slider and label show the level returned by Tools.ConvertDarkBoost, not the raw
			// darkBoost value read from the device.
			int darkBoostLevel = Tools.ConvertDarkBoost(darkBoost);
			gradientSlider4.Value = darkBoostLevel;
			label21.Text = darkBoostLevel.ToString();
			gradientSlider5.Value = saturation;
			label19.Text = saturation.ToString();
			if (blueLight.HasValue)
			{
				// A device value of 0 is shown as mapping key 1; any other value is looked up
				// directly.
				reComboBox2.SelectedText = ((blueLight == 0) ? UnifiedMappingHelper.GetKey("BlueLightModel", 1) : UnifiedMappingHelper.GetKey("BlueLightModel", blueLight.Value));
			}
			// An odTime of 5 leaves the combo box as it is; 0 shows a fixed literal instead of a
			// mapping lookup.
			if (odTime.HasValue && odTime != 5)
			{
				reComboBox3.SelectedText = ((odTime == 0) ? "关闭" : UnifiedMappingHelper.GetKey("ODTimeModel", odTime.Value));
			}
			if (hdr.HasValue)
			{
				// An hdr of 0 is displayed as HDRModel key 4.
				reComboBox4.SelectedText = ((hdr == 0) ? UnifiedMappingHelper.GetKey("HDRModel", 4) : UnifiedMappingHelper.GetKey("HDRModel", hdr.Value));
			}
			if (dic.HasValue)
			{
				// A dic of either 0 or 2809 is displayed as DICModel key 2.
				reComboBox5.SelectedText = ((dic == 0 || dic == 2809) ? UnifiedMappingHelper.GetKey("DICModel", 2) : UnifiedMappingHelper.GetKey("DICModel", dic.Value));
			}
			_isInitializing = false;
		});
	}

	/// <summary>
	/// Asks VCPUtil whether the setting code is supported. When it is not, each passed control and
	/// its companions are given the disabled style. A supported result changes nothing, because
	/// huifu is not called here, so controls greyed earlier stay greyed.
	/// </summary>
	private bool CheckAndDisable(int code, params Control[] controls)
	{
		bool supported = VCPUtil.IsSettingSupported(code);
		if (!supported)
		{
			foreach (Control c in controls)
			{
				zhihui(c);
				Tools.SetControlToDisabledStyle(c);
			}
		}
		return supported;
	}

	/// <summary>
	/// Maps a control's Name to the companion labels and picture box it greys. A name with no
	/// matching branch is ignored. The branches are independent ifs, and only one can match a given
	/// name.
	/// </summary>
	private void zhihui(Control c)
	{
		if (c.Name == "gradientSlider1")
		{
			Tools.SetControlToDisabledStyle(label8);
			Tools.SetControlToDisabledStyle(label9);
			Tools.SetControlToDisabledStyle(pictureBox4);
		}
		if (c.Name == "gradientSlider2")
		{
			Tools.SetControlToDisabledStyle(label10);
			Tools.SetControlToDisabledStyle(label11);
			Tools.SetControlToDisabledStyle(pictureBox5);
		}
		if (c.Name == "gradientSlider3")
		{
			Tools.SetControlToDisabledStyle(label13);
			Tools.SetControlToDisabledStyle(label12);
			Tools.SetControlToDisabledStyle(pictureBox6);
		}
		if (c.Name == "gradientSlider5")
		{
			Tools.SetControlToDisabledStyle(label19);
			Tools.SetControlToDisabledStyle(label18);
			Tools.SetControlToDisabledStyle(pictureBox9);
		}
		if (c.Name == "reComboBox2")
		{
			Tools.SetControlToDisabledStyle(label16);
			Tools.SetControlToDisabledStyle(pictureBox8);
		}
		if (c.Name == "gradientSlider4")
		{
			Tools.SetControlToDisabledStyle(label21);
			Tools.SetControlToDisabledStyle(label20);
			Tools.SetControlToDisabledStyle(pictureBox11);
		}
		if (c.Name == "reComboBox3")
		{
			Tools.SetControlToDisabledStyle(label17);
			Tools.SetControlToDisabledStyle(pictureBox10);
		}
		if (c.Name == "reComboBox4")
		{
			Tools.SetControlToDisabledStyle(label23);
			Tools.SetControlToDisabledStyle(pictureBox12);
		}
		if (c.Name == "reComboBox5")
		{
			Tools.SetControlToDisabledStyle(label24);
			Tools.SetControlToDisabledStyle(pictureBox13);
		}
		if (c.Name == "reComboBox9")
		{
			Tools.SetControlToDisabledStyle(label28);
			Tools.SetControlToDisabledStyle(pictureBox17);
		}
		if (c.Name == "gradientSlider6")
		{
			Tools.SetControlToDisabledStyle(label29);
			Tools.SetControlToDisabledStyle(label27);
			Tools.SetControlToDisabledStyle(pictureBox16);
		}
		if (c.Name == "gradientSlider7")
		{
			Tools.SetControlToDisabledStyle(label31);
			Tools.SetControlToDisabledStyle(label26);
			Tools.SetControlToDisabledStyle(pictureBox15);
		}
		if (c.Name == "gradientSlider8")
		{
			Tools.SetControlToDisabledStyle(label32);
			Tools.SetControlToDisabledStyle(label25);
			Tools.SetControlToDisabledStyle(pictureBox14);
		}
	}

	/// <summary>
	/// Applies the enabled style using the same name-to-companion table as zhihui, so the two
	/// tables must be changed together.
	/// </summary>
	private void huifu(Control c)
	{
		if (c.Name == "gradientSlider1")
		{
			Tools.SetControlToEnabledStyle(label8);
			Tools.SetControlToEnabledStyle(label9);
			Tools.SetControlToEnabledStyle(pictureBox4);
		}
		if (c.Name == "gradientSlider2")
		{
			Tools.SetControlToEnabledStyle(label10);
			Tools.SetControlToEnabledStyle(label11);
			Tools.SetControlToEnabledStyle(pictureBox5);
		}
		if (c.Name == "gradientSlider3")
		{
			Tools.SetControlToEnabledStyle(label13);
			Tools.SetControlToEnabledStyle(label12);
			Tools.SetControlToEnabledStyle(pictureBox6);
		}
		if (c.Name == "gradientSlider5")
		{
			Tools.SetControlToEnabledStyle(label19);
			Tools.SetControlToEnabledStyle(label18);
			Tools.SetControlToEnabledStyle(pictureBox9);
		}
		if (c.Name == "reComboBox2")
		{
			Tools.SetControlToEnabledStyle(label16);
			Tools.SetControlToEnabledStyle(pictureBox8);
		}
		if (c.Name == "gradientSlider4")
		{
			Tools.SetControlToEnabledStyle(label21);
			Tools.SetControlToEnabledStyle(label20);
			Tools.SetControlToEnabledStyle(pictureBox11);
		}
		if (c.Name == "reComboBox3")
		{
			Tools.SetControlToEnabledStyle(label17);
			Tools.SetControlToEnabledStyle(pictureBox10);
		}
		if (c.Name == "reComboBox4")
		{
			Tools.SetControlToEnabledStyle(label23);
			Tools.SetControlToEnabledStyle(pictureBox12);
		}
		if (c.Name == "reComboBox5")
		{
			Tools.SetControlToEnabledStyle(label24);
			Tools.SetControlToEnabledStyle(pictureBox13);
		}
		if (c.Name == "reComboBox9")
		{
			Tools.SetControlToEnabledStyle(label28);
			Tools.SetControlToEnabledStyle(pictureBox17);
		}
		if (c.Name == "gradientSlider6")
		{
			Tools.SetControlToEnabledStyle(label29);
			Tools.SetControlToEnabledStyle(label27);
			Tools.SetControlToEnabledStyle(pictureBox16);
		}
		if (c.Name == "gradientSlider7")
		{
			Tools.SetControlToEnabledStyle(label31);
			Tools.SetControlToEnabledStyle(label26);
			Tools.SetControlToEnabledStyle(pictureBox15);
		}
		if (c.Name == "gradientSlider8")
		{
			Tools.SetControlToEnabledStyle(label32);
			Tools.SetControlToEnabledStyle(label25);
			Tools.SetControlToEnabledStyle(pictureBox14);
		}
	}

	/// <summary>
	/// Because this is async void, callers cannot await it or observe its errors, so failures are
	/// handled here. The finally block clears _isInitializing on every path, including both early
	/// returns.
	/// </summary>
	private async void AsyncRefreshMonitorStatus()
	{
		try
		{
			_isInitializing = true;
			// All values are read on a thread pool thread, including features that
			// RefreshMonitorStatus would skip as unsupported. If any single read throws, the whole
			// result becomes null and the method returns silently without changing the UI.
			var values = await Task.Run(delegate
			{
				try
				{
					return new
					{
						Brightness = GartetroSdk.GetVcpValue(monitorId, 16),
						Contrast = GartetroSdk.GetVcpValue(monitorId, 18),
						Clarity = GartetroSdk.GetVcpValue(monitorId, 135),
						Vcp35 = GartetroSdk.GetVcpValue(monitorId, 35),
						DarkBoost = GartetroSdk.GetVcpValue(monitorId, 152),
						OdTime = GartetroSdk.GetVcpValue(monitorId, 28),
						Hdr = GartetroSdk.GetVcpValue(monitorId, 33),
						Dic = GartetroSdk.GetVcpValue(monitorId, 29),
						Saturation = GartetroSdk.GetVcpValue(monitorId, 132),
						BlueLight = GartetroSdk.GetVcpValue(monitorId, 1),
						Vcp20 = GartetroSdk.GetVcpValue(monitorId, 20),
						Vcp22 = GartetroSdk.GetVcpValue(monitorId, 22),
						Vcp24 = GartetroSdk.GetVcpValue(monitorId, 24),
						Vcp26 = GartetroSdk.GetVcpValue(monitorId, 26)
					};
				}
				catch
				{
					return null;
				}
			});
			if (values == null)
			{
				return;
			}
			// Invoke needs a window handle, so without one the values are dropped.
			if (!IsHandleCreated)
			{
				return;
			}
			Invoke((Action)delegate
			{
				gradientSlider1.Value = values.Brightness;
				label8.Text = values.Brightness.ToString();
				gradientSlider2.Value = values.Contrast;
				label11.Text = values.Contrast.ToString();
				gradientSlider3.Value = values.Clarity;
				label13.Text = values.Clarity.ToString();
				int darkBoostLevel = Tools.ConvertDarkBoost(values.DarkBoost);
				gradientSlider4.Value = darkBoostLevel;
				label21.Text = darkBoostLevel.ToString();
				gradientSlider5.Value = values.Saturation;
				label19.Text = values.Saturation.ToString();
				// Unlike RefreshMonitorStatus, this path writes the combo boxes without checking
				// whether each feature is supported. It uses the same mappings for 0, 5 and 2809.
				reComboBox2.SelectedText = ((values.BlueLight == 0) ? UnifiedMappingHelper.GetKey("BlueLightModel", 1) : UnifiedMappingHelper.GetKey("BlueLightModel", values.BlueLight));
				if (values.OdTime != 5)
				{
					reComboBox3.SelectedText = ((values.OdTime == 0) ? "关闭" : UnifiedMappingHelper.GetKey("ODTimeModel", values.OdTime));
				}
				reComboBox4.SelectedText = ((values.Hdr == 0) ? UnifiedMappingHelper.GetKey("HDRModel", 4) : UnifiedMappingHelper.GetKey("HDRModel", values.Hdr));
				reComboBox5.SelectedText = ((values.Dic == 0 || values.Dic == 2809) ? UnifiedMappingHelper.GetKey("DICModel", 2) : UnifiedMappingHelper.GetKey("DICModel", values.Dic));
			});
		}
		catch (Exception ex)
		{
			// Exceptions that escape the background read, such as those thrown by Invoke or while
			// the controls are being set, are shown in a dialog prefixed with a fixed failure
			// message.
			UiDialogHelper.ShowMessage(this, "刷新显示器状态失败：" + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.None);
		}
		finally
		{
			_isInitializing = false;
		}
	}
}
