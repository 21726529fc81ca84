#!/usr/bin/env python3
"""替身（stand-in）：厂商云服务器（情景模式云备份、ICC 文件查询）与阿里云短信网关。
只用 Python 3 标准库，只监听 127.0.0.1。Gaming Dock 经 App.config 的 ApiBaseUrl / SmsApiUrl 访问它。

用法：python3 stubs/cloud/cloud_server.py [端口] [数据目录]
  端口：默认 18520（或环境变量 CLOUD_STUB_PORT），与 001_GamingDock/App.config 一致；0 = 任取空闲端口。
        启动后第一行输出 "listening on http://127.0.0.1:<端口>/"。
  数据目录：默认 stubs/cloud/data（或 CLOUD_STUB_DATA）
    configs.json  上传的配置，按 显示器SN + 账号 + 模式(scene) 保存，重启后仍在
    sms.log       每发一条短信追加一行 JSON：{"time", "phone", "code"}
  ICC 文件：stubs/cloud/icc/<iccKey>.icc，经 /icc/<文件名> 下载。

接口（POST，JSON 进 JSON 出，返回 {"code": 200, "message": ..., "data": ...}）：
  /api/displayConfig/saveConfig  SaveConfigRequest {sn, uaccount, type, monitor, monitorType, scene, profile, userMode}
  /api/displayConfig/getConfigs  GetConfigRequest {sn, uaccount} -> data: 该 SN、该账号保存过的全部配置
  /api/app/getIccVersion         IccKeyRequest {iccKey} -> data: [{iccKey, appFile}]
  /sms/send                      阿里云 SendSms 的 {PhoneNumbers, TemplateParam} -> {Code, Message, BizId}
"""
import json
import os
import re
import sys
import threading
import time
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
ICC_DIR = os.path.join(HERE, "icc")
PORT = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("CLOUD_STUB_PORT", "18520"))
DATA_DIR = sys.argv[2] if len(sys.argv) > 2 else os.environ.get("CLOUD_STUB_DATA", os.path.join(HERE, "data"))
CONFIGS = os.path.join(DATA_DIR, "configs.json")
SMS_LOG = os.path.join(DATA_DIR, "sms.log")
lock = threading.Lock()


def load_configs():
    if not os.path.exists(CONFIGS):
        return []
    with open(CONFIGS, encoding="utf-8") as f:
        return json.load(f)


def save_config(req):
    if not req.get("sn"):
        return 400, "sn不能为空", None
    item = {k: req.get(k) for k in ("sn", "uaccount", "type", "monitor", "monitorType", "scene", "profile", "userMode")}
    item["updateTime"] = time.strftime("%Y-%m-%d %H:%M:%S")
    with lock:
        items = [x for x in load_configs()
                 if (x["sn"], x["uaccount"], x["scene"]) != (item["sn"], item["uaccount"], item["scene"])]
        items.append(item)
        with open(CONFIGS, "w", encoding="utf-8") as f:
            json.dump(items, f, ensure_ascii=False, indent=1)
    return 200, "保存成功", None


def get_configs(req):
    with lock:
        items = [x for x in load_configs() if x["sn"] == req.get("sn") and x["uaccount"] == req.get("uaccount")]
    return 200, "success", items


def get_icc_version(server, req):
    name = os.path.basename(req.get("iccKey") or "") + ".icc"
    if name == ".icc" or not os.path.isfile(os.path.join(ICC_DIR, name)):
        return 404, "未找到对应的ICC文件", None
    host, port = server.server_address[:2]
    return 200, "success", [{"iccKey": req["iccKey"], "appFile": f"http://{host}:{port}/icc/{name}"}]


def send_sms(req):
    phone = req.get("PhoneNumbers") or ""
    if not re.fullmatch(r"1\d{10}", phone):
        return {"Code": "isv.MOBILE_NUMBER_ILLEGAL", "Message": "非法手机号"}
    code = json.loads(req.get("TemplateParam") or "{}").get("code")
    with lock, open(SMS_LOG, "a", encoding="utf-8") as f:
        f.write(json.dumps({"time": time.strftime("%Y-%m-%d %H:%M:%S"), "phone": phone, "code": code}) + "\n")
    return {"Code": "OK", "Message": "OK", "BizId": uuid.uuid4().hex}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # 保持连接：HttpClient 会复用连接

    def reply(self, status, body, ctype="application/json; charset=utf-8"):
        if isinstance(body, dict):
            body = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = os.path.join(ICC_DIR, os.path.basename(self.path))
        if self.path.startswith("/icc/") and os.path.isfile(path):
            with open(path, "rb") as f:
                return self.reply(200, f.read(), "application/vnd.iccprofile")
        self.reply(404, {"code": 404, "message": "not found"})

    def do_POST(self):
        req = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
        if self.path == "/sms/send":
            return self.reply(200, send_sms(req))
        api = {"/api/displayConfig/saveConfig": save_config,
               "/api/displayConfig/getConfigs": get_configs,
               "/api/app/getIccVersion": lambda r: get_icc_version(self.server, r)}.get(self.path)
        if api is None:
            return self.reply(404, {"code": 404, "message": "not found"})
        code, message, data = api(req)
        self.reply(200, {"code": code, "message": message, "data": data})

    def log_message(self, fmt, *args):
        sys.stderr.write("cloud stand-in: " + fmt % args + "\n")


if __name__ == "__main__":
    os.makedirs(DATA_DIR, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", PORT), Handler)
    print(f"listening on http://127.0.0.1:{server.server_address[1]}/", flush=True)
    server.serve_forever()
