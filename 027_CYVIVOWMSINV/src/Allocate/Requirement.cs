/*
 * Defines Requirement, a child line of an InventoryAllocate. It records the item and quantity
 * requested and which stock may supply it: owner, storage area, location, LPN, lot, lot attributes
 * and ERP warehouses. It also tracks how much has been allotted, finished or cancelled. Each value
 * is a managed property registered once in a static field and reached through thin
 * GetProperty/SetProperty wrappers, while view properties read values such as item name or
 * warehouse ids through the Item and parent references. The only behaviour is OnPropertyChanged: a
 * locally set Item fills in the assign and turnover rule ids from GetItemIOLimitData for the
 * parent's source warehouse, from active default rules, or clears them.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Inventory.Strategy;
using CYVIVO.CSM.Customers;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// Requirement is a child entity whose InventoryAllocateId is registered with
    /// ReferenceType.Parent, so each row belongs to one InventoryAllocate. References come in
    /// pairs: an IRefIdProperty holds the id and a RefEntityProperty built on that id exposes the
    /// entity, so setting either side goes through the same registration. Ids read with
    /// GetRefNullableId (Customer, StorageArea, AppointLocation, Lot, CloseBy, both ERP warehouses)
    /// may be null. ItemId, InventoryAllocateId, TurnOverRuleId and AssignRuleId use GetRefId and
    /// are plain doubles, which is why clearing a rule below writes 0 rather than null. Properties
    /// registered with RegisterView, such as ItemName, ItemCode, CustomerName,
    /// InvAllocateSourceWHId and BillState, have only getters and take their value from the path in
    /// the registration lambda.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("需求")]
    [DisplayMember(nameof(Id))]
    public class Requirement :DataEntity
    {
        #region 属性表达式定义

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<int> LineNoProperty = P<Requirement>.Register(e => e.LineNo);

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<Requirement>.Register(e => e.RequireQty);

        /// <summary>
        /// 原需求数
        /// </summary>
        [Label("原需求数")]
        public static readonly Property<decimal> SourceRequireQtyProperty = P<Requirement>.Register(e => e.SourceRequireQty);

        /// <summary>
        /// 指定项目号
        /// </summary>
        [Label("指定项目号")]
        [MaxLength(80)]
        public static readonly Property<string> ProjectProperty = P<Requirement>.Register(e => e.Project);

        /// <summary>
        /// 分配数量
        /// </summary>
        [Label("分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<Requirement>.Register(e => e.AllottedQty);

        /// <summary>
        /// 完工数量
        /// </summary>
        [Label("完工数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<Requirement>.Register(e => e.FinishQty);

        /// <summary>
        /// 取消数量
        /// </summary>
        [Label("取消数量")]
        public static readonly Property<decimal> CancelQtyProperty = P<Requirement>.Register(e => e.CancelQty);

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<Requirement>.Register(e => e.Remark);

        /// <summary>
        /// 指定货主
        /// </summary>
        [Label("指定货主")]
        public static readonly IRefIdProperty CustomerIdProperty = P<Requirement>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);

        /// <summary>
        /// 指定货主
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<Requirement>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 指定库区
        /// </summary>
        [Label("指定库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<Requirement>.RegisterRefId<double>(e => e.StorageAreaId, ReferenceType.Normal);

        /// <summary>
        /// 指定库区
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<Requirement>.RegisterRef<StorageArea>(e => e.StorageArea, StorageAreaIdProperty);

        /// <summary>
        /// 指定库位
        /// </summary>
        [Label("指定库位")]
        public static readonly IRefIdProperty AppointLocationIdProperty = P<Requirement>.RegisterRefId<double>(e => e.AppointLocationId, ReferenceType.Normal);

        /// <summary>
        /// 指定库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> AppointLocationProperty = P<Requirement>.RegisterRef<StorageLocation>(e => e.AppointLocation, AppointLocationIdProperty);

        /// <summary>
        /// 指定LPN
        /// </summary>
        [Label("指定LPN")]
        [MaxLength(80)]
        public static readonly Property<string> AppointLpnProperty = P<Requirement>.Register(e => e.AppointLpn);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<Requirement>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<Requirement>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        [MaxLength(80)]
        public static readonly Property<string> ItemNameProperty = P<Requirement>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料规格
        /// </summary>
        [Label("物料规格")]
        [MaxLength(80)]
        public static readonly Property<string> ItemSpecificationModelProperty = P<Requirement>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        [MaxLength(80)]
        public static readonly Property<string> ItemUnitNameProperty = P<Requirement>.RegisterView<string>(e => e.ItemUnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AllocateState> AllocateStateProperty = P<Requirement>.Register(e => e.AllocateState);

        /// <summary>
        /// 指定批次
        /// </summary>
        [Label("指定批次")]
        public static readonly IRefIdProperty LotIdProperty = P<Requirement>.RegisterRefId<double>(e => e.LotId, ReferenceType.Normal);

        /// <summary>
        /// 指定批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<Requirement>.RegisterRef<Lot>(e => e.Lot, LotIdProperty);

        /// <summary>
        /// 库存调拨
        /// </summary>
        [Label("库存调拨")]
        public static readonly IRefIdProperty InventoryAllocateIdProperty = P<Requirement>.RegisterRefId<double>(e => e.InventoryAllocateId, ReferenceType.Parent);

        /// <summary>
        /// 库存调拨
        /// </summary>
        public static readonly RefEntityProperty<InventoryAllocate> InventoryAllocateProperty = P<Requirement>.RegisterRef<InventoryAllocate>(e => e.InventoryAllocate, InventoryAllocateIdProperty);

        /// <summary>
        /// 来源仓库Id
        /// </summary>
        public static readonly Property<Double> InvAllocateSourceWHIdProperty = P<Requirement>.RegisterView(e => e.InvAllocateSourceWHId, p => p.InventoryAllocate.SourceWHId);

        /// <summary>
        /// 目标仓库Id
        /// </summary>
        [Label("目标仓库Id")]
        public static readonly Property<Double> InvAllocateTargetWHIdProperty = P<Requirement>.RegisterView(e => e.InvAllocateTargetWHId, p => p.InventoryAllocate.TargetWHId);
        /// <summary>
        /// 关闭日期
        /// </summary>
        [Label("关闭日期")]
        public static readonly Property<DateTime?> CloseDateProperty = P<Requirement>.Register(e => e.CloseDate);

        /// <summary>
        /// 关闭人
        /// </summary>
        [Label("关闭人")]
        public static readonly IRefIdProperty CloseByIdProperty = P<Requirement>.RegisterRefId<double>(e => e.CloseById, ReferenceType.Normal);

        /// <summary>
        /// 关闭人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CloseByProperty = P<Requirement>.RegisterRef<Employee>(e => e.CloseBy, CloseByIdProperty);

        /// <summary>
        /// 周转规则
        /// </summary>
        [Label("周转规则")]
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<Requirement>.RegisterRefId<double>(e => e.TurnOverRuleId, ReferenceType.Normal);

        /// <summary>
        /// 周转规则
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<Requirement>.RegisterRef<TurnOverRule>(e => e.TurnOverRule, TurnOverRuleIdProperty);

        /// <summary>
        /// 分配规则
        /// </summary>
        [Label("分配规则")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<Requirement>.RegisterRefId<double>(e => e.AssignRuleId, ReferenceType.Normal);

        /// <summary>
        /// 分配规则
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<Requirement>.RegisterRef<AssignRule>(e => e.AssignRule, AssignRuleIdProperty);

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<Requirement>.RegisterView(e => e.CustomerName, e => e.Customer.Name);

        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        [Label("启用物料扩展属性")]
        public static readonly Property<Boolean> EnableExtProProperty = P<Requirement>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<String> ItemExtPropProperty = P<Requirement>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<String> ItemExtPropNameProperty = P<Requirement>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<AllocateState> BillStateProperty = P<Requirement>.RegisterView<AllocateState>(e => e.BillState, e => e.InventoryAllocate.AllocateState);

        /// <summary>
        /// 指定任务号
        /// </summary>
        [Label("指定任务号")]
        [MaxLength(80)]
        public static readonly Property<string> AppointTaskNoProperty = P<Requirement>.Register(e => e.AppointTaskNo);

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<Requirement>.Register(e => e.LotAtt01);

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property =P<Requirement>.Register(e => e.LotAtt02);

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property=P<Requirement>.Register(e => e.LotAtt03);

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property=P<Requirement>.Register(e => e.LotAtt04);

        /// <summary>
        /// 批次属性05
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property=P<Requirement>.Register(e => e.LotAtt05);

        /// <summary>
        /// 批次属性06
        /// </summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property=P<Requirement>.Register(e => e.LotAtt06);

        /// <summary>
        /// 批次属性07
        /// </summary>
        [Label("指定批次属性07")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property =P<Requirement>.Register(e => e.LotAtt07);

        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("指定批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<Requirement>.Register(e => e.LotAtt08);

        /// <summary>
        /// 批次属性09
        /// </summary>
        [Label("指定批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property=P<Requirement>.Register(e => e.LotAtt09);

        /// <summary>
        /// 批次属性10
        /// </summary>
        [Label("指定批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property=P<Requirement>.Register(e => e.LotAtt10);

        /// <summary>
        /// 批次属性11
        /// </summary>
        [Label("指定批次属性11")]
        public static readonly Property<string> LotAtt11Property=P<Requirement>.Register(e => e.LotAtt11);

        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("指定批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property =P<Requirement>.Register(e => e.LotAtt12);

        /// <summary>
        /// 是否批次管理
        /// </summary>
        [Label("是否批次管理")]
        public static readonly Property<bool> IsLotAttProperty = P<Requirement>.Register(e => e.IsLotAtt);

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<string> LotAtt01strProperty=P<Requirement>.Register(e => e.LotAtt01str);

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<string> LotAtt02strProperty=P<Requirement>.Register(e => e.LotAtt02str);

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<string> LotAtt03strProperty=P<Requirement>.Register(e => e.LotAtt03str);

        /// <summary>
        /// 批次属性11
        /// </summary>
        [Label("指定批次属性11")]
        public static readonly Property<string> LotAtt11strProperty=P<Requirement>.Register(e => e.LotAtt11str);

        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<string> LotAtt12strProperty=P<Requirement>.Register(e => e.LotAtt12str);

        /// <summary>
        /// 库存可用数
        /// </summary>
        [Label("库存可用数")]
        public static readonly Property<decimal> OnhandQtyProperty = P<Requirement>.Register(e => e.OnhandQty);

        /// <summary>
        /// 来源ERP子库Id
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<Requirement>.RegisterRefId<double>(e => e.SourceErpWarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 来源ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<Requirement>.RegisterRef<ErpWarehouse>(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);

        /// <summary>
        /// 目标ERP子库Id
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<Requirement>.RegisterRefId<double>(e => e.ToErpWarehouseId, ReferenceType.Normal);

        /// <summary>
        /// 目标ERP子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<Requirement>.RegisterRef<ErpWarehouse>(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);

        /// <summary>
        /// 相关单号 
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<String> OrderNoProperty=P<Requirement>.Register(e => e.OrderNo);
       
        /// <summary>
        /// 相关单行号
        /// </summary>
        [Label("相关单行号")]
        public static readonly Property<String> OrderLineNoProperty = P<Requirement>.Register(e => e.OrderLineNo);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<Requirement>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<String> ItemManagerNameProperty = P<Requirement>.RegisterView<string>(e => e.ItemManagerName, p => p.Item.ItemManager.Name);

        /// <summary>
        /// ERPId
        /// </summary>
        [Label("ERPId")]
        public static readonly Property<String> ErpKeyProperty=P<Requirement>.Register(e=>e.ErpKey);
       
        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<String> SourceKeyProperty=P<Requirement>.Register(e=>e.SourceKey);
        #endregion

        #region 属性
        /// <summary>
        /// 行号
        /// </summary>
        public int LineNo { get { return GetProperty(LineNoProperty); } set { SetProperty(LineNoProperty, value); } }

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal RequireQty { get { return GetProperty(RequireQtyProperty); } set { SetProperty(RequireQtyProperty, value); } }

        /// <summary>
        /// 原需求数
        /// </summary>
        public decimal SourceRequireQty { get { return GetProperty(SourceRequireQtyProperty); } set { SetProperty(SourceRequireQtyProperty, value); } }

        /// <summary>
        /// 指定项目号
        /// </summary>
        public string Project { get { return GetProperty(ProjectProperty); } set { SetProperty(ProjectProperty, value); } }

        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AllottedQty { get { return GetProperty(AllottedQtyProperty); } set { SetProperty(AllottedQtyProperty, value); } }

        /// <summary>
        /// 完工数量
        /// </summary>
        public decimal FinishQty { get { return GetProperty(FinishQtyProperty); } set { SetProperty(FinishQtyProperty, value); } }

        /// <summary>
        /// 取消数量
        /// </summary>
        public decimal CancelQty { get { return GetProperty(CancelQtyProperty); } set { SetProperty(CancelQtyProperty, value); } }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// 指定货主Id
        /// </summary>
        public Double? CustomerId { get { return GetRefNullableId(CustomerIdProperty); } set { SetRefNullableId(CustomerIdProperty, value); } }

        /// <summary>
        /// 指定货主
        /// </summary>
        public Customer Customer { get { return GetRefEntity(CustomerProperty); } set { SetRefEntity(CustomerProperty, value); } }

        /// <summary>
        /// 指定库区Id
        /// </summary>
        public Double? StorageAreaId { get { return GetRefNullableId(StorageAreaIdProperty); } set { SetRefNullableId(StorageAreaIdProperty, value); } }

        /// <summary>
        /// 指定库区
        /// </summary>
        public StorageArea StorageArea { get { return GetRefEntity(StorageAreaProperty); } set { SetRefEntity(StorageAreaProperty, value); } }

        /// <summary>
        /// 指定库位Id
        /// </summary>
        public Double? AppointLocationId { get { return GetRefNullableId(AppointLocationIdProperty); } set { SetRefNullableId(AppointLocationIdProperty, value); } }

        /// <summary>
        /// 指定库位
        /// </summary>
        public StorageLocation AppointLocation { get { return GetRefEntity(AppointLocationProperty); } set { SetRefEntity(AppointLocationProperty, value); } }

        /// <summary>
        /// 指定LPN
        /// </summary>
        public string AppointLpn { get { return GetProperty(AppointLpnProperty); } set { SetProperty(AppointLpnProperty, value); } }

        /// <summary>
        /// 物料编码Id
        /// </summary>
        public double ItemId { get { return GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }

        /// <summary>
        /// 物料编码
        /// </summary>
        public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

        /// <summary>
        /// 物料规格
        /// </summary>
        public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get { return GetProperty(ItemUnitNameProperty); } }

        /// <summary>
        /// 行状态
        /// </summary>
        public AllocateState AllocateState { get { return GetProperty(AllocateStateProperty); } set { SetProperty(AllocateStateProperty, value); } }

        /// <summary>
        /// 指定批次Id
        /// </summary>
        public Double? LotId { get { return GetRefNullableId(LotIdProperty); } set { SetRefNullableId(LotIdProperty, value); } }

        /// <summary>
        /// 指定批次
        /// </summary>
        public Lot Lot { get { return GetRefEntity(LotProperty); } set { SetRefEntity(LotProperty, value); } }

        /// <summary>
        /// 库存调拨Id
        /// </summary>
        public Double InventoryAllocateId { get { return GetRefId(InventoryAllocateIdProperty); } set { SetRefId(InventoryAllocateIdProperty, value); } }

        /// <summary>
        /// 库存调拨
        /// </summary>
        public InventoryAllocate InventoryAllocate { get { return GetRefEntity(InventoryAllocateProperty); } set { SetRefEntity(InventoryAllocateProperty, value); } }

        /// <summary>
        /// 来源仓库
        /// </summary>
        public Double InvAllocateSourceWHId { get { return GetProperty(InvAllocateSourceWHIdProperty); } }

        /// <summary>
        /// 目标仓库
        /// </summary>
        public Double InvAllocateTargetWHId { get { return GetProperty(InvAllocateTargetWHIdProperty); } }

        /// <summary>
        /// 关闭日期
        /// </summary>
        public DateTime? CloseDate { get { return GetProperty(CloseDateProperty); } set { SetProperty(CloseDateProperty, value); } }

        /// <summary>
        /// 关闭人Id
        /// </summary>
        public Double? CloseById { get { return GetRefNullableId(CloseByIdProperty); } set { SetRefNullableId(CloseByIdProperty, value); } }

        /// <summary>
        /// 关闭人
        /// </summary>
        public Employee CloseBy { get { return GetRefEntity(CloseByProperty); } set { SetRefEntity(CloseByProperty, value); } }

        /// <summary>
        /// 周转规则Id
        /// </summary>
        public double TurnOverRuleId { get { return GetRefId(TurnOverRuleIdProperty); } set { SetRefId(TurnOverRuleIdProperty, value); } }

        /// <summary>
        /// 周转规则
        /// </summary>
        public TurnOverRule TurnOverRule { get { return GetRefEntity(TurnOverRuleProperty); } set { SetRefEntity(TurnOverRuleProperty, value); } }

        /// <summary>
        /// 分配规则Id
        /// </summary>
        public double AssignRuleId { get { return GetRefId(AssignRuleIdProperty); } set { SetRefId(AssignRuleIdProperty, value); } }

        /// <summary>
        /// 分配规则
        /// </summary>
        public AssignRule AssignRule { get { return GetRefEntity(AssignRuleProperty); } set { SetRefEntity(AssignRuleProperty, value); } }
           
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get { return GetProperty(CustomerNameProperty); } }

        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        public Boolean EnableExtPro { get { return GetProperty(EnableExtProProperty); } }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public String ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { SetProperty(ItemExtPropProperty, value); } }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public String ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { SetProperty(ItemExtPropNameProperty, value); } }

        /// <summary>
        /// 单据状态
        /// </summary>
        public AllocateState BillState { get { return GetProperty(BillStateProperty); } }

        /// <summary>
        /// 指定任务号
        /// </summary>
        public string AppointTaskNo { get { return GetProperty(AppointTaskNoProperty); } set { SetProperty(AppointTaskNoProperty, value); } }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? LotAtt01 { get { return GetProperty(LotAtt01Property); } set { SetProperty(LotAtt01Property, value); } }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? LotAtt02 { get { return GetProperty(LotAtt02Property); } set { SetProperty(LotAtt02Property, value); } }

        /// <summary>
        /// 收货日期
        /// </summary>
        public DateTime? LotAtt03 { get { return GetProperty(LotAtt03Property); } set { SetProperty(LotAtt03Property, value); } }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04 { get { return GetProperty(LotAtt04Property); } set { SetProperty(LotAtt04Property, value); } }

        /// <summary>
        /// 批次属性05
        /// </summary>
        public decimal? LotAtt05 { get { return GetProperty(LotAtt05Property); } set { SetProperty(LotAtt05Property, value); } }

        /// <summary>
        /// 批次属性06
        /// </summary>
        public string LotAtt06 { get { return GetProperty(LotAtt06Property); } set { SetProperty(LotAtt06Property, value); } }

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07 { get { return GetProperty(LotAtt07Property); } set { SetProperty(LotAtt07Property, value); } }

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08 { get { return GetProperty(LotAtt08Property); } set { SetProperty(LotAtt08Property, value); } }

        /// <summary>
        /// 批次属性09
        /// </summary>
        public string LotAtt09 { get { return GetProperty(LotAtt09Property); } set { SetProperty(LotAtt09Property, value); } }

        /// <summary>
        /// 批次属性10
        /// </summary>
        public string LotAtt10 { get { return GetProperty(LotAtt10Property); } set { SetProperty(LotAtt10Property, value); } }

        /// <summary>
        /// 批次属性11
        /// </summary>
        public string LotAtt11 { get { return GetProperty(LotAtt11Property); } set { SetProperty(LotAtt11Property, value); } }

        /// <summary>
        /// 批次属性12
        /// </summary>
        public DateTime? LotAtt12 { get { return GetProperty(LotAtt12Property); } set { SetProperty(LotAtt12Property, value); } }

        /// <summary>
        /// 是否批次管理
        /// </summary>
        public bool IsLotAtt { get { return GetProperty(IsLotAttProperty); } set { SetProperty(IsLotAttProperty, value); } }

        /// <summary>
        /// 已取消
        /// </summary>
        [Label("已取消")]
        public static readonly Property<bool> IsCancelProperty = P<Requirement>.Register(e => e.IsCancel);
        /// <summary>
        /// IsCancel is stored independently of CancelQty and AllocateState. No code in this class
        /// derives any one of them from the others, so callers that change one keep the rest
        /// consistent themselves.
        /// </summary>
        public bool IsCancel { get { return GetProperty(IsCancelProperty); } set { SetProperty(IsCancelProperty, value); } }

        /// <summary>
        /// 预留单号
        /// </summary>
        [Label("预留单号")]
        public static readonly Property<string> ReservationNoProperty = P<Requirement>.Register(e => e.ReservationNo);
        /// <summary>
        /// ReservationNo is a plain stored string. Its registration carries a label but no
        /// MaxLength attribute, unlike Project or AppointLpn, which are capped at 80.
        /// </summary>
        public string ReservationNo { get { return GetProperty(ReservationNoProperty); } set { SetProperty(ReservationNoProperty, value); } }

        /// <summary>
        /// 单位（需求数量的单位）
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<Requirement>.Register(e => e.Unit);
        /// <summary>
        /// Unit is stored on the row and describes RequireQty. It is separate from ItemUnitName,
        /// which is a read-only view of Item.Unit.Name, so the two can hold different text, and
        /// nothing in this class converts quantities between them.
        /// </summary>
        public string Unit { get { return GetProperty(UnitProperty); } set { SetProperty(UnitProperty, value); } }

        /// <summary>
        /// 交易单位
        /// </summary>
        [Label("交易单位")]
        public static readonly Property<string> TransUnitProperty = P<Requirement>.Register(e => e.TransUnit);
        /// <summary>
        /// TransUnit is a second stored unit string beside Unit. This entity keeps no conversion
        /// factor between the two, so any quantity expressed in TransUnit has to be converted by
        /// the code that uses it.
        /// </summary>
        public string TransUnit { get { return GetProperty(TransUnitProperty); } set { SetProperty(TransUnitProperty, value); } }

        /// <summary>
        /// 分配数量（同 AllottedQty）
        /// </summary>
        public decimal AssignQty { get { return AllottedQty; } set { AllottedQty = value; } }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string LotAtt01str { get { return GetProperty(LotAtt01strProperty); } set { SetProperty(LotAtt01strProperty, value); } }

        /// <summary>
        /// 失效日期
        /// </summary>
        public string LotAtt02str {  get { return GetProperty(LotAtt02strProperty); } set { SetProperty(LotAtt02strProperty, value); } }

        /// <summary>
        /// 收货日期
        /// </summary>
        public string LotAtt03str {  get { return GetProperty(LotAtt03strProperty); } set { SetProperty(LotAtt03strProperty, value); } }

        /// <summary>
        /// 批次属性11
        /// </summary>
        public string LotAtt11str {  get { return GetProperty(LotAtt11strProperty); } set { SetProperty(LotAtt11strProperty, value); } }

        /// <summary>
        /// 批次属性12
        /// </summary>
        public string LotAtt12str {  get { return GetProperty(LotAtt12strProperty); } set { SetProperty(LotAtt12strProperty, value); } }

        /// <summary>
        /// 库存可用数
        /// </summary>
        public decimal OnhandQty { get { return GetProperty(OnhandQtyProperty); } set { SetProperty(OnhandQtyProperty, value); } }

        /// <summary>
        /// ERP子库
        /// </summary>
        public double? SourceErpWarehouseId { get { return GetRefNullableId(SourceErpWarehouseIdProperty); } set { SetRefNullableId(SourceErpWarehouseIdProperty, value); } }

        /// <summary>
        /// 来源ERP子库
        /// </summary>
        public ErpWarehouse SourceErpWarehouse { get { return GetRefEntity(ErpWarehouseProperty); } set { SetRefEntity(ErpWarehouseProperty, value); } }

        /// <summary>
        /// ERP子库
        /// </summary>
        public double? ToErpWarehouseId { get { return GetRefNullableId(ToErpWarehouseIdProperty); } set { SetRefNullableId(ToErpWarehouseIdProperty, value); } }

        /// <summary>
        /// 目标ERP子库
        /// </summary>
        public ErpWarehouse ToErpWarehouse { get { return GetRefEntity(ToErpWarehouseProperty); } set { SetRefEntity(ToErpWarehouseProperty, value); } }

        /// <summary>
        /// 相关单号 
        /// </summary>
        public String OrderNo { get { return GetProperty(OrderNoProperty); } set { SetProperty(OrderNoProperty, value); } }

        /// <summary>
        /// 相关单行号
        /// </summary>
        public String OrderLineNo { get { return GetProperty(OrderLineNoProperty); } set { SetProperty(OrderLineNoProperty, value); } }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); }  }

        /// <summary>
        /// 物料负责人
        /// </summary>
        public String ItemManagerName { get { return GetProperty(ItemManagerNameProperty); } }

        /// <summary>
        /// ERPId
        /// </summary>
        public String ErpKey { get { return GetProperty(ErpKeyProperty); } set { SetProperty(ErpKeyProperty, value); } }

        /// <summary>
        /// 来源主键
        /// </summary>
        public String SourceKey { get { return GetProperty(SourceKeyProperty); } set { SetProperty(SourceKeyProperty, value); } }
       

        #endregion


        #region 扩展

        /// <summary>
        /// Fills in default allocation rules whenever the item on the row changes. Every change to
        /// a managed property passes through this override. Only a local set of the Item reference
        /// that changes its value triggers the rule lookup. For a positive ItemId, AssignRuleId and
        /// TurnOverRuleId are each resolved on their own. The item's limit data for the parent's
        /// source warehouse is tried first, then the rule returned by the controller's default
        /// lookup, and only if that rule is Actived. Otherwise the id and reference are cleared. A
        /// non-positive ItemId clears both rules at once. Example: limit data with AssignRuleId 7
        /// and no TurnOverRuleId gives AssignRuleId 7 plus the active default turnover rule, or 0.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // The base handler runs first, so its own processing of the change is complete before
            // the rule ids are rewritten here.
            base.OnPropertyChanged(e);
            // All three tests must hold. LocalSetValue restricts the reaction to values set
            // through the setter, excluding the other ManagedPropertyChangedSource cases. The
            // inequality skips sets that leave the value unchanged. Comparing against ItemProperty
            // means the rule assignments made below, which raise their own property changes and
            // re-enter this method, fail the test and cannot loop.
            if (e.Source == ManagedPropertyChangedSource.LocalSetValue && e.NewValue != e.OldValue && e.Property == ItemProperty)
            {
                // Both controllers are resolved from the application service container on each
                // qualifying change, not held in fields. This keeps the serializable entity free
                // of service references.
                var ruleController = CYVIVO.AppRuntime.Service.Resolve<RuleController>();
                // ItemExtController supplies the per-item limit data that can override the default
                // rules.
                var itemIOLimitCtrl = CYVIVO.AppRuntime.Service.Resolve<WMS.Common.ItemExtController>();
                // Ids are treated as positive numbers, so 0 or a negative value stands for no item
                // and sends control to the branch that clears both rules.
                if (ItemId > 0)
                {
                    // The lookup reads this.InventoryAllocate.SourceWHId, so the row must already
                    // be attached to its parent InventoryAllocate before Item is set. Otherwise
                    // this dereference fails. The result is keyed on the item and the source
                    // warehouse together, so the same item can carry different rules in different
                    // warehouses.
                    var itemIOLimit = itemIOLimitCtrl.GetItemIOLimitData(ItemId,this.InventoryAllocate.SourceWHId);
                    // The assign rule is taken from the limit data only when the data exists and
                    // its nullable AssignRuleId actually has a value. A record that names only a
                    // turnover rule still falls through to the default assign rule here.
                    if (itemIOLimit != null && itemIOLimit.AssignRuleId.HasValue)
                    {
                        // Only the id is written. The AssignRule reference registered on
                        // AssignRuleIdProperty is bound to that id.
                        this.AssignRuleId = itemIOLimit.AssignRuleId.Value;
                    }
                    else
                    {
                        // There is no usable item-specific assign rule, so the controller is asked
                        // for the rule it returns for these arguments, held here as the default.
                        var defaultRule = ruleController.GetAssignRuleData(String.Empty,true);
                        // A default that exists but is not in the Actived state is ignored, so an
                        // inactive rule is never attached to a new line.
                        if (defaultRule != null && defaultRule.State == State.Actived)
                        {
                            // The default rule's Id is copied into the non-nullable AssignRuleId.
                            this.AssignRuleId = defaultRule.Id;
                        }
                        else
                        {
                            // With no item-specific or active default rule, the id is set to 0,
                            // the value this non-nullable reference uses for no rule.
                            this.AssignRuleId = 0;
                            // The entity reference is cleared as well as the id, so AssignRule
                            // does not keep a rule left over from the previous item.
                            this.AssignRule = null;
                        }
                    }
                    // The turnover rule is decided independently of the assign rule. Limit data
                    // can supply one, both or neither, and each missing one falls back on its own.
                    if (itemIOLimit != null && itemIOLimit.TurnOverRuleId.HasValue)
                    {
                        // This uses the same pattern as the assign rule: an item-and-warehouse
                        // specific turnover rule wins over any default.
                        this.TurnOverRuleId = itemIOLimit.TurnOverRuleId.Value;
                    }
                    else
                    {
                        // This asks for the default turnover rule with the same argument pattern
                        // used for the default assign rule above.
                        var defaultRule = ruleController.GetTurnOverRuleData(String.Empty,true);
                        // As with the assign rule, only an existing rule in the Actived state is
                        // accepted as the default.
                        if (defaultRule != null && defaultRule.State == State.Actived)
                        {
                            // The active default's Id is stored, and the TurnOverRule reference
                            // follows from that id.
                            this.TurnOverRuleId = defaultRule.Id;
                        }
                        else
                        {
                            // With no turnover rule available, the id is reset to 0 rather than
                            // keeping the previous item's rule.
                            this.TurnOverRuleId = 0;
                            // The cached TurnOverRule entity is cleared together with its id.
                            this.TurnOverRule = null;
                        }
                    }
                }
                else
                {
                    // The item was cleared or given a non-positive id, so both rules are reset
                    // without any controller lookup. This branch does not touch InventoryAllocate,
                    // so it also works on a row not yet attached to a parent.
                    this.TurnOverRuleId = 0;
                    // The TurnOverRule reference is cleared alongside its id.
                    this.TurnOverRule = null;
                    // The assign rule is cleared in the same way, so a row without an item carries
                    // neither rule.
                    this.AssignRuleId = 0;
                    // The AssignRule reference is cleared last, which leaves both id and entity
                    // empty for the row.
                    this.AssignRule = null;
                }
            }
        }

        #endregion
    }
}
