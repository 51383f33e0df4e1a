#!/usr/bin/env python3
"""Stand-in for SQL Server, which can't be had here: a small TDS server on 127.0.0.1 that
answers what the program's SqlClient sends for Open, ExecuteNonQuery (a SQL batch, or an
sp_executesql RPC with parameters) and Close. There is no encryption and any login is accepted.
The database named in the login is the SQLite file DATADIR/<database>.db, made from SCHEMA when
it is missing; SQLite runs each statement, and only `truncate table` is translated.

Usage: tds_server.py PORT DATADIR SCHEMA
"""
import os, re, socketserver, sqlite3, struct, sys

PORT, DATADIR, SCHEMA = int(sys.argv[1]), sys.argv[2], sys.argv[3]


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16-le')


def done(kind, status, count):
    return struct.pack('<BHHQ', kind, status, 0, count)


def error(message):
    body = struct.pack('<iBBH', 50000, 1, 16, len(message)) + message.encode('utf-16-le')
    return token(0xAA, body + b_varchar('tds_server') + b_varchar('') + struct.pack('<i', 1))


class Session(socketserver.BaseRequestHandler):
    def packet(self):
        """Reads one message, joined from its packets: (type, payload) or None at the end."""
        payload, kind = b'', None
        while True:
            head = self.read(8)
            if head is None:
                return None
            kind, status, length = struct.unpack('>BBH', head[:4])
            payload += self.read(length - 8) or b''
            if status & 1:
                return kind, payload

    def read(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload):
        size = 4088
        for i in range(0, max(len(payload), 1), size):
            part = payload[i:i + size]
            last = i + size >= len(payload)
            self.request.sendall(struct.pack('>BBHHBB', 4, 1 if last else 0, len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        self.db = None
        while True:
            message = self.packet()
            if message is None:
                break
            kind, data = message
            if kind == 0x12:  # PRELOGIN: version, encryption not supported, instance, thread id, MARS off
                values = [(0, b'\x0b\x00\x00\x00\x00\x00'), (1, b'\x02'), (2, b'\x00'), (3, b'\x00' * 4), (4, b'\x00')]
                offset, table, body = 5 * len(values) + 1, b'', b''
                for option, value in values:
                    table += struct.pack('>BHH', option, offset + len(body), len(value))
                    body += value
                self.send(table + b'\xff' + body)
            elif kind == 0x10:  # LOGIN7: open the database that it names
                at, count = struct.unpack('<HH', data[68:72])
                name = data[at:at + 2 * count].decode('utf-16-le') or 'master'
                path = os.path.join(DATADIR, name + '.db')
                fresh = not os.path.exists(path)
                self.db = sqlite3.connect(path, isolation_level=None)
                if fresh:
                    self.db.executescript(open(SCHEMA).read())
                ack = b'\x01' + struct.pack('>I', 0x74000004) + b_varchar('tds_server') + b'\x0b\x00\x00\x00'
                self.send(token(0xE3, b'\x01' + b_varchar(name) + b_varchar('master'))
                          + token(0xE3, b'\x07\x05\x09\x04\xd0\x00\x34\x00')
                          + token(0xAD, ack) + done(0xFD, 0, 0))
            elif kind == 0x01:  # SQL batch
                self.send(self.execute(self.text(data), {}, 0xFD))
            elif kind == 0x03:  # RPC of sp_executesql
                self.send(self.execute(*self.rpc(data), 0xFE))
            else:
                self.send(error('unsupported message type %d' % kind) + done(0xFD, 2, 0))

    def text(self, data):
        skip = struct.unpack('<I', data[:4])[0]  # ALL_HEADERS
        return data[skip:].decode('utf-16-le')

    def rpc(self, data):
        at = struct.unpack('<I', data[:4])[0]
        length = struct.unpack('<H', data[at:at + 2])[0]
        at += 4 if length == 0xFFFF else 2 + 2 * length
        at += 2  # option flags
        values = []
        while at < len(data):
            n = data[at]
            name = data[at + 1:at + 1 + 2 * n].decode('utf-16-le')
            at += 1 + 2 * n + 1
            kind = data[at]
            if kind not in (0xE7, 0xEF):
                raise ValueError('unsupported parameter type 0x%02x' % kind)
            at += 8  # type, max length, collation
            size = struct.unpack('<H', data[at:at + 2])[0]
            if size == 0xFFFF:
                value = None
                at += 2
            else:
                value = data[at + 2:at + 2 + size].decode('utf-16-le')
                at += 2 + size
            values.append((name, value))
        statement = values[0][1]
        return statement, {name.lstrip('@'): value for name, value in values[2:]}

    def execute(self, statement, parameters, kind):
        sql = re.sub(r'(?i)^\s*truncate\s+table\s+', 'DELETE FROM ', statement)
        try:
            count = self.db.execute(sql, parameters).rowcount
            return done(kind, 0x10, max(count, 0))
        except sqlite3.Error as e:
            return error(str(e)) + done(kind, 2, 0)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == '__main__':
    os.makedirs(DATADIR, exist_ok=True)
    Server(('127.0.0.1', PORT), Session).serve_forever()
