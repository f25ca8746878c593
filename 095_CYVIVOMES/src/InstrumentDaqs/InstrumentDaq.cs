/*
 * Defines a root entity for one energy reading, which is a value collected from an instrument at a
 * point in time and tied to a production note. Each of the two references is registered as a pair:
 * an id property and an entity property that resolves through that id, so ProductionNoteId and
 * ProductionNote describe the same link. The display region holds read-only view properties that
 * project fields from the referenced note, its machine and the instrument. The controller's
 * queries ask for these through LoadWithViewProperty. Condition queries go through
 * InstrumentDaqCriteria.
 */
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.MES.Instruments;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.EventMessages.ECEMS.Datas;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.InstrumentDaqs
{
    /// <summary>
    /// 仪表数采记录表
    /// </summary>
    [Serializable][RootEntity, ConditionQueryType(typeof(InstrumentDaqCriteria))]
    [Label("仪表数采记录表")]
    [DisplayMember("Id")]
    public class InstrumentDaq : DataEntity
    {
        #region 基础属性

        /// <summary>
        /// 通知单主键
        /// </summary>
        [Required, Label("通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<InstrumentDaq>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Default);

        /// <summary>
        /// Stored as a Double id. The Required attribute on its registration makes a note mandatory
        /// for validation, while the instrument reference carries no such attribute.
        /// </summary>
        public Double ProductionNoteId
        {
            get { return (Double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// 通知单标签
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<InstrumentDaq>.RegisterRef(e => e.ProductionNote, InstrumentDaq.ProductionNoteIdProperty);
        /// <summary>
        /// Entity side of the note reference, resolved through ProductionNoteIdProperty, so setting
        /// it and setting ProductionNoteId act on the same registered reference.
        /// </summary>
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(InstrumentDaq.ProductionNoteProperty); }
            set { SetRefEntity(InstrumentDaq.ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 仪表主键
        /// </summary>
        [Label("仪表")]
        public static readonly IRefIdProperty InstrumentIdProperty = P<InstrumentDaq>.RegisterRefId(e => e.InstrumentId, ReferenceType.Default);

        /// <summary>
        /// GenerateInstrumentDaqs fills this from the instrument whose CircuitNo equals the circuit
        /// id returned by the energy interface.
        /// </summary>
        public Double InstrumentId
        {
            get { return (Double)GetRefId(InstrumentIdProperty); }
            set { SetRefId(InstrumentIdProperty, value); }
        }
        /// <summary>
        /// 仪表标签
        /// </summary>
        public static readonly RefEntityProperty<Instrument> InstrumentProperty = P<InstrumentDaq>.RegisterRef(e => e.Instrument, InstrumentDaq.InstrumentIdProperty);
        public Instrument Instrument
        {
            get { return GetRefEntity(InstrumentProperty); }
            set { SetRefEntity(InstrumentProperty, value); }
        }
        /// <summary>
        /// 采集时间
        /// </summary>
        [Label("采集时间")]
        public static readonly Property<DateTime> CollectTimeProperty = P<InstrumentDaq>.Register(e => e.CollectTime);

        /// <summary>
        /// Copied unchanged from the interface's fCollecttime. GetLastInstrumentDaqs matches it by
        /// exact equality against a list of times, so its full precision matters.
        /// </summary>
        public DateTime CollectTime
        {
            get { return GetProperty(CollectTimeProperty); }
            set { SetProperty(CollectTimeProperty, value); }
        }
        /// <summary>
        /// 能源数值
        /// </summary>
        [Label("能源数值")]
        public static readonly Property<decimal> CollectValueProperty = P<InstrumentDaq>.Register(e => e.CollectValue);

        /// <summary>
        /// Copied from the interface's fConsumeValue and kept as decimal.
        /// </summary>
        public decimal CollectValue
        {
            get { return GetProperty(CollectValueProperty); }
            set { SetProperty(CollectValueProperty, value); }
        }

        #endregion

        #region 显示属性

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<InstrumentDaq>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);

        /// <summary>
        /// Read-only view over ProductionNote.No with no setter; it is filled only when a query
        /// loads view properties.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
        }


        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<InstrumentDaq>.RegisterView(e => e.MachineNo, p => p.ProductionNote.Machine.Code);

        /// <summary>
        /// Two references deep: the note, then its Machine, then Code. It is filled only when view
        /// properties are loaded.
        /// </summary>
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
        }


        /// <summary>
        /// 机台号名称
        /// </summary>
        [Label("机台号名称")]
        public static readonly Property<string> MachineNameProperty = P<InstrumentDaq>.RegisterView(e => e.MachineName, p => p.ProductionNote.Machine.Name);

        /// <summary>
        /// Same path as MachineNo, ending at the machine's Name.
        /// </summary>
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
        }


        /// <summary>
        /// 仪表编码
        /// </summary>
        [Label("仪表编码")]
        public static readonly Property<string> InstrumentCodeProperty = P<InstrumentDaq>.RegisterView(e => e.InstrumentCode, p => p.Instrument.Code);

        /// <summary>
        /// Projects Code from the referenced instrument.
        /// </summary>
        public string InstrumentCode
        {
            get { return GetProperty(InstrumentCodeProperty); }
        }


        /// <summary>
        /// 仪表名称
        /// </summary>
        [Label("仪表名称")]
        public static readonly Property<string> InstrumentNameProperty = P<InstrumentDaq>.RegisterView(e => e.InstrumentName, p => p.Instrument.Name);

        /// <summary>
        /// Projects Name from the referenced instrument.
        /// </summary>
        public string InstrumentName
        {
            get { return GetProperty(InstrumentNameProperty); }
        }


        /// <summary>
        /// 监测回路编号
        /// </summary>
        [Label("监测回路编号")]
        public static readonly Property<string> CircuitNoProperty = P<InstrumentDaq>.RegisterView(e => e.CircuitNo, p => p.Instrument.CircuitNo);

        /// <summary>
        /// Projects the instrument's CircuitNo, which is the same field GenerateInstrumentDaqs
        /// matches against the circuit ids returned by the energy interface.
        /// </summary>
        public string CircuitNo
        {
            get { return GetProperty(CircuitNoProperty); }
        }
        #endregion
    }
}
