namespace MilaZa.Services;

/// <summary>
/// Windows 显示模式：单屏、复制、扩展（由 WindowsDisplayTopologyService 读取）。
/// </summary>
internal enum WindowsDisplayTopology
{
	Unknown,
	Single,
	Clone,
	Extend
}
