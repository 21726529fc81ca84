namespace MilaZa.Models;

/// <summary>
/// 已发送验证码的缓存项
/// </summary>
public class SmsCodeState
{
    public string Code { get; set; }

    // 过期时间
    public DateTime ExpireTime { get; set; }

    // 已输错次数
    public int ErrorCount { get; set; }
}
