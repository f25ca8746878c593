/*
 * Defines a root entity for energy-consumption records that a criteria-based query
 * (EnergyRecordCriteria) can search, shown by its Id. Every value lives in a property registered
 * on the P<EnergyRecord> registry and is read and written through GetProperty/SetProperty rather
 * than backing fields. Two references tie a record to a ProductionNote (required) and to an
 * Instrument (optional), each as an id property paired with an entity property. Read-only view
 * properties registered with RegisterView pull codes, names and units through those references,
 * while the remaining plain properties are set by whatever code builds the record.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.Instruments.Enum;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.EnergyRecords
{
    //能源记录
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(EnergyRecordCriteria))]
    [Label("能源记录表")]
    [DisplayMember(nameof(Id))]
    public class EnergyRecord : DataEntity
    {
        /// <summary>
        /// The getter unboxes the stored reference id as a double, and the setter writes through
        /// SetRefId, so this id and the ProductionNote entity property below share one stored link.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Required makes a production note mandatory for every record, unlike the instrument
        /// reference further down, which carries no such attribute.
        /// </summary>
        [Required]
        [Label("通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<EnergyRecord>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Normal);

        /// <summary>
        /// Registered against ProductionNoteIdProperty, so assigning a ProductionNote entity and
        /// assigning ProductionNoteId both change the same reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<EnergyRecord>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        [Label("开始时间")]
        public static readonly Property<DateTime> BeginTimeProperty = P<EnergyRecord>.Register(e => e.BeginTime);
        /// <summary>
        /// Non-nullable, so an unset begin time reads as DateTime's default value rather than null.
        /// </summary>
        public DateTime BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        [Label("结束时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<EnergyRecord>.Register(e => e.EndTime);
        /// <summary>
        /// Nullable, unlike BeginTime, so a record can exist with no end time; a null here is the
        /// only sign in this class that the period is still open.
        /// </summary>
        public DateTime? EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }



        [Label("状态")]
        public static readonly Property<EnergyState> StateProperty = P<EnergyRecord>.Register(e => e.State);
        /// <summary>
        /// 能耗上报取不到仪表数据时记为完结，不再上报
        /// </summary>
        public EnergyState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("能源类型")]
        public static readonly Property<EnergyType> EnergyTypeProperty = P<EnergyRecord>.Register(e => e.EnergyType);
        public EnergyType EnergyType
        {
            get { return GetProperty(EnergyTypeProperty); }
            set { SetProperty(EnergyTypeProperty, value); }
        }

        //累计能耗
        [Label("累计能耗")]
        public static readonly Property<decimal> TotalConsumeProperty = P<EnergyRecord>.Register(e => e.TotalConsume);
        /// <summary>
        /// A non-nullable decimal, so it reads as 0 until set, while the unit, adjusted and rated
        /// consumption values below stay null when not given.
        /// </summary>
        public decimal TotalConsume
        {
            get { return GetProperty(TotalConsumeProperty); }
            set { SetProperty(TotalConsumeProperty, value); }
        }

        //工单号
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNosDontMapProperty = P<EnergyRecord>.Register(e => e.WorkOrderNosDontMap);
        public string WorkOrderNosDontMap
        {
            get { return GetProperty(WorkOrderNosDontMapProperty); }
            set { SetProperty(WorkOrderNosDontMapProperty, value); }
        }

        //仪表 id
        [Label("仪表")]
        public static readonly IRefIdProperty InstrumentIdProperty = P<EnergyRecord>.RegisterRefId(e => e.InstrumentId, ReferenceType.Normal);
        /// <summary>
        /// Read and written through the nullable-id accessors, so a record may have no instrument;
        /// the InstrumentCode, InstrumentName, InstrumentUnitView and CircuitNoView views all
        /// depend on this link.
        /// </summary>
        public double? InstrumentId
        {
            get { return (double?)GetRefNullableId(InstrumentIdProperty); }
            set { SetRefNullableId(InstrumentIdProperty, value); }
        }

        public static readonly RefEntityProperty<Instrument> InstrumentProperty = P<EnergyRecord>.RegisterRef(e => e.Instrument, InstrumentIdProperty);
        public Instrument Instrument
        {
            get { return GetRefEntity(InstrumentProperty); }
            set { SetRefEntity(InstrumentProperty, value); }
        }

        //单耗
        [Label("单耗")]
        public static readonly Property<decimal?> AloneConsumeProperty = P<EnergyRecord>.Register(e => e.AloneConsume);
        public decimal? AloneConsume
        {
            get { return GetProperty(AloneConsumeProperty); }
            set { SetProperty(AloneConsumeProperty, value); }
        }

        //调整能耗
        [Label("调整能耗")]
        public static readonly Property<decimal?> AdjustConsumeProperty = P<EnergyRecord>.Register(e => e.AdjustConsume);
        public decimal? AdjustConsume
        {
            get { return GetProperty(AdjustConsumeProperty); }
            set { SetProperty(AdjustConsumeProperty, value); }
        }

        // 额定能耗
        [Label("额定能耗")]
        public static readonly Property<decimal?> RatedConsumeProperty = P<EnergyRecord>.Register(e => e.RatedConsume);
        public decimal? RatedConsume
        {
            get { return GetProperty(RatedConsumeProperty); }
            set { SetProperty(RatedConsumeProperty, value); }
        }


        [Label("是否超耗")]
        public static readonly Property<bool?> IsOverProperty = P<EnergyRecord>.Register(e => e.IsOver);
        /// <summary>
        /// Nullable bool, so besides true and false a record can hold null; nothing in this class
        /// sets it from TotalConsume or RatedConsume.
        /// </summary>
        public bool? IsOver
        {
            get { return GetProperty(IsOverProperty); }
            set { SetProperty(IsOverProperty, value); }
        }


        [Label("审核状态")]
        public static readonly Property<AuditState> AuditStateProperty = P<EnergyRecord>.Register(e => e.AuditState);
        public AuditState AuditState
        {
            get { return GetProperty(AuditStateProperty); }
            set { SetProperty(AuditStateProperty, value); }
        }

        //通知单号
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<EnergyRecord>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        /// <summary>
        /// Getter only: the value comes from the path ProductionNote.No given to RegisterView
        /// above, so it changes only through the referenced note.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }

        //通知单类型
        [Label("通知单类型")]
        public static readonly Property<ProdNoteType> NoteTypeProperty = P<EnergyRecord>.RegisterView(e => e.NoteType, p => p.ProductionNote.NoteType);
        public ProdNoteType NoteType
        {
            get { return GetProperty(NoteTypeProperty); }
        }

        //机台号
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<EnergyRecord>.RegisterView(e => e.MachineNo, p => p.ProductionNote.Machine.Code);
        /// <summary>
        /// The view path goes two references deep, ProductionNote.Machine.Code, so it needs both
        /// the note and that note's machine to give a value.
        /// </summary>
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
        }

        //机台号名称
        [Label("机台号名称")]
        public static readonly Property<string> MachineNameProperty = P<EnergyRecord>.RegisterView(e => e.MachineName, p => p.ProductionNote.Machine.Name);
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
        }

        //仪表编码
        [Label("仪表编码")]
        public static readonly Property<string> InstrumentCodeProperty = P<EnergyRecord>.RegisterView(e => e.InstrumentCode, p => p.Instrument.Code);
        public string InstrumentCode
        {
            get { return GetProperty(InstrumentCodeProperty); }
        }

        //仪表名称
        [Label("仪表名称")]
        public static readonly Property<string> InstrumentNameProperty = P<EnergyRecord>.RegisterView(e => e.InstrumentName, p => p.Instrument.Name);
        public string InstrumentName
        {
            get { return GetProperty(InstrumentNameProperty); }
        }

        //能耗单位
        [Label("能耗单位")]
        public static readonly Property<string> InstrumentUnitViewProperty = P<EnergyRecord>.RegisterView(e => e.InstrumentUnitView, p => p.Instrument.Unit.Name);
        /// <summary>
        /// Follows Instrument.Unit.Name, so the unit shown is the one on the linked instrument's
        /// unit, not a value stored on this record.
        /// </summary>
        public string InstrumentUnitView
        {
            get { return GetProperty(InstrumentUnitViewProperty); }
        }

        //监测回路编号
        [Label("监测回路编号")]
        public static readonly Property<string> CircuitNoViewProperty = P<EnergyRecord>.RegisterView(e => e.CircuitNoView, p => p.Instrument.CircuitNo);
        public string CircuitNoView
        {
            get { return GetProperty(CircuitNoViewProperty); }
        }

        //对产品物料映射
        //产品编码 
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeDontMapProperty = P<EnergyRecord>.Register(e => e.ItemCodeDontMap);
        /// <summary>
        /// From here on the properties use plain Register with a setter, unlike the view properties
        /// above, so nothing in this class fills them; the code that builds the record must assign
        /// each one.
        /// </summary>
        public string ItemCodeDontMap
        {
            get { return GetProperty(ItemCodeDontMapProperty); }
            set { SetProperty(ItemCodeDontMapProperty, value); }
        }

        //产品名称
        [Label("产品名称")]
        public static readonly Property<string> ItemNameDontMapProperty = P<EnergyRecord>.Register(e => e.ItemNameDontMap);
        public string ItemNameDontMap
        {
            get { return GetProperty(ItemNameDontMapProperty); }
            set { SetProperty(ItemNameDontMapProperty, value); }
        }

        //完工数量
        [Label("完工数量")]
        public static readonly Property<string> FinishQtyDontMapProperty = P<EnergyRecord>.Register(e => e.FinishQtyDontMap);
        /// <summary>
        /// Declared as string rather than a number, so any arithmetic with it needs parsing first.
        /// </summary>
        public string FinishQtyDontMap
        {
            get { return GetProperty(FinishQtyDontMapProperty); }
            set { SetProperty(FinishQtyDontMapProperty, value); }
        }

        //单位 
        [Label("单位")]
        public static readonly Property<string> UnitDontMapProperty = P<EnergyRecord>.Register(e => e.UnitDontMap);
        public string UnitDontMap
        {
            get { return GetProperty(UnitDontMapProperty); }
            set { SetProperty(UnitDontMapProperty, value); }
        }

        //单耗
        [Label("单耗")]
        public static readonly Property<decimal?> AloneConsumeDontMapProperty = P<EnergyRecord>.Register(e => e.AloneConsumeDontMap);
        /// <summary>
        /// Kept apart from AloneConsume; this class never copies one into the other.
        /// </summary>
        public decimal? AloneConsumeDontMap
        {
            get { return GetProperty(AloneConsumeDontMapProperty); }
            set { SetProperty(AloneConsumeDontMapProperty, value); }
        }

        //平均能耗
        [Label("平均能耗")]
        public static readonly Property<decimal?> AverageConsumeDontMapProperty = P<EnergyRecord>.Register(e => e.AverageConsumeDontMap);
        public decimal? AverageConsumeDontMap
        {
            get { return GetProperty(AverageConsumeDontMapProperty); }
            set { SetProperty(AverageConsumeDontMapProperty, value); }
        }
    }
}
