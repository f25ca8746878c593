/*
 * Defines the cause category entity, with a required code and name, an optional remark, and a list
 * of cause items. The property rules limit these to 80, 200 and 2000 characters, while
 * CausesTypeConfig maps the columns at twice those lengths. CauseItem refers to a category through
 * its CausesTypeId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Causes
{
    /// <summary>
    /// 原因分类.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember("Name")]
    [Label("原因分类")]
    public partial class CauseType : DataEntity
    {
		/// <summary>
        /// 编码 属性。
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CauseType>.Register(e => e.Code);

        /// <summary>
        /// 获取或设置 编码。
        /// </summary>
        public string Code
        {
            // Code is the only field that CauseTypeController.GetCauseType searches by keyword.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// 名称 属性。
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(200)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CauseType>.Register(e => e.Name);

        /// <summary>
        /// 获取或设置 名称。
        /// </summary>
        public string Name
        {
            // Name is the member named by DisplayMember on the class.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }


        /// <summary>
        /// 备注 属性。
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<CauseType>.Register(e => e.Remark);

        /// <summary>
        /// 获取或设置 备注。
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

		/// <summary>
        /// 原因明细 属性。
        /// </summary>
        public static readonly ListProperty<EntityList<CauseItem>> CausesItemListProperty = P<CauseType>.RegisterList<EntityList<CauseItem>>(e => e.CausesItemList);

        /// <summary>
        /// 获取 原因明细。
        /// </summary>
        public EntityList<CauseItem> CausesItemList
        {
            // No setter is exposed. The list is obtained through GetLazyList rather than a stored
            // field.
            get { return GetLazyList(CausesItemListProperty); }
        }
    }
}
