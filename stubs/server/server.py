#!/usr/bin/python3
"""Stand-in for the company's servers that the evvaRen program talks to, all on 127.0.0.1:
the "command" web service (service.axd / web3d.axd), the ABP business API (upload quotas),
the FTP upload server with its server-side unzip, and the plug-in downloads (/plugins/<name>.zip).
State lives in a data folder (--data, default stubs/server/data), runtime state under <data>/state.

  python3 stubs/server/server.py [--data DIR] [--http-port N] [--ftp-port N]   (port 0 = any free port)
  python3 stubs/server/server.py queue add --user NAME FILE.xml                 (a CAD job for that user)
  python3 stubs/server/server.py queue list [--user NAME]
"""
import argparse
import base64
import contextlib
import datetime
import fcntl
import io
import json
import logging
import os
import re
import secrets
import shutil
import sys
import threading
import xml.etree.ElementTree as ET
import zipfile
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

try:
    from Cryptodome.Cipher import DES  # Debian's python3-pycryptodome
    from Cryptodome.Util.Padding import pad
except ImportError:
    if sys.executable != "/usr/bin/python3":  # another python3 first on PATH: use Debian's, which has the packages
        os.execv("/usr/bin/python3", ["/usr/bin/python3"] + sys.argv)
    raise

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.path.join(HERE, "data")
DES_KEY = b"EvR2026!"  # DES-CBC key and IV of the AuthCode; the program's DESEncrypt uses the same
STAMP = "%Y%m%d%H%M%S"
STATUS_NAMES = {"1": "等待", "3": "处理中"}


class Fail(Exception):
    """An error reply with a message for the user."""


def load(name, default):
    path = os.path.join(DATA, name)
    if not os.path.exists(path):
        return default
    with open(path, encoding="utf-8") as f:
        return json.load(f)


def settings():
    return load("settings.json", {})


def users():
    return load("users.json", [])


@contextlib.contextmanager
def state(name):
    """Locks the state folder (also against the command line), yields state/<name>.json, writes it back."""
    folder = os.path.join(DATA, "state")
    os.makedirs(folder, exist_ok=True)
    with open(os.path.join(folder, ".lock"), "w") as lock:
        fcntl.flock(lock, fcntl.LOCK_EX)
        obj = load(os.path.join("state", name + ".json"), {})
        yield obj
        path = os.path.join(folder, name + ".json")
        with open(path + ".tmp", "w", encoding="utf-8") as f:
            json.dump(obj, f, ensure_ascii=False, indent=1)
        os.replace(path + ".tmp", path)


def next_id(st, key):
    n = st.get(key, 1)
    st[key] = n + 1
    return str(n)


def now():
    return datetime.datetime.now()


# ---- command service -------------------------------------------------------------------------

def encrypt(text):
    return base64.b64encode(DES.new(DES_KEY, DES.MODE_CBC, iv=DES_KEY).encrypt(pad(text.encode("utf-8"), 8))).decode()


def session(code):
    with state("sessions") as s:
        v = s.get(code or "")
    if v is None or v["Expires"] < now().strftime(STAMP):
        raise Fail("授权码无效或已过期，请重新登录")
    return v


def login(p):
    u = next((u for u in users() if u["UserName"] == p.get("userName") and u["Password"] == p.get("password")), None)
    if u is None:
        raise Fail("用户名或密码错误")
    t = now()
    issued, expires = t.strftime(STAMP), (t + datetime.timedelta(hours=settings().get("SessionHours", 12))).strftime(STAMP)
    code = encrypt("^-^".join([u["UserId"], u["UserName"], u["DeptId"], issued, expires, secrets.token_hex(8), "evvaRen", u["Role"]]))
    with state("sessions") as s:
        for k in [k for k, v in s.items() if v["Expires"] < issued]:
            del s[k]
        s[code] = {"UserName": u["UserName"], "UserId": u["UserId"], "DeptId": u["DeptId"], "Role": u["Role"], "Expires": expires}
    return {"UserId": u["UserId"], "UserName": u["UserName"], "AuthCode": code, "DeptId": u["DeptId"]}


def setting_value(p):
    value = settings().get("SystemSettings", {}).get(p.get("systemName"), {}).get(p.get("settingKey"))
    if value is None:
        raise Fail("找不到设置：%s/%s" % (p.get("systemName"), p.get("settingKey")))
    return value


def material_list(p):
    known = {m["Id"]: m for m in load("materials.json", [])}
    return [{"Id": known[i]["Id"], "Name": known[i]["Name"], "Path": known[i]["Path"]} for i in map(str, p.get("ids") or []) if i in known]


