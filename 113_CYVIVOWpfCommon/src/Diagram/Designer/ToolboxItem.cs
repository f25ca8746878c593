/*
 * A content control for one toolbox entry, with a Title dependency property that can be bound or
 * styled through WPF's property system.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    /// <summary>
    /// 工具箱里的一项：一个组件，带着它的标题（DiagramDesigner.ToolBarTitle）。
    /// </summary>
    public class ToolboxItem : ContentControl
    {
        /// <summary>
        /// Registered without metadata, so Title is null until it is set.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ToolboxItem));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
