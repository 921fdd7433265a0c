#!/bin/bash
# Stand-in for a machine's hard disk: makes the sample disk images that the program reads instead of real
# disks (sample-disk.img.gz, a raw disk) and opens as a VHDX file (sample-disk.vhdx.gz, the same disk).
# Needs root, /dev/fuse and Debian's ntfs-3g, fdisk, qemu-utils, faketime, python3, gzip.
# Usage: stubs/disks/make-disks.sh   (writes the two .gz files beside this script)
#
# Contents (all created 2021-03-01 12:00:00 UTC; "modified" is the $STANDARD_INFORMATION write time; #n = MFT record):
#   disk: 16 MiB (32768 sectors of 512), MBR (disk id 0x5A3D1C2B), one partition: type 0x07, active,
#         start sector 2048 (offset 0x100000), 30720 sectors (15 MiB); NTFS 3.1, label "SAMPLE",
#         cluster 4096, MFT record 1024. VHDX: dynamic, block 1 MiB, virtual size 16 MiB, same bytes.
#   path                               #n    size  what                                   modified
#   /readme.txt                        64      36  text in the root folder, resident      2021-01-10 09:00
#   /Documents/                        65          folder
#   /Documents/notes.txt               66      47  text, resident                         2021-02-01 10:30
#   /Documents/Annual Report.txt       67    7680  text, non-resident (2 clusters); two   2020-12-31 17:45
#                                                  names: Win32 "Annual Report.txt" and DOS "ANNUAL~1.TXT"
#   /Documents/sparse.bin              68   65536  sparse: hole of 15 clusters, then one  2020-06-15 08:00
#                                                  cluster; "SPARSE-END\n" at 61440, initialized size 61451
#   /Documents/Letters/                69          folder
#   /Documents/Letters/letter.txt      70      31  text, resident                         2020-05-20 14:00
#   /Pictures/                         71          folder
#   /Pictures/logo.png                 72      82  16x16 PNG (red left, blue right)       2019-07-04 12:00
#   /Pictures/photo.bmp                73    3126  32x32 24-bit BMP gradient, non-resident 2019-08-01 12:00
#   /Archive/                          74          folder holding only a sub-folder
#   /Archive/2020/                     75          folder
#   /Archive/2020/old.txt              76      28  text, resident                         2020-01-02 03:04
#   deleted: MFT record present, flag "in use" clear, resident data still readable:
#   /Documents/deleted.txt             77      28  "This file has been deleted.\n"        2021-02-14 00:00
#   /Removed/                          78          deleted folder
#   /Removed/gone.txt                  79      24  "This folder is deleted.\n"            2021-02-15 00:00
#   only found by sweeping the partition for FILE records (MFT slots 80, 81 are zeroed; the records, as
#   they were while in use, lie at partition offsets 0xAD6000 and 0xAD6400, disk 0xBD6000 and 0xBD6400):
#   /Lost/                             80          folder (parent: root)
#   /Lost/found.txt                    81      37  "Found only by a sweep of the volume.\n" 2020-11-11 11:11
set -e
cd "$(dirname "$0")"
W=$(mktemp -d); trap 'mountpoint -q $W/m && umount $W/m; rm -rf $W' EXIT
# Every tool sees the clock stopped at 2021-03-01 12:00:00 UTC, so the images come out the same each time.
export TZ=UTC; LIB=$(dpkg -L libfaketime | grep 'libfaketime.so.1$')
ft() { FAKETIME='2021-03-01 12:00:00' FAKETIME_DONT_FAKE_MONOTONIC=1 LD_PRELOAD=$LIB "$@"; }
P=$W/part.img M=$W/m; mkdir $M
truncate -s 15M $P
ft mkntfs -q -F -Q -s 512 -c 4096 -p 2048 -H 255 -S 63 -L SAMPLE $P
mnt() { ft ntfs-3g -o no_detach $P $M & until mountpoint -q $M; do kill -0 $!; sleep 0.1; done; }
put() { mkdir -p "$(dirname "$M/$1")"; printf "$2" > "$M/$1"; touch -d "$3" "$M/$1"; }
mnt
put readme.txt 'Sample disk for the storage reader.\n' '2021-01-10 09:00'
put Documents/notes.txt 'Notes: the quick brown fox jumps over the dog.\n' '2021-02-01 10:30'
seq -f 'Annual report line %04g: revenue and costs.....' 1 160 > "$M/Documents/Annual Report.txt"
python3 -c "import os; os.setxattr('$M/Documents/Annual Report.txt', 'system.ntfs_dos_name', b'ANNUAL~1.TXT')"
touch -d '2020-12-31 17:45' "$M/Documents/Annual Report.txt"
printf 'SPARSE-END\n' | dd of=$M/Documents/sparse.bin bs=4096 seek=15 status=none
truncate -s 65536 $M/Documents/sparse.bin; touch -d '2020-06-15 08:00' $M/Documents/sparse.bin
put Documents/Letters/letter.txt 'Dear reader, this is a letter.\n' '2020-05-20 14:00'
mkdir $M/Pictures; python3 - $M/Pictures <<'PY'
import sys, struct, zlib
d = sys.argv[1]
raw = b''.join(b'\0' + (b'\xff\0\0' * 8 + b'\0\0\xff' * 8) for y in range(16))
chunk = lambda t, b: struct.pack('>I', len(b)) + t + b + struct.pack('>I', zlib.crc32(t + b))
open(d + '/logo.png', 'wb').write(b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', 16, 16, 8, 2, 0, 0, 0))
    + chunk(b'IDAT', zlib.compress(raw, 9)) + chunk(b'IEND', b''))
