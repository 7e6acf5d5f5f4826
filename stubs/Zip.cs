// Stand-in for the ZCompression zip library, handing on to DotNetZip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZCompression.Zip
{
    public class ZipEntry
    {
        readonly Ionic.Zip.ZipEntry entry;
        internal ZipEntry(Ionic.Zip.ZipEntry entry) { this.entry = entry; }
        public string FileName { get { return entry.FileName; } }
        public int Crc { get { return entry.Crc; } }
        public void Extract(Stream stream) { entry.Extract(stream); }
    }

    public class ZipFile : IEnumerable<ZipEntry>, IDisposable
    {
        readonly Ionic.Zip.ZipFile zip;
        readonly List<ZipEntry> entries;

        public ZipFile(string path)
        {
            zip = Ionic.Zip.ZipFile.Read(path);
            entries = zip.Entries.Select(e => new ZipEntry(e)).ToList();
        }

        public string Password { set { zip.Password = value; } }
        public IEnumerable<ZipEntry> Entries { get { return entries; } }
        public int Count { get { return entries.Count; } }
        public ZipEntry this[int index] { get { return entries[index]; } }
        public IEnumerator<ZipEntry> GetEnumerator() { return entries.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { zip.Dispose(); }
    }
}
