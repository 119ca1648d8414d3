#!/usr/bin/env python3
"""Stand-in for the release page that the update check asks, reached as the proxy that
http_proxy names: the page's address is redirected to the same address with ?ReleaseId=BUILD,
which answers 200. Usage: releasepage.py PORT BUILD [--late SECONDS]"""
import argparse
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

parser = argparse.ArgumentParser()
parser.add_argument("port", type=int)
parser.add_argument("build")
parser.add_argument("--late", type=float, default=0, help="seconds to wait before each answer")
args = parser.parse_args()


class ReleasePage(BaseHTTPRequestHandler):
    def do_GET(self):
        time.sleep(args.late)
        if "?" in self.path:
            self.send_response(200)
        else:
            self.send_response(302)
            self.send_header("Location", self.path + "?ReleaseId=" + args.build)
        self.send_header("Content-Length", "0")
        self.end_headers()

    def log_message(self, format, *args):
        pass


ThreadingHTTPServer(("127.0.0.1", args.port), ReleasePage).serve_forever()
