#!/usr/bin/env python3
"""Stand-in for the remote file server that DataMoudle.GetPage posts to (getfile.ashx).

Listens on 127.0.0.1 on the port named on its command line and answers a POST to /getfile.ashx
with the uid, the type and the posted form that it received, so a caller sees its input came
through. Start: python3 stubs/fileserver.py 8765 (the port of webUrl in App.config).
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl, urlsplit


class FileHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        url = urlsplit(self.path)
        if url.path.lower() != "/getfile.ashx":
            self.send_error(404)
            return
        query = dict(parse_qsl(url.query))
        form = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        fields = ";".join("%s=%s" % pair for pair in parse_qsl(form, keep_blank_values=True))
        body = ("uid %s, type %s: %s" % (query.get("uid", ""), query.get("type", ""), fields)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), FileHandler).serve_forever()