def next_queue(p):
    with state("queues") as q:
        waiting = [r for r in q.get("Items", []) if r["UID"] == str(p.get("UID")) and r["Status"] == "1"]
    return min(waiting, key=lambda r: (r["CreateDate"], int(r["QueueId"])))["QueueId"] if waiting else ""


def find_queue(q, queue_id):
    row = next((r for r in q.get("Items", []) if r["QueueId"] == str(queue_id)), None)
    if row is None:
        raise Fail("找不到任务：%s" % queue_id)
    return row


def get_queue(p):
    with state("queues") as q:
        row = find_queue(q, p.get("queueId"))
    return {k: row[k] for k in ("QueueId", "UID", "Content", "Status", "CreateDate")}


def update_status(p):
    with state("queues") as q:
        find_queue(q, p.get("queueId"))["Status"] = str(p["status"])
    return True


def create_upload(p):
    row = json.loads(p["jsonUploadFileQueue"])
    if not row.get("FILEPATH"):
        raise Fail("缺少 FILEPATH")
    with state("uploads") as u:
        row["QUEID"] = next_id(u, "NextQueue")
        u.setdefault("Queue", []).append(row)
    schedule_unpack(row["QUEID"])
    return True


def schedule_unpack(queid):
    t = threading.Timer(settings().get("UnzipDelaySeconds", 6), unpack, [queid])
    t.daemon = True
    t.start()


def zip_name(info):
    name = info.filename
    if not info.flag_bits & 0x800:  # no UTF-8 flag: Python read it as cp437; SharpZipLib may have written UTF-8 or GBK
        raw = name.encode("cp437")
        for enc in ("utf-8", "gbk"):
            try:
                name = raw.decode(enc)
                break
            except UnicodeDecodeError:
                pass
    return name.replace("\\", "/")


def extract(filepath):
    """Unpacks <data>/ftp/<FILEPATH> into <data>/state/unpack/<FILEPATH without .zip>; returns (ok, failed names)."""
    root = os.path.join(DATA, "ftp")
    rel = filepath.replace("\\", "/").strip("/")
    src = os.path.normpath(os.path.join(root, rel))
    if not src.startswith(root + os.sep) or not os.path.isfile(src):
        return False, "找不到上传的文件：" + filepath
    dest = os.path.normpath(os.path.join(DATA, "state", "unpack", os.path.splitext(rel)[0]))
    failed = []
    try:
        with zipfile.ZipFile(src) as z:
            for info in z.infolist():
                name = zip_name(info)
                target = os.path.normpath(os.path.join(dest, name))
                if not target.startswith(dest + os.sep):
                    failed.append(name)
                elif name.endswith("/"):
                    os.makedirs(target, exist_ok=True)
                else:
                    try:
                        os.makedirs(os.path.dirname(target), exist_ok=True)
                        with z.open(info) as f, open(target, "wb") as out:
                            shutil.copyfileobj(f, out)
                    except Exception:
                        failed.append(name)
                        if os.path.exists(target):
                            os.remove(target)
    except (zipfile.BadZipFile, OSError) as e:
        return False, "压缩文件无法打开：%s (%s)" % (filepath, e)
    return not failed, ",".join(failed)


def unpack(queid):
    with state("uploads") as u:
        row = next((r for r in u.get("Queue", []) if r["QUEID"] == queid), None)
    if row is None:
        return
    ok, message = extract(row["FILEPATH"])
    with state("uploads") as u:
        u["Queue"] = [r for r in u.get("Queue", []) if r["QUEID"] != queid]
        result = {"QUEID4": next_id(u, "NextResult")}
        result.update({k: row.get(k) for k in ("FILENAME", "FILESIZE", "FILEPATH", "AUTHCODE", "AUTHOR", "CREATEDATE", "QUETYPE")})
        result.update({"FAILOROK": 1 if ok else 0, "QUERESULT": message})
        u.setdefault("Results", []).append(result)


def upload_list(table):
    def run(p):
        m = re.search(r"FILEPATH\s*=\s*'((?:[^']|'')*)'", p.get("where") or "", re.I)
        path = m.group(1).replace("''", "'") if m else None
        with state("uploads") as u:
            rows = [r for r in u.get(table, []) if path is None or r.get("FILEPATH") == path]
        o = re.match(r"\s*(\w+)(?:\s+(ASC|DESC))?\s*$", p.get("orderBy") or "", re.I)
        if o:
            key = lambda r: (lambda s: (not s.isdigit(), int(s) if s.isdigit() else 0, s))(str(r.get(o.group(1), "")))
            rows.sort(key=key, reverse=(o.group(2) or "").upper() == "DESC")
        return {"ReturnList": rows, "TotalResults": len(rows)}
    return run


