/*
 * Code-behind for a user control that, on each selection change, has its SelProcessViewModel data
 * context query resources.
 */
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.UserCtls
{
    /// <summary>
    /// SelProcessCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SelProcessCtl : UserControl
    {
        public SelProcessCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Precondition: DataContext must already be a SelProcessViewModel, because the as-cast
        /// yields null otherwise and the call then throws.
        /// </summary>
        private void lbxProcess_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as SelProcessViewModel).QueryResources();
        }
    }
}
