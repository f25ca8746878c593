/*
 * Code-behind for the curved-silk detail form. GetControl in ProduceTaskControl creates it for the
 * Curved and CurvedBraiding processes and sets its DataContext to a CurvedSilkProcessViewModel.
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
    /// Interaction logic for CurvedSilkProcessForm.xaml
    /// </summary>
    public partial class CurvedSilkProcessForm : System.Windows.Controls.UserControl
    {
        public CurvedSilkProcessForm()
        {
            // Loads the layout declared in the paired XAML. Its bindings take effect once the
            // DataContext is assigned.
            InitializeComponent();
        }
    }
}
