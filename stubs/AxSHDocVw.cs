// Stand-in for the Internet Explorer browser ActiveX wrapper (namespace AxSHDocVw). It is not
// the real library and shows no web pages: Mono has no ActiveX, so AxWebBrowser is a plain
// Control with a blank white face. Navigate loads nothing and reports the document complete
// at once, so code that waits for DocumentComplete goes on. It holds only what
// frmMediaHttpSurface uses.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);

    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

    /// <summary>
    /// A page asks for a new window; setting cancel blocks it.
    /// </summary>
    public class DWebBrowserEvents2_NewWindow2Event
    {
        public bool cancel;
    }

    /// <summary>
    /// A navigation failed; setting cancel keeps the browser's own error page away.
    /// </summary>
    public class DWebBrowserEvents2_NavigateErrorEvent
    {
        public bool cancel;
    }

    /// <summary>
    /// A document has finished loading.
    /// </summary>
    public class DWebBrowserEvents2_DocumentCompleteEvent
    {
    }

    public class AxWebBrowser : Control, ISupportInitialize
    {
        public AxWebBrowser()
        {
            BackColor = Color.White;
        }

        // Never raised: the stand-in opens no windows and its navigations do not fail.
        public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;

        public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        /// <summary>
        /// The saved state of the ActiveX control from the designer's resources; only kept.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>
        /// Whether the browser keeps its dialog boxes to itself; only kept.
        /// </summary>
        public bool Silent { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Loads nothing and raises DocumentComplete: on the control's thread when its window
        /// exists, otherwise on the calling thread.
        /// </summary>
        public void Navigate(string URL)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(RaiseDocumentComplete));
            }
            else
            {
                RaiseDocumentComplete();
            }
        }

        private void RaiseDocumentComplete()
        {
            DocumentComplete?.Invoke(this, new DWebBrowserEvents2_DocumentCompleteEvent());
        }
    }
}
