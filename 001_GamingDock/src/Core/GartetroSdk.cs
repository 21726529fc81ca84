/*
 * Exposes a native monitor-control library to .NET as one static class. It declares the native
 * entry points and, on Windows, preloads the library from a resolved path. A one-time
 * initialization registers four native callbacks and republishes them as .NET events. Typed
 * wrappers read and write VCP codes, resolutions, window settings and application settings. Native
 * strings arrive as zero-terminated UTF-8 pointers; wrappers decode them and hand most of them
 * back to HkcMonitorFreeString. Most VCP reads and writes pick one of two native function families
 * from AppState.IsPublic, which GetMonitorAbility sets once it finds a protocol that answers.
 */
using MilaZa.Services;
using Newtonsoft.Json;
using System.Configuration;
using System.Runtime.InteropServices;

namespace MilaZa.Core
{
    public static class GartetroSdk
    {
        /// <summary>
        /// Used both by every DllImport here and by ResolveDllImport to recognise its own library,
        /// so renaming it changes both the binding name and the preload check.
        /// </summary>
        private const string DllName = "gartetro_sdk.dll";
        private const CallingConvention SdkStringCallingConvention = CallingConvention.Cdecl;
        /// <summary>
        /// Applied only to the four callback-setter imports; the delegates themselves declare
        /// StdCall separately on their own attributes.
        /// </summary>
        private const CallingConvention SdkCallbackCallingConvention = CallingConvention.StdCall;

        /// <summary>
        /// Guards _nativeLibraryHandle so that concurrent resolution attempts load the module once.
        /// </summary>
        private static readonly object _nativeLibraryLock = new();
        /// <summary>
        /// Stays zero until LoadLibrary succeeds; a zero after loading means the load failed, and
        /// the next ResolveDllImport call will try again.
        /// </summary>
        private static IntPtr _nativeLibraryHandle = IntPtr.Zero;

        // 保持委托引用，防止被 GC 回收
        private static LogCallbackFunc? logCallback;
        private static WindowChangeCallbackFunc? windowChangeCallback;
        private static MonitorChangeCallbackFunc? monitorChangeCallback;
        private static MonitorAttrChangeCallbackFunc? monitorAttrChangeCallback;
        /// <summary>
        /// Separate from lockObject so that cache lookups never wait behind a slow native VCP call.
        /// </summary>
        private static readonly object _resolutionCacheLock = new();
        /// <summary>
        /// Keyed case-insensitively, so "DISPLAY1" and "display1" share one entry; values are
        /// copied on both store and read, so callers cannot change the cached array.
        /// </summary>
        private static readonly Dictionary<string, string[]> _resolutionCache = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Written only inside _initLock and only after HkcMonitorInit and callback registration
        /// both succeed; EnsureInitialized reads it without the lock as a fast path.
        /// </summary>
        private static bool _initialized = false;
        private static readonly object _initLock = new();
        /// <summary>
        /// Serialises many of the native VCP and list calls so that only one of those wrapper
        /// requests reaches the library at a time; GetVcpValue holds it across its retry sleeps, so
        /// other locked wrappers wait that long too.
        /// </summary>
        private static object lockObject = new();

        // 回调委托
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void LogCallbackFunc(IntPtr msg);

        /// <summary>
        /// Receives two UTF-8 string pointers; the managed handler decodes both, raises
        /// OnWindowChanged, then frees each pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void WindowChangeCallbackFunc(IntPtr titleName, IntPtr winInfo);

        /// <summary>
        /// Carries a bare integer that is forwarded unchanged to OnMonitorChanged, with nothing to
        /// free.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void MonitorChangeCallbackFunc(int flag);

        /// <summary>
        /// monitorId is a UTF-8 pointer that the handler frees after decoding; width, height and
        /// refresh rate arrive as plain ints.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void MonitorAttrChangeCallbackFunc(IntPtr monitorId, int width, int height, int refreshRate);

        // 事件
        public static event Action<string>? OnLog;
        /// <summary>
        /// Each event is raised synchronously inside the native callback, so handlers run on
        /// whatever thread the native library calls back on and delay its return until they finish.
        /// </summary>
        public static event Action<string, string>? OnWindowChanged;
        public static event Action<int>? OnMonitorChanged;
        public static event Action<string, int, int, int>? OnMonitorAttrChanged;

        #region P/Invoke 声明

        // 设置回调函数
        [DllImport(DllName, CallingConvention = SdkCallbackCallingConvention)]
        public static extern void HkcMonitoSetLogCallback(LogCallbackFunc callback);
        /// <summary>
        /// Each setter stores one delegate in the native library; RegisterCallbacks passes the
        /// static fields so the delegates outlive the call.
        /// </summary>
        [DllImport(DllName, CallingConvention = SdkCallbackCallingConvention)]
        public static extern void HkcMonitoSetWindowChangeCallback(WindowChangeCallbackFunc callback);
        [DllImport(DllName, CallingConvention = SdkCallbackCallingConvention)]
        public static extern void HkcMonitoSetMonitorChangeCallback(MonitorChangeCallbackFunc callback);
        [DllImport(DllName, CallingConvention = SdkCallbackCallingConvention)]
        public static extern void HkcMonitoSetMonitorAttrChangeCallback(MonitorAttrChangeCallbackFunc callback);


        /// <summary>
        /// Imports without an explicit convention use the DllImport default, and bool results are
        /// marshalled as 4-byte Win32 BOOL values.
        /// </summary>
        [DllImport(DllName)]
        public static extern bool HkcMonitorInit();
        [DllImport(DllName)]
        public static extern bool HkcMonitorHasDriver();
        /// <summary>
        /// Returns a UTF-8 JSON string pointer that GetMonitors decodes and then releases through
        /// HkcMonitorFreeString.
        /// </summary>
        [DllImport(DllName)]
        public static extern IntPtr HkcMonitorGetMonitors();
        /// <summary>
        /// CharSet.Unicode marshals every string argument as UTF-16, while string results are read
        /// back as UTF-8 by PtrToStringUTF8.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr HkcMonitorGetAblitiy(string monitorId);


        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr HkcMonitorGetWinAblitiy(string monitorId);

