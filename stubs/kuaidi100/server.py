"""Stand-in for the Kuaidi100 courier query API (POST /poll/query.do), for local runs and tests.

Usage: python3 server.py PORT DATA_FILE
DATA_FILE (JSON, read anew on each request): {"customers": {customer: secret},
"shipments": [{"com", "nu", "state", "ischeck", "data": [{"time", "context"}]}]}.
"""
import hashlib
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def query(form, data):
    secret = data["customers"].get(form.get("customer"))
    sign = hashlib.md5((form.get("param", "") + str(secret) + form.get("customer", "")).encode()).hexdigest().upper()
    if secret is None or sign != form.get("sign"):
        return {"result": False, "returnCode": "400", "message": "签名错误"}
    param = json.loads(form["param"])
    for shipment in data["shipments"]:
        if shipment["com"] == param.get("com") and shipment["nu"] == param.get("num"):
            trace = sorted(shipment["data"], key=lambda d: d["time"], reverse=True)
            return {"message": "ok", "status": "200", "com": shipment["com"], "nu": shipment["nu"],
                    "state": shipment["state"], "ischeck": shipment.get("ischeck", "0"), "data": trace}
    return {"result": False, "returnCode": "500", "message": "查询无结果，请隔段时间再查"}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != "/poll/query.do":
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        # the client does not URL-encode its values: split the form as it was sent
        form = dict(pair.split("=", 1) for pair in body.split("&") if "=" in pair)
        with open(sys.argv[2], encoding="utf-8") as f:
            answer = json.dumps(query(form, json.load(f)), ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json;charset=UTF-8")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
