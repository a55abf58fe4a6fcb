using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ZenraNor
{
    /// <summary>
    /// Zip archives (SharpZipLib). AddFile collects files with their names in the archive and
    /// ExecZip writes them to OutputPath; ExecUnZip extracts ZipFilePath into the folder
    /// OutputPath, ViewFileToDisk one entry of it into a temp folder. An empty Password means
    /// none.
    /// </summary>
    public class CZip
    {
        public delegate void ZipEventHandler(object sender, ZipEventArgs e);

        /// <summary>
        /// Raised while ExecZip writes, each time the whole job reaches a new percent.
        /// </summary>
        public event ZipEventHandler ZipCompressing;

        /// <summary>
        /// Raised by ExecZip before each file, with the file's path.
        /// </summary>
        public event ZipEventHandler ZipCompressionStarted;

        private readonly List<string> m_Entries = new List<string>();

        /// <summary>
        /// The files to write, one per entry.
        /// </summary>
        public List<string> FileList { get; } = new List<string>();
        public string ZipFilePath { get; set; }
        public string OutputPath { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Adds the file, or every file below the folder, at path. A file is named name (its own
        /// name when name is empty) inside folder (the root when empty); a folder's files keep
        /// their paths below it inside folder, or inside a folder of its own name.
        /// </summary>
        public void AddFile(string path, string name, string folder)
        {
            Collect(path, name, folder, (file, entry) =>
            {
                FileList.Add(file);
                m_Entries.Add(entry);
            });
        }

        /// <summary>
        /// Hands each file AddFile would add to add, with its entry name.
        /// </summary>
        internal static void Collect(string path, string name, string folder, Action<string, string> add)
        {
            string own = string.IsNullOrEmpty(name) ? Path.GetFileName(path.TrimEnd('\\', '/')) : name;
            if (!Directory.Exists(path))
            {
                add(path, ZipEntry.CleanName(string.IsNullOrEmpty(folder) ? own : folder + "/" + own));
                return;
            }
            string root = string.IsNullOrEmpty(folder) ? own : folder;
            int start = path.TrimEnd('\\', '/').Length + 1;
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                add(file, ZipEntry.CleanName(root + "/" + file.Substring(start)));
            }
        }

        public void ExecZip()
        {
            long total = 0;
            long done = 0;
            int percent = -1;
            foreach (string file in FileList)
            {
                total += new FileInfo(file).Length;
            }
            byte[] buffer = new byte[81920];
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(OutputPath)))
            {
                if (!string.IsNullOrEmpty(Password))
                {
                    zip.Password = Password;
                }
                for (int i = 0; i < FileList.Count; i++)
                {
                    ZipCompressionStarted?.Invoke(this, new ZipEventArgs(total, done, FileList[i]));
                    zip.PutNextEntry(new ZipEntry(m_Entries[i]) { DateTime = File.GetLastWriteTime(FileList[i]) });
                    using (FileStream input = File.OpenRead(FileList[i]))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            zip.Write(buffer, 0, read);
                            done += read;
                            ZipEventArgs e = new ZipEventArgs(total, done, FileList[i]);
                            if (e.PercentDone != percent)
                            {
                                percent = e.PercentDone;
                                ZipCompressing?.Invoke(this, e);
                            }
                        }
                    }
                    zip.CloseEntry();
                }
            }
        }

        public void ExecUnZip()
        {
            FastZip zip = new FastZip();
            if (!string.IsNullOrEmpty(Password))
            {
                zip.Password = Password;
            }
            zip.ExtractZip(ZipFilePath, OutputPath, null);
        }

        /// <summary>
        /// Extracts the entry of that name into a new temp folder and returns the file's path, or
        /// "" when the archive has no such entry.
        /// </summary>
        public string ViewFileToDisk(string name)
        {
            using (ZipFile zip = new ZipFile(ZipFilePath))
            {
                if (!string.IsNullOrEmpty(Password))
                {
                    zip.Password = Password;
                }
                ZipEntry entry = zip.GetEntry(name);
                if (entry == null)
                {
                    return "";
                }
                string file = CV.RuntimeVar.SystemTempPath + "\\" + Utilities.NewGuid() + "\\" + name;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (Stream input = zip.GetInputStream(entry))
                using (FileStream output = File.Create(file))
                {
                    input.CopyTo(output);
                }
                return file;
            }
        }
    }
}
