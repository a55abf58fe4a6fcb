using System;
using System.Collections.Generic;
using System.IO;
using SevenZip;

namespace ZenraNor
{
    /// <summary>
    /// Builds the self-contained player: the loader program with a zip archive of the player's
    /// files appended, which the loader unpacks and opens when it runs. The archive is written
    /// by Compressor, whose events report the progress.
    /// </summary>
    public class SFXWrapper : IDisposable
    {
        private readonly Dictionary<string, string> m_Files = new Dictionary<string, string>();
        private string m_Output;
        private string m_Loader;

        /// <param name="loaderDll">The packaging library beside the loader; Compressor does its
        /// work, so it is not loaded.</param>
        public SFXWrapper(string loaderDll)
        {
        }

        public SevenZipCompressor Compressor { get; } = new SevenZipCompressor();

        public void SetOutputFile(string path)
        {
            m_Output = path;
        }

        public void SetSFXLoader(string path)
        {
            m_Loader = path;
        }

        /// <summary>
        /// Adds a file or folder under the names CZip.AddFile gives; a later file of the same
        /// name replaces an earlier one.
        /// </summary>
        public void AddFile(string path, string name, string folder)
        {
            CZip.Collect(path, name, folder, (file, entry) => m_Files[entry] = file);
        }

        public void DoZip()
        {
            using (FileStream output = File.Create(m_Output))
            {
                byte[] loader = File.ReadAllBytes(m_Loader);
                output.Write(loader, 0, loader.Length);
                Compressor.CompressFileDictionary(m_Files, output);
            }
        }

        public void Dispose()
        {
            m_Files.Clear();
        }
    }
}
