/*
 * Defines the fixture demand header entity and its table mapping. Each value is a static
 * registered Property paired with an accessor that reads and writes through GetProperty and
 * SetProperty, so the entity base class holds the value rather than a field. DetailList holds the
 * FixtureDemandDetail children, which point back here through their parent reference.
 * FixtureDemandConfig maps the class and every registered property to a table.
 * CoreFixtureController.ForcedShutdown selects demands by Id or ProdNoteId whose Close is not
 * true, then writes Close and CloseReason.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Fixtures.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures.FixtureDemands
{
    /// <summary>
    /// 工治具需求清单（生产通知单下发或换喷丝板时生成）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(No))]
    [Label("工治具需求清单")]
    public class FixtureDemand : DataEntity
    {
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<FixtureDemand>.Register(e => e.No);
        public string No { get => GetProperty(NoProperty); set => SetProperty(NoProperty, value); }

        /// <summary>
        /// Non-nullable, so an unset workshop reads as 0, unlike the optional work order, process
        /// and production note ids below.
        /// </summary>
        [Label("车间")]
        public static readonly Property<double> WorkShopIdProperty = P<FixtureDemand>.Register(e => e.WorkShopId);
        public double WorkShopId { get => GetProperty(WorkShopIdProperty); set => SetProperty(WorkShopIdProperty, value); }

        [Label("机台")]
        public static readonly Property<double> ResourceIdProperty = P<FixtureDemand>.Register(e => e.ResourceId);
        public double ResourceId { get => GetProperty(ResourceIdProperty); set => SetProperty(ResourceIdProperty, value); }

        [Label("工单")]
        public static readonly Property<double?> WorkOrderIdProperty = P<FixtureDemand>.Register(e => e.WorkOrderId);
        public double? WorkOrderId { get => GetProperty(WorkOrderIdProperty); set => SetProperty(WorkOrderIdProperty, value); }

        [Label("工序")]
        public static readonly Property<double?> ProcessIdProperty = P<FixtureDemand>.Register(e => e.ProcessId);
        public double? ProcessId { get => GetProperty(ProcessIdProperty); set => SetProperty(ProcessIdProperty, value); }

        /// <summary>
        /// CoreFixtureController.ForcedShutdown(double, string) matches this value to close every
        /// open demand of one production note.
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<double?> ProdNoteIdProperty = P<FixtureDemand>.Register(e => e.ProdNoteId);
        public double? ProdNoteId { get => GetProperty(ProdNoteIdProperty); set => SetProperty(ProdNoteIdProperty, value); }

        /// <summary>
        /// Kept next to ProdNoteId as a separate string column, so the number can be shown without
        /// loading the note.
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProdNoteNoProperty = P<FixtureDemand>.Register(e => e.ProdNoteNo);
        public string ProdNoteNo { get => GetProperty(ProdNoteNoProperty); set => SetProperty(ProdNoteNoProperty, value); }

        /// <summary>
        /// DemandState has New (5), an alias 新增 with the same value, and ToBeSend (10).
        /// </summary>
        [Label("需求状态")]
        public static readonly Property<DemandState> DemandStateProperty = P<FixtureDemand>.Register(e => e.DemandState);
        public DemandState DemandState { get => GetProperty(DemandStateProperty); set => SetProperty(DemandStateProperty, value); }

        /// <summary>
        /// ReceiveState uses 5, 10 and 15, the same spacing as DemandState and BillSource.
        /// </summary>
        [Label("领用状态")]
        public static readonly Property<ReceiveState> ReceiveStateProperty = P<FixtureDemand>.Register(e => e.ReceiveState);
        public ReceiveState ReceiveState { get => GetProperty(ReceiveStateProperty); set => SetProperty(ReceiveStateProperty, value); }

        /// <summary>
        /// BillSource values are 5 (production note), 10 (generated from a work order) and 15 (MES
        /// machine order).
        /// </summary>
        [Label("来源单据")]
        public static readonly Property<BillSource> BillsourceProperty = P<FixtureDemand>.Register(e => e.Billsource);
        public BillSource Billsource { get => GetProperty(BillsourceProperty); set => SetProperty(BillsourceProperty, value); }

        [Label("需求时间")]
        public static readonly Property<DateTime?> DemandTimeProperty = P<FixtureDemand>.Register(e => e.DemandTime);
        public DateTime? DemandTime { get => GetProperty(DemandTimeProperty); set => SetProperty(DemandTimeProperty, value); }

        /// <summary>
        /// Nullable, and the controller's queries use Close != true, so both null and false count
        /// as open; only true stops a later forced shutdown from touching the demand again.
        /// </summary>
        [Label("是否关闭")]
        public static readonly Property<bool?> CloseProperty = P<FixtureDemand>.Register(e => e.Close);
        public bool? Close { get => GetProperty(CloseProperty); set => SetProperty(CloseProperty, value); }

        /// <summary>
        /// Overwritten with the reason passed to ForcedShutdown when the demand is closed.
        /// </summary>
        [Label("关闭原因")]
        public static readonly Property<string> CloseReasonProperty = P<FixtureDemand>.Register(e => e.CloseReason);
        public string CloseReason { get => GetProperty(CloseReasonProperty); set => SetProperty(CloseReasonProperty, value); }

        /// <summary>
        /// Registered as a list property so the details belong to this root and are mapped through
        /// their FixtureDemandId parent reference.
        /// </summary>
        [Label("需求明细")]
        public static readonly ListProperty<EntityList<FixtureDemandDetail>> DetailListProperty = P<FixtureDemand>.RegisterList(e => e.DetailList);
        public EntityList<FixtureDemandDetail> DetailList
        {
            // Has no setter; callers add to and remove from the list that GetLazyList returns on
            // first access.
            get { return GetLazyList(DetailListProperty); }
        }
    }

    internal class FixtureDemandConfig : EntityConfig<FixtureDemand>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, so a new Property added above also
            // becomes a column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
