#!/usr/bin/env python3
"""Stand-in for the wallpaper site: its listing page (wp.deviantart.com) and its image hosts.

Not the real site. A small HTTP proxy on 127.0.0.1 that answers every request itself, from a folder
laid out as <section>/<WxH>/<name>.jpg (section lower case, as the program's Section names it; WxH as
its Resolution values name them, 640x480 ... 1600x1200). Files of other kinds are listed too: their
lines hold no ".jpg", and the program skips them. The program reaches it through
http_proxy=http://127.0.0.1:PORT, so the host names in its code stay as they are.

    python3 stubs/deviantart.py --port PORT [--down HOST ...] FOLDER

--port 0 takes a free port; the first line printed names the port in use. --down HOST makes that
host answer 503.
"""
import argparse
import os
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

LISTING_HOST = "wp.deviantart.com"
THUMBNAIL_HOST = "thumbs.deviantart.com"
IMAGE_HOSTS = {"images2.deviantart.com", "images.deviantart.com", THUMBNAIL_HOST}
# Folder names of the Resolution values 1 to 7; the value 0 (ResAll) lists every folder.
RESOLUTIONS = ["640x480", "800x600", "1024x768", "1152x864", "1280x960", "1280x1024", "1600x1200"]


def wallpapers(folder, section, res):
    """The section's files as (WxH, name), in a stable order: by name, then by folder."""
    found = []
    for size in RESOLUTIONS if res == 0 else [RESOLUTIONS[res - 1]]:
        path = os.path.join(folder, section, size)
        if os.path.isdir(path):
            found += [(size, name) for name in os.listdir(path) if os.path.isfile(os.path.join(path, name))]
    return sorted(found, key=lambda entry: (entry[1], entry[0]))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        host = (url.hostname or self.headers.get("Host", "").split(":")[0]).lower()
        parts = url.path.split("/")
        if host in self.server.down:
            self.answer(503, b"Service Unavailable")
        elif host == LISTING_HOST and len(parts) == 4 and parts[1] == "wallpaper" and parts[2].isalnum() and parts[3] == "":
            self.listing(parts[2], urllib.parse.parse_qs(url.query))
        elif host in IMAGE_HOSTS and url.path.startswith("/i/"):
            self.image(urllib.parse.unquote(url.path[3:]))
        else:
            self.answer(404, b"Not Found")

    def listing(self, section, query):
        try:
            limit, res, offset = (int(query[key][0]) for key in ("limit", "res", "offset"))
        except (KeyError, ValueError):
            limit = res = offset = -1
        if limit < 0 or offset < 0 or not 0 <= res <= len(RESOLUTIONS):
            return self.answer(404, b"Not Found")
        lines = ["<html><head><title>Wallpapers</title></head><body>", '<div class="gallery">']
        for size, name in wallpapers(self.server.folder, section, res)[offset:offset + limit]:
            path = urllib.parse.quote(f"/i/{section}/{size}/{name}")
            lines.append(f'<a class="thumbnail " href="http://{LISTING_HOST}/view/{urllib.parse.quote(os.path.splitext(name)[0])}">'
                         f'<img src="http://{THUMBNAIL_HOST}{path}" alt="{size}"></a>')
        lines += ["</div>", "</body></html>", ""]
        self.answer(200, "\n".join(lines).encode())

    def image(self, relative):
        path = os.path.realpath(os.path.join(self.server.folder, relative))
        if not path.startswith(self.server.folder + os.sep) or not os.path.isfile(path):
            return self.answer(404, b"Not Found")
        with open(path, "rb") as file:
            self.answer(200, file.read(), "image/jpeg")

    def answer(self, status, body, kind="text/html"):
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the wallpaper site, as an HTTP proxy on 127.0.0.1.")
    parser.add_argument("--port", type=int, default=8080, help="0 takes a free port")
    parser.add_argument("--down", action="append", default=[], metavar="HOST", help="this host answers 503")
    parser.add_argument("folder", help="laid out as <section>/<WxH>/<name>.jpg")
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.folder = os.path.realpath(args.folder)
    server.down = {host.lower() for host in args.down}
    print(f"listening on 127.0.0.1:{server.server_address[1]}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
