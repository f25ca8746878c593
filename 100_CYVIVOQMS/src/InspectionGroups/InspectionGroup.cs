/*
 * Root entity for an inspection group, queried by criteria and displayed by its Code. It holds a
 * code, a name and an inspection type, each required, plus two child lists that load lazily:
 * linked quality classifications and member users. The controller and the delete rules read these
 * lists to decide which items, users and categories a group covers.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using System;
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// Domain: Fundamental.InspectionGroup
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery, DisplayMember("Code"), Label("检验组")]
    public class InspectionGroup : DataEntity
    {
        #region Properties

        /// <summary>
        /// Code and Name are each limited to 80 characters and each marked NotDuplicate on its own.
        /// </summary>
        [Label("编码"), MaxLength(80), Required, NotDuplicate]
        public static readonly Property<string> CodeProperty = P<InspectionGroup>.Register(e => e.Code);
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        [Label("名称"), MaxLength(80), Required, NotDuplicate]
        public static readonly Property<string> NameProperty = P<InspectionGroup>.Register(e => e.Name);
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// The type is nullable for storage, but Required makes validation reject a null value.
        /// GetInspectionGroups still checks HasValue before using it.
        /// </summary>
        [Label("检验类型"), Required]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<InspectionGroup>.Register(e => e.InspectionType);
        public InspectionType? InspectionType
        {
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 质量分类
        /// </summary>
        [Label("质量分类")]
        public static readonly ListProperty<EntityList<InspectGroupItemCategory>> InspectGroupItemCategoryListProperty = P<InspectionGroup>.RegisterList(e => e.InspectGroupItemCategoryList);
        /// <summary>
        /// Loaded only on first access through GetLazyList. SetInspectGroupItemCategory adds to
        /// this list and saves it.
        /// </summary>
        public EntityList<InspectGroupItemCategory> InspectGroupItemCategoryList
        {
            get { return this.GetLazyList(InspectGroupItemCategoryListProperty); }
        }

        /// <summary>
        /// 用户
        /// </summary>
        [Label("用户")]
        public static readonly ListProperty<EntityList<InspectGroupUser>> InspectGroupUserListProperty = P<InspectionGroup>.RegisterList(e => e.InspectGroupUserList);
        public EntityList<InspectGroupUser> InspectGroupUserList
        {
            get { return this.GetLazyList(InspectGroupUserListProperty); }
        }

        #endregion Properties
    }
}
