/*
 * 替身：显示器 SDK gartetro_sdk.dll（原 hkc_sdk.dll，导出名仍为 Hkc*）以及它背后经 DDC/CI 连接的显示器。
 * 仅用于非 Windows（Mono 按 [DllImport("gartetro_sdk.dll")] 找到程序旁的 libgartetro_sdk.so）。
 *
 * 模拟显示器来自数据文件：环境变量 GARTETRO_SDK_MONITORS，否则为本 .so 旁的 gartetro_monitors.txt（构建时由
 * stubs/gartetro_sdk/monitors.txt 复制过去，格式见该文件）。
 * VCP 值按显示器保存在进程内存里（不落盘），私有与公共协议读写同一份值，进程结束即恢复起始值。
 * 状态块（私有 VCP 0x59；公共协议写 0x51=2 后 HkcMonitorGetWinAblitiy 返回 vcp(...)）由当前值按
 * MonitorParser（001_GamingDock/src/Core/MonitorParser.cs）的布局生成。公共协议能力通道：HKC 显示器写 0x51=1 前无数据。
 *
 * 控制文件：环境变量 GARTETRO_SDK_CONTROL，否则为本 .so 旁的 gartetro_control.txt。HkcMonitorInit 之后
 * 每 200ms 检查一次，向其追加（>>）的每一行是一条命令：
 *   window <标题>                 前台窗口切换（已 HkcMonitorSetWinHook 时触发窗口回调）
 *   unplug <id> / plug <id>       拔出 / 插入显示器（显示器回调 -1 / 1）
 *   attr <id> <宽> <高> <刷新率>  分辨率或刷新率变化（属性回调）
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int32_t BOOL;
typedef const uint16_t *WSTR;

#define MAXMON 8
#define NVCP 256

typedef struct {
    char id[128], name[128], model[128], sn[64], product_code[32], resolution[32], gpu[96], gputype[32];
    char resolutions[256], caps[2048], icc[260];
    int ishkc, privproto, refreshrate, connected, channel, rotation, use_icc, main;
    int vcp[NVCP], start[NVCP];   /* -1 = 不支持 */
} Monitor;

static Monitor mons[MAXMON];
static int nmon, hooked, loaded;
static char foreground[256];
static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static void (*log_cb)(char *);
static void (*win_cb)(char *, char *);
static void (*mon_cb)(int32_t);
static void (*attr_cb)(char *, int32_t, int32_t, int32_t);

/* 与 MonitorParser.Layout 相同的顺序；其后补 00 到 25 字节 */
static const int status_layout[] = {0x26, 0x10, 0x12, 0x87, 0x84, 0x98, 0x23, 0x14, 0x1D,
                                    0x01, 0x1C, 0x21, 0x55, 0xFD, 0x3A, 0x25, 0x1F, 0x24};

static char *sdup(const char *s) { return strcpy(malloc(strlen(s) + 1), s); }