        /// <summary>
        /// Returns a raw int; the VCP read wrappers treat 0xFFFF, -1 and 2809 as failed reads.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int HkcMonitorGetVcpValue(string monitorId, int code);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int HkcMonitorGetWinVcpValue(string monitorId, int code);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int HkcMonitorGetWmiBrightness(string monitorId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr HkcMonitorGetVcpStringValue(string monitorId, int code);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetVcpValue(string monitorId, int code, int val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetWinVcpValue(string monitorId, int code, int val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetWmiBrightness(string monitorId, int val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetVCPStringValue(string monitorId, int code, string val);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr HkcMonitorGetDisplayResolutions(string monitorId);

        /// <summary>
        /// Returns an int status code, and SetResolution counts only 0 as success.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int HkcMonitorSetDisplayResolution(string monitorId, string resolution);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorScreenRotation(string monitorId, int rotation);
        [DllImport(DllName)]
        public static extern IntPtr HkcMonitorGetWinList();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void HkcMonitorSetWinConfig(string winName, string strParam);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr HkcMonitorGetWinConfig(string winName);

        [DllImport(DllName)]
        public static extern void HkcMonitorSetWinHook();

        [DllImport(DllName)]
        public static extern void HkcMonitorUnsetWinHook();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetUseICCProfile(string monitorId, int flag);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorUseICCProfile(string monitorId, string iccFile);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetMainMonitor(string monitorId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr HkcMonitorGetScreenAndWinInfo(string monitorId);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorSetWinPosAndSize(int x, int y, int w, int h, int ihwnd);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool HkcMonitorEnableHDR(string monitorId, bool enable);
  
        [DllImport(DllName)]
        public static extern IntPtr HkcMonitorGetMonitorsEDIDInfo();

        /// <summary>
        /// Releases strings that the library allocated; it is called once per decoded pointer in
        /// the callbacks, in PtrToStringAndFree and in GetVcpCapStatus.
        /// </summary>
        [DllImport(DllName)]
        public static extern void HkcMonitorFreeString(IntPtr str);

        #endregion

        #region 方法封装

        /// <summary>
        /// Used to preload the library by full path; it returns IntPtr.Zero when the file cannot be
        /// loaded.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Runs once before the first member of the class is used, so on Windows the module is
        /// already in the process when the first DllImport binds by name; on other platforms
        /// nothing is preloaded here.
        /// </summary>
        static GartetroSdk()
        {
            // 设置 DLL 解析器（net48 无 NativeLibrary：Windows 上先按解析出的完整路径加载，之后的 DllImport 用同一模块；Mono 下找程序旁的 libgartetro_sdk.so）
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) ResolveDllImport(DllName, typeof(GartetroSdk).Assembly, null);
        }

        // 自定义 DLL 解析方法
        private static IntPtr ResolveDllImport(string libraryName, System.Reflection.Assembly assembly, DllImportSearchPath? searchPath)
        {
            // Requests for any other library name get IntPtr.Zero, leaving them to the default
            // search.
            if (!string.Equals(libraryName, DllName, StringComparison.OrdinalIgnoreCase))
            {
                return IntPtr.Zero;
            }

            lock (_nativeLibraryLock)
            {
                // Repeat calls return the cached handle instead of calling LoadLibrary again.
                if (_nativeLibraryHandle != IntPtr.Zero)
                {
                    return _nativeLibraryHandle;
                }

                // The path is derived from the application base directory, so the library is
                // looked up beside the application and not only on the system search path.
                var dllPath = NativeRuntimePathResolver.ResolveGartetroSdkPath(AppContext.BaseDirectory);
                _nativeLibraryHandle = LoadLibrary(dllPath);
                // Logs the process bitness with the path, because a 32-bit process cannot load a
                // 64-bit library and the reverse also fails.
                LogHelper.Info($"load sdk dll: {dllPath}，ProcessArch: {(Environment.Is64BitProcess ? "x64" : "x86")}");
                return _nativeLibraryHandle;
            }
        }

        /// <summary>
        /// Double-checked under _initLock; a false result from HkcMonitorInit throws before
        /// _initialized is set, so a later call retries the whole sequence.
        /// </summary>
        public static void InitSdk()
        {
            lock (_initLock)
            {
                if (_initialized) return;

                if (!HkcMonitorInit())
                    throw new Exception("HkcMonitorInit 失败");

                // Callbacks are registered only after the native library reports that it
                // initialised, and _initialized is set only after both steps complete.
                RegisterCallbacks();
                _initialized = true;
                LogHelper.Info("HkcSdk 初始化成功");
            }
        }

        /// <summary>
        /// Lets wrappers call InitSdk lazily; the unlocked read can at worst send a caller into
        /// InitSdk, which checks the flag again under the lock.
        /// </summary>
        private static void EnsureInitialized()
        {
            // 兼容散落调用：没有统一 init 时也保证按需初始化。
            if (_initialized) return;
            InitSdk();
        }

        /// <summary>
        /// Public and callable without InitSdk; the logCallback check makes every later call a
        /// no-op, even if the earlier native registration calls threw.
        /// </summary>
        public static void RegisterCallbacks()
        {
            if (logCallback != null) return; // 避免重复注册

            // Assigning to static fields keeps each delegate reachable for the lifetime of the
            // process, so the native pointer handed over below stays valid.
            logCallback = (IntPtr msg) =>
            {
                // The log string is decoded before OnLog runs and freed only after all handlers
                // return, so handlers can rely on the text but must not keep the pointer.
                var str = PtrToStringUTF8(msg);
                OnLog?.Invoke(str);
                HkcMonitorFreeString(msg);
            };

            windowChangeCallback = (titleName, winInfo) =>
            {
                var title = PtrToStringUTF8(titleName);
                var info = PtrToStringUTF8(winInfo);
                OnWindowChanged?.Invoke(title, info);
                // Both pointers are freed only after OnWindowChanged returns, in the same order
                // they were decoded.
                HkcMonitorFreeString(titleName);
                HkcMonitorFreeString(winInfo);
            };

            monitorChangeCallback = (flag) =>
            {
                OnMonitorChanged?.Invoke(flag);
            };

            monitorAttrChangeCallback = (monitorId, w, h, hz) =>
            {
                // The monitor id is decoded to a managed string first, so handlers receive a copy
                // that remains valid after the free below.
                string info = PtrToStringUTF8(monitorId);
                OnMonitorAttrChanged?.Invoke(info, w, h, hz);
                HkcMonitorFreeString(monitorId);
            };

            // 注册到 SDK
            HkcMonitoSetLogCallback(logCallback);
            HkcMonitoSetWindowChangeCallback(windowChangeCallback);
            HkcMonitoSetMonitorChangeCallback(monitorChangeCallback);
            HkcMonitoSetMonitorAttrChangeCallback(monitorAttrChangeCallback);
        }

