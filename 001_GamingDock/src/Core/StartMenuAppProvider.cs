/*
 * Lists installed Windows apps by walking the Shell apps folder through late-bound COM calls on a
 * dedicated STA thread, keeping only entries that resolve to an .exe path. The path is
 * Shell.Application, then NameSpace("shell:AppsFolder"), then Items; for each item the Name, Path
 * and link properties are read, duplicates by path are dropped, and a StartMenuAppInfo with name,
 * file name and icon is built. GetApps runs this once under a lock and caches the sorted list for
 * the lifetime of the process, so apps installed or removed later do not show up. The shell,
 * folder, item collection and each item are released after use.
 */
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace MilaZa.Core;

/// <summary>
/// Start menu application metadata surfaced by Windows Shell.
/// </summary>
public sealed class StartMenuAppInfo
{
    /// <summary>
    /// Friendly application name shown in Start menu.
    /// </summary>
    public string DisplayName { get; init; } = string.Empty;

    /// <summary>
    /// Matching process name when it can be inferred from the shortcut target.
    /// </summary>
    public string ProcessName { get; init; } = string.Empty;

    /// <summary>
    /// Resolved shell launch target, such as an .lnk file or shell:AppsFolder PID.
    /// </summary>
    public string LaunchTarget { get; init; } = string.Empty;

    /// <summary>
    /// Application icon bitmap used by the dock UI.
    /// </summary>
    public Image? IconImage { get; init; }
}

/// <summary>
/// Loads installed Start menu applications through the Shell.Application COM object (shell:AppsFolder).
/// </summary>
public static class StartMenuAppProvider
{
    private static readonly object SyncRoot = new();
    /// <summary>
    /// Null until the first enumeration completes; an empty result is cached too, so it is not
    /// retried.
    /// </summary>
    private static IReadOnlyList<StartMenuAppInfo>? cachedApps;

    /// <summary>
    /// Returns all Start menu applications discovered by the operating system.
    /// </summary>
    public static IReadOnlyList<StartMenuAppInfo> GetApps()
    {
        lock (SyncRoot)
        {
            // ??= assigns only when the field is null; if RunSta rethrows, the field stays null
            // and the next call tries again. The lock makes concurrent first callers wait instead
            // of enumerating twice.
            cachedApps ??= RunSta(GetStartMenuAppList);
            return cachedApps;
        }
    }

