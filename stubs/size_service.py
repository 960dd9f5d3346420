#!/usr/bin/env python3
"""Stand-in for the vendor's size service (the InfotainmentAdmin SOAP service behind
InfotainmentService.CheckFileSize), on 127.0.0.1. For the url asked about it opens the file
that the file stand-in serves at that url's path, under --root, and answers FileSizes:
Found, CompressedSize (the file's length in bytes) and Size (the total unpacked size of its
zip entries); Found is false for a url it does not serve. --wrong-size makes it report one
byte more of each size, so that the program's mismatch message can be seen.

Usage: size_service.py --root DIR [--port 8302] [--wrong-size]
"""
import argparse
import os
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlparse
from xml.etree import ElementTree

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NS = "http://tempuri.org/"

parser = argparse.ArgumentParser()
parser.add_argument("--root", required=True)
parser.add_argument("--port", type=int, default=8302)
parser.add_argument("--wrong-size", action="store_true")
args = parser.parse_args()


def file_sizes(url):
    path = os.path.join(args.root, unquote(urlparse(url).path).lstrip("/"))
    if not os.path.isfile(path):
        return False, 0, 0
    with zipfile.ZipFile(path) as package:
        size = sum(entry.file_size for entry in package.infolist() if not entry.is_dir())
    extra = 1 if args.wrong_size else 0
    return True, os.path.getsize(path) + extra, size + extra


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        url = ElementTree.fromstring(body).findtext(".//{%s}CheckFileSize/{%s}url" % (NS, NS))
        if url is None:
            self.send_error(400, "not a CheckFileSize call")
            return
        found, compressed, size = file_sizes(url)
        answer = ('<?xml version="1.0" encoding="utf-8"?>'
                  '<soap:Envelope xmlns:soap="%s"><soap:Body><CheckFileSizeResponse xmlns="%s">'
                  '<CheckFileSizeResult><Found>%s</Found><CompressedSize>%d</CompressedSize><Size>%d</Size>'
                  '</CheckFileSizeResult></CheckFileSizeResponse></soap:Body></soap:Envelope>'
                  % (SOAP, NS, "true" if found else "false", compressed, size)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
