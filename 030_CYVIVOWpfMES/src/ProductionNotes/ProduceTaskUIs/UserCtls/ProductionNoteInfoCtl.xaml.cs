/*
 * Code-behind for a user control whose constructor only builds its XAML-defined content; it adds
 * no state or event handling of its own.
 */
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.UserCtls
{
    /// <summary>
    /// ProductionNoteInfoCtl.xaml 的交互逻辑
    /// </summary>
    public partial class ProductionNoteInfoCtl : UserControl
    {
        public ProductionNoteInfoCtl()
        {
            InitializeComponent();
        }
    }
}
