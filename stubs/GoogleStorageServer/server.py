#!/usr/bin/env python3
"""Stand-in for the Google storage service, for tries and tests of 008_GoogleClient on this machine.

A small in-memory server written from what the client (StorageClient / GoogleConnection) sends and
reads: the bucket list, bucket create/delete, object list (prefix, marker, max-keys, delimiter),
object get (with Range), head, put, delete, server-side copy (copy-source header), ACL and
versioning subresources, resumable uploads (start, chunks by Content-Range, status query) and an
OAuth token endpoint. It listens on 127.0.0.1 only.

The client names its verbs, header names and subresources through hidden-string tables whose
accessors return placeholders; the server takes both the plain HTTP forms and the client's
placeholder forms listed in ALIASES below (from 003's FormatValidator / HeaderNames order as the
client uses them).

usage: server.py PORT        (prints "listening PORT" when ready; stops on SIGTERM/SIGINT)
"""
import base64, hashlib, json, sys, threading, time, uuid
from email.utils import formatdate
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs, unquote, quote
from xml.sax.saxutils import escape

# The client's placeholder verbs: AllowedVerb1 GET, 2 HEAD, 3 PUT, 4 DELETE, 5 POST (by how
# StorageClient uses them).
ALIASES = {
    "verbs": {"Messages.AllowedVerb1": "GET", "Messages.AllowedVerb2": "HEAD", "Messages.AllowedVerb3": "PUT",
              "Messages.AllowedVerb4": "DELETE", "Messages.AllowedVerb5": "POST"},
    "headers": {"content-range": ["Messages.HeaderKey17"], "range": ["Messages.HeaderKey36"],
                "content-type": ["Messages.HeaderKey18"]},
}
COPY_SOURCE = ("x-goog-copy-source", "x-amz-copy-source")
RESUMABLE = ("x-goog-resumable",)
OWNER = "00b4903a97local"

lock = threading.Lock()
buckets = {}   # name -> {"created": t, "objects": {key: obj}, "versioning": bool}
uploads = {}   # upload id -> {"bucket", "key", "data": bytearray, "headers"}


def now_iso(t=None):
    return time.strftime("%Y-%m-%dT%H:%M:%S.000Z", time.gmtime(t or time.time()))


def xml_doc(body):
    return ('<?xml version="1.0" encoding="UTF-8"?>' + body).encode("utf-8")


