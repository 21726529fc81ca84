/*
 * Request and response shapes for the cloud scene-mode backup. A query keyed by sn and uaccount
 * returns stored items of scene, userMode and profile text. An upload sends those same three
 * fields plus type and monitor details for one mode.
 */
namespace MilaZa.Models;

/// <summary>
/// 显示器情景模式云备份接口的请求/返回
/// </summary>
public static class DisplayConfigDto
{
    /// <summary>
    /// 按显示器 SN 与账号查询已备份的配置
    /// </summary>
    public class GetConfigRequest
    {
        public string sn { get; set; }

        public string uaccount { get; set; }
    }

    /// <summary>
    /// 一条已备份的配置（profile 为 SceneProfile 的 JSON）
    /// </summary>
    public class ConfigItem
    {
        public string scene { get; set; }

        public int userMode { get; set; }

        public string profile { get; set; }
    }

    /// <summary>
    /// 上传（备份）一个模式的配置
    /// </summary>
    public class SaveConfigRequest
    {
        public string sn { get; set; }

        public string uaccount { get; set; }

        public int type { get; set; }

        public string monitor { get; set; }

        public string monitorType { get; set; }

        public string scene { get; set; }

        public string profile { get; set; }

        public int userMode { get; set; }
    }
}
