/*
 * Template selectors for module trees. They choose a leaf template for items with blocks but no
 * child modules, and a child template for every other item. They also bind each container's
 * Visibility to the item's Visibility property, which is how search results hide tree items.
 */
using CYVIVO.Wpf.Rbac.Roles.Models;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.Roles.Controls
{
    public class TreeViewItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ChildTemplate { get; set; }
        public DataTemplate LeafTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The binding path is the property name "Visibility", so a ModuleModel's Visibility
            // set during filtering drives whether its tree item shows.
            if (container is FrameworkElement)
            {
                (container as FrameworkElement).SetBinding(UIElement.VisibilityProperty, UIElement.VisibilityProperty.Name);
            }
            var t = item as ModuleModel;
            // Example: a module with no sub-modules and two blocks gets LeafTemplate; anything
            // that is not a ModuleModel falls through to ChildTemplate.
            if (t != null && t.Modules.Count == 0 && t.Blocks.Count > 0)
            {
                return this.LeafTemplate;
            }
            return this.ChildTemplate;
        }
    }
    /// <summary>
    /// Same selection as TreeViewItemTemplateSelector, but it tests AppModule items.
    /// </summary>
    public class AppTreeViewItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ChildTemplate { get; set; }
        public DataTemplate LeafTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement)
            {
                (container as FrameworkElement).SetBinding(UIElement.VisibilityProperty, UIElement.VisibilityProperty.Name);
            }
            var t = item as AppModule;
            if (t != null && t.Modules.Count == 0 && t.Blocks.Count > 0)
            {
                return this.LeafTemplate;
            }
            return this.ChildTemplate;
        }
    }
}
