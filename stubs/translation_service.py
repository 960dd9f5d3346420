#!/usr/bin/env python3
"""Stand-in for the vendor's translation service (the ResourceEditor that SkodaResourceManager
reads), on 127.0.0.1. It serves the cultures and texts of translations.json beside this file:

  GET {base}api/culture/?translatedApplicationGuid={guid}
      -> {"Cultures": [{"CultureName": ..., "CultureCode": ..., "RegionCode": ...}]}
  GET {base}get/json/{guid}/{culture}/{resource}?isWork=False
      -> {"Key": "text", ...}, with Last-Modified (the data file's time); 304 to an
         If-Modified-Since not older than that; 500 for a culture it does not hold.

Usage: translation_service.py [--port 8303] [--data translations.json]
"""
import argparse
import email.utils
import json
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse

parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=8303)
parser.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "translations.json"))
args = parser.parse_args()


def load():
    with open(args.data, encoding="utf-8") as f:
        return json.load(f), int(os.path.getmtime(args.data))


class Handler(BaseHTTPRequestHandler):
    def send(self, status, body=None, headers=()):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8") if body is not None else b""
        self.send_response(status)
        for name, value in headers:
            self.send_header(name, value)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        resources, modified = load()
        path = urlparse(self.path).path
        if path.endswith("/api/culture/"):
            cultures = sorted({c for texts in resources.values() for c in texts})
            self.send(200, {"Cultures": [{"CultureName": c,
                                          "CultureCode": "" if c == "default" else c.split("-")[0],
                                          "RegionCode": "" if c == "default" or "-" not in c else c.split("-")[1]}
                                         for c in cultures]})
            return
        parts = path.split("/")
        if len(parts) < 5 or parts[-5:-3] != ["get", "json"]:
            self.send(404, {"Message": "unknown address"})
            return
        culture, resource = parts[-2], parts[-1]
        texts = {c.lower(): t for c, t in resources.get(resource, {}).items()}.get(culture.lower())
        if texts is None:
            self.send(500, {"Message": "no translations of %s for %s" % (resource, culture)})
            return
        since = self.headers.get("If-Modified-Since")
        if since:
            try:
                if email.utils.parsedate_to_datetime(since).timestamp() >= modified:
                    self.send(304)
                    return
            except (TypeError, ValueError):
                pass
        self.send(200, texts, [("Last-Modified", email.utils.formatdate(modified, usegmt=True))])


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
