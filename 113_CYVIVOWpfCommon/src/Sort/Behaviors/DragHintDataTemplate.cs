/*
 * Supplies the drag visual: a TextBlock whose Text binds to the attached Tips property of its
 * DataContext, packaged as a sealed DataTemplate. SetTips stores localized text on a drag-drop
 * manager as that attached property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Grid.DragDrop;

namespace CYVIVO.Wpf.Common.Sort.Behaviors
{
    /// <summary>
    /// 拖拽时显示的提示：显示拖拽管理器（DataContext）的提示文字（SetTips 设置）
    /// </summary>
    public class DragHintDataTemplate : TextBlock
    {
        /// <summary>拖拽管理器的提示文字</summary>
        public static readonly DependencyProperty TipsProperty = DependencyProperty.RegisterAttached("Tips", typeof(string), typeof(DragHintDataTemplate));

        public DragHintDataTemplate()
        {
            // The binding has no source, so it reads Tips from the DataContext; the visual shows
            // text only when that object carries Tips.
            this.SetBinding(TextProperty, new Binding { Path = new PropertyPath(TipsProperty) });
        }

        /// <summary>以它为内容的拖拽外观</summary>
        public static DataTemplate Create()
        {
            var template = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(DragHintDataTemplate)) };
            // Sealing makes the template read-only, so it can be handed to a manager as a finished
            // template.
            template.Seal();
            return template;
        }
    }

    /// <summary>拖拽管理器的提示</summary>
    public static class DragDropManagerExtension
    {
        /// <summary>设置拖拽时显示的提示文字（空为不提示）</summary>
        public static void SetTips(this DragDropManagerBase manager, string tips) => manager.SetValue(DragHintDataTemplate.TipsProperty, tips.L10N());
    }
}