/* UTF-16 → UTF-8（显示器 id、文件名等） */
static void u8(WSTR w, char *out, size_t n)
{
    size_t o = 0;
    for (; w && *w && o + 4 < n; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        if (c < 0x80) out[o++] = c;
        else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | (c >> 12 & 0x3F); out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

static Monitor *find8(const char *id)
{
    for (int i = 0; i < nmon; i++)
        if (strcmp(mons[i].id, id) == 0) return &mons[i];
    return NULL;
}

/* 已连接的显示器 */
static Monitor *find(WSTR wid)
{
    char id[256];
    u8(wid, id, sizeof id);
    Monitor *m = find8(id);
    return m && m->connected ? m : NULL;
}

static void here(char *dir, size_t n)
{
    Dl_info info;
    char so[1024];
    dladdr((void *)here, &info);
    snprintf(so, sizeof so, "%s", info.dli_fname);
    snprintf(dir, n, "%s", dirname(so));
}

static void load(void)
{
    char dir[1024], path[1200], line[4096];
    const char *env = getenv("GARTETRO_SDK_MONITORS");
    here(dir, sizeof dir);
    snprintf(path, sizeof path, "%s/gartetro_monitors.txt", dir);
    FILE *f = fopen(env ? env : path, "r");
    if (!f) return;
    Monitor *m = NULL;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *eq = strchr(line, '=');
        if (line[0] == '[' && nmon < MAXMON) {
            m = &mons[nmon++];
            memset(m, 0, sizeof *m);
            snprintf(m->id, sizeof m->id, "%.*s", (int)strlen(line) - 2, line + 1);
            m->connected = 1;
            for (int c = 0; c < NVCP; c++) m->vcp[c] = m->start[c] = -1;
            continue;
        }
        if (!m || line[0] == '#' || !eq) continue;
        *eq = 0;
        char *k = line, *v = eq + 1;
#define S(f) if (!strcmp(k, #f)) snprintf(m->f, sizeof m->f, "%s", v)
        S(name); S(model); S(sn); S(product_code); S(resolution); S(gpu); S(gputype); S(resolutions); S(caps);
        if (!strcmp(k, "refreshrate")) m->refreshrate = atoi(v);
        if (!strcmp(k, "ishkc")) m->ishkc = atoi(v);
        if (!strcmp(k, "private")) m->privproto = atoi(v);
        if (!strcmp(k, "vcp"))
            for (char *t = strtok(v, " "); t; t = strtok(NULL, " ")) {
                unsigned code; int val;
                if (sscanf(t, "%x:%d", &code, &val) == 2 && code < NVCP) m->vcp[code] = m->start[code] = val;
            }
    }
    fclose(f);
    loaded = 1;
}

/* ---------- JSON ---------- */
static void jstr(char *b, size_t n, const char *s)
{
    size_t o = strlen(b);
    b[o++] = '"';
    for (; *s && o + 3 < n; s++) {
        if (*s == '"' || *s == '\\') b[o++] = '\\';
        b[o++] = *s;
    }
    b[o++] = '"';
    b[o] = 0;
}

static void jkv(char *b, size_t n, const char *k, const char *v)
{
    snprintf(b + strlen(b), n - strlen(b), "\"%s\":", k);
    jstr(b, n, v);
    strcat(b, ",");
}

static void status_hex(Monitor *m, char *b, size_t n)
{
    b[0] = 0;
    for (int i = 0; i < 25; i++) {
        int v = i < (int)(sizeof status_layout / sizeof *status_layout) ? m->vcp[status_layout[i]] : 0;
        snprintf(b + strlen(b), n - strlen(b), i ? " %02X" : "%02X", v < 0 ? 0xFF : v & 0xFF);
    }
}

static void say(const char *fmt, const char *a)
{
    char msg[512];
    snprintf(msg, sizeof msg, fmt, a);
    if (log_cb) log_cb(sdup(msg));
}

/* ---------- 控制文件 ---------- */
static void *command(void *arg)
{
    char *line = arg;
    char id[256] = "";
    int w, h, hz, flag = 0;
    if (!strncmp(line, "window ", 7)) {
        char info[600] = "{";
        pthread_mutex_lock(&mu);
        snprintf(foreground, sizeof foreground, "%.255s", line + 7);
        jkv(info, sizeof info, "title", foreground);
        info[strlen(info) - 1] = '}';
        pthread_mutex_unlock(&mu);
        if (hooked && win_cb) win_cb(sdup(line + 7), sdup(info));
        return NULL;
    }
    pthread_mutex_lock(&mu);
    if (sscanf(line, "unplug %255s", id) == 1 || sscanf(line, "plug %255s", id) == 1) {
        Monitor *m = find8(id);
        if (m) { flag = line[0] == 'u' ? -1 : 1; m->connected = flag > 0; }
        pthread_mutex_unlock(&mu);
        say(m ? "显示器 %s 已插拔" : "未知显示器 %s", id);
        if (flag && mon_cb) mon_cb(flag);
        return NULL;
    }
    if (sscanf(line, "attr %255s %d %d %d", id, &w, &h, &hz) == 4) {
        Monitor *m = find8(id);
        if (m) { snprintf(m->resolution, sizeof m->resolution, "%dx%d", w, h); m->refreshrate = hz; }
        pthread_mutex_unlock(&mu);
        if (m && attr_cb) attr_cb(sdup(id), w, h, hz);
        return NULL;
    }
    pthread_mutex_unlock(&mu);
    say("无法识别的控制命令：%s", line);
    return NULL;
}

static void *watch(void *arg)
{
    char dir[1024], path[1200], buf[4096];
    const char *env = getenv("GARTETRO_SDK_CONTROL");
    here(dir, sizeof dir);
    snprintf(path, sizeof path, "%s/gartetro_control.txt", dir);
    if (env) snprintf(path, sizeof path, "%s", env);
    struct stat st;
    long off = stat(path, &st) == 0 ? st.st_size : 0;   /* 只处理启动之后追加的命令 */
    for (;; usleep(200000)) {
        if (stat(path, &st) != 0) continue;
        if (st.st_size < off) off = 0;                     /* 文件被重写 */
        if (st.st_size == off) continue;
        FILE *f = fopen(path, "r");
        if (!f) continue;
        fseek(f, off, SEEK_SET);
        while (fgets(buf, sizeof buf, f) && strchr(buf, '\n')) {
            off += strlen(buf);
            buf[strcspn(buf, "\r\n")] = 0;
            /* 每条命令在一个用完即退的线程里回调，运行时不会一直挂着这个线程（Mono 卸载 AppDomain 时要等它） */
            pthread_t t;
            if (buf[0] && pthread_create(&t, NULL, command, buf) == 0) pthread_join(t, NULL);
        }
        fclose(f);
    }
    return arg;
}

/* ---------- 导出：回调与初始化 ---------- */
void HkcMonitoSetLogCallback(void *cb) { log_cb = cb; }
void HkcMonitoSetWindowChangeCallback(void *cb) { win_cb = cb; }
void HkcMonitoSetMonitorChangeCallback(void *cb) { mon_cb = cb; }
void HkcMonitoSetMonitorAttrChangeCallback(void *cb) { attr_cb = cb; }

BOOL HkcMonitorInit(void)
{
    static pthread_t t;
    pthread_mutex_lock(&mu);
    if (!loaded && !nmon) {
        load();
        if (loaded) pthread_create(&t, NULL, watch, NULL);
    }
    pthread_mutex_unlock(&mu);
    return loaded;
}

BOOL HkcMonitorHasDriver(void) { return loaded; }
void HkcMonitorSetWinHook(void) { hooked = 1; }
void HkcMonitorUnsetWinHook(void) { hooked = 0; }
void HkcMonitorFreeString(char *p) { free(p); }

/* ---------- 导出：显示器列表 ---------- */
char *HkcMonitorGetMonitors(void)
{
    char *b = calloc(1, 8192);
    strcat(b, "[");
    pthread_mutex_lock(&mu);
    for (int i = 0; i < nmon; i++) {
        Monitor *m = &mons[i];
        if (!m->connected) continue;
        strcat(b, "{");
        jkv(b, 8192, "id", m->id);
        jkv(b, 8192, "name", "Generic PnP Monitor");
        jkv(b, 8192, "model", m->model);
        jkv(b, 8192, "sn", m->sn);
        jkv(b, 8192, "product_code", m->product_code);
        jkv(b, 8192, "resolution", m->resolution);
        jkv(b, 8192, "active_resolution", m->resolution);
        jkv(b, 8192, "gpu", m->gpu);
        jkv(b, 8192, "gputype", m->gputype);
        sprintf(b + strlen(b), "\"ishkc\":%d,\"refreshrate\":%d,\"active_refreshrate\":%d},", m->ishkc, m->refreshrate, m->refreshrate);
    }
    pthread_mutex_unlock(&mu);
    if (b[strlen(b) - 1] == ',') b[strlen(b) - 1] = 0;
    return strcat(b, "]");
}

/* 调用方不释放：返回静态缓冲 */
char *HkcMonitorGetMonitorsEDIDInfo(void)
{
    static char b[4096];
    strcpy(b, "[");
    pthread_mutex_lock(&mu);
    for (int i = 0; i < nmon; i++) {
        if (!mons[i].connected || !mons[i].name[0]) continue;
        strcat(b, "{");
        jkv(b, sizeof b, "id", mons[i].id);
        jkv(b, sizeof b, "name", mons[i].name);
        jkv(b, sizeof b, "product_code", mons[i].product_code);
        b[strlen(b) - 1] = '}';
        strcat(b, ",");
    }
    pthread_mutex_unlock(&mu);
    if (b[strlen(b) - 1] == ',') b[strlen(b) - 1] = 0;
    return strcat(b, "]");
}

/* ---------- 导出：能力与 VCP ---------- */
char *HkcMonitorGetAblitiy(WSTR id)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    char *r = m && m->privproto ? sdup(m->caps) : NULL;
    pthread_mutex_unlock(&mu);
    return r;
}

