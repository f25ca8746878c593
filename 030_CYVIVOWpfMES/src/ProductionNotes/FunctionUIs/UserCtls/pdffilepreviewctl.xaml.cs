/*
 * WPF user control code-behind with no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// PdfFilePreviewCtl.xaml 的交互逻辑
    /// </summary>
    public partial class PdfFilePreviewCtl : UserControl
    {
        public PdfFilePreviewCtl()
        {
            // Builds the XAML-declared element tree.
            InitializeComponent();
        }
    }
}
