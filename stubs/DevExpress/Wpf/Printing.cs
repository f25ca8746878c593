// Stand-in for DevExpress WPF printing links (DevExpress.Xpf.Printing, not served): a link of a printable control, the
// composite link of several and its page settings, as 025's report export builds them. Only the members the parts use;
// no document is rendered, so the Excel exports report that they are not stood in.
using System;
using System.Collections.Generic;
using System.Windows;

namespace DevExpress.Xpf.Printing
{
    /// <summary>A link that prints content in landscape or portrait.</summary>
    public abstract class TemplatedLink
    {
        public bool Landscape { get; set; }
    }

    /// <summary>The link of one printable control.</summary>
    public class PrintableControlLink : TemplatedLink
    {
        public PrintableControlLink(UIElement control) { this.Control = control; }

        public UIElement Control { get; }
    }

    public class XtraPageSettings
    {
        public bool Landscape { get; set; }
    }

    public class PrintingSystem
    {
        public XtraPageSettings PageSettings { get; } = new XtraPageSettings();
    }

    /// <summary>Several links printed one after another in one document.</summary>
    public class CompositeLink : TemplatedLink
    {
        public CompositeLink(IEnumerable<TemplatedLink> links) { this.Links = new List<TemplatedLink>(links); }

        public List<TemplatedLink> Links { get; }
        public PrintingSystem PrintingSystem { get; } = new PrintingSystem();

        public void ExportToXls(string filePath) => throw new NotSupportedException("The DevExpress printing stand-in renders no document (Excel export): " + filePath);

        public void ExportToXlsx(string filePath) => throw new NotSupportedException("The DevExpress printing stand-in renders no document (Excel export): " + filePath);
    }
}