        // net48 无 Marshal.PtrToStringUTF8：读到结尾的 0，按 UTF-8 解码
        private static string? PtrToStringUTF8(IntPtr ptr)
        {
            // A null pointer yields null rather than an empty string; otherwise bytes are counted
            // up to the first zero byte, so "ab\0" gives len 2 and the string "ab".
            if (ptr == IntPtr.Zero) return null;
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            var bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        // 安全释放方法
        private static string? PtrToStringAndFree(IntPtr ptr)
        {
            // Treats both zero and -1 as invalid handles, logs the current stack and returns null
            // without calling HkcMonitorFreeString.
            if (ptr == IntPtr.Zero || ptr == new IntPtr(-1))
            {
                LogHelper.Info("PtrToStringAndFree 调用堆栈：" + Environment.StackTrace);

                LogHelper.Warn($"PtrToStringAndFree 收到非法指针: 0x{ptr.ToInt64():X}");
                return null;
            }
            try
            {
                // Decoding happens before the free, so if decoding throws, the catch returns null
                // and the pointer is not released.
                var str = PtrToStringUTF8(ptr);
                HkcMonitorFreeString(ptr);

                LogHelper.Info("从 SDK 获取字符串: " + str);

                return str;
            }
            catch (Exception ex)
            {
                LogHelper.Info("PtrToStringAndFree 调用堆栈异常：" + Environment.StackTrace);

                LogHelper.Error("PtrToStringAndFree 异常：" + ex);
                return null;
            }
        }

        #region C# 封装方法，返回对象或简单类型

        // 获取显示器列表
        public static MonitorInfo[] GetMonitors()
        {
            // The native call and the free run under lockObject; logging and JSON parsing happen
            // after the lock is released.
            EnsureInitialized();
            string result;
            lock (lockObject)
            {
                result = PtrToStringAndFree(HkcMonitorGetMonitors());
            }

            LogHelper.Info("获取显示器列表 JSON: " + result);

            // A null or empty result becomes an empty array, so callers can iterate without a null
            // check; malformed JSON still throws from JsonConvert.
            return string.IsNullOrEmpty(result)
                ? Array.Empty<MonitorInfo>()
                : JsonConvert.DeserializeObject<MonitorInfo[]>(result);
        }

        // 获取显示器名称列表
        public static MonitorNameInfo[] GetMonitorNames()
        {
            // A zero or -1 pointer becomes null, and the null then becomes an empty array below.
            EnsureInitialized();
            string? str;
            lock (lockObject)
            {
                var ptr = HkcMonitorGetMonitorsEDIDInfo();
                str = (ptr == IntPtr.Zero || ptr == new IntPtr(-1))
                    ? null
                    : PtrToStringUTF8(ptr);
            }

          LogHelper.Info($"monitors edid info: {str}");

            return string.IsNullOrEmpty(str)
                ? Array.Empty<MonitorNameInfo>()
                : JsonConvert.DeserializeObject<MonitorNameInfo[]>(str);
        }

        // 获取显示器能力
        public static string GetMonitorAbility(string monitorId)
        {
            // The protocol that answers is stored in AppState.IsPublic, which steers later reads
            // and writes. ForceProtocol 2 skips the private loop and goes straight to the public
            // one, while any other non-zero value tries private first, taking up to 10 attempts
            // with 300 ms pauses (about 3 s) before falling through.
            EnsureInitialized();
            // 强制协议（ForceProtocol 非 0）：非 2 时先试私有协议，读不到再试公用协议，各试 10 次
            int forceProtocol = AppState.ForceProtocol;
            bool hasForce = forceProtocol != 0;
            bool usePrivateFirst = forceProtocol != 2; // 2 = 强制公用

            LogHelper.Info($"[GetMonitorAbility] 开始获取显示器能力，" +
                $"ForceProtocol={forceProtocol}，hasForce={hasForce}，usePrivateFirst={usePrivateFirst}");

            if (hasForce)
            {
                // 强制私有（默认）
                if (usePrivateFirst)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        string r = PtrToStringAndFree(HkcMonitorGetAblitiy(monitorId));
                        LogHelper.Info($"[私有协议强制] 第{i + 1}次尝试: {(string.IsNullOrEmpty(r) ? "失败" : "成功")}");
                        if (!string.IsNullOrEmpty(r))
                        {
                            // Records the private family as working, so later VCP reads and writes
                            // call the non-Win functions.
                            AppState.IsPublic = false;
                            return r;
                        }
                        Thread.Sleep(300);
                    }
                    LogHelper.Warn($"[私有协议强制] 读取失败，已重试{10}次，切换公用协议");
                }
                // 强制公有
                for (int i = 0; i < 10; i++)
                {
                    // The first public read is discarded; the attempt only counts the second read,
                    // made after writing 1 to code 0x51.
                    PtrToStringAndFree(HkcMonitorGetWinAblitiy(monitorId));
                    Thread.Sleep(150);
                    HkcMonitorSetWinVcpValue(monitorId, 0x51, 1);
                    string r = PtrToStringAndFree(HkcMonitorGetWinAblitiy(monitorId));
                    LogHelper.Info($"[公用协议强制] 第{i + 1}次尝试: {(string.IsNullOrEmpty(r) ? "失败" : "成功")}");
                    if (!string.IsNullOrEmpty(r))
                    {
                        AppState.IsPublic = true;
                        return r;
                    }
                    // Each failed public attempt takes roughly 450 ms in sleeps alone, so ten
                    // failures add about 4.5 s more.
                    Thread.Sleep(300);
                }
                LogHelper.Error($"[GetMonitorAbility] 强制协议({forceProtocol})读取失败，已重试{10}次");
                // When all attempts fail in forced mode, AppState.IsPublic keeps its previous
                // value and the caller receives null.
                return null;
            }
            // 自动（ForceProtocol 为 0）：先读私有协议，读不到再用公用协议
            var result = PtrToStringAndFree(HkcMonitorGetAblitiy(monitorId));
            LogHelper.Info("获取显示器能力: " + result);
            if (string.IsNullOrEmpty(result))
            {
                LogHelper.Info("私有协议没有获取到，采用公用协议");
                PtrToStringAndFree(HkcMonitorGetWinAblitiy(monitorId));
                Thread.Sleep(150);
                HkcMonitorSetWinVcpValue(monitorId, 0x51, 1);
                result = PtrToStringAndFree(HkcMonitorGetWinAblitiy(monitorId));
                LogHelper.Info("发送指令后通过PtrToStringAndFree解析显示器能力: " + result);
                // Set to true even when the public fallback also returns nothing, so a failed auto
                // probe still switches later calls to the public family.
                AppState.IsPublic = true;
            }
            else
            {
                AppState.IsPublic = false;
            }
            return result;
        }
        /// <summary>
        /// Reads only the public-family capability string and leaves AppState.IsPublic untouched.
        /// </summary>
        public static string GetMonitorWinAbility(string monitorId)
        {
            EnsureInitialized();
            var result = PtrToStringAndFree(HkcMonitorGetWinAblitiy(monitorId));
            LogHelper.Info("获取显示器 Windows API 能力: " + result);
            return result;
        }
        /// <summary>
        /// Makes a single read with no validity filtering, so raw failure values such as 0xFFFF or
        /// -1 go straight back to the caller.
        /// </summary>
        public static int GetVcpValueBack(string monitorId, int code)
        {
            EnsureInitialized();
            lock (lockObject)
            {
                int value;
                string interfaceType;
                // 显式类型判断公用 / 普通接口
                if (!AppState.IsPublic)
                {
                    value = HkcMonitorGetVcpValue(monitorId, code);
                    interfaceType = "普通接口";
                }
                else
                {
                    value = HkcMonitorGetWinVcpValue(monitorId, code);
                    interfaceType = "公用接口";
                }

                LogHelper.Info(
                    $"获取显示器 VCP 数值[{interfaceType}] - " +
                    $"MonitorId: {monitorId}, " +
                    $"Code: 0x{code:X} ({code}), " +
                    $"Value: 0x{value:X} ({value})"
                );

                return value;
            }
        }

