/*
 * Keeps the form in step with the monitor's state. The refresh methods read status asynchronously,
 * raise a resetting flag for the duration, then either highlight and bind the scene mode or only
 * show its name. ApplyModeAsync sends codes 18 to 20 to user-mode switching and other codes to a
 * device action followed by a UI refresh. Controls are drawn enabled or disabled from a shared set
 * of business-disabled controls plus the resetting flag. Dispose also releases cached background
 * images.
 */
using MilaZa.Core;
using MilaZa.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using static MilaZa.Core.Tools.UnifiedMappingHelper;
namespace MilaZa
{
    public partial class GARTETROMain : Form, IMessageFilter
    {
        /// <summary>
        /// Invoke blocks the calling thread until the action has finished on the UI thread, so
        /// callers can rely on its effects right after this returns.
        /// </summary>
        private void RunOnUI(Action action)
        {
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        private void UpdateControlEnabled(Control ctrl)
        {
            if (ctrl == null) return;
            // While the resetting flag is up, every control passed here is drawn disabled, whether
            // or not it is in the business-disabled set.
            if (_businessDisabled.Contains(ctrl) || _isResetting)
            {
                zhihui(ctrl);
                Core.Tools.SetControlToDisabledStyle(ctrl);
                return;
            }
            huifu(ctrl);
            Core.Tools.SetControlToEnabledStyle(ctrl);
        }


        /// <summary>
        /// A new array is built on every read, so changes to it never carry over to the next read.
        /// </summary>
        private Control[] controls => new Control[] {

           gradientSlider2, gradientSlider3, gradientSlider4,
            gradientSlider5, reComboBox2, reComboBox3,
            reComboBox4, reComboBox5, reComboBox9,
            reRadioButton1, reRadioButton2, reRadioButton3,
            reRadioButton4, reRadioButton5, reRadioButton6,
            tiButton1, tiButton2, tiButton3,
            tiButton4, tiButton5, menuButton1,
            menuButton2, menuButton3, menuButton4,
            menuButton5, menuButton6, menuButton7,
            reButton1};

        private async void RefreshUI2()
        {
            LogHelper.Info("快捷键操作更新RefreshUI" + DateTime.Now.ToLongTimeString());
            // The flag is raised before the await and lowered in finally, so an early return on
            // null status or an exception still clears it.
            SetUiResetting(true);
            try
            {

                // ✅ 只读，不写
                var status = await ReadStatusAsync(monitorId);
                if (status == null) return;

                var modeStr = GetKey("DisplayModel", status.SceneMode);
                // Full highlighting and binding happen only when currentText equals this fixed
                // label; otherwise only the mode name is updated.
                if (currentText == "情景模式")
                {
                    getmoshi(modeStr);
                    SetSelectedModeLabel(status.SceneMode);


                    if (status != null)
                    {
                        // BindToUI touches controls, so it is marshalled to the UI thread when
                        // called from another thread.
                        if (InvokeRequired)
                            Invoke(new Action(() => BindToUI(status)));
                        else
                            BindToUI(status);
                    }

                }
                else
                {
                    this.currentMode = modeStr;
                    this.label1.Text = modeStr;
                }

            }
            finally
            {
                SetUiResetting(false);
            }
        }

        private async void RefreshUI()
        {
            LogHelper.Info("快捷键操作更新RefreshUI" + DateTime.Now.ToLongTimeString());
            SetUiResetting(true);
            try
            {
                var status = await ReadStatusAsync(monitorId);
                if (status == null) return;

                var modeStr = GetKey("DisplayModel", status.SceneMode);
                if (currentText == "情景模式")
                {
                    getmoshi(modeStr);
                    SetSelectedModeLabel(status.SceneMode);


                    if (status != null)
                    {
                        if (InvokeRequired)
                            Invoke(new Action(() => BindToUI(status)));
                        else
                            BindToUI(status);
                    }

                }
                else
                {
                    this.currentMode = modeStr;
                    this.label1.Text = modeStr;
                    // Unlike RefreshUI2, this branch also keeps the numeric scene code, not just
                    // its name.
                    this.publicModeCode = status.SceneMode;
                }
            }
            finally
            {
                SetUiResetting(false);
            }
        }
        private async Task ApplyModeAsync(SceneMode mode, Controls.LightLabel lbl = null)
        {
            string modeName =  mode.Name;
            byte targetCode =  (byte)mode.Code;

            if (lbl!= null)
            {
                SetSelected(lbl);
            }
            // Codes 18, 19 and 20 become user indexes 1, 2 and 3; code 19 gives userIndex 2, which
            // is also copied to modelIndex.
            if (targetCode >= 18 && targetCode <= 20)
            {
                LogHelper.Error($"进入自定义模式：{mode.Code}");
                userIndex = mode.Code - 17;
                modelIndex = userIndex;
                await SwitchUserModeAsync(userIndex);
            }

            else if (modeVcp != mode.Code)
            {
                // Reached only when the requested code differs from modeVcp, so re-selecting the
                // current mode sends nothing.
                getmoshi(modeName);
                // The target code is passed as the value for action 38, and the UI is refreshed
                // afterwards.
                await ExecuteActionAndRefreshUiAsync(monitorId, 38, targetCode);
            }

        }

        // 加：一个方法里多控件批量加入
        private void AddBusinessDisabled(params Control[] controls)
        {
            // A null or empty argument does nothing, and null entries inside the array are
            // skipped.
            if (controls == null || controls.Length == 0) return;
            foreach (var c in controls)
                if (c != null) _businessDisabled.Add(c);
        }

        // 减：解除多控件
        private void RemoveBusinessDisabled(params Control[] controls)
        {
            // Same guards as the add method, so passing nulls is harmless.
            if (controls == null || controls.Length == 0) return;
            foreach (var c in controls)
                if (c != null) _businessDisabled.Remove(c);
        }

        protected override void Dispose(bool disposing)
        {
            // The images are released only on an explicit dispose with a non-null components
            // container, and the fields are nulled so a repeated call skips them.
            if (disposing && (components != null))
            {
                if (_cachedBackground != null)
                {
                    _cachedBackground.Dispose();
                    _cachedBackground = null;
                }
                if (_backgroundImage != null)
                {
                    _backgroundImage.Dispose();
                    _backgroundImage = null;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
