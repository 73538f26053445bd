#!/usr/bin/env python3
"""Stand-in for the Nirvanix storage service, for tries and tests on this machine only.

Written from what TorbeRo.NirvanixClient sends and reads (NirvanixConnection and StorageClient in
TorbeRo.NirvanixClient.Nirvanix, and the part's reply parsers). It keeps one account's folders and files in memory
and listens on 127.0.0.1 only. The XML element names are the ones the client's parsers read, that
is the placeholders its string accessors give (e.g. "Resources.xnGetListingResult").

usage: nirvanix_server.py [--port N] [--app-key K] [--user U] [--password P]
Prints "PORT <n>" once it listens (port 0 picks a free one).
"""
import argparse
import sys
import threading
import time
import uuid
from email.utils import formatdate
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse
from xml.sax.saxutils import escape

META = "x-nirvanix-meta-"
PAGE_SIZE = 500
R, S = "Resources.", "ResourceStrings."


def el(name, *children, text=None):
    body = escape(str(text)) if text is not None else "".join(children)
    return "<%s>%s</%s>" % (name, body, name)


def iso(t):
    return time.strftime("%Y-%m-%dT%H:%M:%SZ", time.gmtime(t))


class Store:
    def __init__(self):
        self.lock = threading.Lock()
        self.folders = {"/": {"meta": {}, "created": time.time(), "datacenter": "US", "logging": None, "acl": None}}
        self.files = {}

    @staticmethod
    def norm(path):
        parts = [p for p in (path or "").split("/") if p]
        return "/" + "/".join(parts)

    @staticmethod
    def parent(path):
        return path.rsplit("/", 1)[0] or "/"

    def make_folders(self, path, datacenter=None):
        if path in self.files:
            raise Fault(409, "a file stands at " + path)
        if path != "/" and self.parent(path) not in self.folders:
            self.make_folders(self.parent(path))
        if path not in self.folders:
            self.folders[path] = {"meta": {}, "created": time.time(), "datacenter": datacenter or "US", "logging": None, "acl": None}
        return self.folders[path]

    def children(self, path):
        folders = sorted(p for p in self.folders if p != "/" and self.parent(p) == path)
        files = sorted(p for p in self.files if self.parent(p) == path)
        return folders, files

    def item(self, path):
        return self.files.get(path) or self.folders.get(path)


class Fault(Exception):
    def __init__(self, code, message):
        Exception.__init__(self, message)
        self.code, self.message = code, message


