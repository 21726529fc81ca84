namespace MilaZa.Core;

/// <summary>
/// VCP 码（调用处一律写 (int)VCPCodes.X）
/// </summary>
public enum VCPCodes
{
    GuardEye = 0x1B,             // 护目镜
    PipMode = 0x25,              // 画中画/双分屏
    PipWindowSize = 0x27,        // 画中画窗口大小
    PipSubWindowPosition = 0x28, // 画中画窗口位置
    PipSubInputSource = 0x29,    // 副窗口输入源
    DualModeDisplay = 0x2C,      // 双模显示
    RealTimeRefreshRate = 0x32,  // 实时刷新率
    RefreshRateLocation = 0x33,  // 实时刷新率显示位置（RefreshLocationModel）
    Crosshair = 0x36,            // 游戏准星
}

/// <summary>
/// 游戏准星相关 VCP 码（int 常量）
/// </summary>
public static class VCPCode
{
    public const int Crosshair = 0x36;   // 准星样式：1-4，5 为关闭
    public const int ColorSelect = 0x37; // 准星颜色：CrosshairColorModel，8 为自动
    public const int WeiZhi = 0x38;      // 准星位置：0 复位，1-4 上下左右移动
    public const int Power = 0x39;       // 准星电源状态：0、3 为正常，其余为关闭
}

/// <summary>
/// 准星样式（VCP 0x36 的值）
/// </summary>
public enum CrosshairType
{
    XHAIRNONE = 5,
}

/// <summary>
/// 快捷键动作类型
/// </summary>
public enum HotkeyActionType
{
    Toggle,
    Increase,
    Decrease,
    CycleForward,
    CycleBackward,
    Execute,
}

/// <summary>
/// 控件映射名（UnifiedMappingHelper 的映射类型）到 VCP 码
/// </summary>
public static class VcpBindingConfig
{
    public static Dictionary<string, int> ModelToVcp { get; } = new()
    {
        ["BlueLightModel"] = 0x01,
        ["ColorModel"] = 0x14,
        ["ODTimeModel"] = 0x1C,
        ["DICModel"] = 0x1D,
        ["HDRModel"] = 0x21,
        ["GamaModel"] = 0x23,
        ["PIPModel"] = 0x25,
        ["PipSizeModel"] = 0x27,
        ["LocationModel"] = 0x28,
        ["InputSourceModel"] = 0x29,
    };
}
