/*
 * Provides a panel that switches a monitor feature on and off and sets its size, multiplier and
 * location through VCP values. All reads and writes target the monitor id resolved at
 * construction. RefreshMonitorStatus reads the monitor and disables every control when the setting
 * is unsupported or another mode conflicts. Otherwise it syncs the switch and fills each dropdown
 * from the options the monitor advertises. The switch and dropdown handlers write back through one
 * shared debouncer, and _isInitializing is raised whenever code changes the dropdowns so their
 * handlers skip writing.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using MilaZa.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static MilaZa.Core.Tools;

namespace MilaZa.UserControls;

public class JuJiSet : UserControl
{
	/// <summary>
	/// 初始化标记，防止绑定下拉框时触发选择事件写入显示器
	/// </summary>
	private bool _isInitializing = false;

	private string monitorId = string.Empty;

	private float scale = 1f;

	/// <summary>
	/// Keeps the font rescale to the first handle creation only, not later handle recreations.
	/// </summary>
	private bool isfirst = true;

	private IContainer components;

	private Label label12;

	private Label label11;

	private Label label10;

	private Label label9;

	private Label label4;

	private Label label3;

	private Label label2;

	private Label label1;

	private OpenClose openClose1;

	private ReComboBox reComboBox1;

	private ReComboBox reComboBox2;

	private ReComboBox reComboBox3;

	private readonly VcpDebouncer _vcpDebouncer = new VcpDebouncer
	{
		DebounceMs = 300
	};

	public JuJiSet()
	{
		AutoScaleMode = AutoScaleMode.Dpi;
		InitializeComponent();
		monitorId = Tools.GetmonitorId();
		base.HandleCreated += delegate
		{
			if (isfirst)
			{
				using (Graphics graphics = CreateGraphics())
				{
					scale = ZiShiYingHelp.GetDPIScaleFactor(graphics);
				}
				// Divides the label's current size by the DPI factor, e.g. 10.5 at scale 1.5 gives
				// 7.0, and applies that one font to label9 through label12.
				Font font = FontManager.CreateRegular(label9.Font.Size / scale);
				for (int i = 9; i <= 12; i++)
				{
					Control[] found = Controls.Find("label" + i, searchAllChildren: true);
					found[0].Font = font;
				}
				isfirst = false;
			}
		};
	}

	private async void openClose1_Click(object sender, EventArgs e)
	{
		CenterFormClass.ShowCentered("显示器加载中...", FindForm());
		// The path is chosen by IsOpen as read here: false takes the switch-on path, true the
		// switch-off path.
		if (!openClose1.IsOpen)
		{
			// Code 29 is read and tested with IsDicEnabled; if it passes, the dropdowns stay
			// disabled, the switch is forced back off and the loading overlay closes before
			// returning.
			int vcpValue = GartetroSdk.GetVcpValue(monitorId, 29);
			if (IsDicEnabled(vcpValue))
			{
				SetControlToDisabledStyle(reComboBox1, reComboBox2, reComboBox3);
				MessageBox.Show("DIC已开启不能再开启狙击镜。");
				openClose1.IsOpen = false;
				CenterFormClass.CloseLoading();
				return;
			}
			// Raised before the write and the three binds, because setting SelectedIndex in
			// BindComboByVcp could otherwise run the dropdown handlers and write the values
			// straight back.
			_isInitializing = true;
			// Writing 2 to code 58 switches the feature on; size, multiplier and location are read
			// only after that write.
			GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, 58, 2));
			SetControlToEnabledStyle(reComboBox1, reComboBox2, reComboBox3);
			int juJiSize = GartetroSdk.GetJuJiSize(monitorId);
			int juJiMultiplier = GartetroSdk.GetJuJiMultiplier(monitorId);
			int juJiLocation = GartetroSdk.GetJuJiLocation(monitorId);
			BindComboByVcp(reComboBox1, 59, juJiSize, AppState.MonitorAbility, "GlassSizeModel");
			BindComboByVcp(reComboBox2, 60, juJiMultiplier, AppState.MonitorAbility, "MultiplierModel");
			BindComboByVcp(reComboBox3, 149, juJiLocation, AppState.MonitorAbility, "JuJiLocationModel");
			_isInitializing = false;
		}
		else
		{
			_isInitializing = true;
			GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, 58, 1));
			SetControlToDisabledStyle(reComboBox1);
			SetControlToDisabledStyle(reComboBox2);
			SetControlToDisabledStyle(reComboBox3);
			_isInitializing = false;
		}
		CenterFormClass.CloseLoading();
	}

	private async void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		// Maps the shown text back to a raw value with the same model name BindComboByVcp used to
		// build the items.
		int value = Tools.UnifiedMappingHelper.GetValue("GlassSizeModel", reComboBox1.SelectedText);
		GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, 59, value));
	}

	private async void reComboBox2_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		int value = Tools.UnifiedMappingHelper.GetValue("MultiplierModel", reComboBox2.SelectedText);
		GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, 60, value));
	}

	private async void reComboBox3_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_isInitializing)
		{
			return;
		}
		int value = Tools.UnifiedMappingHelper.GetValue("JuJiLocationModel", reComboBox3.SelectedText);
		GartetroSdk.ResultMessage(await _vcpDebouncer.SetValueAsync(monitorId, 149, value));
	}

	private async Task RefreshMonitorStatus()
	{
		try
		{
			MonitorStatus ms = await GetStatusAsync(monitorId, 50);
			bool supported = VCPUtil.IsSettingSupported(58);
			int FreeSync = ms.FreeSync;
			int WindowsHDR = ms.WindowsHDR;
			int PIP = ms.PIP;
			// The PIP value from the status is replaced by a direct read of the PipMode code.
			PIP = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.PipMode);
			int DIC = ms.DIC;
			int eye = GartetroSdk.GetVcpValue(monitorId, (int)VCPCodes.GuardEye);
			List<string> conflicts = new List<string>();
			// A value of -1 is skipped in each check below. FreeSync or WindowsHDR at 1, PIP other
			// than 0 or 3, DIC other than 2, and eye at 1 each add one reason.
			if (FreeSync != -1 && FreeSync == 1)
			{
				conflicts.Add("FreeSync已开启");
			}
			if (WindowsHDR != -1 && WindowsHDR == 1)
			{
				conflicts.Add($"WindowsHDR状态异常(当前:{WindowsHDR})");
			}
			if (PIP != -1 && PIP != 3 && PIP != 0)
			{
				conflicts.Add("PIP/PBP未关闭,val25" + PIP);
			}
			if (DIC != -1 && DIC != 2)
			{
				conflicts.Add("DIC未关闭");
			}
			if (eye == 1)
			{
				conflicts.Add("护目镜已开启");
			}
			bool hasConflict = conflicts.Count > 0;
			if (hasConflict)
			{
				LogHelper.Warn("[狙击镜互斥触发] 原因: " + string.Join(" | ", conflicts));
			}
			// An unsupported code 58 or any listed reason disables the label, the switch and all
			// three dropdowns, and nothing is bound.
			if (!supported || hasConflict)
			{
				SetControlToDisabledStyle(label9);
				SetControlToDisabledStyle(openClose1);
				SetControlToDisabledStyle(reComboBox1);
				SetControlToDisabledStyle(reComboBox2);
				SetControlToDisabledStyle(reComboBox3);
			}
			else
			{
				_isInitializing = true;
				SetControlToEnabledStyle(label9);
				SetControlToEnabledStyle(openClose1);
				// Code 58 equal to 1 means off; any other value shows the switch as on.
				if (GartetroSdk.GetVcpValue(monitorId, 58) == 1)
				{
					openClose1.IsOpen = false;
					SetControlToDisabledStyle(reComboBox1);
					SetControlToDisabledStyle(reComboBox2);
					SetControlToDisabledStyle(reComboBox3);
					LogHelper.Info("狙击镜关");
				}
				else
				{
					openClose1.IsOpen = true;
					if (eye == 1)
					{
						SetControlToDisabledStyle(reComboBox1);
					}
					else
					{
						SetControlToEnabledStyle(reComboBox1);
					}
					SetControlToEnabledStyle(reComboBox2);
					SetControlToEnabledStyle(reComboBox3);
					LogHelper.Info("狙击镜开");
				}
				int juJiSize = GartetroSdk.GetJuJiSize(Tools.GetmonitorId());
				int juJiMultiplier = GartetroSdk.GetJuJiMultiplier(Tools.GetmonitorId());
				int juJiLocation = GartetroSdk.GetJuJiLocation(Tools.GetmonitorId());
				BindComboByVcp(reComboBox1, 59, juJiSize, AppState.MonitorAbility, "GlassSizeModel");
				BindComboByVcp(reComboBox2, 60, juJiMultiplier, AppState.MonitorAbility, "MultiplierModel");
				BindComboByVcp(reComboBox3, 149, juJiLocation, AppState.MonitorAbility, "JuJiLocationModel");
				_isInitializing = false;
			}
		}
		catch (Exception ex)
		{
			// Cleared here too, so a failure partway through binding does not leave later dropdown
			// changes ignored.
			_isInitializing = false;
			LogHelper.Error("[狙击镜刷新异常] " + ex.Message);
		}
	}

	public async Task RefreshFromDeviceAsync()
	{
		await RefreshMonitorStatus();
		await Task.Delay(300);
	}

	private void BindComboByVcp(ReComboBox combo, int vcpCode, int currentValue, MonitorAbility ability, string modelName)
	{
		// A missing entry for this code, a null option list or an empty one leaves the dropdown
		// disabled with its items unchanged.
		MonitorVCPOption vcpOption = ability.Vcps.FirstOrDefault((MonitorVCPOption v) => v.Code == vcpCode);
		if (vcpOption == null || vcpOption.Options == null || vcpOption.Options.Count == 0)
		{
			SetControlToDisabledStyle(combo);
			return;
		}
		// Each raw option becomes its mapped name, or a hex fallback such as 未知(0A) for 10 when
		// the mapping has no key.
		List<string> displayItems = (from opt in vcpOption.Options
			let key = UnifiedMappingHelper.GetKey(modelName, opt)
			select (!string.IsNullOrEmpty(key)) ? key : $"未知({opt:X2})").ToList();
		combo.Items = displayItems.ToArray();
		string currentText = UnifiedMappingHelper.GetKey(modelName, currentValue);
		if (!string.IsNullOrEmpty(currentText))
		{
			int index = displayItems.IndexOf(currentText);
			// A current value with no name, or a name absent from the list, falls back to the
			// first item.
			combo.SelectedIndex = ((index >= 0) ? index : 0);
		}
		else
		{
			combo.SelectedIndex = 0;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.label12 = new System.Windows.Forms.Label();
		this.label11 = new System.Windows.Forms.Label();
		this.label10 = new System.Windows.Forms.Label();
		this.label9 = new System.Windows.Forms.Label();
		this.label4 = new System.Windows.Forms.Label();
		this.label3 = new System.Windows.Forms.Label();
		this.label2 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.openClose1 = new MilaZa.Controls.OpenClose();
		this.reComboBox1 = new MilaZa.Controls.ReComboBox();
		this.reComboBox2 = new MilaZa.Controls.ReComboBox();
		this.reComboBox3 = new MilaZa.Controls.ReComboBox();
		this.SuspendLayout();
		// 
		// label12
		// 
		this.label12.AutoSize = true;
		this.label12.BackColor = System.Drawing.Color.Transparent;
		this.label12.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label12.ForeColor = System.Drawing.Color.White;
		this.label12.Location = new System.Drawing.Point(30, 227);
		this.label12.Name = "label12";
		this.label12.Size = new System.Drawing.Size(79, 19);
		this.label12.TabIndex = 19;
		this.label12.Text = "狙击镜位置";
		// 
		// label11
		// 
		this.label11.AutoSize = true;
		this.label11.BackColor = System.Drawing.Color.Transparent;
		this.label11.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label11.ForeColor = System.Drawing.Color.White;
		this.label11.Location = new System.Drawing.Point(30, 154);
		this.label11.Name = "label11";
		this.label11.Size = new System.Drawing.Size(65, 19);
		this.label11.TabIndex = 18;
		this.label11.Text = "放大倍数";
		// 
		// label10
		// 
		this.label10.AutoSize = true;
		this.label10.BackColor = System.Drawing.Color.Transparent;
		this.label10.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label10.ForeColor = System.Drawing.Color.White;
		this.label10.Location = new System.Drawing.Point(30, 84);
		this.label10.Name = "label10";
		this.label10.Size = new System.Drawing.Size(79, 19);
		this.label10.TabIndex = 17;
		this.label10.Text = "放大镜大小";
		// 
		// label9
		// 
		this.label9.AutoSize = true;
		this.label9.BackColor = System.Drawing.Color.Transparent;
		this.label9.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label9.ForeColor = System.Drawing.Color.White;
		this.label9.Location = new System.Drawing.Point(30, 17);
		this.label9.Name = "label9";
		this.label9.Size = new System.Drawing.Size(70, 19);
		this.label9.TabIndex = 16;
		this.label9.Text = "开启/关闭";
		// 
		// label4
		// 
		this.label4.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
		this.label4.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label4.Location = new System.Drawing.Point(14, 270);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(1220, 1);
		this.label4.TabIndex = 15;
		// 
		// label3
		// 
		this.label3.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
		this.label3.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label3.Location = new System.Drawing.Point(14, 197);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(1220, 1);
		this.label3.TabIndex = 14;
		// 
		// label2
		// 
		this.label2.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
		this.label2.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label2.Location = new System.Drawing.Point(14, 124);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(1220, 1);
		this.label2.TabIndex = 13;
		// 
		// label1
		// 
		this.label1.BackColor = System.Drawing.Color.FromArgb(57, 57, 57);
		this.label1.Font = new System.Drawing.Font("思源黑体 CN Regular", 10.5F);
		this.label1.Location = new System.Drawing.Point(14, 51);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(1220, 1);
		this.label1.TabIndex = 12;
		// 
		// openClose1
		// 
		this.openClose1.BackColor = System.Drawing.Color.Transparent;
		this.openClose1.BorderRadius = 10;
		this.openClose1.IsOpen = false;
		this.openClose1.Location = new System.Drawing.Point(1170, 16);
		this.openClose1.Name = "openClose1";
		this.openClose1.Size = new System.Drawing.Size(55, 23);
		this.openClose1.TabIndex = 20;
		this.openClose1.Text = "openClose1";
		this.openClose1.Click += new System.EventHandler(openClose1_Click);
		// 
		// reComboBox1
		// 
		this.reComboBox1.BackColor = System.Drawing.Color.Transparent;
		this.reComboBox1.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
		this.reComboBox1.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
		this.reComboBox1.BorderWidth = 1F;
		this.reComboBox1.CornerRadius = 1;
		this.reComboBox1.DropdownHeight = 170;
		this.reComboBox1.IsAutoDropDown = true;
		this.reComboBox1.IsTextMode = false;
		this.reComboBox1.Items = new string[] {
        "小",
        "中",
        "大"};
		this.reComboBox1.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
		this.reComboBox1.LabelText = "小";
		this.reComboBox1.Location = new System.Drawing.Point(1005, 65);
		this.reComboBox1.Name = "reComboBox1";
		this.reComboBox1.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F);
		this.reComboBox1.SelectedIndex = 0;
		this.reComboBox1.SelectedText = "小";
		this.reComboBox1.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
		this.reComboBox1.Size = new System.Drawing.Size(220, 45);
		this.reComboBox1.SkewAngle = -1F;
		this.reComboBox1.TabIndex = 22;
		this.reComboBox1.Text = "reComboBox1";
		this.reComboBox1.TextColor = System.Drawing.Color.White;
		this.reComboBox1.SelectedIndexChanged += new System.EventHandler(this.reComboBox1_SelectedIndexChanged);
		// 
		// reComboBox2
		// 
		this.reComboBox2.BackColor = System.Drawing.Color.Transparent;
		this.reComboBox2.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
		this.reComboBox2.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
		this.reComboBox2.BorderWidth = 1F;
		this.reComboBox2.CornerRadius = 1;
		this.reComboBox2.DropdownHeight = 170;
		this.reComboBox2.IsAutoDropDown = true;
		this.reComboBox2.IsTextMode = false;
		this.reComboBox2.Items = new string[] {
        "1.5倍",
        "2.0倍",
        "4.0倍",
        "8.0倍"};
		this.reComboBox2.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
		this.reComboBox2.LabelText = "1.5倍";
		this.reComboBox2.Location = new System.Drawing.Point(1005, 138);
		this.reComboBox2.Name = "reComboBox2";
		this.reComboBox2.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F);
		this.reComboBox2.SelectedIndex = 0;
		this.reComboBox2.SelectedText = "1.5倍";
		this.reComboBox2.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
		this.reComboBox2.Size = new System.Drawing.Size(220, 45);
		this.reComboBox2.SkewAngle = -1F;
		this.reComboBox2.TabIndex = 23;
		this.reComboBox2.Text = "reComboBox2";
		this.reComboBox2.TextColor = System.Drawing.Color.White;
		this.reComboBox2.SelectedIndexChanged += new System.EventHandler(this.reComboBox2_SelectedIndexChanged);
		// 
		// reComboBox3
		// 
		this.reComboBox3.BackColor = System.Drawing.Color.Transparent;
		this.reComboBox3.BackgroundColor = System.Drawing.Color.FromArgb(16, 16, 16);
		this.reComboBox3.BorderColor = System.Drawing.Color.FromArgb(59, 59, 59);
		this.reComboBox3.BorderWidth = 1F;
		this.reComboBox3.CornerRadius = 1;
		this.reComboBox3.DropdownHeight = 170;
		this.reComboBox3.IsAutoDropDown = true;
		this.reComboBox3.IsTextMode = false;
		this.reComboBox3.Items = new string[] {
        "自动",
        "居中",
        "左中",
        "右中"};
		this.reComboBox3.LabelFont = new System.Drawing.Font("思源黑体 CN Regular", 10F);
		this.reComboBox3.LabelText = "自动";
		this.reComboBox3.Location = new System.Drawing.Point(1005, 213);
		this.reComboBox3.Name = "reComboBox3";
		this.reComboBox3.SelectedFont = new System.Drawing.Font("思源黑体 CN Regular", 12F);
		this.reComboBox3.SelectedIndex = 0;
		this.reComboBox3.SelectedText = "自动";
		this.reComboBox3.SeparatorColor = System.Drawing.Color.FromArgb(80, 80, 80);
		this.reComboBox3.Size = new System.Drawing.Size(220, 45);
		this.reComboBox3.SkewAngle = -1F;
		this.reComboBox3.TabIndex = 24;
		this.reComboBox3.Text = "reComboBox3";
		this.reComboBox3.TextColor = System.Drawing.Color.White;
		this.reComboBox3.SelectedIndexChanged += new System.EventHandler(this.reComboBox3_SelectedIndexChanged);
		// 
		// JuJiSet
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.FromArgb(30, 166, 166, 166);
		this.Controls.Add(this.reComboBox3);
		this.Controls.Add(this.reComboBox2);
		this.Controls.Add(this.reComboBox1);
		this.Controls.Add(this.openClose1);
		this.Controls.Add(this.label12);
		this.Controls.Add(this.label11);
		this.Controls.Add(this.label10);
		this.Controls.Add(this.label9);
		this.Controls.Add(this.label4);
		this.Controls.Add(this.label3);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.label1);
		this.Name = "JuJiSet";
		this.Size = new System.Drawing.Size(1259, 291);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

}
