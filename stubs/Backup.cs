// Stand-in for the PWGBACKUPDEFS library: the layout of the unit's backup ("unique") file, with
// the parsers the program calls.
//
// Header, HEADER_SIZE = 512 bytes (LE = low byte first):
//   0..3    magic "PWGU"
//   4..5    header version, LE (1)
//   6..7    section count, LE (at most MAX_SECTIONS = 11)
//   8..11   total file length, LE
//   12..13  reserved (0)
//   14..15  format word, BIG-endian: 0x0100 = sections stored plain, 0x0200 (>= 512) = each
//           section stored raw-deflate compressed
//   16..    index: one 44-byte entry per section:
//             +0 type (byte), +1..3 reserved, +4 offset from file start (uint LE),
//             +8 stored (maybe compressed) length (uint LE), +12 description, 32 bytes UTF-8,
//             zero-padded (the name of the file written to that section)
//   rest    zero
// Sections follow the header in index order. A section, once decompressed, starts with the
// CarData block (DATA_SIZE = 240 bytes); anything after it is the section's own file bytes:
//   0..7    SerialNumber (8 bytes)
//   8       PWG_Type (1 = Master)
//   9       reserved
//   10..11  PWG_HW, LE
//   12..13  PWG_SW, LE
//   14..15  reserved
//   16..239 ECUDesc: Type, HW, SW, CAL, VIN, ECU1, ECU2, each 32 bytes UTF-8, zero-padded
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PWGBACKUPDEFS
{
    public struct s_DESC { public string Description; }
    public struct s_ECUDESC { public s_DESC Type, HW, SW, CAL, VIN, ECU1, ECU2; }
    public struct s_CARDATA { public byte[] SerialNumber; public byte PWG_Type; public ushort PWG_HW; public ushort PWG_SW; public s_ECUDESC ECUDesc; }
    public struct s_DATA { public s_CARDATA CarData; }
    public struct s_INDEX_ENTRY { public byte Type; public uint Offset; public uint Length; public string Description; }
    public struct s_INDEX { public List<s_INDEX_ENTRY> SectionList; }

    public class PWGSTRUCTURE
    {
        public const int HEADER_SIZE = 512;
        const int MAX_SECTIONS = 11, ENTRY_SIZE = 44, DESC_SIZE = 32, DATA_SIZE = 240;
        static readonly byte[] Magic = Encoding.ASCII.GetBytes("PWGU");

        public s_INDEX INDEX;
        public s_DATA DATA;
        public s_DATA DATA_TCM;

        /// <summary>Copies len bytes at offset into a zeroed block, so a short buffer reads as zeros.</summary>
        static byte[] Block(byte[] buffer, int offset, int len)
        {
            var b = new byte[len];
            if (buffer != null) Array.Copy(buffer, offset, b, 0, Math.Max(0, Math.Min(len, buffer.Length - offset)));
            return b;
        }

        static string GetText(byte[] b, int o)
        {
            int n = 0;
            while (n < DESC_SIZE && b[o + n] != 0) n++;
            return Encoding.UTF8.GetString(b, o, n);
        }

        /// <summary>Reads the index from a header; a header without the magic gives an empty list.</summary>
        public void BufferToINDEX(byte[] buffer, int offset, ref s_INDEX index)
        {
            var b = Block(buffer, offset, HEADER_SIZE);
            index.SectionList = new List<s_INDEX_ENTRY>();
            for (int i = 0; i < 4; i++) if (b[i] != Magic[i]) return;
            int count = Math.Min((int)BitConverter.ToUInt16(b, 6), MAX_SECTIONS);
            for (int i = 0, o = 16; i < count; i++, o += ENTRY_SIZE)
                index.SectionList.Add(new s_INDEX_ENTRY { Type = b[o], Offset = BitConverter.ToUInt32(b, o + 4), Length = BitConverter.ToUInt32(b, o + 8), Description = GetText(b, o + 12) });
        }

        /// <summary>Reads the CarData block at the start of a (decompressed) section.</summary>
        public void BufferToDATA(byte[] buffer, int offset, ref s_DATA data)
        {
            var b = Block(buffer, offset, DATA_SIZE);
            var c = new s_CARDATA { SerialNumber = Block(b, 0, 8), PWG_Type = b[8], PWG_HW = BitConverter.ToUInt16(b, 10), PWG_SW = BitConverter.ToUInt16(b, 12) };
            c.ECUDesc.Type.Description = GetText(b, 16);
            c.ECUDesc.HW.Description = GetText(b, 48);
            c.ECUDesc.SW.Description = GetText(b, 80);
            c.ECUDesc.CAL.Description = GetText(b, 112);
            c.ECUDesc.VIN.Description = GetText(b, 144);
            c.ECUDesc.ECU1.Description = GetText(b, 176);
            c.ECUDesc.ECU2.Description = GetText(b, 208);
            data.CarData = c;
        }

        /// <summary>Raw deflate: replaces data with its decompressed bytes and returns 0, or
        /// returns 0x61 (decompression error) when the stream is bad or decompresses to nothing.</summary>
        public int GenericDecompress(ref byte[] data)
        {
            try
            {
                using (var o = new MemoryStream())
                {
                    using (var z = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress)) z.CopyTo(o);
                    if (o.Length == 0) return 0x61;
                    data = o.ToArray();
                    return 0;
                }
            }
            catch { return 0x61; }
        }
    }
}