        /// <summary>
        /// Makes one attempt when AppState.Isspecial is false; otherwise it makes three attempts
        /// with a 150 ms sleep before each, including the first. A read is accepted when it is not
        /// 0xFFFF, -1 or 2809 and is at most 500, so 600 is rejected and other negatives such as -5
        /// are accepted. After all attempts fail it returns -1.
        /// </summary>
        public static int GetVcpValue(string monitorId, int code)
        {
            EnsureInitialized();
            lock (lockObject)
            {
                int value = -1;

                int retryCount = AppState.Isspecial ? 3 : 1;
                int delay = AppState.Isspecial ? 150 : 0;

                for (int i = 0; i < retryCount; i++)
                {
                    Thread.Sleep(delay);

                    if (!AppState.IsPublic)
                    {
                        value = HkcMonitorGetVcpValue(monitorId, code);
                    }
                    else
                    {
                        value = HkcMonitorGetWinVcpValue(monitorId, code);
                    }

                    LogHelper.Info(
                        $"[VCP读取] 第{i + 1}次 - " +
                        $"MonitorId:{monitorId}, Code:0x{code:X}, Value:0x{value:X}({value})"
                    );

                    // 有效值判断（根据项目常见无效值兜底）
                    if (value != 0xFFFF && value != -1 && value != 2809 && value <= 500)
                    {
                        return value;
                    }

                    LogHelper.Warn(
                        $"[VCP异常] 第{i + 1}次 Code:0x{code:X}, Value:{value}"
                    );
                }

                LogHelper.Error(
                    $"[VCP读取失败] Code:0x{code:X}, 最终值:{value}"
                );

                return -1;
            }
        }

        /// <summary>
        /// Tries the preferred family first and then the other, or private then public when no
        /// preference is given. The lock is held per read and not across both, and usedPublic
        /// reports the family that produced the accepted value.
        /// </summary>
        public static int GetVcpValueForProbe(string monitorId, int code, bool? preferredPublic, out bool usedPublic)
        {
            EnsureInitialized();

            var protocols = preferredPublic.HasValue
                ? new[] { preferredPublic.Value, !preferredPublic.Value }
                : new[] { false, true };

            foreach (var isPublic in protocols)
            {
                int value;
                lock (lockObject)
                {
                    value = isPublic
                        ? HkcMonitorGetWinVcpValue(monitorId, code)
                        : HkcMonitorGetVcpValue(monitorId, code);
                }

                LogHelper.Info($"[VCP探测] MonitorId:{monitorId}, Code:0x{code:X}, Protocol={(isPublic ? "公有" : "私有")}, Value:0x{value:X}({value})");

                if (value != 0xFFFF && value != -1 && value != 2809 && value <= 500)
                {
                    usedPublic = isPublic;
                    return value;
                }
            }

            // On failure usedPublic falls back to the preference, or to false, so it shows where
            // the caller should look next rather than what answered.
            usedPublic = preferredPublic ?? false;
            return -1;
        }

