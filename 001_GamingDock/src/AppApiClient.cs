/*
 * Wraps the cloud HTTP API. Each public method passes its request object and a fixed relative path
 * to PostAsync. PostAsync serializes the object as a UTF-8 JSON body and posts it to the base
 * address read from the ApiBaseUrl app setting. It then deserializes the reply body into
 * ApiResponse<T>. One HttpClient is created per instance and reused for all three calls.
 */
using System.Configuration;
using System.Net.Http;
using System.Text;
using MilaZa.Models;
using Newtonsoft.Json;
using static MilaZa.Models.AppDto;
using static MilaZa.Models.DisplayConfigDto;

namespace MilaZa
{
    /// <summary>
    /// 云端接口（情景模式云备份、ICC 文件查询），JSON over HTTP，地址取 App.config 的 ApiBaseUrl
    /// </summary>
    public class AppApiClient
    {
        private readonly HttpClient _http;

        public AppApiClient()
        {
            // The Uri constructor throws if the ApiBaseUrl setting is missing or is not an
            // absolute URI, so a bad setting fails here, before any request is made.
            _http = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["ApiBaseUrl"]) };
        }

        /// <summary>
        /// 按 ICC 密钥查询 ICC 文件（data[0].appFile 为下载地址）
        /// </summary>
        public Task<ApiResponse<List<IccVersionItem>>> GetIccVersionAsync(IccKeyRequest req)
        {
            return PostAsync<List<IccVersionItem>>("app/getIccVersion", req);
        }

        /// <summary>
        /// 上传（备份）一个模式的配置
        /// </summary>
        public Task<ApiResponse<object>> SaveConfigAsync(SaveConfigRequest req)
        {
            return PostAsync<object>("displayConfig/saveConfig", req);
        }

        /// <summary>
        /// 取该显示器 SN、该账号备份过的全部配置
        /// </summary>
        public Task<ApiResponse<List<ConfigItem>>> GetConfigsAsync(GetConfigRequest req)
        {
            return PostAsync<List<ConfigItem>>("displayConfig/getConfigs", req);
        }

        private async Task<ApiResponse<T>> PostAsync<T>(string path, object req)
        {
            var body = new StringContent(JsonConvert.SerializeObject(req), Encoding.UTF8, "application/json");
            using (var resp = await _http.PostAsync(path, body))
            {
                // The body string is read inside the using block, before the response is disposed.
                return JsonConvert.DeserializeObject<ApiResponse<T>>(await resp.Content.ReadAsStringAsync());
            }
        }
    }
}
