/*
 * Wraps the Windows private-profile API for reading and writing INI files; only reading has a
 * managed helper, which returns the value in a StringBuilder.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WinISP
{
    public class AccessIni
    {
        // 在类里定义两个api函数
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        //读取 返回 - 读取的字符长度
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public static bool IsShowErrorMsg = true;

        public AccessIni()
        {
        }

        //使用API返回
        public static StringBuilder GetProfileString(string section, string key, string filePath)
        {
            // The buffer holds 255 characters, so longer values are cut to 254 plus the
            // terminator. A missing key or a caught exception leaves the builder empty.
            StringBuilder tempS = new StringBuilder(255);
            try
            {
                if (GetPrivateProfileString(section, key, "", tempS, tempS.Capacity, filePath) == 0)
                {
                    if (IsShowErrorMsg)
                    {
                    }
                }
            }
            catch (Exception)
            {
                if (IsShowErrorMsg)
                {
                }
            }

            return tempS;
        }
    }
}
