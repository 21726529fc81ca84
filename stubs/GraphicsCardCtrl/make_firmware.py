#!/usr/bin/env python3
"""造一个给模拟定标器（stubs/GraphicsCardCtrl）刷写的 RENNOVIA 测试固件。

用法：python3 make_firmware.py 输出目录 [scaler.txt]
固件头（Graphic_Card_ISP_Bin_Info，147 字节）写在 0x41380，FW 版本与 model/panel/board/chip 名取自
scaler.txt（缺省为本脚本旁的那份），前 3 个 4 KB 扇区是数据，其余为 0xFF。
文件名 firmware_XXXX.bin 里的 XXXX 是文件全部字节的 16 位和。打印造好的文件路径。
"""
import os
import struct
import sys

HEADER = 0x41380
FIELDS = (("fwversion", 20), ("model", 20), ("panel", 30), ("board", 30), ("chip", 20))

conf = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "scaler.txt")
cfg = {}
for line in open(conf, encoding="utf-8"):
    key, sep, value = line.split("#")[0].partition("=")
    if sep:
        cfg[key.strip()] = value.strip()

header = struct.pack("<IH12s9s", 0x55AA789A, 1, b"2024-06-01", b"12:00:00")
for name, size in FIELDS:
    assert len(cfg[name]) < size, name + " too long"
    header += cfg[name].encode("ascii").ljust(size, b"\0")

image = bytearray(b"\xff" * HEADER) + header
for i in range(3 * 4096):
    image[i] = (i * 7 + 3) & 0xFF

path = os.path.join(sys.argv[1], "firmware_%04X.bin" % (sum(image) & 0xFFFF))
with open(path, "wb") as f:
    f.write(image)
print(path)
