using MilaZa.Models;

namespace MilaZa.Core;

/// <summary>
/// 状态块解析：私有协议 VCP 0x59 与公共协议（写 0x51=2 后能力通道 vcp(...)）返回同样的十六进制字节。
/// 第 i 字节是 Layout[i] 这个 VCP 的当前值，之后到第 25 字节保留；0xFF 表示设备不支持该项。
/// 只回 17 字节的设备缺后面的项。缺的项与不支持的项都记为 -1。
/// stubs/gartetro_sdk 按同一布局生成状态块。
/// </summary>
public static class MonitorParser
{
    internal static readonly int[] Layout =
    {
        0x26, // 情景模式
        0x10, // 亮度
        0x12, // 对比度
        0x87, // 清晰度
        0x84, // 饱和度
        0x98, // 暗部增强（128+n 为 -n）
        0x23, // Gamma
        0x14, // 色温
        0x1D, // DIC
        0x01, // 低蓝光
        0x1C, // 响应时间
        0x21, // HDR
        0x55, // Windows HDR
        0xFD, // FreeSync
        0x3A, // 狙击镜
        0x25, // PIP/PBP
        0x1F, // 闪灭速晰（MPRT）
        0x24, // 图像比例
    };

    public static MonitorStatus Parse(byte[] data)
    {
        int V(int code)
        {
            int i = Array.IndexOf(Layout, code);
            return i < data.Length && data[i] != 0xFF ? data[i] : -1;
        }

        return new MonitorStatus
        {
            SceneMode = V(0x26),
            Brightness = V(0x10),
            Contrast = V(0x12),
            Clarity = V(0x87),
            Saturation = V(0x84),
            DarkEnhance = V(0x98),
            Gamma = V(0x23),
            ColorTemp = V(0x14),
            DIC = V(0x1D),
            LowBlue = V(0x01),
            OD = V(0x1C),
            HDR = V(0x21),
            WindowsHDR = V(0x55),
            FreeSync = V(0xFD),
            SniperScope = V(0x3A),
            PIP = V(0x25),
            MPRT_FlickerBoost = V(0x1F),
            AspectRatio = V(0x24),
        };
    }
}