COMMANDS = {
    "user/login": login,
    "systemsetting/getsystemsettingvalue": setting_value,
    "material/getmateriallist": material_list,
    "queues/getnextqueueforcadbyuid": next_queue,
    "queues/getqueues": get_queue,
    "queues/updatestatus": update_status,
    "uploadfilequeue/createuploadfilequeuenew": create_upload,
    "uploadfilequeue/getuploadfilequeuealllist": upload_list("Queue"),
    "uploadfilequeresult/getuploadfilequeresultalllist": upload_list("Results"),
}


def command(form):
    """Reply {"Status","JSON" (JSON text as a string),"InfoMessage","ErrorMessage"} to command=<Class/Method>&params=<JSON>."""
    cmd = form.get("command", [""])[0].strip().lower()
    try:
        p = json.loads(form.get("params", [""])[0] or "{}")
        if cmd not in COMMANDS:
            raise Fail("未知命令：" + form.get("command", [""])[0])
        static = cmd == "systemsetting/getsystemsettingvalue" and p.get("authCode") == settings().get("StaticAuthCode")
        if cmd != "user/login" and not static:
            session(p.get("authCode"))
        return {"Status": 200, "JSON": json.dumps(COMMANDS[cmd](p)), "InfoMessage": "", "ErrorMessage": ""}
    except Fail as e:
        message = str(e)
    except (ValueError, KeyError, TypeError, AttributeError) as e:
        message = "参数错误：%s" % e
    return {"Status": 500, "JSON": "null", "InfoMessage": "", "ErrorMessage": message}


# ---- ABP business API ------------------------------------------------------------------------

def quota(q, dept):
    if dept not in q:
        u = next((u for u in users() if u["DeptId"] == dept), None)
        if u is None:
            raise Fail("找不到部门：" + dept)
        q[dept] = {"Model": u.get("ModelQuota", 0), "Chartle": u.get("TextureQuota", 0)}
    return q[dept]


def business(path, query, body):
    try:
        args = {k.lower(): v for k, v in (json.loads(body) if body.strip() else {}).items()}
        args.update({k.lower(): v[0] for k, v in parse_qs(query).items()})
        dept = str(args.get("deptid", ""))
        if path.endswith("/assetscost/getassetscost"):
            with state("quota") as q:
                left = quota(q, dept)
            result = {"deptId": dept, "modelSurplus": left["Model"], "chartletSurplus": left["Chartle"]}
        elif path.endswith("/assetscost/reduceassetscost"):
            kind, value = str(args.get("assetstype")), int(args.get("value"))
            if kind not in ("Model", "Chartle") or value <= 0:
                raise Fail("参数错误：AssetsType=%s Value=%s" % (kind, value))
            with state("quota") as q:
                left = quota(q, dept)
                if left[kind] < value:
                    result = {"item1": False, "item2": "剩余上传%s次数不够,请充值." % ("模型" if kind == "Model" else "贴图")}
                else:
                    left[kind] -= value
                    result = {"item1": True, "item2": "ok"}
        else:
            return None
        return {"success": True, "result": result, "error": None, "targetUrl": None, "unAuthorizedRequest": False, "__abp": True}
    except (Fail, ValueError, TypeError, AttributeError) as e:
        error = {"code": 0, "message": str(e), "details": None, "validationErrors": None}
        return {"success": False, "result": None, "error": error, "targetUrl": None, "unAuthorizedRequest": False, "__abp": True}


# ---- HTTP ------------------------------------------------------------------------------------

def plugin_zip(name):
    folder = os.path.join(HERE, "plugins", name)
    if not re.fullmatch(r"\w+", name) or not os.path.isdir(folder):
        return None
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w", zipfile.ZIP_DEFLATED) as z:
        for root, _, files in os.walk(folder):
            for f in sorted(files):
                full = os.path.join(root, f)
                z.write(full, os.path.relpath(full, folder))
    return buf.getvalue()


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # answers .NET's "Expect: 100-continue" at once; every reply has a Content-Length
    def do_GET(self):
        self.route(b"")

    def do_POST(self):
        self.route(self.rfile.read(int(self.headers.get("Content-Length") or 0)))

    def route(self, body):
        url = urlsplit(self.path)
        path = re.sub("/+", "/", url.path).lower()
        text = body.decode("utf-8")
        if path.endswith(("/service.axd", "/web3d.axd")):
            form = parse_qs(url.query, keep_blank_values=True)
            form.update(parse_qs(text, keep_blank_values=True))
            return self.reply(200, "application/json; charset=utf-8", json.dumps(command(form)).encode())
        if path.startswith("/api/services/bcs/"):
            reply = business(path, url.query, text)
            if reply is not None:
                return self.reply(200, "application/json; charset=utf-8", json.dumps(reply).encode())
        m = re.fullmatch(r"/plugins/(\w+)\.zip", path)
        data = plugin_zip(m.group(1)) if m and self.command == "GET" else None
        if data is not None:
            return self.reply(200, "application/zip", data)
        self.reply(404, "text/plain; charset=utf-8", b"not found")

    def reply(self, code, ctype, data):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass  # quiet: tests read the "ready" line and may not drain the output


