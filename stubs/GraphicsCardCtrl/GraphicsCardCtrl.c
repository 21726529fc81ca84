/*
 * 替身：GraphicsCardCtrl.dll（经显卡 I2C 走 DDC/CI 的访问库，JallaRo 的 GraphicCardI2CCtrl.cs 调用）
 * 以及接在它 DDC 总线上的一台 RENNOVIA 定标器。只在非 Windows 下由 stubs/Stubs.targets 编译成
 * libGraphicsCardCtrl.so，Windows 上不用。
 *
 * 定标器的显示器名、model/panel/board/chip 名、FW 版本等取自本库旁的 scaler.txt。
 * 它按自己的状态应答 RENNOVIAIspTask 发的 CC xx 命令：工具标志、R2Reset51 标志、芯片检查、版本与名字，
 * 烧录时 F2 定下映像长度（缓冲区填 0xFF），F4 把数据写在计数处并累加计数与 16 位和，F5 报出二者，
 * F6 改计数并清和，F7 用整个缓冲区的 16 位和核对主机给的和，F8 报结果（2 成功，1 失败）。
 * 帧：写入 [51, 80|n, 数据 n 字节, 异或校验（含 6E）]，校验不对的帧不理；应答 [6E, 80|n, 数据, 校验]。
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef const char *(*PCallBack)(const char *strParam);

static struct
{
    char monitor[14], model[20], panel[30], board[30], chip[20], fwversion[45], version[6];
    int chiptype, images, gpu, port;
} cfg;

static struct
{
    int loaded, selected;
    uint8_t toolFlag, r2Reset51, status;
    uint8_t *image;
    uint32_t imageLen, count;
    uint16_t sum;
    uint8_t reply[64];
    uint32_t replyLen;
} dev;

static PCallBack g_callBack;
static int g_ctrl; /* 控制对象的句柄只是它的地址 */

static void set_text(char *dst, size_t size, const char *value)
{
    snprintf(dst, size, "%s", value);
}

static void load_config(void)
{
    char path[4096], line[256];
    Dl_info info;
    FILE *f;
    if (dev.loaded)
        return;
    dev.loaded = 1;
    dev.status = 0x99; /* 空闲 */
    if (!dladdr((void *)load_config, &info) || !info.dli_fname)
        return;
    snprintf(path, sizeof path, "%s", info.dli_fname);
    strcpy(strrchr(path, '/') ? strrchr(path, '/') + 1 : path, "scaler.txt");
    f = fopen(path, "r");
    if (!f)
        return;
    while (fgets(line, sizeof line, f))
    {
        char *eq = strchr(line, '='), *end;
        if (line[0] == '#' || !eq)
            continue;
        *eq++ = 0;
        end = eq + strcspn(eq, "\r\n");
        *end = 0;
        if (!strcmp(line, "monitor")) set_text(cfg.monitor, sizeof cfg.monitor, eq);
        else if (!strcmp(line, "model")) set_text(cfg.model, sizeof cfg.model, eq);
        else if (!strcmp(line, "panel")) set_text(cfg.panel, sizeof cfg.panel, eq);
        else if (!strcmp(line, "board")) set_text(cfg.board, sizeof cfg.board, eq);
        else if (!strcmp(line, "chip")) set_text(cfg.chip, sizeof cfg.chip, eq);
        else if (!strcmp(line, "fwversion")) set_text(cfg.fwversion, sizeof cfg.fwversion, eq);
        else if (!strcmp(line, "version")) set_text(cfg.version, sizeof cfg.version, eq);
        else if (!strcmp(line, "chiptype")) cfg.chiptype = atoi(eq);
        else if (!strcmp(line, "images")) cfg.images = atoi(eq);
        else if (!strcmp(line, "gpu")) cfg.gpu = atoi(eq);
        else if (!strcmp(line, "port")) cfg.port = atoi(eq);
    }
    fclose(f);
}

/* ---------- 定标器 ---------- */

static void reply(const uint8_t *data, uint32_t n)
{
    uint8_t chk = 0x50;
    uint32_t i;
    dev.reply[0] = 0x6E;
    dev.reply[1] = (uint8_t)(0x80 | n);
    memcpy(dev.reply + 2, data, n);
    for (i = 0; i < n + 2; i++)
        chk ^= dev.reply[i];
    dev.reply[n + 2] = chk;
    dev.replyLen = n + 3;
}

static void reply_byte(uint8_t b) { reply(&b, 1); }

static void reply_le32(uint32_t v)
{
    uint8_t d[4] = {(uint8_t)v, (uint8_t)(v >> 8), (uint8_t)(v >> 16), (uint8_t)(v >> 24)};
    reply(d, 4);
}

static uint32_t le32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

/* 01 7B 00 5x：model / panel / board / chip 名，应答 [00, 5x, 00, 长度, 名字] */
static void reply_name(uint8_t which)
{
    const char *names[] = {cfg.model, cfg.panel, cfg.board, cfg.chip};
    uint8_t d[48] = {0x00, which, 0x00};
    size_t len = strlen(names[which - 0x50]);
    d[3] = (uint8_t)len;
    memcpy(d + 4, names[which - 0x50], len);
    reply(d, (uint32_t)len + 4);
}

