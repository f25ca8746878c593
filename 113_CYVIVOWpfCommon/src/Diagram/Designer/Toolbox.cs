/*
 * Shows a set of toolbox entries and wraps each item that is not already a ToolboxItem in a new
 * ToolboxItem container. When the wrapped item is a DependencyObject, its DiagramDesigner
 * toolbar-title attached value is copied onto the container's Title.
 */
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Diagram.Designer
{
    public class Toolbox : ItemsControl
    {
        /// <summary>
        /// Defaults to 50 by 50; as a plain CLR property, changing it raises no notification.
        /// </summary>
        private Size itemSize = new Size(50, 50);

        public Size ItemSize
        {
            get { return itemSize; }
            set { itemSize = value; }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolboxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolboxItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // A ToolboxItem is its own container, so only wrapped items need a title copied; items
            // that are not DependencyObjects keep the container's default title.
            if ((item is ToolboxItem) == false)
            {
                DependencyObject obj = item as DependencyObject;
                ToolboxItem tbi = element as ToolboxItem;
                if (obj != null && tbi != null)
                {
                    tbi.Title = DiagramDesigner.GetToolBarTitle(obj);
                }
            }
            base.PrepareContainerForItemOverride(element, item);
        }
    }
}