/* 公共协议能力通道：0x51=2 时为状态块，0x51=1（非 HKC 显示器恒为）能力字符串，HKC 显示器未写 0x51 时无数据 */
static char *channel(Monitor *m, int mode)
{
    char b[200] = "vcp(";
    if (mode == 2) {
        status_hex(m, b + 4, sizeof b - 5);
        return sdup(strcat(b, ")"));
    }
    return sdup(mode == 1 || !m->ishkc ? m->caps : "");
}

char *HkcMonitorGetWinAblitiy(WSTR id)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    char *r = m ? channel(m, m->channel) : NULL;
    pthread_mutex_unlock(&mu);
    return r;
}

static int get(WSTR id, int code, int priv)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    int v = m && (!priv || m->privproto) && code >= 0 && code < NVCP ? m->vcp[code] : -1;
    pthread_mutex_unlock(&mu);
    return v;
}

static BOOL set(WSTR id, int code, int val, int priv)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    BOOL ok = m && (!priv || m->privproto) && code >= 0 && code < NVCP && (m->vcp[code] != -1 || (!priv && code == 0x51));
    if (ok && code == 0x51) m->channel = val;
    if (ok && code == 0x57)   /* 恢复当前模式的出厂值 */
        for (int c = 0; c < NVCP; c++)
            if (c != 0x26) m->vcp[c] = m->start[c];
    if (ok && code != 0x57) m->vcp[code] = val;
    pthread_mutex_unlock(&mu);
    return ok;
}

