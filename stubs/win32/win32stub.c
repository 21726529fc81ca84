/*
 * 替身：Windows API 中 Gaming Dock 与 JallaRo 调用到的函数（user32 / kernel32 / gdi32 / PowrProf）。
 * 只在非 Windows（Mono）下用：stubs/Stubs.targets 把它编译成 libwin32stub.so，并在输出的 .config 里
 * 用 dllmap 把 user32.dll / kernel32.dll / gdi32.dll / PowrProf.dll 指到这里。
 *
 * - 窗口消息、重绘（SendMessage、ReleaseCapture、RedrawWindow、InvalidateRect、UpdateWindow）：什么也不做，返回成功；
 * - 显示配置（GetDisplayConfigBufferSizes / QueryDisplayConfig / SetDisplayConfig）：模拟两台显示器，
 *   复制模式 = 两条路径共用一个源，扩展模式 = 各用一个源。当前模式存于本库旁的 display-topology.txt
 *   （内容 clone 或 extend，没有该文件即 extend）；SetDisplayConfig(SDC_APPLY|SDC_TOPOLOGY_EXTEND) 写成 extend；
 * - GetPrivateProfileString / WritePrivateProfileString：真实读写 INI 文件（字符串以 UTF-16 传入传出，文件存 UTF-8）；
 * - QueryPerformanceCounter / QueryPerformanceFrequency：系统单调时钟，单位纳秒；
 * - SetSuspendState：不让本机休眠，只在本库旁的 system-actions.log 追加一行记录；
 * - TipClass 的桌面绘制（GetDesktopWindow、GetDC、ReleaseDC、BitBlt）：“桌面”是 libgdiplus 的一张内存位图，BitBlt 不复制；
 * - 全局快捷键（RegisterHotKey / UnregisterHotKey / GetMessage / PostThreadMessage / GetCurrentThreadId）：记下注册的
 *   组合键；“按键”来自本库旁的 win32_control.txt，第一次 RegisterHotKey 之后向其追加（>>）的每行 hotkey <组合键>
 *   （如 hotkey Ctrl+Alt+Up，键名同 Windows Forms 的 Keys：A-Z、0-9 或 D0-D9、F1-F24、Up/Down/Left/Right，或 0x 键码）
 *   与某个已注册的组合键相同时，向注册它的线程投递 WM_HOTKEY（wParam 为热键 id），由该线程的 GetMessage 取出；
 *   GetMessage 先取已投递的消息，没有时读控制文件，再没有就每 100ms 再看一次。
 *
 * 载入时把本库所在目录（程序目录）放到 PATH 最前：Windows 的 CreateProcess 先在程序目录里找程序，
 * Mono 只找当前目录和 PATH；这样 taskkill.exe / shutdown 的替身（同目录的脚本）总比本机的先被找到。
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <iconv.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define ERROR_SUCCESS 0
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122

/* ---------- 本库所在目录 ---------- */

static char g_dir[4096];

static const char *stub_dir(void)
{
    if (!g_dir[0])
    {
        Dl_info info;
        char *slash;
        if (dladdr((void *)stub_dir, &info) && info.dli_fname)
            snprintf(g_dir, sizeof g_dir, "%s", info.dli_fname);
        slash = strrchr(g_dir, '/');
        if (slash)
            *slash = 0;
        else
            strcpy(g_dir, ".");
    }
    return g_dir;
}

static void stub_file(char *out, size_t n, const char *name)
{
    snprintf(out, n, "%s/%s", stub_dir(), name);
}

__attribute__((constructor)) static void put_dir_on_path(void)
{
    const char *old = getenv("PATH");
    size_t n = strlen(stub_dir()) + (old ? strlen(old) : 0) + 2;
    char *path = malloc(n);
    snprintf(path, n, "%s:%s", stub_dir(), old ? old : "");
    setenv("PATH", path, 1);
    free(path);
}

static void record(const char *line)
{
    char file[4200], stamp[32];
    time_t now = time(NULL);
    FILE *f;
    stub_file(file, sizeof file, "system-actions.log");
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    f = fopen(file, "a");
    if (f)
    {
        fprintf(f, "%s %s\n", stamp, line);
        fclose(f);
    }
}

