#!/usr/bin/env python3
"""Stand-in for the system's sign-in service, which is not part of this program: prints a bearer
token (HS256, signed with Jwt:Key of src/appsettings.json, valid for eight hours) for a user.
Usage: python3 stubs/sign-in.py USER_ID APPLICATION_ID [APP_ID ...]"""
import base64, hashlib, hmac, json, os, sys, time

def encode(data):
    return base64.urlsafe_b64encode(data).rstrip(b'=').decode()

settings = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'appsettings.json')
with open(settings) as f:
    key = json.load(f)['Jwt']['Key'].encode()
user_id, application_id, apps = sys.argv[1], sys.argv[2], sys.argv[3:]
claims = {'sub': user_id, 'applicationId': application_id, 'apps': apps, 'exp': int(time.time()) + 8 * 3600}
unsigned = encode(json.dumps({'alg': 'HS256', 'typ': 'JWT'}).encode()) + '.' + encode(json.dumps(claims).encode())
print(unsigned + '.' + encode(hmac.new(key, unsigned.encode(), hashlib.sha256).digest()))
