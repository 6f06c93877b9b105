"""Stand-in, not the real hardware: the Manager remote programmer (USB VID 04D8 PID F15F) with
one remote plugged in - a MULTI (433, 4 buttons), a MULTI 2018 (433, 3 buttons) or a SIMPLY
(2018, 433, 3 buttons). Started by `python3 stubs/dispositivos_serie.py manager --mando ...`.

It answers what JaltaRia.ManagerFunctions, VistaProgramacionMando, ActualizarMandos and
IdentificarLlave send, and keeps the remote's serial number, its programmed buttons and its
firmware version. A firmware update is the frames MULTI_UPDATE builds from a hex file; once its
end record arrives, the remote runs the new firmware, whose version is the first two data bytes
of the file (low byte first for a MULTI; the two SIMPLY firmware bytes, 55 05 for KODE 5).
"""
from dispositivos_serie import trama

# Byte order the old MULTI bootloader (version < 4) receives a hex line in (MULTI.cs).
DISTRIBUCION = [3, 9, 7, 4, 19, 1, 12, 0, 5, 15, 6, 17, 13, 11, 2, 18, 16, 14, 10, 8]
MANAGER_MULTI = 0x4D


class Manager:
    def __init__(self, estado, args):
        self.e = estado
        self.arranque = False   # the remote is in its bootloader
        self.nueva_version = None
        if 'mando' not in estado:
            multi = args.mando != 'simply'
            estado.update(mando=args.mando, serie=args.serie, botones={},
                          tipo={'multi': 1, 'multi2018': 3, 'simply': 3}[args.mando],
                          firmware=args.firmware or ('0019' if multi else '5504'),
                          instalador='1111')

    def botones(self):
        return 3 if self.e['mando'] != 'multi' else 4

    def responder(self, letra, cmd, datos):
        e = self.e
        simply = e['mando'] == 'simply'
        if letra == 'R' and cmd == '10':
            return trama('r', cmd, '00', bytes([0x01, 0x00, 0x01, 0x00, MANAGER_MULTI, 0, 0]))
        if letra == 'M' and cmd == '11':
            return trama('m', cmd, '00', bytes.fromhex(e['instalador'])[::-1])
        if cmd == '0000':
            return '[s0000]' if simply else '[v0000]'
        if self.arranque:
            return self.actualizar(letra, cmd, datos)
        serie = bytes.fromhex(e['serie'])[::-1]
        ocupados = bytes(1 if str(b) in e['botones'] else 0 for b in range(8))
        if letra == 'H' and cmd == '55' and len(datos) == 39:
            boton = datos[30]
            if boton >= self.botones():
                return trama('h', cmd, '02')
            if any(datos[16:19]):
                # Serial, reposition and key of the receiver position this button opens.
                e['botones'][str(boton)] = datos.hex().upper()
            else:
                e['botones'].pop(str(boton), None)
            return trama('h', cmd, '00')
        if simply:
            if letra == 'S' and cmd == '02':
                fw = bytes.fromhex(e['firmware'])
                return trama('s', cmd, '00', serie + bytes(7) + fw + bytes([0x13]))
            if letra == 'A' and cmd == '04':
                return trama('a', cmd, '00', ocupados[:3])
            if letra == 'S' and cmd == '01':
                return trama('s', cmd, '00')
            if letra == 'S' and cmd == '0D':
                self.arranque = True
                return trama('s', '00', '03')
            return None
        if letra == 'M' and cmd == '01':
            return '[v0000]'
        if letra == 'W' and cmd == '01':
            return trama('w', cmd, '00', bytes([e['tipo'], 0]))
        if letra == 'W' and cmd == '02':
            return trama('w', cmd, '00', ocupados)
        if letra == 'W' and cmd == '05':
            return trama('w', cmd, '00', serie)
        if letra == 'W' and cmd == '0C':
            e['botones'].pop(str(datos[0]), None)
            return trama('w', cmd, '00')
        if letra == 'M' and cmd == 'FE':
            return trama('m', cmd, '00', bytes([3 if e['mando'] == 'multi' else 4, 0]))
        if letra == 'A' and cmd == '01':
            return trama('a', cmd, '00', bytes(2) + bytes.fromhex(e['firmware'])[::-1])
        if letra == 'A' and cmd == '0E':
            return trama('a', cmd, '00')
        if letra == 'M' and cmd == '0D':
            self.arranque = True
            return trama('m', '00', '03')
        return None

    def actualizar(self, letra, cmd, datos):
        """A firmware frame in the bootloader; answers with the status ActualizarMandos reads."""
        e = self.e
        m = 's' if e['mando'] == 'simply' else 'm'
        if letra == 'M' and cmd == '01':
            return trama('m', '00', '03')
        if letra == 'M' and cmd == '0B':
            return trama('m', cmd, '%d0' % e['tipo'])
        if letra == 'S' and cmd == '02':
            return trama('s', '00', '03')
        if letra == 'S' and cmd == '0B':
            return trama('s', cmd, '31')
        if e['mando'] == 'multi' and letra == 'M' and cmd == '0E' and len(datos) == 20:
            linea = [0] * 20
            for i, b in enumerate(datos):
                linea[DISTRIBUCION[i]] = b
            tipo, contenido = linea[3], bytes(linea[4:])
            version = contenido[1::-1]
        elif e['mando'] != 'multi' and cmd == '0C' and len(datos) >= 4:
            # Each byte went out with its nibbles swapped and XORed with the frame's letter.
            linea = bytes((((b ^ ord(letra)) & 0x0F) << 4) | ((b ^ ord(letra)) >> 4) for b in datos)
            tipo, contenido = linea[2], linea[3:]
            version = contenido[:2] if e['mando'] == 'simply' else contenido[1::-1]
        else:
            return trama(m, cmd, '01')
        if tipo == 0 and self.nueva_version is None:
            self.nueva_version = version.hex().upper()
        if tipo == 1:
            if self.nueva_version:
                e['firmware'] = self.nueva_version
            self.nueva_version = None
            self.arranque = False
        return trama(m, cmd, '00')
