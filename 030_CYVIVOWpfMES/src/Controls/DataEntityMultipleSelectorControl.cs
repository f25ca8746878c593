using System.Windows.Controls;
using System.Windows.Data;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// 选择框的内容：列出选择模型（DataContext）当前页的数据
    /// </summary>
    public class DataEntityMultipleSelectorControl : UserControl
    {
        public DataEntityMultipleSelectorControl()
        {
            var list = new ListBox { SelectionMode = SelectionMode.Multiple };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DataEntityList"));
            Content = list;
        }
    }
}