/* ---------- user32：窗口消息与重绘 ---------- */

intptr_t SendMessage(void *hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam) { return 0; }
int ReleaseCapture(void) { return 1; }
int RedrawWindow(void *hWnd, const void *rcUpdate, void *hrgnUpdate, uint32_t flags) { return 1; }
int InvalidateRect(void *hWnd, const void *rect, int erase) { return 1; }
int UpdateWindow(void *hWnd) { return 1; }

/* ---------- user32/gdi32：TipClass 的桌面绘制 ---------- */

static void *g_desktopGraphics; /* libgdiplus 内存位图上的 GpGraphics，充当桌面的 DC */

void *GetDesktopWindow(void) { return (void *)0x10010; }

void *GetDC(void *hWnd)
{
    if (!g_desktopGraphics)
    {
        void *gdip = dlopen("libgdiplus.so.0", RTLD_NOW);
        int (*createBitmap)(int, int, int, int, void *, void **);
        int (*getGraphics)(void *, void **);
        void *bitmap = NULL;
        if (!gdip)
            return NULL;
        createBitmap = (int (*)(int, int, int, int, void *, void **))dlsym(gdip, "GdipCreateBitmapFromScan0");
        getGraphics = (int (*)(void *, void **))dlsym(gdip, "GdipGetImageGraphicsContext");
        /* 1920x1080，PixelFormat32bppARGB */
        if (createBitmap && getGraphics && createBitmap(1920, 1080, 0, 0x26200A, NULL, &bitmap) == 0)
            getGraphics(bitmap, &g_desktopGraphics);
    }
    return g_desktopGraphics;
}

int ReleaseDC(void *hWnd, void *hDC) { return 1; }

int BitBlt(void *hdcDest, int x, int y, int w, int h, void *hdcSrc, int xSrc, int ySrc, uint32_t rop) { return 1; }

/* ---------- user32：显示配置（模拟的复制/扩展拓扑） ---------- */

typedef struct { uint32_t LowPart; int32_t HighPart; } LUID;

typedef struct
{
    struct { LUID adapterId; uint32_t id, modeInfoIdx, statusFlags; } sourceInfo;
    struct
    {
        LUID adapterId;
        uint32_t id, modeInfoIdx, outputTechnology, rotation, scaling;
        uint32_t refreshNumerator, refreshDenominator, scanLineOrdering;
        int32_t targetAvailable;
        uint32_t statusFlags;
    } targetInfo;
    uint32_t flags;
} DISPLAYCONFIG_PATH_INFO;

typedef struct
{
    uint32_t infoType, id;
    LUID adapterId;
    union
    {
        struct { uint32_t width, height, pixelFormat; int32_t x, y; } sourceMode;
        uint64_t raw[6];
    } mode;
} DISPLAYCONFIG_MODE_INFO;

_Static_assert(sizeof(DISPLAYCONFIG_PATH_INFO) == 72, "PATH_INFO");
_Static_assert(sizeof(DISPLAYCONFIG_MODE_INFO) == 64, "MODE_INFO");

#define QDC_ALL_PATHS 0x1
#define QDC_ONLY_ACTIVE_PATHS 0x2
#define SDC_TOPOLOGY_EXTEND 0x4
#define SDC_APPLY 0x80
#define PATH_COUNT 2 /* 两台显示器 */

static int topology_is_clone(void)
{
    char file[4200], text[16] = {0};
    FILE *f;
    stub_file(file, sizeof file, "display-topology.txt");
    f = fopen(file, "r");
    if (!f)
        return 0;
    if (!fgets(text, sizeof text, f))
        text[0] = 0;
    fclose(f);
    return strncasecmp(text, "clone", 5) == 0;
}

int GetDisplayConfigBufferSizes(uint32_t flags, uint32_t *numPaths, uint32_t *numModes)
{
    if (!numPaths || !numModes || !(flags & (QDC_ALL_PATHS | QDC_ONLY_ACTIVE_PATHS)))
        return ERROR_INVALID_PARAMETER;
    *numPaths = PATH_COUNT;
    *numModes = (topology_is_clone() ? 1 : PATH_COUNT) + PATH_COUNT; /* 源模式 + 目标模式 */
    return ERROR_SUCCESS;
}

