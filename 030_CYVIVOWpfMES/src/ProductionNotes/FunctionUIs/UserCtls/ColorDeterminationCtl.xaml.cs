/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content. It adds no
 * logic, so its behaviour comes from the markup and the DataContext it is given.
 */
using DevExpress.Xpf.Core;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Wpf.Controls.WaitProgress;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// ColorDeterminationCtl.xaml 的交互逻辑
    /// </summary>
    public partial class ColorDeterminationCtl : UserControl
    {
        public ColorDeterminationCtl()
        {
            InitializeComponent();
        }
    }
}
