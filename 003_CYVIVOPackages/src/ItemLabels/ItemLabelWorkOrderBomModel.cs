/*
 * Holds one work-order BOM line for item labels: the item's identity, its work order, several
 * quantities, yes/no item flags, a remark, and material and batch codes. Each value lives in a
 * static managed property registered through P<ItemLabelWorkOrderBomModel>. The CLR properties
 * only forward to GetProperty/SetProperty or to the reference-id and reference-entity accessors,
 * so they hold no state of their own. The class has no logic of its own: whatever fills it sets
 * each field independently, and nothing here keeps the quantities consistent with one another.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 功能描述： 工单BOM模型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ItemLabelWorkOrderBomModel : ViewModel
    {
        /// <summary>
        /// Plain string with no format or presence check, so null or an empty code is accepted as
        /// is.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Raw id of the work order, read back by casting whatever GetRefId returns to double;
        /// WorkOrderProperty below is registered against this id property, so the id and the entity
        /// are two views of the same link.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ItemLabelWorkOrderBomModel>.RegisterRefId(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered with WorkOrderIdProperty as its id, so reading or setting this reference goes
        /// through the same link as WorkOrderId rather than a separate value; both carry the same
        /// label.
        /// </summary>
        [Label("工单")]
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ItemLabelWorkOrderBomModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Non-nullable, unlike DeductedQty, so this field cannot express an unknown quantity.
        /// </summary>
        [Label("需求量")]
        public static readonly Property<decimal> RequireQtyProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.RequireQty);
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { this.SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// Per-unit quota as one value; FNumerator and FDenominator further down are labelled as
        /// this quota's numerator and denominator, but nothing derives one from the others, so
        /// callers keep them in agreement themselves (for example 1 and 3 beside a SingleQty of
        /// about 0.3333).
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.SingleQty);
        public decimal SingleQty
        {
            get { return GetProperty(SingleQtyProperty); }
            set { this.SetProperty(SingleQtyProperty, value); }
        }

        [Label("是否反冲物料")]
        public static readonly Property<bool> IsRecoilItemProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.IsRecoilItem);
        public bool IsRecoilItem
        {
            get { return GetProperty(IsRecoilItemProperty); }
            set { this.SetProperty(IsRecoilItemProperty, value); }
        }

        [Label("是否虚拟物料")]
        public static readonly Property<bool> IsVritualItemProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.IsVritualItem);
        public bool IsVritualItem
        {
            get { return GetProperty(IsVritualItemProperty); }
            set { this.SetProperty(IsVritualItemProperty, value); }
        }

        [Label("是否按单标识")]
        public static readonly Property<bool> IsByBillProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.IsByBill);
        public bool IsByBill
        {
            get { return GetProperty(IsByBillProperty); }
            set { this.SetProperty(IsByBillProperty, value); }
        }

        /// <summary>
        /// Nullable, so unlike the plain bool flags above it has three states: true, false, and
        /// null for not set.
        /// </summary>
        [Label("工序拉动完成")]
        public static readonly Property<bool?> ProcessPulledProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.ProcessPulled);
        public bool? ProcessPulled
        {
            get { return GetProperty(ProcessPulledProperty); }
            set { this.SetProperty(ProcessPulledProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Nullable, so null is distinct from a recorded 0; FirstIssuanceQty below is non-nullable
        /// and has no such state.
        /// </summary>
        [Label("已倒冲数量")]
        public static readonly Property<decimal?> DeductedQtyProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.DeductedQty);
        public decimal? DeductedQty
        {
            get { return GetProperty(DeductedQtyProperty); }
            set { this.SetProperty(DeductedQtyProperty, value); }
        }

        [Label("上线前已发数量")]
        public static readonly Property<decimal> FirstIssuanceQtyProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.FirstIssuanceQty);
        public decimal FirstIssuanceQty
        {
            get { return GetProperty(FirstIssuanceQtyProperty); }
            set { this.SetProperty(FirstIssuanceQtyProperty, value); }
        }

        [Label("单机定额分子")]
        public static readonly Property<decimal?> FNumeratorProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.FNumerator);
        public decimal? FNumerator
        {
            get { return GetProperty(FNumeratorProperty); }
            set { this.SetProperty(FNumeratorProperty, value); }
        }

        /// <summary>
        /// Nothing here rejects null or 0 for the denominator, so any code dividing FNumerator by
        /// it must check both first.
        /// </summary>
        [Label("单机定额分母")]
        public static readonly Property<decimal?> FDenominatorProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.FDenominator);
        public decimal? FDenominator
        {
            get { return GetProperty(FDenominatorProperty); }
            set { this.SetProperty(FDenominatorProperty, value); }
        }

        [Label("主料编码")]
        public static readonly Property<string> MainMaterialCodeProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.MainMaterialCode);
        public string MainMaterialCode
        {
            get { return GetProperty(MainMaterialCodeProperty); }
            set { SetProperty(MainMaterialCodeProperty, value); }
        }

        /// <summary>
        /// Free-text batch code; null or empty is accepted.
        /// </summary>
        [Label("指定领料批次")]
        public static readonly Property<string> SpecifiedBatchProperty = P<ItemLabelWorkOrderBomModel>.Register(e => e.SpecifiedBatch);
        public string SpecifiedBatch
        {
            get { return GetProperty(SpecifiedBatchProperty); }
            set { SetProperty(SpecifiedBatchProperty, value); }
        }
    }
}
