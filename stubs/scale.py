#!/usr/bin/env python3
# Stand-in for a laboratory scale on a serial port (no device can be had here): a pseudo-terminal
# whose slave side is linked at PORT. It answers "S" (weigh) with "S S <net weight> g", "T" (tare)
# with "T S <tare> g" and anything else with "ES", but only while the line is set to its own baud
# rate. Each line on standard input sets the weight on the pan, in grams; "GRAMS D" leaves the pan
# unsteady: the replies then have "D" in place of their second "S".
# Usage: python3 stubs/scale.py PORT [BAUD]
import os, pty, select, signal, sys, termios, tty

port, baud = sys.argv[1], int(sys.argv[2]) if len(sys.argv) > 2 else 9600
master, slave = pty.openpty()
tty.setraw(slave)
if os.path.islink(port):
    os.remove(port)
os.symlink(os.ttyname(slave), port)
signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))

weight, tare, status, received, inputs = 0.0, 0.0, "S", b"", [master, sys.stdin]
try:
    while True:
        for source in select.select(inputs, [], [])[0]:
            if source is sys.stdin:
                line = sys.stdin.readline()
                if line.strip():
                    weight, status = float(line.split()[0]), (line.split() + ["S"])[1]
                elif not line:
                    inputs.remove(sys.stdin)
                continue
            received += os.read(master, 1024)
            while b"\r\n" in received:
                command, received = received.split(b"\r\n", 1)
                if termios.tcgetattr(slave)[5] != getattr(termios, "B%d" % baud):
                    continue
                if command == b"T":
                    tare = weight
                    reply = "T %s%10.1f g" % (status, tare)
                elif command == b"S":
                    reply = "S %s%10.1f g" % (status, weight - tare)
                else:
                    reply = "ES"
                os.write(master, (reply + "\r\n").encode())
finally:
    os.remove(port)