    private static IReadOnlyList<StartMenuAppInfo> GetStartMenuAppList()
    {
        // Null when the ProgID is not registered; the method then returns an empty list instead of
        // throwing.
        Type? shellType = Type.GetTypeFromProgID("Shell.Application");
        if (shellType == null)
        {
            return Array.Empty<StartMenuAppInfo>();
        }

        object? shell = null;
        object? folder = null;
        object? folderItems = null;

        try
        {
            shell = Activator.CreateInstance(shellType);
            if (shell == null)
            {
                return Array.Empty<StartMenuAppInfo>();
            }

            folder = shellType.InvokeMember(
                "NameSpace",
                BindingFlags.InvokeMethod,
                null,
                shell,
                new object[] { "shell:AppsFolder" });

            if (folder == null)
            {
                return Array.Empty<StartMenuAppInfo>();
            }

            folderItems = folder.GetType().InvokeMember(
                "Items",
                BindingFlags.InvokeMethod,
                null,
                folder,
                null);

            if (folderItems == null)
            {
                return Array.Empty<StartMenuAppInfo>();
            }

            Type itemsType = folderItems.GetType();
            // Count is read once; items are then fetched by index from 0 to Count - 1.
            int count = Convert.ToInt32(itemsType.InvokeMember(
                "Count",
                BindingFlags.GetProperty,
                null,
                folderItems,
                null));

            // Keyed by resolved executable path, ignoring case, so two entries that point at
            // "C:\App\app.exe" and "c:\app\APP.EXE" keep only the first one met.
            Dictionary<string, StartMenuAppInfo> apps = new(StringComparer.OrdinalIgnoreCase);

            for (int index = 0; index < count; index++)
            {
                object? item = null;

                // A failure on one item is swallowed, so a bad entry is skipped without stopping
                // the loop; the finally still releases that item.
                try
                {
                    item = itemsType.InvokeMember(
                        "Item",
                        BindingFlags.InvokeMethod,
                        null,
                        folderItems,
                        new object[] { index });

                    if (item == null)
                    {
                        continue;
                    }

                    Type itemType = item.GetType();
                    string displayName = Convert.ToString(
                        itemType.InvokeMember(
                            "Name",
                            BindingFlags.GetProperty,
                            null,
                            item,
                            null))?.Trim() ?? string.Empty;

                    string shellPath = Convert.ToString(
                        itemType.InvokeMember(
                            "Path",
                            BindingFlags.GetProperty,
                            null,
                            item,
                            null))?.Trim() ?? string.Empty;

                    string launchablePath = ResolveExecutablePath(item, itemType, shellPath);

                    if (string.IsNullOrWhiteSpace(displayName)
                        || string.IsNullOrWhiteSpace(launchablePath)
                        || !ShouldIncludeAppsFolderEntry(launchablePath))
                    {
                        continue;
                    }

                    if (apps.ContainsKey(launchablePath))
                    {
                        continue;
                    }

                    // ProcessName is the file name with its extension, e.g. "C:\App\app.exe" gives
                    // "app.exe".
                    apps[launchablePath] = new StartMenuAppInfo
                    {
                        DisplayName = displayName,
                        ProcessName = Path.GetFileName(launchablePath),
                        LaunchTarget = launchablePath,
                        IconImage = GetIconImage(launchablePath)
                    };
                }
                catch
                {
                }
                finally
                {
                    ReleaseComObject(item);
                }
            }

            // Sorted by display name with current-culture, case-insensitive comparison.
            return apps.Values
                .OrderBy(item => item.DisplayName, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }
        finally
        {
            // Released innermost first: item collection, then folder, then the shell object.
            ReleaseComObject(folderItems);
            ReleaseComObject(folder);
            ReleaseComObject(shell);
        }
    }

    /// <summary>
    /// True only when the extension is .exe in any letter case; an empty string has no extension
    /// and fails.
    /// </summary>
    private static bool ShouldIncludeAppsFolderEntry(string launchTarget)
    {
        return string.Equals(
            Path.GetExtension(launchTarget),
            ".exe",
            StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Tries the link target path, then the display path, then the shell Path, and returns the
    /// first ending in .exe, or empty. E.g. if Path ends in .lnk but the link target is
    /// "C:\App\app.exe", the target is returned.
    /// </summary>
    private static string ResolveExecutablePath(object item, Type itemType, string launchTarget)
    {
        string[] candidates =
        {
            GetExtendedProperty(item, itemType, "System.Link.TargetParsingPath"),
            GetExtendedProperty(item, itemType, "System.ItemPathDisplay"),
            launchTarget
        };

        foreach (string candidate in candidates)
        {
            if (ShouldIncludeAppsFolderEntry(candidate))
            {
                return candidate;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// A missing property or a failed call both give an empty string, which the .exe check then
    /// rejects.
    /// </summary>
    private static string GetExtendedProperty(object item, Type itemType, string propertyName)
    {
        try
        {
            return Convert.ToString(itemType.InvokeMember(
                "ExtendedProperty",
                BindingFlags.InvokeMethod,
                null,
                item,
                new object[] { propertyName }))?.Trim() ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static Image? GetIconImage(string launchTarget)
    {
        // Only rooted paths to existing files get an icon; anything else returns null.
        if (!System.IO.Path.IsPathRooted(launchTarget) || !File.Exists(launchTarget))
        {
            return null;
        }

        try
        {
            using Icon? icon = Icon.ExtractAssociatedIcon(launchTarget);
            if (icon == null)
            {
                return null;
            }

            using Bitmap bitmap = icon.ToBitmap();
            using MemoryStream stream = new();
            // The icon is round-tripped through a PNG stream and copied into a new Bitmap, so the
            // returned image depends on neither the stream nor the icon, both disposed on return.
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            using Image image = Image.FromStream(stream);
            return new Bitmap(image);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Runs work on a new background STA thread and blocks the caller until it finishes, so all
    /// Shell COM objects are created and released on that thread. An exception from work is
    /// captured and rethrown on the caller's thread, which resets its stack trace.
    /// </summary>
    private static T RunSta<T>(Func<T> work)
    {
        T result = default!;
        Exception? exception = null;

        using ManualResetEventSlim finished = new(false);
        Thread thread = new(() =>
        {
            try
            {
                result = work();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                finished.Set();
            }
        })
        {
            // A background thread does not keep the process alive if it is still running at exit.
            IsBackground = true
        };

        // The apartment state must be set before Start; afterwards it can no longer be changed.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        finished.Wait();

        if (exception != null)
        {
            throw exception;
        }

        return result;
    }

    /// <summary>
    /// FinalReleaseComObject drops every runtime wrapper reference at once; null and non-COM values
    /// are ignored.
    /// </summary>
    private static void ReleaseComObject(object? value)
    {
        if (value != null && Marshal.IsComObject(value))
        {
            Marshal.FinalReleaseComObject(value);
        }
    }
}
