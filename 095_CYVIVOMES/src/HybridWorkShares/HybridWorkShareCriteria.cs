/*
 * Holds the filters for searching overproduction share plans: production note number, work order,
 * item, batch number, optional approval and share states, and a creation-date range. The
 * constructor presets the date range. Fetch hands the whole criteria object to
 * HybridWorkShareController.GetHybridWorkShares, which produces the result list.
 */
using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.HybridWorkShares.Enum;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

// ReSharper disable InconsistentNaming
namespace CYVIVO.MES.HybridWorkShares
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Data;


    /// <summary>
    /// HybridWorkShare names this type in its ConditionQueryType attribute, which ties the entity
    /// to these filters.
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class HybridWorkShareCriteria : Criteria
    {
        
        public HybridWorkShareCriteria() {
        	// A new criteria object defaults to the recent three months, compared by date part
        	// only. Callers must replace CreateDate to search further back.
        	CreateDate = new DateRange()
            {
                DateTimePart = DateTimePart.Date,
                DateRangeType = DateRangeType.Recent3Month,
            };
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<HybridWorkShareCriteria>.Register( e => e.ProductionNoteNo);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<HybridWorkShareCriteria>.RegisterRefId(e => e.WorkOrderId);

        /// <summary>
        /// 工单号Id
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?) GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Core.WorkOrders.WorkOrder> WorkOrderProperty = P<HybridWorkShareCriteria>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单号
        /// </summary>
        public CYVIVO.Core.WorkOrders.WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 组件
        /// </summary>
        [Label("组件")]
        public static readonly IRefIdProperty ItemIdProperty = P<HybridWorkShareCriteria>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 组件Id
        /// </summary>
        public double? ItemId
        {
            // ItemId is double? here, while HybridWorkShare.ItemId is a non-nullable double, so
            // the criteria can hold no item at all.
            get { return (double?) GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<HybridWorkShareCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 组件
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<HybridWorkShareCriteria>.Register( e => e.BatchNo);

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<ApprovalState?> ApprovalStateProperty = P<HybridWorkShareCriteria>.Register( e => e.ApprovalState);

        /// <summary>
        /// 审核状态
        /// </summary>
        public ApprovalState? ApprovalState
        {
            // The nullable type lets the criteria leave the approval state unset, unlike the
            // entity's non-nullable ApprovalState. The same holds for WorkShareState below.
            get { return GetProperty(ApprovalStateProperty); }
            set { SetProperty(ApprovalStateProperty, value); }
        }

        /// <summary>
        /// 均摊状态
        /// </summary>
        [Label("均摊状态")]
        public static readonly Property<WorkShareState?> WorkShareStateProperty = P<HybridWorkShareCriteria>.Register( e => e.WorkShareState);

        /// <summary>
        /// 均摊状态
        /// </summary>
        public WorkShareState? WorkShareState
        {
            get { return GetProperty(WorkShareStateProperty); }
            set { SetProperty(WorkShareStateProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<HybridWorkShareCriteria>.Register( e => e.CreateDate);

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
            // Starts as the three-month range set in the constructor. Assigning another DateRange,
            // or null, replaces that default.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The query itself is delegated to HybridWorkShareController, which receives these
        /// criteria unchanged and returns the entity list.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<HybridWorkShareController>().GetHybridWorkShares(this);
        }


    }
}