def status_reply(token=None, code=S + "Dz", message=None):
    parts = [el(S + "CV", text=code)]
    if token is not None:
        parts.append(el(S + "dA", text=token))
    if message is not None:
        parts.append(el(S + "Cv", text=message))
    return el(S + "CW", *parts)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    # ---- plumbing
    def reply(self, code, body=b"", ctype="text/xml; charset=utf-8", headers=None, head=False):
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def body(self):
        n = int(self.headers.get("Content-Length") or 0)
        if n:
            return self.rfile.read(n)
        if self.headers.get("Transfer-Encoding", "").lower() == "chunked":
            data = b""
            while True:
                size = int(self.rfile.readline().strip().split(b";")[0], 16)
                if size == 0:
                    self.rfile.readline()
                    return data
                data += self.rfile.read(size)
                self.rfile.readline()
        return b""

    def meta_headers(self):
        return {k[len(META):]: v for k, v in self.headers.items() if k.lower().startswith(META)}

    def do_GET(self):
        self.dispatch("GET")

    def do_POST(self):
        self.dispatch("POST")

    def do_HEAD(self):
        self.dispatch("HEAD")

    def dispatch(self, method):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        data = self.body() if method == "POST" else b""
        server = self.server
        try:
            if url.path == "/ws/Authentication/Login.ashx":
                if (q.get("appKey"), q.get("username"), q.get("password")) != server.account:
                    raise Fault(401, "login failed")
                token = uuid.uuid4().hex
                server.sessions.add(token)
                return self.reply(200, status_reply(token=token))
            if url.path == "/Download.ashx" and q.get("downloadToken"):
                expires = server.download_tokens.get((q["downloadToken"], Store.norm(q.get("filePath"))))
                if expires is None or expires < time.time():
                    raise Fault(403, "download link expired")
            elif q.get("sessionToken") not in server.sessions:
                raise Fault(401, "session not valid")
            with server.store.lock:
                handler = ROUTES.get(url.path)
                if handler is None:
                    raise Fault(404, "no such call " + url.path)
                handler(self, server.store, q, data, method)
        except Fault as f:
            self.reply(f.code, status_reply(code=str(f.code), message=f.message), head=method == "HEAD")

    # ---- calls
    def list_folder(self, store, q, data, method):
        path = Store.norm(q.get("folderPath"))
        if path not in store.folders:
            raise Fault(404, "no folder " + path)
        page, size = int(q.get("pageNumber", 1)), int(q.get("pageSize", PAGE_SIZE))
        folders, files = store.children(path)
        items = [("d", p) for p in folders] + [("f", p) for p in files]
        chunk = items[(page - 1) * size:page * size]
        out = [el(R + "xnPath", text=path.lstrip("/")),
               el(R + "xnResultSetFirstRecordNumber", text=(page - 1) * size + 1 if chunk else 0),
               el(R + "xnResultSetRecordCount", text=len(chunk)),
               el(R + "xnTotalRecordCount", text=len(folders)),
               el(R + "xnTotalRecordCoun", text=len(files))]
        for kind, p in chunk:
            if kind == "d":
                out.append(el(R + "xnFolderListEntry", el(R + "xnName", text=p.rsplit("/", 1)[1]),
                              el(R + "xnLastModified", text=iso(store.folders[p]["created"]))))
            else:
                f = store.files[p]
                out.append(el(R + "xnFileListEntry", el(R + "xnPath", text=p.lstrip("/")),
                              el(R + "xnFileSizeBytes", text=len(f["data"])),
                              el(R + "xnLastModified", text=iso(f["modified"]))))
        self.reply(200, el(R + "xnGetListingResult", *out))

    def create_folders(self, store, q, data, method):
        path = Store.norm(q.get("folderPath"))
        if path == "/":
            raise Fault(400, "no folder name")
        store.make_folders(path, q.get("datacenter"))
        bucket = path.split("/")[1]
        self.reply(200, el(R + "xnMakeFolderResult", el(R + "xnBucketName", text=bucket),
                           el(R + "xnFilderPath", text=path), el(R + "xnFolderId", text=uuid.uuid5(uuid.NAMESPACE_URL, path).hex)))

    def delete_files(self, store, q, data, method):
        path = Store.norm(q.get("filePath"))
        if store.files.pop(path, None) is None:
            raise Fault(404, "no file " + path)
        self.reply(200, status_reply())

    def delete_folders(self, store, q, data, method):
        path = Store.norm(q.get("folderPath"))
        if path == "/" or path not in store.folders:
            raise Fault(404, "no folder " + path)
        inside = path + "/"
        for table in (store.files, store.folders):
            for p in [p for p in table if p == path or p.startswith(inside)]:
                del table[p]
        self.reply(200, status_reply())

    def upload(self, store, q, data, method):
        path = Store.norm(q.get("destFilePath"))
        if path.count("/") < 2:
            raise Fault(400, "files go inside a folder")
        if path in store.folders:
            raise Fault(409, "a folder stands at " + path)
        store.make_folders(Store.parent(path))
        store.files[path] = {"data": data, "meta": self.meta_headers(), "modified": time.time(), "acl": None}
        self.reply(200, el(R + "xnUploadResult", el(R + "xnBucketName", text=path.split("/")[1]),
                           el(R + "xnFileName", text=path.rsplit("/", 1)[1])))

    def download(self, store, q, data, method):
        path = Store.norm(q.get("filePath"))
        item = store.item(path)
        if item is None or (method == "GET" and path not in store.files):
            raise Fault(404, "no file " + path)
        headers = {META + k: v for k, v in item["meta"].items()}
        modified = item.get("modified", item.get("created"))
        headers["Last-Modified"] = formatdate(modified, usegmt=True)
        body, code = item.get("data", b""), 200
        if self.headers.get("Range", "").startswith("bytes="):
            first, last = self.headers["Range"][len("bytes="):].split("-")
            first = int(first)
            last = min(int(last) if last else len(body) - 1, len(body) - 1)
            headers["Content-Range"] = "bytes %d-%d/%d" % (first, last, len(body))
            body, code = body[first:last + 1], 206
        self.reply(code, body, "application/octet-stream", headers, head=method == "HEAD")

    def set_metadata(self, store, q, data, method):
        item = store.item(Store.norm(q.get("path")))
        if item is None:
            raise Fault(404, "no item " + q.get("path", ""))
        item["meta"] = self.meta_headers()
        self.reply(200, status_reply())

    def copy_files(self, store, q, data, method):
        src, dst = Store.norm(q.get("srcFilePath")), Store.norm(q.get("destFilePath"))
        f = store.files.get(src)
        if f is None:
            self.reply(200, el(S + "dg", el(S + "dj", text="no file " + src), el(S + "dK", text=uuid.uuid4().hex)))
            return
        store.make_folders(Store.parent(dst))
        meta = self.meta_headers() if method == "POST" else dict(f["meta"])
        store.files[dst] = {"data": f["data"], "meta": meta, "modified": time.time(), "acl": None}
        self.reply(200, el(S + "dH", el(S + "dh", text=uuid.uuid5(uuid.NAMESPACE_URL, dst).hex),
                           el(S + "dI", text=dst.split("/")[1]), el(S + "di", text=dst.split("/", 2)[2]),
                           el(S + "dJ", text=iso(store.files[dst]["modified"]))))

    def storage_location(self, store, q, data, method):
        folder = store.folders.get(Store.norm(q.get("folderPath")))
        if folder is None:
            raise Fault(404, "no folder " + q.get("folderPath", ""))
        self.reply(200, folder["datacenter"], "text/plain")

    def download_token(self, store, q, data, method):
        path = Store.norm(q.get("filePath"))
        if path not in store.files:
            raise Fault(404, "no file " + path)
        token = uuid.uuid4().hex
        self.server.download_tokens[(token, path)] = time.time() + int(q.get("expiration") or 0)
        self.reply(200, status_reply(token=token))

    def get_logging(self, store, q, data, method):
        folder = store.folders.get(Store.norm(q.get("folderPath")))
        if folder is None:
            raise Fault(404, "no folder " + q.get("folderPath", ""))
        log = folder["logging"]
        inner = el(S + "de", el(S + "dF", text=log[0]), el(S + "df", text=log[1])) if log else ""
        self.reply(200, el(S + "dG", inner))

    def set_logging(self, store, q, data, method):
        folder = store.folders.get(Store.norm(q.get("folderPath")))
        if folder is None:
            raise Fault(404, "no folder " + q.get("folderPath", ""))
        on = q.get("enabled") == "true"
        folder["logging"] = (q.get("targetBucket", ""), q.get("targetPrefix", "")) if on else None
        self.reply(200, status_reply())

    def get_acl(self, store, q, data, method):
        item = store.item(Store.norm(q.get("path")))
        if item is None:
            raise Fault(404, "no item " + q.get("path", ""))
        owner = self.server.account[1]
        text = item["acl"] or "True\t%s\t%s\nFULL_CONTROL\t%s\t%s\tFalse\n" % (owner, owner, owner, owner)
        self.reply(200, text, "text/plain; charset=utf-8")

    def set_acl(self, store, q, data, method):
        item = store.item(Store.norm(q.get("path")))
        if item is None:
            raise Fault(404, "no item " + q.get("path", ""))
        item["acl"] = data.decode("utf-8")
        self.reply(200, status_reply())


