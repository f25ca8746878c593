/*
 * Holds the search conditions for instrument data-acquisition records: a note-number text, an
 * optional instrument and a collection-time range. Fetch passes the criteria to
 * InstrumentDaqController.GetInstrumentDaqs, which reads each condition and skips any left empty,
 * so an unset instrument or blank note number widens the result.
 */
using CYVIVO.Domain;
using CYVIVO.MES.Instruments;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MES.InstrumentDaqs
{
    /// <summary>
    /// 仪表数采记录条件
    /// </summary>
    [Serializable][QueryEntity]
    public class InstrumentDaqCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InstrumentDaqCriteria()
        {
            // A new criteria starts preset to the last week at date precision, so results are
            // limited to that range unless the user changes it.
            this.CollectTime = new DateRange()
            {
                DateTimePart = DateTimePart.Date,
                DateRangeType = DateRangeType.LastWeek
            };
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<InstrumentDaqCriteria>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// Matched as a substring of a note number. When several notes match, only one of them is
        /// used for filtering.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        /// <summary>
        /// 仪表主键
        /// </summary>
        [Label("仪表")]
        public static readonly IRefIdProperty InstrumentIdProperty = P<InstrumentDaqCriteria>.RegisterRefId(e => e.InstrumentId);
        /// <summary>
        /// Nullable id; null means no instrument filter is applied.
        /// </summary>
        public Double? InstrumentId
        {
            get { return (Double?)GetRefNullableId(InstrumentIdProperty); }
            set { SetRefNullableId(InstrumentIdProperty, value); }
        }
        /// <summary>
        /// 仪表标签
        /// </summary>
        public static readonly RefEntityProperty<Instrument> InstrumentProperty = P<InstrumentDaqCriteria>.RegisterRef(e => e.Instrument, InstrumentDaqCriteria.InstrumentIdProperty);
        /// <summary>
        /// Entity side of the instrument condition, resolved through InstrumentIdProperty, so
        /// picking an instrument here sets InstrumentId.
        /// </summary>
        public Instrument Instrument
        {
            get { return GetRefEntity<Instrument>(InstrumentProperty); }
            set { SetRefEntity(InstrumentProperty, value); }
        }
        /// <summary>
        /// 采集时间
        /// </summary>
        [Label("采集时间")]
        public static readonly Property<DateRange> CollectTimeProperty = P<InstrumentDaqCriteria>.Register(e => e.CollectTime);
        /// <summary>
        /// BeginValue and EndValue are each optional and are compared inclusively against
        /// CollectTime.
        /// </summary>
        public DateRange CollectTime
        {
            get { return GetProperty(CollectTimeProperty); }
            set { SetProperty(CollectTimeProperty, value); }
        }


        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns>数据列表</returns>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the service container each time data is fetched, so
            // calls go through its virtual GetInstrumentDaqs.
            return AppRuntime.Service.Resolve<InstrumentDaqController>().GetInstrumentDaqs(this);
        }
    }
}
