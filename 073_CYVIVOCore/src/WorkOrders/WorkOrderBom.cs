/*
 * Stores the materials a work order consumes, one persisted row per material in table WO_BOM. Each
 * row holds a parent reference to its WorkOrder and a normal reference to an Item. Read-only view
 * properties reach through that Item reference for the code, name, specification and item-group
 * code, so those values are not typed in separately. The quantity and ERP fields are plain stored
 * values: nothing in this class derives one from another or checks them against each other.
 * WorkOrderBomConfig maps every registered property to columns of the table and enables phantoms.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.WorkOrders
{
    /// <summary>
    /// 工单BOM（表 WO_BOM）：工单的用料明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单BOM")]
    public class WorkOrderBom : DataEntity
    {
        #region 工单、物料

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderBom>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// The id is registered with ReferenceType.Parent, which ties each BOM row to its owning
        /// work order; ItemId below uses ReferenceType.Normal instead.
        /// </summary>
        public double WorkOrderId
        {
            // GetRefId's result is unboxed straight to double, so this getter expects an id to be
            // present; the nullable SupplierId on Customer reads through GetRefNullableId instead.
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef binds this navigation property to WorkOrderIdProperty, so the id and the
        /// loaded WorkOrder are two views of one reference rather than two independent fields.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderBom>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WorkOrderBom>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// A plain reference to the material; the view properties below resolve through it, so they
        /// depend on this id pointing at an existing Item.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Navigation for ItemIdProperty; ItemCode, ItemName, SpecificationModel and
        /// ItemGroupCodeView are all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<WorkOrderBom>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WorkOrderBom>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// The value comes from Item.Code through RegisterView. Unlike SpecificationModel and
        /// ItemGroupCodeView, this property also exposes a setter.
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderBom>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<WorkOrderBom>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Get-only, so the specification can only come from the Item's SpecificationModel through
        /// the view.
        /// </summary>
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// 物料组编码
        /// </summary>
        [Label("物料组编码")]
        public static readonly Property<string> ItemGroupCodeViewProperty = P<WorkOrderBom>.RegisterView(e => e.ItemGroupCodeView, p => p.Item.ItemGroup.Code);
        /// <summary>
        /// Follows two references, Item and then its ItemGroup, to reach the group code.
        /// </summary>
        public string ItemGroupCodeView
        {
            get { return this.GetProperty(ItemGroupCodeViewProperty); }
        }

        /// <summary>
        /// 组件
        /// </summary>
        [Label("组件")]
        public static readonly Property<double?> ComponentIdProperty = P<WorkOrderBom>.Register(e => e.ComponentId);
        /// <summary>
        /// A nullable double rather than a registered reference, so no navigation property loads a
        /// component entity from this id; null means no component is set.
        /// </summary>
        public double? ComponentId
        {
            get { return this.GetProperty(ComponentIdProperty); }
            set { this.SetProperty(ComponentIdProperty, value); }
        }

        /// <summary>
        /// 替代料组
        /// </summary>
        [Label("替代料组")]
        public static readonly Property<string> ReplacementItemGroupProperty = P<WorkOrderBom>.Register(e => e.ReplacementItemGroup);
        /// <summary>
        /// Free text rather than a reference; nothing here checks it against other rows that share
        /// the same group.
        /// </summary>
        public string ReplacementItemGroup
        {
            get { return this.GetProperty(ReplacementItemGroupProperty); }
            set { this.SetProperty(ReplacementItemGroupProperty, value); }
        }

        /// <summary>
        /// 倒冲料
        /// </summary>
        [Label("倒冲料")]
        public static readonly Property<bool> IsRecoilItemProperty = P<WorkOrderBom>.Register(e => e.IsRecoilItem);
        /// <summary>
        /// A non-nullable bool, so an unset row reads as false, meaning not a backflush item.
        /// </summary>
        public bool IsRecoilItem
        {
            get { return this.GetProperty(IsRecoilItemProperty); }
            set { this.SetProperty(IsRecoilItemProperty, value); }
        }
        #endregion

        #region 数量

        /// <summary>
        /// 单位用量
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> SingleQtyProperty = P<WorkOrderBom>.Register(e => e.SingleQty);
        /// <summary>
        /// Non-nullable, so an unset unit usage reads as 0. The numerator, denominator and loss
        /// rate are nullable, which keeps "not given" apart from zero.
        /// </summary>
        public decimal SingleQty
        {
            get { return this.GetProperty(SingleQtyProperty); }
            set { this.SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<WorkOrderBom>.Register(e => e.RequireQty);
        /// <summary>
        /// Stored as given; this class does not compute it from SingleQty, LossRate or the
        /// numerator and denominator.
        /// </summary>
        public decimal RequireQty
        {
            get { return this.GetProperty(RequireQtyProperty); }
            set { this.SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// 用量分子
        /// </summary>
        [Label("用量分子")]
        public static readonly Property<decimal?> FNumeratorProperty = P<WorkOrderBom>.Register(e => e.FNumerator);
        /// <summary>
        /// Nullable, and stored independently of FDenominator; no ratio is formed in this class.
        /// </summary>
        public decimal? FNumerator
        {
            get { return this.GetProperty(FNumeratorProperty); }
            set { this.SetProperty(FNumeratorProperty, value); }
        }

        /// <summary>
        /// 用量分母
        /// </summary>
        [Label("用量分母")]
        public static readonly Property<decimal?> FDenominatorProperty = P<WorkOrderBom>.Register(e => e.FDenominator);
        /// <summary>
        /// Nullable. No division happens here, so a zero or missing denominator is simply stored.
        /// </summary>
        public decimal? FDenominator
        {
            get { return this.GetProperty(FDenominatorProperty); }
            set { this.SetProperty(FDenominatorProperty, value); }
        }

        /// <summary>
        /// 损耗率
        /// </summary>
        [Label("损耗率")]
        public static readonly Property<decimal?> LossRateProperty = P<WorkOrderBom>.Register(e => e.LossRate);
        /// <summary>
        /// Nullable: null means no rate was recorded, which is different from a rate of 0.
        /// </summary>
        public decimal? LossRate
        {
            get { return this.GetProperty(LossRateProperty); }
            set { this.SetProperty(LossRateProperty, value); }
        }

        /// <summary>
        /// 首发数量
        /// </summary>
        [Label("首发数量")]
        public static readonly Property<decimal> FirstIssuanceQtyProperty = P<WorkOrderBom>.Register(e => e.FirstIssuanceQty);
        /// <summary>
        /// Non-nullable decimal that reads as 0 until it is set.
        /// </summary>
        public decimal FirstIssuanceQty
        {
            get { return this.GetProperty(FirstIssuanceQtyProperty); }
            set { this.SetProperty(FirstIssuanceQtyProperty, value); }
        }

        /// <summary>
        /// 已扣数量
        /// </summary>
        [Label("已扣数量")]
        public static readonly Property<decimal?> DeductedQtyProperty = P<WorkOrderBom>.Register(e => e.DeductedQty);
        /// <summary>
        /// Nullable, unlike FirstIssuanceQty and PreparingMaterialQty, so "nothing deducted yet"
        /// can be null rather than 0.
        /// </summary>
        public decimal? DeductedQty
        {
            get { return this.GetProperty(DeductedQtyProperty); }
            set { this.SetProperty(DeductedQtyProperty, value); }
        }

        /// <summary>
        /// 备料数量
        /// </summary>
        [Label("备料数量")]
        public static readonly Property<decimal> PreparingMaterialQtyProperty = P<WorkOrderBom>.Register(e => e.PreparingMaterialQty);
        /// <summary>
        /// Non-nullable decimal that reads as 0 until it is set.
        /// </summary>
        public decimal PreparingMaterialQty
        {
            get { return this.GetProperty(PreparingMaterialQtyProperty); }
            set { this.SetProperty(PreparingMaterialQtyProperty, value); }
        }
        #endregion

        #region ERP

        /// <summary>
        /// ERP主键
        /// </summary>
        [Label("ERP主键")]
        public static readonly Property<string> ErpKeyProperty = P<WorkOrderBom>.Register(e => e.ErpKey);
        /// <summary>
        /// The row's key in the external ERP, stored as a string.
        /// </summary>
        public string ErpKey
        {
            get { return this.GetProperty(ErpKeyProperty); }
            set { this.SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReserveNoProperty = P<WorkOrderBom>.Register(e => e.ReserveNo);
        /// <summary>
        /// Both the reservation number and its line number are strings, so they are compared as
        /// text and not as numbers.
        /// </summary>
        public string ReserveNo
        {
            get { return this.GetProperty(ReserveNoProperty); }
            set { this.SetProperty(ReserveNoProperty, value); }
        }

        /// <summary>
        /// 预留行号
        /// </summary>
        [Label("预留行号")]
        public static readonly Property<string> ReserveLineNoProperty = P<WorkOrderBom>.Register(e => e.ReserveLineNo);
        public string ReserveLineNo
        {
            get { return this.GetProperty(ReserveLineNoProperty); }
            set { this.SetProperty(ReserveLineNoProperty, value); }
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        [Label("是否删除")]
        public static readonly Property<bool> IsDeleteProperty = P<WorkOrderBom>.Register(e => e.IsDelete);
        /// <summary>
        /// A stored flag only: setting it does not remove the row, and this class applies no filter
        /// on it.
        /// </summary>
        public bool IsDelete
        {
            get { return this.GetProperty(IsDeleteProperty); }
            set { this.SetProperty(IsDeleteProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// 工单BOM表映射
    /// </summary>
    internal class WorkOrderBomConfig : EntityConfig<WorkOrderBom>
    {
        /// <summary>
        /// Runs when the framework builds the entity metadata, and binds WorkOrderBom to its table.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to the WO_BOM table, so adding a new
            // Register call also adds a mapped column.
            Meta.MapTable("WO_BOM").MapAllProperties();
            // Turns on the framework's phantom support for this entity.
            Meta.EnablePhantoms();
        }
    }
}