int QueryDisplayConfig(uint32_t flags, uint32_t *numPaths, DISPLAYCONFIG_PATH_INFO *paths,
                       uint32_t *numModes, DISPLAYCONFIG_MODE_INFO *modes, void *currentTopologyId)
{
    int clone = topology_is_clone();
    uint32_t sources = clone ? 1 : PATH_COUNT, m = 0, i;
    LUID adapter = {0x1234, 0};

    if (!numPaths || !numModes || !paths || !modes || !(flags & (QDC_ALL_PATHS | QDC_ONLY_ACTIVE_PATHS)))
        return ERROR_INVALID_PARAMETER;
    if (*numPaths < PATH_COUNT || *numModes < sources + PATH_COUNT)
        return ERROR_INSUFFICIENT_BUFFER;
    memset(paths, 0, sizeof *paths * PATH_COUNT);
    memset(modes, 0, sizeof *modes * (sources + PATH_COUNT));

    for (i = 0; i < sources; i++, m++)
    {
        modes[m].infoType = 1; /* SOURCE：1920x1080，扩展时并排 */
        modes[m].id = i;
        modes[m].adapterId = adapter;
        modes[m].mode.sourceMode.width = 1920;
        modes[m].mode.sourceMode.height = 1080;
        modes[m].mode.sourceMode.pixelFormat = 3;
        modes[m].mode.sourceMode.x = (int32_t)(i * 1920);
    }
    for (i = 0; i < PATH_COUNT; i++, m++)
    {
        paths[i].sourceInfo.adapterId = adapter;
        paths[i].sourceInfo.id = clone ? 0 : i;
        paths[i].sourceInfo.modeInfoIdx = clone ? 0 : i;
        paths[i].sourceInfo.statusFlags = 1; /* IN_USE */
        paths[i].targetInfo.adapterId = adapter;
        paths[i].targetInfo.id = i;
        paths[i].targetInfo.modeInfoIdx = m;
        paths[i].targetInfo.outputTechnology = 10; /* DisplayPort */
        paths[i].targetInfo.rotation = 1;
        paths[i].targetInfo.scaling = 1;
        paths[i].targetInfo.refreshNumerator = 60;
        paths[i].targetInfo.refreshDenominator = 1;
        paths[i].targetInfo.scanLineOrdering = 1;
        paths[i].targetInfo.targetAvailable = 1;
        paths[i].targetInfo.statusFlags = 1;
        paths[i].flags = 1; /* ACTIVE */
        modes[m].infoType = 2; /* TARGET */
        modes[m].id = i;
        modes[m].adapterId = adapter;
    }
    *numPaths = PATH_COUNT;
    *numModes = m;
    return ERROR_SUCCESS;
}

int SetDisplayConfig(uint32_t numPaths, void *paths, uint32_t numModes, void *modes, uint32_t flags)
{
    char file[4200];
    FILE *f;
    if (!(flags & SDC_TOPOLOGY_EXTEND))
        return ERROR_NOT_SUPPORTED;
    if (numPaths || paths || numModes || modes)
        return ERROR_INVALID_PARAMETER;
    if (!(flags & SDC_APPLY))
        return ERROR_SUCCESS;
    stub_file(file, sizeof file, "display-topology.txt");
    f = fopen(file, "w");
    if (!f)
        return ERROR_NOT_SUPPORTED;
    fputs("extend\n", f);
    fclose(f);
    return ERROR_SUCCESS;
}

/* ---------- kernel32：INI 文件 ---------- */

static size_t u16len(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n])
        n++;
    return n;
}

/* UTF-16 → UTF-8（malloc，调用方 free） */
static char *to_utf8(const uint16_t *s)
{
    size_t inLeft = u16len(s) * 2, outLeft = inLeft * 2 + 1;
    char *out = calloc(outLeft, 1), *in = (char *)s, *o = out;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    if (inLeft)
        iconv(cd, &in, &inLeft, &o, &outLeft);
    iconv_close(cd);
    return out;
}

