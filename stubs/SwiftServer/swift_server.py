#!/usr/bin/env python3
"""Stand-in for an OpenStack Swift object store with its sign-in service, for tries and tests of
TorbeRo.OpenStackClient on this machine only (it listens on 127.0.0.1).

Written from what the client (CloudStorageClient, OpenStackTokenProvider, OpenStackAuthBuilder)
sends and reads; it keeps one account's containers and objects in memory:
- sign-in, header form: user and key headers in, token and storage URL headers out;
- sign-in, Keystone v2.0: a JSON body with the credentials (password or API key) and a tenant in,
  the token and a service catalog out; the storage entry has the type the client looks for;
- account: container list (marker, end marker, prefix, limit), HEAD (usage headers), POST (metadata);
- container: PUT (created: 201, exists: 202), HEAD, DELETE (204; 409 when not empty), GET (object
  list with prefix, delimiter (subdir entries), marker, end marker, limit), POST (metadata);
- object: PUT (with a checksum check), GET (whole, or a byte range: 206), HEAD, DELETE, COPY (to the
  destination header's container/name), POST (metadata).
A stale token is answered 403 (the client signs in again on 403); a missing one 401.

The client names its verbs, header names, query names, path and query separators and XML names
through hidden-string tables whose accessors return placeholders ("StringTable.GetString101",
"Messages.AllowedVerb1" ...). The server reads and writes exactly those names, by the role each
one has in the client's code (NAMES below); the verbs follow 003's request classes.

usage: swift_server.py [--port N] [--user U] [--key K] [--tenant T] [--containers a,b,...]
Prints "PORT <n>" once it listens (port 0 picks a free one). GET /_admin/revoke drops every
token (for tests of the client's sign-in again).
"""
import argparse
import hashlib
import json
import threading
import time
import uuid
from email.utils import formatdate
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote
from xml.sax.saxutils import escape, quoteattr

S = "StringTable.GetString"
# Verbs by 003's request classes (FormatValidator.AllowedVerbN); COPY is the client's sixth verb.
VERBS = {"Messages.AllowedVerb1": "GET", "Messages.AllowedVerb2": "DELETE", "Messages.AllowedVerb3": "PUT",
         "Messages.AllowedVerb4": "HEAD", "Messages.AllowedVerb5": "POST", "Messages.AllowedVerb6": "COPY"}
NAMES = {
    "auth_user": S + "119", "auth_key": S + "120", "auth_token": S + "121", "storage_url": S + "122",
    "account_meta": S + "123", "account_count_1": S + "124", "account_count_2": S + "125",
    "account_count_3": S + "126", "container_meta": S + "128", "container_count": S + "129",
    "container_size": S + "130", "object_meta": S + "132", "destination": S + "90",
    "range": "Messages.HeaderKey36", "checksum": "Messages.TagETag", "length": "Messages.HeaderKey13",
    "sep": S + "101", "qsep": S + "98",
    "marker": S + "52", "limit": S + "53", "format": S + "54", "prefix": S + "65",
    "end_marker": S + "66", "delimiter": S + "67",
    "account_root": S + "153", "container_root": S + "62", "storage_type": S + "46",
    "auth": S + "36", "password_credentials": S + "37", "api_key_credentials": S + "139",
    "username": S + "28", "password": S + "38", "api_key": S + "29",
    "tenant_name": S + "39", "tenant_id": S + "40",
}
DEFAULT_LIMIT = 10000


class Store:
    def __init__(self, user, key, tenant):
        self.lock = threading.Lock()
        self.user, self.key, self.tenant = user, key, tenant
        self.tokens = set()
        self.account_meta = {}
        self.containers = {}  # name -> {"meta": {}, "objects": {name: obj}}

    def new_token(self):
        token = "tk_" + uuid.uuid4().hex
        self.tokens.add(token)
        return token


def http_date(t):
    return formatdate(t, usegmt=True)


