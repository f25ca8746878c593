/*
 * Code-behind that only initializes the panel's XAML and holds no handlers or state.
 */
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// MaterialReturnForm.xaml 的交互逻辑
    /// 装配-退料界面
    /// </summary>
    public partial class MaterialReturnForm : UserControl
    {
        public MaterialReturnForm()
        {
            this.InitializeComponent();
        }

    }
}
