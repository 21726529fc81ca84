/*
 * Shows a message box over an owner window, switching to the owner's UI thread when needed and
 * logging each prompt.
 */
namespace MilaZa.Core;

/// <summary>
/// 以所属窗体为父窗口弹出提示框（居中于父窗口之上）
/// </summary>
public static class UiDialogHelper
{
    public static DialogResult ShowMessage(IWin32Window owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
    {
        if (owner is Control control && control.InvokeRequired)
        {
            // The re-entered call runs on the UI thread, where InvokeRequired is false, so it
            // falls through to show and returns that result.
            return (DialogResult)control.Invoke(new Func<DialogResult>(() => ShowMessage(owner, text, caption, buttons, icon)));
        }

        LogHelper.Info($"提示框：{caption} {text}");
        return owner == null
            ? MessageBox.Show(text, caption, buttons, icon)
            : MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
