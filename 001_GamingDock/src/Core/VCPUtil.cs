/*
 * Answers capability questions against AppState.MonitorAbility and builds such an ability from a
 * capability string. ParseStorageInfo walks the vcp(...) section one character at a time, turning
 * top-level hex tokens into VCP entries and depth-1 tokens into their options. IsSettingSupported
 * and GetOverclockVcpCode then look codes up in that result.
 */
using MilaZa.Models;

namespace MilaZa.Core;

/// <summary>
/// 显示器能力工具：解析能力字符串，按当前显示器能力（AppState.MonitorAbility）判断是否支持某项
/// </summary>
public static class VCPUtil
{
    // DP 超频：2K 机型与 4K 机型各用一个码，能力里有哪个用哪个
    private static readonly int[] OverclockVcpCodes = { 0x4C, 0x4D };

    public static bool IsSettingSupported(int vcpCode)
    {
        // A null ability means no code is supported.
        return AppState.MonitorAbility?.GetVcp(vcpCode) != null;
    }

    public static int GetOverclockVcpCode()
    {
        foreach (int code in OverclockVcpCodes)
        {
            if (IsSettingSupported(code)) return code;
        }
        // Returns -1 when neither overclock code is listed.
        return -1;
    }

    /// <summary>
    /// 解析 MCCS 能力字符串中的 vcp(...) 段，如 vcp(10 12 14(05 08 0B 0C) 26(01 02 03))：
    /// 顶层每个十六进制码是一项 VCP，紧跟的括号里是它的可选值；更深的括号忽略。SupportModes 为 0x26 的可选值。
    /// </summary>
    public static MonitorAbility ParseStorageInfo(string json)
    {
        var ability = new MonitorAbility();
        int start = json?.IndexOf("vcp(", StringComparison.OrdinalIgnoreCase) ?? -1;
        if (start < 0)
        {
            LogHelper.Warn($"能力字符串没有 vcp 段：{json}");
            return ability;
        }

        MonitorVCPOption current = null;
        int depth = 0;
        string token = "";
        // The loop reads one position past the end as a space, so a trailing token is still
        // flushed. It stops once depth goes below zero, at the ')' that closes vcp(.
        for (int i = start + 4; i <= json.Length && depth >= 0; i++)
        {
            char c = i < json.Length ? json[i] : ' ';
            if (Uri.IsHexDigit(c))
            {
                token += c;
                continue;
            }

            if (token.Length > 0)
            {
                // E.g. in vcp(10 14(05 08)), 10 and 14 become codes at depth 0, and 05 and 08
                // become options of 14 at depth 1.
                int value = Convert.ToInt32(token, 16);
                if (depth == 0)
                {
                    current = new MonitorVCPOption { Code = value };
                    ability.Vcps.Add(current);
                }
                else if (depth == 1)
                {
                    current?.Options.Add(value);
                }
                token = "";
            }

            if (c == '(') depth++;
            else if (c == ')') depth--;
        }

        // SupportModes is a new list copied from the 0x26 options, or empty when 0x26 is absent.
        ability.SupportModes = ability.GetVcp(0x26)?.Options.ToList() ?? new List<int>();
        return ability;
    }
}
