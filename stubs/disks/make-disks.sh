#!/bin/bash
# Stand-in for a machine's hard disk: makes the sample disk images that the program reads instead of real
# disks (sample-disk.img.gz, a raw disk) and opens as a VHDX file (sample-disk.vhdx.gz, the same disk).
# Needs root, /dev/fuse and Debian's ntfs-3g, fdisk, qemu-utils, faketime, python3, gzip.
# Usage: stubs/disks/make-disks.sh   (writes the two .gz files beside this script)
#
# Contents (times: created 2021-03-01 12:00:00 UTC, modified as listed):
#   disk: 16 MiB (32768 sectors of 512), MBR (disk id 0x5A3D1C2B), one partition: type 0x07, active,
#         start sector 2048, 30720 sectors (15 MiB); NTFS 3.1, label "SAMPLE", cluster 4096, MFT record 1024
#   /readme.txt                           37 B  resident text           2021-01-10 09:00
#   /Documents/                           folder
#   /Documents/notes.txt                  46 B  resident text           2021-02-01 10:30
#   /Documents/Annual Report.txt        8000 B  non-resident text, one record with two names
#                                               (Win32 "Annual Report.txt" + DOS "ANNUAL~1.TXT")  2020-12-31 17:45
#   /Documents/sparse.bin              65536 B  sparse: zeros except "SPARSE-END\n" (11 B) at 61440  2020-06-15 08:00
#   /Documents/Letters/letter.txt         31 B  resident text           2020-05-20 14:00
#   /Pictures/logo.png                   ~90 B  16x16 PNG (red/blue halves), resident   2019-07-04 12:00
#   /Pictures/photo.bmp                 3126 B  32x32 24-bit BMP (gradient), non-resident   2019-08-01 12:00
#   /Archive/                           folder holding only a sub-folder
#   /Archive/2020/old.txt                 26 B  resident text           2020-01-02 03:04
#   deleted (MFT record present, not in use; data resident so still readable):
#   /Documents/deleted.txt                30 B  "This file has been deleted.\n" (plus 2 B)   2021-02-14 00:00
#   /Removed/                           deleted folder
#   /Removed/gone.txt                     24 B  deleted file in it      2021-02-15 00:00
#   only found by sweeping the partition (their MFT slots are zeroed; the records, as they were in use,
#   lie in a free cluster of the partition, see the last lines of the output):
#   /Lost/                              folder
#   /Lost/found.txt                       36 B  resident text           2020-11-11 11:11
set -e
cd "$(dirname "$0")"
W=$(mktemp -d); trap 'mountpoint -q $W/m && umount $W/m; rm -rf $W' EXIT
export TZ=UTC FAKETIME_DONT_FAKE_MONOTONIC=1
FT="faketime -f 2021-03-01_12:00:00"; FT="${FT/_/ }"
P=$W/part.img M=$W/m; mkdir $M
truncate -s 15M $P
faketime -f '2021-03-01 12:00:00' mkntfs -q -F -Q -c 4096 -p 2048 -H 255 -S 63 -L SAMPLE $P
mnt() { faketime -f '2021-03-01 12:00:00' ntfs-3g $P $M; }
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
put Documents/deleted.txt 'This file has been deleted.\n\n' '2021-02-14 00:00'
put Removed/gone.txt 'This folder is deleted.\n' '2021-02-15 00:00'
put Lost/found.txt 'Found only by a sweep of the volume.\n' '2020-11-11 11:11'
L="$(stat -c %i $M/Lost) $(stat -c %i $M/Lost/found.txt)"
umount $M
# Keep the records of /Lost and /Lost/found.txt as they are now (in use), then delete the deleted items.
python3 - $P save $L <<'PY'
import sys, struct
f = open(sys.argv[1], 'r+b'); b = f.read(512); bps, spc = struct.unpack_from('<HB', b, 11)
mft = struct.unpack_from('<q', b, 0x30)[0] * bps * spc
for n in sys.argv[3:]:
    f.seek(mft + int(n) * 1024); open(sys.argv[1] + '.' + n, 'wb').write(f.read(1024))
PY
mnt; rm $M/Documents/deleted.txt; rm -r $M/Removed $M/Lost; umount $M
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
qemu-img convert -f raw -O vhdx -o subformat=dynamic,block_size=1M,log_size=1M $D $W/sample-disk.vhdx
gzip -9 -n -c $D > sample-disk.img.gz; gzip -9 -n -c $W/sample-disk.vhdx > sample-disk.vhdx.gz
