/*
 * Defines the production material return report: RetAsnReportConfig maps RetAsnReport onto a query
 * instead of a table, and RetAsnReportViewCriteria carries the filter fields a user fills in. The
 * query joins each ASN detail to its header, whose order type must be MRET, then to its serial
 * numbers and to the packing label with the same number. When the criteria object is fetched, the
 * work is handed to AsnController.GetAsnReport, which receives the whole criteria instance, so its
 * properties only take effect through that method.
 */
using CYVIVO.Common;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Equipments;
using CYVIVO.Inventory.Transactions;
using System;
using System.Collections;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Packages.ItemLabels;
using OrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.Receipt.RetReceipt
{
    /// <summary>
    /// 生产退料报表查询实体视图配置类
    /// </summary>
    class RetAsnReportConfig : EntityConfig<RetAsnReport>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // Local function handed to MapView as a delegate rather than a built query; it builds
            // the joined, projected query over AsnDetail, with the alias strings naming each
            // joined source used by the lambdas that follow.
            IQuery Querys()
            {
                // The MRET test is part of the BaseAsn join condition rather than a separate
                // Where. Id comes from the detail, so a detail with serials A and B gives two rows
                // sharing one Id and differing in SN and Pack_Label_Ex_Id; Distinct only removes
                // rows identical in every selected column.
                return DB.Query<AsnDetail>("bad")
              .Join<BaseAsn>("ba", (bad, ba) => bad.AsnId == ba.Id && ba.OrderType == OrderType.MRET)
              .Join<AsnSn>("sn", (bad, sn) => bad.Id == sn.AsnDetailId)
              .Join<AsnSn, PackingLabel>("ex", (sn, ex) => sn.SN == ex.No)
              .Select<BaseAsn, AsnSn, PackingLabel>((bad, ba, sn,ex) => new
              {
                  Id = bad.Id,
                  No = ba.No,
                  Order_Type = ba.OrderType,
                  Transaction_Id = ba.TransactionId,
                  Prepare_State = ba.PrepareState,
                  Work_Order_Id = ba.WorkOrderId,
                  Work_Order_No = ba.WorkOrder.No,
                  Warehouse_Name = ba.Warehouse.Name,
                  Enterprise_Name = ba.Enterprise.Name,
                  Create_Date = ba.CreateDate,
                  Reason = ba.Reason,
                  Remark = ba.Remark,
                  Asn_State = bad.AsnState,
                  Item_Id = bad.ItemId,
                  Item_Name = bad.Item.Name,
                  Item_Code = bad.Item.Code,
                  Item_Unit_Name = bad.Item.Unit.Name,
                  Item_Specification_Model = bad.Item.SpecificationModel,
                  Lot = bad.Lot,
                  To_Erp_Warehouse_Id = bad.ToErpWarehouseId,
                  Qualified_Qty = bad.QualifiedQty,
                  Un_Qualified_Qty = bad.UnQualifiedQty,
                  Grounding_Qty = bad.GroundingQty,
                  Un_Grounding_Qty = bad.UnGroundingQty,
                  Receive_Storage_Location_Id = bad.ReceiveStorageLocationId,
                  Grouding_Storage_Location_Id = bad.GroudingStorageLocationId,
                  Qua_Inspection_State = bad.QuaInspectionState,
                  Inspection_Result = bad.InspectionResult,
                  Item_Manager_Name = bad.Item.ItemManager.Name,
                  SN = sn.SN,
                  Pack_Label_Ex_Id = ex.Id
              }).Distinct().ToQuery();
            }
            // MapView takes the Querys function itself, not its result; MapAllProperties then maps
            // all RetAsnReport properties against that view.
            Meta.MapView(Querys).MapAllProperties();
        }
    }



    /// <summary>
    /// Query entity whose properties are the report's filter inputs; each follows the same Register
    /// plus GetProperty/SetProperty pattern, and results come from AsnController.GetAsnReport
    /// through Fetch.
    /// </summary>
    [Serializable, QueryEntity]
    [Label("生产退料报表查询条件")]
    public class RetAsnReportViewCriteria : Criteria
    {
        /// <summary>
        /// 生产退料报表查询条件构造函数
        /// </summary>
        public RetAsnReportViewCriteria()
        {
            // CreateRange is never null on a fresh instance: it starts as a WeekAgo range, and its
            // DateOnly part matches the DateOnly metadata on CreateRangeProperty.
            this.CreateRange = new DateRange { DateTimePart = DateTimePart.DateOnly, DateRangeType = DateRangeType.WeekAgo };
        }

        /// <summary>
        ///  获取单号
        /// </summary>
        /// <value>单据的编号</value>
        
        [Label("单号")]
        [MaxLength(80)]
        public static readonly Property<string> NoProperty = P<RetAsnReportViewCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<RetAsnReportViewCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<RetAsnReportViewCriteria>.Register(e => e.EnterpriseName);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<RetAsnReportViewCriteria>.Register(e => e.Lot);
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<RetAsnReportViewCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<RetAsnReportViewCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<RetAsnReportViewCriteria>.Register(p => p.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { this.SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ArrayList> StatesProperty = P<RetAsnReportViewCriteria>.Register(e => e.States);
        /// <summary>
        /// States is an untyped ArrayList, so it can hold several states for one filter; its
        /// element type is not enforced here.
        /// </summary>
        public ArrayList States
        {
            get { return GetProperty(StatesProperty); }
            set { this.SetProperty(StatesProperty, value); }
        }


        /// <summary>
        /// 单据小类Id引用属性
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<RetAsnReportViewCriteria>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Normal);

        /// <summary>
        /// 单据小类属性定义
        /// </summary>
        public double? TransactionId
        {
            // The reference id is registered as double and read back through GetRefNullableId with
            // a cast to double?, so null means no transaction chosen; the setter accepts null the
            // same way.
            get { return (double?)this.GetRefNullableId(TransactionIdProperty); }
            set { this.SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Registered against TransactionIdProperty, pairing the Transaction entity with that id
        /// property.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<RetAsnReportViewCriteria>.RegisterRef<Transaction>(e => e.Transaction, TransactionIdProperty);

        /// <summary>
        /// 单据小类参照
        /// </summary>

        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 获取或设置创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateRangeProperty = P<RetAsnReportViewCriteria>.Register(e => e.CreateRange,
            new PropertyMetadata<DateRange>() { DateTimePart = DateTimePart.DateOnly});
        public DateRange CreateRange
        {
            get { return GetProperty(CreateRangeProperty); }
            set { this.SetProperty(CreateRangeProperty, value); }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SNProperty = P<RetAsnReportViewCriteria>.Register(e => e.SN);
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }


        /// <summary>
        /// Fetch does no filtering itself: it resolves AsnController from the service container and
        /// passes this whole criteria object to GetAsnReport, returning that list directly.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AsnController>().GetAsnReport(this);
        }
    }
}
