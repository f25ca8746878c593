using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Diagram
{
    /// <summary>
    /// 图表设计器。组件以附加属性 ToolBarTitle 给出它在工具箱里的标题（见 Designer.Toolbox）。
    /// </summary>
    public class DiagramDesigner : UserControl
    {
        public static readonly DependencyProperty ToolBarTitleProperty =
            DependencyProperty.RegisterAttached("ToolBarTitle", typeof(string), typeof(DiagramDesigner));

        public static string GetToolBarTitle(DependencyObject obj)
        {
            return (string)obj.GetValue(ToolBarTitleProperty);
        }

        public static void SetToolBarTitle(DependencyObject obj, string value)
        {
            obj.SetValue(ToolBarTitleProperty, value);
        }
    }
}
