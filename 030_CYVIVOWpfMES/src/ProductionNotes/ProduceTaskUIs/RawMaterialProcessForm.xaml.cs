/*
 * Code-behind for a WPF user control that only loads its XAML layout and adds no state or logic.
 */
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.UserCtls;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs
{
    /// <summary>
    /// RawMaterialProcessForm.xaml 的交互逻辑
    /// </summary>
    public partial class RawMaterialProcessForm : UserControl
    {
        public RawMaterialProcessForm()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
