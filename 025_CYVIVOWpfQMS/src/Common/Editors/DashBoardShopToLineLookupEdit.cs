/*
 * A WPF user control that edits a ShopAndLine value with a workshop combo box and a multi-select
 * line list. On Loaded it uses reflection to find the DataContext property named by
 * PropertyEditorBinder.GetPropertyName and reads its value. It then fills both lists from
 * EnterpriseController and preselects the stored shop and lines. The selection handlers are
 * attached only after that, so the initial selection does not write back. Each later change builds
 * a new ShopAndLine and assigns it to the property.
 */
using System.Linq;
using System.Windows.Controls;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Wpf.Common.Diagram;

namespace CYVIVO.Wpf.QMS.Common.Editors
{
    /// <summary>
    /// 看板组件属性面板里的车间产线编辑器：选一个车间、多条产线（产线 Id 以分号相连），编辑面板对象（DataContext）上名为
    /// PropertyEditorBinder.PropertyName 的 ShopAndLine 属性。
    /// </summary>
    public class DashBoardShopToLineLookupEdit : UserControl
    {
        private readonly ComboBox _shop = new ComboBox { DisplayMemberPath = "Name", SelectedValuePath = "Id", MinWidth = 100 };
        private readonly ListBox _lines = new ListBox { DisplayMemberPath = "Name", SelectionMode = SelectionMode.Multiple, MaxHeight = 200 };

        public DashBoardShopToLineLookupEdit()
        {
            var panel = new StackPanel();
            panel.Children.Add(_shop);
            panel.Children.Add(_lines);
            Content = panel;
            Loaded += (s, e) =>
            {
                var property = DataContext?.GetType().GetProperty(PropertyEditorBinder.GetPropertyName(this));
                // A missing property or a null value falls back to a new empty ShopAndLine. That
                // same object is later updated in place by Write.
                var value = property?.GetValue(DataContext) as ShopAndLine ?? new ShopAndLine();
                var controller = AppRuntime.Service.Resolve<EnterpriseController>();
                _shop.ItemsSource = controller.GetEnterprises(EnterpriseType.WorkShop);
                _shop.SelectedValue = value.Shop;
                var lines = controller.GetEnterprises(EnterpriseType.Line).Cast<Enterprise>().ToList();
                _lines.ItemsSource = lines;
                var chosen = (value.Lines ?? string.Empty).Split(';');
                // Lines are matched by each Id's ToString, so "3;5" selects the lines whose ids
                // print as 3 and 5. A null Lines gives a single empty part, which selects nothing.
                foreach (var line in lines.Where(l => chosen.Contains(l.Id.ToString())))
                    _lines.SelectedItems.Add(line);
                _shop.SelectionChanged += (o, a) => Write(property, value);
                _lines.SelectionChanged += (o, a) => Write(property, value);
            };
        }

        private void Write(System.Reflection.PropertyInfo property, ShopAndLine value)
        {
            var ids = _lines.SelectedItems.Cast<Enterprise>().Select(l => l.Id.ToString()).ToList();
            // Shop is read with as double?, so a selected value of any other type becomes null.
            // With no lines selected, Lines is stored as null.
            var result = new ShopAndLine { Shop = _shop.SelectedValue as double?, Lines = ids.Count == 0 ? null : string.Join(";", ids) };
            value.Shop = result.Shop;
            value.Lines = result.Lines;
            // The loaded object is updated in place as well. The property is written only when it
            // exists and has a setter.
            if (property != null && property.CanWrite) property.SetValue(DataContext, result);
        }
    }
}
