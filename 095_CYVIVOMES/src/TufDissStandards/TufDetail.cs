/*
 * Defines a matching-rule row owned by a tufting loss standard, holding a parent id, a large
 * category and a classification string. Each value sits in a statically registered managed
 * property, and the instance accessors only forward to the base class's get and set methods, so
 * the registered fields serve as the keys for the stored values.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.MES.TufDissStandards
{
    /// <summary>
    /// 簇绒放耗标准明细实体 子实体
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("匹配规则")]
    public class TufDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// 属性 簇绒放耗标准ID 对应字段 [MES_TUFDISS_STANDARDID]
        /// </summary>
        [Label("明细")]
        public static readonly IRefIdProperty TufDissStandardIdProperty = P<TufDetail>.RegisterRefId<Double>(e => e.TufDissStandardId, ReferenceType.Parent);

        /// <summary>
        /// 簇绒放耗标准ID
        /// </summary>
        public Double TufDissStandardId
        {
            // Registered with ReferenceType.Parent as a non-nullable Double. Unlike the Double?
            // casts on the standard's factory and customer ids, this plain Double cast throws if
            // GetRefId hands back null.
            get { return (Double)GetRefId(TufDissStandardIdProperty); }
            set { SetRefId(TufDissStandardIdProperty, value); }
        }

        /// <summary>
        /// 实体属性 簇绒放耗标准
        /// </summary>
        public static readonly RefEntityProperty<TufDissStandard> TufDissStandardProperty = P<TufDetail>.RegisterRef(e => e.TufDissStandard, TufDissStandardIdProperty);

        /// <summary>
        /// 簇绒放耗标准
        /// </summary>
        public TufDissStandard TufDissStandard
        {
            // TufDissStandardProperty was registered against TufDissStandardIdProperty, so this
            // entity accessor and the id above are two views of the same parent link.
            get { return GetRefEntity(TufDissStandardProperty); }
            set { SetRefEntity(TufDissStandardProperty, value); }
        }

        /// <summary>
        /// 属性 大类 对应字段 [MES_TUFDISS_LARGECATEGORY]
        /// </summary>
        [Label("大类")]
        public static readonly Property<TufLargeCategory> TufLargeCategoryProperty = P<TufDetail>.Register(e => e.TufLargeCategory);

        /// <summary>
        /// 大类
        /// </summary>
        public TufLargeCategory TufLargeCategory
        {
            // Unlike the same-named property on TufDissStandard, this one is a non-nullable enum,
            // and the detail configuration maps it to a column of the detail table.
            get { return GetProperty(TufLargeCategoryProperty); }
            set { SetProperty(TufLargeCategoryProperty, value); }
        }


        /// <summary>
        /// 属性 分类 对应字段 [MES_TUFDISS_CLASSIFY]
        /// </summary>
        [Label("分类")]
        public static readonly Property<string> TufClassifyProperty = P<TufDetail>.Register(e => e.TufClassify);

        /// <summary>
        /// 分类
        /// </summary>
        public string TufClassify
        {
            get { return GetProperty(TufClassifyProperty); }
            set { SetProperty(TufClassifyProperty, value); }
        }

        #endregion

    }
}