# ---- FTP, start-up and command line ----------------------------------------------------------

def ftp_server(port):
    from pyftpdlib.authorizers import DummyAuthorizer
    from pyftpdlib.handlers import FTPHandler
    from pyftpdlib.log import config_logging
    from pyftpdlib.servers import FTPServer
    config_logging(level=logging.WARNING)
    s = settings()
    root = os.path.join(DATA, "ftp")
    os.makedirs(os.path.join(root, "ALL"), exist_ok=True)  # uploads go to ALL/<user>
    auth = DummyAuthorizer()
    auth.add_user(s.get("FtpUser", "upload"), s.get("FtpPwd", "upload123"), root, perm="elradfmwMT")
    first, last = s.get("FtpPassivePorts", [30000, 30049])
    handler = type("UploadHandler", (FTPHandler,), {"authorizer": auth, "passive_ports": range(first, last + 1),
                                                    "banner": "evvaRen FTP stand-in ready."})
    return FTPServer(("127.0.0.1", port), handler)


def serve(a):
    s = settings()
    http = ThreadingHTTPServer(("127.0.0.1", s.get("HttpPort", 8600) if a.http_port is None else a.http_port), Handler)
    ftp = ftp_server(s.get("FtpPort", 2121) if a.ftp_port is None else a.ftp_port)
    with state("uploads") as u:
        pending = [r["QUEID"] for r in u.get("Queue", [])]
    for queid in pending:  # unpack what a previous run left in the queue
        schedule_unpack(queid)
    threading.Thread(target=http.serve_forever, daemon=True).start()
    print("ready http=%d ftp=%d data=%s" % (http.server_address[1], ftp.address[1], DATA), flush=True)
    ftp.serve_forever(handle_exit=True)


def queue_cmd(a):
    names = {u["UserName"]: u["UserId"] for u in users()}
    if a.user is not None and a.user not in names:
        sys.exit("未知用户：%s" % a.user)
    if a.action == "add":
        with open(a.file, "rb") as f:
            raw = f.read()
        try:
            ET.fromstring(raw)
            text = raw.decode("utf-8-sig")
        except (ET.ParseError, UnicodeDecodeError) as e:
            sys.exit("不是 UTF-8 的 XML 文件：%s (%s)" % (a.file, e))
        content = "{Base64}" + base64.b64encode(zlib.compress(text.encode("utf-8"))).decode()
        with state("queues") as q:
            row = {"QueueId": next_id(q, "Next"), "UID": names[a.user], "UserName": a.user, "Content": content,
                   "Status": "1", "CreateDate": now().isoformat(timespec="seconds")}
            q.setdefault("Items", []).append(row)
        print(row["QueueId"])
    else:
        with state("queues") as q:
            rows = [r for r in q.get("Items", []) if a.user is None or r["UserName"] == a.user]
        for r in rows:
            print("%s\t%s\t%s %s\t%s" % (r["QueueId"], r["UserName"], r["Status"], STATUS_NAMES.get(r["Status"], ""), r["CreateDate"]))


def main():
    global DATA
    common = argparse.ArgumentParser(add_help=False)
    common.add_argument("--data", default=argparse.SUPPRESS, help="data folder (default stubs/server/data)")
    ap = argparse.ArgumentParser(description="Stand-in for the company's servers (see the top of this file).", parents=[common])
    ap.add_argument("--http-port", type=int)
    ap.add_argument("--ftp-port", type=int)
    sub = ap.add_subparsers(dest="cmd")
    qs = sub.add_parser("queue", help="CAD job queue").add_subparsers(dest="action", required=True)
    add = qs.add_parser("add", parents=[common], help="queue an XML file as a CAD job for a user")
    add.add_argument("--user", required=True)
    add.add_argument("file")
    qs.add_parser("list", parents=[common], help="list CAD jobs and their statuses").add_argument("--user")
    a = ap.parse_args()
    DATA = os.path.abspath(getattr(a, "data", DATA))
    if not os.path.isfile(os.path.join(DATA, "settings.json")):
        sys.exit("no settings.json in data folder %s" % DATA)
    queue_cmd(a) if a.cmd == "queue" else serve(a)


if __name__ == "__main__":
    main()
