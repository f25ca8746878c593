/*
 * Holds the optional filters for searching rated energy maintenance records: business category,
 * product, machine and energy type. Each filter is nullable so that an unset value leaves its
 * field unfiltered. Fetch hands the whole object to
 * RatedEnergyMaintController.GetRatedEnergyMaint, which also reads its ordering and paging from
 * it.
 */
using EnergyTypeEnum = CYVIVO.MES.Instruments.Enum.EnergyType;
using System;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.MES.ProductFeedRecords;

namespace CYVIVO.MES.RatedEnergyMaints
{
    /// <summary>
    /// 额定能源维护查询条件基类
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class RatedEnergyMaintCriteria : Criteria
    {
        #region Properties

        /// <summary>
        /// 业务分类
        /// </summary>
        [Label("业务分类")]
        public static readonly Property<BusinessTypeEnum?> BusinessTypeProperty = P<RatedEnergyMaintCriteria>.Register(e => e.BusinessType);
        /// <summary>
        /// Null means records of any business category are returned.
        /// </summary>
        public BusinessTypeEnum? BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<RatedEnergyMaintCriteria>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// The id is registered as double but exposed as nullable, and the controller treats both
        /// null and 0 as no product filter.
        /// </summary>
        public double? ProductId
        {
            get { return (double?)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProductIdProperty, so this reference and ProductId describe the same
        /// product.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<RatedEnergyMaintCriteria>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 机台
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty ResourceIdProperty = P<RatedEnergyMaintCriteria>.RegisterRefId<double>(e => e.ResourceId);
        /// <summary>
        /// The controller compares this with the record's WipResourceId, and null or 0 means any
        /// machine.
        /// </summary>
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// Registered against ResourceIdProperty, which pairs the machine entity with ResourceId.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<RatedEnergyMaintCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 能源类型
        /// </summary>
        [Label("能源类型")]
        public static readonly Property<EnergyTypeEnum?> EnergyTypeProperty = P<RatedEnergyMaintCriteria>.Register(e => e.EnergyType);
        /// <summary>
        /// Null means any energy type.
        /// </summary>
        public EnergyTypeEnum? EnergyType
        {
            get { return GetProperty(EnergyTypeProperty); }
            set { SetProperty( EnergyTypeProperty , value); }
        }
        #endregion

        #region Constructor
        public RatedEnergyMaintCriteria() { }
        #endregion

        #region Override
        /// <summary>
        /// The criteria object itself carries the filters, the OrderInfoList and the PagingInfo
        /// that the controller uses.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Resolve<RatedEnergyMaintController>().GetRatedEnergyMaint(this);
        }
        #endregion
    }
}
