/*
 * Describes one row of the BOM detail view configured in PlanTaskDetailBom.Meta.cs, keyed by the
 * BOM row's string Id. Each property pairs a static Property registered through
 * P<PlanTaskDetailBomViewModel>.Register with an accessor that reads and writes through
 * GetProperty and SetProperty. The Label attribute supplies the display caption. Values come from
 * the joined item, BOM row, plan task detail, plan task and WIP resource.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Core;
using CYVIVO.APS.ProcessTechOrders;
using System.Linq.Expressions;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// BOM明细视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class PlanTaskDetailBomViewModel : Entity<string>
    {
        // 物料Id
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// Item id, code and name all come from the joined item row, so they agree with one
        /// another.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        //物料编号
        [Label("物料编号")]
        public static readonly Property<string> ItemCodeProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        //物料名称
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        // 制程单BOM明细ID
        [Label("制程单BOM明细ID")]
        public static readonly Property<double> ProcessTechOrderBomIdProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ProcessTechOrderBomId);
        /// <summary>
        /// Copied unchanged from the BOM row's ProcessTechOrderBomId.
        /// </summary>
        public double ProcessTechOrderBomId
        {
            get { return GetProperty(ProcessTechOrderBomIdProperty); }
            set { SetProperty(ProcessTechOrderBomIdProperty, value); }
        }

        // 需求数量
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.RequireQty);
        /// <summary>
        /// RequireQty, MatchingQty, LackQty and UnitQty are copied from the BOM row as stored. This
        /// view derives none of them from the others.
        /// </summary>
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        // 匹配数量
        [Label("匹配数量")]
        public static readonly Property<decimal> MatchingQtyProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.MatchingQty);
        public decimal MatchingQty
        {
            get { return GetProperty(MatchingQtyProperty); }
            set { SetProperty(MatchingQtyProperty, value); }
        }

        //匹配时间
        [Label("匹配时间")]
        public static readonly Property<DateTime?> MatchingDateProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.MatchingDate);
        /// <summary>
        /// Nullable, so a row with no matching time reads as null rather than as a default date.
        /// </summary>
        public DateTime? MatchingDate
        {
            get { return GetProperty(MatchingDateProperty); }
            set { SetProperty(MatchingDateProperty, value); }
        }

        // 欠料数量
        [Label("欠料数量")]
        public static readonly Property<decimal> LackQtyProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.LackQty);
        public decimal LackQty
        {
            get { return GetProperty(LackQtyProperty); }
            set { SetProperty(LackQtyProperty, value); }
        }

        // 单位耗用量
        [Label("单位耗用量")]
        public static readonly Property<decimal> UnitQtyProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.UnitQty);
        public decimal UnitQty
        {
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        /// 是否影响齐套
        /// </summary>
        [Label("是否影响齐套")]
        public new static readonly Property<bool> IsAffectKittingProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.IsAffectKitting);
        /// <summary>
        /// Declared with new, like IsCritical, PlanStartTime and PlanEndTime. If a member with this
        /// name is inherited, it is hidden only for callers holding a PlanTaskDetailBomViewModel
        /// reference; a base-typed reference reaches the inherited member instead.
        /// </summary>
        public new bool IsAffectKitting
        {
            get { return GetProperty(IsAffectKittingProperty); }
            set { SetProperty(IsAffectKittingProperty, value); }
        }

        /// <summary>
        /// 是否关键物料
        /// </summary>
        [Label("是否关键物料")]
        public new static readonly Property<bool> IsCriticalProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.IsCritical);
        /// <summary>
        /// Copied from the BOM row's IsCritical flag, just as IsAffectKitting comes from the same
        /// row.
        /// </summary>
        public new bool IsCritical
        {
            get { return GetProperty(IsCriticalProperty); }
            set { SetProperty(IsCriticalProperty, value); }
        }

        // 计划ID
        [Label("计划ID")]
        public static readonly Property<string> PlanIdProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.PlanId);
        /// <summary>
        /// String id of the plan task that owns this row's detail, reached from the BOM row through
        /// its plan task detail.
        /// </summary>
        public string PlanId
        {
            get { return GetProperty(PlanIdProperty); }
            set { SetProperty(PlanIdProperty, value); }
        }

        //计划明细ID
        [Label("计划明细ID")]
        public static readonly Property<string> PlanTaskDetailIdProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.PlanTaskDetailId);
        /// <summary>
        /// Copied from the BOM row's own PlanTaskDetailId, which is the same value used to join to
        /// the plan task detail.
        /// </summary>
        public string PlanTaskDetailId
        {
            get { return GetProperty(PlanTaskDetailIdProperty); }
            set { SetProperty(PlanTaskDetailIdProperty, value); }
        }

        // 制程工艺单ID
        [Label("制程工艺单ID")]
        public static readonly Property<double> ProcessTechOrderIdProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ProcessTechOrderId);
        /// <summary>
        /// A double, unlike the string plan ids. It holds the detail's ProcessTechTaskId, taken
        /// without any join to the order itself.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return GetProperty(ProcessTechOrderIdProperty); }
            set { SetProperty(ProcessTechOrderIdProperty, value); }
        }

        // 计划单号
        [Label("计划单号")]
        public static readonly Property<string> PlanNoProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.PlanNo);
        public string PlanNo
        {
            get { return GetProperty(PlanNoProperty); }
            set { SetProperty(PlanNoProperty, value); }
        }

        // 资源编号
        [Label("资源编号")]
        public static readonly Property<string> ResourceCodeProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ResourceCode);
        /// <summary>
        /// Resource code and name belong to the WIP resource assigned to the plan task, not to the
        /// detail or the BOM row.
        /// </summary>
        public string ResourceCode
        {
            get { return GetProperty(ResourceCodeProperty); }
            set { SetProperty(ResourceCodeProperty, value); }
        }

        // 资源名称
        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }
        }


        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public new static readonly Property<DateTime> PlanStartTimeProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.PlanStartTime);
        /// <summary>
        /// Non-nullable and filled from the plan task's StartTime. All BOM rows of one plan task
        /// therefore show the same start, and likewise the same end.
        /// </summary>
        public new DateTime PlanStartTime
        {
            get { return GetProperty(PlanStartTimeProperty); }
            set { SetProperty(PlanStartTimeProperty, value); }
        }


        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public new static readonly Property<DateTime> PlanEndTimeProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.PlanEndTime);
        public new DateTime PlanEndTime
        {
            get { return GetProperty(PlanEndTimeProperty); }
            set { SetProperty(PlanEndTimeProperty, value); }
        }


        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// ItemExtProp and ItemExtPropName are both copied from the BOM row, so they reflect that
        /// row, not the joined item record.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PlanTaskDetailBomViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
    }

}
