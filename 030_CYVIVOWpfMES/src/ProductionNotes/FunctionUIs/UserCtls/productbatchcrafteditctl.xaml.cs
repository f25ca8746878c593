/*
 * Edits batch parameters through an on-screen numeric keyboard, writing the entered quantity into
 * the property named by the clicked button's tag.
 */
using System.Windows;
using System.Windows.Controls;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// ProductBatchCraftEditCtl.xaml 的交互逻辑
    /// </summary>
    public partial class ProductBatchCraftEditCtl : UserControl
    {
        public ProductBatchCraftEditCtl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Read once per click and captured by the callback, so the quantity goes to the entity
            // bound at click time.
            ProductBatchPara entity = this.DataContext as ProductBatchPara;
            Button btn = sender as Button;
            // A null parameter writes nothing, and a name not found in PropertyContainer is
            // ignored.
            var keyboard = new NumericKeyboardCommand((qty, para) =>
            {
                if (para == null)
                    return;
                var property= entity.PropertyContainer.Find(para.ToString());
                if (property != null)
                    entity.SetProperty(property, qty);
            });
            // The button's Tag is the command parameter.
            keyboard.Execute(btn.Tag);
        }
    }
}