        /// <summary>
        /// Same two-family order as GetVcpValueForProbe, but it accepts any value in the inclusive
        /// range min..max; for example, min 0 and max 100 accept 100 and reject 101.
        /// </summary>
        public static int GetVcpValueInRangeForProbe(string monitorId, int code, int min, int max, bool? preferredPublic, out bool usedPublic)
        {
            EnsureInitialized();

            var protocols = preferredPublic.HasValue
                ? new[] { preferredPublic.Value, !preferredPublic.Value }
                : new[] { false, true };

            foreach (var isPublic in protocols)
            {
                int value;
                lock (lockObject)
                {
                    value = isPublic
                        ? HkcMonitorGetWinVcpValue(monitorId, code)
                        : HkcMonitorGetVcpValue(monitorId, code);
                }

                LogHelper.Info($"[VCP范围探测] MonitorId:{monitorId}, Code:0x{code:X}, Protocol={(isPublic ? "公有" : "私有")}, Value:0x{value:X}({value}), Range:{min}-{max}");

                if (value >= min && value <= max)
                {
                    usedPublic = isPublic;
                    return value;
                }
            }

            usedPublic = preferredPublic ?? false;
            return -1;
        }

        /// <summary>
        /// Differs from GetVcpValue in three ways: it has no upper bound of 500, it sleeps only
        /// between attempts, and on failure it returns the last raw value instead of -1. With retry
        /// 3 and delayMs 100, a monitor that keeps answering 0xFFFF costs about 200 ms and returns
        /// 0xFFFF.
        /// </summary>
        public static int GetVcpValue2(string monitorId, int code,
            int retry = 3,
            int delayMs = 100,
            bool ignoreFirst = false)
        {
            int value = -1;
            bool isPublic = AppState.IsPublic;

            LogHelper.Info($"[VCP入口] monitorId:{monitorId}, code:0x{code:X}, retry:{retry}, ignoreFirst:{ignoreFirst}");

            for (int i = 0; i < retry; i++)
            {
                lock (lockObject)
                {
                    // Reads AppState.IsPublic on every attempt, so a protocol switch made by
                    // another thread during the retries takes effect on the next attempt.
                    if (!AppState.IsPublic)
                    {
                        value = HkcMonitorGetVcpValue(monitorId, code);
                    }
                    else
                    {
                        value = HkcMonitorGetWinVcpValue(monitorId, code);
                    }
                }
                LogHelper.Info($"[VCP获取] 第{i + 1}次 - Code:0x{code:X}, Value:0x{value:X}");

                // 成功
                if (value != 0xFFFF && value != -1 && value != 2809)
                {
                    return value;
                }

                // 延迟
                if (i < retry - 1)
                {
                    Thread.Sleep(delayMs);
                }
            }

            LogHelper.Warn($"[VCP失败] Code:0x{code:X}, 最终Value:0x{value:X}");

            return value;
        }

        /// <summary>
        /// Returns the decoded screen and window info string, or null when the pointer is invalid.
        /// </summary>
        public static string GetWindow(string monitorId)
        {
            var result = PtrToStringAndFree(HkcMonitorGetScreenAndWinInfo(monitorId));
            LogHelper.Info("获取显示器窗口信息 - MonitorId: " + monitorId + ", Info: " + result);
            return result;
        }

        // 设置 VCP 数值
        public static bool SetVcpValue(string monitorId, int code, int value)
        {
            // Holds lockObject for the whole write, so it waits behind any locked read in
            // progress, including a retrying GetVcpValue.
            lock (lockObject)
            {
                bool result;
                string interfaceType;


                if (!AppState.IsPublic)
                {

                    interfaceType = "普通接口";
                    // For code 0x98 on the private family, 0 and -1..-10 become 128..138 (128 plus
                    // the absolute value, so -3 becomes 131), 1..10 pass unchanged, and anything
                    // else passes through; the public family always receives the caller's value.
                    if (code == 0x98)
                    {
                        value = value switch
                        {
                            0 => 128,
                            -1 => 129,
                            -2 => 130,
                            -3 => 131,
                            -4 => 132,
                            -5 => 133,
                            -6 => 134,
                            -7 => 135,
                            -8 => 136,
                            -9 => 137,
                            -10 => 138,
                            1 => 1,
                            2 => 2,
                            3 => 3,
                            4 => 4,
                            5 => 5,
                            6 => 6,
                            7 => 7, 
                            8 => 8,
                            9 => 9,
                            10 => 10,
                            _ => value
                        };
                    }

                    result = HkcMonitorSetVcpValue(monitorId, code, value);
                }
                else
                {

                    interfaceType = "公用接口";
                    result = HkcMonitorSetWinVcpValue(monitorId, code, value);
                }

                // The logged Value is the mapped one, so for code 0x98 on the private family the
                // log shows 131 when the caller passed -3.
                LogHelper.Info(
                    $"设置显示器 VCP 数值[{interfaceType}] - " +
                    $"MonitorId: {monitorId}, " +
                    $"Code: 0x{code:X} ({code}), " +
                    $"Value: 0x{value:X} ({value}), " +
                    $"Result: {result}"
                );

                return result;
            }
        }