/* UTF-8 → UTF-16，最多 size-1 个单元加结尾 0；返回写入的单元数 */
static int to_utf16(const char *s, uint16_t *out, int size)
{
    size_t inLeft = strlen(s), outLeft = (size_t)(size - 1) * 2;
    char *in = (char *)s, *o = (char *)out;
    iconv_t cd;
    if (size <= 0)
        return 0;
    cd = iconv_open("UTF-16LE", "UTF-8");
    iconv(cd, &in, &inLeft, &o, &outLeft);
    iconv_close(cd);
    *(uint16_t *)o = 0;
    return (int)((uint16_t *)o - out);
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t')
        s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n'))
        *--e = 0;
    return s;
}

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *text;
    if (!f)
        return calloc(1, 1);
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    text = calloc((size_t)n + 1, 1);
    if (fread(text, 1, (size_t)n, f) != (size_t)n)
        text[0] = 0;
    fclose(f);
    return text;
}

/* 在 INI 文本里找 [section] 下的 key：返回该行起点（*keyEnd 指向行尾之后），*sectionEnd 为该节最后一个非空行之后 */
static char *find_key(char *text, const char *section, const char *key, char **lineEnd, char **sectionEnd)
{
    char *line = text, *found = NULL;
    int inSection = 0;
    *sectionEnd = NULL;
    while (*line)
    {
        char *next = strchr(line, '\n'), buf[1024], *t, *eq;
        size_t len;
        next = next ? next + 1 : line + strlen(line);
        len = (size_t)(next - line) < sizeof buf ? (size_t)(next - line) : sizeof buf - 1;
        memcpy(buf, line, len);
        buf[len] = 0;
        t = trim(buf);
        if (*t == '[')
        {
            char *close = strchr(t, ']');
            if (close)
                *close = 0;
            inSection = strcasecmp(trim(t + 1), section) == 0;
            if (inSection)
                *sectionEnd = next;
        }
        else if (inSection && *t)
        {
            *sectionEnd = next;
            eq = strchr(t, '=');
            if (!found && eq)
            {
                *eq = 0;
                if (strcasecmp(trim(t), key) == 0)
                {
                    found = line;
                    *lineEnd = next;
                }
            }
        }
        line = next;
    }
    return found;
}

int GetPrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *def,
                            uint16_t *retVal, int size, const uint16_t *fileName)
{
    char *sec = to_utf8(section), *k = to_utf8(key), *path = to_utf8(fileName), *text = read_all(path);
    char *lineEnd, *sectionEnd, *line = find_key(text, sec, k, &lineEnd, &sectionEnd);
    char *value = NULL, *d = to_utf8(def);
    int n;
    if (line)
    {
        lineEnd[lineEnd > line && lineEnd[-1] == '\n' ? -1 : 0] = 0;
        value = trim(strchr(line, '=') + 1);
    }
    n = to_utf16(value ? value : trim(d), retVal, size);
    free(sec), free(k), free(path), free(text), free(d);
    return n;
}

int WritePrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *val,
                              const uint16_t *fileName)
{
    char *sec, *k, *v, *path, *text, *lineEnd, *sectionEnd, *line;
    FILE *f;
    if (!section || !key || !val || !fileName)
        return 0; /* 删除节/键的用法没有调用方 */
    sec = to_utf8(section), k = to_utf8(key), v = to_utf8(val), path = to_utf8(fileName);
    text = read_all(path);
    line = find_key(text, sec, k, &lineEnd, &sectionEnd);
    f = fopen(path, "wb");
    if (f)
    {
        if (line) /* 改写已有的键 */
            fprintf(f, "%.*s%s=%s\n%s", (int)(line - text), text, k, v, lineEnd);
        else if (sectionEnd) /* 节已在，键加在节末 */
            fprintf(f, "%.*s%s%s=%s\n%s", (int)(sectionEnd - text), text,
                    sectionEnd > text && sectionEnd[-1] != '\n' ? "\n" : "", k, v, sectionEnd);
        else /* 新节加在文件末 */
            fprintf(f, "%s%s[%s]\n%s=%s\n", text, *text && text[strlen(text) - 1] != '\n' ? "\n" : "", sec, k, v);
        fclose(f);
    }
    free(sec), free(k), free(v), free(path), free(text);
    return f != NULL;
}