ROUTES = {
    "/ws/IMFS/ListFolder.ashx": Handler.list_folder,
    "/ws/IMFS/CreateFolders.ashx": Handler.create_folders,
    "/ws/IMFS/DeleteFiles.ashx": Handler.delete_files,
    "/ws/IMFS/DeleteFolders.ashx": Handler.delete_folders,
    "/ws/IMFS/CopyFiles.ashx": Handler.copy_files,
    "/ws/IMFS/GetStorageLocation.ashx": Handler.storage_location,
    "/ws/IMFS/GetDownloadToken.ashx": Handler.download_token,
    "/ws/IMFS/GetLogging.ashx": Handler.get_logging,
    "/ws/IMFS/SetLogging.ashx": Handler.set_logging,
    "/ws/Metadata/SetMetadata.ashx": Handler.set_metadata,
    "/ws/Accounting/GetACL.ashx": Handler.get_acl,
    "/ws/Accounting/SetACL.ashx": Handler.set_acl,
    "/Upload.ashx": Handler.upload,
    "/Download.ashx": Handler.download,
}


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=0)
    ap.add_argument("--app-key", default="appkey")
    ap.add_argument("--user", default="user")
    ap.add_argument("--password", default="password")
    a = ap.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    server.daemon_threads = True
    server.account = (a.app_key, a.user, a.password)
    server.sessions, server.download_tokens, server.store = set(), {}, Store()
    print("PORT %d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    sys.exit(main())