        /// <summary>
        /// Applies the same 0x98 mapping as SetVcpValue but takes no lock on lockObject, so it can
        /// overlap native calls from the locked wrappers.
        /// </summary>
        public static async Task<bool> SetVcpValueAsync(string monitorId, int code, int value)
        {
            bool result;
            string interfaceType;

            if (!AppState.IsPublic && code == 0x98)
            {
                value = value switch
                {
                    0 => 128,
                    -1 => 129,
                    -2 => 130,
                    -3 => 131,
                    -4 => 132,
                    -5 => 133,
                    -6 => 134,
                    -7 => 135,
                    -8 => 136,
                    -9 => 137,
                    -10 => 138,
                    1 => 1,
                    2 => 2,
                    3 => 3,
                    4 => 4,
                    5 => 5,
                    6 => 6,
                    7 => 7,
                    8 => 8,
                    9 => 9,
                    10 => 10,
                    _ => value
                };
            }

            if (!AppState.IsPublic)
            {
                interfaceType = "普通接口";
                result = HkcMonitorSetVcpValue(monitorId, code, value);
            }
            else
            {
                interfaceType = "公用接口";
                result = HkcMonitorSetWinVcpValue(monitorId, code, value);
            }

            LogHelper.Info(
                $"设置显示器 VCP 数值[{interfaceType}] - " +
                $"MonitorId: {monitorId}, " +
                $"Code: 0x{code:X} ({code}), " +
                $"Value: 0x{value:X} ({value}), " +
                $"Result: {result}"
            );

            return result; // 完全同步：方法内没有 await
        }
        /// <summary>
        /// GetGammaCommand runs before any write, so an unsupported gamma throws and nothing is
        /// sent to the monitor.
        /// </summary>
        public static bool SetGamma(string monitorId, double value)
        {

            return SetVcpValue(monitorId, 35, GetGammaCommand(value));

        }
        /// <summary>
        /// Uses exact double equality, so only the literal values listed match; 2.2 gives 5, while
        /// a computed 2.2000000001 or 2.1 throws ArgumentException.
        /// </summary>
        public static int GetGammaCommand(double gamma)
        {
            switch (gamma)
            {
                case 1.0:
                    return 1;
                case 1.8:
                    return 3;
                case 2.0:
                    return 4;
                case 2.2:
                    return 5;
                case 2.4:
                    return 6;
                case 2.6:
                    return 7;
                default:
                    throw new ArgumentException($"不支持的伽马值: {gamma}");
            }
        }
        /// <summary>
        /// An empty string returns false without any write. Any other value is parsed
        /// case-insensitively into ResponseTimeStatus, and an unknown name throws.
        /// </summary>
        public static bool SetResponseTime(string monitorId, string value)
        {

            if (value != "")
            {
                PublicEnum.ResponseTimeStatus result = (PublicEnum.ResponseTimeStatus)Enum.Parse(typeof(PublicEnum.ResponseTimeStatus), value, true);
                // The custom case reads the current value of code 30 and requires 0..30. A failed
                // read returns -1 and therefore throws ArgumentOutOfRangeException. Otherwise it
                // writes 5 to code 28 and then writes the value it read back to code 30.
                if (result.ToString() == "自定义")
                {
                    var realValue = GetVcpValue(monitorId, 30);   // 自定义时间保持显示器上的值
                    if (realValue < 0 || realValue > 30)
                    {
                        throw new ArgumentOutOfRangeException(nameof(value));
                    }
                    SetVcpValue(monitorId, 28, 5);
                    return SetVcpValue(monitorId, 30, realValue);
                }
                // Non-custom members write their numeric enum value to code 28; only the result of
                // that write is returned.
                return SetVcpValue(monitorId, 28, (int)result);
            }
            return false;

        }
        /// <summary>
        /// Unlike SetResponseTime, an empty value returns true without writing, and an unknown name
        /// throws from Enum.Parse.
        /// </summary>
        public static bool SetHDRModel(string monitorId, string value)
        {
            if (value != "")
            {
                PublicEnum.HDRModelEnum result = (PublicEnum.HDRModelEnum)Enum.Parse(typeof(PublicEnum.HDRModelEnum), value, true);
                return SetVcpValue(monitorId, 33, (int)result);
            }
            return true;
        }
        /// <summary>
        /// Same pattern as SetHDRModel: empty means success with no write, and otherwise the
        /// DICStatus numeric value goes to code 29.
        /// </summary>
        public static bool SetDICModel(string monitorId, string value)
        {
            if (value != "")
            {
                PublicEnum.DICStatus result = (PublicEnum.DICStatus)Enum.Parse(typeof(PublicEnum.DICStatus), value, true);
                return SetVcpValue(monitorId, 29, (int)result);
            }
            return true;
        }
        /// <summary>
        /// Any name not listed, including null, writes 0 to code 20 instead of throwing.
        /// </summary>
        public static bool SettColorModel(string monitorId, string modelName)
        {
            int iValue = 0;
            switch (modelName)
            {
                case "标准":
                    iValue = 11;
                    break;
                case "暖色":
                    iValue = 5;
                    break;
                case "冷色":
                    iValue = 8;
                    break;
                case "冷白色":
                    iValue = 1;
                    break;
                case "自定义":
                    iValue = 12;
                    break;
                default:
                    iValue = 0;
                    break;

            }
            return SetVcpValue(monitorId, 20, iValue);
        }

        /// <summary>
        /// Follows the toggle convention used by the following enable methods: 0x01 to turn on,
        /// 0x02 to turn off.
        /// </summary>
        public static bool FreeSyncEnabled(string monitorId, bool enable)
        {
            if (enable)
            {

                return SetVcpValue(monitorId, 253, 0x01);

            }
            return SetVcpValue(monitorId, 253, 0x02);
        }
        public static bool DoubleModelEnabled(string monitorId, bool enable)
        {
            if (enable)
            {

                return SetVcpValue(monitorId, (int)VCPCodes.DualModeDisplay, 0x01);

            }
            return SetVcpValue(monitorId, (int)VCPCodes.DualModeDisplay, 0x02);
        }
        public static bool AntiFlickerEnabled(string monitorId, bool enable)
        {
            if (enable)
            {
                return SetVcpValue(monitorId, 31, 0x01);
            }
            return SetVcpValue(monitorId, 31, 0x02);
        }
        public static bool SetAntiFlickerModel(string monitorId, string modelName)
        {

            int iValue = 0;
            switch (modelName)
            {
                case "蚂蚁破闪":
                    iValue = 1;
                    break;
                case "闪灭速晰":
                    iValue = 1;
                    break;
                case "闪光早醒":
                    iValue = 1;
                    break;

            }
            return SetVcpValue(monitorId, 84, iValue);
        }
      
        /// <summary>
        /// The result is -1 both when VCPUtil supplies no code and when GetVcpValue rejects the
        /// read, so callers cannot tell those cases apart.
        /// </summary>
        public static int GetOverclock(string monitorId)
        {
            int code = VCPUtil.GetOverclockVcpCode();
            if (code != -1)
            {
                return GetVcpValue(monitorId, code);
            }

            return -1;
        }

