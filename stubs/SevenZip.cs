// Stand-in for the SevenZipSharp archive library (namespace SevenZip). It is not the real
// library and has no 7-Zip engine: the compressor below writes plain zip archives by handing
// the work to SharpZipLib (ICSharpCode.SharpZipLib.Zip). The event argument types are the ones
// frmFishEyeMenu's progress handlers read.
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
        /// keys are the entry names in the archive and whose values are the files on disk. The
        /// stream is left open.
        /// </summary>
        public void CompressFileDictionary(Dictionary<string, string> fileDictionary, Stream archiveStream)
        {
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
                    FileCompressionStarted?.Invoke(this, new FileNameEventArgs(pair.Value));
                    FileInfo info = new FileInfo(pair.Value);
                    ZipEntry entry = new ZipEntry(pair.Key);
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
            if (percent != lastPercent)
            {
                Compressing?.Invoke(this, new ProgressEventArgs((byte)percent));
            }
            return percent;
        }
    }
}
