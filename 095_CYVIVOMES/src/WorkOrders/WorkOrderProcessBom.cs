/*
 * A material line in a work order's process BOM. It links an item and its quota SingleQty to a
 * process, a routing process of the work order and a work step. It is a child of WorkOrder through
 * a Parent reference and owns two lazily loaded child lists: property values, and alternative
 * materials that point back here as their parent. References follow the id-plus-entity pattern.
 * Only the work order and the item are non-nullable; process, routing process, work step, unit and
 * main material are optional. Code, name and specification are view values read through Item.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序BOM：工单某道工序（工步）用的物料与单机定额，表 WO_PROC_BOM
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序BOM")]
    public class WorkOrderProcessBom : DataEntity
    {
        #region 属性

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference to the owning work order. It is cast to a non-nullable double like the
        /// other required ids.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Process, routing process and work step are three separate nullable links. This class
        /// neither requires any of them nor keeps them consistent with one another.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 工单工艺路线工序
        /// </summary>
        [Label("工单工艺路线工序")]
        public static readonly IRefIdProperty RoutingProcessIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.RoutingProcessId, ReferenceType.Normal);
        /// <summary>
        /// The entity property for this id, RoutingProcessProperty, is declared further down next
        /// to WorkStep rather than here.
        /// </summary>
        public double? RoutingProcessId
        {
            get { return (double?)GetRefNullableId(RoutingProcessIdProperty); }
            set { SetRefNullableId(RoutingProcessIdProperty, value); }
        }

        /// <summary>
        /// 工步
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty WorkStepIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.WorkStepId, ReferenceType.Normal);
        public double? WorkStepId
        {
            get { return (double?)GetRefNullableId(WorkStepIdProperty); }
            set { SetRefNullableId(WorkStepIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// The item is required. ItemCode, ItemName and ItemSpecificationModel below are all read
        /// through this reference.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WorkOrderProcessBom>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// A read-only view value taken from Item.Code.
        /// </summary>
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderProcessBom>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// A view value taken from Item.Name, in the same way that ItemSpecificationModel below
        /// reads Item.SpecificationModel.
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<WorkOrderProcessBom>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return this.GetProperty(ItemSpecificationModelProperty); }
            set { this.SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<WorkOrderProcessBom>.Register(e => e.SingleQty);
        /// <summary>
        /// SingleQty is the stored decimal quota for this material line. Nothing in this class
        /// scales it by a work order quantity.
        /// </summary>
        public decimal SingleQty
        {
            get { return this.GetProperty(SingleQtyProperty); }
            set { this.SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// 物料单位名称
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<WorkOrderProcessBom>.Register(e => e.ItemUnitName);
        /// <summary>
        /// ItemUnitName is a stored string of its own, not a view over Unit or Item, so it does not
        /// follow changes to UnitId.
        /// </summary>
        public string ItemUnitName
        {
            get { return this.GetProperty(ItemUnitNameProperty); }
            set { this.SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// 计量单位
        /// </summary>
        [Label("计量单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);
        /// <summary>
        /// Optional reference to the unit of measure. It can be null even when ItemUnitName holds
        /// text.
        /// </summary>
        public double? UnitId
        {
            get { return (double?)GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        public static readonly RefEntityProperty<Unit> UnitProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.Unit, UnitIdProperty);
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SeqProperty = P<WorkOrderProcessBom>.Register(e => e.Seq);
        /// <summary>
        /// Seq is a plain stored int. The config does not enable framework sorting for this entity,
        /// so any ordering by Seq is up to the caller.
        /// </summary>
        public int Seq
        {
            get { return this.GetProperty(SeqProperty); }
            set { this.SetProperty(SeqProperty, value); }
        }

        /// <summary>
        /// 工单工艺路线工序
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderRoutingProcess> RoutingProcessProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.RoutingProcess, RoutingProcessIdProperty);
        /// <summary>
        /// Navigates to the WorkOrderRoutingProcess whose id is held in RoutingProcessId, the id
        /// property it is registered against.
        /// </summary>
        public WorkOrderRoutingProcess RoutingProcess
        {
            get { return this.GetRefEntity(RoutingProcessProperty); }
            set { this.SetRefEntity(RoutingProcessProperty, value); }
        }

        /// <summary>
        /// 工步
        /// </summary>
        public static readonly RefEntityProperty<WorkStep> WorkStepProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.WorkStep, WorkStepIdProperty);
        /// <summary>
        /// Navigates to the WorkStep identified by WorkStepId, the id property it is registered
        /// against.
        /// </summary>
        public WorkStep WorkStep
        {
            get { return this.GetRefEntity(WorkStepProperty); }
            set { this.SetRefEntity(WorkStepProperty, value); }
        }

        /// <summary>
        /// 主料
        /// </summary>
        [Label("主料")]
        public static readonly IRefIdProperty MainMaterialIdProperty = P<WorkOrderProcessBom>.RegisterRefId(e => e.MainMaterialId, ReferenceType.Normal);
        /// <summary>
        /// The main material is a second Item reference, separate from ItemId and nullable. A line
        /// can therefore name a main material in addition to its own item.
        /// </summary>
        public double? MainMaterialId
        {
            get { return (double?)GetRefNullableId(MainMaterialIdProperty); }
            set { SetRefNullableId(MainMaterialIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> MainMaterialProperty = P<WorkOrderProcessBom>.RegisterRef(e => e.MainMaterial, MainMaterialIdProperty);
        public Item MainMaterial
        {
            get { return this.GetRefEntity(MainMaterialProperty); }
            set { this.SetRefEntity(MainMaterialProperty, value); }
        }

        /// <summary>
        /// 用量属性值
        /// </summary>
        [Label("属性值")]
        public static readonly ListProperty<EntityList<WorkOrderProcessBomPropertyValue>> PropertyValueListProperty = P<WorkOrderProcessBom>.RegisterList(e => e.PropertyValueList);
        /// <summary>
        /// A lazy child list of WorkOrderProcessBomPropertyValue rows, loaded through GetLazyList
        /// on first access.
        /// </summary>
        public EntityList<WorkOrderProcessBomPropertyValue> PropertyValueList
        {
            get { return this.GetLazyList(PropertyValueListProperty); }
        }

        /// <summary>
        /// 替代料
        /// </summary>
        [Label("替代料")]
        public static readonly ListProperty<EntityList<WorkOrderProcessBomAlternative>> AlternativeListProperty = P<WorkOrderProcessBom>.RegisterList(e => e.AlternativeList);
        /// <summary>
        /// A lazy list of alternative materials. Each row refers back to this line through its
        /// ProcessBomId Parent reference.
        /// </summary>
        public EntityList<WorkOrderProcessBomAlternative> AlternativeList
        {
            get { return this.GetLazyList(AlternativeListProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 工单工序BOM表映射
    /// </summary>
    internal class WorkOrderProcessBomConfig : EntityConfig<WorkOrderProcessBom>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table WO_PROC_BOM with all registered properties. Unlike the
            // package rule detail, sorting is not enabled here.
            Meta.MapTable("WO_PROC_BOM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