pix = b''.join(bytes((x * 8, y * 8, 128)) for y in range(32) for x in range(32))
open(d + '/photo.bmp', 'wb').write(b'BM' + struct.pack('<IHHI', 54 + len(pix), 0, 0, 54)
    + struct.pack('<IiiHHIIiiII', 40, 32, 32, 1, 24, 0, len(pix), 2835, 2835, 0, 0) + pix)
PY
touch -d '2019-07-04 12:00' $M/Pictures/logo.png; touch -d '2019-08-01 12:00' $M/Pictures/photo.bmp
put Archive/2020/old.txt 'An old file in a sub-folder\n' '2020-01-02 03:04'
put Documents/deleted.txt 'This file has been deleted.\n' '2021-02-14 00:00'
put Removed/gone.txt 'This folder is deleted.\n' '2021-02-15 00:00'
put Lost/found.txt 'Found only by a sweep of the volume.\n' '2020-11-11 11:11'
L="$(stat -c %i $M/Lost) $(stat -c %i $M/Lost/found.txt)"
umount $M; wait
# Keep the records of /Lost and /Lost/found.txt as they are now (in use), then delete the deleted items.
python3 - $P save $L <<'PY'
import sys, struct
f = open(sys.argv[1], 'r+b'); b = f.read(512); bps, spc = struct.unpack_from('<HB', b, 11)
mft = struct.unpack_from('<q', b, 0x30)[0] * bps * spc
for n in sys.argv[3:]:
    f.seek(mft + int(n) * 1024); open(sys.argv[1] + '.' + n, 'wb').write(f.read(1024))
PY
mnt; rm $M/Documents/deleted.txt; rm -r $M/Removed $M/Lost; umount $M; wait
# Zero the MFT slots of /Lost and /Lost/found.txt and put their saved records in a free cluster.
ntfscat $P '$Bitmap' > $W/bitmap
python3 - $P $W/bitmap $L <<'PY'
import sys, struct
f = open(sys.argv[1], 'r+b'); b = f.read(512); bps, spc = struct.unpack_from('<HB', b, 11)
cl = bps * spc; mft = struct.unpack_from('<q', b, 0x30)[0] * cl; n = struct.unpack_from('<q', b, 0x28)[0] // spc
bm = open(sys.argv[2], 'rb').read(); free = [c for c in range(n) if not bm[c // 8] >> (c % 8) & 1]
c = free[len(free) * 2 // 3]
for i, r in enumerate(sys.argv[3:]):
    f.seek(mft + int(r) * 1024); f.write(bytes(1024))
    f.seek(c * cl + i * 1024); f.write(open(sys.argv[1] + '.' + r, 'rb').read())
    print('record %s of /Lost%s at partition offset 0x%X' % (r, ['', '/found.txt'][i], c * cl + i * 1024))
PY
# The disk: MBR with the NTFS partition at sector 2048.
D=$W/sample-disk.img; truncate -s 16M $D
printf 'label: dos\nlabel-id: 0x5a3d1c2b\nunit: sectors\n\nstart=2048, size=30720, type=7, bootable\n' | sfdisk -q $D
dd if=$P of=$D bs=1M seek=1 conv=notrunc status=none
V=$W/sample-disk.vhdx; qemu-img convert -f raw -O vhdx -o subformat=dynamic,block_size=1M,log_size=1M $D $V
# qemu-img writes random GUIDs and sequence numbers: fix them (header CRC-32C again) and empty the unused log.
python3 - $V <<'PY'
import sys, struct, uuid
f = open(sys.argv[1], 'r+b'); d = bytearray(f.read(0x400000))
def crc32c(b, c=0xFFFFFFFF):
    for x in b:
        c ^= x
        for _ in range(8): c = (c >> 1) ^ (0x82F63B78 & -(c & 1))
    return c ^ 0xFFFFFFFF
g = lambda n: uuid.UUID('5a3d1c2b-0000-4000-8000-%012x' % n).bytes_le
for i, h in enumerate((0x10000, 0x20000)):
    d[h + 4:h + 48] = bytes(4) + struct.pack('<Q', i + 1) + g(1) + g(2)
    d[h + 4:h + 8] = struct.pack('<I', crc32c(d[h:h + 4096]))
ll, lo = struct.unpack_from('<IQ', d, 0x10044); d[lo:lo + ll] = bytes(ll)
for e in range(0x30010, 0x30010 + 32 * struct.unpack_from('<I', d, 0x30008)[0], 32):
    if d[e:e + 16] == uuid.UUID('8b7ca206-4790-4b9a-b8fe-575f050f886e').bytes_le:
        m = struct.unpack_from('<Q', d, e + 16)[0]
        for t in range(m + 32, m + 32 + 32 * struct.unpack_from('<H', d, m + 10)[0], 32):
            if d[t:t + 16] == uuid.UUID('beca12ab-b2e6-4523-93ef-c309e000c746').bytes_le:
                o = m + struct.unpack_from('<I', d, t + 16)[0]; d[o:o + 16] = g(3)
f.seek(0); f.write(d)
PY
qemu-img compare -q $D $V
gzip -9 -n -c $D > sample-disk.img.gz; gzip -9 -n -c $V > sample-disk.vhdx.gz
