/*
 * Holds one patrol inspection record as a root entity that is stored in table
 * PQC_GLUE_PATROL_INSP. Each value sits in the entity's managed property store under a static
 * descriptor, and the public accessors only read or write that store. The production note and work
 * group are weak references kept as nullable double ids, each paired with a reference property
 * that resolves the entity from the same id. Several read-only properties are views that reach
 * through ProductionNote. The config class maps every property to a column except the defect
 * description and seven properties it takes off the table, gives OrderStatus a column default of
 * Producing, and turns on phantom data.
 */
#region Using Directives

using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.Resources.Employees;
using System;

#endregion

namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    /// <summary>
    /// 背胶巡检
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(GluePatrolInspCriteria))]
    // no config就表示不对单据部分字段进行单独控制
    [EntityWithConfig(typeof(NoConfig))]
    [EntityWithConfig(typeof(SampleBlockNoConfig))]
    [DisplayMember("No")]
    [Label("背胶巡检")]
    public class GluePatrolInsp : DataEntity
    {
        /// <summary>
        /// 检验单号
        /// </summary>
        [Label("检验单号")]
        [NotDuplicate]
        public static readonly Property<string> NoProperty = P<GluePatrolInsp>.Register(e => e.No);

        /// <summary>
        /// 检验单号
        /// </summary>
        public string No
        {
            // The value lives in the property store keyed by NoProperty, not in a field. The
            // NotDuplicate attribute on that descriptor carries the rule for this number, not this
            // accessor.
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<GluePatrolInsp>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Weak);

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        public double? ProductionNoteId
        {
            // The id is registered as double but read through the nullable accessor and cast to
            // double?, so a bill without a production note reads null rather than a number.
            get { return (double?)this.GetRefNullableId(ProductionNoteIdProperty); }
            // ProductionNoteProperty is registered on this same id property, so setting the id
            // here or setting ProductionNote below changes the one stored id and keeps the two in
            // step.
            set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 生产通知单
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<GluePatrolInsp>.RegisterRef(
            e => e.ProductionNote,
            ProductionNoteIdProperty);

        /// <summary>
        /// 生产通知单
        /// </summary>
        public ProductionNote ProductionNote
        {
            // The note is resolved from ProductionNoteIdProperty. Every view property further
            // down, from ProductionNoteNo to ProcessId, reads its value through this reference.
            get { return this.GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 背胶巡检明细
        /// </summary>
        [Label("背胶巡检明细")]
        public static readonly ListProperty<EntityList<GluePatrolInspDetail>> DetailListProperty = P<GluePatrolInsp>.RegisterList(e => e.DetailList);

        /// <summary>
        /// 背胶巡检
        /// </summary>
        public EntityList<GluePatrolInspDetail> DetailList
        {
            // There is no setter, so callers change details by adding to or removing from the
            // returned EntityList rather than by replacing the list.
            get { return this.GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<GluePatrolInsp>.Register(e => e.DefectCodes);

        /// <summary>
        /// 缺陷代码
        /// </summary>
        public string DefectCodes
        {
            // MaxLength(2000) on the descriptor caps this field. All defect codes for the bill
            // share that one string.
            get { return this.GetProperty(DefectCodesProperty); }
            set { this.SetProperty(DefectCodesProperty, value); }
        }

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectDescriptionProperty = P<GluePatrolInsp>.Register(e => e.JoinDefectDescription);

        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectDescription
        {
            // ConfigMeta leaves this property out of the table mapping, so it has no column and
            // holds only what is set on the object in memory.
            get { return this.GetProperty(JoinDefectDescriptionProperty); }
            set { this.SetProperty(JoinDefectDescriptionProperty, value); }
        }

        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量(㎡)")]
        public static readonly Property<decimal?> ExceptionQtyProperty = P<GluePatrolInsp>.Register(e => e.ExceptionQty);

        /// <summary>
        /// 异常数量
        /// </summary>
        public decimal? ExceptionQty
        {
            // The value is nullable, so "not recorded" (null) stays distinct from a recorded
            // quantity of 0. Its label gives the unit as square metres.
            get { return this.GetProperty(ExceptionQtyProperty); }
            set { this.SetProperty(ExceptionQtyProperty, value); }
        }

        /// <summary>
        /// 批次类型
        /// </summary>
        [Label("单据类别")]
        public static readonly Property<GluePatrolInspType> InspTypeProperty = P<GluePatrolInsp>.Register(e => e.InspType);

        /// <summary>
        /// 批次类型
        /// </summary>
        public GluePatrolInspType InspType
        {
            // The enum is not nullable, so this property has no "unset" state. It holds some
            // GluePatrolInspType member at every point.
            get { return this.GetProperty(InspTypeProperty); }
            set { this.SetProperty(InspTypeProperty, value); }
        }

        /// <summary>
        /// 样块编码
        /// </summary>
        [Label("样块编码")]
        public static readonly Property<string> SampleBlockNoProperty = P<GluePatrolInsp>.Register(e => e.SampleBlockNo);

        /// <summary>
        /// 样块编码
        /// </summary>
        public string SampleBlockNo
        {
            // The sample block code is free text with no length attribute, unlike the
            // 2000-character fields.
            get { return this.GetProperty(SampleBlockNoProperty); }
            set { this.SetProperty(SampleBlockNoProperty, value); }
        }

        /// <summary>
        /// 检型类型
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<GluePatrolInsp>.Register(e => e.InspectionType);

        /// <summary>
        /// 检型类型
        /// </summary>
        public InspectionType InspectionType
        {
            // Like InspType, this is a non-nullable enum. The inspection type and the bill
            // category are therefore two separate stored values.
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<GluePatrolInsp>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Weak);

        /// <summary>
        /// 班组Id
        /// </summary>
        public double? WorkGroupId
        {
            // The pattern matches ProductionNoteId: the id is stored as double and surfaced as
            // double?, so a missing work group reads null.
            get { return (double?)this.GetRefNullableId(WorkGroupIdProperty); }
            // WorkGroupProperty is registered on WorkGroupIdProperty, so writing this id also
            // changes which WorkGroup the reference below resolves to.
            set { this.SetRefNullableId(WorkGroupIdProperty, value); }
        }

        /// <summary>
        /// 班组
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<GluePatrolInsp>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);

        /// <summary>
        /// 班组
        /// </summary>
        public WorkGroup WorkGroup
        {
            // The work group is looked up from the stored WorkGroupId.
            get { return this.GetRefEntity(WorkGroupProperty); }
            set { this.SetRefEntity(WorkGroupProperty, value); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift?> ShiftProperty = P<GluePatrolInsp>.Register(e => e.Shift);

        /// <summary>
        /// 班次
        /// </summary>
        public WorkShift? Shift
        {
            // The shift is nullable, so a bill can be saved without one.
            get { return this.GetProperty(ShiftProperty); }
            set { this.SetProperty(ShiftProperty, value); }
        }

        /// <summary>
        /// 客户留样
        /// </summary>
        [Label("客户留样")]
        public static readonly Property<bool> IsCustomerSampleProperty = P<GluePatrolInsp>.Register(e => e.IsCustomerSample);

        /// <summary>
        /// 客户留样
        /// </summary>
        public bool IsCustomerSample
        {
            // This is a plain bool, so there is no third "unknown" state. A bill is either marked
            // as a customer sample or it is not.
            get { return this.GetProperty(IsCustomerSampleProperty); }
            set { this.SetProperty(IsCustomerSampleProperty, value); }
        }

        /// <summary>
        /// 出货抽检卷号
        /// </summary>
        [Label("出货抽检卷号")]
        [MaxLength(2000)]
        public static readonly Property<string> OqcVolumeNoSortiesProperty = P<GluePatrolInsp>.Register(e => e.OqcVolumeNoSorties);

        /// <summary>
        /// 出货抽检卷号
        /// </summary>
        public string OqcVolumeNoSorties
        {
            // The sampled roll numbers share one string capped at 2000 characters by the
            // descriptor's MaxLength.
            get { return this.GetProperty(OqcVolumeNoSortiesProperty); }
            set { this.SetProperty(OqcVolumeNoSortiesProperty, value); }
        }

        /// <summary>
        /// 草丝克重
        /// </summary>
        [Label("草丝克重")]
        public static readonly Property<decimal> SilkWeightProperty = P<GluePatrolInsp>.Register(e => e.SilkWeight);

        /// <summary>
        /// 草丝克重
        /// </summary>
        public decimal SilkWeight
        {
            // This weight is a non-nullable decimal, so it cannot hold "no value", unlike the base
            // cloth weight and silk cost, which are kept as strings.
            get { return this.GetProperty(SilkWeightProperty); }
            set { this.SetProperty(SilkWeightProperty, value); }
        }

        /// <summary>
        /// 草丝放耗
        /// </summary>
        [Label("草丝放耗")]
        public static readonly Property<string> SilkCostProperty = P<GluePatrolInsp>.Register(e => e.SilkCost);

        /// <summary>
        /// 草丝放耗
        /// </summary>
        public string SilkCost
        {
            // It is stored as text, so nothing in this entity checks that it is numeric.
            get { return this.GetProperty(SilkCostProperty); }
            set { this.SetProperty(SilkCostProperty, value); }
        }

        /// <summary>
        /// 底布克重
        /// </summary>
        [Label("底布克重")]
        public static readonly Property<string> BaseClothWeightProperty = P<GluePatrolInsp>.Register(e => e.BaseClothWeight);

        /// <summary>
        /// 底布克重
        /// </summary>
        public string BaseClothWeight
        {
            // It is kept as a string even though SilkWeight is a decimal. Comparisons between the
            // two need a conversion done elsewhere.
            get { return this.GetProperty(BaseClothWeightProperty); }
            set { this.SetProperty(BaseClothWeightProperty, value); }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<OrderStateEnum?> OrderStatusProperty = P<GluePatrolInsp>.Register(e => e.OrderStatus);

        /// <summary>
        /// 订单状态
        /// </summary>
        public OrderStateEnum? OrderStatus
        {
            // The property is nullable in the object, but ConfigMeta sets the column default to
            // OrderStateEnum.Producing.
            get { return this.GetProperty(OrderStatusProperty); }
            set { this.SetProperty(OrderStatusProperty, value); }
        }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GluePatrolInsp>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);

        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // This is a view of ProductionNote.No with no setter. It follows whatever note
            // ProductionNoteId points to.
            get { return GetProperty(ProductionNoteNoProperty); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GluePatrolInsp>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);

        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            // This is a read-only view of ProductionNote.ContractNo through the same reference.
            get { return GetProperty(ContractNoProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<GluePatrolInsp>.RegisterView(e => e.CustomerName, p => p.ProductionNote.CustShortName);

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // The descriptor is registered as a view onto ProductionNote.CustShortName, so the
            // value shown comes from the note's short customer name.
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 订单批量
        /// </summary>
        [Label("订单批量(㎡)")]
        public static readonly Property<decimal?> OrderPlanAreaProperty = P<GluePatrolInsp>.RegisterView(e => e.OrderPlanArea, p => p.ProductionNote.Qty);

        /// <summary>
        /// 订单批量
        /// </summary>
        public decimal? OrderPlanArea
        {
            // The view reads ProductionNote.Qty. The label gives its unit as square metres, and it
            // is paired with OrderFinishArea below.
            get { return GetProperty(OrderPlanAreaProperty); }
        }

        /// <summary>
        /// 订单卷数
        /// </summary>
        [Label("订单卷数")]
        public static readonly Property<decimal?> OrderPlanQtyProperty = P<GluePatrolInsp>.RegisterView(e => e.OrderPlanQty, p => p.ProductionNote.BoxQty);

        /// <summary>
        /// 订单卷数
        /// </summary>
        public decimal? OrderPlanQty
        {
            // The view reads ProductionNote.BoxQty, which is the planned count matched against
            // OrderFinishQty.
            get { return GetProperty(OrderPlanQtyProperty); }
        }

        /// <summary>
        /// 已产批量
        /// </summary>
        [Label("已产批量(㎡)")]
        public static readonly Property<decimal?> OrderFinishAreaProperty = P<GluePatrolInsp>.RegisterView(e => e.OrderFinishArea, p => p.ProductionNote.TheoryFinishQty);

        /// <summary>
        /// 已产批量
        /// </summary>
        public decimal? OrderFinishArea
        {
            // The view reads ProductionNote.TheoryFinishQty. Progress in area is this value over
            // OrderPlanArea; for example, 600 of 1000 gives 60%.
            get { return GetProperty(OrderFinishAreaProperty); }
        }

        /// <summary>
        /// 已产卷数
        /// </summary>
        [Label("已产卷数")]
        public static readonly Property<decimal?> OrderFinishQtyProperty = P<GluePatrolInsp>.RegisterView(e => e.OrderFinishQty, p => p.ProductionNote.FinishBoxQty);

        /// <summary>
        /// 已产卷数
        /// </summary>
        public decimal? OrderFinishQty
        {
            // The view reads ProductionNote.FinishBoxQty, which is the produced count matched
            // against OrderPlanQty.
            get { return GetProperty(OrderFinishQtyProperty); }
        }

        /// <summary>
        /// 机台工序
        /// </summary>
        [Label("机台")]
        public static readonly Property<double?> WipResourceIdProperty = P<GluePatrolInsp>.RegisterView(e => e.WipResourceId, p => p.ProductionNote.MachineId);

        /// <summary>
        /// 机台工序
        /// </summary>
        public double? WipResourceId
        {
            // This is the machine id taken from ProductionNote.MachineId. It is a double?, in line
            // with the other ids in this entity.
            get { return GetProperty(WipResourceIdProperty); }
        }

        /// <summary>
        /// 机台工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<GluePatrolInsp>.RegisterView(e => e.ProcessId, p => p.ProductionNote.ProcessId);

        /// <summary>
        /// 机台工序
        /// </summary>
        public double? ProcessId
        {
            // This is the process id taken from ProductionNote.ProcessId, read-only like the other
            // views.
            get { return GetProperty(ProcessIdProperty); }
        }

        /// <summary>
        /// 异常卷号
        /// </summary>
        [Label("异常卷号")]
        public static readonly Property<string> ExceptVolumeNosProperty = P<GluePatrolInsp>.Register(e => e.ExceptVolumeNos);

        /// <summary>
        /// 异常卷号
        /// </summary>
        public string ExceptVolumeNos
        {
            // ConfigMeta marks this property DontMapColumn, so the abnormal roll numbers are never
            // written to the table and exist only on the loaded object.
            get { return this.GetProperty(ExceptVolumeNosProperty); }
            set { this.SetProperty(ExceptVolumeNosProperty, value); }
        }

        /// <summary>
        /// 织距
        /// </summary>
        [Label("织距")]
        public static readonly Property<string> StitchRateAllProperty = P<GluePatrolInsp>.Register(e => e.StitchRateAll);

        /// <summary>
        /// 织距
        /// </summary>
        public string StitchRateAll
        {
            // This property is not mapped to a column, so the stitch rate text is lost when the
            // bill is reloaded unless something fills it again.
            get { return this.GetProperty(StitchRateAllProperty); }
            set { this.SetProperty(StitchRateAllProperty, value); }
        }

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeAllProperty = P<GluePatrolInsp>.Register(e => e.GaugeAll);

        /// <summary>
        /// 行距
        /// </summary>
        public string GaugeAll
        {
            // This is unmapped like StitchRateAll. Its value lasts only as long as the in-memory
            // entity.
            get { return this.GetProperty(GaugeAllProperty); }
            set { this.SetProperty(GaugeAllProperty, value); }
        }

        /// <summary>
        /// 草丝颜色
        /// </summary>
        [Label("草丝颜色")]
        public static readonly Property<string> ColorAllProperty = P<GluePatrolInsp>.Register(e => e.ColorAll);

        /// <summary>
        /// 草丝颜色
        /// </summary>
        public string ColorAll
        {
            // This is unmapped. The colour text is held only on the object.
            get { return this.GetProperty(ColorAllProperty); }
            set { this.SetProperty(ColorAllProperty, value); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameAllProperty = P<GluePatrolInsp>.Register(e => e.ItemNameAll);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemNameAll
        {
            // This is unmapped. The product name text is held only on the object.
            get { return this.GetProperty(ItemNameAllProperty); }
            set { this.SetProperty(ItemNameAllProperty, value); }
        }

        /// <summary>
        /// 产线Id
        /// </summary>
        [Label("产线Id")]
        public static readonly Property<Int32> LineIdDonMapProperty = P<GluePatrolInsp>.Register(e => e.LineIdDonMap);

        /// <summary>
        /// 产线Id
        /// </summary>
        public Int32 LineIdDonMap
        {
            // This is an unmapped, non-nullable int, so it cannot hold "no line". A new object has
            // no stored value to load it from.
            get { return this.GetProperty(LineIdDonMapProperty); }
            set { this.SetProperty(LineIdDonMapProperty, value); }
        }

        /// <summary>
        /// 明细状态
        /// </summary>
        [Label("明细状态")]
        public static readonly Property<int?> DetailStateProperty = P<GluePatrolInsp>.Register(e => e.DetailState);

        /// <summary>
        /// 明细状态
        /// </summary>
        public int? DetailState
        {
            // This is an unmapped, nullable int, so a detail state that was never set reads null.
            get { return this.GetProperty(DetailStateProperty); }
            set { this.SetProperty(DetailStateProperty, value); }
        }
    }

    /// <summary>
    /// 实体配置类
    /// </summary>
    class GluePatrolInspConfig : EntityConfig<GluePatrolInsp>
    {
        /// <summary>
        /// Mapping starts from every property except JoinDefectDescription. The seven DontMapColumn
        /// calls then take further properties off the table one by one. A new stored property needs
        /// no extra line, but a new in-memory-only property must be added to that list.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射除了"缺陷代码描述"以外的所有属性为同名字段
            this.Meta.MapTable("PQC_GLUE_PATROL_INSP") // Map静态方法帮助类MetaExtension 
                .MapAllPropertiesExcept(GluePatrolInsp.JoinDefectDescriptionProperty); // MapAllPropertiesExcept：Map方法帮助类MetaExtension

            //不映射单据部分字段
            Meta.Property(GluePatrolInsp.ExceptVolumeNosProperty).DontMapColumn();//异常卷号
            // LineIdDonMap has no column. Together with DetailState and ExceptVolumeNos, it is
            // filled only on the object.
            Meta.Property(GluePatrolInsp.LineIdDonMapProperty).DontMapColumn();//产线Id
            Meta.Property(GluePatrolInsp.DetailStateProperty).DontMapColumn();//明细状态
            // StitchRateAll, GaugeAll, ColorAll and ItemNameAll are likewise kept out of the
            // table, so queries cannot filter on them as columns.
            Meta.Property(GluePatrolInsp.StitchRateAllProperty).DontMapColumn();//织距
            Meta.Property(GluePatrolInsp.GaugeAllProperty).DontMapColumn();//行距
            Meta.Property(GluePatrolInsp.ColorAllProperty).DontMapColumn();//草丝颜色
            // This is the last property taken off the table. After this point, every remaining
            // property that is not a view keeps its own same-named column.
            Meta.Property(GluePatrolInsp.ItemNameAllProperty).DontMapColumn();//产品名称


            //订单状态--默认值
            this.Meta.Property(GluePatrolInsp.OrderStatusProperty).ColumnMeta.DefaultValue = OrderStateEnum.Producing;

            //启用幽灵数据
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);

        }
    }
}
