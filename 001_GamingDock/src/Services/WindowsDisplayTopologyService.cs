/*
 * Reads the active display paths through the Windows display-configuration API and classifies them
 * as single, clone or extend; it can also ask Windows to switch to extend mode. GetCurrentTopology
 * first asks GetDisplayConfigBufferSizes for the array sizes, then fills arrays of those sizes
 * with QueryDisplayConfig. SwitchToExtendModeAsync calls SetDisplayConfig and then polls
 * GetCurrentTopology until it reports Extend or the time budget runs out. The private structs
 * mirror the native layouts so the arrays can be marshalled. Failures and exceptions are logged
 * and returned as Unknown or false instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using MilaZa.Core;

namespace MilaZa.Services;

/// <summary>
/// Windows 显示模式切换服务。
/// </summary>
internal static class WindowsDisplayTopologyService
{
	/// <summary>
	/// Sequential layout marshals the fields in declaration order, so the order and sizes in this
	/// and the other structs must match the native definitions; reordering a field would shift
	/// every field after it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_PATH_INFO
	{
		public DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;
		public DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;
		public uint flags;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_PATH_SOURCE_INFO
	{
		public LUID adapterId;
		public uint id;
		public uint modeInfoIdx;
		public uint statusFlags;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_PATH_TARGET_INFO
	{
		public LUID adapterId;
		public uint id;
		public uint modeInfoIdx;
		public DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY outputTechnology;
		public DISPLAYCONFIG_ROTATION rotation;
		public DISPLAYCONFIG_SCALING scaling;
		public DISPLAYCONFIG_RATIONAL refreshRate;
		public DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
		/// <summary>
		/// Marshalled as the 4-byte Win32 BOOL rather than a 1-byte value, which keeps statusFlags
		/// at its native offset.
		/// </summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool targetAvailable;
		public uint statusFlags;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_MODE_INFO
	{
		public DISPLAYCONFIG_MODE_INFO_TYPE infoType;
		public uint id;
		public LUID adapterId;
		public DISPLAYCONFIG_MODE_INFO_UNION modeInfo;
	}

	/// <summary>
	/// All three members share offset 0, so they overlay one another like a C union and the struct
	/// takes the size of the largest, the 48-byte target mode. The enclosing infoType tells which
	/// member holds valid data.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	private struct DISPLAYCONFIG_MODE_INFO_UNION
	{
		[FieldOffset(0)]
		public DISPLAYCONFIG_TARGET_MODE targetMode;

		[FieldOffset(0)]
		public DISPLAYCONFIG_SOURCE_MODE sourceMode;

		[FieldOffset(0)]
		public DISPLAYCONFIG_DESKTOP_IMAGE_INFO desktopImageInfo;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_SOURCE_MODE
	{
		public uint width;
		public uint height;
		public DISPLAYCONFIG_PIXELFORMAT pixelFormat;
		public POINTL position;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_TARGET_MODE
	{
		public DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetVideoSignalInfo;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_VIDEO_SIGNAL_INFO
	{
		public ulong pixelRate;
		public DISPLAYCONFIG_RATIONAL hSyncFreq;
		public DISPLAYCONFIG_RATIONAL vSyncFreq;
		public DISPLAYCONFIG_2DREGION activeSize;
		public DISPLAYCONFIG_2DREGION totalSize;
		public uint videoStandard;
		public DISPLAYCONFIG_SCANLINE_ORDERING scanLineOrdering;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_DESKTOP_IMAGE_INFO
	{
		public POINTL PathSourceSize;
		public RECTL DesktopImageRegion;
		public RECTL DesktopImageClip;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_RATIONAL
	{
		public uint Numerator;
		public uint Denominator;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct LUID
	{
		public uint LowPart;
		public int HighPart;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct POINTL
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct RECTL
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct DISPLAYCONFIG_2DREGION
	{
		public uint cx;
		public uint cy;
	}

	/// <summary>
	/// These enums list only a few named values, but their uint base type lets any value the API
	/// writes still be stored.
	/// </summary>
	private enum DISPLAYCONFIG_ROTATION : uint
	{
		DISPLAYCONFIG_ROTATION_IDENTITY = 1
	}

	private enum DISPLAYCONFIG_SCALING : uint
	{
		DISPLAYCONFIG_SCALING_IDENTITY = 1
	}

	private enum DISPLAYCONFIG_SCANLINE_ORDERING : uint
	{
		DISPLAYCONFIG_SCANLINE_ORDERING_UNSPECIFIED = 0
	}

	private enum DISPLAYCONFIG_VIDEO_OUTPUT_TECHNOLOGY : uint
	{
		DISPLAYCONFIG_OUTPUT_TECHNOLOGY_OTHER = 0xFFFFFFFF
	}

	private enum DISPLAYCONFIG_MODE_INFO_TYPE : uint
	{
		DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = 1,
		DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2,
		DISPLAYCONFIG_MODE_INFO_TYPE_DESKTOP_IMAGE = 3
	}

	private enum DISPLAYCONFIG_PIXELFORMAT : uint
	{
		DISPLAYCONFIG_PIXELFORMAT_32BPP = 3
	}

	private const uint QDC_ONLY_ACTIVE_PATHS = 0x00000002;
	private const uint SDC_APPLY = 0x00000080;
	private const uint SDC_TOPOLOGY_EXTEND = 0x00000004;
	private const int ERROR_SUCCESS = 0;

	[DllImport("user32.dll", EntryPoint = "GetDisplayConfigBufferSizes")]
	private static extern int GetDisplayConfigBufferSizes(
		uint flags,
		out uint numPathArrayElements,
		out uint numModeInfoArrayElements);

	/// <summary>
	/// currentTopologyId is passed as zero here, as QDC_ONLY_ACTIVE_PATHS requires.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "QueryDisplayConfig")]
	private static extern int QueryDisplayConfig(
		uint flags,
		ref uint numPathArrayElements,
		[Out] DISPLAYCONFIG_PATH_INFO[] pathArray,
		ref uint numModeInfoArrayElements,
		[Out] DISPLAYCONFIG_MODE_INFO[] modeInfoArray,
		nint currentTopologyId);

	/// <summary>
	/// Called with empty arrays, so the SDC_TOPOLOGY_* flag alone picks which topology Windows
	/// applies.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SetDisplayConfig")]
	private static extern int SetDisplayConfig(
		uint numPathArrayElements,
		nint pathArray,
		uint numModeInfoArrayElements,
		nint modeInfoArray,
		uint flags);

	/// <summary>
	/// 读取当前 Windows 显示模式。
	/// </summary>
	public static WindowsDisplayTopology GetCurrentTopology()
	{
		try
		{
			var result = GetDisplayConfigBufferSizes(
				QDC_ONLY_ACTIVE_PATHS,
				out uint pathCount,
				out uint modeInfoCount);
			// A successful call that reports zero paths is treated the same as a failure.
			if (result != ERROR_SUCCESS || pathCount == 0)
			{
				LogHelper.Warn($"[DisplayTopology] GetDisplayConfigBufferSizes失败, result={result}, pathCount={pathCount}");
				return WindowsDisplayTopology.Unknown;
			}

			// The arrays are sized from the first call. QueryDisplayConfig rewrites pathCount to
			// the number it actually filled, and the loop below uses that updated count. A nonzero
			// result, for example when the paths changed between the two calls, yields Unknown.
			var paths = new DISPLAYCONFIG_PATH_INFO[pathCount];
			var modes = new DISPLAYCONFIG_MODE_INFO[modeInfoCount];
			result = QueryDisplayConfig(
				QDC_ONLY_ACTIVE_PATHS,
				ref pathCount,
				paths,
				ref modeInfoCount,
				modes,
				IntPtr.Zero);
			if (result != ERROR_SUCCESS)
			{
				LogHelper.Warn($"[DisplayTopology] QueryDisplayConfig失败, result={result}");
				return WindowsDisplayTopology.Unknown;
			}

			if (pathCount <= 1)
			{
				LogHelper.Info($"[DisplayTopology] 当前为单屏模式, activePaths={pathCount}");
				return WindowsDisplayTopology.Single;
			}

			// Clone is decided by two active paths sharing one adapter and source. For example,
			// two paths with source key "0:1234:0" make the second Add fail and return Clone,
			// while source ids 0 and 1 give Extend with sourceCount=2.
			var sourceIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			for (var i = 0; i < pathCount; i++)
			{
				var sourceKey = BuildSourceKey(paths[i].sourceInfo.adapterId, paths[i].sourceInfo.id);
				if (!sourceIds.Add(sourceKey))
				{
					LogHelper.Info($"[DisplayTopology] 检测到复制模式, activePaths={pathCount}, sourceKey={sourceKey}");
					return WindowsDisplayTopology.Clone;
				}
			}

			LogHelper.Info($"[DisplayTopology] 检测到扩展模式, activePaths={pathCount}, sourceCount={sourceIds.Count}");
			return WindowsDisplayTopology.Extend;
		}
		catch (Exception ex)
		{
			LogHelper.Warn($"[DisplayTopology] 读取当前显示模式失败, error={ex.Message}");
			return WindowsDisplayTopology.Unknown;
		}
	}

	/// <summary>
	/// 将当前显示模式切换为扩展。
	/// </summary>
	public static async Task<bool> SwitchToExtendModeAsync(
		int timeoutMs = 8000,
		int pollIntervalMs = 300)
	{
		try
		{
			var flags = SDC_APPLY | SDC_TOPOLOGY_EXTEND;
			LogHelper.Info($"[DisplayTopology] 开始切换扩展模式, flags=0x{flags:X8}");
			var result = SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, flags);
			if (result != ERROR_SUCCESS)
			{
				LogHelper.Warn($"[DisplayTopology] 切换扩展模式失败, result={result}, flags=0x{flags:X8}");
				return false;
			}

			// elapsed counts only the delays, not the time spent in GetCurrentTopology, so the
			// real wait can exceed timeoutMs. With the defaults 8000/300 the loop polls at most 27
			// times, at elapsed 0 through 7800. If timeoutMs is 0 or less, nothing is polled and
			// the method returns false even after a successful SetDisplayConfig.
			var elapsed = 0;
			while (elapsed < timeoutMs)
			{
				await Task.Delay(pollIntervalMs);
				var topology = GetCurrentTopology();
				if (topology == WindowsDisplayTopology.Extend)
				{
					LogHelper.Info("[DisplayTopology] 已切换为扩展模式");
					return true;
				}

				elapsed += pollIntervalMs;
			}

			LogHelper.Warn("[DisplayTopology] 扩展模式切换超时");
			return false;
		}
		catch (Exception ex)
		{
			LogHelper.Warn($"[DisplayTopology] 切换扩展模式异常, error={ex.Message}");
			return false;
		}
	}

	/// <summary>
	/// Joins the adapter LUID halves and the source id into one comparable key. HighPart 0, LowPart
	/// 1234 and source 1 give "0:1234:1".
	/// </summary>
	private static string BuildSourceKey(LUID adapterId, uint sourceId)
		=> $"{adapterId.HighPart}:{adapterId.LowPart}:{sourceId}";
}