        /// <summary>
        /// When no overclock code is available it returns false without writing; otherwise it uses
        /// the 1/2 on/off values.
        /// </summary>
        public static bool OverclockEnabled(string monitorId, bool enable)
        {
            int code = VCPUtil.GetOverclockVcpCode();
            if (code == -1)
                return false;
            if (enable)
            {
                return SetVcpValue(monitorId, code, 1);
            }
            return SetVcpValue(monitorId, code, 2);
        }
        public static int GetLocalDimming(string monitorId)
        {
            return GetVcpValue(monitorId, 88);
        }
        /// <summary>
        /// Unlisted names write 0 to code 89 rather than throwing.
        /// </summary>
        public static bool SetLocalDimming(string monitorId, string model)
        {
            int imodel = 0;
            switch (model)
            {
                case "高":
                    imodel = 1;
                    break;
                case "中":
                    imodel = 2;
                    break;
                case "低":
                    imodel = 3;
                    break;
                case "关闭":
                    imodel = 4;
                    break;
                default:
                    imodel = 0;
                    break;

            }
            return SetVcpValue(monitorId, 89, imodel);
        }
        /// <summary>
        /// Goes through GetVcpValue, so values above 500 or equal to 0xFFFF, -1 or 2809 come back
        /// as -1.
        /// </summary>
        public static int GetRefreshRate(string monitorId)
        {
            return GetVcpValue(monitorId, (int)VCPCodes.RealTimeRefreshRate);
        }
        public static bool RefreshRateEnabled(string monitorId, bool enable)
        {
            if (enable)
            {
                return SetVcpValue(monitorId, (int)VCPCodes.RealTimeRefreshRate, 0x01);
            }
            return SetVcpValue(monitorId, (int)VCPCodes.RealTimeRefreshRate, 0x02);
        }
        public static int GetTimer(string monitorId)
        {
            return GetVcpValue(monitorId, 52);
        }
        /// <summary>
        /// Has no empty-string guard, so an empty or unknown value throws from Enum.Parse before
        /// any write.
        /// </summary>
        public static bool SetTimer(string monitorId, string value)
        {
            PublicEnum.TimeIntervalEnum result = (PublicEnum.TimeIntervalEnum)Enum.Parse(typeof(PublicEnum.TimeIntervalEnum), value, true);
            return SetVcpValue(monitorId, 52, (int)result);
        }
        /// <summary>
        /// Same parse-then-write flow as SetTimer, targeting code 53 with the StopWatchEnum numeric
        /// value.
        /// </summary>
        public static bool SetStopWatch(string monitorId, string value)
        {
            PublicEnum.StopWatchEnum result = (PublicEnum.StopWatchEnum)Enum.Parse(typeof(PublicEnum.StopWatchEnum), value, true);
            return SetVcpValue(monitorId, 53, (int)result);
        }
        public static bool JuJiEnabled(string monitorId, bool enable)
        {
            if (enable)
            {
                return SetVcpValue(monitorId, 58, 0x01);
            }
            return SetVcpValue(monitorId, 58, 0x02);
        }
        public static int GetJuJiSize(string monitorId)
        {
            return GetVcpValue(monitorId, 59);
        }
        /// <summary>
        /// The string-to-number translation lives in the mapping helper; this method only forwards
        /// the number to code 59.
        /// </summary>
        public static bool SetJuJiSize(string monitorId, string value)
        {
            int iValue = Tools.JuJiSizeMappingHelper.GetValue(value);
            return SetVcpValue(monitorId, 59, iValue);
        }
        public static int GetJuJiMultiplier(string monitorId)
        {
            return GetVcpValue(monitorId, 60);
        }
        public static bool SetJuJiMultiplier(string monitorId, string value)
        {
            int iValue = Tools.JuJiMultiplierMappingHelper.GetValue(value);
            return SetVcpValue(monitorId, 60, iValue);
        }
        public static int GetJuJiLocation(string monitorId)
        {
            return GetVcpValue(monitorId, 149);
        }
        public static bool SetJuJiLocation(string monitorId, string value)
        {
            int iValue = Tools.JuJiLocationMappingHelper.GetValue(value);
            return SetVcpValue(monitorId, 149, iValue);
        }
        // 获取 VCP 字符串值
        public static string GetVcpStringValue(string monitorId, int code)
        {
            // On the public family it returns the integer read formatted as a decimal string, so
            // 50 becomes "50" and a failed read becomes "-1". On the private family it returns the
            // decoded native string, or null for an invalid pointer.
            lock (lockObject)
            {

                if (AppState.IsPublic)
                {
                    var publicResult = HkcMonitorGetWinVcpValue(monitorId, code).ToString();
                    LogHelper.Info($"Public VCP value: {publicResult} for monitor {monitorId}, code {code}");
                    return publicResult;
                }
                else
                {
                    var privateResult = PtrToStringAndFree(HkcMonitorGetVcpStringValue(monitorId, code));
                    LogHelper.Info($"Private VCP value: {privateResult} for monitor {monitorId}, code {code}");
                    return privateResult;
                }

            }


        }

        // 写入 VCP 字符串值
        public static bool SetVcpStringValue(string monitorId, int code, string value)
        {
            // Always calls the string setter, whatever AppState.IsPublic says, and takes no lock
            // on lockObject.
            LogHelper.Info($"写入字符串: {value} for monitor {monitorId}, code {code}");
            // 调用 SDK 接口写入字符串
            return HkcMonitorSetVCPStringValue(monitorId, code, value);
        }
    

        // 获取 WMI 亮度
        public static int GetWmiBrightness(string monitorId)
        {
            // Passes straight to the native WMI call, with no lock, no initialization check and no
            // validity filtering.
            return HkcMonitorGetWmiBrightness(monitorId);
        }

        // 设置 WMI 亮度
        public static bool SetWmiBrightness(string monitorId, int value)
        {
            return HkcMonitorSetWmiBrightness(monitorId, value);
        }