/* ---------- user32/kernel32：全局快捷键 ---------- */

#define WM_QUIT 0x0012
#define WM_HOTKEY 0x0312
#define MAXHOTKEY 64
#define MAXPOSTED 64

typedef struct
{
    void *hwnd;
    uint32_t message;
    uintptr_t wParam;
    intptr_t lParam;
    uint32_t time;
    int32_t x, y;
} MSG;

static struct { void *hwnd; int id; uint32_t mods, vk, tid; } g_hotkeys[MAXHOTKEY];
static struct { uint32_t tid; MSG msg; } g_posted[MAXPOSTED];
static int g_hotkeyCount, g_postedCount;
static long g_controlOffset = -1; /* 第一次 RegisterHotKey 时的控制文件长度：只处理之后追加的行 */
static pthread_mutex_t g_msgLock = PTHREAD_MUTEX_INITIALIZER;

static uint32_t thread_id(void) { return (uint32_t)syscall(SYS_gettid); }

uint32_t GetCurrentThreadId(void) { return thread_id(); }

/* 以下 static 函数由调用方持 g_msgLock */
static int post(uint32_t tid, void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    struct timespec ts;
    if (g_postedCount == MAXPOSTED)
        return 0;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    g_posted[g_postedCount].tid = tid;
    g_posted[g_postedCount].msg = (MSG){hwnd, msg, wParam, lParam, (uint32_t)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000), 0, 0};
    g_postedCount++;
    return 1;
}

/* "Ctrl+Alt+Up" → MOD_* 与虚拟键码 */
static int parse_keys(char *text, uint32_t *mods, uint32_t *vk)
{
    static const struct { const char *name; uint32_t vk; } arrows[] = {{"Left", 0x25}, {"Up", 0x26}, {"Right", 0x27}, {"Down", 0x28}};
    char *part, *save;
    size_t i;
    *mods = *vk = 0;
    for (part = strtok_r(text, "+", &save); part; part = strtok_r(NULL, "+", &save))
    {
        part = trim(part);
        if (!strcasecmp(part, "Ctrl") || !strcasecmp(part, "Control"))
            *mods |= 0x2;
        else if (!strcasecmp(part, "Alt"))
            *mods |= 0x1;
        else if (!strcasecmp(part, "Shift"))
            *mods |= 0x4;
        else if (!strcasecmp(part, "Win"))
            *mods |= 0x8;
        else if (strlen(part) == 1 && isalnum((unsigned char)part[0]))
            *vk = (uint32_t)toupper((unsigned char)part[0]);
        else if (toupper((unsigned char)part[0]) == 'D' && strlen(part) == 2 && isdigit((unsigned char)part[1]))
            *vk = (uint32_t)part[1];
        else if (toupper((unsigned char)part[0]) == 'F' && atoi(part + 1) >= 1 && atoi(part + 1) <= 24)
            *vk = 0x70 + (uint32_t)atoi(part + 1) - 1;
        else if (!strncasecmp(part, "0x", 2))
            *vk = (uint32_t)strtoul(part, NULL, 16);
        else
            for (i = 0; i < sizeof arrows / sizeof arrows[0]; i++)
                if (!strcasecmp(part, arrows[i].name))
                    *vk = arrows[i].vk;
    }
    return *vk != 0;
}

static long control_size(void)
{
    char file[4200];
    FILE *f;
    long n = 0;
    stub_file(file, sizeof file, "win32_control.txt");
    f = fopen(file, "r");
    if (!f)
        return 0;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fclose(f);
    return n;
}