def error_xml(code, message, extra=""):
    return xml_doc("<Error><Code>%s</Code><Message>%s</Message>%s</Error>" % (code, escape(message), extra))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):
        if "-v" in sys.argv:
            sys.stderr.write("%s\n" % (fmt % args))

    # Every verb, plain or placeholder, goes through one dispatcher.
    def __getattr__(self, name):
        if name.startswith("do_"):
            return self.dispatch
        raise AttributeError(name)

    def header(self, name):
        value = self.headers.get(name)
        if value is None:
            for alias in ALIASES["headers"].get(name.lower(), []):
                value = self.headers.get(alias)
                if value is not None:
                    break
        return value

    def send(self, status, body=b"", headers=None, content_type="application/xml"):
        self.send_response(status)
        self.send_header("Date", formatdate(usegmt=True))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        if body and content_type:
            self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.verb != "HEAD" and body:
            self.wfile.write(body)

    def read_body(self):
        length = int(self.headers.get("Content-Length") or 0)
        if self.headers.get("Transfer-Encoding", "").lower() == "chunked":
            data = bytearray()
            while True:
                size = int(self.rfile.readline().strip().split(b";")[0], 16)
                if size == 0:
                    self.rfile.readline()
                    return bytes(data)
                data += self.rfile.read(size)
                self.rfile.readline()
        return self.rfile.read(length) if length else b""

    def dispatch(self):
        self.verb = ALIASES["verbs"].get(self.command, self.command)
        parts = urlsplit(self.path)
        self.query = {k: v[-1] for k, v in parse_qs(parts.query, keep_blank_values=True).items()}
        path = unquote(parts.path)
        host = self.headers.get("Host", "").split(":")[0]
        if path.startswith("/oauth2/") or path.endswith("/token"):
            return self.token()
        segments = path.lstrip("/").split("/", 1)
        bucket = segments[0] or None
        key = segments[1] if len(segments) > 1 and segments[1] != "" else None
        # Virtual-hosted form: "bucket.<this host>" names the bucket in the host.
        if host.count(".") and not host.replace(".", "").isdigit() and host.split(".")[0] != "localhost":
            bucket, key = host.split(".")[0], path.lstrip("/") or None
        body = self.read_body() if self.verb in ("PUT", "POST") else b""
        with lock:
            try:
                self.route(bucket, key, body)
            except KeyError as e:
                self.send(404, error_xml(e.args[0], "not found"))

    def route(self, bucket, key, body):
        q = self.query
        if bucket is None:
            if self.verb in ("GET", "HEAD"):
                return self.list_buckets()
            return self.send(405, error_xml("MethodNotAllowed", self.verb))
        if "upload_id" in q:
            return self.resumable_chunk(q["upload_id"], body)
        if key is None:
            return self.bucket_op(bucket, body)
        return self.object_op(bucket, key, body)

    # --- service and buckets ---------------------------------------------------------------
    def list_buckets(self):
        items = "".join("<Bucket><Name>%s</Name><CreationDate>%s</CreationDate></Bucket>"
                        % (escape(n), now_iso(b["created"])) for n, b in sorted(buckets.items()))
        self.send(200, xml_doc("<ListAllMyBucketsResult><Owner><ID>%s</ID><DisplayName>local</DisplayName></Owner>"
                               "<Buckets>%s</Buckets></ListAllMyBucketsResult>" % (OWNER, items)))

    def bucket_op(self, name, body):
        b = buckets.get(name)
        if self.verb == "PUT":
            if "acl" in self.query:
                return self.send(200) if b else self.send(404, error_xml("NoSuchBucket", name))
            if "versioning" in self.query:
                if not b:
                    return self.send(404, error_xml("NoSuchBucket", name))
                b["versioning"] = b"Enabled" in body
                return self.send(200)
            if b:
                return self.send(409, error_xml("BucketAlreadyOwnedByYou", name))
            buckets[name] = {"created": time.time(), "objects": {}, "versioning": False}
            return self.send(200)
        if b is None:
            return self.send(404, error_xml("NoSuchBucket", "The specified bucket does not exist."))
        if self.verb == "DELETE":
            if b["objects"]:
                return self.send(409, error_xml("BucketNotEmpty", name))
            del buckets[name]
            return self.send(204)
        if self.verb == "HEAD":
            return self.send(200)
        if "acl" in self.query:
            return self.send(200, self.acl_xml())
        if "versioning" in self.query:
            state = "<Status>Enabled</Status>" if b["versioning"] else ""
            return self.send(200, xml_doc("<VersioningConfiguration>%s</VersioningConfiguration>" % state))
        if "location" in self.query:
            return self.send(200, xml_doc("<LocationConstraint>US</LocationConstraint>"))
        return self.list_objects(name, b)

    def list_objects(self, name, b):
        q = self.query
        prefix, marker, delimiter = q.get("prefix", ""), q.get("marker", ""), q.get("delimiter", "")
        max_keys = int(q.get("max-keys") or 1000)
        contents, prefixes, truncated, last = [], [], False, None
        for key in sorted(b["objects"]):
            if not key.startswith(prefix) or (marker and key <= marker):
                continue
            if delimiter:
                rest = key[len(prefix):]
                cut = rest.find(delimiter)
                if cut >= 0:
                    common = prefix + rest[:cut + len(delimiter)]
                    if common in prefixes or (marker and common <= marker):
                        continue
                    if len(contents) + len(prefixes) >= max_keys:
                        truncated = True
                        break
                    prefixes.append(common)
                    last = common
                    continue
            if len(contents) + len(prefixes) >= max_keys:
                truncated = True
                break
            contents.append(key)
            last = key
        out = ["<ListBucketResult><Name>%s</Name><Prefix>%s</Prefix><Marker>%s</Marker><MaxKeys>%d</MaxKeys>"
               "<IsTruncated>%s</IsTruncated>" % (escape(name), escape(prefix), escape(marker), max_keys,
                                                  "true" if truncated else "false")]
        if delimiter:
            out.append("<Delimiter>%s</Delimiter>" % escape(delimiter))
        if truncated:
            out.append("<NextMarker>%s</NextMarker>" % escape(last))
        for key in contents:
            o = b["objects"][key]
            out.append("<Contents><Key>%s</Key><LastModified>%s</LastModified><ETag>\"%s\"</ETag><Size>%d</Size>"
                       "<StorageClass>STANDARD</StorageClass><Owner><ID>%s</ID><DisplayName>local</DisplayName>"
                       "</Owner></Contents>" % (escape(key), now_iso(o["modified"]), o["etag"], len(o["data"]), OWNER))
        for p in prefixes:
            out.append("<CommonPrefixes><Prefix>%s</Prefix></CommonPrefixes>" % escape(p))
        out.append("</ListBucketResult>")
        self.send(200, xml_doc("".join(out)))

    def acl_xml(self):
        return xml_doc("<AccessControlList><Owner><ID>%s</ID></Owner><Entries><Entry><Scope type=\"UserById\">"
                       "<ID>%s</ID></Scope><Permission>FULL_CONTROL</Permission></Entry></Entries>"
                       "</AccessControlList>" % (OWNER, OWNER))

    # --- objects ---------------------------------------------------------------------------
    def meta_headers(self):
        keep = {}
        for k, v in self.headers.items():
            lk = k.lower()
            if lk.startswith("x-goog-meta-") or lk in ("content-type", "content-encoding", "cache-control",
                                                       "content-disposition", "content-language", "expires"):
                keep[k] = v
        return keep

    def store(self, bucket, key, data, headers):
        buckets[bucket]["objects"][key] = {"data": bytes(data), "modified": time.time(),
                                           "etag": hashlib.md5(data).hexdigest(), "headers": headers}
        return buckets[bucket]["objects"][key]

    def object_op(self, bucket, key, body):
        b = buckets.get(bucket)
        if b is None:
            return self.send(404, error_xml("NoSuchBucket", "The specified bucket does not exist."))
        o = b["objects"].get(key)
        q = self.query
        if "acl" in q:
            if o is None:
                return self.send(404, error_xml("NoSuchKey", key))
            return self.send(200, self.acl_xml() if self.verb == "GET" else b"")
        if self.verb == "PUT":
            source = next((self.headers[h] for h in COPY_SOURCE if self.headers.get(h)), None)
            if source is not None:
                src_bucket, _, src_key = unquote(source).lstrip("/").partition("/")
                src = buckets.get(src_bucket, {}).get("objects", {}).get(src_key)
                if src is None:
                    return self.send(404, error_xml("NoSuchKey", source))
                directive = (self.headers.get("x-goog-metadata-directive") or "COPY").upper()
                headers = self.meta_headers() if directive == "REPLACE" else dict(src["headers"])
                new = self.store(bucket, key, src["data"], headers)
                return self.send(200, xml_doc("<CopyObjectResult><LastModified>%s</LastModified><ETag>\"%s\"</ETag>"
                                              "</CopyObjectResult>" % (now_iso(new["modified"]), new["etag"])))
            new = self.store(bucket, key, body, self.meta_headers())
            return self.send(200, headers={"ETag": '"%s"' % new["etag"]})
        if self.verb == "POST":
            if any(self.headers.get(h) == "start" for h in RESUMABLE) or "uploads" not in q:
                upload_id = uuid.uuid4().hex
                uploads[upload_id] = {"bucket": bucket, "key": key, "data": bytearray(), "headers": self.meta_headers()}
                location = "http://%s/%s/%s?upload_id=%s" % (self.headers.get("Host"), quote(bucket), quote(key), upload_id)
                return self.send(201, headers={"Location": location})
            return self.send(400, error_xml("InvalidArgument", "unsupported POST"))
        if o is None:
            return self.send(404, error_xml("NoSuchKey", "The specified key does not exist."))
        if self.verb == "DELETE":
            del b["objects"][key]
            return self.send(204)
        headers = dict(o["headers"])
        headers["ETag"] = '"%s"' % o["etag"]
        headers["Last-Modified"] = formatdate(o["modified"], usegmt=True)
        data, status = o["data"], 200
        rng = self.header("range")
        if rng and rng.startswith("bytes="):
            first, _, last = rng[6:].partition("-")
            first = int(first) if first else max(0, len(data) - int(last))
            last = int(last) if last and rng[6:][0] != "-" else len(data) - 1
            if first >= len(data):
                return self.send(416, error_xml("InvalidRange", rng))
            last = min(last, len(data) - 1)
            headers["Content-Range"] = "bytes %d-%d/%d" % (first, last, len(data))
            data, status = data[first:last + 1], 206
        ctype = headers.pop("Content-Type", headers.pop("content-type", "application/octet-stream"))
        if self.verb == "HEAD":
            self.send_response(status)
            self.send_header("Date", formatdate(usegmt=True))
            for k, v in headers.items():
                self.send_header(k, v)
            self.send_header("Content-Type", ctype)
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            return
        self.send(status, data, headers, ctype)

    # --- resumable uploads -----------------------------------------------------------------
    def resumable_chunk(self, upload_id, body):
        up = uploads.get(upload_id)
        if up is None:
            return self.send(404, error_xml("NoSuchUpload", upload_id))
        if self.verb == "DELETE":
            del uploads[upload_id]
            return self.send(204)
        crange = self.header("content-range") or ""
        spec = crange[6:] if crange.startswith("bytes ") else "*/*"
        span, _, total = spec.partition("/")
        if span != "*":
            first, _, last = span.partition("-")
            if int(first) != len(up["data"]):
                return self.send(400, error_xml("InvalidArgument", "chunk does not start at %d" % len(up["data"])))
            up["data"] += body[:int(last) - int(first) + 1]
        if total not in ("*", "") and int(total) == len(up["data"]):
            new = self.store(up["bucket"], up["key"], up["data"], up["headers"])
            del uploads[upload_id]
            return self.send(200, headers={"ETag": '"%s"' % new["etag"]})
        headers = {"Range": "bytes=0-%d" % (len(up["data"]) - 1)} if up["data"] else {}
        return self.send(308, headers=headers)

    # --- OAuth token endpoint --------------------------------------------------------------
    def token(self):
        self.read_body()
        body = json.dumps({"access_token": base64.urlsafe_b64encode(uuid.uuid4().bytes).decode().rstrip("="),
                           "expires_in": 3600, "token_type": "Bearer"}).encode()
        self.send(200, body, content_type="application/json")


def main():
    port = int(sys.argv[1])
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.daemon_threads = True
    print("listening %d" % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
