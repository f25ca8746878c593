/*
 * Defines the cause item entity: a required content text of at most 500 characters, tied to one
 * cause category through a double-typed reference id. ResourceGroupProperty is registered on
 * CausesTypeIdProperty, so the CausesType entity and the CausesTypeId value describe the same
 * reference. Every accessor reads or writes through its static property registration rather than a
 * backing field.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Causes
{
    /// <summary>
    /// 原因明细表.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("ContentReasons")]
    [Label("原因明细")]
    public partial class CauseItem : DataEntity
    {
        #region 引用

		/// <summary>
        /// 原因分类 Id 属性。
        /// </summary>
        [Label("原因分类Id")]
        public static readonly IRefIdProperty CausesTypeIdProperty = P<CauseItem>.RegisterRefId<double>(e => e.CausesTypeId, ReferenceType.Tight);

		/// <summary>
        /// 获取或设置 原因分类 Id。
        /// </summary>
        public double CausesTypeId
        {
            // The stored id is cast to double because the reference was registered with
            // RegisterRefId<double>.
            get { return (double)GetRefId(CausesTypeIdProperty); }
            set { SetRefId(CausesTypeIdProperty, value); }
        }

		/// <summary>
        /// 原因分类 属性。
        /// </summary>
        public static readonly RefEntityProperty<CauseType> ResourceGroupProperty = P<CauseItem>.RegisterRef<CauseType>(e => e.CausesType, CausesTypeIdProperty);

        /// <summary>
        /// 获取或设置 原因分类。
        /// </summary>
        public CauseType CausesType
        {
            // Goes through ResourceGroupProperty, which is registered on CausesTypeIdProperty, so
            // the category returned here is the one CausesTypeId identifies.
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        #endregion

		/// <summary>
        /// 內容 属性。
        /// </summary>
        [Required]
        [MaxLength(500)]
        [NotDuplicate]
        [Label("内容")]
        public static readonly Property<string> ContentReasonsProperty = P<CauseItem>.Register(e => e.ContentReasons);


        /// <summary>
        /// 获取或设置 内容。
        /// </summary>
        public string ContentReasons
        {
            // The 500-character rule applies here, while CausesItemConfig sizes the column at
            // 4000.
            get { return GetProperty(ContentReasonsProperty); }
            set { SetProperty(ContentReasonsProperty, value); }
        }
    }
}
