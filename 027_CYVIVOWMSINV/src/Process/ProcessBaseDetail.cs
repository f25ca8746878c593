/*
 * Base entity for the detail lines of in-warehouse processing. It holds where the goods sit
 * (location, LPN, lot code, storer, project, task), which item and lot they are, the on-hand row
 * they came from and its available quantity, plus the processing state of the line. Every accessor
 * goes through a static registered property descriptor, so values live in the framework's managed
 * property store rather than in fields. Item and Lot are each an id property paired with a
 * reference registered on it. Five view properties read item code, name, model, unit name and the
 * extend-property flag through Item; four of them also have setters, while
 * ItemEnableExtendProperty is read-only.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 库内加工明细 基类
    /// </summary>
    [RootEntity, Serializable, DisplayMember("LineNo")]
    [Label("库内加工明细基类")]
    public class ProcessBaseDetail : DataEntity
    {
        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<ProcessBaseDetail>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // LineNo is the class's display member per the DisplayMember attribute, and unlike
            // ProcessBaseSn.LineNo it carries no Required attribute.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 加工完成
        /// </summary>
        [Label("加工完成")]
        public static readonly Property<bool> ProcessFinishProperty = P<ProcessBaseDetail>.Register(e => e.ProcessFinish);
        /// <summary>
        /// 加工完成
        /// </summary>
        public bool ProcessFinish
        {
            // A plain bool with no null state, unlike ProcessLot below.
            get { return GetProperty(ProcessFinishProperty); }
            set { SetProperty(ProcessFinishProperty, value); }
        }

        /// <summary>
        /// 加工批次
        /// </summary>
        [Label("加工批次")]
        public static readonly Property<int?> ProcessLotProperty = P<ProcessBaseDetail>.Register(e => e.ProcessLot);
        /// <summary>
        /// 加工批次
        /// </summary>
        public int? ProcessLot
        {
            // A nullable int, so null stays distinct from a processing lot of 0.
            get { return GetProperty(ProcessLotProperty); }
            set { SetProperty(ProcessLotProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProcessBaseDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // ItemExtPropName and ItemExtProp share the same label but are separate stored
            // strings, and nothing in this class keeps them in step, so code that changes one must
            // set the other itself.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProcessBaseDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly Property<string> StorageLocationCodeProperty = P<ProcessBaseDetail>.Register(e => e.StorageLocationCode);
        /// <summary>
        /// 库位
        /// </summary>
        public string StorageLocationCode
        {
            // Location, LPN and lot code are kept as plain strings, not references, so this class
            // offers no navigation from them to another entity, and the lot code can disagree with
            // the Lot reference below if only one of them is updated.
            get { return GetProperty(StorageLocationCodeProperty); }
            set { SetProperty(StorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<ProcessBaseDetail>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<ProcessBaseDetail>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            // This string sits beside the LotId/Lot reference pair; setting one does not change
            // the other within this class.
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<ProcessBaseDetail>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            // Stored on the line itself, apart from the on-hand record whose id is kept in
            // LotLpnOnhandId, so this class does not keep the two in step.
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<ProcessBaseDetail>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode
        {
            // Storer, project and task are kept as codes rather than references, so none of them
            // has a paired navigation property here.
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ProjectNoProperty = P<ProcessBaseDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<ProcessBaseDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessBaseDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            // ItemId uses GetRefId with a non-nullable double, while LotId uses GetRefNullableId
            // with double?, so every detail line is modelled as having an item and the lot is
            // optional.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessBaseDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // The view properties ItemCode, ItemName, ItemSpecificationModel, ItemUnit and
            // ItemEnableExtendProperty are registered on paths through this reference. For
            // example, ItemUnit follows Item.Unit.Name, so each view follows whatever Item the id
            // points at.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 库存可用数量
        /// </summary>
        [Label("库存可用数量")]
        public static readonly Property<decimal?> AvailableQtyProperty = P<ProcessBaseDetail>.Register(e => e.AvailableQty);
        /// <summary>
        /// 库存可用数量
        /// </summary>
        public decimal? AvailableQty
        {
            // A nullable decimal, so null stays distinct from an available quantity of 0.
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// 库存Id
        /// </summary>
        [Label("库存Id")]
        public static readonly Property<double> LotLpnOnhandIdProperty = P<ProcessBaseDetail>.Register(e => e.LotLpnOnhandId);
        /// <summary>
        /// 库存Id
        /// </summary>
        public double LotLpnOnhandId
        {
            // Registered with Register, not RegisterRefId, so this is a plain stored double and
            // the class offers no navigation from it to the on-hand record.
            get { return GetProperty(LotLpnOnhandIdProperty); }
            set { SetProperty(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<ProcessBaseDetail>.RegisterRefId(e => e.LotId);
        /// <summary>
        /// 批次
        /// </summary>
        public double? LotId
        {
            // Read and written with the nullable ref-id calls, so null means the line has no lot;
            // the Lot reference below is registered on this id.
            get { return GetRefNullableId(LotIdProperty); }
            set { SetRefNullableId(LotIdProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<ProcessBaseDetail>.RegisterRef(e => e.Lot, LotIdProperty);
        /// <summary>
        /// 批次
        /// </summary>
        public Lot Lot
        {
            // Returns the Lot entity for LotId through the reference registered on that id;
            // assigning goes through SetRefEntity on the same pair.
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProcessBaseDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProcessBaseDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ProcessBaseDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitProperty = P<ProcessBaseDetail>.RegisterView(e => e.ItemUnit, p => p.Item.Unit.Name);
        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        [Label("启用物料扩展属性")]
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<ProcessBaseDetail>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } set { SetProperty(ItemSpecificationModelProperty, value); } }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnit { get { return GetProperty(ItemUnitProperty); } set { SetProperty(ItemUnitProperty, value); } }
        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty { get { return GetProperty(ItemEnableExtendPropertyProperty); } }
    }
}
