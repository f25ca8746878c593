/*
 * Defines the stored record of an overproduction share: its overproduction number and item, the
 * required, fed, returned and cumulative fed quantities, its share and approval states, an
 * optional approver with approval time, and a lazily read list of share details. Every value sits
 * behind a static descriptor registered through P<HybridWorkShare>. The accessors only read and
 * write through those descriptors. ItemCode, ItemName and UnitName are read-only values reached
 * through the Item reference. The config class maps all registered properties onto the WORK_SHARE
 * table.
 */
using System;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Fixtures;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.HybridWorkShares.Enum;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment;

// ReSharper disable InconsistentNaming
namespace CYVIVO.MES.HybridWorkShares
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Data;

    /// <summary>
    /// 簇绒套产均摊
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(HybridWorkShareCriteria))]
    [Label("簇绒套产均摊")]
    public class HybridWorkShare: DataEntity
    {
        /// <summary>
        /// 套产编号
        /// </summary>
        [Label("套产编号")]
        public static readonly Property<string> OverProductionNoProperty = P<HybridWorkShare>.Register(e => e.OverProductionNo);

        /// <summary>
        /// 套产编号
        /// </summary>
        public string OverProductionNo
        {
            // There is no backing field. The value is read from and written to the entity's
            // property store under OverProductionNoProperty. Every property in this class follows
            // this pattern, so a new property needs both a static registration and an accessor
            // pair.
            get	{ return GetProperty(OverProductionNoProperty); }
            set { SetProperty(OverProductionNoProperty, value); }
        }

        /// <summary>
        /// 组件
        /// </summary>
        [Label("组件")]
        public static readonly IRefIdProperty ItemIdProperty = P<HybridWorkShare>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 组件Id
        /// </summary>
        public  double ItemId
        {
            // The stored reference id is cast to a non-nullable double. ApproverId below instead
            // uses GetRefNullableId with double?, so an unset approver stays null.
            get { return (double) GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Registers the Item reference on top of ItemIdProperty, so the entity and its id describe
        /// one link. ItemCode, ItemName and UnitName at the end of the class read through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<HybridWorkShare>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 组件
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get	{ return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<HybridWorkShare>.Register(e => e.RequireQty);

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal RequireQty
        {
            get	{ return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> BatchNoProperty = P<HybridWorkShare>.Register(e => e.BatchNo);

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            // AuditWorkShare rejects the whole selection if any share has a null or empty BatchNo.
            // CreateWorkFeedSO takes the appointed lot from each detail's BatchNo, not from this
            // value.
            get	{ return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        /// <summary>
        /// 投料总量
        /// </summary>
        [Label("投料总量")]
        public static readonly Property<decimal> FeedQtyProperty = P<HybridWorkShare>.Register(e => e.FeedQty);

        /// <summary>
        /// 投料总量
        /// </summary>
        public decimal FeedQty
        {
            get	{ return GetProperty(FeedQtyProperty); }
            set { SetProperty(FeedQtyProperty, value); }
        }

        /// <summary>
        /// 退料数量
        /// </summary>
        [Label("退料数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<HybridWorkShare>.Register(e => e.ReturnQty);

        /// <summary>
        /// 退料数量
        /// </summary>
        public decimal ReturnQty
        {
            // ReturnQty only gates AuditWorkShare: one share at zero or below stops the audit for
            // all selected shares, and the value never enters the share computation.
            get	{ return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// 累计投料数量
        /// </summary>
        [Label("累计投料数量")]
        public static readonly Property<decimal> TotalFeedQtyProperty = P<HybridWorkShare>.Register(e => e.TotalFeedQty);

        /// <summary>
        /// 累计投料数量
        /// </summary>
        public decimal TotalFeedQty
        {
            // This is the base of the split. AuditWorkShare sets each detail's ShareQty to
            // TotalFeedQty times RequireQtyPer and compares the sum against it. For example, 200
            // with ratios 0.5 and 0.5 gives 100 and 100, which sum to 200. FeedQty is not read
            // there.
            get	{ return GetProperty(TotalFeedQtyProperty); }
            set { SetProperty(TotalFeedQtyProperty, value); }
        }

        /// <summary>
        /// 均摊状态
        /// </summary>
        [Label("均摊状态")]
        public static readonly Property<WorkShareState> WorkShareStateProperty = P<HybridWorkShare>.Register(e => e.WorkShareState);

        /// <summary>
        /// 均摊状态
        /// </summary>
        public WorkShareState WorkShareState
        {
            get	{ return GetProperty(WorkShareStateProperty); }
            set { SetProperty(WorkShareStateProperty, value); }
        }

        /// <summary>
        /// 审核状态
        /// </summary>
        [Label("审核状态")]
        public static readonly Property<ApprovalState> ApprovalStateProperty = P<HybridWorkShare>.Register(e => e.ApprovalState);

        /// <summary>
        /// 审核状态
        /// </summary>
        public ApprovalState ApprovalState
        {
            // AuditWorkShare sets Finish when the shares sum to TotalFeedQty. CancelAuditWorkShare
            // returns any share not in Close to PendingReview. CreateWorkFeedSO accepts only
            // Finish and then sets Close, after which cancelling is refused.
            get	{ return GetProperty(ApprovalStateProperty); }
            set { SetProperty(ApprovalStateProperty, value); }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        [Label("审核人")]
        public static readonly IRefIdProperty ApproverIdProperty = P<HybridWorkShare>.RegisterRefId(e => e.ApproverId);

        /// <summary>
        /// 审核人Id
        /// </summary>
        public double? ApproverId
        {
            get { return (double?) GetRefNullableId(ApproverIdProperty); }
            set { SetRefNullableId(ApproverIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Resources.Employees.Employee> ApproverProperty = P<HybridWorkShare>.RegisterRef(e => e.Approver, ApproverIdProperty);
        /// <summary>
        /// 审核人
        /// </summary>
        public CYVIVO.Resources.Employees.Employee Approver
        {
            get	{ return GetRefEntity(ApproverProperty); }
			set { SetRefEntity(ApproverProperty, value); }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [Label("审核时间")]
        public static readonly Property<DateTime?> ApprovalTimeProperty = P<HybridWorkShare>.Register(e => e.ApprovalTime);

        /// <summary>
        /// 审核时间
        /// </summary>
        public DateTime? ApprovalTime
        {
            get	{ return GetProperty(ApprovalTimeProperty); }
            set { SetProperty(ApprovalTimeProperty, value); }
        }

        /// <summary>
        /// 簇绒套产均摊明细
        /// </summary>
        [Label("簇绒套产均摊明细")]
        public static readonly ListProperty<EntityList<WorkShareDetail>> WorkShareDetailListProperty = P<HybridWorkShare>.RegisterList(e => e.WorkShareDetailList);

        /// <summary>
        /// 簇绒套产均摊明细
        /// </summary>
        public EntityList<WorkShareDetail> WorkShareDetailList
        {
            // The list is obtained through GetLazyList, not loaded with the parent. AuditWorkShare
            // walks it per share to write ShareQty, and CreateWorkFeedSO walks it to read
            // ShareQty, BatchNo and the work order.
            get { return GetLazyList(WorkShareDetailListProperty); }
        }

        /// <summary>
        /// This getter-only value is defined by the path Item.Code. The controller fetches shares
        /// with LoadWithViewProperty so that view values like this are filled along with the
        /// entity.
        /// </summary>
        [Label("组件编码")]
        public static readonly Property<string> ItemCodeProperty = P<HybridWorkShare>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("组件名称")]
        public static readonly Property<string> ItemNameProperty = P<HybridWorkShare>.RegisterView(e => e.ItemName, p => p.Item.Name);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Follows Item and then the item's Unit to reach the unit name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<HybridWorkShare>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);

        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }
    }

    /// <summary>
    /// 簇绒套产均摊configuration
    /// </summary>
	internal class HybridWorkShareConfig : EntityConfig<HybridWorkShare>
	{
		/// <summary>
		/// Binds the entity to WORK_SHARE and maps every registered property in one call, so a new
		/// property is picked up without editing this method. Phantoms are then enabled on the same
		/// metadata.
		/// </summary>
		protected override void ConfigMeta()
		{
			this.Meta
				.MapTable("WORK_SHARE")
				.MapAllProperties();
			this.Meta.EnablePhantoms();
		}
	}
}
