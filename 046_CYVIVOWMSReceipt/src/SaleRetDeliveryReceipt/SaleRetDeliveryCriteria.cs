/*
 * Holds the filter values for querying sale return delivery receipts: document number, sales order
 * number, state, item code, ship-to party and a creation-date range. Each value is stored through
 * a statically registered property, and the getters and setters go through that registration
 * instead of backing fields. Fetch passes the whole criteria object to a controller resolved from
 * the application service container, which returns the result list.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.WMS.Receipt.SaleRetDeliveryReceipt
{
    /// <summary>
    /// 销售退货交货单
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("销售退货交货单查询实体")]
    public class SaleRetDeliveryCriteria : Criteria
    {
        /// <summary>
		/// 单号
		/// </summary>
		[Label("单号")]
		public static readonly Property<string> NoProperty = P<SaleRetDeliveryCriteria>.Register(e => e.No);
        /// <summary>
        /// The getter and setter read and write the registered NoProperty, so the value lives in
        /// the entity's property store.
        /// </summary>
        public string No
        {
            get => GetProperty(NoProperty);
            set => SetProperty(NoProperty, value);
        }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> OrderNoProperty = P<SaleRetDeliveryCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get => GetProperty(OrderNoProperty);
            set => SetProperty(OrderNoProperty, value);
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<RetDeliveryState?> AsnStateProperty = P<SaleRetDeliveryCriteria>.Register(e => e.AsnState);
        /// <summary>
        /// Declared nullable, so the criteria can carry no state value at all, separate from any
        /// RetDeliveryState member.
        /// </summary>
        public RetDeliveryState? AsnState
        {
            get => GetProperty(AsnStateProperty);
            set => SetProperty(AsnStateProperty, value);
        }
        

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SaleRetDeliveryCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }
        

        /// <summary>
        /// 送达方
        /// </summary>
        [Label("送达方")]
        public static readonly Property<string> FinalCustomerCodeProperty = P<SaleRetDeliveryCriteria>.Register(e => e.FinalCustomerCode);
        public string FinalCustomerCode
        {
            get => GetProperty(FinalCustomerCodeProperty);
            set => SetProperty(FinalCustomerCodeProperty, value);
        }


        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<SaleRetDeliveryCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.Date });
        /// <summary>
        /// Its registration sets DateTimePart.Date in the property metadata, marking this range as
        /// holding dates without a time part.
        /// </summary>
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }
        

        /// <summary>
        /// Does no filtering itself; it resolves SaleRetDeliveryController on each call and hands
        /// this instance, with all its set properties, to GetSaleRetDelivery.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<SaleRetDeliveryController>().GetSaleRetDelivery(this);
        }
    }
}
