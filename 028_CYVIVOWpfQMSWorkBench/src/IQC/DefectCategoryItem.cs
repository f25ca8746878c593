/*
 * A node in a defect-category tree. Category and IsSelected are kept by name in ObservableObject's
 * property store. Parent is a plain back link, and Children is a collection created with each
 * node.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Defects;

namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    public class DefectCategoryItem : ObservableObject
    {
        public DefectCategory Category
        {
            get
            {
                return this.GetProperty<DefectCategory>("Category");
            }
            set
            {
                this.SetProperty<DefectCategory>(value, "Category");
            }
        }

        /// <summary>
        /// Adding a node to Children does not set its Parent, so whoever builds the tree must link
        /// both directions.
        /// </summary>
        public DefectCategoryItem Parent { get; set; }

        public bool IsSelected
        {
            get
            {
                return this.GetProperty<bool>("IsSelected");
            }
            set
            {
                this.SetProperty<bool>(value, "IsSelected");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<DefectCategoryItem> Children { get; } = new System.Collections.ObjectModel.ObservableCollection<DefectCategoryItem>();
    }
}
