/*
 * Query object for sales-outbound shipping orders. The constructor opens both date filters to the
 * whole range and leaves the return-statistics flag unset. Fetch then passes the whole criteria
 * object to ShippingOrderService.GetSaleOutSOForCriter, which returns the resulting list.
 */
using System;
using System.Collections;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    ///  销售出库查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("销售出库查询实体")]
    public partial class SaleOutSOCriteria : ShippingOrderCriteria
    {
        #region Constructors

        public SaleOutSOCriteria() : base()
        {
            // DateTimePart.Date compares only the date part, and DateRangeType.All leaves the
            // release and delivery date filters open until a caller narrows them.
            ReleaseDate = new DateRange { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.All };
            DeliveryDate = new DateRange { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.All };
            // 是否不计退货统计
            IsRecBillReturn = null;
        }

        #endregion

        #region Methods

        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetSaleOutSOForCriter(this);
        }

        #endregion
    }

    #region SaleOutSOCriteria

    partial class SaleOutSOCriteria
    {
        #region Fields

        #region 明细临时属性         

        [Label("装箱状态")]
        public static readonly Property<ArrayList> RePackingStateProperty =
            P<SaleOutSOCriteria>.Register(e => e.RePackingState);

        /// <summary>
        /// The selected packing states are held in an untyped ArrayList, so whatever reads this
        /// property must know the element type.
        /// </summary>
        public ArrayList RePackingState
        {
            get { return GetProperty(RePackingStateProperty); }
            set
            {
                SetProperty(RePackingStateProperty, value);
            }
        }

        #endregion

        #endregion
    }

    #endregion

}
