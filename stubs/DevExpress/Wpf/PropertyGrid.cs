// Stand-in for DevExpress WPF property grid (DevExpress.Xpf.PropertyGrid, not served): a content control that shows the
// selected object; its options are plain properties. No DevExpress property editing is rebuilt.
using System.Windows.Controls;

namespace DevExpress.Xpf.PropertyGrid
{
    /// <summary>When the grid shows category rows.</summary>
    public enum CategoriesShowMode
    {
        Visible,
        Hidden,
        WhenHasMultipleCategories
    }

    /// <summary>Where a property's description shows.</summary>
    public enum DescriptionLocation
    {
        None,
        ToolTip,
        BelowProperties,
        ToolTipAndBelowProperties
    }

    /// <summary>The property grid: a content control holding the selected object.</summary>
    public class PropertyGridControl : ContentControl
    {
        /// <summary>The object whose properties are edited.</summary>
        public object SelectedObject
        {
            get => this.Content;
            set => this.Content = value;
        }

        public CategoriesShowMode ShowCategories { get; set; }

        public DescriptionLocation ShowDescriptionIn { get; set; }

        public bool ExpandCategoriesWhenSelectedObjectChanged { get; set; }
    }
}
