/*
 * Settings snapshot for one scene mode identified by ModeId. It is the object carried as text in
 * DisplayConfigDto's profile field.
 */
namespace MilaZa.Models;

/// <summary>
/// 情景模式配置（user_scene_N.json / 云端 profile）；数值为 VCP 原值，字符串为 UnifiedMappingHelper 的键
/// </summary>
public class SceneProfile
{
    public int ModeId { get; set; }
    public int Brightness { get; set; }
    public int Contrast { get; set; }
    public int Clarity { get; set; }
    public int Saturation { get; set; }
    public int DarkEnhance { get; set; }
    public string Gamma { get; set; }
    public string ColorModel { get; set; }
    public string DICMode { get; set; }
    public string LowBlueLight { get; set; }
    public string ODTime { get; set; }
    public int ODValue { get; set; }
    public string HDRModel { get; set; }
    public int Red { get; set; }
    public int Green { get; set; }
    public int Blue { get; set; }
}
