/*
 * Describes one line of a material stock plan. It has a required link to its parent
 * MaterialStockPlan, an optional link to a ProductionNote and a required WorkOrder, and stores
 * plan, requirement, stocked, issued and awaiting-issue quantities together with component, lot
 * and state. Four read-only view properties, registered with RegisterView over reference paths,
 * expose the plan's process code and the work order's product code, product name and unit; they
 * have getters only. MaterialStockPlanDetailConfig maps every property to the STOCK_PLAN_DTL table
 * and enables phantoms. The quantities are independent stored decimals, and nothing in this class
 * derives one from another.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.WorkOrders;
using System;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.MaterialStocks
{
    /// <summary>
    /// 备料计划明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(LineNo))]
    [Label("备料计划明细")]
    public class MaterialStockPlanDetail : DataEntity
    {
        #region 预定义属性

        #region LineNo

        /// <summary>
        /// LineNo 的属性信息。
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<MaterialStockPlanDetail>.Register(e => e.LineNo);

        /// <summary>
        /// 获取/设置 LineNo。
        /// </summary>
        public string LineNo
        {
            // LineNo is the DisplayMember, so this text is what represents a detail wherever it is
            // shown as a reference; it is a string, so line numbers sort as text.
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        #endregion LineNo

        #region MaterialStockPlanId

        /// <summary>
        /// MaterialStockPlanIdProperty 的属性信息。
        /// </summary>
        [Label("备料计划")]
        public static readonly IRefIdProperty MaterialStockPlanIdProperty = P<MaterialStockPlanDetail>.RegisterRefId(e => e.MaterialStockPlanId, ReferenceType.Required);

        /// <summary>
        /// 获取/设置 MaterialStockPlanIdProperty。
        /// </summary>
        public double MaterialStockPlanId
        {
            // Registered with ReferenceType.Required and read as non-nullable double, so every
            // detail belongs to exactly one plan and cannot express "no plan".
            get { return (double)this.GetRefId(MaterialStockPlanIdProperty); }
            set { this.SetRefId(MaterialStockPlanIdProperty, value); }
        }

        /// <summary>
        /// MaterialStockPlan 的属性信息。
        /// </summary>
        public static readonly RefEntityProperty<MaterialStockPlan> MaterialStockPlanProperty = P<MaterialStockPlanDetail>.RegisterRef(e => e.MaterialStockPlan, MaterialStockPlanIdProperty);
        /// <summary>
        /// 获取/设置 MaterialStockPlanProperty。
        /// </summary>
        public MaterialStockPlan MaterialStockPlan
        {
            // Shares MaterialStockPlanIdProperty through RegisterRef, so assigning a plan entity
            // also sets the id above, and the reverse.
            get { return this.GetRefEntity(MaterialStockPlanProperty); }
            set { this.SetRefEntity(MaterialStockPlanProperty, value); }
        }

        #endregion MaterialStockPlanId

        #region ProductionNoteId

        /// <summary>
        /// ProductionNoteIdProperty 的属性信息。
        /// </summary>
        [Label("通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<MaterialStockPlanDetail>.RegisterRefId(e => e.ProductionNoteId);

        /// <summary>
        /// 获取/设置 ProductionNoteIdProperty。
        /// </summary>
        public double? ProductionNoteId
        {
            // The production note link is optional; the cast to double? lets a null id come back
            // as null rather than fail.
            get { return (double?)this.GetRefId(ProductionNoteIdProperty); }
            set { this.SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// ProductionNote 的属性信息。
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<MaterialStockPlanDetail>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 获取/设置 ProductionNoteProperty。
        /// </summary>
        public ProductionNote ProductionNote
        {
            // Resolves the note through ProductionNoteIdProperty, so this entity and
            // ProductionNoteId always refer to the same note.
            get { return this.GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }

        #endregion ProductionNoteId

        #region ContractNo

        /// <summary>
        /// ContractNo 的属性信息。
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<MaterialStockPlanDetail>.Register(e => e.ContractNo);

        /// <summary>
        /// 获取/设置 ContractNo。
        /// </summary>
        public string ContractNo
        {
            // ContractNo is stored as plain text, not as a reference, so no contract entity is
            // looked up or checked.
            get { return this.GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }

        #endregion ContractNo

        #region WorkOrderId

        /// <summary>
        /// WorkOrderIdProperty 的属性信息。
        /// </summary>
        [Label("工单号")]
        [Required]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<MaterialStockPlanDetail>.RegisterRefId(e => e.WorkOrderId);

        /// <summary>
        /// 获取/设置 WorkOrderIdProperty。
        /// </summary>
        public double WorkOrderId
        {
            // Required through the [Required] attribute on the property field rather than through
            // ReferenceType.Required, and read as a non-nullable double like the plan id.
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// WorkOrder 的属性信息。
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<MaterialStockPlanDetail>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 获取/设置 WorkOrderProperty。
        /// </summary>
        public WorkOrder WorkOrder
        {
            // Also the start of the WorkOrderProduct view paths below, so those values depend on
            // which work order is linked here.
            get { return this.GetRefEntity(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }

        #endregion WorkOrderId

        #region PlanQty

        /// <summary>
        /// PlanQty 的属性信息。
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<MaterialStockPlanDetail>.Register(e => e.PlanQty);

        /// <summary>
        /// 获取/设置 PlanQty。
        /// </summary>
        public decimal PlanQty
        {
            // PlanQty is its own stored decimal; nothing here keeps it in step with ReqQty.
            get { return this.GetProperty(PlanQtyProperty); }
            set { this.SetProperty(PlanQtyProperty, value); }
        }

        #endregion PlanQty

        #region ReqQty

        /// <summary>
        /// ReqQty 的属性信息。
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> ReqQtyProperty = P<MaterialStockPlanDetail>.Register(e => e.ReqQty);

        /// <summary>
        /// 获取/设置 ReqQty。
        /// </summary>
        public decimal ReqQty
        {
            // ReqQty is stored independently of PlanQty, and the two may differ.
            get { return this.GetProperty(ReqQtyProperty); }
            set { this.SetProperty(ReqQtyProperty, value); }
        }

        #endregion ReqQty

        #region ComponentCode

        /// <summary>
        /// ComponentCode 的属性信息。
        /// </summary>
        [Label("组件编码")]
        public static readonly Property<string> ComponentCodeProperty = P<MaterialStockPlanDetail>.Register(e => e.ComponentCode);

        /// <summary>
        /// 获取/设置 ComponentCode。
        /// </summary>
        public string ComponentCode
        {
            // Component code and name are copied strings, not a product reference, so changing one
            // does not update the other.
            get { return this.GetProperty(ComponentCodeProperty); }
            set { this.SetProperty(ComponentCodeProperty, value); }
        }

        #endregion ComponentCode

        #region ComponentName

        /// <summary>
        /// ComponentName 的属性信息。
        /// </summary>
        [Label("组件名称")]
        public static readonly Property<string> ComponentNameProperty = P<MaterialStockPlanDetail>.Register(e => e.ComponentName);

        /// <summary>
        /// 获取/设置 ComponentName。
        /// </summary>
        public string ComponentName
        {
            get { return this.GetProperty(ComponentNameProperty); }
            set { this.SetProperty(ComponentNameProperty, value); }
        }

        #endregion ComponentName

        #region LotCode

        /// <summary>
        /// LotCode 的属性信息。
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<MaterialStockPlanDetail>.Register(e => e.LotCode);

        /// <summary>
        /// 获取/设置 LotCode。
        /// </summary>
        public string LotCode
        {
            // LotCode is plain text with no link to a lot entity.
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        #endregion LotCode

        #region StockedQty
        /// <summary>
        /// StockedQty 的属性信息。
        /// </summary>
        [Label("已备料数量")]
        public static readonly Property<decimal> StockedQtyProperty = P<MaterialStockPlanDetail>.Register(e => e.StockedQty);

        /// <summary>
        /// 获取/设置 StockedQty。
        /// </summary>
        public decimal StockedQty
        {
            // StockedQty, ActualQty and ExpectQty are separate stored values; changing one
            // recalculates none of the others here, so whatever updates them must keep them
            // consistent.
            get { return this.GetProperty(StockedQtyProperty); }
            set { this.SetProperty(StockedQtyProperty, value); }
        }
        #endregion StockedQty

        #region ActualQty

        /// <summary>
        /// ActualQty 的属性信息。
        /// </summary>
        [Label("实际发料数量")]
        public static readonly Property<decimal> ActualQtyProperty = P<MaterialStockPlanDetail>.Register(e => e.ActualQty);

        /// <summary>
        /// 获取/设置 ActualQty。
        /// </summary>
        public decimal ActualQty
        {
            // Issued quantity, stored alongside StockedQty; it is not derived from it.
            get { return this.GetProperty(ActualQtyProperty); }
            set { this.SetProperty(ActualQtyProperty, value); }
        }

        #endregion ActualQty

        #region ExpectQty
        /// <summary>
        /// ExpectQty 的属性信息。
        /// </summary>
        [Label("待发料数量")]
        public static readonly Property<decimal> ExpectQtyProperty = P<MaterialStockPlanDetail>.Register(e => e.ExpectQty);

        /// <summary>
        /// 获取/设置 ExpectQty。
        /// </summary>
        public decimal ExpectQty
        {
            // ExpectQty is stored rather than computed, so it stays as set even after ActualQty
            // changes.
            get { return this.GetProperty(ExpectQtyProperty); }
            set { this.SetProperty(ExpectQtyProperty, value); }
        }
        #endregion ExpectQty

        #region MaterialStockState

        /// <summary>
        /// MaterialStockState 的属性信息。
        /// </summary>
        [Label("状态")]
        public static readonly Property<MaterialStockState> MaterialStockStateProperty = P<MaterialStockPlanDetail>.Register(e => e.MaterialStockState);

        /// <summary>
        /// 获取/设置 MaterialStockState。
        /// </summary>
        public MaterialStockState MaterialStockState
        {
            // The detail carries its own MaterialStockState, set directly and separate from any
            // state the parent plan may hold.
            get { return this.GetProperty(MaterialStockStateProperty); }
            set { this.SetProperty(MaterialStockStateProperty, value); }
        }

        #endregion MaterialStockState

        #region ProcessCode
        /// <summary>
        /// ProcessCode 的属性信息。
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<MaterialStockPlanDetail>.RegisterView(e => e.ProcessCpde, p => p.MaterialStockPlan.Process.Code);

        /// <summary>
        /// 获取/设置 ProcessCode。
        /// </summary>
        public string ProcessCpde
        {
            // Getter only; the value is read from the view path MaterialStockPlan.Process.Code, so
            // it follows the parent plan's process. Code uses the name ProcessCpde, while its
            // property field is ProcessCodeProperty.
            get { return this.GetProperty(ProcessCodeProperty); }
        }
        #endregion ProcessCode

        #region WorkOrderProductCode
        /// <summary>
        /// WorkOrderProductCode 的属性信息。
        /// </summary>
        [Label("工单产品编码")]
        public static readonly Property<string> WorkOrderProductCodeProperty = P<MaterialStockPlanDetail>.RegisterView(e => e.WorkOrderProductCode, p => p.WorkOrder.Product.Code);

        /// <summary>
        /// 获取/设置 WorkOrderProductCode。
        /// </summary>
        public string WorkOrderProductCode
        {
            // Read-only view of WorkOrder.Product.Code; it has no setter and changes only when the
            // linked work order or its product changes.
            get { return this.GetProperty(WorkOrderProductCodeProperty); }
        }
        #endregion WorkOrderProductCode

        #region WorkOrderProductName
        /// <summary>
        /// WorkOrderProductName 的属性信息。
        /// </summary>
        [Label("工单产品名称")]
        public static readonly Property<string> WorkOrderProductNameProperty = P<MaterialStockPlanDetail>.RegisterView(e => e.WorkOrderProductName, p => p.WorkOrder.Product.Name);

        /// <summary>
        /// 获取/设置 WorkOrderProductName。
        /// </summary>
        public string WorkOrderProductName
        {
            // Read-only view of WorkOrder.Product.Name along the same path as the product code.
            get { return this.GetProperty(WorkOrderProductNameProperty); }
        }
        #endregion WorkOrderProductName

        #region WorkOrderProductUnit
        /// <summary>
        /// WorkOrderProductUnit 的属性信息。
        /// </summary>
        [Label("工单产品单位")]
        public static readonly Property<string> WorkOrderProductUnitProperty = P<MaterialStockPlanDetail>.RegisterView(e => e.WorkOrderProductUnit, p => p.WorkOrder.Unit);

        /// <summary>
        /// 获取/设置 WorkOrderProductUnit。
        /// </summary>
        public string WorkOrderProductUnit
        {
            // Although named as a product unit, this view reads Unit from the work order itself
            // (WorkOrder.Unit), not from the product.
            get { return this.GetProperty(WorkOrderProductUnitProperty); }
        }
        #endregion WorkOrderProductUnit
        #endregion 预定义属性
    }

    /// <summary>
    /// Entity configuration that binds MaterialStockPlanDetail to storage.
    /// </summary>
    internal class MaterialStockPlanDetailConfig : EntityConfig<MaterialStockPlanDetail>
    {
        protected override void ConfigMeta()
        {
            // MapTable names the STOCK_PLAN_DTL table, and MapAllProperties maps the registered
            // properties to it without listing them one by one.
            Meta.MapTable("STOCK_PLAN_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
