/*
 * Records one SCADA interface call as a stored log row: when it began and ended, which interface
 * and direction, the outcome, the request and response payloads, a data count and free-text notes.
 * The two-argument constructor stamps BeginDate and sets the interface and direction, leaving the
 * end time, result and payload fields for the caller to fill in. ScadaInfDataLogConfig maps the
 * entity to the Inf_Scada_Log table. It indexes four scalar columns and sets the long text columns
 * to MAX length.
 */
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ZENNOTIA.BaseData.Interfaces
{
    /// <summary>
    /// SCADA接口日志
    /// </summary>
    [Serializable, RootEntity, ConditionQueryType(typeof(ScadaInfDataLogCriteria)), Label("SCADA接口日志")]
    public class ScadaInfDataLog : DataEntity

    {
        /// <summary>
        /// Leaves every property unset, so BeginDate is not stamped on this path and the caller
        /// must set it.
        /// </summary>
        public ScadaInfDataLog() { }

        /// <summary>
        /// BeginDate comes from DateTime.Now, which is local time, so EndDate should be taken from
        /// the same clock for the two to give a meaningful duration.
        /// </summary>
        public ScadaInfDataLog(InfType infType, CallDirection direction)
        {
            this.BeginDate = DateTime.Now;
            this.InfType = infType;
            this.CallDirection = direction;
        }

        [Label("开始时间")]
        public static readonly Property<DateTime> BeginDateProperty = P<ScadaInfDataLog>.Register(e => e.BeginDate);
        public DateTime BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { this.SetProperty(BeginDateProperty, value); }
        }
        /// <summary>
        /// Nullable, unlike BeginDate, so a row can hold a call that started but has no end time
        /// recorded yet.
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<ScadaInfDataLog>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { this.SetProperty(EndDateProperty, value); }
        }
        [Label("接口名")]
        public static readonly Property<InfType> InfTypeProperty = P<ScadaInfDataLog>.Register(e => e.InfType);
        public InfType InfType
        {
            get { return GetProperty(InfTypeProperty); }
            set { this.SetProperty(InfTypeProperty, value); }
        }

        [Label("接口方向")]
        public static readonly Property<CallDirection> CallDirectionProperty = P<ScadaInfDataLog>.Register(e => e.CallDirection);
        public CallDirection CallDirection
        {
            get { return GetProperty(CallDirectionProperty); }
            set { this.SetProperty(CallDirectionProperty, value); }
        }
        [Label("执行结果")]

        public static readonly Property<CallResult> CallResultProperty = P<ScadaInfDataLog>.Register(e => e.CallResult);
        public CallResult CallResult
        {
            get { return GetProperty(CallResultProperty); }
            set { this.SetProperty(CallResultProperty, value); }
        }
        [Label("请求内容")]

        public static readonly Property<string> RequestContentProperty = P<ScadaInfDataLog>.Register(e => e.RequestContent);
        public string RequestContent
        {
            get { return GetProperty(RequestContentProperty); }
            set { this.SetProperty(RequestContentProperty, value); }
        }
        [Label("响应内容")]

        public static readonly Property<string> ResponseContentProperty = P<ScadaInfDataLog>.Register(e => e.ResponseContent);
        public string ResponseContent
        {
            get { return GetProperty(ResponseContentProperty); }
            set { this.SetProperty(ResponseContentProperty, value); }
        }
        [Label("数据量")]

        public static readonly Property<int> QtyProperty = P<ScadaInfDataLog>.Register(e => e.Qty);
        public int Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        [Label("备注")]

        public static readonly Property<string> RemarkProperty = P<ScadaInfDataLog>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
        [Label("异常信息")]
        public static readonly Property<string> ErrorMsgProperty = P<ScadaInfDataLog>.Register(e => e.ErrorMsg);
        public string ErrorMsg
        {
            get { return GetProperty(ErrorMsgProperty); }
            set { this.SetProperty(ErrorMsgProperty, value); }
        }

        [Label("其它信息")]
        public static readonly Property<string> TipMsgProperty = P<ScadaInfDataLog>.Register(e => e.TipMsg);
        public string TipMsg
        {
            get { return GetProperty(TipMsgProperty); }
            set { this.SetProperty(TipMsgProperty, value); }
        }
        /// <summary>
        /// The config sets no length for ApiUrl, so it keeps the default column size, while the
        /// other long text fields are MAX.
        /// </summary>
        [Label("接口地址")]

        public static readonly Property<string> ApiUrlProperty = P<ScadaInfDataLog>.Register(e => e.ApiUrl);
        public string ApiUrl
        {
            get { return GetProperty(ApiUrlProperty); }
            set { this.SetProperty(ApiUrlProperty, value); }
        }
    }
    /// <summary>
    /// The config gives the table name, sets indexes and widens the payload columns, and it sets
    /// phantoms the opposite way from the gate config.
    /// </summary>
    internal class ScadaInfDataLogConfig : EntityConfig<ScadaInfDataLog>
    {
        protected override void ConfigMeta()
        {
            this.Meta
            .MapTable("Inf_Scada_Log")
            .MapAllProperties();

            // Indexes go only on BeginDate, InfType, CallDirection and CallResult, the small
            // scalar columns. The MAX-length text columns get no index.
            this.Meta.Property(f => f.BeginDate)
                   .ColumnMeta.HasIndex();
            this.Meta.Property(f => f.InfType)
                  .ColumnMeta.HasIndex();

            this.Meta.Property(f => f.CallDirection)
                 .ColumnMeta.HasIndex();

            this.Meta.Property(f => f.CallResult)
                 .ColumnMeta.HasIndex();

            // Request and response bodies have no fixed size, so MAX keeps long payloads from
            // being limited by the default column length.
            this.Meta.Property(e => e.RequestContent)
                    .ColumnMeta.HasLength("MAX");

            this.Meta.Property(e => e.ResponseContent)
                    .ColumnMeta.HasLength("MAX");

            // Remark, ErrorMsg and TipMsg are free text, so they are widened in the same way as
            // the payloads.
            this.Meta.Property(e => e.Remark)
                    .ColumnMeta.HasLength("MAX");
            this.Meta.Property(e => e.ErrorMsg)
                   .ColumnMeta.HasLength("MAX");

            this.Meta.Property(e => e.TipMsg)
                  .ColumnMeta.HasLength("MAX");


            // The gate config calls EnablePhantoms, while this log entity calls DisablePhantoms,
            // so the two entities differ in this setting.
            this.Meta.DisablePhantoms();
        }
    }
}
