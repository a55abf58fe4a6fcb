// Stand-in for SFXLoader.exe, the maker's loader at the head of a saved player (SFXWrapper writes
// the loader's bytes, then a zip archive). It is not the maker's loader. Run as the player, it
// finds the archive from the archive's end record, unpacks it into a folder beside the player,
// named after the player, and starts the unpacked ZenraNor.exe with the unpacked .nxb as the
// argument. src/ZenraNor.csproj builds it into SFX/ beside the program; it is not part of the
// program.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace ZenraNor
{
    internal static class SFXLoader
    {
        private static void Main()
        {
            string player = typeof(SFXLoader).Assembly.Location;
            byte[] bytes = File.ReadAllBytes(player);
            // The end record gives the central directory's size (at 12) and its offset from the
            // archive's first byte (at 16); the directory ends where the record begins.
            int end = bytes.Length - 22;
            while (BitConverter.ToUInt32(bytes, end) != 0x06054b50)
            {
                end--;
            }
            int first = end - BitConverter.ToInt32(bytes, end + 12) - BitConverter.ToInt32(bytes, end + 16);
            string folder = Path.Combine(Path.GetDirectoryName(player), Path.GetFileNameWithoutExtension(player));
            string document = null;
            using (ZipArchive archive = new ZipArchive(new MemoryStream(bytes, first, bytes.Length - first)))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string file = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (Stream input = entry.Open())
                    using (FileStream output = File.Create(file))
                    {
                        input.CopyTo(output);
                    }
                    if (entry.FullName == entry.Name && entry.Name.EndsWith(".nxb", StringComparison.OrdinalIgnoreCase))
                    {
                        document = file;
                    }
                }
            }
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(folder, "ZenraNor.exe"), "\"" + document + "\"");
            start.WorkingDirectory = folder;
            start.UseShellExecute = false;
            Process.Start(start);
        }
    }
}
