/*
 * Finds where the native firmware tools and the Gartetro SDK library sit on disk, relative to the
 * application base directory. Directory lookups try an architecture subfolder, chosen by process
 * bitness, before its parent, and accept the first one that holds a required marker file. The SDK
 * lookup does the same for the DLL and also tries the base directory itself. When nothing is
 * found, each resolver throws a not-found exception that lists every path it checked. Nova is
 * fixed to an x86 folder.
 */
namespace MilaZa.Services;

internal static class NativeRuntimePathResolver
{
    /// <summary>
    /// Depends on the running process, not the OS, so a 32-bit process on 64-bit Windows gets x86.
    /// </summary>
    public static string CurrentArchitectureFolderName => Environment.Is64BitProcess ? "x64" : "x86";

    public static string ResolveFirmwareToolsRoot()
    {
        return Path.Combine(AppContext.BaseDirectory, "FirmwareTools");
    }

    public static string ResolveGartetroSdkPath(string baseDirectory)
    {
        // The probe order is the architecture folder, then NativeRuntime, then the base directory
        // itself; the first existing DLL wins.
        return ResolveRuntimeFile(
            "GARTETRO SDK",
            "gartetro_sdk.dll",
            Path.Combine(baseDirectory, "NativeRuntime", CurrentArchitectureFolderName),
            Path.Combine(baseDirectory, "NativeRuntime"),
            baseDirectory);
    }

    public static string ResolveRennoviaToolDirectory()
    {
        return ResolveRuntimeDirectory("RENNOVIA 固件工具目录", Path.Combine(ResolveFirmwareToolsRoot(), "rennovia"), "JallaRo.dll");
    }

    /// <summary>
    /// Only the directory is checked, through JallaRo.dll; the existence of update.bin itself is
    /// not verified here.
    /// </summary>
    public static string ResolveRennoviaUpdateFilePath()
    {
        return Path.Combine(ResolveRennoviaToolDirectory(), "update.bin");
    }

    public static string ResolveRealtekToolDirectory()
    {
        return ResolveRuntimeDirectory("Realtek 固件工具目录", Path.Combine(ResolveFirmwareToolsRoot(), "realtek"), "LoadCScaler.dll");
    }

    public static string ResolveNovaToolDirectory()
    {
        // Always the x86 folder, whatever the process bitness, and it is validated only by the
        // presence of NovaBridge.exe.
        var directory = Path.Combine(ResolveFirmwareToolsRoot(), "nova", "x86");
        var bridge = Path.Combine(directory, "NovaBridge.exe");
        return File.Exists(bridge)
            ? directory
            : throw new FileNotFoundException("未找到 Nova 固件升级桥接工具。", bridge);
    }

    private static string ResolveRuntimeDirectory(string description, string rootDirectory, string requiredFileName)
    {
        // The list is materialized so the same candidates can be probed and then reported in the
        // exception message.
        var candidates = EnumerateRuntimeDirectories(rootDirectory).ToArray();
        foreach (var candidate in candidates)
        {
            if (Directory.Exists(candidate) && File.Exists(Path.Combine(candidate, requiredFileName)))
            {
                return candidate;
            }
        }

        throw new DirectoryNotFoundException(
            $"{description}不存在或缺少 {requiredFileName}，已检查：{string.Join("；", candidates)}");
    }

    private static string ResolveRuntimeFile(string description, string fileName, params string[] directoryCandidates)
    {
        // Full paths are de-duplicated ignoring case, so a directory passed twice is probed and
        // reported only once.
        var candidates = directoryCandidates
            .Where(candidate => !string.IsNullOrWhiteSpace(candidate))
            .Select(Path.GetFullPath)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
        foreach (var candidate in candidates)
        {
            var filePath = Path.Combine(candidate, fileName);
            if (Directory.Exists(candidate) && File.Exists(filePath))
            {
                return filePath;
            }
        }

        throw new FileNotFoundException(
            description + "不存在，已检查：" + string.Join("；", candidates.Select(path => Path.Combine(path, fileName))));
    }

    private static IEnumerable<string> EnumerateRuntimeDirectories(string rootDirectory)
    {
        var resolvedRoot = Path.GetFullPath(rootDirectory);
        var architectureDirectory = Path.Combine(resolvedRoot, CurrentArchitectureFolderName);
        yield return architectureDirectory;
        // The root is yielded only when it differs from the architecture path, so the same
        // directory is never listed twice.
        if (!string.Equals(architectureDirectory, resolvedRoot, StringComparison.OrdinalIgnoreCase))
        {
            yield return resolvedRoot;
        }
    }
}
