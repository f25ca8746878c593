/*
 * Defines the query object and row type for a batch screen built on the on-hand selection query
 * and row types. BatchAddSoAssignCritreia adds the shipping-order id, one or more detail ids, a
 * detail line reference and two quantity fields to the inherited on-hand filters. Its Fetch hands
 * the whole criteria object to ShippingOrderService, which builds the result list.
 * BatchAddSoAssignViewModel is the row type, tied to the criteria by ConditionQueryType, and adds
 * a detail id, a selection flag and an order number to each row. Every value is stored through a
 * registered static Property descriptor, not in a plain field.
 */
using CYVIVO.Services;
using CYVIVO.WMS.Warehouses;
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.LogEvent;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    #region 查询

    /// <summary>
    /// 批量添加订单分配明细查询视图模型
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量添加订单分配明细查询视图")]
    public class BatchAddSoAssignCritreia : SelectOnhandCritreia
    {
        #region ==属性扩展==
        #region 发运单Id
        [Label("发运单ID")]
        public static readonly Property<double> SoIdProperty = P<BatchAddSoAssignCritreia>.Register(e => e.SoId);
        /// <summary>
        /// 发运单Id
        /// </summary>
        public double SoId
        {
            // The shipping-order id is read and written only through SoIdProperty, like every
            // other property here.
            get { return GetProperty(SoIdProperty); }
            set { SetProperty(SoIdProperty, value); }
        }
        #endregion

        #region 发运单明细Ids
        [Label("明细ID集合")]
        public static readonly Property<List<double>> SoDtlIdsProperty = P<BatchAddSoAssignCritreia>.Register(e => e.SoDtlIds);
        /// <summary>
        ///发运单明细Ids
        /// </summary>
        public List<double> SoDtlIds
        {
            // Holds a list of detail ids alongside the single SoDtlId further down. Both reach the
            // service inside this criteria object when Fetch runs.
            get { return GetProperty(SoDtlIdsProperty); }
            set { SetProperty(SoDtlIdsProperty, value); }
        }
        #endregion

        #region 明细行号
        /// <summary>
        /// This is the id half of the detail line reference, registered as an association.
        /// SoDetailLineNoProperty below is registered against this same id property, so the id and
        /// the referenced SelectSoDetailViewModel describe one link.
        /// </summary>
        [Label("明细行号")]
        public static readonly IRefIdProperty SoDetailLineNoIdProperty = P<BatchAddSoAssignCritreia>.RegisterRefId<double>(e => e.SoDetailLineNoId, ReferenceType.Association);
        /// <summary>
        /// 明细行号Id
        /// </summary>
        public double SoDetailLineNoId
        {
            // GetRefId does not return a double here, so its result is cast back to the double
            // type the property was registered with.
            get { return (double)GetRefId(SoDetailLineNoIdProperty); }
            set { SetRefId(SoDetailLineNoIdProperty, value); }
        }
        public static readonly RefEntityProperty<SelectSoDetailViewModel> SoDetailLineNoProperty = P<BatchAddSoAssignCritreia>.RegisterRef(e => e.SoDetailLineNo, SoDetailLineNoIdProperty);
        /// <summary>
        /// 明细行号
        /// </summary>
        public SelectSoDetailViewModel SoDetailLineNo
        {
            // Reading or setting the referenced detail goes through SoDetailLineNoProperty, which
            // is bound to SoDetailLineNoIdProperty above.
            get { return GetRefEntity(SoDetailLineNoProperty); }
            set { SetRefEntity(SoDetailLineNoProperty, value); }
        }
        #endregion

        #region 明细Id
        [Label("明细ID")]
        public static readonly Property<double> SoDtlIdProperty = P<BatchAddSoAssignCritreia>.Register(e => e.SoDtlId);
        /// <summary>
        /// 发运单明细Id
        /// </summary>
        public double SoDtlId
        {
            // This single detail id is a separate value from the SoDtlIds list above.
            get { return GetProperty(SoDtlIdProperty); }
            set { SetProperty(SoDtlIdProperty, value); }
        }
        #endregion

        #region 需处理数
        [Label("需处理数")]
        public static readonly Property<decimal> QtyProperty = P<BatchAddSoAssignCritreia>.Register(e => e.Qty);
        /// <summary>
        /// 需处理数
        /// </summary>
        public decimal Qty
        {
            // The quantity still to be handled is kept next to RemainAssignQty, so the service
            // receives both with the criteria.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        #endregion

        #region 剩余分配数
        [Label("剩余分配数")]
        public static readonly Property<decimal> RemainAssignQtyProperty = P<BatchAddSoAssignCritreia>.Register(e => e.RemainAssignQty);
        /// <summary>
        /// 剩余分配数
        /// </summary>
        public decimal RemainAssignQty
        {
            get { return GetProperty(RemainAssignQtyProperty); }
            set { SetProperty(RemainAssignQtyProperty, value); }
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs the query by resolving ShippingOrderService from the runtime at call time and
        /// passing this criteria object. Every filter set here, plus those inherited from
        /// SelectOnhandCritreia, reaches GetBatchAddSoAssignViewModels, and the list it returns is
        /// the query result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetBatchAddSoAssignViewModels(this);
        }

    }

    #endregion

    #region 视图模型

    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(BatchAddSoAssignCritreia))]
    [Label("批量添加订单分配明细")]
    public class BatchAddSoAssignViewModel : SelectOnhandViewModel
    {
        #region 明细Id
        [Label("明细ID")]
        public static readonly Property<double> SoDetailIdProperty = P<BatchAddSoAssignViewModel>.Register(e => e.SoDetailId);
        /// <summary>
        /// 发运单明细Id
        /// </summary>
        public double SoDetailId
        {
            // Each result row carries its detail id as SoDetailId, while the criteria uses
            // SoDtlId.
            get { return GetProperty(SoDetailIdProperty); }
            set { SetProperty(SoDetailIdProperty, value); }
        }
        #endregion

        public bool IsSelect
        {
            // The backing descriptor is declared below this accessor. That is fine because static
            // fields are initialized before any instance getter can run.
            get { return GetProperty(IsSelectProperty); }
            set { SetProperty(IsSelectProperty, value); }
        }
        [Label("是否勾选")]
        public static readonly Property<bool> IsSelectProperty = P<BatchAddSoAssignViewModel>.Register(e => e.IsSelect);

        [Label("入库单号")]
        public static readonly Property<string> OrderNoProperty = P<BatchAddSoAssignViewModel>.Register(e => e.OrderNo);
        public string OrderNo
        {
            // The order number shown on each row is stored like the other values, through its
            // registered descriptor.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

    }

    #endregion
}