static void command(const uint8_t *p, uint32_t n)
{
    uint32_t i, total = 0;
    dev.replyLen = 0;
    if (n >= 4 && p[0] == 0x01 && p[1] == 0x7B && p[2] == 0x00 && p[3] >= 0x50 && p[3] <= 0x53)
    {
        reply_name(p[3]);
        return;
    }
    if (n < 2 || p[0] != 0xCC)
        return;
    switch (p[1])
    {
    case 0x90: /* 工具标志 */
        if (n >= 3)
            dev.toolFlag = p[2];
        break;
    case 0xA9:
        reply_byte(dev.toolFlag);
        break;
    case 0x89: /* R2Reset51 标志：01 en 写，00 读 */
        if (n >= 4 && p[2] == 0x01)
            dev.r2Reset51 = p[3];
        else
            reply_byte(dev.r2Reset51);
        break;
    case 0xFE: /* 芯片检查：回 (r1+r2) */
        if (n >= 4)
        {
            uint8_t d[2] = {(uint8_t)cfg.chiptype, (uint8_t)(p[2] + p[3])};
            reply(d, 2);
        }
        break;
    case 0x3A:
        reply((const uint8_t *)cfg.version, 5);
        break;
    case 0xDC:
        reply((const uint8_t *)cfg.fwversion, (uint32_t)strlen(cfg.fwversion));
        break;
    case 0xF9:
        reply_byte((uint8_t)cfg.images);
        break;
    case 0xFB: /* 重启 */
        dev.toolFlag = 0;
        dev.r2Reset51 = 0;
        dev.status = 0x99;
        break;
    case 0xF2: /* 映像长度：缓冲区重置为 0xFF */
        if (n >= 6)
        {
            dev.imageLen = le32(p + 2);
            free(dev.image);
            dev.image = malloc(dev.imageLen ? dev.imageLen : 1);
            memset(dev.image, 0xFF, dev.imageLen);
            dev.count = 0;
            dev.sum = 0;
            dev.status = 0x99;
        }
        break;
    case 0xF3:
        reply_le32(dev.imageLen);
        break;
    case 0xF4: /* 数据写在计数处 */
        for (i = 2; i < n; i++, dev.count++)
        {
            if (dev.count < dev.imageLen)
                dev.image[dev.count] = p[i];
            dev.sum += p[i];
        }
        break;
    case 0xF5:
    {
        uint8_t d[6] = {(uint8_t)dev.sum, (uint8_t)(dev.sum >> 8), (uint8_t)dev.count, (uint8_t)(dev.count >> 8),
                        (uint8_t)(dev.count >> 16), (uint8_t)(dev.count >> 24)};
        reply(d, 6);
        break;
    }
    case 0xF6:
        if (n >= 6)
        {
            dev.count = le32(p + 2);
            dev.sum = 0;
        }
        break;
    case 0xF7: /* 整个映像的 16 位和与主机给的核对 */
        if (n >= 4)
        {
            for (i = 0; i < dev.imageLen; i++)
                total += dev.image[i];
            dev.status = (uint16_t)total == (uint16_t)(p[2] | p[3] << 8) ? 2 : 1;
        }
        break;
    case 0xF8:
        reply_byte(dev.status);
        break;
    }
}

/* ---------- GraphicsCardCtrl.dll 的导出 ---------- */

void SetCallBack(PCallBack pCallBack) { g_callBack = pCallBack; }

void *CreateGraphicCardCtrl(int graphicCardType)
{
    load_config();
    return &g_ctrl;
}

void DisposeGraphicCardCtrl(void) {}

unsigned char InitGraphicCardCtrl(void *ctrl)
{
    load_config();
    return 1;
}

int DllGetGraphicCardType(void *ctrl) { return cfg.gpu; }

int GetPortType(void *ctrl, unsigned char idx) { return cfg.port; }

unsigned char DllGetMonitorName(void *ctrl, unsigned char *name)
{
    memcpy(name, cfg.monitor, 13);
    return 1;
}

unsigned char InitConnectedRENNOVIAMonitor(void *ctrl)
{
    load_config();
    return 1;
}

void SetConnectedMonitorIndex(void *ctrl, unsigned char idx) { dev.selected = idx; }

/* EDID 名：13 字节，名字后跟 0x0A */
void GetMonitorNameByIndex(void *ctrl, unsigned char idx, unsigned char *pName)
{
    size_t len = strlen(cfg.monitor);
    memset(pName, 0, 13);
    memcpy(pName, cfg.monitor, len);
    if (len < 13)
        pName[len] = 0x0A;
}

unsigned char DDCWrite(void *ctrl, unsigned char slaveAddr, unsigned int wrLen, const unsigned char *wrBuf)
{
    uint8_t chk = 0x6E;
    uint32_t n, i;
    if (slaveAddr != 0x6E || dev.selected != 0 || wrLen < 3)
        return 0;
    n = wrBuf[1] & 0x7F;
    if (wrBuf[0] != 0x51 || !(wrBuf[1] & 0x80) || wrLen < n + 3)
        return 1;
    for (i = 0; i < n + 2; i++)
        chk ^= wrBuf[i];
    if (chk == wrBuf[n + 2])
        command(wrBuf + 2, n);
    return 1;
}

unsigned char DDCRead(void *ctrl, unsigned char slaveAddr, unsigned int rdLen, unsigned char *rdBuf)
{
    if (slaveAddr != 0x6F || dev.selected != 0)
        return 0;
    if (dev.replyLen == 0)
        reply((const uint8_t *)"", 0); /* 空消息 6E 80 BE */
    memset(rdBuf, 0, rdLen);
    memcpy(rdBuf, dev.reply, rdLen < dev.replyLen ? rdLen : dev.replyLen);
    return 1;
}
