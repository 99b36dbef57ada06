#!/usr/bin/env python3
# Stand-in for the player's directory service: serves GET /api/countries and
# /api/countries/{slug}/radios from directory.json on 127.0.0.1 (port: first argument, default 8600).
import json, pathlib, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

COUNTRIES = json.loads((pathlib.Path(__file__).parent / "directory.json").read_text(encoding="utf-8"))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        parts = self.path.strip("/").split("/")
        country = next((c for c in COUNTRIES if parts[2:3] == [c["slug"]]), None)
        if parts == ["api", "countries"]:
            body = [{k: c[k] for k in ("id", "name", "slug", "code")} for c in COUNTRIES]
        elif country and parts == ["api", "countries", country["slug"], "radios"]:
            body = [dict(r, countryName=country["name"]) for r in country["radios"]]
        else:
            return self.send_error(404)
        self.send_response(200)
        self.end_headers()
        self.wfile.write(json.dumps(body).encode())


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8600), Handler).serve_forever()
