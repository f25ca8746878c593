/*
 * Defines a root entity with a double key that carries one row of the grass-silk scheduling
 * summary by product. Each row holds the scheduling number and type, sort index, factory, process,
 * machine, bill state, planned start and end dates, item, quantity and product model. Most columns
 * are plain registered properties, but the machine and the item are each an id property with an
 * entity reference bound to it. Some facts appear twice in different forms, such as the factory id
 * beside its name and the machine reference beside a machine text, and nothing in this class keeps
 * those pairs in step.
 */
using CYVIVO.ZENNOTIA.BaseData.Andons;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using System;
using SchedulinType = CYVIVO.MES.ProductionScheduling.SapOrderType;

namespace CYVIVO.MES.ProductionSchedulings.GrassSilks.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("草丝排产按产品汇总")]
    public class GrasssilkSchedulingViewModel : Entity<double>
    {
        #region 数据状态
        /// <summary>
        /// State is a SchedulingState, separate from BillState further down. The two are set
        /// independently, and neither is derived from the other here.
        /// </summary>
        [Label("数据状态")]
        public static readonly Property<SchedulingState> StateProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.State);
        /// <summary>
        /// 数据状态
        /// </summary>
        public SchedulingState State { get => GetProperty(StateProperty); set { SetProperty(StateProperty, value); } }
        #endregion

        #region 排产单号
        [Label("排产单号")]
        public static readonly Property<string> NoProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.No);
        /// <summary>
        /// 排产单号
        /// </summary>
        public string No { get => GetProperty(NoProperty); set { SetProperty(NoProperty, value); } }
        #endregion

        #region 排产类型
        /// <summary>
        /// SchedulinType is a using alias, so this property holds a SapOrderType from
        /// CYVIVO.MES.ProductionScheduling. The alias must keep that exact spelling for this line
        /// to compile.
        /// </summary>
        [Label("排产类型")]
        public static readonly Property<SchedulinType> SchedulingTypeProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.SchedulingType);
        /// <summary>
        /// 排产类型
        /// </summary>
        public SchedulinType SchedulingType { get => GetProperty(SchedulingTypeProperty); set { SetProperty(SchedulingTypeProperty, value); } }
        #endregion

        #region 排序
        /// <summary>
        /// A plain int with no uniqueness or range check in this class, so two rows can share the
        /// same value.
        /// </summary>
        [Label("排序")]
        public static readonly Property<int> SortIndexProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.SortIndex);
        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex { get => GetProperty(SortIndexProperty); set { SetProperty(SortIndexProperty, value); } }
        #endregion

        #region 工厂Id
        /// <summary>
        /// The factory is kept as a bare double id rather than a reference property, so no factory
        /// entity is loaded through this view model. FactoryName has to be filled alongside it.
        /// </summary>
        [Label("工厂Id")]
        public static readonly Property<double> FactoryIdProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.FactoryId);
        /// <summary>
        /// 工厂Id
        /// </summary>
        public double FactoryId { get => GetProperty(FactoryIdProperty); set { SetProperty(FactoryIdProperty, value); } }
        #endregion

        #region 工厂
        [Label("工厂")]
        public static readonly Property<string> FactoryNameProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.FactoryName);
        /// <summary>
        /// 工厂
        /// </summary>
        public string FactoryName { get => GetProperty(FactoryNameProperty); set { SetProperty(FactoryNameProperty, value); } }
        #endregion

        #region 工序
        [Label("工序")]
        public static readonly Property<SchedulingProcess> ProcessProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.Process);
        /// <summary>
        /// 工序
        /// </summary>
        public SchedulingProcess Process { get => GetProperty(ProcessProperty); set { SetProperty(ProcessProperty, value); } }
        #endregion

        #region 机台Id
        /// <summary>
        /// WipResourceProperty below is bound to this id, so the machine entity and WipResourceId
        /// are two views of one reference. Machine further down is a separate string.
        /// </summary>
        [Label("机台Id")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<GrasssilkSchedulingViewModel>.RegisterRefId<double>(e => e.WipResourceId);
        public double? WipResourceId { get => (double)GetRefId(WipResourceIdProperty); set => SetRefId(WipResourceIdProperty, value); }
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<GrasssilkSchedulingViewModel>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
        /// 机台
        /// </summary>
        public WipResource WipResource { get => GetRefEntity(WipResourceProperty); set => SetRefEntity(WipResourceProperty, value); }
        #endregion

        #region 机台
        [Label("机台")]
        public static readonly Property<string> MachineProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.Machine);
        /// <summary>
        /// 机台
        /// </summary>
        public string Machine { get => GetProperty(MachineProperty); set { SetProperty(MachineProperty, value); } }
        #endregion

        #region 状态
        /// <summary>
        /// BillState is the document status, stored independently of State above.
        /// </summary>
        [Label("状态")]
        public static readonly Property<BillState> BillStateProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.BillState);
        /// <summary>
        /// 状态
        /// </summary>
        public BillState BillState { get => GetProperty(BillStateProperty); set { SetProperty(BillStateProperty, value); } }
        #endregion

        #region 计划开始日期
        /// <summary>
        /// Both plan dates are non-nullable DateTime, and this class does not check that the start
        /// falls on or before the end.
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> StartPlanDateProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.StartPlanDate);
        /// <summary>
        /// 计划开始日期
        /// </summary>
        public DateTime StartPlanDate { get => GetProperty(StartPlanDateProperty); set { SetProperty(StartPlanDateProperty, value); } }
        #endregion

        #region 计划结束日期
        [Label("计划结束日期")]
        public static readonly Property<DateTime> EndPlanDateProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.EndPlanDate);
        /// <summary>
        /// 计划结束日期
        /// </summary>
        public DateTime EndPlanDate { get => GetProperty(EndPlanDateProperty); set { SetProperty(EndPlanDateProperty, value); } }
        #endregion

        #region 物料Id
        /// <summary>
        /// ItemId uses the non-nullable id accessors, and ItemProperty is bound to it, so Item
        /// resolves to the material that the id names.
        /// </summary>
        [Label("物料Id")]
        public static readonly IRefIdProperty ItemIdProperty = P<GrasssilkSchedulingViewModel>.RegisterRefId<double>(e => e.ItemId);
        public double ItemId { get => (double)GetRefId(ItemIdProperty); set => SetRefId(ItemIdProperty, value); }
        public static readonly RefEntityProperty<Item> ItemProperty = P<GrasssilkSchedulingViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item { get => GetRefEntity(ItemProperty); set => SetRefEntity(ItemProperty, value); }
        #endregion

        #region 数量
        /// <summary>
        /// The row's quantity is held as a decimal, with no sign or range check made here.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get => GetProperty(QtyProperty); set { SetProperty(QtyProperty, value); } }
        #endregion

        #region 产品型号
        /// <summary>
        /// The property is registered under the name PrductModel as spelled, so the property and
        /// its registration lambda must be renamed together.
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> PrductModelProperty = P<GrasssilkSchedulingViewModel>.Register(e => e.PrductModel);

        /// <summary>
        /// 产品型号
        /// </summary>
        public string PrductModel { get => GetProperty(PrductModelProperty); set { SetProperty(PrductModelProperty, value); } }
        #endregion



    }
}
