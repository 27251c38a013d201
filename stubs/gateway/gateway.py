#!/usr/bin/env python3
"""Stand-in for the three outside gateway services that apihelper calls, not the real ones: they
cannot be had here. It listens on 127.0.0.1 at the port given on its command line and answers
from data.json beside it:
  POST /token                    client-credentials token, Basic auth of a known client
  POST /api/ReqRespTagDetails    FASTag records by registration number or by tag id
  POST /vehicle                  a vehicle's details by registration number, Bearer token
"""
import base64
import json
import os
import secrets
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")) as f:
    DATA = json.load(f)
TOKENS = set()


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        auth = self.headers.get("Authorization", "")
        if self.path == "/token":
            self.token(parse_qs(body), auth)
        elif self.path == "/api/ReqRespTagDetails":
            self.tag_details(json.loads(body))
        elif self.path == "/vehicle":
            self.vehicle(json.loads(body), auth)
        else:
            self.answer(404, {"error": "no such service"})

    def token(self, form, auth):
        client = None
        if auth.startswith("Basic "):
            client_id, _, secret = base64.b64decode(auth[6:]).decode().partition(":")
            client = client_id if DATA["clients"].get(client_id) == secret else None
        if client is None or form.get("grant_type") != ["client_credentials"]:
            return self.answer(401, {"error": "invalid_client"})
        token = secrets.token_hex(16)
        TOKENS.add(token)
        self.answer(200, {"access_token": token, "token_type": "bearer", "expires_in": 3600})

    def tag_details(self, request):
        if request.get("TagTransactionVarificationInput"):
            found = [t for t in DATA["tags"] if t["REGNUMBER"] == request["TagTransactionVarificationInput"]]
        elif request.get("VarificationNumber"):
            found = [t for t in DATA["tags"] if t["TAGID"] == request["VarificationNumber"]]
        else:
            found = []
        if not found:
            return self.answer(200, {"Status": "FAILURE", "Message": "no tag found"})
        self.answer(200, {"Table2": [{"Detail": [{"Name": k, "Value": v} for k, v in t.items()]} for t in found]})

    def vehicle(self, request, auth):
        if not auth.startswith("Bearer ") or auth[7:] not in TOKENS:
            return self.answer(401, {"error": "invalid_token"})
        details = DATA["vehicles"].get(request.get("vrn"))
        if details is None:
            return self.answer(404, {"error": "vehicle not found"})
        self.answer(200, details)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
