/*
 * Defines the sow-station root entity: a station with Qty grid cells per row and LineQty rows,
 * belonging to a warehouse, holding a lazily loaded list of SowResources cells and an optional
 * bound wave plan code. Each field is a registered managed property, and the CLR properties
 * forward to GetProperty/SetProperty or to the reference and lazy-list accessors, so the framework
 * tracks every value and change. When the UI edits Qty or LineQty, the change handler recomputes
 * SumQty. The R_ members expose read-only text for label printing.
 */
using CYVIVO.WMS.Shipment.WavePlans.Configs;
using System;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 实体类：播种工位
    /// </summary>
    [Serializable, RootEntity]
    [EntityWithConfig(typeof(SowStationCodeConfig))]
    [ConditionQueryType(typeof(SowStationCriteria))]
    [DisplayMember("Code")]
    [Label("播种工位")]
    public class SowStation : DataEntity, IStateEntity
    {
        #region Property Definitions

        /// <summary>
        /// Code 属性定义
        /// </summary>
        [Required, NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SowStation>.Register(e => e.Code);

        /// <summary>
        /// Name 属性定义
        /// </summary>
        [Required, NotDuplicate]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SowStation>.Register(e => e.Name);

        /// <summary>
        /// Qty 属性定义
        /// </summary>
        [Label("单行播种格数")]
        public static readonly Property<int> QtyProperty = P<SowStation>.Register(e => e.Qty);

        /// <summary>
        /// LineQty 属性定义
        /// </summary>
        [Label("行数")]
        public static readonly Property<int> LineQtyProperty = P<SowStation>.Register(e => e.LineQty);

        /// <summary>
        /// SumQty 属性定义 总播种格数
        /// </summary>
        [Label("总播种格数")]
        public static readonly Property<int> SumQtyProperty = P<SowStation>.Register(e => e.SumQty);

        /// <summary>
        /// SowStationType 属性定义 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<SowStationType> SowStationTypeProperty = P<SowStation>.Register(e => e.SowStationType);

        /// <summary>
        /// SowStationCategory 属性定义 分类
        /// </summary>
        [Label("分类")]
        public static readonly Property<SowStationCategory> SowStationCategoryProperty = P<SowStation>.Register(e => e.SowStationCategory);

        /// <summary>
        /// WarehouseId 属性定义
        /// </summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<SowStation>.RegisterRefId(e => e.WarehouseId);

        /// <summary>
        /// Warehouse 属性定义
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<SowStation>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// State 属性定义 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<CYVIVO.Domain.State> StateProperty = P<SowStation>.Register(e => e.State);

        /// <summary>
        /// SowResourcesList 属性定义
        /// </summary>
        public static readonly ListProperty<EntityList<SowResources>> SowResourcesListProperty = P<SowStation>.RegisterList(e => e.SowResourcesList);

        /// <summary>
        /// WavePlanCode 属性定义
        /// </summary>
        [Label("绑定波次号")]
        public static readonly Property<string> WavePlanCodeProperty = P<SowStation>.Register(e => e.WavePlanCode);

        #endregion

        #region Property CLR Definitions

        /// <summary>
        /// Code 属性
        /// </summary>
        public string Code
        {
            // Accessors read and write through the registered property objects rather than backing
            // fields, so attributes such as Required and NotDuplicate on CodeProperty take effect
            // through the framework; a new property needs both a Register call above and an
            // accessor pair here.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name 属性
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Qty 属性
        /// </summary>
        public int Qty
        {
            // Qty and LineQty have no range check here; ValidateSaveSowStation in the controller
            // rejects values below 1.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// LineQty 属性
        /// </summary>
        public int LineQty
        {
            get { return GetProperty(LineQtyProperty); }
            set { SetProperty(LineQtyProperty, value); }
        }

        /// <summary>
        /// SumQty 属性 总播种格数
        /// </summary>
        public int SumQty
        {
            // SumQty is stored, not computed on read: it changes only through this setter or the
            // UI-driven recalculation in OnPropertyChanged, so code that sets Qty or LineQty by
            // other means must set SumQty itself.
            get { return GetProperty(SumQtyProperty); }
            set { SetProperty(SumQtyProperty, value); }
        }

        /// <summary>
        /// SowStationType 属性 类型
        /// </summary>
        public SowStationType SowStationType
        {
            get { return GetProperty(SowStationTypeProperty); }
            set { SetProperty(SowStationTypeProperty, value); }
        }

        /// <summary>
        /// SowStationCategory 属性 分类
        /// </summary>
        public SowStationCategory SowStationCategory
        {
            get { return GetProperty(SowStationCategoryProperty); }
            set { SetProperty(SowStationCategoryProperty, value); }
        }

        /// <summary>
        /// WarehouseId 属性
        /// </summary>
        public double WarehouseId
        {
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Warehouse 属性
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            // The reference is registered with WarehouseIdProperty as its id, so Warehouse and
            // WarehouseId describe the same referenced warehouse.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// State 属性 状态
        /// </summary>
        public CYVIVO.Domain.State State
        {
            // Code lookups such as GetSowStationByCode and GetSowStationsBySowSationCode ask for
            // Active stations, and DeleteSowStationDatas requires Inactive ones.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// SowResourcesList 属性
        /// </summary>
        public CYVIVO.Domain.EntityList<SowResources> SowResourcesList
        {
            // There is no setter because the list comes from GetLazyList; callers add to the
            // returned list, as ChangeSowStationSowResources does when it creates cells.
            get { return GetLazyList(SowResourcesListProperty); }
        }

        /// <summary>
        /// WavePlanCode 属性
        /// </summary>
        public string WavePlanCode
        {
            // string.Empty means unbound: the controller finds free stations, blocks deletion and
            // blocks binding by comparing this value with string.Empty, and unbinding writes
            // string.Empty back.
            get { return GetProperty(WavePlanCodeProperty); }
            set { SetProperty(WavePlanCodeProperty, value); }
        }

        #endregion

        #region 属性改变事件

        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only changes flagged FromUIOperating go on; any other source returns here without
            // touching SumQty.
            if (e.Source != ManagedPropertyChangedSource.FromUIOperating) return;

            // Compares by property name so either factor triggers the update; SumQty's own name
            // never matches, so the assignment below does not trigger another recalculation.
            if (e.Property.Name == QtyProperty.Name || e.Property.Name == LineQtyProperty.Name)
            {
                // Example: Qty 10 and LineQty 3 give SumQty 30; while either factor is still 0 the
                // total is 0.
                this.SumQty = this.Qty * this.LineQty;
            }
        }

        #endregion

        #region 打印字段
        // 标签打印的字段（R_ 前缀），取值与打印转换一致
        public string R_WarehouseCode => this.Warehouse?.Code;
        /// <summary>
        /// Both warehouse fields use ?. and so yield null instead of throwing when Warehouse is
        /// null.
        /// </summary>
        public string R_WarehouseName => this.Warehouse?.Name;
        /// <summary>
        /// Enum values are printed through ToLabel rather than as raw enum names.
        /// </summary>
        public string R_SowStationType => this.SowStationType.ToLabel();
        public string R_SowStationCategory => this.SowStationCategory.ToLabel();
        #endregion
    }
}
