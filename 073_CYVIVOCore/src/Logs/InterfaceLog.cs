/*
 * Records one call to an external interface. It holds what was called (name, method, controller,
 * address), which bill and bill line the call concerned, when it began and ended, and the request,
 * response, input and remark texts. InterfaceLogController.SaveInfLog fills and saves these
 * records. GetInterfaceLogs searches them through InterfaceLogCriteria, the type named by
 * ConditionQueryType. InterfaceLogEntityConfig maps every property to INTERFACE_LOG and sets the
 * four long text columns to MAX length.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Logs
{
    /// <summary>
    /// 接口日志：对外接口的一次调用（请求、响应、单据、耗时区间），表 INTERFACE_LOG
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("接口日志")]
    [ConditionQueryType(typeof(InterfaceLogCriteria))]
    public class InterfaceLog : DataEntity
    {
        #region Properties

        /// <summary>
        /// 接口名称
        /// </summary>
        [MaxLength(200)]
        [Label("接口名称")]
        public static readonly Property<string> NameProperty = P<InterfaceLog>.Register(e => e.Name);
        /// <summary>
        /// At most 200 characters; GetInterfaceLogs matches it by substring.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 请求方式
        /// </summary>
        [MaxLength(200)]
        [Label("请求方式")]
        public static readonly Property<string> MethodProperty = P<InterfaceLog>.Register(e => e.Method);
        /// <summary>
        /// Free text capped at 200 characters. No enum restricts it, and GetInterfaceLogs does not
        /// filter on it, nor on ControllerName or ExtUrl.
        /// </summary>
        public string Method
        {
            get { return this.GetProperty(MethodProperty); }
            set { this.SetProperty(MethodProperty, value); }
        }

        /// <summary>
        /// 调用控制器
        /// </summary>
        [MaxLength(200)]
        [Label("调用控制器")]
        public static readonly Property<string> ControllerNameProperty = P<InterfaceLog>.Register(e => e.ControllerName);
        public string ControllerName
        {
            get { return this.GetProperty(ControllerNameProperty); }
            set { this.SetProperty(ControllerNameProperty, value); }
        }

        /// <summary>
        /// 请求地址
        /// </summary>
        [MaxLength(500)]
        [Label("请求地址")]
        public static readonly Property<string> ExtUrlProperty = P<InterfaceLog>.Register(e => e.ExtUrl);
        /// <summary>
        /// At most 500 characters, so a full request address longer than that does not fit this
        /// field.
        /// </summary>
        public string ExtUrl
        {
            get { return this.GetProperty(ExtUrlProperty); }
            set { this.SetProperty(ExtUrlProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [MaxLength(500)]
        [Label("描述")]
        public static readonly Property<string> DesProperty = P<InterfaceLog>.Register(e => e.Des);
        /// <summary>
        /// At most 500 characters. SaveInfLog fills it from its desc argument, and GetInterfaceLogs
        /// matches it by substring.
        /// </summary>
        public string Des
        {
            get { return this.GetProperty(DesProperty); }
            set { this.SetProperty(DesProperty, value); }
        }

        /// <summary>
        /// 任务方向
        /// </summary>
        [Label("任务方向")]
        public static readonly Property<JobDirection> JobDirectionProperty = P<InterfaceLog>.Register(e => e.JobDirection);
        /// <summary>
        /// SaveInfLog receives this as an int and casts it. Any integer is stored this way, even
        /// one JobDirection defines no member for.
        /// </summary>
        public JobDirection JobDirection
        {
            get { return this.GetProperty(JobDirectionProperty); }
            set { this.SetProperty(JobDirectionProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<BillType> BillTypeProperty = P<InterfaceLog>.Register(e => e.BillType);
        /// <summary>
        /// Cast from an int in SaveInfLog, where it defaults to 0. GetInterfaceLogs matches it
        /// exactly when the criteria give one.
        /// </summary>
        public BillType BillType
        {
            get { return this.GetProperty(BillTypeProperty); }
            set { this.SetProperty(BillTypeProperty, value); }
        }

        /// <summary>
        /// 单据号
        /// </summary>
        [MaxLength(100)]
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<InterfaceLog>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return this.GetProperty(BillNoProperty); }
            set { this.SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 单据主键
        /// </summary>
        [Label("单据主键")]
        public static readonly Property<double?> BillIdProperty = P<InterfaceLog>.Register(e => e.BillId);
        /// <summary>
        /// Nullable, but SaveInfLog defaults it to 0, so logs saved without a bill id hold 0 rather
        /// than null.
        /// </summary>
        public double? BillId
        {
            get { return this.GetProperty(BillIdProperty); }
            set { this.SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// 单据行主键
        /// </summary>
        [MaxLength(100)]
        [Label("单据行主键")]
        public static readonly Property<string> BillLineIdProperty = P<InterfaceLog>.Register(e => e.BillLineId);
        /// <summary>
        /// Kept as text of up to 100 characters, unlike the numeric BillId, so line keys of any
        /// format fit.
        /// </summary>
        public string BillLineId
        {
            get { return this.GetProperty(BillLineIdProperty); }
            set { this.SetProperty(BillLineIdProperty, value); }
        }

        /// <summary>
        /// 单据行号
        /// </summary>
        [MaxLength(100)]
        [Label("单据行号")]
        public static readonly Property<string> BillLineNoProperty = P<InterfaceLog>.Register(e => e.BillLineNo);
        public string BillLineNo
        {
            get { return this.GetProperty(BillLineNoProperty); }
            set { this.SetProperty(BillLineNoProperty, value); }
        }

        /// <summary>
        /// 起始时间
        /// </summary>
        [Label("起始时间")]
        public static readonly Property<DateTime?> BeginDateProperty = P<InterfaceLog>.Register(e => e.BeginDate);
        /// <summary>
        /// SaveInfLog always sets both bounds from non-nullable arguments, so a null bound can come
        /// only from a record built another way. GetInterfaceLogs filters by CreateDate, not by
        /// these two.
        /// </summary>
        public DateTime? BeginDate
        {
            get { return this.GetProperty(BeginDateProperty); }
            set { this.SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<InterfaceLog>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return this.GetProperty(EndDateProperty); }
            set { this.SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// 输入参数
        /// </summary>
        [Label("输入参数")]
        public static readonly Property<string> InputValueProperty = P<InterfaceLog>.Register(e => e.InputValue);
        /// <summary>
        /// SaveInfLog has no argument for it, so logs written through that method leave it unset.
        /// The config maps it with MAX length.
        /// </summary>
        public string InputValue
        {
            get { return this.GetProperty(InputValueProperty); }
            set { this.SetProperty(InputValueProperty, value); }
        }

        /// <summary>
        /// 请求内容
        /// </summary>
        [Label("请求内容")]
        public static readonly Property<string> RequestContentProperty = P<InterfaceLog>.Register(e => e.RequestContent);
        /// <summary>
        /// Mapped with MAX length by the config below, so whole payloads fit. GetInterfaceLogs can
        /// search it by substring.
        /// </summary>
        public string RequestContent
        {
            get { return this.GetProperty(RequestContentProperty); }
            set { this.SetProperty(RequestContentProperty, value); }
        }

        /// <summary>
        /// 响应内容
        /// </summary>
        [Label("响应内容")]
        public static readonly Property<string> ResponseContentProperty = P<InterfaceLog>.Register(e => e.ResponseContent);
        /// <summary>
        /// Also MAX length and searchable by substring, like RequestContent.
        /// </summary>
        public string ResponseContent
        {
            get { return this.GetProperty(ResponseContentProperty); }
            set { this.SetProperty(ResponseContentProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InterfaceLog>.Register(e => e.Remark);
        /// <summary>
        /// The fourth MAX-length text; no MaxLength attribute limits it either.
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 接口日志表映射；请求、响应、参数内容不限长度
    /// </summary>
    internal class InterfaceLogEntityConfig : EntityConfig<InterfaceLog>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first. The four lines after it then change the
            // column length of the long text fields to MAX, and leave the other columns as
            // MapAllProperties set them.
            Meta.MapTable("INTERFACE_LOG").MapAllProperties();
            Meta.Property(InterfaceLog.InputValueProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(InterfaceLog.RequestContentProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(InterfaceLog.ResponseContentProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(InterfaceLog.RemarkProperty).ColumnMeta.HasLength("MAX");
        }
    }
}
