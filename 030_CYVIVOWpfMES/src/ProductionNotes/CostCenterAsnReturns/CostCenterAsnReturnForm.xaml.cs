/*
 * Code-behind for a XAML-defined form; its constructor only loads the markup.
 */
using System.Windows;
using DevExpress.Xpf.Core;
using CYVIVO.Core;
using CYVIVO.Resources;
using CYVIVO.Wpf.Common;

namespace CYVIVO.Wpf.MES.ProductionNotes.CostCenterAsnReturns
{
    /// <summary>
    /// CostCenterAsnReturnForm.xaml 的交互逻辑
    /// </summary>
    public partial class CostCenterAsnReturnForm
    {
        public CostCenterAsnReturnForm()
        {
            // Builds the controls declared in the XAML and must run before any named element is
            // used.
            InitializeComponent();
        }
    }
}
