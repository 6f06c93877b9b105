#!/usr/bin/env python3
"""Stand-in, not the real hardware: the USB serial devices the program talks to (the Kode
receiver of the Manager, VID 04D8 PID F0E2; the Kard receiver with its RFID reader, PID F09D;
the Manager remote programmer with one remote plugged in, PID F15F), and the MicroKard behind
its CP2110 USB bridge.

Each run is one device plugged in: a pseudo-terminal linked where Mono's GetPortNames lists it,
and the registry entry SerialPortComm.ComPortNames reads. Stopping it (Ctrl-C) unplugs it. It
answers the frames of JaltaRia.ReceiverFunctions / ManagerFunctions as that code checks them and
keeps the device's state in a JSON file, so that what the program writes is read back later.
The program must run with stubs/libptyioctl.so in LD_PRELOAD (README).

    python3 stubs/dispositivos_serie.py kode  [--serie 00A1B2C3] [--usuarios 100]
    python3 stubs/dispositivos_serie.py kard  [--serie ...] [--lector]
    python3 stubs/dispositivos_serie.py microkard [--serie ...]   (with stubs/SLABHIDtoUART.c)
    python3 stubs/dispositivos_serie.py manager --mando multi|multi2018|simply [--serie ...]
"""
import argparse
import json
import os
import pty
import random
import signal
import socket
import sys
import tty

PID = {'kode': 'F0E2', 'kard': 'F09D', 'manager': 'F15F', 'microkard': None}
PUERTO = {'kode': '/dev/ttyUSB40', 'kard': '/dev/ttyUSB41', 'manager': '/dev/ttyUSB42',
          'microkard': os.environ.get('MICROKARD_SOCKET', '/tmp/microkard.sock')}


def hexa(datos):
    return ''.join('%02X' % b for b in datos)


def trama(letra, comando, estado, datos=b''):
    """Reply frame as ReceiverFunctions.comprobarComando checks it: '[' letter, length (data
    bytes + 3, low byte first), command, status, data, XOR of those bytes, ']'."""
    n = len(datos) + 3
    cuerpo = bytes([n & 0xFF, n >> 8, int(comando, 16), int(estado, 16)]) + bytes(datos)
    crc = 0
    for b in cuerpo:
        crc ^= b
    return '[' + letra + hexa(cuerpo) + '%02X' % crc + ']'


