// Stand-in for the SevenZipSharp archive library (namespace SevenZip). It is not the real
// library and has no 7-Zip engine: the compressor and extractor below write and read plain
// zip archives by handing the work to SharpZipLib (ICSharpCode.SharpZipLib.Zip). The event
// argument types are the ones frmFishEyeMenu's progress handlers read.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace SevenZip
{
    /// <summary>
    /// Names the file whose compression is starting.
    /// </summary>
    public class FileNameEventArgs : EventArgs
    {
        public FileNameEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    /// <summary>
    /// How far the whole job is, in percent (0 to 100).
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(byte percentDone)
        {
            PercentDone = percentDone;
        }

        public byte PercentDone { get; private set; }
    }

    /// <summary>
    /// Writes files into a zip archive.
    /// </summary>
    public class SevenZipCompressor
    {
        /// <summary>
        /// Raised before each file is written, with the file's path on disk.
        /// </summary>
        public event EventHandler<FileNameEventArgs> FileCompressionStarted;

        /// <summary>
        /// Raised whenever the share of bytes written so far reaches a new whole percent.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Compressing;

        /// <summary>
        /// Writes one zip archive to archiveStream holding every file of fileDictionary, whose
        /// keys are the entry names in the archive and whose values are the files on disk. An
        /// empty entry name stands for the file's own name. The stream is left open.
        /// </summary>
        public void CompressFileDictionary(Dictionary<string, string> fileDictionary, Stream archiveStream)
        {
            if (fileDictionary == null)
            {
                throw new ArgumentNullException("fileDictionary");
            }
            if (archiveStream == null)
            {
                throw new ArgumentNullException("archiveStream");
            }
            long total = 0;
            foreach (string path in fileDictionary.Values)
            {
                total += new FileInfo(path).Length;
            }
            long done = 0;
            int lastPercent = -1;
            byte[] buffer = new byte[81920];
            using (ZipOutputStream zip = new ZipOutputStream(archiveStream))
            {
                zip.IsStreamOwner = false;
                foreach (KeyValuePair<string, string> pair in fileDictionary)
                {
                    string name = string.IsNullOrEmpty(pair.Key) ? Path.GetFileName(pair.Value) : pair.Key;
                    EventHandler<FileNameEventArgs> started = FileCompressionStarted;
                    if (started != null)
                    {
                        started(this, new FileNameEventArgs(pair.Value));
                    }
                    FileInfo info = new FileInfo(pair.Value);
                    ZipEntry entry = new ZipEntry(ZipEntry.CleanName(name));
                    entry.DateTime = info.LastWriteTime;
                    entry.Size = info.Length;
                    zip.PutNextEntry(entry);
                    using (FileStream input = info.OpenRead())
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zip.Write(buffer, 0, read);
                            done += read;
                            lastPercent = ReportProgress(done, total, lastPercent);
                        }
                    }
                    zip.CloseEntry();
                }
                zip.Finish();
            }
            ReportProgress(total, total, lastPercent);
        }

        private int ReportProgress(long done, long total, int lastPercent)
        {
            int percent = total > 0 ? (int)(done * 100 / total) : 100;
            EventHandler<ProgressEventArgs> compressing = Compressing;
            if (percent != lastPercent && compressing != null)
            {
                compressing(this, new ProgressEventArgs((byte)percent));
            }
            return percent;
        }
    }

    /// <summary>
    /// Reads back a zip archive written by SevenZipCompressor.
    /// </summary>
    public class SevenZipExtractor
    {
        private readonly Stream archiveStream;
        private readonly string archivePath;

        /// <summary>
        /// Reads the archive from the stream's current position; the stream is left open.
        /// </summary>
        public SevenZipExtractor(Stream archiveStream)
        {
            if (archiveStream == null)
            {
                throw new ArgumentNullException("archiveStream");
            }
            this.archiveStream = archiveStream;
        }

        public SevenZipExtractor(string archiveFullName)
        {
            if (!File.Exists(archiveFullName))
            {
                throw new FileNotFoundException("The archive does not exist.", archiveFullName);
            }
            archivePath = archiveFullName;
        }

        /// <summary>
        /// Writes every entry of the archive below directory, creating folders as needed and
        /// overwriting files. An entry whose name would leave directory is refused.
        /// </summary>
        public void ExtractArchive(string directory)
        {
            string root = Path.GetFullPath(directory);
            Directory.CreateDirectory(root);
            string rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            Stream source = archiveStream ?? File.OpenRead(archivePath);
            try
            {
                using (ZipInputStream zip = new ZipInputStream(source))
                {
                    zip.IsStreamOwner = false;
                    ZipEntry entry;
                    byte[] buffer = new byte[81920];
                    while ((entry = zip.GetNextEntry()) != null)
                    {
                        string relative = entry.Name.Replace('/', Path.DirectorySeparatorChar);
                        string target = Path.GetFullPath(Path.Combine(root, relative));
                        if (!target.StartsWith(rootWithSeparator, StringComparison.Ordinal) && target != root)
                        {
                            throw new IOException("The archive entry " + entry.Name + " lies outside the target folder.");
                        }
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (FileStream output = File.Create(target))
                        {
                            int read;
                            while ((read = zip.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                output.Write(buffer, 0, read);
                            }
                        }
                        File.SetLastWriteTime(target, entry.DateTime);
                    }
                }
            }
            finally
            {
                if (archiveStream == null)
                {
                    source.Dispose();
                }
            }
        }
    }
}
