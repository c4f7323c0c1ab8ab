#!/usr/bin/env python3
# Generator of the placeholder content, standing in for the game's art and sound, which the repo
# lacks: every texture plain white, every song and sound silent, sized as the code uses them.
# Names are read from the game's source, so the content follows the code.
# Usage: gen.py SRC_DIR WORK_DIR OUT_DIR
#   WORK_DIR gets white PNGs, impact.spritefont and Content.mgcb, for mgcb to build into OUT_DIR.
#   OUT_DIR gets what mgcb can't make: SpriteSheet.xnb, Music/*.ogg and their Song .xnb files
#   (the .ogg made by oggenc, Debian's vorbis-tools), and the XACT files AG.xgs,
#   "Sound Bank.xsb" and "Wave Bank.xwb", in the forms MonoGame's readers read.
import glob, os, re, shutil, struct, subprocess, sys, zlib

src, work, out = sys.argv[1:4]
code = '\n'.join(open(p, encoding='utf-8-sig').read() for p in sorted(glob.glob(os.path.join(src, '*.cs'))))
code = re.sub(r'//[^\n]*|/\*.*?\*/', '', code, flags=re.S)


def put(path, data):
    """Writes data, leaving an identical file untouched so that later steps see nothing new."""
    os.makedirs(os.path.dirname(path) or '.', exist_ok=True)
    if os.path.exists(path) and open(path, 'rb').read() == data:
        return
    open(path, 'wb').write(data)


# ---- Textures: white PNGs for mgcb. Sizes follow how each is drawn (scale and position). ----
TEX = {'logo': (512, 128), 'TheVizLogo': (1024, 256), 'glass': (1024, 256), 'LogoGameplayPowered': (256, 64),
       'controller': (512, 384), 'mivaVex': (512, 512), 'Bye': (512, 128), 'xboxControllerButton': (128, 128),
       'rank': (128, 128)}  # prefix -> size; anything else (the background sprites) is 256x256


def png(w, h):
    chunk = lambda t, d: struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
    raw = (b'\0' + b'\xff' * w) * h  # 8-bit grey, every row filter 0, white
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 0, 0, 0, 0)) +
            chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))


mgcb = ['/platform:DesktopGL', '/profile:HiDef', '/compress:False', '/build:impact.spritefont']
put(os.path.join(work, 'impact.spritefont'), open(os.path.join(os.path.dirname(__file__), 'impact.spritefont'), 'rb').read())
for name in dict.fromkeys(re.findall(r'Load<[\w.]*Texture2D>\("(\w+)"\)', code)):
    size = next((s for p, s in TEX.items() if name.startswith(p)), (256, 256))
    put(os.path.join(work, name + '.png'), png(*size))
    mgcb.append('/build:%s.png' % name)
put(os.path.join(work, 'Content.mgcb'), ('\n'.join(mgcb) + '\n').encode())


# ---- XNB files written directly ('XNBd', version 5, no compression). ----
def v7(n):
    b = b''
    while n >= 0x80:
        b += bytes([n & 0x7f | 0x80])
        n >>= 7
    return b + bytes([n])


def string(t):
    t = t.encode()
    return v7(len(t)) + t


def xnb(readers, body):
    data = v7(len(readers)) + b''.join(string(r) + struct.pack('<i', 0) for r in readers) + v7(0) + body
    return b'XNBd\x05\x00' + struct.pack('<I', len(data) + 10) + data


# ---- Sprite sheet: one white cell per Esprite member before numTypes/NumSprites, in enum order. ----
SPR = {'flare': 32, 'glow': 64, 'preFire': 16, 'bossTurretFire': 16, 'photon': 32, 'photon2': 32, 'photon3': 16,
       'whitePixel': 1, 'ElementBody': 64, 'ElementLaserTurret': 32, 'ElementMissileTurret': 32,
       'ElementWing': (32, 64), 'ElementWingLeft': (32, 64), 'BossBody': 128, 'BossWingRight': (64, 128),
       'BossWingLeft': (64, 128), 'FighterBody': 48, 'FighterWingRight': (24, 48), 'FighterWingLeft': (24, 48),
       'BomberWingRight': (32, 48), 'BomberWingLeft': (32, 48), 'ScoutWingRight': (24, 32), 'ScoutWingLeft': (24, 32),
       'Rock1': 64, 'Rock1b': 64, 'Rock2': 48, 'Rock3': 32, 'BossMissile': (16, 32), 'BossMissile2': (16, 32),
       'Line': (4, 64), 'Multiplier': 24, 'LogoSmall': (128, 32), 'ring': 64, 'SuperBossBody': 192,
       'SuperBossWingRight': (96, 192), 'SuperBossWingLeft': (96, 192), 'BullDogShip': 64}  # Debris*: 8, else 32
members = [m.split('=')[0].strip() for m in re.search(r'enum\s+Esprite\s*\{([^}]*)\}', code).group(1).split(',')]
cells = []
for m in members:
    if m in ('numTypes', 'NumSprites'):
        break
    s = SPR.get(m, 8 if m.startswith('Debris') else 32)
    cells.append(s if isinstance(s, tuple) else (s, s))
