/*
 * Code-behind that only loads the panel's XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// LoadingCollectionForm.xaml 的交互逻辑
    /// 装配-上料界面
    /// </summary>
    public partial class LoadingCollectionForm : UserControl
    {
        public LoadingCollectionForm()
        {
            InitializeComponent();
        }
    }
}
