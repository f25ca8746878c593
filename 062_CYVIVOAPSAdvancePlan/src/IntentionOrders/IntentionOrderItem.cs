/*
 * Defines a child data entity for one process line of an intention order. Each CLR property reads
 * and writes its value through a static descriptor registered with P<IntentionOrderItem>. The
 * entity holds a strong reference to its parent order, along with codes, quantities, dates and a
 * nullable link to another item of the same type. Code is the display member.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// 意向制程单
    /// </summary>
    [Serializable]
    [DisplayMember(nameof(Code))]
    [Label("意向制程单")]
    [ChildEntity]
    public class IntentionOrderItem : DataEntity
    {
        /// <summary>意向订单ID</summary>
        [Label("意向订单")]
        public static readonly IRefIdProperty IntentionOrderIdProperty = P<IntentionOrderItem>.RegisterRefId<double>(e => e.IntentionOrderId, ReferenceType.Strong);

        /// <summary>
        /// 意向订单
        /// </summary>    
        [Label("意向订单")]
        public static readonly RefEntityProperty<IntentionOrder> IntentionOrderProperty = P<IntentionOrderItem>.RegisterRef(e => e.IntentionOrder, IntentionOrderIdProperty);

        /// <summary>
        /// The id is registered as a double with ReferenceType.Strong. The stored value comes back
        /// untyped, so the getter casts it to double.
        /// </summary>
        public double IntentionOrderId
        {
            get { return (double)GetRefId(IntentionOrderIdProperty); }
            set { SetRefId(IntentionOrderIdProperty, value); }
        }

        /// <summary>
        /// Resolves the parent through IntentionOrderProperty, which is registered over
        /// IntentionOrderIdProperty, so this entity and IntentionOrderId describe the same
        /// reference.
        /// </summary>
        public IntentionOrder IntentionOrder
        {
            get { return GetRefEntity(IntentionOrderProperty); }
            set { SetRefEntity(IntentionOrderProperty, value); }
        }
        /// <summary>
        /// 制单号码
        /// </summary>
        [Label("制程单号")]
        public static readonly Property<string> CodeProperty = P<IntentionOrderItem>.Register(e => e.Code);

        /// <summary>
        /// Code is the display member named in the class attributes, so it is the text shown for
        /// this item.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 制程编码
        /// </summary>        
        [Label("制程编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<IntentionOrderItem>.Register(e => e.ProcessTechCode);

        /// <summary>
        /// Identifies the process itself, separate from ProcessTechItemCode, which holds the code
        /// of the material for that process.
        /// </summary>
        public string ProcessTechCode
        {
            get { return GetProperty(ProcessTechCodeProperty); }
            set { SetProperty(ProcessTechCodeProperty, value); }
        }

        /// <summary>
        /// 制程名称
        /// </summary>        
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<IntentionOrderItem>.Register(e => e.ProcessTechName);

        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }

        /// <summary>
        /// 制程物料编码
        /// </summary>        
        [Label("制程物料编码")]
        public static readonly Property<string> ProcessTechItemCodeProperty = P<IntentionOrderItem>.Register(e => e.ProcessTechItemCode);

        public string ProcessTechItemCode
        {
            get { return GetProperty(ProcessTechItemCodeProperty); }
            set { SetProperty(ProcessTechItemCodeProperty, value); }
        }

        /// <summary>
        /// 制程物料名称
        /// </summary>        
        [Label("制程物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<IntentionOrderItem>.Register(e => e.ProcessTechItemName);

        public string ProcessTechItemName
        {
            get { return GetProperty(ProcessTechItemNameProperty); }
            set { SetProperty(ProcessTechItemNameProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>        
        [Label("数量")]
        public static readonly Property<decimal> AmountProperty = P<IntentionOrderItem>.Register(e => e.Amount);

        /// <summary>
        /// Total quantity of the line, kept apart from UnArrageQty below, which holds the part not
        /// yet arranged; both are decimals.
        /// </summary>
        public decimal Amount
        {
            get { return GetProperty(AmountProperty); }
            set { SetProperty(AmountProperty, value); }
        }

        /// <summary>
        /// 未排数量
        /// </summary>        
        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty = P<IntentionOrderItem>.Register(e => e.UnArrageQty);

        public decimal UnArrageQty
        {
            get { return GetProperty(UnArrageQtyProperty); }
            set { SetProperty(UnArrageQtyProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>        
        [Label("状态")]
        public static readonly Property<string> StateProperty = P<IntentionOrderItem>.Register(e => e.State);

        /// <summary>
        /// Stored as a plain string, unlike ProductRelation, which is a nullable enum.
        /// </summary>
        public string State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 齐料日期
        /// </summary>        
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<IntentionOrderItem>.Register(e => e.RawMaterialDate);

        /// <summary>
        /// Nullable, so it stays null until a material-ready date is set.
        /// </summary>
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// 建议开工日期
        /// </summary>        
        [Label("建议开工日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<IntentionOrderItem>.Register(e => e.SuggestStart);

        /// <summary>
        /// The start-not-after-end rule in this folder is an EntityRule&lt;IntentionOrder&gt;, so
        /// it does not check these item-level dates, and either date may be null.
        /// </summary>
        public DateTime? SuggestStart
        {
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }

        /// <summary>
        /// 建议结束时间
        /// </summary>        
        [Label("建议结束日期")]
        public static readonly Property<DateTime?> SuggestEndProperty =P<IntentionOrderItem>.Register(e => e.SuggestEnd);

        public DateTime? SuggestEnd
        {
            get { return GetProperty(SuggestEndProperty); }
            set { SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// 生产关系
        /// </summary>        
        [Label("生产关系")]
        public static readonly Property<Common.Schedulings.ProductRelation?> ProductRelationProperty = P<IntentionOrderItem>.Register(e => e.ProductRelation);

        /// <summary>
        /// Nullable enum from Common.Schedulings that is null when no relation is set.
        /// </summary>
        public Common.Schedulings.ProductRelation? ProductRelation
        {
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }
        /// <summary>下一个排程的工艺单</summary>
        [Label("下一个排程的工艺单")]
        public static readonly IRefIdProperty NextSchedulingOrderIdProperty =
            P<IntentionOrderItem>.RegisterRefId<double>(e => e.NextSchedulingOrderId, ReferenceType.Normal);

        /// <summary>下一个排程的工艺单</summary>
        public static readonly RefEntityProperty<IntentionOrderItem> NextSchedulingOrderProperty =
            P<IntentionOrderItem>.RegisterRef(e => e.NextSchedulingOrder, NextSchedulingOrderIdProperty);

        /// <summary>
        /// This reference is registered as ReferenceType.Normal rather than Strong, and it is
        /// nullable. For that reason it uses the nullable-id accessors and returns null when no
        /// next item is linked.
        /// </summary>
        public double? NextSchedulingOrderId
        {
            get { return (double?)GetRefNullableId(NextSchedulingOrderIdProperty); }
            set { SetRefNullableId(NextSchedulingOrderIdProperty, value); }
        }

        /// <summary>
        /// Points to another IntentionOrderItem, so following NextSchedulingOrder from item to item
        /// walks a chain of process lines.
        /// </summary>
        public IntentionOrderItem NextSchedulingOrder
        {
            get { return GetRefEntity(NextSchedulingOrderProperty); }
            set { SetRefEntity(NextSchedulingOrderProperty, value); }
        }
    }
}
