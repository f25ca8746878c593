using System.Windows.Controls;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// 选择框的内容：列出选择模型（DataContext）当前页的数据
    /// </summary>
    public class DataEntitySelectorListControl : UserControl
    {
        public DataEntitySelectorListControl()
        {
            var list = new ListBox();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataEntityList"));
            Content = list;
        }
    }
}
