/*
 * Extends WebBrowser so that dragging a page link starts a text drag, and so that images can be
 * downloaded into a temp folder. On each completed document, the Drag handler is rehooked on every
 * link and a fresh GUID-named folder is created and stored in the static tempdir.
 * MyWebBrowser_Drag parses the link's outer HTML into a URL and drags it as text wrapped in <IMG>
 * or <a> tags. DragImg and DLImg map an image URL to a file in tempdir. They download it through
 * WriteBytesToFile and GetBytesFromUrl only when dlDic has no entry for that URL yet.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenraNor;

namespace ZenraNor
{
    //  WebBrowserを改良
	public class MyWebBrowser : WebBrowser
	{
        /// <summary>
        /// Download folder shared by all instances. It is replaced on each completed document, so
        /// later downloads go to the newest folder.
        /// </summary>
        private static string tempdir;
        /// <summary>
        /// Maps an image URL to the local path recorded for it. The map is static, so an entry
        /// keeps its first path even after tempdir changes.
        /// </summary>
        public static Dictionary<string, string> dlDic = new Dictionary<string, string>();

        public MyWebBrowser()
        {
        }

		protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
		{
			base.OnDocumentCompleted(e);
			for (int i = 0; i < Document.Links.Count; i++)
			{
                // Removing the handler before adding it keeps one subscription per link when the
                // same element passes through more than one completion.
                Document.Links[i].Drag -= new HtmlElementEventHandler(MyWebBrowser_Drag);
                Document.Links[i].Drag += new HtmlElementEventHandler(MyWebBrowser_Drag);
			}

            tempdir = CV.RuntimeVar.SystemTempPath + "\\GoogleImgSearch";
            Directory.CreateDirectory(tempdir);
            // Each document gets a new GUID subfolder. The delete only runs if a folder of that
            // name already exists, so the result is an empty folder either way.
            tempdir = tempdir + "\\" + Utilities.NewGuid();
            if (Directory.Exists(tempdir))
            {
                Directory.Delete(tempdir, true);
            }
            Directory.CreateDirectory(tempdir);
		}

		void MyWebBrowser_Drag(object sender, HtmlElementEventArgs e)
		{
            HtmlElement element = (HtmlElement)sender;
            try
            {
                string html = element.OuterHtml;
                // The URL is the first double-quoted value after href=, or after href = when the
                // first form is absent. Any exception in this parsing falls into the empty catch,
                // and no drag starts.
                int hrefPos = html.IndexOf("href=");
                if (hrefPos == -1)
                {
                    hrefPos = html.IndexOf("href =");
                }
                int hrefStart = (html.IndexOf("\"", hrefPos) + 1);
                int hrefEnd = html.IndexOf("\"", hrefStart);
                string href = html.Substring(hrefStart, hrefEnd - hrefStart);
                if (href.IndexOf("http://") != 0 && href.IndexOf("https://") != 0)
                {
                    string prefix = "http://" + Document.Domain;
                    if (href.IndexOf("/") != 0)
                    {
                        prefix += "/";
                    }
                    href = prefix + href;
                }

                // Undoes HTML ampersand escaping and the percent-encoding of colon and slash, so
                // the URL prefix checks below can match.
                href = href.Replace("&amp;", "&");
                href = href.Replace("%3A", ":");
                href = href.Replace("%2F", "/");

                // For Google redirect links, the target becomes the value of the q or url
                // parameter. If both appear, the later one wins, and a value containing = is cut
                // at that character by the split.
                if (href.IndexOf("http://www.google.com/url?") == 0)
                {
                    string[] Split0 = href.Split('?');
                    if (Split0.Length > 1)
                    {
                        string[] SubSplits = Split0[1].Split('&');
                        foreach (string subsplit in SubSplits)
                        {
                            string[] kv = subsplit.Split('=');
                            if (kv[0] == "q" || kv[0] == "url")
                            {
                                href = kv[1];
                            }
                        }
                    }
                }

                Console.WriteLine("NXWebBrowser.MyWebBrowser_Drag=" + href);
                if (href.IndexOf("http://images.google.com") > -1  ||
                    href.IndexOf("www.google.com") > -1)
                {
                    // Google image results carry the image address in imgurl. The text from its
                    // first http up to the next & is dragged as <IMG>.
                    if (href.IndexOf("imgres") > -1)
                    {
                        int imgurlPos = href.IndexOf("imgurl=");
                        Console.WriteLine("NXWebBrowser.imgurl=" + imgurlPos);
                        int start = href.IndexOf("http", imgurlPos);
                        int end = href.IndexOf("&", start);
                        string imgres = href.Substring(start, end - start);

                        DataObject dataObject1 = new DataObject(DataFormats.Text, "<IMG>" + imgres + "</IMG>");
                        base.DoDragDrop(dataObject1, DragDropEffects.Copy);
                        return;
                    }
                }

                if (href.IndexOf("http://www.youtube.com") != -1)
                {
                    // YouTube links also get ? and = decoded, so a query such as watch?v= survives
                    // in the dragged text.
                    href = href.Replace("%3F", "?");
                    href = href.Replace("%3D", "=");
                    DataObject dataObject = new DataObject(DataFormats.Text, "<a>" + href + "</a>");
                    base.DoDragDrop(dataObject, DragDropEffects.Copy);
                }
                else if (html.IndexOf("<IMG ") > 1)
                {
                    // For a link whose HTML has an uppercase <IMG tag past position 1, the first
                    // quoted value after the next src becomes the <IMG> payload.
                    int srcPos = html.IndexOf("src", html.IndexOf("<IMG "));
                    int srcStart = (html.IndexOf("\"", srcPos) + 1);
                    int srcEnd = html.IndexOf("\"", srcStart);
                    string src = html.Substring(srcStart, srcEnd - srcStart);


                    // this is just a file name which cannot be dragged to desktop or others
                    DataObject dataObject = new DataObject(DataFormats.Text, "<IMG>" + src + "</IMG>");
                    base.DoDragDrop(dataObject, DragDropEffects.Copy);
                }
                else
                {
                    // Any other link is dragged as its URL wrapped in <a> tags.
                    DataObject dataObject = new DataObject(DataFormats.Text, "<a>" + href + "</a>");
                    base.DoDragDrop(dataObject, DragDropEffects.Copy);
                }
            }
            catch
            {
            }
		}

        public void DragImg(string imgUrl)
        {
            try
            {
                List<string> strFiles = new List<string>();
                string filename = imgUrl.Substring(imgUrl.LastIndexOf("/") + 1);
                if (filename.IndexOf(".") == -1)
                {
                    filename += ".jpg";
                }
                string filepath = tempdir + "\\" + filename;
                // A URL already in dlDic reuses its recorded path, which may be in an earlier temp
                // folder, and is not downloaded again.
                if (dlDic.ContainsKey(imgUrl))
                {
                    filepath = dlDic[imgUrl];
                }
                else
                {
                    dlDic.Add(imgUrl, filepath);
                    WriteBytesToFile(filepath, imgUrl);
                }
                strFiles.Add(filepath);
                DataObject dataObject = new DataObject(DataFormats.FileDrop, strFiles.ToArray());
                base.DoDragDrop(dataObject, DragDropEffects.Copy);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same naming and caching as DragImg, but returns the local path instead of
        /// dragging. It returns an empty string if any step throws.
        /// </summary>
        public static string DLImg(string imgUrl)
        {
            try
            {
                Console.WriteLine("NXWebBrowser.DLImg1");
                List<string> strFiles = new List<string>();
                string filename = imgUrl.Substring(imgUrl.LastIndexOf("/") + 1);
                if (filename.IndexOf(".") == -1)
                {
                    filename += ".jpg";
                }
                Console.WriteLine("NXWebBrowser.DLImg2");
                string filepath = tempdir + "\\" + filename;
                if (dlDic.ContainsKey(imgUrl))
                {
                    filepath = dlDic[imgUrl];
                }
                else
                {
                    dlDic.Add(imgUrl, filepath);
                    WriteBytesToFile(filepath, imgUrl);
                }
                Console.WriteLine("NXWebBrowser.DLImg3");
                strFiles.Add(filepath);
                return filepath;
            }
            catch (Exception)
            {
            }

            return "";
        }

        public static byte[] GetBytesFromUrl(String url)
        {
            byte[] b;
            System.Net.HttpWebRequest myReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            System.Net.WebResponse myResp = myReq.GetResponse();
            System.IO.Stream stream = myResp.GetResponseStream();
            int i;
            using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream))
            {
                // ContentLength is -1 when the server sends no length. In that case the whole
                // stream is copied into memory; otherwise exactly that many bytes are read.
                i = (int)(myResp.ContentLength);
                if (i < 0)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        b = ms.ToArray();
                    }
                }
                else
                {
                    b = br.ReadBytes(i);
                }
                br.Close();
            }
            myResp.Close();
            return b;
        }

        public static void WriteBytesToFile(string fileName, string url)
        {
            try
            {
                byte[] byteArray = GetBytesFromUrl(url);
                // FileMode.Create replaces any existing file at the path. Download and write
                // exceptions are swallowed by the outer catch.
                FileStream writeFile = new FileStream(fileName, FileMode.Create);
                BinaryWriter binWriter = new BinaryWriter(writeFile);

                try
                {
                    binWriter.Write(byteArray);
                }
                finally
                {
                    writeFile.Close();
                    binWriter.Close();
                }
            }
            catch (Exception)
            {
            }
        }

	}
}
