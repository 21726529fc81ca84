/*
 * Panel for the monitor's KVM mode, read and written as VCP code 0x31. The constructor fills
 * reComboBox1 from the option values in AppState.MonitorAbility, mapped to display text through
 * the "KVMModel" table. A user's selection is mapped back to a number and written to the monitor,
 * and the result is reported. RefreshMonitorStatus reads the current value back into the combo.
 * The _isInitializing flag wraps every programmatic fill or selection so that these writes are
 * suppressed during them.
 */
using MilaZa.Controls;
using MilaZa.Core;
using MilaZa.Models;
using System;
using System.Drawing;
using System.Threading.Tasks; // 用于异步方法
using System.Windows.Forms;
using System.Collections.Generic; // 用于List<T>类型
using System.Linq;

namespace MilaZa.UserControls
{
	public partial class KvmSet : UserControl
	{
		/// <summary>
		/// While true, reComboBox1_SelectedIndexChanged returns early, so selections set by code
		/// are not written back to the monitor.
		/// </summary>
		private bool _isInitializing = false; // 初始化状态标记

		private int kvmMode;
		private string  monitorId = string.Empty;
        public KvmSet()
		{
			AutoScaleMode = AutoScaleMode.Dpi;
			InitializeComponent();
			monitorId = Tools.GetmonitorId();
			_isInitializing = true;
			InitSingleComboBox(reComboBox1, AppState.MonitorAbility);
			_isInitializing = false;

        }
		/// <summary>
		/// The DPI factor is measured once, on the first handle creation; isfirst stops the fonts
		/// being rebuilt if the handle is created again.
		/// </summary>
		float scale = 1f;
		bool isfirst = true;
            protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (isfirst)
			{
                using (var g = this.CreateGraphics())
                {
                    scale = ZiShiYingHelp.GetDPIScaleFactor(g);
                }
                // Label9's size is divided by the DPI factor, so 10.5 at a factor of 1.5 gives 7,
                // and the one new font is shared by all three labels.
                var newfont = FontManager.CreateRegular(label9.Font.Size/scale, FontStyle.Regular);
                label1.Font = newfont;
                label10.Font = newfont;
                label9.Font = newfont;
                isfirst = false;
            }
		}		
		private void reComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
            if (_isInitializing) return;
            // The selected display text is turned back into its numeric mode through the same
            // "KVMModel" table that produced the item list.
            var val = Tools.UnifiedMappingHelper.GetValue("KVMModel", reComboBox1.SelectedText);
            var res = GartetroSdk.SetVcpValue(Tools.GetmonitorId(), 0x31, val);
            GartetroSdk.ResultMessage(res, "");
		
		}

        /// <summary>
        /// 刷新显示器当前状态
        /// </summary>
        private void RefreshMonitorStatus()
        {
			try
			{
				// When the monitor lacks code 0x31, both controls take the disabled style and
				// nothing is read.
				if (!VCPUtil.IsSettingSupported(0x31))
				{
					Tools.SetControlToDisabledStyle(openClose1);
                    Tools.SetControlToDisabledStyle(reComboBox1);
                }
				else
				{
                    // 设置为初始化状态，防止在刷新时触发事件
                    _isInitializing = true;
					int currentKvmMode = GartetroSdk.GetVcpValue(Tools.GetmonitorId(),0x31);
                    // A result of -1 is treated as a failed read, so the current selection stays
                    // as it is.
                    if (currentKvmMode != -1 )
                    {
                        var value = Tools.UnifiedMappingHelper.GetKey("KVMModel", currentKvmMode);
                        reComboBox1.SelectedText = value;
                    }
                    // The catch also clears the flag, so an exception cannot leave the selection
                    // handler muted for good.
                    _isInitializing = false;
                }     
            }
			catch (Exception)
			{
                // 恢复初始化状态标志
                _isInitializing = false;
                // 忽略获取失败的情况
            }
		}

        private void openClose1_Click(object sender, EventArgs e)
        {
            // When IsOpen reads false, the combo is enabled and synced to the monitor's current
            // mode; otherwise it is disabled.
            if (!openClose1.IsOpen)
            {
				reComboBox1.Enabled = true;
                int currentKvmMode = GartetroSdk.GetVcpValue(Tools.GetmonitorId(), 0x31);
                if (currentKvmMode != -1 )
                {
                    var value = Tools.UnifiedMappingHelper.GetKey("KVMModel", currentKvmMode);
                    reComboBox1.SelectedText = value;
                }
            }
            else
            {
                reComboBox1.Enabled = false;
            }

        }



        public async Task RefreshFromDeviceAsync()
        {
            // 当外部需要主动刷新时，可以重新查询显示器状态
            RefreshMonitorStatus();
            // The refresh itself runs synchronously; the returned task only completes 300 ms
            // later.
            await Task.Delay(300);
        }
		
		/// <summary>
		/// 初始化单个下拉框（按显示器能力填充 KVM 模式选项）
		/// </summary>
		private void InitSingleComboBox(Controls.ReComboBox combo, MonitorAbility ability)
		{
			try
			{
				if (combo == null || ability == null)
					return;
				// 获取KVM模式VCP选项
				int vcpCode = 0x31;
				// Only the first VCP entry with code 0x31 is used; if it is missing or has no
				// options, the combo is disabled.
				var option = ability.Vcps.FirstOrDefault(v => v.Code == vcpCode);
				if (option == null || option.Options.Count == 0)
				{
					// 无选项时禁用下拉框
					Tools.SetControlToDisabledStyle(combo);
				}
				else
				{
					var refreshList = option.Options
						.Select(opt =>
						{
							var displayText = Tools.UnifiedMappingHelper.GetKey("KVMModel", opt);
							// 处理无匹配映射的情况：显示为原始值
							if (string.IsNullOrEmpty(displayText))
							{
								// An unmapped option shows its raw value as two-digit hex, so 17
								// appears as 11 inside the placeholder text.
								displayText = $"未知({opt:X2})";
							}
							return displayText;
						})
						.ToList(); // 转换为List<string>
					combo.Items = refreshList.ToArray(); // 赋值~
					// 设置默认选中第一项（避免未选中状态）
					combo.SelectedIndex = refreshList.Count > 0 ? 0 : -1;
					combo.Enabled = true; // 启用下拉框
				}
			}
			catch (Exception ex)
			{
				// Only the exception message is logged, and the combo keeps whatever state it had
				// reached.
				LogHelper.Error("初始化单个下拉框异常：" + ex.Message);
			}
		}
	}
}
