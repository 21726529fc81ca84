/*
 * Sends a verification code by posting JSON with the phone number and the code to the gateway URL
 * from app settings. It then maps the response's Code and Message fields into the result.
 */
using System.Configuration;
using System.Net.Http;
using System.Text;
using MilaZa.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MilaZa.Core;

/// <summary>
/// 阿里云短信发送验证码（网关地址取 App.config 的 SmsApiUrl）
/// </summary>
public static class AliyunSmsHelper
{
    private static readonly HttpClient _http = new();

    public static async Task<SmsSendResult> SendAsync(string phone, string code)
    {
        // TemplateParam is serialized on its own, so the gateway receives it as a JSON string such
        // as {"code":"1234"} rather than as a nested object.
        string body = JsonConvert.SerializeObject(new
        {
            PhoneNumbers = phone,
            TemplateParam = JsonConvert.SerializeObject(new { code })
        });

        using var resp = await _http.PostAsync(ConfigurationManager.AppSettings["SmsApiUrl"], new StringContent(body, Encoding.UTF8, "application/json"));
        // The body is parsed whatever the HTTP status. A missing Code, or any value other than OK,
        // gives Success false.
        var result = JObject.Parse(await resp.Content.ReadAsStringAsync());

        // 网关返回 Code 为 "OK" 表示发送成功
        return new SmsSendResult
        {
            Success = (string)result["Code"] == "OK",
            Message = (string)result["Message"]
        };
    }
}
