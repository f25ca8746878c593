/*
 * An input requirement line of an in-warehouse process, mapped as a child entity. It records what
 * item should be fed in, under which turnover and location assignment rules, with a planned
 * quantity, an actual quantity and a ratio value. References to the item and the two rules are
 * registered as Normal, while the link to the owning InventoryProcess is Strong. Each reference
 * pairs an id property with an entity property registered over that id. The name, specification,
 * unit and code fields are read-only views taken through the Item reference, so they follow the
 * item record and are not stored as separate values here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// Serializable child entity. The label is its display name.
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntityAttribute]
    [Label("投入需求")]
    public class InputRequirement : DataEntity
    {
        #region ctor

        /// <summary>
        /// Parameterless constructor, so the framework can create instances before filling their
        /// properties.
        /// </summary>
        public InputRequirement()
        {
        }
        #endregion

        #region LineNo

        /// <summary>
        /// Required means validation rejects a line whose LineNo is empty. LineNo is a string, so
        /// ordering by it is textual, with "10" sorting before "9".
        /// </summary>
        [Required]
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<InputRequirement>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Stored through LineNoProperty in the entity's property store.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        #endregion

        #region ItemExtProp

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<InputRequirement>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // Stored as a plain string. Nothing in this class links it to ItemExtPropName, so the
            // two are set independently.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        #endregion

        #region ItemExtPropName

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<InputRequirement>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            // Display text kept alongside ItemExtProp. It is a stored value, not a view.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        #endregion

        #region TurnOverRuleId

        /// <summary>
        /// 周转规则ID
        /// </summary>
        [Label("周转规则")]
        public static readonly IRefIdProperty TurnOverRuleIdProperty =
            P<InputRequirement>.RegisterRefId(e => e.TurnOverRuleId, ReferenceType.Normal);

        /// <summary>
        /// 周转规则ID
        /// </summary>
        public double TurnOverRuleId
        {
            // The untyped id from GetRefId is cast to double.
            get { return (double)GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }

        #endregion

        #region TurnOverRule

        /// <summary>
        /// 库存周转规则
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty =
            P<InputRequirement>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);

        /// <summary>
        /// 库存周转规则
        /// </summary>
        public TurnOverRule TurnOverRule
        {
            // Resolves the turnover rule through TurnOverRuleIdProperty. Setting it also updates
            // that id.
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }

        #endregion

        #region AssignRuleId

        /// <summary>
        /// 分配规则ID
        /// </summary>
        [Label("分配规则")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<InputRequirement>.RegisterRefId(e => e.AssignRuleId, ReferenceType.Normal);

        /// <summary>
        /// 分配规则ID
        /// </summary>
        public double AssignRuleId
        {
            // Same cast pattern as the other reference ids: the stored id is read back as double.
            get { return (double)GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }

        #endregion

        #region AssignRule

        /// <summary>
        /// 货位分配规则
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<InputRequirement>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);

        /// <summary>
        /// 货位分配规则
        /// </summary>
        public AssignRule AssignRule
        {
            // Reads and writes the assignment rule through AssignRuleIdProperty.
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        #endregion

        #region Qty

        /// <summary>
        /// 计划数
        /// </summary>
        [Label("计划数")]
        public static readonly Property<decimal?> QtyProperty = P<InputRequirement>.Register(e => e.Qty);

        /// <summary>
        /// 计划数
        /// </summary>
        public decimal? Qty
        {
            // Nullable, so null means no planned quantity has been set, which is distinct from a
            // planned quantity of 0. ActualQty, by contrast, is non-nullable and reads 0 until
            // set.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        #endregion

        #region ActualQty

        /// <summary>
        /// 实际数量
        /// </summary>
        [Label("实际数量")]
        public static readonly Property<decimal> ActualQtyProperty =
            P<InputRequirement>.Register(e => e.ActualQty);

        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal ActualQty
        {
            // Non-nullable decimal, so an unrecorded actual quantity reads 0.
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }

        #endregion

        #region IgnoreExtProp

        /// <summary>
        /// 忽略扩展属性
        /// </summary>
        [Label("忽略扩展属性")]
        public static readonly Property<bool> IgnoreExtPropProperty = P<InputRequirement>.Register(e => e.IgnoreExtProp);

        /// <summary>
        /// 忽略扩展属性
        /// </summary>
        public bool IgnoreExtProp
        {
            // Boolean flag stored per line. It defaults to false until set.
            get { return GetProperty(IgnoreExtPropProperty); }
            set { SetProperty(IgnoreExtPropProperty, value); }
        }

        #endregion

        #region ItemId

        /// <summary>
        /// 库存物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty =
            P<InputRequirement>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 库存物料ID
        /// </summary>
        public double ItemId
        {
            // Item link, registered as a Normal reference like the rule links.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        #endregion

        #region Item

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<InputRequirement>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Resolves the item by ItemId. The Item-based view properties below read through this
            // reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #endregion

        #region InventoryProcessId

        /// <summary>
        /// 库内加工ID
        /// </summary>
        [Label("库内加工")]
        public static readonly IRefIdProperty InventoryProcessIdProperty = P<InputRequirement>.RegisterRefId(e => e.InventoryProcessId, ReferenceType.Strong);

        /// <summary>
        /// 库内加工ID
        /// </summary>
        public double InventoryProcessId
        {
            // Registered as Strong, unlike the item and rule links. This is the link that attaches
            // the requirement to its process; the behaviour of Strong is defined by the framework.
            get { return (double)GetRefId(InventoryProcessIdProperty); }
            set { SetRefId(InventoryProcessIdProperty, value); }
        }

        #endregion

        #region InventoryProcess

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<InventoryProcess> InventoryProcessProperty = P<InputRequirement>.RegisterRef(e => e.InventoryProcess, InventoryProcessIdProperty);

        /// <summary>
        /// 工序
        /// </summary>
        public InventoryProcess InventoryProcess
        {
            // Resolves the owning process through InventoryProcessIdProperty.
            get { return GetRefEntity(InventoryProcessProperty); }
            set { SetRefEntity(InventoryProcessProperty, value); }
        }

        #endregion

        #region Rate

        /// <summary>
        /// Ratio taken from a scheme detail, stored per line. Nothing in this class derives Qty
        /// from it.
        /// </summary>
        [Label("方案明细的比例值")]
        public static readonly Property<decimal> RateProperty = P<InputRequirement>.Register(e => e.Rate);

        /// <summary>
        /// 方案明细的比例值
        /// </summary>
        public decimal Rate
        {
            // Stored decimal. It defaults to 0 until set.
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }

        #endregion

        #region 物料属性

        #region ItemName

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InputRequirement>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Read-only view of Item.Name. It has no setter, so changes must be made on the item
            // itself.
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region ItemSpecificationModel

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InputRequirement>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            // Read-only view of Item.SpecificationModel.
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        #endregion

        #region ItemUnit

        /// <summary>
        /// 主单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitProperty = P<InputRequirement>.RegisterView(e => e.ItemUnit, p => p.Item.Unit.Name);

        /// <summary>
        /// 主单位
        /// </summary>
        public string ItemUnit
        {
            // This view goes two references deep, Item then Unit, and returns the unit's Name.
            get { return GetProperty(ItemUnitProperty); }
        }
        #endregion

        #region ItemCode

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InputRequirement>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Read-only view of Item.Code.
            get { return GetProperty(ItemCodeProperty); }
        }
        #endregion

        #endregion
    }
}
