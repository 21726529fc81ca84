/*
 * Adds or removes a value under the current user's Windows Run key so that Windows starts the app
 * at sign-in. IsEnabled only checks that the value exists, not which command it holds.
 */
using Microsoft.Win32;
using System;
using System.Security.Cryptography;

namespace MilaZa.Core
{
    public static class AutoStartHelper
    {
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string APP_NAME = "Gaming_Dock";
        public static void Enable()
        {
            LogHelper.Info("设置开自启");
            using RegistryKey? key = Registry.CurrentUser.CreateSubKey(RUN_KEY);
            if (key == null)
            {
                throw new InvalidOperationException("Unable to open the Windows startup registry key.");
            }

            key.SetValue(APP_NAME, BuildStartupCommand());
        }

        public static void Disable()
        {
            LogHelper.Info("取消开自启");
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(RUN_KEY, true);
            if (key == null)
            {
                return;
            }

            // Passing false means a missing value is ignored, so Disable can run repeatedly.
            key.DeleteValue(APP_NAME, false);
        }

        public static bool IsEnabled()
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(RUN_KEY, false);
            return key?.GetValue(APP_NAME) != null;
        }

        private static string BuildStartupCommand()
        {
            string executablePath = System.Windows.Forms.Application.ExecutablePath;
            // Quotes the path so spaces in it do not split the command, as in "C:\Apps\Dock.exe"
            // reboot, and passes the reboot argument at startup.
            return $"\"{executablePath}\" reboot";
        }

    }
}
