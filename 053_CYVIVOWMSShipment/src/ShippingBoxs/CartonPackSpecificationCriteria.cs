/*
 * Carries three text filters for searching carton packing specifications. When the framework runs
 * the query, Fetch resolves ShippingBoxController from the service container and passes this
 * object in. Filtering, sorting and paging therefore all happen in SearchCartonDatas. The ordering
 * and paging information it passes along comes from the Criteria base class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.WMS;

namespace CYVIVO.WMS.Shipment.ShippingBoxs
{
    /// <summary>
    /// 纸箱装箱规格查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("纸箱装箱规格查询实体")]
    public class CartonPackSpecificationCriteria : Criteria
    {
        #region 编码
        /// <summary>
        /// 编码注册属性
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> ItemCodeProperty = P<CartonPackSpecificationCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 编码属性
        /// </summary>
        public string ItemCode
        {
            // ItemCode is matched against the related item's Code, not the specification's own
            // Code. An empty value adds no condition.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion
        #region 名称
        /// <summary>
        /// 名称注册属性
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> ItemNameProperty = P<CartonPackSpecificationCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 名称属性
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
        #region 纸箱规格
        /// <summary>
        /// 纸箱规格注册属性
        /// </summary>
        [Label("纸箱规格")]
        public static readonly Property<string> SpecificationModelProperty = P<CartonPackSpecificationCriteria>.Register(e => e.SpecificationModel);
        /// <summary>
        /// 纸箱规格属性
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }
        #endregion

        /// <summary>
        /// Returns the page built by SearchCartonDatas. Each empty property drops its condition, so
        /// a blank criteria lists all specifications.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShippingBoxController>().SearchCartonDatas(this);
        }
    }
}
