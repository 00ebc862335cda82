"""Makes DotFont.xml, the LED font that MoziControl reads, from a unifont .hex file.

Half-width characters (one Shift_JIS byte) get SjisID = the byte and 8-bit rows R0..R15;
full-width characters get SjisID = the two-byte Shift_JIS code and 16-bit rows.
Usage: python3 MakeDotFont.py unifont_jp.hex DotFont.xml
"""
import sys

glyphs = {}
with open(sys.argv[1]) as hexfile:
    for line in hexfile:
        code, bits = line.strip().split(':')
        glyphs[int(code, 16)] = bits


def row(sjis, width, raw):
    try:
        char = raw.decode('cp932')
    except UnicodeDecodeError:
        return ''
    bits = glyphs.get(ord(char)) if len(char) == 1 else None
    if bits is None:
        return ''
    step = len(bits) // 16
    # A narrow glyph for a full-width code is centred in its 16 columns.
    shift = 4 if width == 16 and step == 2 else 0
    if step * 4 > width:
        return ''
    cols = ''.join('<R%d>%d</R%d>' % (i, int(bits[i * step:(i + 1) * step], 16) << shift, i) for i in range(16))
    return '<TFONT><SjisID>%d</SjisID>%s</TFONT>\n' % (sjis, cols)


rows = [row(b, 8, bytes([b])) for b in list(range(0x20, 0x7F)) + list(range(0xA1, 0xE0))]
for lead in list(range(0x81, 0xA0)) + list(range(0xE0, 0xF0)):
    for trail in list(range(0x40, 0x7F)) + list(range(0x80, 0xFD)):
        rows.append(row(lead * 256 + trail, 16, bytes([lead, trail])))

with open(sys.argv[2], 'w') as out:
    out.write('<?xml version="1.0" standalone="yes"?>\n<FontDataSet>\n')
    out.writelines(rows)
    out.write('</FontDataSet>\n')
