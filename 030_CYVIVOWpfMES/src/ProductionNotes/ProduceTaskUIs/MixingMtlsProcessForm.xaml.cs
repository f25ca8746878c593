/*
 * Code-behind for the mixing-materials detail form. ProduceTaskControl.GetControl creates it for
 * the MixingMtls process with a MixingMtlsProcessViewModel as DataContext.
 */
using System.Windows.Controls;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs
{
    /// <summary>
    /// Interaction logic for MixingMtlsProcessForm.xaml
    /// </summary>
    public partial class MixingMtlsProcessForm : UserControl
    {
        public MixingMtlsProcessForm()
        {
            // Builds the controls declared in the XAML before the caller assigns the view model.
            InitializeComponent();
        }
    }
}
