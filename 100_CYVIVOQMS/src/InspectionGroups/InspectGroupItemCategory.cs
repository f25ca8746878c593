/*
 * Links one quality category to an inspection group as a child row. It stores two reference ids,
 * ItemCategoryId as a strong reference and InspectionGroupId as an aggregation reference to the
 * owning group. It also exposes the referenced category's code and name as read-only view values.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.InspectionGroups
{
    [ChildEntity]
    [Label("质量分类")]
    [Serializable]
    public class InspectGroupItemCategory : DataEntity
    {
        #region 属性

        [Label("质量分类")]
        public static readonly IRefIdProperty ItemCategoryIdProperty = P<InspectGroupItemCategory>.RegisterRefId(e => e.ItemCategoryId, ReferenceType.Strong);
        /// <summary>
        /// The stored reference id is read back through a cast to double, and setting it writes the
        /// same reference slot that ItemCategoryProperty resolves through.
        /// </summary>
        public double ItemCategoryId
        {
            get { return (double)GetRefId(ItemCategoryIdProperty); }
            set { SetRefId(ItemCategoryIdProperty, value); }
        }
        /// <summary>
        /// Registered against ItemCategoryIdProperty, so this entity reference and ItemCategoryId
        /// share one underlying id.
        /// </summary>
        public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<InspectGroupItemCategory>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);
        public ItemCategory ItemCategory
        {
            get { return GetRefEntity(ItemCategoryProperty); }
            set { SetRefEntity(ItemCategoryProperty, value); }
        }

        [Label("检验组")]
        public static readonly IRefIdProperty InspectionGroupIdProperty = P<InspectGroupItemCategory>.RegisterRefId(e => e.InspectionGroupId, ReferenceType.Aggregation);
        public double InspectionGroupId
        {
            get { return (double)GetRefId(InspectionGroupIdProperty); }
            set { SetRefId(InspectionGroupIdProperty, value); }
        }
        /// <summary>
        /// Paired with InspectionGroupIdProperty in the same way, so assigning the group entity or
        /// its id addresses the same reference.
        /// </summary>
        public static readonly RefEntityProperty<InspectionGroup> InspectionGroupProperty = P<InspectGroupItemCategory>.RegisterRef(e => e.InspectionGroup, InspectionGroupIdProperty);
        public InspectionGroup InspectionGroup
        {
            get { return GetRefEntity(InspectionGroupProperty); }
            set { SetRefEntity(InspectionGroupProperty, value); }
        }

        /// <summary>
        /// View property with no setter: its value is taken from ItemCategory.Code through the
        /// reference rather than stored on this row.
        /// </summary>
        [Label("质量分类编码")]
        public static readonly Property<string> ItemCategoryCodeProperty = P<InspectGroupItemCategory>.RegisterView(e => e.ItemCategoryCode, p => p.ItemCategory.Code);
        public string ItemCategoryCode
        {
            get { return GetProperty(ItemCategoryCodeProperty); }
        }

        /// <summary>
        /// Same as the code view above, but reads ItemCategory.Name.
        /// </summary>
        [Label("质量分类名称")]
        public static readonly Property<string> ItemCategoryNameProperty = P<InspectGroupItemCategory>.RegisterView(e => e.ItemCategoryName, p => p.ItemCategory.Name);
        public string ItemCategoryName
        {
            get { return GetProperty(ItemCategoryNameProperty); }
        }
        #endregion
    }
}
