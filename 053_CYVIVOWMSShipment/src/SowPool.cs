/*
 * Defines the SowPool entity, one row per wave plan assignment line, and the classes that store
 * it, query it and hook its save. SowPool keeps its own fields in the framework's managed property
 * store: codes, quantities, a sowing flag and references to an item, a wave plan assignment and a
 * storage location. Its read-only view properties follow those references to show codes and names
 * from related records. SowPoolConfig maps the entity to the SOW_POOL table and widens two text
 * columns. SowPoolCriteria carries a SowPoolIds string and builds its result list by handing
 * itself to WaveSowController.GetSowPool.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Transactions;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using CYVIVO.MetaModel;
using CYVIVO.Core;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Shipment
{
    using Items;
    using LES;
    using Oauth2Request;
    using Services;
    using Warehouses;
    

    /// <summary>
    /// 播种池实体类
    /// </summary>
    [Serializable]
    [MetaModel.ConditionQueryType(typeof(SowPoolCriteria))]
    [ObjectModel.Label("播种池")]
    [RootEntity]
    public class SowPool : DataEntity
    {

        #region 字段的相关操作

        /// <summary>
        /// 行号
        /// </summary>
        [ObjectModel.Label("行号")]
        public static readonly Property<string> LineNoProperty = P<SowPool>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Read and write go through GetProperty and SetProperty keyed by LineNoProperty, not
            // through a backing field; no code in this class assigns or formats the value, so any
            // numbering comes from callers.
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }
        /// <summary>
        /// 波次计划编码
        /// </summary>
        [ObjectModel.Label("波次计划编码")]
        [Required]
        public static readonly Property<string> WavePlanCodeProperty = P<SowPool>.Register(e => e.WavePlanCode);
        /// <summary>
        /// 波次计划编码
        /// </summary>
        public string WavePlanCode
        {
            // WavePlanCodeProperty is the only property in this class marked with the Required
            // attribute; the others may stay empty.
            get { return this.GetProperty(WavePlanCodeProperty); }
            // The setter stores the value in the managed property slot registered above, the same
            // pattern every writable property in this class follows.
            set { this.SetProperty(WavePlanCodeProperty, value); }
        }
        /// <summary>
        /// 批次
        /// </summary>
        [ObjectModel.Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<SowPool>.Register(e => e.LotCode);

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            // Unlike the two extended-property strings, LotCode carries no MaxLength attribute, so
            // this class sets no length limit for it.
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
        /// LPN
        /// </summary>
        [ObjectModel.Label("LPN")]
        public static readonly Property<string> LpnProperty = P<SowPool>.Register(e => e.Lpn);

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            // A plain string property with no validation attribute.
            get { return this.GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }
        /// <summary>
        /// 可播种数
        /// </summary>
        [ObjectModel.Label("可播种数")]
        public static readonly Property<decimal> AvailableSowQtyProperty = P<SowPool>.Register(e => e.AvailableSowQty);

        /// <summary>
        /// 可播种数
        /// </summary>
        public decimal AvailableSowQty
        {
            // AvailableSowQty, SowQty and UnSowQty are three independent decimals; no code in this
            // class derives one from another or keeps them consistent.
            get { return this.GetProperty(AvailableSowQtyProperty); }
            set { this.SetProperty(AvailableSowQtyProperty, value); }
        }
        /// <summary>
        /// 已播种数
        /// </summary>
        [ObjectModel.Label("已播种数量")]
        public static readonly Property<decimal> SowQtyProperty = P<SowPool>.Register(e => e.SowQty);

        /// <summary>
        /// 已播种数
        /// </summary>
        public decimal SowQty
        {
            get { return this.GetProperty(SowQtyProperty); }
            set { this.SetProperty(SowQtyProperty, value); }
        }
        /// <summary>
        /// 未播种数
        /// </summary>
        [ObjectModel.Label("未播种数量")]
        public static readonly Property<decimal> UnSowQtyProperty = P<SowPool>.Register(e => e.UnSowQty);

        /// <summary>
        /// 未播种数
        /// </summary>
        public decimal UnSowQty
        {
            // UnSowQty is stored, not computed: for example, raising SowQty from 0 to 3 on a row
            // with AvailableSowQty 10 leaves UnSowQty at whatever value it already had, so callers
            // that change SowQty must set this as well if the two are to agree.
            get { return this.GetProperty(UnSowQtyProperty); }
            set { this.SetProperty(UnSowQtyProperty, value); }
        }
        /// <summary>
        /// 播种中
        /// </summary>
        [ObjectModel.Label("播种中")]
        public static readonly Property<bool> IsSowingProperty = P<SowPool>.Register(e => e.IsSowing);

        /// <summary>
        /// 播种中
        /// </summary>
        public bool IsSowing
        {
            // Plain flag held in the property store; no code in this class sets or clears it.
            get { return this.GetProperty(IsSowingProperty); }
            set { this.SetProperty(IsSowingProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<SowPool>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            // The reference id is read through GetRefId and cast to double; ItemProperty below is
            // registered on this same ItemIdProperty, so the id and the Item entity describe one
            // reference.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SowPool>.RegisterRef(e => e.Item, ItemIdProperty);


        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // The referenced Item is the starting point of the ItemCode, ItemName,
            // SpecificationModel and Unit view properties below.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 波次分配ID
        /// </summary>
        public static readonly IRefIdProperty WavePlanAssignIdProperty = P<SowPool>.RegisterRefId(e => e.WavePlanAssignId, ReferenceType.Normal);

        /// <summary>
        /// 波次分配ID
        /// </summary>
        public double WavePlanAssignId
        {
            // Same double-cast pattern as ItemId; WavePlanAssignProperty below is registered on
            // this id property.
            get { return (double)GetRefId(WavePlanAssignIdProperty); }
            set { SetRefId(WavePlanAssignIdProperty, value); }
        }
        /// <summary>
        /// 波次分配
        /// </summary>
        public static readonly RefEntityProperty<WavePlanAssign> WavePlanAssignProperty = 
            P<SowPool>.RegisterRef(e => e.WavePlanAssign, WavePlanAssignIdProperty);


        /// <summary>
        /// 波次分配
        /// </summary>
        public WavePlanAssign WavePlanAssign
        {
            // WavePlanAssignLineNo, SoNos, WarehouseCode and SowStationCode all reach their values
            // through this reference, going on through either WavePlanDetail or WavePlan.
            get { return GetRefEntity(WavePlanAssignProperty); }
            set { SetRefEntity(WavePlanAssignProperty, value); }
        }
        /// <summary>
        /// 库存状态
        /// </summary>
        [ObjectModel.Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<SowPool>.Register(e => e.OnhandState);

        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            // The property holds a value of the OnhandState type from the inventory namespace; it
            // is a plain stored field, not a reference.
            get { return this.GetProperty(OnhandStateProperty); }
            set { this.SetProperty(OnhandStateProperty, value); }
        }
        /// <summary>
        /// 库位ID
        /// </summary>
        [ObjectModel.Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<SowPool>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);

        /// <summary>
        /// 库位ID
        /// </summary>
        public double StorageLocationId
        {
            // Unlike the item and wave plan assignment ids, this id property carries its own Label
            // attribute.
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = 
            P<SowPool>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);


        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            // StorageLocationCode below reads Code through this reference.
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [ObjectModel.Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<SowPool>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // MaxLength on the property is 120, while SowPoolConfig sets the column length for
            // this property to 480.
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [ObjectModel.Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<SowPool>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            // Shares its label with ItemExtProp but is a separate column; MaxLength here is 500,
            // and SowPoolConfig sets the column length to 2000.
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 项目号
        /// </summary>
        [ObjectModel.Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<SowPool>.Register(e => e.ProjectNo);

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo
        {
            get { return this.GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [ObjectModel.Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<SowPool>.Register(e => e.StorerCode);

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode
        {
            // StorerCode is kept as a plain code string, not as a reference to another entity.
            get { return this.GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }
        /// <summary>
        /// 任务号
        /// </summary>
        [ObjectModel.Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<SowPool>.Register(e => e.TaskNo);

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            get { return this.GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// 波次分配明细行号
        /// </summary>
        [ObjectModel.Label("波次分配明细行号")]
        public static readonly Property<string> WavePlanAssignLineNoProperty = P<SowPool>.RegisterView(e => e.WavePlanAssignLineNo, p => p.WavePlanAssign.WavePlanDetail.LineNo);

        /// <summary>
        /// 波次分配明细行号
        /// </summary>
        public string WavePlanAssignLineNo
        {
            // Registered with RegisterView on the path WavePlanAssign.WavePlanDetail.LineNo, so it
            // has no setter; it is a different value from this entity's own LineNo.
            get { return this.GetProperty(WavePlanAssignLineNoProperty); }
        }
        /// <summary>
        /// 发运单号
        /// </summary>
        [ObjectModel.Label("发运单号")]
        public static readonly Property<string> SoNosProperty = P<SowPool>.RegisterView(e => e.SoNos, p => p.WavePlanAssign.WavePlanDetail.SoNos);

        /// <summary>
        /// 发运单号
        /// </summary>
        public string SoNos
        {
            // Read-only view on the same WavePlanDetail as WavePlanAssignLineNo, returning its
            // SoNos string unchanged.
            get { return this.GetProperty(SoNosProperty); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        [ObjectModel.Label("仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<SowPool>.RegisterView(e => e.WarehouseCode, p => p.WavePlanAssign.WavePlan.Warehouse.Code);

        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseCode
        {
            // The view path goes three references deep: WavePlanAssign, then WavePlan, then
            // Warehouse, then Code.
            get { return this.GetProperty(WarehouseCodeProperty); }
        }
        /// <summary>
        /// 播种工位
        /// </summary>
        [ObjectModel.Label("播种工位")]
        public static readonly Property<string> SowStationCodeProperty = P<SowPool>.RegisterView(e => e.SowStationCode, p => p.WavePlanAssign.WavePlan.SowStation.Code);

        /// <summary>
        /// 播种工位
        /// </summary>
        public string SowStationCode
        {
            // Same route as WarehouseCode as far as WavePlan, then through SowStation to its Code.
            get { return this.GetProperty(SowStationCodeProperty); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SowPool>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Read-only; follows the Item reference to its Code.
            get { return this.GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SowPool>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [ObjectModel.Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<SowPool>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Read-only; follows the Item reference to its SpecificationModel.
            get { return this.GetProperty(SpecificationModelProperty); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [ObjectModel.Label("单位")]
        public static readonly Property<string> UnitProperty = P<SowPool>.RegisterView(e => e.Unit, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            // Returns the Name of the item's Unit, not a code, unlike the code-returning view
            // properties around it.
            get { return this.GetProperty(UnitProperty); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
        [ObjectModel.Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<SowPool>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);

        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            // Read-only; follows the StorageLocation reference to its Code.
            get { return this.GetProperty(StorageLocationCodeProperty); }
        }
        #endregion
    }

    /// <summary>
    /// 播种池实体配置类
    /// </summary>
    internal class SowPoolConfig : EntityConfig<SowPool>
    {
        /// <summary>
        /// Sets up how SowPool is stored: first the table mapping, then the column length
        /// adjustments, then phantom support.
        /// </summary>
        protected override void ConfigMeta()
        {
            
            // Binds the entity to the SOW_POOL table and maps its registered properties to
            // columns; the two length settings below adjust columns of properties mapped here.
            this.Meta.MapTable("SOW_POOL")
                .MapAllProperties();
                
            // The column lengths 480 and 2000 are each four times the MaxLength on the property
            // (120 × 4 and 500 × 4), so the database width and the validation limit are set in two
            // separate places.
            this.Meta.Property(SowPool.ItemExtPropProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(SowPool.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);

            // Called last, after the table and column settings.
            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 播种池查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [ObjectModel.Label("播种任务台查询实体")]
    public class SowPoolCriteria : Criteria
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public SowPoolCriteria() { }
        #endregion
        #region 字段的相关操作

        /// <summary>
        /// 播种池Id集合
        /// </summary>
        [ObjectModel.Label("播种池Id集合")]
        public static readonly Property<string> SowPoolIdsProperty = P<SowPoolCriteria>.Register(e => e.SowPoolIds);

        /// <summary>
        /// 播种池Id集合
        /// </summary>
        public string SowPoolIds
        {
            // SowPoolIds is one string, not a collection; this class does not parse or split it.
            get { return this.GetProperty(SowPoolIdsProperty); }
            set { this.SetProperty(SowPoolIdsProperty, value); }
        }
        #endregion
        #region 重写父类属性、方法
        /// <summary>
        /// Filtering is not done here: the criteria object is resolved to a WaveSowController from
        /// AppRuntime.Service, and GetSowPool receives the whole criteria and returns the
        /// EntityList used as the query result.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
            => AppRuntime.Service.Resolve<WaveSowController>().GetSowPool(this);
        #endregion
    }

    /// <summary>
    /// 播种池保存后事件
    /// </summary>
    [DisplayName("播种池保存后事件")]
    [System.ComponentModel.Description("播种池保存后回写物料扩展属性")]
    public class SowPoolSubmitted : OnSubmitted<SowPool>
    {
        protected override void Invoke(SowPool entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