def descifrar(texto, clave):
    """The receiver's side of the challenge: the same transform ReceiverFunctions.Decrypt
    applies, so the answer the program computes can be checked."""
    b = list(texto)
    pos = 1
    for _ in range(66):
        z = clave[pos]
        pos = (pos - 1) % 8
        for _ in range(8):
            if b[3] & 0x40:
                s = 92 if b[3] & 0x02 else 58
            else:
                s = 46 if b[3] & 0x02 else 116
            if b[2] & 0x08:
                s = (s << 4) | (s // 16)
            if b[1] & 0x01:
                s <<= 2
            if b[0] & 0x01:
                s <<= 1
            s ^= b[1] ^ b[3] ^ z
            b[3] = ((b[3] << 1) | (b[2] >> 7)) & 0xFF
            b[2] = ((b[2] << 1) | (b[1] >> 7)) & 0xFF
            b[1] = ((b[1] << 1) | (b[0] >> 7)) & 0xFF
            b[0] = ((b[0] << 1) | ((s >> 7) & 1)) & 0xFF
            z = (z << 1) & 0xFF
    return bytes(b)


class Receptor:
    """Kode or Kard receiver (with the Kard reader when attached)."""

    # Writes refused with 08 once a user key is set, until the challenge is answered.
    PROTEGIDOS = ('13', '34', '36', '05', 'B5')

    def __init__(self, estado, args):
        self.e = estado
        self.lector = args.lector
        self.reto = None
        self.autenticado = False
        if 'config' not in estado:
            estado.update(modelo=args.modelo, serie=args.serie, usuarios=args.usuarios,
                          serie_lector=args.serie_lector, clave_lector='')
            self.reset()

    def reset(self):
        # Fresh from the factory: no keys, configuration state 00, empty positions.
        config = [0] * 16
        config[0] = config[1] = 1
        config[15] = self.e['usuarios'] // 10
        self.e.update(config=config, clave='', maestra='', posiciones={})
        self.autenticado = False

    def responder(self, letra, cmd, datos):
        if cmd in self.PROTEGIDOS and self.e['clave'] and not self.autenticado:
            return trama('A', cmd, '08')
        return self.ejecutar(cmd, datos)

    def ejecutar(self, cmd, datos):
        e = self.e
        if cmd == '31':
            return trama('A', cmd, '00', bytes.fromhex(e['modelo']) + b'\0\0')
        if cmd == '32':
            return trama('A', cmd, '00', bytes.fromhex(e['serie'])[::-1])
        if cmd == '35':
            return trama('A', cmd, '00', bytes(e['config']))
        if cmd == '13':
            e['clave'] = datos.hex().upper()
            e['config'][2] = 1  # programming state: taken by an installation
            self.autenticado = False
            return trama('A', cmd, '00')
        if cmd == '34':
            e['maestra'] = datos.hex().upper()
            return trama('A', cmd, '00')
        if cmd == '1A':
            if not e['clave']:
                # No user key: nothing to authenticate against (Autenticar reads this as "00").
                self.autenticado = True
                return trama('A', cmd, '00')
            self.reto = os.urandom(4)
            return trama('A', cmd, '09', self.reto)
        if cmd == '1B':
            esperado = descifrar(self.reto or b'\0\0\0\0', bytes.fromhex(e['clave']))
            self.autenticado = self.reto is not None and datos == esperado
            self.reto = None
            return trama('A', cmd, '00' if self.autenticado else '09')
        if cmd == '36':
            if len(datos) != 12:
                return trama('A', cmd, '02')
            c = e['config']
            # Written fields: channel, mode, time, lock, channels 1-4, installer (2), timing,
            # users; read back at the places ConfigurarManager / ConfigurarKard take them from.
            c[0] = datos[0]
            c[4:15] = list(datos[1:12])
            return trama('A', cmd, '00')
        if cmd == '05':
            pos = datos[0] | datos[1] << 8
            if pos >= e['usuarios']:
                return trama('A', cmd, '02')
            e['posiciones'][str(pos)] = datos.hex().upper()
            return trama('A', cmd, '00')
        if cmd == '04':
            pos = datos[0] | datos[1] << 8
            w = bytes.fromhex(e['posiciones'].get(str(pos), '00' * 14))
            ocupada = 1 if str(pos) in e['posiciones'] else 0
            # Position, serial, channel, sync, discriminant, mode, relay, timing, state.
            d = w[0:5] + w[10:11] + w[6:8] + w[8:10] + w[11:14] + bytes([ocupada])
            return trama('A', cmd, '00', d + bytes(32 - len(d)))
        if cmd == '06':
            n = len(e['posiciones'])
            return trama('A', cmd, '00', bytes([n & 0xFF, n >> 8]))
        if cmd == 'B5':
            self.reset()
            # Answered in the state it leaves: no longer authenticated (DeleteManager, DeleteKard).
            return trama('A', cmd, '09')
        if cmd in ('41', '42', '44') and not self.lector:
            return None
        if cmd == '41':
            return trama('A', cmd, '00', bytes([0x20, 0x00, 0x01, 0x01, 0, 0]))
        if cmd == '42':
            return trama('A', cmd, '00', bytes.fromhex(e['serie_lector'])[::-1])
        if cmd == '44':
            e['clave_lector'] = datos.hex().upper()
            return trama('A', cmd, '00')
        return trama('A', cmd, '03')


class MicroKard(Receptor):
    """MicroKard 500 (CP2110 bridge): the receiver's commands, with its own model, serial and
    configuration layout as MicroKardFunctions reads them."""

    PROTEGIDOS = ('13', '44', '36', '05', 'EF')

    def reset(self):
        config = [0] * 19
        config[0] = config[1] = 1
        config[17:19] = [self.e['usuarios'] & 0xFF, self.e['usuarios'] >> 8]
        self.e.update(config=config, clave='', clave_tarjeta='', posiciones={})
        self.autenticado = False

    def ejecutar(self, cmd, datos):
        e = self.e
        if cmd == '41':
            return trama('A', cmd, '00', bytes.fromhex(e['modelo']))
        if cmd == '42':
            return trama('A', cmd, '00', bytes.fromhex(e['serie'])[::-1])
        if cmd == '44':
            e['clave_tarjeta'] = datos.hex().upper()
            return trama('A', cmd, '00')
        if cmd == '36':
            if len(datos) != 12:
                return trama('A', cmd, '02')
            # Reserved, mode, time, internal relay, reserved, time code, reserved.
            e['config'][5:17] = list(datos)
            return trama('A', cmd, '00')
        if cmd == 'EF':
            self.reset()
            return trama('A', cmd, '00')
        if cmd in ('31', '32', '04', '06', '34', 'B5'):
            return trama('A', cmd, '03')
        return Receptor.ejecutar(self, cmd, datos)


def leer_tramas(buf):
    """Splits the whole '(L' + length + command + data + crc + ')' requests out of buf; returns
    them and the start of an unfinished one."""
    peticiones = []
    while '(' in buf and ')' in buf[buf.index('('):]:
        i = buf.index('(')
        j = buf.index(')', i)
        peticiones.append(buf[i + 1:j])
        buf = buf[j + 1:]
    return peticiones, buf[buf.index('('):] if '(' in buf else ''


def enchufar(pid, puerto, nombre_esclavo):
    raiz = '/etc/mono/registry'  # Mono's LocalMachine hive
    clave = os.path.join(raiz, 'LocalMachine', 'system', 'currentcontrolset', 'enum', 'usb',
                         'vid_04d8&pid_' + pid.lower(), 'standin' + os.path.basename(puerto).lower(),
                         'device parameters')
    os.makedirs(clave, exist_ok=True)
    with open(os.path.join(clave, 'values.xml'), 'w') as f:
        f.write('<values>\n<value name="PortName"\ntype="string">%s</value>\n</values>\n' % puerto)
    if os.path.lexists(puerto):
        os.remove(puerto)
    os.symlink(nombre_esclavo, puerto)


def main():
    p = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawTextHelpFormatter)
    p.add_argument('tipo', choices=sorted(PID))
    p.add_argument('--serie', help='serial number, 8 hex digits (default: random)')
    p.add_argument('--usuarios', type=int, default=100, help='receiver user positions')
    p.add_argument('--lector', action='store_true', help='Kard reader attached to the receiver')
    p.add_argument('--serie-lector', default='00C0FFEE')
    p.add_argument('--mando', default='multi', choices=['multi', 'multi2018', 'simply'],
                   help='remote plugged into the Manager')
    p.add_argument('--firmware', help='remote firmware: MULTI version word (0019), SIMPLY bytes (5504)')
    p.add_argument('--puerto', help='device path (default by kind, /dev/ttyUSB4x)')
    p.add_argument('--estado', help='JSON state file (default stubs/estado/<kind>-<serial>.json)')
    args = p.parse_args()
    args.serie = (args.serie or '%08X' % random.randrange(1, 1 << 31)).upper()
    args.modelo = {'kode': '00210101', 'kard': '21000101', 'microkard': '220101010000', 'manager': ''}[args.tipo]
    if args.tipo == 'microkard' and args.usuarios == 100:
        args.usuarios = 500
    puerto = args.puerto or PUERTO[args.tipo]
    fichero = args.estado or os.path.join(os.path.dirname(os.path.abspath(__file__)), 'estado',
                                          '%s-%s.json' % (args.tipo, args.serie))
    estado = {}
    if os.path.exists(fichero):
        with open(fichero) as f:
            estado = json.load(f)
    if args.tipo == 'manager':
        from manager_mando import Manager
        dispositivo = Manager(estado, args)
    elif args.tipo == 'microkard':
        dispositivo = MicroKard(estado, args)
    else:
        dispositivo = Receptor(estado, args)

    def atender(texto):
        """Answers every whole request in texto; returns the replies and what is left."""
        respuestas = ''
        peticiones, resto = leer_tramas(texto)
        for peticion in peticiones:
            try:
                letra, cmd, datos = peticion[0], peticion[5:7], bytes.fromhex(peticion[7:-2])
                respuesta = dispositivo.responder(letra, cmd, datos) if len(peticion) >= 9 \
                    else dispositivo.responder(letra, peticion[1:], b'')
            except ValueError:
                respuesta = None
            respuestas += respuesta or ''
        if peticiones:
            os.makedirs(os.path.dirname(fichero), exist_ok=True)
            with open(fichero, 'w') as f:
                json.dump(estado, f)
        return respuestas, resto

    def desenchufar(*_):
        if os.path.islink(puerto):
            os.remove(puerto)
        sys.exit(0)
    signal.signal(signal.SIGTERM, desenchufar)
    signal.signal(signal.SIGINT, desenchufar)

    if args.tipo == 'microkard':
        # Reached through stubs/SLABHIDtoUART.c: one connection per HidUart_Open.
        if os.path.exists(puerto):
            os.remove(puerto)
        servidor = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
        servidor.bind(puerto)
        servidor.listen(4)
        print('%s %s en %s' % (args.tipo, estado['serie'], puerto), flush=True)
        while True:
            conexion, _ = servidor.accept()
            resto = ''
            while True:
                recibido = conexion.recv(4096)
                if not recibido:
                    break
                respuestas, resto = atender(resto + recibido.decode('latin-1'))
                conexion.sendall(respuestas.encode('latin-1'))
            conexion.close()

    maestro, esclavo = pty.openpty()
    tty.setraw(esclavo)
    enchufar(PID[args.tipo], puerto, os.ttyname(esclavo))
    print('%s %s en %s' % (args.tipo, estado['serie'], puerto), flush=True)
    resto = ''
    while True:
        respuestas, resto = atender(resto + os.read(maestro, 4096).decode('latin-1'))
        if respuestas:
            os.write(maestro, respuestas.encode('latin-1'))


if __name__ == '__main__':
    main()