int32_t HkcMonitorGetVcpValue(WSTR id, int32_t code) { return get(id, code, 1); }
int32_t HkcMonitorGetWinVcpValue(WSTR id, int32_t code) { return get(id, code, 0); }
BOOL HkcMonitorSetVcpValue(WSTR id, int32_t code, int32_t v) { return set(id, code, v, 1); }
BOOL HkcMonitorSetWinVcpValue(WSTR id, int32_t code, int32_t v) { return set(id, code, v, 0); }
int32_t HkcMonitorGetWmiBrightness(WSTR id) { return get(id, 0x10, 0); }
BOOL HkcMonitorSetWmiBrightness(WSTR id, int32_t v) { return set(id, 0x10, v, 0); }

/* 私有协议字符串：0x59 为状态块，0x51 为当前能力通道的内容 */
char *HkcMonitorGetVcpStringValue(WSTR id, int32_t code)
{
    char b[100];
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    char *r = NULL;
    if (m && m->privproto && code == 0x59) { status_hex(m, b, sizeof b); r = sdup(b); }
    if (m && m->privproto && code == 0x51) r = channel(m, m->channel);
    pthread_mutex_unlock(&mu);
    return r;
}

BOOL HkcMonitorSetVCPStringValue(WSTR id, int32_t code, WSTR v)
{
    char s[64];
    u8(v, s, sizeof s);
    return set(id, code, atoi(s), 1);
}

/* ---------- 导出：分辨率、旋转、HDR、ICC、主显示器、窗口 ---------- */
char *HkcMonitorGetDisplayResolutions(WSTR id)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    char *r = m ? sdup(m->resolutions) : NULL;
    pthread_mutex_unlock(&mu);
    return r;
}

