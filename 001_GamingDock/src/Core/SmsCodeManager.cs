/*
 * Keeps one pending SMS verification code per phone number in a static in-memory dictionary.
 * SendAsync makes a code, sends it through AliyunSmsHelper and stores it with a five-minute
 * expiry, and Verify checks input against that entry. An entry is removed when it is found
 * expired, after the fifth wrong attempt, or on a successful match, so each code verifies at most
 * once. Every send failure is reported to the user in a message box and returned as false rather
 * than thrown.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using MilaZa.Models;

namespace MilaZa.Core;

/// <summary>
/// 验证码管理系统，用于管理用户手机号验证码的生成、验证和过期处理
/// </summary>
public static class SmsCodeManager
{
    // 验证码过期时间（分钟）
    private const int EXPIRE_MINUTES = 5;
    // 最大错误次数
    private const int MAX_ERROR = 5;

    /// <summary>
    /// 验证码缓存字典，使用键值对存储验证码信息
    /// </summary>
    private static readonly Dictionary<string, SmsCodeState> _cache = new();

    /// <summary>
    /// 发送验证码到指定手机号
    /// </summary>
    /// <param name="phone">目标手机号</param>
    /// <returns>发送成功返回true，失败返回false</returns>
    public static async Task<bool> SendAsync(string phone)
    {
        try
        {
            // 检查发送频率限制（1分钟）
            if (_cache.ContainsKey(phone))
            {
                var old = _cache[phone];
                // Expiry minus four minutes is one minute after the code was stored; e.g. stored
                // at 10:00 with expiry 10:05, resends are refused until 10:01.
                if (DateTime.Now < old.ExpireTime.AddMinutes(-4))
                {
                    MessageBox.Show("验证码发送过于频繁");
                    return false;
                }
            }

            // The upper bound is exclusive, so codes range from 100000 to 999998.
            string code = RandomNumberGenerator.GetInt32(100000, 999999).ToString();
            SmsSendResult result = await AliyunSmsHelper.SendAsync(phone, code);
            if (!result.Success)
            {
                MessageBox.Show("短信发送失败：" + result.Message);
                return false;
            }

            // 缓存验证码，设置过期时间
            _cache[phone] = new SmsCodeState
            {
                Code = code,
                ExpireTime = DateTime.Now.AddMinutes(EXPIRE_MINUTES),
                ErrorCount = 0
            };

            return true;
        }
        catch (Exception ex)
        {
            MessageBox.Show("验证码发送失败，请检查网络后重试。");
            LogHelper.Warn($"[登录] sms.send failed, phone={phone}, error={ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// 验证验证码是否正确
    /// </summary>
    /// <param name="phone">手机号</param>
    /// <param name="inputCode">用户输入的验证码</param>
    /// <returns>验证成功返回true，失败返回false</returns>
    public static bool Verify(string phone, string inputCode)
    {
        if (!_cache.TryGetValue(phone, out var state))
            return false;

        // 检查验证码是否过期
        if (DateTime.Now > state.ExpireTime)
        {
            _cache.Remove(phone);
            return false;
        }

        // 检查验证码是否正确
        if (state.Code != inputCode)
        {
            // The count lives on the cached state object, so it carries over between calls; the
            // fifth mismatch discards the code and forces a new send.
            state.ErrorCount++;
            if (state.ErrorCount >= MAX_ERROR)
            {
                _cache.Remove(phone);
            }
            return false;
        }

        // 验证成功后移除验证码
        _cache.Remove(phone);
        return true;

    }
}
