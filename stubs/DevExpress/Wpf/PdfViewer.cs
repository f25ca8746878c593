// Stand-in for DevExpress WPF's PDF viewer (DevExpress.Xpf.PdfViewer, not served): a plain control that keeps the
// document it is given; no PDF is rendered.
using System.Windows.Controls;

namespace DevExpress.Xpf.PdfViewer
{
    /// <summary>The PDF viewer: a WPF control holding the opened document's path.</summary>
    public class PdfViewerControl : Control
    {
        /// <summary>The path of the open document.</summary>
        public string DocumentSource { get; set; }

        /// <summary>Opens the document at the path.</summary>
        public void OpenDocument(string filePath) => this.DocumentSource = filePath;
    }
}