/* 0 = 成功 */
int32_t HkcMonitorSetDisplayResolution(WSTR id, WSTR res)
{
    char r[64], key[70];
    int w, h, hz = 0, rc = 1;
    u8(res, r, sizeof r);
    snprintf(key, sizeof key, ",%s,", r);
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    char list[260];
    if (m) snprintf(list, sizeof list, ",%s,", m->resolutions);
    if (m && strstr(list, key) && sscanf(r, "%dx%d", &w, &h) == 2) {
        snprintf(m->resolution, sizeof m->resolution, "%.31s", r);
        hz = m->refreshrate;
        rc = 0;
    }
    char *mid = m ? sdup(m->id) : NULL;
    pthread_mutex_unlock(&mu);
    if (rc == 0 && attr_cb) attr_cb(mid, w, h, hz);
    else free(mid);
    return rc;
}

BOOL HkcMonitorScreenRotation(WSTR id, int32_t rotation)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    BOOL ok = m && rotation >= 0 && rotation <= 3;
    if (ok) m->rotation = rotation;
    pthread_mutex_unlock(&mu);
    return ok;
}

/* Windows HDR 开关即 VCP 0x55（1 开，2 关） */
BOOL HkcMonitorEnableHDR(WSTR id, BOOL enable) { return set(id, 0x55, enable ? 1 : 2, 0); }

BOOL HkcMonitorSetUseICCProfile(WSTR id, int32_t flag)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    if (m) m->use_icc = flag;
    pthread_mutex_unlock(&mu);
    return m != NULL;
}

BOOL HkcMonitorUseICCProfile(WSTR id, WSTR iccFile)
{
    char f[260];
    u8(iccFile, f, sizeof f);
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    BOOL ok = m && access(f, R_OK) == 0;
    if (ok) snprintf(m->icc, sizeof m->icc, "%s", f);
    pthread_mutex_unlock(&mu);
    return ok;
}

BOOL HkcMonitorSetMainMonitor(WSTR id)
{
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    for (int i = 0; m && i < nmon; i++) mons[i].main = &mons[i] == m;
    pthread_mutex_unlock(&mu);
    return m != NULL;
}

char *HkcMonitorGetScreenAndWinInfo(WSTR id)
{
    char b[700] = "{";
    int w = 0, h = 0;
    pthread_mutex_lock(&mu);
    Monitor *m = find(id);
    if (m) {
        sscanf(m->resolution, "%dx%d", &w, &h);
        jkv(b, sizeof b, "id", m->id);
        jkv(b, sizeof b, "foreground", foreground);
        sprintf(b + strlen(b), "\"width\":%d,\"height\":%d,\"refreshrate\":%d,\"rotation\":%d,\"main\":%d}",
                w, h, m->refreshrate, m->rotation, m->main);
    }
    pthread_mutex_unlock(&mu);
    return m ? sdup(b) : NULL;
}

char *HkcMonitorGetWinList(void)
{
    char b[300] = "[";
    pthread_mutex_lock(&mu);
    if (foreground[0]) jstr(b, sizeof b, foreground);
    pthread_mutex_unlock(&mu);
    return sdup(strcat(b, "]"));
}

BOOL HkcMonitorSetWinPosAndSize(int32_t x, int32_t y, int32_t w, int32_t h, int32_t hwnd) { return w > 0 && h > 0; }

/* 窗口配置：按窗口名保存一条参数串 */
static struct { char name[128], param[256]; } winconf[32];
void HkcMonitorSetWinConfig(WSTR winName, WSTR strParam)
{
    char n[128];
    u8(winName, n, sizeof n);
    pthread_mutex_lock(&mu);
    int i = 0;
    while (i < 31 && winconf[i].name[0] && strcmp(winconf[i].name, n)) i++;
    snprintf(winconf[i].name, sizeof winconf[i].name, "%s", n);
    u8(strParam, winconf[i].param, sizeof winconf[i].param);
    pthread_mutex_unlock(&mu);
}

char *HkcMonitorGetWinConfig(WSTR winName)
{
    char n[128], *r = NULL;
    u8(winName, n, sizeof n);
    pthread_mutex_lock(&mu);
    for (int i = 0; i < 32 && !r; i++)
        if (winconf[i].name[0] && !strcmp(winconf[i].name, n)) r = sdup(winconf[i].param);
    pthread_mutex_unlock(&mu);
    return r ? r : sdup("");
}