def iso(t):
    return time.strftime("%Y-%m-%dT%H:%M:%S", time.gmtime(t)) + ".%06d" % int((t % 1) * 1000000)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    store = None
    port = 0

    def log_message(self, fmt, *args):
        pass

    def __getattr__(self, name):
        if name.startswith("do_"):
            return self.dispatch
        raise AttributeError(name)

    # --- plumbing ---------------------------------------------------------------------------
    def header(self, name):
        return self.headers.get(NAMES[name])

    def prefixed(self, name):
        """The headers that start with the placeholder or plain prefix `name`, by the rest of their name."""
        out = {}
        p = NAMES[name]
        for k, v in self.headers.items():
            if k.lower().startswith(p.lower()) and len(k) > len(p):
                out[k[len(p):]] = v
        return out

    def name(self, key):
        return NAMES[key]

    def send(self, status, body=b"", headers=None, content_type="text/plain; charset=utf-8"):
        self.send_response(status)
        self.send_header("Date", http_date(time.time()))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        if body or content_type:
            self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        # The client's HEAD is a placeholder verb that it reads like any other answer, so only a
        # plain HEAD goes without its body.
        if self.command != "HEAD" and body:
            self.wfile.write(body)

    def read_body(self):
        if self.headers.get("Transfer-Encoding", "").lower() == "chunked":
            data = bytearray()
            while True:
                size = int(self.rfile.readline().strip().split(b";")[0], 16)
                if size == 0:
                    self.rfile.readline()
                    return bytes(data)
                data += self.rfile.read(size)
                self.rfile.readline()
        length = self.headers.get("Content-Length")
        return self.rfile.read(int(length)) if length and length.isdigit() else b""

    def split_path(self, text):
        """Container and object name of a path "<sep>container[<sep>object]"."""
        sep = NAMES["sep"]
        if not text.startswith(sep):
            return None, None
        parts = text[len(sep):].split(sep, 1)
        container = unquote(parts[0]) or None
        obj = unquote(parts[1]) if len(parts) > 1 and parts[1] else None
        return container, obj

    # --- dispatch ---------------------------------------------------------------------------
    def dispatch(self):
        self.verb = VERBS.get(self.command, self.command)
        raw = self.path
        body = self.read_body() if self.verb in ("PUT", "POST") else b""
        with self.store.lock:
            if raw.startswith("/_admin/revoke"):
                self.store.tokens.clear()
                return self.send(204, content_type=None)
            if raw.startswith("/auth") or raw.startswith("/v2.0") or raw.startswith("/v1.0"):
                return self.sign_in(body)
            account = "/v1/AUTH_" + self.store.tenant
            if not raw.startswith(account):
                return self.send(404, b"no such account")
            token = self.header("auth_token")
            if token is None:
                return self.send(401, b"no token")
            if token not in self.store.tokens:
                return self.send(403, b"stale token")
            rest = raw[len(account):]
            rest, _, query = rest.partition(NAMES["qsep"])
            self.query = self.parse_query(query)
            if rest == "":
                return self.account_op(body)
            container, obj = self.split_path(rest)
            if container is None:
                return self.send(400, b"bad path")
            if obj is None:
                return self.container_op(container, body)
            return self.object_op(container, obj, body)

    def parse_query(self, query):
        values = {}
        for pair in query.split("&"):
            if not pair:
                continue
            k, _, v = pair.partition("=")
            values[unquote(k)] = unquote(v)
        return {key: values[NAMES[key]] for key in ("marker", "limit", "format", "prefix", "end_marker", "delimiter")
                if NAMES[key] in values}

    # --- sign-in ------------------------------------------------------------------------------
    def storage_url(self):
        return "http://127.0.0.1:%d/v1/AUTH_%s" % (self.port, self.store.tenant)

    def sign_in(self, body):
        st = self.store
        if self.verb == "GET":
            user, key = self.header("auth_user"), self.header("auth_key")
            if user != st.user or key != st.key:
                return self.send(401, b"bad credentials")
            token = st.new_token()
            return self.send(200, headers={self.name("auth_token"): token, self.name("storage_url"): self.storage_url()},
                             content_type=None)
        if self.verb != "POST":
            return self.send(405, b"method not allowed")
        try:
            request = json.loads(body.decode("utf-8"))
        except ValueError:
            return self.send(400, b"bad json")
        names = NAMES
        auth = request.get(names["auth"], {})
        creds = auth.get(names["password_credentials"]) or auth.get(names["api_key_credentials"]) or {}
        secret = creds.get(names["password"], creds.get(names["api_key"]))
        tenant = auth.get(names["tenant_name"], auth.get(names["tenant_id"]))
        if creds.get(names["username"]) != st.user or secret != st.key or tenant not in (None, st.tenant):
            return self.send(401, json.dumps({"error": {"code": 401, "message": "bad credentials"}}).encode(),
                             content_type="application/json")
        token = st.new_token()
        answer = {"access": {
            "token": {"id": token, "expires": time.strftime("%Y-%m-%dT%H:%M:%SZ", time.gmtime(time.time() + 86400)),
                      "tenant": {"id": st.tenant, "name": st.tenant}},
            "serviceCatalog": [
                {"type": "identity", "name": "keystone", "endpoints": [{"region": "RegionOne", "publicURL": "http://127.0.0.1:%d/v2.0" % self.port}]},
                {"type": names["storage_type"], "name": "swift", "endpoints": [
                    {"region": "RegionOne", "publicURL": self.storage_url(), "internalURL": self.storage_url()}]},
            ]}}
        return self.send(200, json.dumps(answer).encode(), content_type="application/json")

    # --- account ------------------------------------------------------------------------------
    def account_op(self, body):
        st = self.store
        if self.verb == "HEAD":
            objects = sum(len(c["objects"]) for c in st.containers.values())
            used = sum(len(o["data"]) for c in st.containers.values() for o in c["objects"].values())
            headers = {self.name("account_count_1"): str(objects), self.name("account_count_2"): str(used),
                       self.name("account_count_3"): str(len(st.containers))}
            for k, v in st.account_meta.items():
                headers[self.name("account_meta") + k] = v
            return self.send(204, headers=headers, content_type=None)
        if self.verb == "POST":
            for k, v in self.prefixed("account_meta").items():
                if v:
                    st.account_meta[k] = v
                else:
                    st.account_meta.pop(k, None)
            return self.send(204, content_type=None)
        if self.verb != "GET":
            return self.send(405, b"method not allowed")
        names = self.page(sorted(st.containers))
        if "format" not in self.query:
            return self.send(200 if names else 204, "".join(n + "\n" for n in names).encode())
        items = "".join("<container><name>%s</name><count>%d</count><bytes>%d</bytes></container>" % (
            escape(n), len(st.containers[n]["objects"]), sum(len(o["data"]) for o in st.containers[n]["objects"].values()))
            for n in names)
        root = self.name("account_root")
        return self.send(200, ('<?xml version="1.0" encoding="UTF-8"?><%s name=%s>%s</%s>' % (
            root, quoteattr(st.tenant), items, root)).encode("utf-8"), content_type="application/xml; charset=utf-8")

    def page(self, names):
        q = self.query
        marker, end, prefix = q.get("marker"), q.get("end_marker"), q.get("prefix", "")
        limit = int(q["limit"]) if q.get("limit") else DEFAULT_LIMIT
        out = []
        for n in names:
            if marker and n <= marker or end and n >= end or not n.startswith(prefix):
                continue
            if len(out) >= limit:
                break
            out.append(n)
        return out

    # --- containers ---------------------------------------------------------------------------
    def container_op(self, name, body):
        st = self.store
        c = st.containers.get(name)
        if self.verb == "PUT":
            meta = self.prefixed("container_meta")
            if c:
                c["meta"].update(meta)
                return self.send(202, content_type=None)
            st.containers[name] = {"meta": meta, "objects": {}}
            return self.send(201, content_type=None)
        if c is None:
            return self.send(404, b"no such container")
        if self.verb == "POST":
            for k, v in self.prefixed("container_meta").items():
                if v:
                    c["meta"][k] = v
                else:
                    c["meta"].pop(k, None)
            return self.send(204, content_type=None)
        if self.verb == "HEAD":
            headers = {self.name("container_count"): str(len(c["objects"])),
                       self.name("container_size"): str(sum(len(o["data"]) for o in c["objects"].values()))}
            for k, v in c["meta"].items():
                headers[self.name("container_meta") + k] = v
            return self.send(204, headers=headers, content_type=None)
        if self.verb == "DELETE":
            if c["objects"]:
                return self.send(409, b"container not empty")
            del st.containers[name]
            return self.send(204, content_type=None)
        if self.verb == "GET":
            return self.list_objects(name, c)
        return self.send(405, b"method not allowed")

    def list_objects(self, name, c):
        q = self.query
        prefix, delimiter = q.get("prefix", ""), q.get("delimiter")
        marker, end = q.get("marker"), q.get("end_marker")
        limit = int(q["limit"]) if q.get("limit") else DEFAULT_LIMIT
        entries = []  # (name, object or None for a subdir)
        for key in sorted(c["objects"]):
            if not key.startswith(prefix) or marker and key <= marker or end and key >= end:
                continue
            if delimiter:
                cut = key.find(delimiter, len(prefix))
                if cut >= 0:
                    sub = key[:cut + len(delimiter)]
                    if entries and entries[-1][0] == sub or marker and sub <= marker:
                        continue
                    if len(entries) >= limit:
                        break
                    entries.append((sub, None))
                    continue
            if len(entries) >= limit:
                break
            entries.append((key, c["objects"][key]))
        if "format" not in q:
            return self.send(200 if entries else 204, "".join(n + "\n" for n, _ in entries).encode())
        out = []
        for key, obj in entries:
            if obj is None:
                out.append("<subdir name=%s><name>%s</name></subdir>" % (quoteattr(key), escape(key)))
            else:
                out.append("<object><name>%s</name><hash>%s</hash><bytes>%d</bytes><content_type>%s</content_type>"
                           "<last_modified>%s</last_modified></object>" % (
                               escape(key), obj["etag"], len(obj["data"]), escape(obj["type"]), iso(obj["modified"])))
        root = self.name("container_root")
        return self.send(200, ('<?xml version="1.0" encoding="UTF-8"?><%s name=%s>%s</%s>' % (
            root, quoteattr(name), "".join(out), root)).encode("utf-8"), content_type="application/xml; charset=utf-8")

    # --- objects ------------------------------------------------------------------------------
    def object_headers(self, obj):
        headers = {"ETag": obj["etag"], "Last-Modified": http_date(obj["modified"])}
        for k, v in obj["meta"].items():
            headers[self.name("object_meta") + k] = v
        return headers

    def object_op(self, cname, oname, body):
        st = self.store
        c = st.containers.get(cname)
        if c is None:
            return self.send(404, b"no such container")
        if self.verb == "PUT":
            etag = hashlib.md5(body).hexdigest()
            check = self.header("checksum")
            if check and check.strip('"').lower() != etag:
                return self.send(422, b"checksum mismatch")
            c["objects"][oname] = {"data": body, "etag": etag, "modified": time.time(),
                                   "type": self.headers.get("Content-Type") or "application/octet-stream",
                                   "meta": self.prefixed("object_meta")}
            return self.send(201, headers={"ETag": etag}, content_type=None)
        obj = c["objects"].get(oname)
        if obj is None:
            return self.send(404, b"no such object")
        if self.verb == "DELETE":
            del c["objects"][oname]
            return self.send(204, content_type=None)
        if self.verb == "POST":
            obj["meta"] = self.prefixed("object_meta")
            return self.send(202, content_type=None)
        if self.verb == "COPY":
            dest = self.header("destination")
            dcname, doname = self.split_path(dest or "")
            if dcname is None or doname is None or dcname not in st.containers:
                return self.send(404 if dcname else 412, b"bad destination")
            meta = dict(obj["meta"])
            meta.update(self.prefixed("object_meta"))
            copy = {"data": obj["data"], "etag": obj["etag"], "modified": time.time(),
                    "type": self.headers.get("Content-Type") or obj["type"], "meta": meta}
            st.containers[dcname]["objects"][doname] = copy
            return self.send(201, headers={"ETag": copy["etag"]}, content_type=None)
        if self.verb not in ("GET", "HEAD"):
            return self.send(405, b"method not allowed")
        headers = self.object_headers(obj)
        data, status = obj["data"], 200
        spec = self.header("range")
        if spec and self.verb == "GET":
            first, _, last = spec.replace("bytes=", "").partition("-")
            if first == "":
                first, last = max(len(data) - int(last), 0), len(data) - 1
            else:
                first, last = int(first), min(int(last) if last else len(data) - 1, len(data) - 1)
            if first >= len(data) or first > last:
                return self.send(416, b"range not satisfiable", headers={"Content-Range": "bytes */%d" % len(data)})
            headers["Content-Range"] = "bytes %d-%d/%d" % (first, last, len(data))
            data, status = data[first:last + 1], 206
        # The client reads the length of the content it gets under its own name for the header.
        headers[self.name("length")] = str(len(data))
        return self.send(status, data, headers, obj["type"])


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=0)
    parser.add_argument("--user", default="tester")
    parser.add_argument("--key", default="testing")
    parser.add_argument("--tenant", default="test")
    parser.add_argument("--containers", default="", help="containers that exist from the start")
    args = parser.parse_args()
    Handler.store = Store(args.user, args.key, args.tenant)
    for name in filter(None, args.containers.split(",")):
        Handler.store.containers[name] = {"meta": {}, "objects": {}}
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    Handler.port = server.server_address[1]
    print("PORT %d" % Handler.port, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
