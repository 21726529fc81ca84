namespace MilaZa.Services;

/// <summary>
/// Realtek 固件升级结果。
/// </summary>
/// <param name="success">是否成功（code == 0）。</param>
/// <param name="code">原始错误码，0 表示成功。</param>
/// <param name="codeName">错误码名称（如 _ERROR_LOAD_DLL_FAIL）。</param>
/// <param name="message">格式化后的结果说明。</param>
/// <param name="deviceIndex">升级目标设备索引。</param>
/// <param name="deviceName">升级目标设备描述。</param>
/// <param name="mode">烧录模式（ospi / emmc）。</param>
internal sealed record RealtekFirmwareUpgradeResult(
	bool success,
	uint code,
	string codeName,
	string message,
	int deviceIndex,
	string deviceName,
	string mode)
{
	/// <summary>
	/// 基于错误码构造结果。
	/// </summary>
	public static RealtekFirmwareUpgradeResult FromCode(uint code, int deviceIndex, string deviceName, string mode)
	{
		if (code == 0)
		{
			// Success uses the fixed name SUCCESS, not a catalog lookup.
			return new RealtekFirmwareUpgradeResult(
				true, 0, "SUCCESS",
				"Realtek 固件烧录完成。",
				deviceIndex, deviceName, mode);
		}

		// Any nonzero code fails, even one missing from the catalog, which is named UNKNOWN_ERROR;
		// e.g. 0x100007 gives "0x100007 (_ERROR_LOAD_DLL_FAIL)".
		return new RealtekFirmwareUpgradeResult(
			false, code, RealtekFirmwareErrorCatalog.GetName(code),
			"Realtek 固件烧录失败：" + RealtekFirmwareErrorCatalog.Format(code),
			deviceIndex, deviceName, mode);
	}
}
