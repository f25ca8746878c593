/*
 * Holds one begin and end date pair used to adjust transaction dates, as a root entity. Each value
 * lives in a registered property, and the CLR properties only read and write through it, so the
 * config's validation and table mapping see every change.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.AdjustTranDateRangeRecords
{
    /// <summary>
    /// Entity : AdjustTranDateRangeRecord
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("事务交易日期调整设置")]
    [DisplayMember("Id")]
    public class AdjustTranDateRangeRecord : DataEntity
    {
        public AdjustTranDateRangeRecord()
        {

        }

        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始日期")]
        public static readonly Property<DateTime> BeginDateProperty = P<AdjustTranDateRangeRecord>.Register(e => e.BeginDate);

        /// <summary>
        /// 结束日期
        /// </summary>
        [Label("结束日期")]
        public static readonly Property<DateTime> EndDateProperty = P<AdjustTranDateRangeRecord>.Register(e => e.EndDate);

        /// <summary>
        /// The config's order rule reads this together with EndDate and accepts the record only
        /// when BeginDate is strictly earlier.
        /// </summary>
        public DateTime BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        public DateTime EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }
    }
}
