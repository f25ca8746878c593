/*
 * Query criteria for the standard inspection time list, with an optional quality category filter.
 * Fetch passes the criteria to StandardInspectionTimeController.GetQualityCategorys. Every fetch
 * through this criteria therefore also deletes stored settings whose quality category no longer
 * exists.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;


namespace CYVIVO.QMS.StdInspectionTimeSettings.ViewModels
{
    /// <summary>
    /// 标准检验时间设置查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("标准检验时间设置查询实体")]
    public class StdInspTimeViewModelCriteria : Criteria
    {
        #region 质量分类编码
        /// <summary>
        /// 分类属性定义。
        /// </summary>
        [Required]
        [Label("质量分类编码")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<StdInspTimeViewModelCriteria>.RegisterRefId(e => e.QualityCategoryId, ReferenceType.Weak);
        /// <summary>
        /// Bound to QualityCategoryIdProperty, so choosing a category object and setting the id
        /// change the same value.
        /// </summary>
        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<StdInspTimeViewModelCriteria>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);


        /// <summary>
        /// 分类属性。
        /// </summary>
        public double? QualityCategoryId
        {
            // Nullable. A null id adds no category filter in the controller, so all settings are
            // listed.
            get { return GetRefNullableId(QualityCategoryIdProperty); }
            set { SetRefNullableId(QualityCategoryIdProperty, value); }
        }

        /// <summary>
        /// 分类属性。
        /// </summary>
        public QualityCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }
        #endregion

        protected override EntityList Fetch()
        {
            // The criteria object itself is passed, so the controller reads QualityCategoryId,
            // OrderInfoList and PagingInfo from it.
            return AppRuntime.Service.Resolve<StandardInspectionTimeController>().GetQualityCategorys(this);
        }
    }
}
