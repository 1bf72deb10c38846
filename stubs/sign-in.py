#!/usr/bin/env python3
"""Stand-in for the system's sign-in service: prints a token signed with Jwt:Key of src/appsettings.json.
Usage: sign-in.py USER_ID APPLICATION_ID [APP_ID ...]"""
import base64, hashlib, hmac, json, os, sys, time

def encode(data):
    return base64.urlsafe_b64encode(data).rstrip(b'=').decode()

key = json.load(open(os.path.dirname(os.path.abspath(__file__)) + '/../src/appsettings.json'))['Jwt']['Key'].encode()
claims = {'sub': sys.argv[1], 'applicationId': sys.argv[2], 'apps': sys.argv[3:], 'exp': int(time.time()) + 28800}
unsigned = encode(b'{"alg":"HS256","typ":"JWT"}') + '.' + encode(json.dumps(claims).encode())
print(unsigned + '.' + encode(hmac.new(key, unsigned.encode(), hashlib.sha256).digest()))
