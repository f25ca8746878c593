/*
 * Query entity for the item code conversion history list. Each filter is a managed property
 * registered once as a static field and read or written through GetProperty/SetProperty. Each item
 * reference is a pair: a nullable double id property and an entity property registered against it.
 * Fetch passes the whole criteria to ItemChangeHistoryController.GetPager. That method reads the
 * id, order number, date range and creator fields and ignores any that are empty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

using CYVIVO.WMS.Enums;

namespace CYVIVO.WMS.Receipt.OtherReceipt
{
    /// <summary>
    /// 物料代码转换记录查询实体。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("物料代码转换记录查询实体")]
    public class ItemChangeHistoryCriteria : Criteria
    {
        /// <summary>
        /// 初始化<see cref="ItemChangeHistoryCriteria"/>的新实例。
        /// </summary>
        public ItemChangeHistoryCriteria()
        {
            // CreateDate is never null on a fresh instance. GetPager depends on this because it
            // reads CreateDate.BeginValue and EndValue without a null check. Setting CreateDate to
            // null would make that query throw.
            this.CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.Month
            };
        }

        /// <summary>
        /// 转出单号
        /// </summary>
        [Label("转出单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ItemChangeHistoryCriteria>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// 转出单号
        /// </summary>
        public string ShippingOrderNo
        {
            // GetPager compares this with ShippingOrder.No only when it is non-empty, and the
            // match is exact.
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// 转入单号
        /// </summary>
        [Label("转入单号")]
        public static readonly Property<string> AsnNoProperty = P<ItemChangeHistoryCriteria>.Register(e => e.AsnNo);
        /// <summary>
        /// 转入单号
        /// </summary>
        public string AsnNo
        {
            // Used like ShippingOrderNo, but matched exactly against the record's Asn.No.
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }
        /// <summary>
        /// 转出物料标识
        /// </summary>
        [Label("转出物料")]
        public static readonly IRefIdProperty OutItemIdProperty = P<ItemChangeHistoryCriteria>.RegisterRefId<double>(e => e.OutItemId, ReferenceType.Independent);
        /// <summary>
        /// 转出物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> OutItemProperty = P<ItemChangeHistoryCriteria>.RegisterRef(e => e.OutItem, OutItemIdProperty);
        /// <summary>
        /// 转出物料标识
        /// </summary>
        public double? OutItemId
        {
            // The stored reference id comes back untyped and is cast to double? to match the
            // double registration. Null means GetPager adds no OutItemId filter.
            get { return (double?)GetRefNullableId(OutItemIdProperty); }
            set { SetRefNullableId(OutItemIdProperty, value); }
        }
        /// <summary>
        /// 转出物料实体
        /// </summary>
        public CYVIVO.Items.Item OutItem
        {
            // GetPager filters on OutItemId only and never reads this entity, so a query is driven
            // by the id.
            get { return GetRefEntity(OutItemProperty); }
            set { SetRefEntity(OutItemProperty, value); }
        }

        /// <summary>
        /// 转入物料标识
        /// </summary>
        [Label("转入物料")]
        public static readonly IRefIdProperty InItemIdProperty = P<ItemChangeHistoryCriteria>.RegisterRefId<double>(e => e.InItemId, ReferenceType.Independent);
        /// <summary>
        /// 转入物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> InItemProperty = P<ItemChangeHistoryCriteria>.RegisterRef(e => e.InItem, InItemIdProperty);
        /// <summary>
        /// 转入物料标识
        /// </summary>
        public double? InItemId
        {
            // Same pattern as OutItemId. The value is compared with the record's InItemId only
            // when HasValue is true.
            get { return (double?)GetRefNullableId(InItemIdProperty); }
            set { SetRefNullableId(InItemIdProperty, value); }
        }
        /// <summary>
        /// 转入物料实体
        /// </summary>
        public CYVIVO.Items.Item InItem
        {
            get { return GetRefEntity(InItemProperty); }
            set { SetRefEntity(InItemProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ItemChangeHistoryCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // Only BeginValue and EndValue are read by GetPager, and each is used as an inclusive
            // bound when present.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<double?> CreateByProperty = P<ItemChangeHistoryCriteria>.Register(e => e.CreateBy);
        /// <summary>
        /// 创建人
        /// </summary>
        public double? CreateBy
        {
            // A null value leaves records from every creator in the result. Otherwise only records
            // whose CreateBy equals this value are kept.
            get { return GetProperty(CreateByProperty); }
            set { SetProperty(CreateByProperty, value); }
        }

        /// <summary>
        /// 使用覆写方法来获取实体
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // Resolves the controller from AppRuntime.Service on each call and passes this
            // instance. Paging comes from PagingInfo and ordering from OrderInfoList.
            return AppRuntime.Service.Resolve<ItemChangeHistoryController>().GetPager(this);
        }
    }
}