W, x, y, row, rects = 512, 0, 0, 0, []
for w, h in cells:  # shelf packing, 1 px apart
    if x + w > W:
        x, y, row = 0, y + row + 1, 0
    rects.append((x, y, w, h))
    x, row = x + w + 1, max(row, h)
H = y + row
pix = bytearray(W * H * 4)
for rx, ry, w, h in rects:
    for yy in range(ry, ry + h):
        pix[(yy * W + rx) * 4:(yy * W + rx + w) * 4] = b'\xff' * (w * 4)
tex = struct.pack('<iiiii', 0, W, H, 1, len(pix)) + bytes(pix)  # SurfaceFormat.Color, one level
put(os.path.join(out, 'SpriteSheet.xnb'), xnb(
    ['SpriteSheetRuntime.SpriteSheetReader, AudioGame', 'Microsoft.Xna.Framework.Content.Texture2DReader'],
    v7(1) + v7(2) + tex + struct.pack('<i', len(rects)) + b''.join(struct.pack('<iiii', *r) for r in rects)))

# ---- Songs: silent Ogg Vorbis of 150 to 285 s, and a Song .xnb (file name beside it, length in ms). ----
RATE = 22050
for i, name in enumerate(dict.fromkeys(re.findall(r'Load<[\w.]*Song>\("Music\\\\(\w+)"\)', code))):
    secs = 150 + 15 * (i % 10)
    ogg, song = os.path.join(out, 'Music', name + '.ogg'), os.path.join(out, 'Music', name + '.xnb')
    data = xnb(['Microsoft.Xna.Framework.Content.SongReader', 'Microsoft.Xna.Framework.Content.Int32Reader'],
               v7(1) + string(name + '.ogg') + v7(2) + struct.pack('<i', secs * 1000))
    if not os.path.exists(ogg) or not os.path.exists(song) or open(song, 'rb').read() != data:
        os.makedirs(os.path.dirname(ogg), exist_ok=True)
        subprocess.run(['oggenc', '-Q', '-r', '-B', '16', '-C', '1', '-R', str(RATE), '-q', '0', '-o', ogg, '-'],
                       input=bytes(RATE * 2 * secs), check=True)
        put(song, data)

# ---- XACT: one category "Default"; a simple cue per PlayCue name, each playing its own wave. ----
cues = list(dict.fromkeys(re.findall(r'PlayCue\("(\w+)"', code)))
n, BANK = len(cues), b'Wave Bank'
# AG.xgs: header (77 bytes), one category (10 bytes), then its name.
xgs = struct.pack('<IHHHIIB7H11I', 0x46534758, 0, 42, 0, 0, 0, 3, 1, 0, 0, 0, 0, 0, 0,
                  77, 87, 0, 0, 0, 0, 77 + 10, 87, 87, 0, 0)
xgs += struct.pack('<BHHBHBB', 0xff, 0, 0, 0, 0, 0xb4, 2) + b'Default\0'  # no limit, 0 dB, public
put(os.path.join(out, 'AG.xgs'), xgs)
# Sound Bank.xsb: header (74 bytes), wave bank name (64), cue names, simple cues (5 each), sounds (12 each).
names = b'\0'.join(c.encode() for c in cues) + b'\0'
cue_at = 74 + 64 + len(names)
snd_at = cue_at + 5 * n
xsb = struct.pack('<IHHHIIBHHHHBHHH10I', 0x4B424453, 0, 43, 0, 0, 0, 1, n, 0, 0, n, 1, n, len(names), 0,
                  cue_at, 0, 74 + 64, 0, 0, 0, 74, 0, 0, snd_at)
xsb += BANK.ljust(64, b'\0') + names + b''.join(struct.pack('<BI', 0, snd_at + 12 * i) for i in range(n))
xsb += b''.join(struct.pack('<BHBhBHHB', 0, 0, 0xb4, 0, 0, 0, i, 0) for i in range(n))  # category 0, wave i
put(os.path.join(out, 'Sound Bank.xsb'), xsb)
# Wave Bank.xwb (version 46): header (52), bank data (96), entries (24 each), then 0.1 s of 16-bit mono PCM each.
wave = bytes(RATE // 10 * 2)
fmt = 0 | 1 << 2 | RATE << 5 | 2 << 23 | 1 << 31  # PCM, 1 channel, rate, block align 2, 16-bit
play_at = 52 + 96 + 24 * n
xwb = struct.pack('<4sii10i', b'WBND', 46, 44, 52, 96, 148, 24 * n, 0, 0, 0, 0, play_at, len(wave) * n)
xwb += struct.pack('<ii64siiiiq', 0, n, BANK, 24, 64, 4, 0, 0)
xwb += b''.join(struct.pack('<IIiiii', (RATE // 10) << 4, fmt, len(wave) * i, len(wave), 0, 0) for i in range(n))
put(os.path.join(out, 'Wave Bank.xwb'), xwb + wave * n)
