/*
 * Code-behind for the wire-drawing detail form. ProduceTaskControl.GetControl creates it for the
 * Drawing process with a WireDrawProcessViewModel as DataContext.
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
    /// Interaction logic for WireDrawProcessForm.xaml
    /// </summary>
    public partial class WireDrawProcessForm : UserControl
    {
        public WireDrawProcessForm()
        {
            // Builds the controls declared in the XAML before the caller assigns the view model.
            InitializeComponent();
        }
    }
}
