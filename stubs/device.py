#!/usr/bin/env python3
"""Stand-in for the multi-channel digital light/trigger controller (not the real device).

A plain stand-in that answers MultDigltal_Dll's command frames, computed from what it was sent,
so that the library can be run without the hardware. It listens on 127.0.0.1:PORT (TCP) and/or
makes a pseudo-terminal linked at PATH (serial).

    python3 stubs/device.py [--port PORT] [--pty PATH]

Frames in:  c0, length (2 bytes, low first: bytes after it), command, data, check
            (low byte of the sum of command and data).
Replies:    50, length (low first), command, payload, status (01 done, 00 refused), check
            (low byte of the sum of command, payload and status).
"""
import argparse
import os
import selectors
import socket
import tty


def lh(value):
    """16-bit value as two bytes, low first."""
    return [value & 0xFF, (value >> 8) & 0xFF]


class Device:
    """What the controller keeps from the frames it was sent."""

    def __init__(self):
        self.bright = []                  # G
        self.lamp = [0, 0]                # O: mask low, high
        self.trigger = [0, 0, 0]          # T: channel mask, mode, polarity
        self.run_mode = 0                 # E
        self.trig_ch = 0                  # M/C/L
        self.records = []                 # M/C/L: (delay, mask) pairs
        self.key = 0x1234

    def unmask_timing(self, length, data):
        # Undoes MultChParm_Secret: key bytes B then A, the trigger channel masked with key B and
        # the length's low byte, then groups masked with (key + n) and (length + n).
        key = data[0] | (data[1] << 8)
        self.trig_ch = data[2] ^ data[0] ^ (length & 0xFF)
        self.records = []
        body = data[3:]
        for n in range(1, len(body) // 4 + 1):
            g = body[(n - 1) * 4:n * 4]
            pad = ((key + n) & 0xFFFF) ^ ((length + n) & 0xFFFF)
            self.records.append(((g[0] | g[1] << 8) ^ pad, (g[2] | g[3] << 8) ^ pad))

    def flash_payload(self, camera):
        # Masked the way Class_MyJudgeString.getFalshParm unmasks it: with the reply's length and
        # key, each setting byte with their low bytes, record n with (length + n) and (key + n).
        self.key = (self.key * 7 + 13) & 0xFFFF
        length = 1 + 5 + 4 * len(self.records) + 2
        low = (length ^ self.key) & 0xFF
        payload = lh(self.key) + [self.run_mode ^ low, camera ^ low, self.trig_ch ^ low]
        for n, (delay, mask) in enumerate(self.records, 1):
            pad = ((self.key + n) & 0xFFFF) ^ ((length + n) & 0xFFFF)
            payload += lh(delay ^ pad) + lh(mask ^ pad)
        return payload

    def answer(self, length, cmd, data, check):
        if (cmd + sum(data)) & 0xFF != check:
            return reply(cmd, [], 0)
        c = chr(cmd)
        payload = []
        if c == 'G':
            self.bright = list(data)
        elif c == 'O':
            self.lamp = list(data[:2])
        elif c == 'T':
            self.trigger = list(data[:3])
        elif c == 'E':
            self.run_mode = data[0]
        elif c in 'MCL':
            self.unmask_timing(length, data)
        elif c == 'A':
            payload = self.bright
        elif c == 'B':
            payload = [self.run_mode] + self.trigger + self.lamp
        elif c == 'D':
            payload = self.flash_payload(data[1] if len(data) > 1 else 0)
        return reply(cmd, payload, 1)


def reply(cmd, payload, status):
    body = [cmd] + list(payload) + [status]
    return bytes([0x50] + lh(len(body) + 1) + body + [sum(body) & 0xFF])


class Link:
    """One byte stream (a TCP client or the pseudo-terminal) cut into frames."""

    def __init__(self, device, write):
        self.device, self.write, self.buf = device, write, b''

    def feed(self, data):
        self.buf += data
        while True:
            start = self.buf.find(b'\xc0')
            if start < 0:
                self.buf = b''
                return
            self.buf = self.buf[start:]
            if len(self.buf) < 3:
                return
            length = self.buf[1] | self.buf[2] << 8
            if length < 2:
                self.buf = self.buf[1:]
                continue
            if len(self.buf) < 3 + length:
                return
            frame, self.buf = self.buf[3:3 + length], self.buf[3 + length:]
            self.write(self.device.answer(length, frame[0], frame[1:-1], frame[-1]))


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', type=int, help='TCP port on 127.0.0.1')
    parser.add_argument('--pty', help='path at which to link the pseudo-terminal')
    args = parser.parse_args()
    device = Device()
    sel = selectors.DefaultSelector()

    if args.port:
        server = socket.create_server(('127.0.0.1', args.port))
        sel.register(server, selectors.EVENT_READ, 'accept')
    if args.pty:
        master, slave = os.openpty()
        tty.setraw(slave)
        if os.path.lexists(args.pty):
            os.remove(args.pty)
        os.symlink(os.ttyname(slave), args.pty)
        sel.register(master, selectors.EVENT_READ, Link(device, lambda b: os.write(master, b)))
    print('device ready', flush=True)

    while True:
        for key, _ in sel.select():
            if key.data == 'accept':
                conn, _ = key.fileobj.accept()
                sel.register(conn, selectors.EVENT_READ, Link(device, conn.sendall))
                continue
            try:
                data = os.read(key.fd, 4096)
            except OSError:
                data = None   # the pseudo-terminal reports an error while nothing has it open
            if data:
                key.data.feed(data)
            elif isinstance(key.fileobj, socket.socket):
                sel.unregister(key.fileobj)
                key.fileobj.close()


if __name__ == '__main__':
    main()
