/*
 * Holds the fields every allocation line shares, and is abstract, so only derived line types
 * become entities. Four references (item, lot, lot-LPN onhand row, source location) each pair a
 * non-nullable double id with an entity property registered against it. Stored copies of LPN,
 * extension property, project, task, owner and onhand state sit next to read-only view properties.
 * Those views read the same facts from the referenced item, lot and onhand row, and nothing here
 * keeps the two in step. The type aliases pin Item and OnhandState to the Items and Onhands
 * namespaces.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using Item = CYVIVO.Items.Item;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 分配明细的公共部分：从哪一条批次库位库存（LotLpnOnhand）、哪个来源库位、为哪个物料分配了多少数量。
    /// 出库单、波次、补货、库存调拨的分配明细都由它派生，各自再加上单据引用与拣货、目标信息。
    /// </summary>
    [Serializable]
    [Label("分配明细")]
    public abstract class BaseAssign : DataEntity
    {
        #region 属性

        /// <summary>
        /// Typed as non-nullable double, unlike the nullable resource id on StockPlan, so this link
        /// has no null state through this property. ItemProperty is registered against this id
        /// field.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BaseAssign>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// This is the reference half of the item link, tied to ItemIdProperty. ItemCode, ItemName
        /// and the other item view properties below read their values through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BaseAssign>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// The lot link follows the same pattern as the item: a non-nullable id plus the Lot
        /// reference, which LotCode below reads through.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<BaseAssign>.RegisterRefId(e => e.LotId, ReferenceType.Normal);
        /// <summary>
        /// 批次Id
        /// </summary>
        public double LotId
        {
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }
        public static readonly RefEntityProperty<Lot> LotProperty = P<BaseAssign>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary>
        /// 批次
        /// </summary>
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// Points at the exact onhand row the quantity was taken from. Every LotLpnOnhand view
        /// property below reads through this reference.
        /// </summary>
        [Label("批次库位库存")]
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<BaseAssign>.RegisterRefId(e => e.LotLpnOnhandId, ReferenceType.Normal);
        /// <summary>
        /// 批次库位库存Id
        /// </summary>
        public double LotLpnOnhandId
        {
            get { return (double)GetRefId(LotLpnOnhandIdProperty); }
            set { SetRefId(LotLpnOnhandIdProperty, value); }
        }
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<BaseAssign>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);
        /// <summary>
        /// 批次库位库存
        /// </summary>
        public LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { SetRefEntity(LotLpnOnhandProperty, value); }
        }

        /// <summary>
        /// Stored on the line itself, and separate from LotLpnOnhandStorageLocationId, which reads
        /// the onhand row's location; nothing here keeps them equal.
        /// </summary>
        [Label("来源库位")]
        public static readonly IRefIdProperty SourceStorageLocationIdProperty = P<BaseAssign>.RegisterRefId(e => e.SourceStorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// 来源库位Id
        /// </summary>
        public double SourceStorageLocationId
        {
            get { return (double)GetRefId(SourceStorageLocationIdProperty); }
            set { SetRefId(SourceStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Source location reference registered against SourceStorageLocationIdProperty; none of
        /// the view properties below read through it.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> SourceStorageLocationProperty = P<BaseAssign>.RegisterRef(e => e.SourceStorageLocation, SourceStorageLocationIdProperty);
        /// <summary>
        /// 来源库位
        /// </summary>
        public StorageLocation SourceStorageLocation
        {
            get { return GetRefEntity(SourceStorageLocationProperty); }
            set { SetRefEntity(SourceStorageLocationProperty, value); }
        }

        /// <summary>
        /// Decimal with no bound declared here; in particular, nothing in this class compares it
        /// with LotLpnOnhandAvailableQty.
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AssignQtyProperty = P<BaseAssign>.Register(e => e.AssignQty);
        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AssignQty
        {
            get { return GetProperty(AssignQtyProperty); }
            set { SetProperty(AssignQtyProperty, value); }
        }

        /// <summary>
        /// Stored LPN, limited to 80 characters; the onhand row's LPN is read separately through
        /// LotLpnOnhandLPN.
        /// </summary>
        [Label("LPN")]
        [MaxLength(80)]
        public static readonly Property<string> LpnProperty = P<BaseAssign>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// No MaxLength is declared here, unlike the LPN and the project, task and owner codes.
        /// LotLpnOnhandItemExtProp gives the onhand row's value.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<BaseAssign>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<BaseAssign>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Project, task and owner codes each allow 80 characters, and each has a matching
        /// LotLpnOnhand view read from the onhand row.
        /// </summary>
        [Label("项目号")]
        [MaxLength(80)]
        public static readonly Property<string> ProjectNoProperty = P<BaseAssign>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        [MaxLength(80)]
        public static readonly Property<string> TaskNoProperty = P<BaseAssign>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        [Label("货主编码")]
        [MaxLength(80)]
        public static readonly Property<string> StorerCodeProperty = P<BaseAssign>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// Nullable, so a line may carry no state of its own, while LotLpnOnhandState is
        /// non-nullable and read from the onhand row.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<BaseAssign>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// Stored on the line, not derived; this class does not change it when AssignQty or the
        /// onhand row changes.
        /// </summary>
        [Label("是否未确认分配")]
        public static readonly Property<bool> IsUnconfirmAssigningProperty = P<BaseAssign>.Register(e => e.IsUnconfirmAssigning);
        /// <summary>
        /// 是否未确认分配
        /// </summary>
        public bool IsUnconfirmAssigning
        {
            get { return GetProperty(IsUnconfirmAssigningProperty); }
            set { SetProperty(IsUnconfirmAssigningProperty, value); }
        }

        #endregion

        #region 视图属性

        /// <summary>
        /// View properties are registered with a path from this entity, here through Item to its
        /// Code. Their wrappers have getters only, so they cannot be assigned through these
        /// properties.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BaseAssign>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BaseAssign>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Specification model read through Item; like the other item views, it has no setter.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<BaseAssign>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// Follows two references, Item then Unit, to reach the unit name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<BaseAssign>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// Also two hops, Item then ItemManager, to reach the manager's name.
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<BaseAssign>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        /// <summary>
        /// 物料管理员
        /// </summary>
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// LotCode is the one view property here whose wrapper also has a setter.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<BaseAssign>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        [Label("库存状态")]
        public static readonly Property<OnhandState> LotLpnOnhandStateProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandState, p => p.LotLpnOnhand.State);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState LotLpnOnhandState
        {
            get { return GetProperty(LotLpnOnhandStateProperty); }
        }

        /// <summary>
        /// The onhand row's LPN; the line's own Lpn field above is a separate stored value.
        /// </summary>
        [Label("库存LPN")]
        public static readonly Property<string> LotLpnOnhandLPNProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandLPN, p => p.LotLpnOnhand.Lpn);
        /// <summary>
        /// 库存LPN
        /// </summary>
        public string LotLpnOnhandLPN
        {
            get { return GetProperty(LotLpnOnhandLPNProperty); }
        }

        [Label("库存库位")]
        public static readonly Property<double> LotLpnOnhandStorageLocationIdProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandStorageLocationId, p => p.LotLpnOnhand.StorageLocationId);
        /// <summary>
        /// 库存库位
        /// </summary>
        public double LotLpnOnhandStorageLocationId
        {
            get { return GetProperty(LotLpnOnhandStorageLocationIdProperty); }
        }

        /// <summary>
        /// The code is read from the onhand row's own StorageLocationCode, not through
        /// SourceStorageLocation. It therefore names the onhand location even if the line's source
        /// location differs.
        /// </summary>
        [Label("库存库位编码")]
        public static readonly Property<string> LotLpnOnhandStorageLocationCodeProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandStorageLocationCode, p => p.LotLpnOnhand.StorageLocationCode);
        /// <summary>
        /// 库存库位编码
        /// </summary>
        public string LotLpnOnhandStorageLocationCode
        {
            get { return GetProperty(LotLpnOnhandStorageLocationCodeProperty); }
        }

        /// <summary>
        /// Project, task, owner and extension property of the onhand row follow, each the
        /// counterpart of a stored field above with the same meaning.
        /// </summary>
        [Label("库存项目号")]
        public static readonly Property<string> LotLpnOnhandProjectNoProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandProjectNo, p => p.LotLpnOnhand.ProjectNo);
        /// <summary>
        /// 库存项目号
        /// </summary>
        public string LotLpnOnhandProjectNo
        {
            get { return GetProperty(LotLpnOnhandProjectNoProperty); }
        }

        [Label("库存任务号")]
        public static readonly Property<string> LotLpnOnhandTaskNoProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandTaskNo, p => p.LotLpnOnhand.TaskNo);
        /// <summary>
        /// 库存任务号
        /// </summary>
        public string LotLpnOnhandTaskNo
        {
            get { return GetProperty(LotLpnOnhandTaskNoProperty); }
        }

        [Label("库存货主编码")]
        public static readonly Property<string> LotLpnOnhandStorerCodeProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandStorerCode, p => p.LotLpnOnhand.StorerCode);
        /// <summary>
        /// 库存货主编码
        /// </summary>
        public string LotLpnOnhandStorerCode
        {
            get { return GetProperty(LotLpnOnhandStorerCodeProperty); }
        }

        [Label("库存物料扩展属性")]
        public static readonly Property<string> LotLpnOnhandItemExtPropProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandItemExtProp, p => p.LotLpnOnhand.ItemExtProp);
        /// <summary>
        /// 库存物料扩展属性
        /// </summary>
        public string LotLpnOnhandItemExtProp
        {
            get { return GetProperty(LotLpnOnhandItemExtPropProperty); }
        }

        /// <summary>
        /// Read through the onhand reference rather than stored on the line. It is the quantity to
        /// compare with AssignQty, which this class does not do itself.
        /// </summary>
        [Label("库存可用数量")]
        public static readonly Property<decimal> LotLpnOnhandAvailableQtyProperty = P<BaseAssign>.RegisterView(e => e.LotLpnOnhandAvailableQty, p => p.LotLpnOnhand.AvailableQty);
        /// <summary>
        /// 库存可用数量
        /// </summary>
        public decimal LotLpnOnhandAvailableQty
        {
            get { return GetProperty(LotLpnOnhandAvailableQtyProperty); }
        }

        #endregion
    }
}