/* 读控制文件新追加的行：按下的组合键已注册时，把 WM_HOTKEY 投递给注册它的线程 */
static void read_control(void)
{
    char file[4200], line[256];
    FILE *f;
    stub_file(file, sizeof file, "win32_control.txt");
    f = fopen(file, "r");
    if (!f)
        return;
    fseek(f, 0, SEEK_END);
    if (ftell(f) < g_controlOffset) /* 文件被重写 */
        g_controlOffset = 0;
    fseek(f, g_controlOffset, SEEK_SET);
    while (fgets(line, sizeof line, f) && strchr(line, '\n'))
    {
        uint32_t mods, vk;
        int i;
        g_controlOffset += (long)strlen(line);
        if (strncmp(line, "hotkey ", 7) || !parse_keys(line + 7, &mods, &vk))
            continue;
        for (i = 0; i < g_hotkeyCount; i++)
            if (g_hotkeys[i].mods == mods && g_hotkeys[i].vk == vk)
            {
                post(g_hotkeys[i].tid, g_hotkeys[i].hwnd, WM_HOTKEY, (uintptr_t)g_hotkeys[i].id, (intptr_t)(mods | vk << 16));
                break;
            }
    }
    fclose(f);
}

/* 取出本线程的第一条消息 */
static int take(uint32_t tid, MSG *msg)
{
    int i;
    for (i = 0; i < g_postedCount; i++)
        if (g_posted[i].tid == tid)
        {
            *msg = g_posted[i].msg;
            memmove(&g_posted[i], &g_posted[i + 1], sizeof g_posted[0] * (size_t)(g_postedCount - i - 1));
            g_postedCount--;
            return 1;
        }
    return 0;
}

int RegisterHotKey(void *hWnd, int id, uint32_t fsModifiers, uint32_t vk)
{
    int i, ok;
    pthread_mutex_lock(&g_msgLock);
    ok = g_hotkeyCount < MAXHOTKEY;
    if (g_controlOffset < 0)
        g_controlOffset = control_size();
    for (i = 0; i < g_hotkeyCount; i++)
        if (g_hotkeys[i].mods == (fsModifiers & 0xF) && g_hotkeys[i].vk == vk)
            ok = 0; /* 组合键已被注册 */
    if (ok)
    {
        g_hotkeys[g_hotkeyCount].hwnd = hWnd;
        g_hotkeys[g_hotkeyCount].id = id;
        g_hotkeys[g_hotkeyCount].mods = fsModifiers & 0xF; /* 去掉 MOD_NOREPEAT */
        g_hotkeys[g_hotkeyCount].vk = vk;
        g_hotkeys[g_hotkeyCount].tid = thread_id();
        g_hotkeyCount++;
    }
    pthread_mutex_unlock(&g_msgLock);
    return ok;
}

int UnregisterHotKey(void *hWnd, int id)
{
    int i, found = 0;
    uint32_t tid = thread_id();
    pthread_mutex_lock(&g_msgLock);
    for (i = 0; i < g_hotkeyCount;)
        if (g_hotkeys[i].hwnd == hWnd && g_hotkeys[i].id == id && (hWnd || g_hotkeys[i].tid == tid))
        {
            g_hotkeys[i] = g_hotkeys[--g_hotkeyCount];
            found = 1;
        }
        else
            i++;
    pthread_mutex_unlock(&g_msgLock);
    return found;
}

int PostThreadMessage(uint32_t idThread, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    int ok;
    pthread_mutex_lock(&g_msgLock);
    ok = post(idThread, NULL, msg, wParam, lParam);
    pthread_mutex_unlock(&g_msgLock);
    return ok;
}

/* 只按线程取消息（调用方都用 hWnd 为空、不过滤） */
int GetMessage(MSG *msg, void *hWnd, uint32_t filterMin, uint32_t filterMax)
{
    uint32_t tid = thread_id();
    for (;; usleep(100000))
    {
        int got;
        pthread_mutex_lock(&g_msgLock);
        got = take(tid, msg);
        if (!got && g_controlOffset >= 0)
        {
            read_control();
            got = take(tid, msg);
        }
        pthread_mutex_unlock(&g_msgLock);
        if (got)
            return msg->message != WM_QUIT;
    }
}

/* ---------- kernel32：高精度计数器 ---------- */

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

/* ---------- PowrProf：休眠 ---------- */

int SetSuspendState(unsigned char hibernate, unsigned char forceCritical, unsigned char disableWakeEvent)
{
    char line[128];
    snprintf(line, sizeof line, "SetSuspendState hibernate=%d forceCritical=%d disableWakeEvent=%d",
             hibernate != 0, forceCritical != 0, disableWakeEvent != 0);
    record(line);
    return 1;
}
