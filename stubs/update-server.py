#!/usr/bin/env python3
# Stand-in for the ad and update server that Aldato.Advertising.CheckForUpdateAction asks; it is not
# that service. The program reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT).
# For /cgi-bin/s?p=PRODUCT.LCID.OSMAJOR.OSMINOR.VERSION it answers in UTF-16LE: "NEWVERSION" and the
# ad list when VERSION is older than LATEST, else the ad list alone (lines "id,url,text").
# Usage: update-server.py PORT LATEST ADS_FILE
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

port, latest, ads_file = int(sys.argv[1]), sys.argv[2], sys.argv[3]


def version(text):
    return [int(part) for part in text.split(".")]


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != "/cgi-bin/s":
            self.send_error(404)
            return
        with open(ads_file, encoding="utf-8") as ads:
            answer = ads.read()
        asked = parse_qs(url.query).get("p", [""])[0].split(".", 4)[-1]
        if version(asked) < version(latest):
            answer = "NEWVERSION" + answer
        body = answer.encode("utf-16-le")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-16le")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", port), Handler)
print("update-server: listening on 127.0.0.1:%d" % port, flush=True)
server.serve_forever()
