/*
 * Code-behind for the granulation detail form. ProduceTaskControl.GetControl creates it for the
 * Granulation process with a GranulationProcessViewModel as DataContext.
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
    /// Interaction logic for GranulationProcessForm.xaml
    /// </summary>
    public partial class GranulationProcessForm : UserControl
    {
        public GranulationProcessForm()
        {
            // Builds the controls declared in the XAML before the caller assigns the view model.
            InitializeComponent();
        }
    }
}
