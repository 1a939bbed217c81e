#!/usr/bin/env python3
# Builds IMX_PBX.DAT from the readable definition IMX_PBX.def (the format is described at the top of
# that file), in the layout that PbxCommunicator's SignalProcessor/CDLProcessor.cs and CDLRecordList.cs read.
# Usage: python3 make_imx_pbx.py [IMX_PBX.def [IMX_PBX.DAT]]
import os
import struct
import sys
import time

# AttributeRecord.AttributeTypes (MenuScriptParser.cs)
ATTRIBUTE_TYPES = {
    'BYTE': 0, 'HEX': 1, 'WORD': 2, 'HEX_WORD': 3, 'HEX_BYTE': 4, 'DWORD': 5, 'DC': 6, 'CHAR': 7,
    'OBJECT_ID': 9, 'STATION': 10, 'LENS': 11, 'STATUS': 12, 'STATUS_ERR': 13, 'PROCESS_ID': 14,
    'FORMAT_ID': 15, 'FPC': 16, 'VOID': 17, 'HEX_DWORD': 18, 'IP_ADDRESS': 19, 'IP_V6_ADDRESS': 20,
    'MAC_ADDRESS': 21, 'SIGNED_BYTE': 31, 'SIGNED_WORD': 32, 'SIGNED_DWORD': 33, 'BCD_BYTE': 34,
    'BCD_WORD': 35, 'IP_ADDRESS_LE': 36, 'MAC_ADDRESS_LE': 37, 'LENS_2BYTE': 38, 'LENS_5DIG': 39,
    'LENS_5DIG_2BYTE': 40, 'RT': 41, 'TK': 42, 'TN': 43, 'ATTN': 44, 'LGRT': 45, 'UGN': 46, 'TELN': 47,
    'LCD_CHAR': 48,
}
# BaseRecord.RecordTypes
ATTRIBUTE, SELECT, CASE, END, MACRO, EXPAND, REPEAT, ENDCASE, DEFAULT = range(1, 10)
NAMED = {'SELECT': SELECT, 'MACRO': MACRO, 'EXPAND': EXPAND, 'REPEAT': REPEAT}
PLAIN = {'END': END, 'ENDCASE': ENDCASE, 'DEFAULT': DEFAULT}
# ProcessIDs (ProcessIDs.cs)
PROCESS_IDS = {'NONE': 0, 'GET': 1, 'SET': 2, 'DEL': 3, 'LIST': 4, 'CHG': 5, 'CHK': 6, 'SYS_DATA': 17,
               'STATUS': 18, 'FORMAT_ID': 19, 'LOGIN': 33, 'LOGOUT': 34, 'LOAD': 49}
NOT_OBJECT_SIGNALS = ('NONE', 'SYS_DATA', 'STATUS', 'FORMAT_ID', 'LOGIN', 'LOGOUT')  # CDLProcessor.IsObjectSignal


def header(is_request, is_object):
    mark = '*' if is_request else '$'
    lines = ['FPC 1 %sFPC', 'BYTE 1 %sFUG', 'FORMAT_ID 1 %sFORMAT_ID', 'BYTE 1 %sSIGNAL_TYPE',
             'PROCESS_ID 1 %sPROCESS_ID', 'WORD 2 %sSEQUENCE_NO']
    if is_object:
        lines.append('OBJECT_ID 2 %sOBJECT_ID')
    if not is_request:
        lines += ['HEX_BYTE 1 %sPBX_STATUS_DATA', 'HEX_BYTE 1 %sALARM_INFORMATION',
                  'STATUS 1 %sRESPONSE_STATUS', 'STATUS_ERR 2 %sRESPONSE_STATUS_ERR']
    return [line % mark for line in lines]


class Strings:
    """A string table: u32 offsets into NUL-terminated Shift_JIS strings. Entry 0 is the empty string."""
    def __init__(self):
        self.index = {}
        self.data = bytearray()
        self.offsets = []
        self.add('')

    def add(self, text):
        if text not in self.index:
            self.index[text] = len(self.offsets)
            self.offsets.append(len(self.data))
            self.data += text.encode('shift_jis') + b'\0'
        return self.index[text]


def read_definition(path):
    signals = []
    signal = table = records = None
    with open(path, encoding='utf-8') as f:
        for number, raw in enumerate(f, 1):
            line = raw.split('#', 1)[0].strip()
            if not line:
                continue
            words = line.split()
            key = words[0]
            try:
                if key == 'SIGNAL':
                    signal = {'name': words[1], 'oid': int(words[2], 16), 'tables': []}
                    signals.append(signal)
                elif key == 'TABLE':
                    table = {'fid': int(words[1]), 'process': words[2], 'timeout': int(words[3]),
                             'description': ' '.join(words[4:]), 'request': [], 'response': []}
                    signal['tables'].append(table)
                elif key in ('REQUEST', 'RESPONSE'):
                    records = table[key.lower()]
                    is_object = table['process'] not in NOT_OBJECT_SIGNALS
                    is_request = key == 'REQUEST'
                elif key == 'HEADER':
                    records.extend(header(is_request, is_object))
                else:
                    records.append(line)
            except (IndexError, KeyError, ValueError, TypeError) as e:
                sys.exit('%s:%d: %s (%s)' % (path, number, line, e))
    return signals


def compile_record(line, texts):
    words = line.split()
    key = words[0]
    if key in NAMED:
        return struct.pack('<BBI18x', NAMED[key], 0, texts.add(words[1]))
    if key == 'CASE':
        return struct.pack('<BBI18x', CASE, 0, int(words[1]))
    if key in PLAIN:
        return struct.pack('<B23x', PLAIN[key])
    # type size name [min max flags filter]
    extra = words[3:] + ['0', '0', '0', ''][len(words) - 3:]
    return struct.pack('<BBHIiiII', ATTRIBUTE, ATTRIBUTE_TYPES[key], int(words[1]), texts.add(words[2]),
                       int(extra[0]), int(extra[1]), int(extra[2]), texts.add(extra[3]))


def build(signals):
    texts, descriptions = Strings(), Strings()
    index, tables, records = bytearray(), bytearray(), bytearray()
    for signal in signals:
        name = signal['name'].encode('shift_jis')
        if len(name) > 15:
            sys.exit('signal name too long: ' + signal['name'])
        index += struct.pack('<16sHIH', name, signal['oid'], len(tables) // 20, len(signal['tables']))
        for table in signal['tables']:
            rsp_index = len(records) // 24
            for line in table['response']:
                records += compile_record(line, texts)
            req_index = len(records) // 24
            for line in table['request']:
                records += compile_record(line, texts)
            tables += struct.pack('<BBHIIHIH', table['fid'], PROCESS_IDS[table['process']], table['timeout'],
                                  descriptions.add(table['description']),
                                  rsp_index, len(table['response']), req_index, len(table['request']))
    parts = [index, tables, records,
             struct.pack('<%dI' % len(texts.offsets), *texts.offsets), texts.data,
             struct.pack('<%dI' % len(descriptions.offsets), *descriptions.offsets), descriptions.data]
    head = [int(time.time()), 1]
    offset = 16 * 4
    for part in parts:
        head += [offset, len(part)]
        offset += len(part)
    return struct.pack('<16I', *head) + b''.join(bytes(p) for p in parts)


if __name__ == '__main__':
    here = os.path.dirname(os.path.abspath(__file__))
    source = sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, 'IMX_PBX.def')
    target = sys.argv[2] if len(sys.argv) > 2 else os.path.join(here, 'IMX_PBX.DAT')
    with open(target, 'wb') as f:
        f.write(build(read_definition(source)))
