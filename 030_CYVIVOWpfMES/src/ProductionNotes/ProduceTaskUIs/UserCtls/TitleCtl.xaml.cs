/*
 * Code-behind for a user control that only builds its XAML-defined content in the constructor and
 * adds no behavior.
 */
using CYVIVO.Common;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.UserCtls
{
    /// <summary>
    /// TitleCtl.xaml 的交互逻辑
    /// </summary>
    public partial class TitleCtl : UserControl
    {
        public TitleCtl()
        {
            InitializeComponent();
        }
    }
}
