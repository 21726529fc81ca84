/*
 * Outcome of an SMS send: a success flag plus a text message.
 */
namespace MilaZa.Models;

/// <summary>
/// 短信发送结果
/// </summary>
public class SmsSendResult
{
    public bool Success { get; set; }

    public string Message { get; set; }
}