        /// <summary>
        /// A blank id returns an empty array without a native call. A cache hit returns a copy. On
        /// a miss the native query runs outside the cache lock, so two concurrent misses for the
        /// same id can both query the library, and the later store wins.
        /// </summary>
        public static string[] GetResolutions(string monitorId)
        {
            if (string.IsNullOrWhiteSpace(monitorId))
            {
                return Array.Empty<string>();
            }

            lock (_resolutionCacheLock)
            {
                if (_resolutionCache.TryGetValue(monitorId, out var cachedResolutions))
                {
                    return cachedResolutions.ToArray();
                }
            }

            var resolutions = ParseDisplayResolutions(PtrToStringAndFree(HkcMonitorGetDisplayResolutions(monitorId)));
            lock (_resolutionCacheLock)
            {
                // 读取失败（空列表）不缓存，下次重新读
                if (resolutions.Length > 0)
                    _resolutionCache[monitorId] = resolutions.ToArray();
            }
            return resolutions;
        }

        /// <summary>
        /// Parses JSON when the text starts with '[' or '{', and otherwise splits on commas,
        /// semicolons, pipes and whitespace. For example, "1920x1080, \"2560x1440\"" becomes
        /// ["1920x1080", "2560x1440"].
        /// </summary>
        private static string[] ParseDisplayResolutions(string? raw)
        {
            if (string.IsNullOrWhiteSpace(raw))
            {
                return Array.Empty<string>();
            }

            var trimmedRaw = raw.Trim();
            try
            {
                if (trimmedRaw.StartsWith("[") || trimmedRaw.StartsWith("{"))
                {
                    // A '{' object cannot deserialize to string[], so it throws into the catch and
                    // falls through to the text split.
                    return JsonConvert.DeserializeObject<string[]>(trimmedRaw) ?? Array.Empty<string>();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"解析显示器分辨率JSON失败，改用文本解析。raw={raw}，error={ex.Message}");
            }

            // Split separators include the space character, so an entry such as "1920 x 1080"
            // would be broken into three items.
            return trimmedRaw
                .Split([',', ';', '|', '\r', '\n', '\t', ' '], StringSplitOptions.RemoveEmptyEntries)
                .Select(item => item.Trim().Trim('"'))
                .Where(item => !string.IsNullOrWhiteSpace(item))
                .ToArray();
        }

        /// <summary>
        /// A null or blank id clears every entry; otherwise only that id is removed, matched
        /// case-insensitively by the cache comparer.
        /// </summary>
        public static void ClearResolutionCache(string? monitorId = null)
        {
            lock (_resolutionCacheLock)
            {
                if (string.IsNullOrWhiteSpace(monitorId))
                {
                    _resolutionCache.Clear();
                    return;
                }

                _resolutionCache.Remove(monitorId);
            }
        }

        // 设置显示分辨率
        public static bool SetResolution(string monitorId, string resolution)
        {
            // The native call returns a status code, and only 0 maps to true; the resolution cache
            // is not cleared here.
            int result = HkcMonitorSetDisplayResolution(monitorId, resolution);
            return result == 0;
        }

        // 设置屏幕旋转
        public static bool SetScreenRotation(string monitorId, int rotation)
        {
            // The rotation int goes to the library unchanged, and the native bool is returned as
            // it comes.
            return HkcMonitorScreenRotation(monitorId, rotation);
        }

        // 设置 HDR
        public static bool SetHdr(string monitorId, bool enable)
        {
            return HkcMonitorEnableHDR(monitorId, enable);
        }
      
       
        // 设置主显示器
        public static bool SetMainMonitor(string monitorId)
        {
            return HkcMonitorSetMainMonitor(monitorId);
        }

        // 获取窗口列表
        public static string GetWindowList()
        {
            // Returns null when the library gives an invalid pointer, so callers must handle null
            // rather than an empty list.
            return PtrToStringAndFree(HkcMonitorGetWinList());
        }

        // 设置窗口配置
        public static void SetWindowConfig(string winName, string config)
        {
            HkcMonitorSetWinConfig(winName, config);
        }

        // 获取窗口配置
        public static string GetWindowConfig(string winName)
        {
            // Mirrors SetWindowConfig for the same winName key, returning the decoded text or
            // null.
            return PtrToStringAndFree(HkcMonitorGetWinConfig(winName));
        }

        // 启动监听
        public static void StartHook()
        {
            // Ensures the callbacks are registered before the hook starts, so window-change
            // notifications have a handler to reach.
            EnsureInitialized();
            HkcMonitorSetWinHook();
        }

        // 停止监听
        public static void StopHook()
        {
            EnsureInitialized();
            HkcMonitorUnsetWinHook();
        }


        public static void ResultMessage(bool result, string msg = "")
        {
        }

       
       
        // 获取 VCP 状态
        public static string? GetVcpCapStatus(string monitorId, int mode)
        {
            // Writes mode to code 0x51 through the public setter and returns null if that write
            // fails. It then waits 100 ms and reads the same code back through the private string
            // getter, freeing the pointer after decoding.
            EnsureInitialized();
            //设置封锁状态
            if (!HkcMonitorSetWinVcpValue(monitorId, 0x51, mode))
            {
                return null;
            }

            // 延时
            System.Threading.Thread.Sleep(100);

            // 再获取状态
            var ptr = HkcMonitorGetVcpStringValue(monitorId, 0x51);
            if (ptr == IntPtr.Zero)
            {
                return null;
            }

            // 手动转字符串并释放内存
            var result = PtrToStringUTF8(ptr);
            HkcMonitorFreeString(ptr);
            return result;
        }
        /// <summary>
        /// Updates the key if it exists and adds it otherwise, saves only modified sections of the
        /// executable's config file, and refreshes appSettings so that the next
        /// ConfigurationManager.AppSettings read sees the new value.
        /// </summary>
        public static void SaveConfig(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] != null)
                config.AppSettings.Settings[key].Value = value;
            else
                config.AppSettings.Settings.Add(key, value);

            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        #endregion

        #endregion
    }
}
