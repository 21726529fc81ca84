namespace MilaZa.Models;

/// <summary>
/// 云端接口统一返回：code 为 200 表示成功，失败时 message 为原因
/// </summary>
public class ApiResponse<T>
{
    public int code { get; set; }

    public string message { get; set; }

    public T data { get; set; }
}
