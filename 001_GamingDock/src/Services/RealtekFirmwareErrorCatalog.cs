using System.Collections.Generic;

namespace MilaZa.Services;

/// <summary>
/// Realtek 固件升级错误码目录。
/// </summary>
internal static class RealtekFirmwareErrorCatalog
{
	/// <summary>
	/// 错误码 → 名称映射（0x100000-0x100009）。
	/// </summary>
	private static readonly IReadOnlyDictionary<uint, string> Names =
		new Dictionary<uint, string>
		{
			[0x100000] = "_ERROR_LOAD_SCALER_DLL_FAIL",
			[0x100001] = "_ERROR_FW_FILE_PATH_EMPTY",
			[0x100002] = "_ERROR_FW_FILE_NAME_INVALID",
			[0x100003] = "_ERROR_DEVICE_LIST_EMPTY",
			[0x100004] = "_ERROR_TARGET_DEVICE_INDEX_OVERFLOW",
			[0x100005] = "_ERROR_SETTING_INI_NOT_EXIST",
			[0x100006] = "_ERROR_MODIFY_INI_FAIL",
			[0x100007] = "_ERROR_LOAD_DLL_FAIL",
			[0x100008] = "_ERROR_LOAD_DLL_API_FAIL",
			[0x100009] = "_ERROR_BUFFER_NULLPTR"
		};

	/// <summary>
	/// 获取错误码名称（未知返回 UNKNOWN_ERROR）。
	/// </summary>
	public static string GetName(uint code) =>
		Names.TryGetValue(code, out var name) ? name : "UNKNOWN_ERROR";

	/// <summary>
	/// 格式化错误输出（如 "0x100007 (_ERROR_LOAD_DLL_FAIL)"）。
	/// </summary>
	public static string Format(uint code) => $"0x{code:X} ({GetName(code)})";
}
