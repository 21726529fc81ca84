/*
 * Sets a form's icon to the one extracted from the running executable. The icon is cached after
 * the first extraction, and a failure is logged as a warning instead of being thrown.
 */
namespace MilaZa.Core;

/// <summary>
/// 窗口图标：统一用程序自身（exe）的图标
/// </summary>
public static class AppIconHelper
{
    private static Icon _icon;

    public static void ApplyTo(Form form)
    {
        try
        {
            _icon ??= Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            if (_icon != null)
                form.Icon = _icon;
        }
        catch (Exception ex)
        {
            LogHelper.Warn("设置窗口图标失败：" + ex.Message);
        }
    }
}
