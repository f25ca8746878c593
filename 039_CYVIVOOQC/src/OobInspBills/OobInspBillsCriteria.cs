/*
 * Query criteria for listing outgoing inspection bills, where each registered property is one
 * filter field. Fetch hands the whole object, with its PagingInfo, to
 * OobInspBillController.GetOobBill and returns that call's EntityList. Item, inspector and
 * customer filters are each registered as a nullable double id plus a RefEntityProperty bound to
 * that id property, so the id and the entity describe one reference. Status, result and
 * merge-state filters are nullable so they can be left unselected. Only CreateDate is given a
 * starting value, in the constructor.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// 出货检验单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [ObjectModel.Label("出货检验查询实体")]
    [DisplayMember("No")]
    public class OobInspBillsCriteria : Criteria
    {
        public OobInspBillsCriteria()
        {
            // New criteria start with a month-type creation-date range at day precision instead of
            // an empty range. Assigning a different DateRange to CreateDate replaces these
            // settings.
            CreateDate = new DateRange
            {
                DateTimePart = DateTimePart.Day,
                DateRangeType = DateRangeType.Month
            };
        }


        /// <summary>
        /// 检验单号
        /// </summary>
        [ObjectModel.Label("检验单号")]
        public static readonly Property<string> NoProperty = P<OobInspBillsCriteria>.Register(e => e.No);
        /// <summary>
        /// 检验单号
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }


        /// <summary>
        /// 接受记录单号
        /// </summary>
        [ObjectModel.Label("报检单号")]
        public static readonly Property<string> ReceiveRecordNoProperty = P<OobInspBillsCriteria>.Register(_ => _.ReceiveRecordNo);
        /// <summary>
        /// 报检单号
        /// </summary>
        public string ReceiveRecordNo
        {
            get { return GetProperty(ReceiveRecordNoProperty); }
            set { SetProperty(ReceiveRecordNoProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [ObjectModel.Label("批次")]
        public static readonly Property<string> BatchNoProperty = P<OobInspBillsCriteria>.Register(e => e.BatchNo);
        /// <summary>
        /// 出货检验单对应接收记录批次
        /// </summary>
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 产品Id
        /// </summary>
        [ObjectModel.Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<OobInspBillsCriteria>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 出货检验单对应接收记录检验的物料的Id
        /// </summary>
        public double? ItemId
        {
            // GetRefNullableId yields null when no item is chosen, leaving the filter unset.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 出货检验单对应接收记录检验的物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OobInspBillsCriteria>
            .RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 出货检验单对应接收记录检验的物料
        /// </summary>
        public Item Item
        {
            // Read and written through ItemProperty, so it stays tied to ItemIdProperty.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 检验对应发货单号
        /// </summary>
        [ObjectModel.Label("出货单号")]
        public static readonly Property<string> ShippingNoProperty = P<OobInspBillsCriteria>.Register(_ => _.ShippingNo);

        /// <summary>
        /// 对应发货单号
        /// </summary>
        public string ShippingNo
        {
            get { return GetProperty(ShippingNoProperty); }
            set { SetProperty(ShippingNoProperty, value); }
        }

        /// <summary>
        /// 检验状态
        /// </summary>
        [ObjectModel.Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<OobInspBillsCriteria>.Register(_ => _.InspectionStatus);

        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [ObjectModel.Label("检验结果")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = P<OobInspBillsCriteria>.Register(_ => _.InspectionResult);

        /// <summary>
        /// 检验结果
        /// </summary>
        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        /// <summary>
        /// 检验员
        /// </summary>
        [ObjectModel.Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<OobInspBillsCriteria>.RegisterRefId<double>(e => e.InspectorId);
        /// <summary>
        /// 检验员
        /// </summary>
        public double? InspectorId
        {
            // Same nullable double id pattern as ItemId, used for the inspector.
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        /// <summary>
        /// 检验员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<OobInspBillsCriteria>
            .RegisterRef<Employee>(e => e.Inspector, InspectorIdProperty);

        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        /// <summary>
        /// 制单时间
        /// </summary>
        [ObjectModel.Label("制单时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<OobInspBillsCriteria>.Register(_ => _.CreateDate);
        /// <summary>
        /// 制单时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 接受记录发货日期
        /// </summary>
        [ObjectModel.Label("发货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<OobInspBillsCriteria>.Register(_ => _.DeliveryDate,
               new PropertyMetadata<DateTime?>
               {
                   DateTimePart = DateTimePart.Day
               });

        /// <summary>
        /// 接受记录发货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }
        /// <summary>
        /// 客户
        /// </summary>
        [ObjectModel.Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<OobInspBillsCriteria>.RegisterRefId<double>(e => e.CustomerId);

        /// <summary>
        /// 发货客户
        /// </summary>
        public double? CustomerId
        {
            // Customer filter, using the same id-plus-entity pairing as Item and Inspector.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 发货客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<OobInspBillsCriteria>
            .RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 发货客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 合单状态
        /// </summary>
        [ObjectModel.Label("合单状态")]
        public static readonly Property<MergeState?> MergeStateProperty = P<OobInspBillsCriteria>.Register(p => p.MergeState);
        /// <summary>
        /// 合单状态
        /// </summary>
        public MergeState? MergeState
        {
            get { return GetProperty(MergeStateProperty); }
            set { SetProperty(MergeStateProperty, value); }
        }
        /// <summary>
        /// 获取出货检验单
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller receives this whole criteria object, so every filter field reaches
            // the query in one call. PagingInfo from the base Criteria goes with it.
            return AppRuntime.Service.Resolve<OobInspBillController>().GetOobBill(this, PagingInfo);
        }
    }
}
