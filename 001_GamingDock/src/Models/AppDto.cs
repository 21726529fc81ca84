namespace MilaZa.Models;

/// <summary>
/// 软件/ICC 文件下载接口的请求/返回
/// </summary>
public static class AppDto
{
    /// <summary>
    /// 按 ICC 密钥查询 ICC 文件
    /// </summary>
    public class IccKeyRequest
    {
        public string iccKey { get; set; }
    }

    /// <summary>
    /// ICC 文件版本（appFile 为下载地址）
    /// </summary>
    public class IccVersionItem
    {
        public string appFile { get; set; }
    }
}
